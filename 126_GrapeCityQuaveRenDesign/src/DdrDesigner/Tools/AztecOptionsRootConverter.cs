/*
 * Shows Aztec barcode options in a property grid as an expandable row with three integer children:
 * error correction, layers and encoding. CreateInstance builds a new DesignAztecOptions from the
 * three child values. The row itself has no text form: it cannot be typed into and shows blank.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class AztecOptionsRootConverter : BaseExpandableConverter
    {
        /// <summary>
        /// These names feed both GetProperties and the keys read in CreateInstance, so renaming one
        /// here keeps the two in step.
        /// </summary>
        internal const string ErrorCorrectionPropertyName = "ErrorCorrection";
        internal const string LayersPropertyName = "Layers";
        internal const string EncodingPropertyName = "Encoding";

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return false;
        }

        public override object ConvertTo(
            ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return string.Empty;
        }

        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return GetProperties(
                context, value, attributes, new[] { ErrorCorrectionPropertyName, LayersPropertyName, EncodingPropertyName });
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Each entry must hold a boxed int, or the unboxing cast throws InvalidCastException.
            return new DesignAztecOptions(
                (int)propertyValues[ErrorCorrectionPropertyName],
                (int)propertyValues[LayersPropertyName],
                (int)propertyValues[EncodingPropertyName]);
        }
    }
}
