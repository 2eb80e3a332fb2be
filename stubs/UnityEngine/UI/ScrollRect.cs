// Unity UI stand-in: ScrollRect holds its content and velocity; inertia moves the content and slows the velocity to
// rest each frame as Unity's does (nothing is clamped: nothing is laid out). InputField holds its text and raises
// onEndEdit when an edit ends.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        Vector2 m_Velocity;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        protected override void OnDisable() { m_Velocity = Vector2.zero; base.OnDisable(); }

        protected virtual void LateUpdate()
        {
            if (m_Content == null || m_Velocity == Vector2.zero) return;
            float dt = Time.unscaledDeltaTime;
            float vx = Slow(m_Horizontal, m_Velocity.x, dt), vy = Slow(m_Vertical, m_Velocity.y, dt);
            m_Velocity = new Vector2(vx, vy);
            m_Content.anchoredPosition += new Vector2(vx * dt, vy * dt);
        }
        float Slow(bool moves, float v, float dt)
        {
            if (!moves || !m_Inertia) return 0f;
            v *= Mathf.Pow(m_DecelerationRate, dt);
            return Mathf.Abs(v) < 1f ? 0f : v;
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] protected string m_Text = "";

        public class SubmitEvent : Events.UnityEvent<string> { }
        SubmitEvent m_OnEndEdit = new SubmitEvent();
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
