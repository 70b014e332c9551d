using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Binds a built-in style id to the style name used in files, and optionally to a second name
    /// (the linked character style) that means the same id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class BindingAttribute : Attribute
    {
        public BindingAttribute(string name)
        {
            Name = name;
        }

        public BindingAttribute(string name, string alias)
        {
            Name = name;
            Alias = alias;
        }

        /// <summary>The style name in files.</summary>
        public string Name { get; }

        /// <summary>The other name of the same style, or null.</summary>
        public string Alias { get; }
    }

    /// <summary>
    /// Gives the display name of a built-in style whose display name is not the title-cased file name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class LookupKeyAttribute : Attribute
    {
        public LookupKeyAttribute(string key)
        {
            Key = key;
        }

        /// <summary>The display name.</summary>
        public string Key { get; }
    }
}
