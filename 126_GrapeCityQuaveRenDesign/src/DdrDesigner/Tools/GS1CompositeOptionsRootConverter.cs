/*
 * Shows GS1 composite options in the property grid as an expandable row with two children: the
 * composite Type and its Value expression. CreateInstance builds a fresh DesignGS1CompositeOptions
 * from both. The parent row cannot be typed into and displays as empty text.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class GS1CompositeOptionsRootConverter : BaseExpandableConverter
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
            return GetProperties(context, value, attributes, new[] { "Type", "Value" });
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Type must be a boxed CompositeType, and unboxing null or another type throws. Value
            // is a reference cast, so a null expression passes through unchanged.
            var type = (CompositeType)propertyValues["Type"];
            var val = (ExpressionInfo)propertyValues["Value"];

            return new DesignGS1CompositeOptions(type, val);
        }
    }
}
