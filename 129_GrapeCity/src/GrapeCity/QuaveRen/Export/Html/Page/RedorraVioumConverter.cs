/*
 * An enum converter that shows and parses enum values as localized resource texts. ConvertTo
 * builds a resource key from the value's type name and value, and falls back to the key itself
 * when no resource exists. ConvertFrom maps text back through a per-culture table built from the
 * standard values, and hands text it does not know to the base enum parsing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Export.Html.DDR;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
    internal sealed class RedorraVioumConverter : EnumConverter
    {
        private readonly Dictionary<CultureInfo, Dictionary<string, object>> _lookupTables =
            new Dictionary<CultureInfo, Dictionary<string, object>>();

        public RedorraVioumConverter(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Built once per culture and then cached; a null culture means the current UI culture.
        /// When two values produce the same text, the first one enumerated keeps it.
        /// </summary>
        private Dictionary<string, object> GetLookupTable(CultureInfo culture)
        {
            if (culture == null)
                culture = CultureInfo.CurrentUICulture;

            Dictionary<string, object> lookupTable;

            if (!_lookupTables.TryGetValue(culture, out lookupTable))
            {
                lookupTable = new Dictionary<string, object>();

                ICollection values = base.GetStandardValues();

                if (values != null)
                {
                    foreach (object value in values)
                    {
                        string text = GetValueText(culture, value);

                        if (text != null && !lookupTable.ContainsKey(text))
                            lookupTable.Add(text, value);
                    }
                }

                _lookupTables.Add(culture, lookupTable);
            }

            return lookupTable;
        }

        private string GetValueText(CultureInfo culture, object value)
        {
            Type type = value.GetType();

            // Example: the value Fast of an enum type named Mode gives the key Mode_Fast, which is
            // also the text when no resource exists for it.
            string key = string.Format("{0}_{1}", type.Name, value);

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
                // A null from the table means the text is unknown, so it falls through to the base
                // converter, which accepts the enum names.
                return GetValue(culture, (string)value) ??
                    base.ConvertFrom(context, culture, value);
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(
            ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value != null && destinationType == typeof(string))
                return GetValueText(culture, value);

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
