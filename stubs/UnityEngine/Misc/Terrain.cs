// Unity engine stand-in: Terrain and TerrainData, a height grid that code reads and writes back; nothing is drawn.
namespace UnityEngine
{
    public sealed class TerrainData : Object
    {
        float[,] heights = new float[33, 33];
        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
        public int heightmapWidth { get { return heights.GetLength(1); } }
        public int heightmapHeight { get { return heights.GetLength(0); } }
        public Vector3 heightmapScale
        {
            get { return new Vector3(size.x / (heightmapWidth - 1), size.y, size.z / (heightmapHeight - 1)); }
        }

        // as in Unity, the grid is indexed [y, x]
        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            var result = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++) result[y, x] = heights[yBase + y, xBase + x];
            return result;
        }
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int y = 0; y < values.GetLength(0); y++)
                for (int x = 0; x < values.GetLength(1); x++) heights[yBase + y, xBase + x] = Mathf.Clamp01(values[y, x]);
        }
    }

    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; } = new TerrainData();
    }
}
