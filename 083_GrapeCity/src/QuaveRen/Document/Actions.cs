using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Document
{
    /// <summary>
    /// Interactive actions applied to the pages of document.
    /// </summary>
    [Serializable]
    public struct InteractiveActions
    {
        /// <summary>
        /// Gets or sets the set of action coordinates in the form of "PageSection1/Line1/ActionClick".
        /// </summary>
        public ActionKey[] ClickHistory { get; set; }
    }

    /// <summary>
    /// Defines a unique action coordinate using page item position.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ActionKeyConverter))]
    public struct ActionKey : IEquatable<ActionKey>
    {
        internal ActionKey(ReportItemKey itemKey, ActionKind kind)
        {
            Kind = kind;
            ItemKey = itemKey;
        }

        /// <summary>
        /// Determines whether the specified <see cref="ActionKey"/> is equal to this instance.
        /// </summary>
        public bool Equals(ActionKey other)
        {
            return Kind == other.Kind && Equals(ItemKey, other.ItemKey);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to this instance.
        /// Returns true if the object is a valid <see cref="ActionKey"/> that has same kind
        /// and the same item key as this instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ActionKey)
            {
                return Equals((ActionKey)obj);
            }
            return false;
        }

        /// <summary>
        /// Gets a hash code based on kind and item key.
        /// </summary>
        public override int GetHashCode()
        {
            // Combines both fields compared by Equals, so equal keys always hash alike.
            return (int)Kind ^ ItemKey.GetHashCode();
        }

        private const string Separator = "/";
        /// <summary>
        /// Sentinel returned when parsing finds no separator.
        /// </summary>
        internal static readonly ActionKey Null = new ActionKey(ReportItemKey.Null, ActionKind.None);
        internal readonly ReportItemKey ItemKey;
        internal readonly ActionKind Kind;

        /// <summary>
        /// Returns a string representation of the <see cref="ActionKey"/> in the form of "PageSection1/Line1/ActionClick".
        /// </summary>
        public override string ToString()
        {
            // The kind is written in lowercase, so "PageSection1/Line1/ActionClick" round-trips as
            // "PageSection1/Line1/actionclick".
            return ItemKey + Separator + Kind.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// Converts a read-only string in the form of "PageSection1/Line1/ActionClick" to an action key.
        /// </summary>
        public static explicit operator ActionKey(string s)
        {
            if (s == null)
            {
                s = string.Empty;
            }

            // The split uses the last separator, so the item key part may itself contain "/"
            // segments; only the final segment names the kind.
            var sep = s.LastIndexOf(Separator, StringComparison.Ordinal);
            if (sep < 0)
            {
                // A string without any separator, including null or empty input, yields Null
                // rather than throwing.
                return Null;
            }
            // Kind parsing ignores case, which lets the lowercase text written by ToString parse
            // back; an unknown kind name makes Enum.Parse throw.
            var kind = (ActionKind)Enum.Parse(typeof (ActionKind), s.Substring(sep + 1), true);
            return new ActionKey((ReportItemKey)s.Substring(0, sep), kind);
        }

        internal sealed class ActionKeyConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // Null is routed to the string cast, which maps it to Null instead of deferring to
                // the base converter.
                if (value == null || value is string)
                {
                    return (ActionKey)(string)value;
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                // A null value falls through to the base converter rather than being cast, since
                // unboxing null to a struct would throw.
                if (value != null && destinationType == typeof(string))
                {
                    return ((ActionKey)value).ToString();
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
