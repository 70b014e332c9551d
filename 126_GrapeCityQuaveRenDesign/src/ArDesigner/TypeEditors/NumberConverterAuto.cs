using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    /// <summary>
    /// Converts <see cref="T:System.Int32" /> of -1 to "Auto" or <see cref="T:System.String" /> of "Auto" to -1.
    /// </summary>
    internal class NumberConverterAuto : Int32Converter
    {
        /// <summary>
        /// Provides string <see cref="T:System.String" /> of "Auto" if <paramref name="value" /> is -1 and if
        /// <paramref name="destinationType" /> is <see cref="T:System.String" />.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> object that provides a format context.</param>
        /// <param name="culture">An optional <see cref="T:System.Globalization.CultureInfo" />. If not supplied, the current culture is assumed.</param>
        /// <param name="value">The <see cref="T:System.Object" /> to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type" /> to convert the <paramref name="value" /> parameter to.</param>
        /// <returns>string "Auto" if <paramref name="value" /> is -1. If <paramref name="destinationType" /> is String, returns value.ToString.
        /// Otherwise returns converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only string output is handled here. Every other destination type goes to
            // Int32Converter, so -1 is mapped to the Auto text only on display.
            if (destinationType == typeof(string))
            {
                // The cast assumes value is a boxed Int32. Any other type, or null, throws here
                // instead of being converted.
                if ((int)value == -1)
                {
                    // The text comes from CommonResources.Auto, so it follows the UI language.
                    // ConvertFrom compares against the same resource, so a shown value parses back
                    // to -1.
                    return CommonResources.Auto;
                }

                // Any other number is shown as its plain digits, for example 12 becomes "12".
                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Provides -1 for int if value is <see cref="F:GrapeCity.QuaveRen.Design.Resources.CommonResources.Auto" />
        /// or <see cref="F:System.String.Empty" />, else it provides value parsed to <see cref="T:System.Int32" />.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo" /> to use as the current culture.</param>
        /// <param name="value">The <see cref="T:System.Object" /> to convert.</param>
        /// <returns>-1 if value is <see cref="F:GrapeCity.QuaveRen.Design.Resources.CommonResources.Auto" />
        /// or <see cref="F:System.String.Empty" /> to convert (a null reference (Nothing in Visual Basic)).
        /// Otherwise returns the value parsed to <see cref="T:System.Int32" />.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Both the Auto text and an empty entry mean -1. Clearing the field therefore resets
            // the property to Auto. A null value throws on ToString before either comparison.
            if (value.ToString() == CommonResources.Auto || value.ToString() == string.Empty)
            {
                return -1;
            }

            // Parsing uses CurrentCulture, not the culture argument. Text that is not a number, or
            // is out of Int32 range, throws from int.Parse.
            return int.Parse(value.ToString(), CultureInfo.CurrentCulture);
        }
    }
}
