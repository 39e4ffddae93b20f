// Stand-in for the Unity engine (not Unity's code): the UI, EventSystems, Video and
// SceneManagement modules, as far as src/ calls them. Written from those calls.
namespace UnityEngine.UI
{
    // Four scripts import this namespace and use none of its types; it is declared so that they compile.
    internal static class Namespace { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        internal static bool pointerOverUI;

        public static EventSystem current { get; } = new EventSystem();

        // Whether the pointer is over a UI element: the host says so.
        public bool IsPointerOverGameObject() => pointerOverUI;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Pause() => isPlaying = false;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static string loaded;

        public static void LoadScene(string sceneName) => loaded = sceneName;
    }
}
