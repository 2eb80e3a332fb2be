// Unity engine stand-in: the immediate-mode GUI and Gizmos. OnGUI and OnDrawGizmos are never called by the engine
// loop; these answer with defaults and draw nothing.
namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
        public float fixedWidth { get; set; }
    }

    public class GUIContent
    {
        public GUIContent(string text) { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, GUIContent content) { return false; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            return scrollPosition;
        }
        public static void EndScrollView() { }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }
}
