// Stand-in for Odin Inspector's API (Sirenix.OdinInspector attributes, Sirenix.Utilities), written for this
// project: the attributes only hold their arguments, as there is no inspector here.
using System;
using System.Collections.Generic;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType
    {
        None,
        Info,
        Warning,
        Error
    }

    public enum ButtonSizes
    {
        Small = 0,
        Medium = 22,
        Large = 31,
        Gigantic = 62
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class InfoBoxAttribute : Attribute
    {
        public string Message;
        public InfoMessageType InfoMessageType;
        public string VisibleIf;

        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info,
            string visibleIfMemberName = null)
        {
            Message = message;
            InfoMessageType = infoMessageType;
            VisibleIf = visibleIfMemberName;
        }
    }

    // Hides the member when the named member is true, or equals Value when one is given.
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class HideIfAttribute : Attribute
    {
        public string Condition;
        public object Value;
        public bool Animate;

        public HideIfAttribute(string condition, bool animate = true)
        {
            Condition = condition;
            Animate = animate;
        }

        public HideIfAttribute(string condition, object optionalValue, bool animate = true)
        {
            Condition = condition;
            Value = optionalValue;
            Animate = animate;
        }
    }

    // Shows the member only when the named member is true, or equals Value when one is given.
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class ShowIfAttribute : Attribute
    {
        public string Condition;
        public object Value;
        public bool Animate;

        public ShowIfAttribute(string condition, bool animate = true)
        {
            Condition = condition;
            Animate = animate;
        }

        public ShowIfAttribute(string condition, object optionalValue, bool animate = true)
        {
            Condition = condition;
            Value = optionalValue;
            Animate = animate;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class HideInEditorModeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class DisableInPlayModeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class HideLabelAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class EnumToggleButtonsAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class ShowInInspectorAttribute : Attribute
    {
    }

    // Draws a method as a button in the inspector.
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ButtonAttribute : ShowInInspectorAttribute
    {
        public string Name;
        public int ButtonHeight;

        public ButtonAttribute(string name, ButtonSizes buttonSize)
        {
            Name = name;
            ButtonHeight = (int)buttonSize;
        }
    }

    // Calls the named method when the member's value is changed in the inspector.
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class OnValueChangedAttribute : Attribute
    {
        public string Action;
        public bool IncludeChildren;

        public OnValueChangedAttribute(string action, bool includeChildren = false)
        {
            Action = action;
            IncludeChildren = includeChildren;
        }
    }

    // Calls the named method to draw extra inspector GUI after (or before) the member.
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class OnInspectorGUIAttribute : Attribute
    {
        public string Prepend;
        public string Append;

        public OnInspectorGUIAttribute(string action, bool append = true)
        {
            if (append)
                Append = action;
            else
                Prepend = action;
        }
    }

    // Base of the attributes that put members into a named inspector group ("Parent/Child" nests groups).
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public abstract class PropertyGroupAttribute : Attribute
    {
        public string GroupID;
        public string GroupName;
        public float Order;

        protected PropertyGroupAttribute(string groupId, float order)
        {
            GroupID = groupId;
            Order = order;
            int index = groupId.LastIndexOf('/');
            GroupName = index >= 0 && index < groupId.Length ? groupId.Substring(index + 1) : groupId;
        }
    }

    public class BoxGroupAttribute : PropertyGroupAttribute
    {
        public bool ShowLabel;
        public bool CenterLabel;

        public BoxGroupAttribute(string group, bool showLabel = true, bool centerLabel = false, float order = 0)
            : base(group, order)
        {
            ShowLabel = showLabel;
            CenterLabel = centerLabel;
        }
    }

    public class FoldoutGroupAttribute : PropertyGroupAttribute
    {
        public bool Expanded;
        public bool HasDefinedExpanded;

        public FoldoutGroupAttribute(string groupName, float order = 0)
            : base(groupName, order)
        {
        }

        public FoldoutGroupAttribute(string groupName, bool expanded, float order = 0)
            : base(groupName, order)
        {
            Expanded = expanded;
            HasDefinedExpanded = true;
        }
    }

    public class VerticalGroupAttribute : PropertyGroupAttribute
    {
        public VerticalGroupAttribute(string groupId, float order = 0)
            : base(groupId, order)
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
