// Unity UI stand-in: VertexHelper (a real list of vertices), UIVertex, BaseMeshEffect, Shadow, Outline.
// Nothing builds meshes, so no mesh effect runs; Shadow and Outline are only there to be enabled and disabled.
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

        public int currentVertCount { get { return verts.Count; } }
        public void Clear() { verts.Clear(); }
        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices) { this.verts.AddRange(verts); }
    }

    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
        protected override void OnEnable() { base.OnEnable(); if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); base.OnDisable(); }
    }

    public class Shadow : BaseMeshEffect
    {
        public override void ModifyMesh(VertexHelper vh) { }
    }

    public class Outline : Shadow { }
}
