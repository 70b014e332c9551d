/*
 * Converts encoding code pages to and from strings made of the runtime encoding's display name, a
 * space and the code page, for example 65001 shown as "Unicode (UTF-8) 65001". The static
 * constructor builds two mirrored maps once. The property grid gets the integer code pages as
 * standard values and displays them through ConvertTo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	internal class EncodingTypeConverter : TypeConverter
	{
		private static readonly IDictionary<string, int> EncodingToCodePageMap = new Dictionary<string, int>();
		/// <summary>
		/// The sorted map keeps the offered code pages in ascending order.
		/// </summary>
		private static readonly IDictionary<int, string> CodePageToEncodingMap = new SortedDictionary<int, string>();

		static EncodingTypeConverter()
		{
			var encInfos = Encoding.GetEncodings();
			for (var i = 0; i < encInfos.Length; i++)
			{
				var encInfo = encInfos[i];
				var codePage = encInfo.CodePage;
				var displayName = encInfo.DisplayName + " " + codePage;
				// Add requires each composed name and each code page to be unique.
				EncodingToCodePageMap.Add(displayName, codePage);
				CodePageToEncodingMap.Add(codePage, displayName);
			}
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var strValue = value as string;
			// The match is exact and case-sensitive, because the dictionary uses the default
			// string comparer.
			if (!string.IsNullOrEmpty(strValue) && EncodingToCodePageMap.TryGetValue(strValue, out var intVlaue))
			{
				return intVlaue;
			}
			// Empty, null or unrecognised text yields null rather than an exception.
			return null;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException(CommonResources.EncodingTypeConverterArgumentError);
			}
			if (destinationType == typeof(string) && value is int && CodePageToEncodingMap.TryGetValue((int)value, out var enc))
			{
				return enc;
			}
			// Non-int values and unknown code pages fall back to the base conversion.
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(new List<int>(CodePageToEncodingMap.Keys));
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Only the listed code pages can be chosen; free text is not offered as a value.
			return true;
		}
	}
}
