using GrapeCity.QuaveRen.Export.Excel.Page.AssemblyResources;
using GrapeCity.QuaveRen.Export.Excel.Internal;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// Provides properties to control exporting of PageReport to CSV format
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class CsvSettings
	{
		/// <summary>
		/// CSV columns delimiter
		/// </summary>
		[DefaultValue(",")]
		[ExcelTdResourceDisplayName("ColumnsDelimiterName")]
		[ExcelTdResourceDescription("Desc_ColumnsDelimiter"), TypeConverter(typeof(CsvStringConverter))]
		public string ColumnsDelimiter { get; set; }

		/// <summary>
		/// CSV rows delimiter
		/// </summary>
		[DefaultValue("\r\n")]
		[ExcelTdResourceDisplayName("RowsDelimiterName")]
		[ExcelTdResourceDescription("Desc_RowsDelimiter")]
		[TypeConverter(typeof(CsvStringConverter)), EmptyValueCheck]
		public string RowsDelimiter { get; set; }

		/// <summary>
		/// CSV quotation symbol
		/// </summary>
		[DefaultValue('"')]
		[ExcelTdResourceDisplayName("QuotationSymbolName")]
		[ExcelTdResourceDescription("Desc_QuotationSymbol"), TypeConverter(typeof(CsvStringConverter))]
		public char QuotationSymbol { get; set; }

		/// <summary>
		/// CSV file character encoding. Get or set as string in form of readable Windows code page or IANA character encoding name.
		/// </summary>
		[DefaultValue("UTF-8")]
		[TypeConverter(typeof(CsvEncodingConverter))]
		[ExcelTdResourceDisplayName("EncodingName")]
		[ExcelTdResourceDescription("Desc_Encoding")]
		public Encoding Encoding { get; set; }

		/// <summary>
		/// Determines whether the header line gets exported
		/// </summary>
		[DefaultValue(false)]
		[ExcelTdResourceDisplayName("NoHeaderName")]
		[ExcelTdResourceDescription("Desc_NoHeader")]
		public bool NoHeader { get; set; }

		/// <summary>
		/// Specifies a format to convert date and time values to strings explicitly. If this property is empty string, the current culture will be used when converting the values.
		/// </summary>
		[DefaultValue("")]
		[ExcelTdResourceDisplayName("DateTimeFormat_Name")]
		[ExcelTdResourceDescription("DateTimeFormat_Description")]
		public string DateTimeFormat { get; set; } = string.Empty;

		/// <summary>
		/// Specifies a format to convert numeric values to strings explicitly. If this property is empty string, the current culture will be used when converting the values.
		/// </summary>
		[DefaultValue("")]
		[ExcelTdResourceDisplayName("NumericFormat_Name")]
		[ExcelTdResourceDescription("NumericFormat_Description")]
		public string NumericFormat { get; set; } = string.Empty;

		/// <summary>
		/// Creates a new instance of the settings and initializes defaults
		/// </summary>
		public CsvSettings() => this.ApplyDefaults();

		/// <summary>
		/// Creates human readable string representation of the instance
		/// </summary>
		/// <returns>Formatted string. Overriden to return empty string
		/// to prevent the property grid from expanding the properties with empty string values.</returns>
		public override string ToString()
		{
			return string.Empty;
		}

		/// <summary>
		/// Designer converter for delimiter and quote values. Values are shown with regex escapes,
		/// so a CR LF row delimiter reads as a visible escape sequence rather than raw line breaks,
		/// and typed escapes are unescaped back.
		/// </summary>
		private class CsvStringConverter : TypeConverter
		{
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) =>
				destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
				sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

			/// <summary>
			/// Regex.Escape also escapes characters such as '.', '|' or '\' in the displayed text;
			/// ConvertFrom undoes this with Regex.Unescape.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) =>
				destinationType == typeof(string)
					? Regex.Escape(value.ToString())
					: base.ConvertTo(context, culture, value, destinationType);

			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
				if (value is string) {
					// For char properties only the first character of the unescaped text is kept,
					// so "ab" becomes 'a'; an empty result cannot form a char and is rejected.
					if (context.PropertyDescriptor.PropertyType == typeof(char)) {
						var unescaped = Regex.Unescape(value.ToString());
						if (string.IsNullOrEmpty(unescaped))
							throw new ArgumentOutOfRangeException(nameof(value), ExcelTdResources.EmptyValueError);
						return unescaped[0];
					}
					// Only properties marked with EmptyValueCheck reject an empty string; an empty
					// columns delimiter is accepted, an empty rows delimiter is not.
					if (string.IsNullOrEmpty((string)value)
						&& context.PropertyDescriptor.Attributes.OfType<EmptyValueCheckAttribute>().Any()) {
						throw new ArgumentOutOfRangeException(context.PropertyDescriptor.Name, ExcelTdResources.EmptyValueError);
					}
					return Regex.Unescape(value.ToString());
				}
				return base.ConvertFrom(context, culture, value);
			}
		}

		/// <summary>
		/// Converts between an Encoding and its display name for the designer, offering the
		/// installed encodings as an exclusive drop-down list.
		/// </summary>
		private class CsvEncodingConverter : TypeConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				var str = value as string;
				// Display names are tried first because ConvertTo emits EncodingName, so a round
				// trip through the grid resolves back to the same encoding.
				var encodingInfo = Encoding.GetEncodings().FirstOrDefault(x => x.GetEncoding().EncodingName == str);
				if (encodingInfo != null)
					return encodingInfo.GetEncoding();
				// An empty or null string yields a null Encoding rather than an exception.
				if (string.IsNullOrEmpty(str))
					return null;

				// Otherwise the text is treated as a code page or IANA name; an unknown name makes
				// GetEncoding throw.
				return System.Text.Encoding.GetEncoding(str);
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (value is Encoding encoding && destinationType == typeof(string))
					return encoding.EncodingName;
				return base.ConvertTo(context, culture, value, destinationType);
			}

			public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

			/// <summary>
			/// Cached once per process and shared by all instances, since the set of installed
			/// encodings is taken to be fixed.
			/// </summary>
			private static StandardValuesCollection StandardValues;
			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return StandardValues ?? (StandardValues = new StandardValuesCollection(
					Encoding.GetEncodings().Select(x => x.GetEncoding()).ToArray()));
			}

			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;
		}

		/// <summary>
		/// Marker checked by CsvStringConverter to forbid empty string values on the marked
		/// property.
		/// </summary>
		private class EmptyValueCheckAttribute : Attribute
		{
		}
	}
}
