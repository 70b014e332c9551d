/*
 * Converts enum values to and from localized display text taken from PrintingResources, falling
 * back to the value's own name when no resource exists. For text-to-value conversion, a reverse
 * table is built lazily for each culture and cached. ConvertFrom tries that table first and then
 * falls back to the base EnumConverter. ConvertTo returns localized text only when a culture and a
 * context are both given and the target is string.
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
		// Nested types
		private sealed class LookupTable : Dictionary<string, object>
		{
			// Methods
			public LookupTable()
			{
			}
		}

		// Fields
		private readonly ResourceManager _resourceManager;

		/// <summary>
		/// Holds one reverse table per culture; each is filled on first use and never rebuilt.
		/// </summary>
		private readonly Dictionary<CultureInfo, LookupTable> _lookupTables = new Dictionary<CultureInfo, LookupTable>();

		// Constructors
		public PaperKindRedorraVioumConverter(Type type) : base(type)
		{
			_resourceManager = PrintingResources.ResourceManager;
		}

		// Methods
		private LookupTable GetLookupTable(CultureInfo culture)
		{
			if (culture == null)
			{
				// A null culture maps to the current UI culture, so its table is cached under that
				// culture.
				culture = CultureInfo.CurrentUICulture;
			}
			if (!_lookupTables.TryGetValue(culture, out var value))
			{
				value = new LookupTable();
				object[] standardValues = new System.Collections.ArrayList(base.GetStandardValues()).ToArray();
				for (int i = 0; i < standardValues.Length; i++)
				{
					object obj = standardValues[i];
					string valueText = GetValueText(culture, obj);
					// When two values share the same display text, the first standard value wins,
					// and the later one cannot be reached through ConvertFrom.
					if (valueText != null && !value.ContainsKey(valueText))
					{
						value.Add(valueText, obj);
					}
				}
				_lookupTables.Add(culture, value);
			}
			return value;
		}

		private string GetValueText(CultureInfo culture, object value)
		{
			string text = value.ToString();
			// The resource key is the value's ToString name; when no resource exists, the name
			// itself is the display text.
			return _resourceManager.GetString(text, culture) ?? text;
		}

		private object GetValue(CultureInfo culture, string text)
		{
			object result;
			// A miss leaves result null, which ConvertFrom treats as "not found".
			GetLookupTable(culture).TryGetValue(text, out result);
			return result;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string text)
			{
				object value2 = GetValue(culture, (string)value);
				if (value2 != null)
				{
					return value2;
				}
				return base.ConvertFrom(context, culture, value);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value != null)
			{
				bool flag = destinationType == typeof(string);
				// When either culture or context is null, the base converter supplies the result
				// instead of the localized text.
				if (culture != null)
				{
					if (context != null)
					{
						if (flag)
						{
							return GetValueText(culture, value);
						}
						return base.ConvertTo(context, culture, value, destinationType);
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
