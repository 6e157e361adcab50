// The host's builder for scene 1, the game: the world, the services and the UI (services wake first: skin cards read them), then the references between them.
namespace Host
{
    public static partial class Scenes
    {
        public static void Game()
        {
            BuildGameWorld();
            BuildGameServices();
            BuildGameUi();
            LinkGameWorld();
            LinkGameUi();
            LinkGameServices();
        }
    }
}
