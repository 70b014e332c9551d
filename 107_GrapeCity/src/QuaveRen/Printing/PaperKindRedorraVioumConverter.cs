/*
 * Converts enum values to and from culture-specific display text stored in the printing resources.
 * ConvertTo looks up a resource string keyed by the value's name. ConvertFrom reverses that
 * through a per-culture text-to-value table, which is built on first use from the standard values
 * and kept for the converter's lifetime. Text the table lacks goes to the base EnumConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using GrapeCity.QuaveRen.AR.Printing;

namespace GrapeCity.QuaveRen.Printing
{
  public class PaperKindRedorraVioumConverter : EnumConverter
  {
    private readonly ResourceManager _resourceManager;
    private readonly Dictionary<CultureInfo, ValueLookupTable> _lookupTables;

    public PaperKindRedorraVioumConverter(Type type)
        : base(type)
    {
      _resourceManager = PrintingResources.ResourceManager;
      _lookupTables = new Dictionary<CultureInfo, ValueLookupTable>();
    }

    /// <summary>
    /// A null culture means the current UI culture. If two values resolve to the same text, only
    /// the first standard value is kept, so ConvertFrom returns that one for that text.
    /// </summary>
    private ValueLookupTable GetLookupTable(CultureInfo culture)
    {
      culture ??= CultureInfo.CurrentUICulture;
      ValueLookupTable lookupTable;
      if (!_lookupTables.TryGetValue(culture, out lookupTable))
      {
        lookupTable = new ValueLookupTable();
        var standardValues = GetStandardValues();
        foreach (var item in standardValues)
        {
          var text = GetValueText(culture, item);
          if (text is not null)
          {
            if (!lookupTable.ContainsKey(text))
            {
              lookupTable.Add(text, item);
            }
          }
        }
        _lookupTables.Add(culture, lookupTable);
      }
      return lookupTable;
    }

    private class ValueLookupTable : Dictionary<string, object>
    {
      public ValueLookupTable()
      {
        // empty
      }
    }

    /// <summary>
    /// A value with no resource entry shows as its own name, so this never returns null for a
    /// non-null value.
    /// </summary>
    private string GetValueText(CultureInfo culture, object value) =>
        _resourceManager.GetString(value.ToString(), culture) ?? value.ToString();

    private object GetValue(CultureInfo culture, string text)
    {
      // Leaves null when the text is not in the table, which makes ConvertFrom fall through to the
      // base converter.
      GetLookupTable(culture).TryGetValue(text, out object value);
      return value;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string stringValue)
      {
        var text = GetValue(culture, stringValue) ?? base.ConvertFrom(context, culture, value);
        return text;
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // Localized text is returned only when both culture and context are supplied; otherwise the
      // base converter produces the text without any resource lookup.
      if (value is not null && destinationType == typeof(string)
          && culture is not null && context is not null)
      {
        return GetValueText(culture, value);
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
