// Unity engine stand-in: Screen, a fixed landscape screen 720 pixels high.
namespace UnityEngine
{
    public static class Screen
    {
        public static int height { get { return 720; } }
    }
}
