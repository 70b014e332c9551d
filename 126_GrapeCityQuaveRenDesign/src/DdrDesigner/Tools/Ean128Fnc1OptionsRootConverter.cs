/*
 * Shows EAN-128 FNC1 barcode options as an expandable property-grid row with the integer children
 * Dpi, ModuleSize and BarAdjust. CreateInstance turns their current values into a new
 * DesignEan128Fnc1Options. Conversion to or from text is switched off, and the row shows an empty
 * string.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class Ean128Fnc1OptionsRootConverter : BaseExpandableConverter
    {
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
            // These literal names must match the keys read in CreateInstance below.
            return GetProperties(context, value, attributes, new[] { "Dpi", "ModuleSize", "BarAdjust" });
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Unboxing to int throws InvalidCastException if the stored value is not an int.
            var dpi = (int)propertyValues["Dpi"];
            var moduleSize = (int)propertyValues["ModuleSize"];
            var barAdjust = (int)propertyValues["BarAdjust"];
            return new DesignEan128Fnc1Options(dpi, moduleSize, barAdjust);
        }
    }
}
