// Stand-in for Odin Inspector's API (Sirenix.OdinInspector attributes, Sirenix.Utilities), written for this
// project: the attributes take the game's arguments and keep none, as there is no inspector here, save
// OnValueChanged's Action, which the host's set command calls.
using System;
using System.Collections.Generic;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType
    {
        Info
    }

    public enum ButtonSizes
    {
        Medium,
        Large
    }

    public sealed class InfoBoxAttribute : Attribute
    {
        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info)
        {
        }
    }

    public sealed class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string condition)
        {
        }
    }

    public sealed class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, object optionalValue = null, bool animate = true)
        {
        }
    }

    public sealed class ReadOnlyAttribute : Attribute
    {
    }

    public sealed class HideInEditorModeAttribute : Attribute
    {
    }

    public sealed class DisableInPlayModeAttribute : Attribute
    {
    }

    public sealed class HideLabelAttribute : Attribute
    {
    }

    public sealed class EnumToggleButtonsAttribute : Attribute
    {
    }

    public sealed class ShowInInspectorAttribute : Attribute
    {
    }

    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string name, ButtonSizes buttonSize)
        {
        }
    }

    // Names the method to call when the member's value is changed in the inspector.
    public sealed class OnValueChangedAttribute : Attribute
    {
        public string Action;

        public OnValueChangedAttribute(string action)
        {
            Action = action;
        }
    }

    public sealed class OnInspectorGUIAttribute : Attribute
    {
        public OnInspectorGUIAttribute(string action)
        {
        }
    }

    public sealed class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string group, bool showLabel, bool centerLabel, float order)
        {
        }
    }

    public sealed class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string groupName, float order)
        {
        }

        public FoldoutGroupAttribute(string groupName, bool expanded)
        {
        }
    }

    public sealed class VerticalGroupAttribute : Attribute
    {
        public VerticalGroupAttribute(string groupId)
        {
        }
    }
}

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        // True when the list is null or holds no items.
        public static bool IsNullOrEmpty<T>(this IList<T> list) => list == null || list.Count == 0;
    }
}
