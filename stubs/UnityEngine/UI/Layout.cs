// Unity UI stand-in: LayoutElement and the layout groups hold their settings; nothing is laid out.
// LayoutUtility answers from a LayoutElement's preferred size, else the size the RectTransform holds.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [System.Serializable]
    public class RectOffset
    {
        public int left;
    }
}

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] float m_PreferredHeight = -1f;
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] float m_Spacing;
        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1 }
        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Spacing = Vector2.zero;
        [SerializeField] Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] int m_ConstraintCount = 2;
        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }
    }

    public static class LayoutUtility
    {
        public static float GetPreferredHeight(RectTransform rect)
        {
            LayoutElement e = rect.GetComponent<LayoutElement>();
            return e != null && e.isActiveAndEnabled && e.preferredHeight >= 0f ? e.preferredHeight : rect.sizeDelta.y;
        }
    }
}
