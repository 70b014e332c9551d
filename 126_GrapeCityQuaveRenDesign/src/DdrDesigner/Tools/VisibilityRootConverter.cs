/*
 * Shows a report item's visibility as an expandable grid node with Hidden and ToggleItem children,
 * and builds a DesignVisibility from their values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Root converter for the Visibility collection property on ReportItems.
	/// </summary>
	internal sealed class VisibilityRootConverter : BaseExpandableConverter
    {
        /// <summary>
        /// Text conversion is refused in both directions, so the node itself cannot be typed into
        /// and shows blank text.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return string.Empty;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Hidden is listed before ToggleItem, and any other properties follow alphabetically.
            return GetProperties(context, value, attributes,
                new string[] { "Hidden", "ToggleItem"});
        }
	
        /// <summary>
        /// Creates the visibility instance.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Hidden is an expression while ToggleItem is a plain string; each is passed unchanged
            // to the DesignVisibility constructor.
            ExpressionInfo hidden = (ExpressionInfo)propertyValues["Hidden"];
            string toggle = (string)propertyValues["ToggleItem"];

            return new DesignVisibility(hidden, toggle);
        }
    }
}
