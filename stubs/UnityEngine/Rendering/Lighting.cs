// Unity engine stand-in: Light, LensFlare and the scene's lightmap settings; they hold their values, nothing is lit.
namespace UnityEngine
{
    public sealed class Light : Behaviour { }
    public sealed class LensFlare : Behaviour { }

    public enum LightmapsMode { NonDirectional = 0 }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightmapsMode lightmapsMode { get; set; } = LightmapsMode.NonDirectional;
    }
}
