/*
 * Supplies localized text for property metadata and value conversion. A static wrapper looks up
 * strings by key in the current UI culture. Description and display-name attributes keep only the
 * key and resolve it each time they are read. Two converters turn enum values and booleans into
 * localized text and back. Each converter builds a reverse lookup table per culture on first use,
 * and passes text it cannot find to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace GrapeCity.QuaveRen.Export.Image.Page.AssemblyResources
{
    /// <summary>
    /// Static-only access point that all attributes and converters in this file go through, so they
    /// all read from one resource set.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    internal class Resources
    {
        /// <summary>
        /// Private so the class cannot be instantiated.
        /// </summary>
        private Resources()
        {
        }

        internal static ResourceManager StringsManager
        {
            get
            {
                // Delegates to the resource manager of the image export assembly's own Resources
                // class, so entries must live in that resource set.
                return GrapeCity.QuaveRen.Export.Image.Resources.ResourceManager;
            }
        }

        public static string GetString(ResourceKey key)
        {
            // The resource name is the key's ToString text, so each entry must be named exactly as
            // the key renders.
            string resourceName = key.ToString();
            // ResourceManager.GetString returns null when no culture in the fallback chain has the
            // entry, so callers can receive null.
            return StringsManager.GetString(resourceName, CultureInfo.CurrentUICulture);
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal class ResourceDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Only the key is stored; the text is looked up on every read of Description and follows
        /// the UI culture at that moment.
        /// </summary>
        private readonly ResourceKey _resourceKey;

        public ResourceDescriptionAttribute(ResourceKey resourceKey)
        {
            _resourceKey = resourceKey;
        }

        public override string Description
        {
            get
            {
                return Resources.GetString(_resourceKey);
            }
        }
    }

    internal sealed class ResourceDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Kept as a key for the same reason as the description attribute: DisplayName is resolved
        /// on each read.
        /// </summary>
        private readonly ResourceKey _resourceKey;

        public ResourceDisplayNameAttribute(ResourceKey resourceKey)
        {
            _resourceKey = resourceKey;
        }

        public override string DisplayName
        {
            get
            {
                return Resources.GetString(_resourceKey);
            }
        }
    }

    internal class RedorraVioumConverter : EnumConverter
    {
        /// <summary>
        /// Maps localized display text back to the boxed enum value it came from.
        /// </summary>
        private class LookupTable : System.Collections.Generic.Dictionary<string, object>
        {
        }

        /// <summary>
        /// One table per culture, filled lazily by GetLookupTable and never cleared.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<CultureInfo, LookupTable> _lookupTables = new System.Collections.Generic.Dictionary<CultureInfo, LookupTable>();

        private readonly System.Resources.ResourceManager _resourceManager;

        public RedorraVioumConverter(System.Type type) : base(type)
        {
            _resourceManager = Resources.StringsManager;
        }

        private LookupTable GetLookupTable(CultureInfo culture)
        {
            // A null culture is replaced by the current UI culture, so a null request and an
            // explicit current-culture request share one table.
            if (culture == null)
                culture = CultureInfo.CurrentUICulture;

            LookupTable cache;
            if (!_lookupTables.TryGetValue(culture, out cache))
            {
                cache = new LookupTable();
                // EnumConverter's standard values are the members of the converted enum type.
                var values = GetStandardValues();
                foreach (var value in values)
                {
                    var valueText = GetValueText(culture, value);
                    if (valueText != null)
                    {
                        // Dictionary.Add throws ArgumentException if two values produce the same
                        // text, for example two members with identical translations.
                        cache.Add(valueText, value);
                    }
                }
                _lookupTables.Add(culture, cache);
            }
            return cache;
        }

        private string GetValueText(CultureInfo culture, object value)
        {
            var type = value.GetType();
            // The key is the enum type name, an underscore, and the value's name; a value Bar of
            // enum Foo gives "Foo_Bar".
            string resourceKey = string.Format("{0}_{1}", type.Name, value);

            // When no translation exists, the key itself becomes the display text, so "Foo_Bar"
            // still round-trips through the lookup table.
            return _resourceManager.GetString(resourceKey, culture) ?? resourceKey;
        }

        private object GetValue(CultureInfo culture, string text)
        {
            object value;
            // The default string comparer is ordinal, so text must match exactly, including case;
            // a miss leaves value null.
            GetLookupTable(culture).TryGetValue(text, out value);
            return value;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Text with no localized match goes to EnumConverter, which parses member names
                // and throws on unknown text.
                return GetValue(culture, (string)value) ?? base.ConvertFrom(context, culture, value);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only conversion to string is localized; null values and other target types use the
            // base behavior.
            if (value != null && destinationType == typeof(string))
            {
                return GetValueText(culture, value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    internal sealed class ResourceBooleanConverter : BooleanConverter
    {
        /// <summary>
        /// Maps the localized "True" and "False" texts back to boxed booleans.
        /// </summary>
        private class LookupTable : System.Collections.Generic.Dictionary<string, object>
        {
        }

        private readonly System.Collections.Generic.Dictionary<CultureInfo, LookupTable> _lookupTables = new System.Collections.Generic.Dictionary<CultureInfo, LookupTable>();

        /// <summary>
        /// Same per-culture lazy cache as the enum converter, but filled only with the two boolean
        /// values.
        /// </summary>
        private LookupTable GetLookupTable(CultureInfo culture)
        {
            if (culture == null)
                culture = CultureInfo.CurrentUICulture;

            LookupTable cache;
            if (!_lookupTables.TryGetValue(culture, out cache))
            {
                cache = new LookupTable();
                var textTrue = GetValueText(culture, true);
                if (textTrue != null)
                {
                    cache.Add(textTrue, true);
                }

                var textFalse = GetValueText(culture, false);
                if (textFalse != null)
                {
                    cache.Add(textFalse, false);
                }
                _lookupTables.Add(culture, cache);
            }
            return cache;
        }

        private static string GetValueText(CultureInfo culture, object value)
        {
            // The resource keys are bool.TrueString and bool.FalseString ("True", "False"); a
            // non-bool value fails this cast with InvalidCastException.
            string resourceKey = (bool)value ? bool.TrueString : bool.FalseString;
            // A missing translation falls back to "True" or "False", which BooleanConverter can
            // also parse.
            return Resources.StringsManager.GetString(resourceKey, culture) ?? resourceKey;
        }

        private object GetValue(CultureInfo culture, string text)
        {
            object value;
            GetLookupTable(culture).TryGetValue(text, out value);
            return value;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Text that is neither localized form is handed to BooleanConverter, which accepts
                // "True"/"False" in any case and throws otherwise.
                return GetValue(culture, (string)value) ?? base.ConvertFrom(context, culture, value);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Any non-null value converted to string goes through GetValueText, so it must be a
            // bool.
            if (value != null && destinationType == typeof(string))
            {
                return GetValueText(culture, value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
