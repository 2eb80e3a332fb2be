// Odin Inspector (Sirenix) stand-in: the inspector attributes that the game's config classes carry; they do nothing.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonStyle { FoldoutButton = 1, Box = 2 }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class LabelTextAttribute : Attribute { public LabelTextAttribute(string text) { } }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class EnumToggleButtonsAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, object optionalValue, bool animate = true) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class ListDrawerSettingsAttribute : Attribute
    {
        public string ListElementLabelName;
        public bool Expanded;
        public int NumberOfItemsPerPage;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class OnValueChangedAttribute : Attribute { public OnValueChangedAttribute(string methodName) { } }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
        public int ButtonHeight;
        public bool Expanded;
        public string Name;
        public ButtonAttribute() { }
        public ButtonAttribute(ButtonStyle buttonStyle) { }
    }
}
