// Unity engine stand-in: Texture, Texture2D, RenderTexture, Cubemap and Sprite hold their sizes; no pixels are drawn.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        int widthValue = 64, heightValue = 64;
        public virtual int width { get { return widthValue; } set { widthValue = value; } }
        public virtual int height { get { return heightValue; } set { heightValue = value; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
    }

    public class RenderTexture : Texture
    {
        public int depth { get; set; }
        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    public class Cubemap : Texture { }

    // a sprite is a textured quad: four vertices and two triangles over its rect
    public class Sprite : Object
    {
        public Rect rect { get; private set; } = new Rect(0f, 0f, 64f, 64f);
        public Vector2 pivot { get; private set; } = new Vector2(32f, 32f);
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
        }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
        public Vector2[] vertices
        {
            get
            {
                Bounds b = bounds;
                return new[] { new Vector2(b.min.x, b.min.y), new Vector2(b.min.x, b.max.y), new Vector2(b.max.x, b.max.y), new Vector2(b.max.x, b.min.y) };
            }
        }
        public Vector2[] uv { get { return new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) }; } }
        public ushort[] triangles { get { return new ushort[] { 0, 1, 2, 2, 3, 0 }; } }
    }
}
