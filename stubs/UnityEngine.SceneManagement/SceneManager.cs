// Stand-in for the Unity engine's SceneManager: a load runs at the end of the frame through the host's scene builders.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}
