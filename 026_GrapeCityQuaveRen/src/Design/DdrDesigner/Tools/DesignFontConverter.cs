/*
 * Converts a composite font value of four expressions (style, family, size, weight) to and from
 * one line of text for a property grid. It also lets the grid expand the value into those four
 * sub-properties and rebuild it from them. ConvertTo and ConvertFrom use the same field order, so
 * text shown in the grid parses back into the same parts. FontSizeExpressionInfoConverter parses
 * the size part, rejects sizes outside 1pt to 200pt, and offers theme font sizes followed by fixed
 * point sizes as choices.
 */
using System;
using System.ComponentModel;

using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using FontStyle = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.FontStyle;
using FontWeight = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.FontWeight;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class DesignFontConverter : BaseExpandableConverter
	{
		public DesignFontConverter()
		{
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Always allow conversion to string
			if (destinationType == typeof(string))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(String) && null != value)
			{
				FontDesigner fontValue = (FontDesigner)value;

				// Fields are joined by the culture's list separator plus a space, in the order
				// style, family, size, weight. With a comma separator, parts A, B, C and D give
				// "A, B, C, D". A null part becomes an empty field so the positions stay fixed.
				return string.Format(
					System.Globalization.CultureInfo.InvariantCulture,
					"{0}{4} {1}{4} {2}{4} {3}",
					fontValue.FontStyle == null ? string.Empty :  fontValue.FontStyle.ToString(),
					fontValue.FontFamily == null ? string.Empty :  fontValue.FontFamily.ToString(),
					fontValue.FontSize == null ? string.Empty :  fontValue.FontSize.ToString(),
					fontValue.FontWeight == null ? string.Empty :  fontValue.FontWeight.ToString(),
					culture.TextInfo.ListSeparator);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				string stringValue = ((string) value).Trim();
				// Blank input resets the font to the designer defaults instead of being parsed.
				if (string.IsNullOrEmpty(stringValue))
					return new FontDesigner(DesignerDefaults.FontStyle, DesignerDefaults.FontFamily, DesignerDefaults.FontSize,
											DesignerDefaults.FontWeight);

				// Indexes 0 to 3 follow the ConvertTo order. Style and weight go through enum
				// expression converters, size goes through the range-checked size converter, and
				// family is taken as a plain expression string.
				string[] values = GetValuesFromList(stringValue, culture);

				ExpressionInfo fontStyle = EnumExpressionInfoConverter.CreateForEnum(typeof(FontStyle)).ConvertFrom(context, culture, values[0]) as ExpressionInfo;
				ExpressionInfo fontWeight = EnumExpressionInfoConverter.CreateForEnum(typeof(FontWeight)).ConvertFrom(context, culture, values[3]) as ExpressionInfo;
				ExpressionInfo fontSize = new FontSizeExpressionInfoConverter().ConvertFrom(context, culture, values[2]) as ExpressionInfo;

				return new FontDesigner(
					fontStyle,
					ExpressionInfo.FromString(values[1]),
					fontSize,
					fontWeight
					);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// These four names match the keys that CreateInstance reads back.
			return GetProperties(context, value, attributes, new[] {"FontStyle", "FontFamily", "FontSize", "FontWeight"});
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context,  System.Collections.IDictionary propertyValues)
		{
			// The grid passes the sub-property values here after one is edited. Each value is cast
			// to ExpressionInfo, and a missing dictionary gives null.
			if (propertyValues != null)
				return new FontDesigner(
					(ExpressionInfo) propertyValues["FontStyle"],
					(ExpressionInfo) propertyValues["FontFamily"],
					(ExpressionInfo) propertyValues["FontSize"],
					(ExpressionInfo) propertyValues["FontWeight"]);
			return null;
		}
	}
	public sealed class FontSizeExpressionInfoConverter : LengthExpressionInfoConverter
	{
		/// <summary>
		/// Cached list of size choices, built once per converter instance.
		/// </summary>
		private StandardValuesCollection _standardValues;

		public FontSizeExpressionInfoConverter()
		{
			// Sets the base converter's default unit to points.
			_defaultUnit = "pt";
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			object convertedValue = base.ConvertFrom(context, culture, value);
			string sizeString = Convert.ToString(convertedValue);

			//check font size for correctness (value of min and max is hardcoded for now)
			var fontSize = new GrapeCity.QuaveRen.PageReportModel.Length(sizeString);
			var minFontSize = new GrapeCity.QuaveRen.PageReportModel.Length("1pt");
			var maxFontSize = new GrapeCity.QuaveRen.PageReportModel.Length("200pt");

			// Only a size that parses as a valid Length is range-checked, so text that does not
			// parse as one passes unchecked. For example, 250pt throws and 12pt passes.
			if (fontSize.IsValid)
			{
				if (fontSize < minFontSize || fontSize > maxFontSize)
				{
					throw new ArgumentException(CommonResources.OutOfRangeExpressionLength);
				}
			}

			return convertedValue;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (_standardValues == null)
			{
				var fontSizeList = GrapeCity.QuaveRen.Dashboard.Design.Tools.Fonts.SizeList;
				// Two slots for the theme major and minor font sizes come first, then one slot per
				// entry of the size list. A list of 10 sizes gives 12 values.
				object[] expressions = new object[(fontSizeList.Count + 2)];

				expressions[0] = ConvertFromString("=Theme.Fonts!MajorFont.Size");
				expressions[1]= ConvertFromString("=Theme.Fonts!MinorFont.Size");

				int index = 2;
				foreach (var size in fontSizeList)
				{
					expressions[index++] = ConvertFromString(size + "pt");
				}
				_standardValues = new StandardValuesCollection(expressions);
			}
			return _standardValues;
		}
	}
}
