/*
 * Supplies two TypeConverters for property editing. One maps booleans to and from display text
 * taken from the string resources for a culture. The other trims the property list of a Settings
 * object down to the entries that apply to its current layout and output format.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Export.Word.Page;
using GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources;

namespace GrapeCity.QuaveRen.Export.Word.Internal
{
	internal sealed class LocalizedBooleanConverter : System.ComponentModel.BooleanConverter
	{
		/// <summary>
		/// Builds the text-to-value table for a culture the first time it is asked for, then reuses
		/// it from _lookupTables. A null culture is replaced by the current UI culture before the
		/// lookup.
		/// </summary>
		private LookupTable GetLookupTable(CultureInfo culture)
		{
			if (culture == null)
			{
				culture = CultureInfo.CurrentUICulture;
			}
			if (!_lookupTables.TryGetValue(culture, out var table))
			{
				table = new LookupTable();
				var trueValue = GetValueText(culture, true);
				if (trueValue != null)
				{
					table.Add(trueValue, true);
				}

				var falseValue = GetValueText(culture, false);
				if (falseValue != null)
				{
					table.Add(falseValue, false);
				}

				_lookupTables.Add(culture, table);
			}
			return table;
		}

		private static string GetValueText(CultureInfo culture, object value)
		{
			// The invariant names bool.TrueString and bool.FalseString serve as the resource keys.
			// When the culture has no entry, they are also the returned text.
			var resourceKey = (bool) value ? bool.TrueString : bool.FalseString;
			return Resources.StringsManager.GetString(resourceKey, culture) ?? resourceKey;
		}

		private object GetValue(CultureInfo culture, string text)
		{
			object value;
			// Text that is not in the table leaves value null. ConvertFrom then falls back to the
			// base BooleanConverter parsing.
			GetLookupTable(culture).TryGetValue(text, out value);
			return value;
		}

		/// <summary>
		/// One lookup table per culture, filled lazily by GetLookupTable.
		/// </summary>
		private readonly Dictionary<CultureInfo, LookupTable> _lookupTables = new Dictionary<CultureInfo, LookupTable>();

		#region Overridden TypeConverter methods

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				return GetValue(culture, (string) value) ?? base.ConvertFrom(context, culture, value);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
			Type destinationType)
		{
			if (value != null && destinationType == typeof (string))
			{
				return GetValueText(culture, value);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		#endregion

		private sealed class LookupTable : Dictionary<string, object>
		{
		}
	}

	internal sealed class WordSettingsPropertyConverter : ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Only a Settings value is filtered; any other value gets the base list unchanged. A
			// name missing from descriptors yields null, and removing null from the list simply
			// does nothing.
			var descriptors = base.GetProperties(context, value, attributes);
			if (value is Settings settings)
			{
				var settingsDescriptors = new PropertyDescriptor[descriptors.Count];
				descriptors.CopyTo(settingsDescriptors, 0);

				var list = new List<PropertyDescriptor>(settingsDescriptors);
				// PageWidth and PageHeight are hidden under fixed page layout and also for DOCX.
				// FixedPageLayout itself is always hidden.
				if (settings.FixedPageLayout)
				{
					list.Remove(descriptors["PageWidth"]);
					list.Remove(descriptors["PageHeight"]);
				}
				list.Remove(descriptors["FixedPageLayout"]);

				var docx = settings.IsDocx;
				if (!docx)
				{
					list.Remove(descriptors["TOCAutoUpdate"]);
					list.Remove(descriptors["DocumentCompatibilityVersion"]);
					list.Remove(descriptors["DpiX"]);
					list.Remove(descriptors["DpiY"]);
					//Docx
					list.Remove(descriptors["CompanyName"]);
					list.Remove(descriptors["PageSettings"]);
					list.Remove(descriptors["SecuritySettings"]);
				}
				if (docx)
				{
					list.Remove(descriptors["Generator"]);
					list.Remove(descriptors["BaseUrl"]);
					list.Remove(descriptors["PageWidth"]);
					list.Remove(descriptors["PageHeight"]);
				}
				return new PropertyDescriptorCollection(list.ToArray());
			}
			return descriptors;
		}
	}
}
