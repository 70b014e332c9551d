/*
 * Converts enum values to and from culture-specific display text taken from the printing
 * resources, falling back to each value's own name when no resource exists. Text-to-value lookups
 * go through one table per culture, built on first use from the standard values and cached for
 * later calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace GrapeCity.QuaveRen.Document.Section.Printing
{
	public class PaperKindRedorraVioumConverter : EnumConverter
	{
		private readonly ResourceManager _resourceManager;
		private readonly Dictionary<CultureInfo, LookupTable> _lookupTables = new Dictionary<CultureInfo, LookupTable>();

		public PaperKindRedorraVioumConverter(Type type) : base(type)
		{
			_resourceManager = PrintingResources.ResourceManager;
		}

		private LookupTable GetLookupTable(CultureInfo culture)
		{
			if (culture == null)
				culture = CultureInfo.CurrentUICulture;

			LookupTable table;
			// Built only once per culture; later calls reuse the cached table.
			if (!_lookupTables.TryGetValue(culture, out table))
			{
				table = new LookupTable();

				foreach (var value in GetStandardValues())
				{
					var text = GetValueText(culture, value);
					if (text == null)
						continue;

					// If two values share the same text, the first standard value keeps it, so
					// parsing that text returns that value.
					if (!table.ContainsKey(text))
					{
						table.Add(text, value);
					}
				}
				_lookupTables.Add(culture, table);
			}
			return table;
		}

		private string GetValueText(CultureInfo culture, object value)
		{
			var name = value.ToString();
			return _resourceManager.GetString(name, culture) ?? name;
		}

		private object GetValue(CultureInfo culture, string text)
		{
			object value;
			GetLookupTable(culture).TryGetValue(text, out value);
			return value;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Text with no table entry falls back to the EnumConverter parsing.
			return value is string
				? GetValue(culture, (string)value) ?? base.ConvertFrom(context, culture, value)
				: base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// A null context or culture skips the resource text and uses the base conversion.
			return value != null && destinationType == typeof(string) && culture != null && context != null
				? GetValueText(culture, value)
				: base.ConvertTo(context, culture, value, destinationType);
		}

		private sealed class LookupTable : Dictionary<string, object>
		{
		}
	}
}
