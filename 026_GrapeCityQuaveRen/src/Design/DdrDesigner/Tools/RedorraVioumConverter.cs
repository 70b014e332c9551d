/*
 * Converts enum values to and from the text found for them in the shared resource strings, using
 * each value's name as the key. GetValueText gives a value's text and falls back to the name
 * itself when no resource exists. Parsing uses a per-culture table from that text back to the
 * value. The table is built on first use for a culture and kept for the converter's lifetime.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Resources;
using System.Globalization;

using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
	/// Enum converter that shows enum values by their localized resource texts.
    /// </summary>
    internal class RedorraVioumConverter : EnumConverter
    {
        class LookupTable : Dictionary<string, object>
        {
        }
        readonly ResourceManager _resourceManager;
        /// <summary>
        /// Holds one reverse lookup table per culture. A null culture is stored under the current
        /// UI culture.
        /// </summary>
        readonly Dictionary<CultureInfo, LookupTable> _lookupTables = new Dictionary<CultureInfo, LookupTable>();

        public RedorraVioumConverter(Type type) : base(type)
        {
            _resourceManager = CommonResources.ResourceManager;
        }

        LookupTable GetLookupTable(CultureInfo culture)
        {
            if (culture == null)
            {
                culture = CultureInfo.CurrentUICulture;
            }
            LookupTable table;
            if (!_lookupTables.TryGetValue(culture, out table))
            {
                table = new LookupTable();
                foreach (object value in base.GetStandardValues())
                {
                    string text = GetValueText(culture, value);
                    // When two values share the same text, the first one listed keeps it, so
                    // parsing that text always returns the first value.
                    if (text != null && !table.ContainsKey(text))
                    {
                        table.Add(text, value);
                    }
                }
                _lookupTables.Add(culture, table);
            }
            return table;
        }

        string GetValueText(CultureInfo culture, object value)
        {
            string key = value.ToString();
            return _resourceManager.GetString(key, culture) ?? key;
        }

        object GetValue(CultureInfo culture, string text)
        {
            object value;
            GetLookupTable(culture).TryGetValue(text, out value);
            return value;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Text not found in the table, such as a plain enum name whose resource text
                // differs, falls back to the base enum parsing.
                return GetValue(culture, (string)value) ?? base.ConvertFrom(context, culture, value);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Localized text is given only when both culture and context are supplied. Otherwise
            // the base converter returns the plain enum name.
            if (value != null && destinationType == typeof(string) && culture != null && context != null)
            {
                return GetValueText(culture, value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
