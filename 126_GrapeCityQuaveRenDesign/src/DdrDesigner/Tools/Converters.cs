/*
 * Type converters for design-time property editing of ExpressionInfo values, each subclassing a
 * base converter and adjusting its behavior. Most simply forward to a base ConvertFrom or
 * ConvertTo overload with fixed flag arguments. The TextAlign converter removes General from the
 * offered values and rejects it as typed input. The transparent-color converter handles text
 * itself before deferring to the base. The positive length converter rejects results that parse as
 * a length at or below zero.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using ShortenedTextHelper = GrapeCity.QuaveRen.Design.Utils;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class TextAlignEnumExpressionInfoConverter : EnumExpressionInfoConverter
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var result = base.GetStandardValues(context);
			if (result == null)
				return null;

			// Rebuilds the collection without the entry equal to General's expression, so the
			// drop-down never lists General.
			result = new TypeConverter.StandardValuesCollection(result.OfType<ExpressionInfo>()
				.Where(i => i != ExpressionInfo.FromString(TextAlign.General.ToString())).ToArray());
			return result;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// The base converts first; General is rejected only after it has parsed successfully.
			var result = base.ConvertFrom(context, culture, value);
			var s = result?.ToString();
			if (!string.IsNullOrEmpty(s))
			{
				if (s == TextAlign.General.ToString())
				{
					if (culture == null)
						culture = CultureInfo.CurrentUICulture;
					// The list separator comes from the culture, so with en-US "," becomes ", "
					// between the allowed names.
					var sep = culture.TextInfo.ListSeparator + " ";
					throw new ArgumentException(CommonResources.InvalidExpressionEnumerator +
						string.Join(sep, Enum.GetNames(typeof(TextAlign)).Where(e => e != TextAlign.General.ToString())));
				}
			}

			return result;
		}
	}

	internal sealed class ColorAlphaExpressionInfoConverter : ColorExpressionInfoConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ConvertFrom(context, culture, value, true, true);
		}
	}

	internal sealed class NullableColorExpressionInfoConverter : ColorExpressionInfoConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ConvertFrom(context, culture, value, true);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return ConvertTo(context, culture, value, destinationType, false);
		}
	}

	internal sealed class ColorTransparentExpressionInfoConverter : ColorExpressionInfoConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = value as string;
			if (text != null)
			{
				// With no context, the expanded text is returned directly and the base overload is
				// never called.
				var res = ExpressionInfo.FromString(ShortenedTextHelper.ExpandShortenedText(value as string));
				if (context == null)
				{
					return res;
				}
				else if (((string)value).ToLower(CultureInfo.InvariantCulture) == "transparent")
				{
					return ExpressionInfo.FromString("Transparent");
				}
			}

			return ConvertFrom(context, culture, value, true);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return ConvertTo(context, culture, value, destinationType, true);
		}
	}

	internal sealed class PositiveNullableLengthExpressionInfoConverter : LengthExpressionInfoConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var convertedValue = ConvertFrom(context, culture, value, true);
			var s = Convert.ToString(convertedValue);
			// Text that does not parse as a valid length skips the sign check and is returned
			// unchanged.
			Length length = new Length(s);
			if (length.IsValid && length <= Length.Zero)
				throw new ArgumentException(CommonResources.NonPositiveExpressionLength);
			return convertedValue;
		}
	}

	internal sealed class NullableLengthExpressionInfoConverter : LengthExpressionInfoConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ConvertFrom(context, culture, value, true);
		}
	}
}
