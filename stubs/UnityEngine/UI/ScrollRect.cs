// Unity UI stand-in: ScrollRect holds its content and velocity; inertia moves the content and slows the velocity to
// rest each frame as Unity's does (nothing is clamped: nothing is laid out). InputField holds its text and events.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        Vector2 m_Velocity;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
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
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = "";
        SubmitEvent m_OnEndEdit = new SubmitEvent();
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }
}
