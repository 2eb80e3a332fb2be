// LoopScrollRect (qiankanglai) replacement: a recycling scroll list. It takes cells for the items that fit its own
// rect from its prefab source's pool (SG.ResourceManager), sends each "ScrollCellIndex" with its item index, gives
// back the cells that scroll out ("ScrollCellReturn"), and lays its cells out itself along the scroll axis (nothing
// else lays out here). velocity scrolls with inertia as ScrollRect does; the content stops at the list's two ends.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [System.Serializable]
    public class LoopScrollPrefabSource
    {
        public string prefabName;
        public int poolSize = 5;

        public virtual GameObject GetObject() { return SG.ResourceManager.Instance.GetObjectFromPool(prefabName, true, poolSize); }
        public virtual void ReturnObject(Transform go)
        {
            go.SendMessage("ScrollCellReturn");
            SG.ResourceManager.Instance.ReturnObjectToPool(go.gameObject);
        }
    }

    public abstract class LoopScrollRect : UIBehaviour
    {
        public LoopScrollPrefabSource prefabSource;
        public int totalCount;
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        Vector2 m_Velocity;

        protected float threshold = 0;
        protected int itemTypeStart = 0;
        protected int itemTypeEnd = 0;
        protected int directionSign = 0;
        protected GridLayoutGroup m_GridLayout = null;
        bool m_ContentSpaceInit;
        float m_ContentSpacing;
        readonly List<RectTransform> cells = new List<RectTransform>();
        int scrollTarget = -1;
        float scrollSpeed;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected float contentSpacing
        {
            get
            {
                if (m_ContentSpaceInit) return m_ContentSpacing;
                m_ContentSpaceInit = true;
                m_ContentSpacing = 0;
                if (content != null)
                {
                    HorizontalOrVerticalLayoutGroup group = content.GetComponent<HorizontalOrVerticalLayoutGroup>();
                    if (group != null) m_ContentSpacing = group.spacing;
                    m_GridLayout = content.GetComponent<GridLayoutGroup>();
                    if (m_GridLayout != null) m_ContentSpacing = Mathf.Abs(GetDimension(m_GridLayout.spacing));
                }
                return m_ContentSpacing;
            }
        }

        // cells in a row: the grid's fixed column (or row) count, else 1
        int contentConstraintCount
        {
            get
            {
                float unused = contentSpacing;
                return m_GridLayout != null && m_GridLayout.constraint != GridLayoutGroup.Constraint.Flexible ? m_GridLayout.constraintCount : 1;
            }
        }

        // how far the content's start lies before the view's start, along the scroll
        float position
        {
            get { return -directionSign * GetDimension(content.anchoredPosition); }
            set
            {
                Vector2 p = content.anchoredPosition;
                content.anchoredPosition = p - GetVector(GetDimension(p)) + GetVector(-directionSign * value);
            }
        }
        float viewLength { get { return Mathf.Abs(GetDimension(((RectTransform)transform).sizeDelta)); } }
        float contentLength
        {
            get
            {
                float length = 0;
                for (int i = 0; i < cells.Count; i += contentConstraintCount) length += GetSize(cells[i]);
                return length;
            }
        }

        public void ClearCells()
        {
            foreach (RectTransform cell in cells) if (cell != null) prefabSource.ReturnObject(cell);
            cells.Clear();
            itemTypeStart = itemTypeEnd = 0;
        }

        public void RefillCells(int offset = 0)
        {
            if (content == null) return;
            scrollTarget = -1;
            m_Velocity = Vector2.zero;
            ClearCells();
            int count = contentConstraintCount;
            offset = Mathf.Clamp(offset, 0, Mathf.Max(0, totalCount));
            itemTypeStart = itemTypeEnd = offset - offset % count;
            position = 0;
            UpdateBounds();
        }

        // 0 shows the first item at the top, 1 the last item at the bottom (item sizes estimated from the cells shown)
        public void SetVerticalNormalizedPosition(float value)
        {
            if (content == null) return;
            if (cells.Count == 0) RefillCells(itemTypeStart);
            if (cells.Count == 0) return;
            int count = contentConstraintCount;
            float rowSize = contentLength / ((cells.Count + count - 1) / count);
            int rows = (totalCount + count - 1) / count;
            float target = Mathf.Clamp01(value) * Mathf.Max(0, rows * rowSize - viewLength);
            int firstRow = Mathf.Clamp((int)(target / rowSize), 0, Mathf.Max(0, rows - 1));
            RefillCells(firstRow * count);
            position = target - firstRow * rowSize;
            UpdateBounds();
        }

        public void SrollToCell(int index, float speed)
        {
            if (index < 0 || index >= totalCount)
            {
                Debug.LogWarning("invalid index " + index);
                return;
            }
            if (speed <= 0)
            {
                Debug.LogWarning("invalid speed " + speed);
                return;
            }
            scrollTarget = index;
            scrollSpeed = speed;
            m_Velocity = Vector2.zero;
        }

        protected float NewItemAtStart()
        {
            int count = contentConstraintCount;
            if (itemTypeStart < count) return 0;
            float size = 0;
            for (int i = 0; i < count; i++)
            {
                RectTransform cell = NewCell(itemTypeStart - 1);
                if (cell == null) break;
                itemTypeStart--;
                cells.Insert(0, cell);
                cell.SetAsFirstSibling();
                size = Mathf.Max(size, GetSize(cell));
            }
            threshold = Mathf.Max(threshold, size * 1.5f);
            position += size;
            return size;
        }

        protected float DeleteItemAtStart()
        {
            int count = contentConstraintCount;
            float size = 0;
            for (int i = 0; i < count && cells.Count > 0; i++)
            {
                size = Mathf.Max(size, GetSize(cells[0]));
                prefabSource.ReturnObject(cells[0]);
                cells.RemoveAt(0);
                itemTypeStart++;
            }
            position -= size;
            return size;
        }

        protected float NewItemAtEnd()
        {
            int count = contentConstraintCount;
            float size = 0;
            for (int i = 0; i < count && itemTypeEnd < totalCount; i++)
            {
                RectTransform cell = NewCell(itemTypeEnd);
                if (cell == null) break;
                itemTypeEnd++;
                cells.Add(cell);
                cell.SetAsLastSibling();
                size = Mathf.Max(size, GetSize(cell));
            }
            threshold = Mathf.Max(threshold, size * 1.5f);
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            int count = contentConstraintCount;
            int n = itemTypeEnd % count == 0 ? count : itemTypeEnd % count;
            float size = 0;
            for (int i = 0; i < n && cells.Count > 0; i++)
            {
                RectTransform last = cells[cells.Count - 1];
                size = Mathf.Max(size, GetSize(last));
                prefabSource.ReturnObject(last);
                cells.RemoveAt(cells.Count - 1);
                itemTypeEnd--;
            }
            return size;
        }

        RectTransform NewCell(int index)
        {
            GameObject go = prefabSource != null ? prefabSource.GetObject() : null;
            if (go == null) return null;
            var cell = (RectTransform)go.transform;
            cell.SetParent(content, false);
            go.SendMessage("ScrollCellIndex", index);
            return cell;
        }

        protected override void OnDisable()
        {
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (scrollTarget >= 0) StepToCell(dt);
            else if (m_Velocity != Vector2.zero)
            {
                float v = GetDimension(m_Velocity);
                v = (directionSign < 0 ? m_Vertical : m_Horizontal) ? v * Mathf.Pow(0.135f, dt) : 0f;
                if (Mathf.Abs(v) < 1f) v = 0f;
                m_Velocity = m_Velocity - GetVector(GetDimension(m_Velocity)) + GetVector(v);
                position += -directionSign * v * dt;
            }
            UpdateBounds();
        }

        void StepToCell(float dt)
        {
            float step = scrollSpeed * dt;
            if (scrollTarget < itemTypeStart) { position -= step; return; }
            if (scrollTarget >= itemTypeEnd) { position += step; return; }
            float goal = 0;
            int count = contentConstraintCount;
            for (int i = 0; i + count <= scrollTarget - itemTypeStart; i += count) goal += GetSize(cells[i]);
            if (itemTypeEnd >= totalCount) goal = Mathf.Min(goal, contentLength - viewLength);
            if (itemTypeStart <= 0) goal = Mathf.Max(goal, 0);
            float delta = goal - position;
            if (Mathf.Abs(delta) <= step)
            {
                position = goal;
                scrollTarget = -1;
            }
            else position += Mathf.Sign(delta) * step;
        }

        // adds and removes cells until they cover the view, keeps the content within the list's ends, lays the cells out
        void UpdateBounds()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                float p = position;
                bool changed = UpdateItems(Span(0, viewLength), Span(-p, -p + contentLength));
                if (!changed && !Clamp()) break;
            }
            Layout();
        }

        Bounds Span(float from, float to)
        {
            var bounds = new Bounds(GetVector(directionSign * from), Vector3.zero);
            bounds.Encapsulate(GetVector(directionSign * to));
            return bounds;
        }

        bool Clamp()
        {
            float p = position, goal = p;
            if (itemTypeEnd >= totalCount) goal = Mathf.Min(goal, contentLength - viewLength);
            if (itemTypeStart <= 0) goal = Mathf.Max(goal, 0);
            if (goal == p) return false;
            position = goal;
            m_Velocity = Vector2.zero;
            return true;
        }

        void Layout()
        {
            int count = contentConstraintCount;
            Vector2 across = Vector2.one - new Vector2(Mathf.Abs(GetVector(1).x), Mathf.Abs(GetVector(1).y));
            Vector2 step = m_GridLayout != null ? Vector2.Scale(across, m_GridLayout.cellSize + m_GridLayout.spacing) : Vector2.zero;
            float offset = 0;
            for (int i = 0; i < cells.Count; i += count)
            {
                float size = GetSize(cells[i]);
                for (int j = 0; j < count && i + j < cells.Count; j++)
                    cells[i + j].anchoredPosition = GetVector(directionSign * (offset + size / 2)) + step * j;
                offset += size;
            }
            Vector2 s = content.sizeDelta;
            content.sizeDelta = s - GetVector(GetDimension(s)) + GetVector(offset);
        }
    }
}
