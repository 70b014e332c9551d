/*
 * Converts enum values to and from localized display text. The text for a value comes from the
 * resource key TypeName_Member, or is the key itself when no resource exists. Parsing goes through
 * a per-culture table that maps each text back to its value. That table is built on first use for
 * a culture from the standard values and then reused for the converter's lifetime; a null culture
 * means the current UI culture. Text not found in the table, and conversions to text without both
 * a culture and a context, go to the base EnumConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using GrapeCity.QuaveRen.Core.Export.Pdf;

namespace GrapeCity.QuaveRen.Export.Pdf.Page
{
    internal class RedorraVioumConverter : EnumConverter
    {
        private sealed class LookupTable : Dictionary<string, object>
        { }

        private readonly ResourceManager _resourceManager;
        /// <summary>
        /// Cache of reverse lookup tables, one per culture, filled by GetLookupTable.
        /// </summary>
        private readonly Dictionary<CultureInfo, LookupTable> _lookupTables = new Dictionary<CultureInfo, LookupTable>();

        public RedorraVioumConverter(Type type)
            :base(type)
        {
            _resourceManager = Resources.ResourceManager;
        }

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
                // Built from the standard values, so the Comparer order decides which member wins
                // a duplicate text; the first member for a text is kept.
                foreach (var value in GetStandardValues())
                {
                    string valueText = GetValueText(culture, value);
                    if (valueText != null && !lookupTable.ContainsKey(valueText))
                    {
                        lookupTable.Add(valueText, value);
                    }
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
        private string GetValueText(CultureInfo culture, object value)
        {
            Type type = value.GetType();
            // For the value Landscape of an enum named Orientation, the key is
            // "Orientation_Landscape".
            string key = string.Format("{0}_{1}", type.Name, value);
            string str = _resourceManager.GetString(key, culture);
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
            // Text with no table entry falls through to the base converter, which parses member
            // names.
            if (value is string && GetValue(culture, (string) value) != null)
            {
                return GetValue(culture, (string) value);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Localized text is produced only when both a context and a culture are given; without
            // them the base converter gives the plain member name.
            if (value != null && destinationType == typeof(string) && culture != null && context != null)
            {
                return GetValueText(culture, value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
