/*
 * A boolean converter that shows and parses true and false as resource texts for the given
 * culture, keyed by "True" and "False" and falling back to those keys. Parsing looks the text up
 * in a per-culture table and otherwise hands it to the base BooleanConverter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Export.Html.DDR;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
    internal sealed class ResourceBooleanConverter : BooleanConverter
    {
        private readonly Dictionary<CultureInfo, Dictionary<string, object>> _lookupTables =
            new Dictionary<CultureInfo, Dictionary<string, object>>();

        /// <summary>
        /// Built once per culture and then cached, with a null culture meaning the current UI
        /// culture. The true and false texts must differ, because Dictionary.Add throws on a
        /// duplicate key.
        /// </summary>
        private Dictionary<string, object> GetLookupTable(CultureInfo culture)
        {
            if (culture == null)
                culture = CultureInfo.CurrentUICulture;

            Dictionary<string, object> lookupTable;

            if (!_lookupTables.TryGetValue(culture, out lookupTable))
            {
                lookupTable = new Dictionary<string, object>();

                string trueText = GetValueText(culture, true);

                if (trueText != null)
                    lookupTable.Add(trueText, true);

                string falseText = GetValueText(culture, false);

                if (falseText != null)
                    lookupTable.Add(falseText, false);

                _lookupTables.Add(culture, lookupTable);
            }

            return lookupTable;
        }

        private static string GetValueText(CultureInfo culture, object value)
        {
            // Casts to bool, so passing a value of any other type to ConvertTo throws
            // InvalidCastException.
            string key = (bool)value ? bool.TrueString : bool.FalseString;

            return Resources.ResourceManager.GetString(key, culture) ?? key;
        }

        private object GetValue(CultureInfo culture, string text)
        {
            object value;

            GetLookupTable(culture).TryGetValue(text, out value);

            return value;
        }

        public override object ConvertFrom(
            ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Text not in the table falls back to the base converter, which parses the
                // invariant True and False.
                return GetValue(culture, (string)value) ??
                    base.ConvertFrom(context, culture, value);
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(
            ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            if (value != null && destinationType == typeof(string))
                return GetValueText(culture, value);

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
