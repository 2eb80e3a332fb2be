// Unity UI stand-in: VertexHelper (a real list of vertices and triangles), UIVertex, BaseMeshEffect, Shadow, Outline.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
        public Vector2 uv0;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount { get { return verts.Count; } }
        public int currentIndexCount { get { return indices.Count; } }
        public void Clear() { verts.Clear(); indices.Clear(); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
        public void AddVert(UIVertex v) { verts.Add(v); }
        public void AddVert(Vector3 position, Color color, Vector2 uv0) { verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 }); }
        public void AddTriangle(int idx0, int idx1, int idx2) { indices.Add(idx0); indices.Add(idx1); indices.Add(idx2); }
        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            int start = this.verts.Count;
            this.verts.AddRange(verts);
            foreach (int i in indices) this.indices.Add(start + i);
        }
        // one vertex per triangle corner
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices) stream.Add(verts[i]);
        }
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = this.verts.Count;
            this.verts.AddRange(verts);
            for (int i = 0; i < verts.Count; i++) indices.Add(start + i);
        }
    }

    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
        protected override void OnEnable() { base.OnEnable(); if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); base.OnDisable(); }
    }

    // draws a copy of the mesh under it, moved by effectDistance in effectColor
    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
        public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; } }

        protected void ApplyShadow(List<UIVertex> verts, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex v = verts[i];
                verts.Add(v);
                v.position += new Vector3(x, y, 0f);
                Color c = m_EffectColor;
                if (m_UseGraphicAlpha) c.a *= v.color.a;
                v.color = c;
                verts[i] = v;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            ApplyShadow(stream, 0, stream.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(stream);
        }
    }

    // four shadows, one at each corner
    public class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            int n = stream.Count, start = 0;
            float x = effectDistance.x, y = effectDistance.y;
            foreach (Vector2 d in new[] { new Vector2(x, y), new Vector2(x, -y), new Vector2(-x, y), new Vector2(-x, -y) })
            {
                ApplyShadow(stream, start, start + n, d.x, d.y);
                start += n;
            }
            vh.Clear();
            vh.AddUIVertexTriangleStream(stream);
        }
    }
}
