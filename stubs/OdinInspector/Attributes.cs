// Stand-in for Odin Inspector (Sirenix.OdinInspector): the inspector attributes the scripts put on
// their fields and methods. They only draw the editor's inspector, so here they take their arguments and do nothing.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>Groups the member under a foldout of the given name.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string groupName) { }
    }

    /// <summary>Shows the member with another label.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LabelTextAttribute : Attribute
    {
        public LabelTextAttribute(string text) { }
    }

    /// <summary>Makes a method a button in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class ButtonAttribute : Attribute
    {
    }

    /// <summary>Draws a bool with its checkbox on the left.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class ToggleLeftAttribute : Attribute
    {
    }

    /// <summary>Shows the member only when the named member equals the given value.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, object optionalValue) { }
    }

    /// <summary>Draws an enum as a row of toggle buttons.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class EnumToggleButtonsAttribute : Attribute
    {
    }

    /// <summary>Draws a string as a file path picker.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class FilePathAttribute : Attribute
    {
    }

    /// <summary>Marks an object reference that must be set in the inspector.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class RequiredAttribute : Attribute
    {
    }
}
