/*
 * Converts booleans to and from localized text. The text for true and false comes from resources
 * keyed "True" and "False", falling back to those words when a resource is missing. Parsing uses a
 * per-culture table of the two texts, built on first use and cached; a null culture means the
 * current UI culture. Text not in the table goes to the base BooleanConverter. Unlike the enum
 * converter, ConvertTo localizes even when no context or culture is given.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.QuaveRen.Export.Pdf.Page
{
    internal sealed class ResourceBooleanConverter : BooleanConverter
    {
        private sealed class LookupTable : Dictionary<string, object>
        { }

        private readonly Dictionary<CultureInfo, LookupTable> _lookupTables = new Dictionary<CultureInfo, LookupTable>();

        private LookupTable GetLookupTable(CultureInfo culture)
        {
            if (culture == null)
            {
                culture = CultureInfo.CurrentUICulture;
            }

            LookupTable lookupTable;

            if (!_lookupTables.TryGetValue(culture, out lookupTable))
            {
                lookupTable = new LookupTable();
                //True value lookup
                string valueText = GetValueText(culture, true);
                if (valueText != null)
                {
                    // The table holds exactly these two entries; if a culture's resources gave
                    // both values the same text, the second Add would throw ArgumentException.
                    lookupTable.Add(valueText, true);
                }
                //False value lookup
                valueText = GetValueText(culture, false);
                if (valueText != null)
                {
                    lookupTable.Add(valueText, false);
                }
                _lookupTables.Add(culture, lookupTable);
            }

            return lookupTable;
        }

        /// <summary>
        /// Gets the value text.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static string GetValueText(CultureInfo culture, object value)
        {
            // The keys are the framework's TrueString and FalseString, "True" and "False".
            string key = (bool)value ? bool.TrueString : bool.FalseString;
            string str = Resources.ResourceManager.GetString(key, culture);
            return str ?? key;
        }

        private object GetValue(CultureInfo culture, string text)
        {
            object value;
            GetLookupTable(culture).TryGetValue(text, out value);
            return value;
        }

        public override object ConvertFrom(
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value)
        {
            // Unmatched text, such as a lower-case "true" where the table holds "True", is parsed
            // by BooleanConverter.
            if (value is string && GetValue(culture, (string) value) != null)
            {
                return GetValue(culture, (string) value);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value != null && destinationType == typeof(string))
            {
                // A null culture reaches ResourceManager.GetString, which then uses the current UI
                // culture.
                return GetValueText(culture, value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
