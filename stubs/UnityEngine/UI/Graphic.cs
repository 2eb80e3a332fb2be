// Unity UI stand-in: Graphic, MaskableGraphic, Image, RawImage and Text hold their values; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1 }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; SetVerticesDirty(); } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public virtual void SetAllDirty() { SetVerticesDirty(); }
        public virtual void SetVerticesDirty() { }
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0 }

        Sprite m_Sprite, m_OverrideSprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { m_OverrideSprite = value; SetAllDirty(); }
        }
        public Type type { get { return m_Type; } set { m_Type = value; SetVerticesDirty(); } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
    }

    public class RawImage : MaskableGraphic
    {
        Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; SetVerticesDirty(); } }
        public override void SetNativeSize()
        {
            if (m_Texture != null) rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; SetVerticesDirty(); } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; SetAllDirty(); } }
    }
}
