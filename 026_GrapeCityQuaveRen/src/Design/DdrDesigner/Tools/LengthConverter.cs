/*
 * Converts between text and page report model lengths for the designer. Parsing lowercases the
 * text and swaps the culture's decimal separator for the invariant one. When the text alone is not
 * a valid length, parsing retries once with the unit from the property's
 * DefaultLengthUnitAttribute. Formatting writes valid lengths in invariant culture. Protected
 * overloads take an isNullable flag, so a subclass can accept empty input and show undefined
 * lengths as empty text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Type converter for page report model lengths
	/// </summary>
	internal class LengthConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ConvertFrom(context, culture, value, false);
		}

		/// <summary>
		/// With isNullable, null or empty text yields Length.Empty; otherwise empty text goes
		/// through normal parsing and validation.
		/// </summary>
		protected object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value, bool isNullable)
		{
			if (value is string)
			{
				if (string.IsNullOrEmpty((string)value) && isNullable)
				{
					return PageReportModel.Length.Empty;
				}
				var strValue = ((string)value).ToLower(culture);
				//Если для вещественных чисел используется не инвариантый разделитель делаем замену
				string currentCultureSeparator = culture.NumberFormat.NumberDecimalSeparator;
				string invariableSeparator = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
				// Under a culture whose separator is ",", "2,5in" becomes "2.5in".
				if (currentCultureSeparator != invariableSeparator)
				{
					strValue = strValue.Replace(currentCultureSeparator, invariableSeparator);
				}

				var pageReportModelLength = new PageReportModel.Length(strValue);
				if (!pageReportModelLength.IsValid)
				{
					// Reaching this retry requires a context with a property descriptor. If the
					// attribute gives no unit, or the text is still invalid with the unit
					// appended, an ArgumentException is thrown.
					DefaultLengthUnitAttribute defaultLengthUnitAttribute = context.PropertyDescriptor.Attributes[typeof(DefaultLengthUnitAttribute)] as DefaultLengthUnitAttribute;
					if ((defaultLengthUnitAttribute != null) && !string.IsNullOrEmpty(defaultLengthUnitAttribute.DefaultUnit))
					{
						strValue += defaultLengthUnitAttribute.DefaultUnit;
						pageReportModelLength = new PageReportModel.Length(strValue);
						if (!pageReportModelLength.IsValid)
						{
							throw new ArgumentException(Design.Resources.CommonResources.InvalidExpressionLength);
						}
					}
					else
					{
						throw new ArgumentException(Design.Resources.CommonResources.InvalidExpressionLength);
					}
				}
				return pageReportModelLength;
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return ConvertTo(context, culture, value, destinationType, false);
		}

		/// <summary>
		/// Valid lengths are written in invariant culture whatever culture is passed. Lengths that
		/// are invalid, or undefined while isNullable is false, and any non-Length value go to the
		/// base converter.
		/// </summary>
		protected object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType, bool isNullable)
		{
			if (destinationType == typeof(string) && value is PageReportModel.Length)
			{
				PageReportModel.Length length = (PageReportModel.Length)value;
				if (length.IsValid)
				{
					return ((PageReportModel.Length)value).ToString(CultureInfo.InvariantCulture);
				}
				else if (length.IsUndefined && isNullable)
				{
					return "";
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
