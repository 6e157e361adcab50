// Temporary empty scene parts until the UI and services builders exist.
namespace Host
{
    public static partial class Scenes
    {
        static void BuildGameUi()
        {
        }

        static void LinkGameUi()
        {
        }
    }
}
