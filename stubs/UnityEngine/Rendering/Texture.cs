// Unity engine stand-in: Texture, Texture2D, RenderTexture, Cubemap and Sprite hold their sizes; no pixels are drawn.
// Texture2D.LoadImage takes only the size from a PNG or JPEG header, and refuses other data.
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
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            // PNG: the IHDR chunk right after the 8-byte signature holds width and height, big-endian
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
                return true;
            }
            // JPEG: the first start-of-frame segment (FFC0..FFCF, not C4, C8, CC) holds height then width
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + BigEndian(data, i + 2, 2))
            {
                byte marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = BigEndian(data, i + 5, 2);
                    width = BigEndian(data, i + 7, 2);
                    return true;
                }
            }
            return false;
        }

        static int BigEndian(byte[] data, int at, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++) value = (value << 8) | data[at + i];
            return value;
        }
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
