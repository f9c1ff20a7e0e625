// Stand-in for the engine's UI, scene and audio modules: only the members that the scripts call.

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Text : Component
    {
        string shown;

        // Prints "NAME: text" when the text changes.
        public string text
        {
            get { return shown; }
            set
            {
                if (value != shown)
                {
                    Debug.Log($"{name}: {value}");
                }
                shown = value;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    // There are no scene files: loading records the index and prints it.
    public static class SceneManager
    {
        internal static int activeScene;

        public static Scene GetActiveScene() => new Scene { buildIndex = activeScene };

        public static void LoadScene(int sceneBuildIndex)
        {
            activeScene = sceneBuildIndex;
            Debug.Log($"Loaded scene {sceneBuildIndex}");
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer
    {
    }
}
