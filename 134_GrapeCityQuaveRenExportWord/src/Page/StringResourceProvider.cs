/*
 * Type-descriptor support for the Word export settings. A display-name attribute reads its text
 * from assembly resources, and an enum converter maps enum values to and from their Description
 * text. A boolean converter shows localized True and False strings and caches them per culture. A
 * settings converter hides properties that do not apply to the chosen output format or page
 * layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources;

namespace GrapeCity.QuaveRen.Export.Word.Page
{
	internal sealed class ResourceDisplayNameAttribute : DisplayNameAttribute
	{
		private readonly ResourceKey _resourceKey;

		public ResourceDisplayNameAttribute(ResourceKey resourceKey)
		{
			_resourceKey = resourceKey;
		}

		/// <summary>
		/// Looked up on every read rather than stored.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return AssemblyResources.Resources.GetString(_resourceKey);
			}
		}
	}

	internal class EnumDescriptionTypeConverter : EnumConverter
	{
		public EnumDescriptionTypeConverter(Type type)
			: base(type)
		{
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Accepts strings, plus any source type that the Enum converter accepts.
			return sourceType == typeof(string) || TypeDescriptor.GetConverter(typeof(Enum)).CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Strings are matched against descriptions and field names; an unmatched string is
				// returned unchanged rather than as an enum.
				return GetEnumValue(EnumType, (string)value);
			}

			if (value is Enum)
			{
				var e = (Enum)value;
				// An enum value passed here is converted to its description string, not to an
				// enum.
				return GetEnumDescription(e);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is Enum && destinationType == typeof(string))
			{
				var e = (Enum)value;
				return GetEnumDescription(e);
			}

			if (value is string && destinationType == typeof(string))
			{
				var e = (string)value;
				// The string is treated as a field name of EnumType and mapped to that field's
				// description.
				return GetEnumDescription(EnumType, e);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public static string GetEnumDescription(Enum value)
		{
			// Reads the DescriptionAttribute on the field named by ToString, and falls back to the
			// plain name when there is none. Example: a field Foo marked Description("Bar") yields
			// "Bar".
			var attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);

			if (attributes.Length == 0)
			{
				return value.ToString();
			}

			return attributes[0].Description;
		}

		public static string GetEnumDescription(Type value, string name)
		{
			var attributes = (DescriptionAttribute[])value.GetField(name).GetCustomAttributes(typeof(DescriptionAttribute), false);

			if (attributes.Length == 0)
			{
				return name;
			}

			return attributes[0].Description;
		}

		public static object GetEnumValue(Type value, string description)
		{
			// Public fields are scanned in the order GetFields returns them, with each field's
			// description checked before its name, and the first field that matches either wins.
			// Example: if one field is described as "X" and a later field is named "X", the
			// earlier field is returned.
			var fis = value.GetFields();
			foreach (var fi in fis)
			{
				var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
				if (attributes.Length > 0 && attributes[0].Description == description)
				{
					// Enum members are static fields, so the argument passed to GetValue is
					// ignored.
					return fi.GetValue(fi.Name);
				}

				if (fi.Name == description)
				{
					return fi.GetValue(fi.Name);
				}
			}

			return description;
		}
	}

	internal sealed class ResourceBooleanConverter : BooleanConverter
	{
		private sealed class LookupTable : Dictionary<string, object>
		{
		}

		/// <summary>
		/// One lookup table per culture, filled on first use and kept for the converter's lifetime.
		/// </summary>
		private readonly Dictionary<CultureInfo, LookupTable> _lookupTables = new Dictionary<CultureInfo, LookupTable>();

		private LookupTable GetLookupTable(CultureInfo culture)
		{
			// A null culture falls back to the current UI culture, so both conversion directions
			// share that cache entry.
			if (culture == null)
				culture = CultureInfo.CurrentUICulture;

			LookupTable result;
			if (!_lookupTables.TryGetValue(culture, out result))
			{
				result = new LookupTable();
				// Maps the localized text for true, and then for false, back to the boolean.
				var valueText = GetValueText(culture, true);
				if (valueText != null)
					result.Add(valueText, true);
				valueText = GetValueText(culture, false);
				if (valueText != null)
					result.Add(valueText, false);

				_lookupTables.Add(culture, result);
			}

			return result;
		}

		private static string GetValueText(CultureInfo culture, object value)
		{
			// The invariant "True" or "False" serves as both the resource key and the fallback
			// when no localized string exists. The value must be a bool, or the cast throws.
			var s = ((bool)value) ? bool.TrueString : bool.FalseString;
			return AssemblyResources.Resources.StringsManager.GetString(s, culture) ?? s;
		}

		private object GetValue(CultureInfo culture, string text)
		{
			object value;
			// Unknown text leaves value null, which ConvertFrom treats as no match.
			GetLookupTable(culture).TryGetValue(text, out value);
			return value;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
				return GetValue(culture, (string)value) ?? base.ConvertFrom(context, culture, value);

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Any non-null value goes to GetValueText, which casts it to bool.
			if (value != null && destinationType == typeof(string))
				return GetValueText(culture, value);

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	internal sealed class WordSettingsConverter : ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
			Attribute[] attributes)
		{
			// Starts from the default property list and removes entries by name according to the
			// Settings flags.
			var baseProperties =  base.GetProperties(context, value, attributes);
			var s = value as Settings;
			if (s != null)
			{
				var pda = new PropertyDescriptor[baseProperties.Count];
				baseProperties.CopyTo(pda, 0);
				// Copied into a list so that entries can be removed. A name missing from the base
				// collection yields null, and Remove then does nothing.
				var filteredProperties = new List<PropertyDescriptor>(pda);

				if (s.FixedPageLayout)
				{
					// A fixed page layout hides the explicit page size.
					filteredProperties.Remove(baseProperties["PageWidth"]);
					filteredProperties.Remove(baseProperties["PageHeight"]);
				}
				// Always hidden, whatever the settings.
				filteredProperties.Remove(baseProperties["FixedPageLayout"]);

				var docx = s.IsDocx;
				if (!docx)
				{
					// Properties removed when the output is not DOCX.
					filteredProperties.Remove(baseProperties["TOCAutoUpdate"]);
					filteredProperties.Remove(baseProperties["DocumentCompatibilityVersion"]);
					filteredProperties.Remove(baseProperties["DpiX"]);
					filteredProperties.Remove(baseProperties["DpiY"]);
					filteredProperties.Remove(baseProperties["CompanyName"]);
					filteredProperties.Remove(baseProperties["PageSettings"]);
					filteredProperties.Remove(baseProperties["SecuritySettings"]);
				}

				if (docx)
				{
					// In DOCX mode, the page size is hidden even without a fixed layout, along
					// with Generator and BaseUrl.
					filteredProperties.Remove(baseProperties["Generator"]);
					filteredProperties.Remove(baseProperties["BaseUrl"]);
					filteredProperties.Remove(baseProperties["PageWidth"]);
					filteredProperties.Remove(baseProperties["PageHeight"]);
				}
                return new PropertyDescriptorCollection(filteredProperties.ToArray());
			}
		    // Objects other than Settings get the unfiltered list.
		    return baseProperties;
		}
	}
}
