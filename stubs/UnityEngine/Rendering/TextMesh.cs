// Unity engine stand-in: TextMesh (3D text) holds its values; nothing is drawn.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public float characterSize { get; set; } = 1f;
        public string text { get; set; }
    }
}
