/*
 * Parses grid text into an optional non-negative integer. Empty text means null, and any other
 * failure is reported as ArgumentException with the InvalidNullableInteger message.
 */
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class NullableIntegerConverter : Int32Converter
    {
        // Methods
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string stringValue = (value as string);
            // Non-string input, including null, is rejected rather than passed to the base
            // converter.
            if (stringValue == null)
            {
                throw new ArgumentException(CommonResources.InvalidNullableInteger);
            }
            if (string.IsNullOrEmpty(stringValue))
            {
                return null;
            }
            int result = 0;
            try
            {
                // Format and overflow errors, such as "12a" or "3000000000", are rethrown as the
                // same ArgumentException.
                result = Convert.ToInt32(stringValue);
            }
            catch (FormatException)
            {
                throw new ArgumentException(CommonResources.InvalidNullableInteger);
            }
            catch (OverflowException)
            {
                throw new ArgumentException(CommonResources.InvalidNullableInteger);
            }
            // Zero is accepted, while "-3" parses but is rejected here.
            if (result < 0)
            {
                throw new ArgumentException(CommonResources.InvalidNullableInteger);
            }
            return result;
        }
    }
}
