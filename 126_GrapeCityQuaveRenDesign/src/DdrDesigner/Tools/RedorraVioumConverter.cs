/*
 * Shows enum values under localized names taken from the common resources and maps those names
 * back to values. Each culture gets a text-to-value table that is built lazily from the base
 * standard values and cached for the converter's lifetime. Parsing consults that table first and
 * falls back to the base enum parsing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// provides an <see cref="EnumConverter"/> that looks up the specified resource 
	/// for the textual representation of a localized Enum value.
	/// </summary>
	internal class RedorraVioumConverter : EnumConverter
	{
		private readonly ResourceManager _resourceManager;
		/// <summary>
		/// Holds one table per culture, filled on first use by GetLookupTable; entries are never
		/// removed.
		/// </summary>
		private readonly Dictionary<CultureInfo, LookupTable> _lookupTables = new Dictionary<CultureInfo, LookupTable>();

		public RedorraVioumConverter(Type type) : base(type)
		{
			_resourceManager = CommonResources.ResourceManager;
		}

		private LookupTable GetLookupTable(CultureInfo culture)
		{
			// A null culture is looked up and cached under the current UI culture.
			if (culture is null)
			{
				culture = CultureInfo.CurrentUICulture;
			}

			if (!_lookupTables.TryGetValue(culture, out var table))
			{
				table = new LookupTable();

				var standardValues = base.GetStandardValues();
				foreach (var enumValue in standardValues)
				{
					var valueText = GetValueText(culture, enumValue);
					// When two values localize to the same text, the first in standard-value order
					// keeps it. The other can then only be parsed through the base fallback.
					if (valueText is not null && !table.ContainsKey(valueText))
					{
						table.Add(valueText, enumValue);
					}
				}
				_lookupTables.Add(culture, table);
			}

			return table;
		}

		private string GetValueText(CultureInfo culture, object value)
		{
			var valueText = value.ToString();
			// A value with no resource entry is shown by its own enum name.
			string localizedText = _resourceManager.GetString(valueText, culture) ?? valueText;

			return localizedText;
		}

		private object GetValue(CultureInfo culture, string text)
		{
			GetLookupTable(culture).TryGetValue(text, out var value);
			return value;
		}

		#region Type Conversion

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string s)
			{
				var obj = GetValue(culture, (string)value);
				// Text missing from the culture's table, such as a plain enum name, goes to the
				// base parser.
				if (obj == null)
				{
					obj = base.ConvertFrom(context, culture, value);
				}
				return obj;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Localized text is returned only when a value, a culture and a context are all
			// supplied; otherwise the base converter's non-localized output is used.
			if (value is not null && destinationType == typeof(string) && culture is not null && context is not null)
			{
				return GetValueText(culture, value);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		#endregion

		#region Nested Types

		private sealed class LookupTable : Dictionary<string, object>
		{
		}

		#endregion
	}
}
