// A plain stand-in for the engine's scene loading: the host registers a builder for each scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.pendingScene = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            foreach (var scene in Host.scenes)
            {
                if (scene.Value.name == sceneName)
                {
                    Host.pendingScene = scene.Key;
                }
            }
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Host.activeScene };
        }
    }
}
