/*
 * Parses text into a Length for property editing. It makes the number culture-neutral before
 * parsing and can fall back to a unit taken from a DefaultLengthUnitAttribute on the edited
 * property. The public ConvertFrom uses the non-nullable path. The protected overload with
 * isNullable lets a derived converter map empty text to Length.Empty instead. Text that still
 * cannot be parsed raises ArgumentException with the InvalidExpressionLength message.
 */
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal class LengthConverter : TypeConverter
    {
        // Methods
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

        protected object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value, bool isNullable)
        {
            string lengthString = value as string;
            if (lengthString == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            // Empty text becomes Length.Empty only when isNullable is set; otherwise it goes on to
            // be parsed like any other text.
            if (string.IsNullOrEmpty(lengthString) && isNullable)
            {
                return Length.Empty;
            }
            else
            {
                // replace culture-based decimal separator with invariant
                lengthString = lengthString.ToLower(culture);
                // Example with a culture whose decimal separator is a comma: "2,5CM" is first
                // lowercased to "2,5cm" and then becomes "2.5cm".
                string userString = culture.NumberFormat.NumberDecimalSeparator;
                string invarString = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
                if (userString != invarString)
                {
                    lengthString = lengthString.Replace(userString, invarString);
                }

                Length result = new Length(lengthString);

                if (!result.IsValid)
                {
                    // The fallback unit comes from an attribute on the property being edited. It
                    // is available only when the grid supplies a context with a property
                    // descriptor; without one, invalid text throws at once.
                    DefaultLengthUnitAttribute defLenUnit = context != null && context.PropertyDescriptor != null
                        ? context.PropertyDescriptor.Attributes[typeof(DefaultLengthUnitAttribute)] as DefaultLengthUnitAttribute
                        : null;
                    if (defLenUnit != null && !string.IsNullOrEmpty(defLenUnit.DefaultUnit))
                    {
                        // For example, "2.5" with a default unit of "in" becomes "2.5in" and is
                        // parsed a second time. If that is still invalid, the check below throws.
                        lengthString += defLenUnit.DefaultUnit;
                    }
                    else
                    {
                        throw new ArgumentException(CommonResources.InvalidExpressionLength);
                    }
                    result = new Length(lengthString);
                }

                if (!result.IsValid)
                {
                    throw new ArgumentException(CommonResources.InvalidExpressionLength);
                }
                return result;
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Formatting goes through the five-argument overload with isNullable false, the
            // counterpart of the ConvertFrom path above.
            return ConvertTo(context, culture, value, destinationType, false);
        }
    }
}
