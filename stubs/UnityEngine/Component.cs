// Unity engine stand-in: Component, Behaviour and the inspector attributes that the scripts carry.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef.transform; } }
        public override string name { get { return gameObjectRef.name; } set { gameObjectRef.name = value; } }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }

        internal override void DestroyNow()
        {
            if (destroyed || this is Transform) return;
            if (this is Behaviour b && b.enabledCalled) Engine.Disable(b);
            Dispose();
            gameObjectRef.components.Remove(this);
        }
        internal void Dispose()
        {
            if (destroyed) return;
            if (this is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.awoken) Engine.Call(mb, "OnDestroy");
            }
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awoken, enabledCalled, started;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObjectRef == null || !gameObjectRef.live || Engine.loading || !gameObjectRef.activeInHierarchy) return;
                if (value) Engine.Enable(this); else Engine.Disable(this);
            }
        }
        internal void SetEnabledRaw(bool value) { enabledValue = value; }
        public bool isActiveAndEnabled { get { return enabledValue && gameObjectRef.activeInHierarchy; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
