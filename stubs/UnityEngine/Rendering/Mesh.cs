// Unity engine stand-in: Mesh holds its vertex arrays (and the box around the vertices); MeshFilter holds a mesh,
// `mesh` giving the filter its own copy as Unity does. Nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Bounds bounds { get; set; }
        internal MeshFilter instanceOf;

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set
            {
                verts = (Vector3[])value.Clone();
                var b = new Bounds(verts.Length > 0 ? verts[0] : Vector3.zero, Vector3.zero);
                foreach (Vector3 v in verts) b.Encapsulate(v);
                bounds = b;
            }
        }
        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            tangents = new Vector4[0];
            triangles = new int[0];
            colors = new Color[0];
            uv = new Vector2[0];
        }
        internal Mesh Copy()
        {
            return new Mesh { verts = verts, normals = normals, tangents = tangents, triangles = triangles, colors = colors, uv = uv, bounds = bounds, name = name + " Instance" };
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || sharedMesh.instanceOf == this) return sharedMesh;
                Mesh copy = sharedMesh.Copy();
                copy.instanceOf = this;
                return sharedMesh = copy;
            }
            set { sharedMesh = value; }
        }
    }
}
