// The host's builder for scene 1, the game: the world, the UI and the services, then the references between them.
namespace Host
{
    public static partial class Scenes
    {
        public static void Game()
        {
            BuildGameWorld();
            BuildGameUi();
            BuildGameServices();
            LinkGameWorld();
            LinkGameUi();
            LinkGameServices();
        }
    }
}
