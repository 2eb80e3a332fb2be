// Unity UI stand-in: EventSystem (current, the selected object), BaseEventData and PointerEventData. No input is
// read: the start sends taps through ExecuteEvents.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        GameObject selected;

        // the first enabled EventSystem: null while none is enabled and active (then Unity takes no input)
        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set { if (systems.Remove(value)) systems.Insert(0, value); }
        }

        public GameObject currentSelectedGameObject { get { return selected; } }
        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { this.selected = selected; }

        protected override void OnEnable() { base.OnEnable(); systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); base.OnDisable(); }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button { get; set; }
    }
}
