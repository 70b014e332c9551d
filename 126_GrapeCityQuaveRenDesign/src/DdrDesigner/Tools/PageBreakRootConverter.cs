/*
 * Shows a page break as an expandable grid node with three children: BreakLocation, Disabled and
 * ResetPageNumber. When one of them changes, a new PageBreak is rebuilt from their values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Root converter for the PageBreak shadow properties.
    /// </summary>
    internal sealed class PageBreakRootConverter : BaseExpandableConverter
    {
        /// <summary>
        /// Returning false in both directions keeps the node from being edited as text, so only its
        /// children are editable.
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
            // The node's own value cell stays blank.
            return string.Empty;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The list fixes the order of the children, and any other properties follow
            // alphabetically.
            return GetProperties(context, value, attributes,
            new[] { "BreakLocation", "Disabled", "ResetPageNumber" });
        }

        /// <summary>
        /// Creates the PageBreak instance.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            var disabled = (ExpressionInfo)propertyValues["Disabled"];
            var resetPageNumber = (ExpressionInfo)propertyValues["ResetPageNumber"];
            // BreakLocation is parsed from the value's text, so it must be a BreakLocation member
            // name; otherwise Enum.Parse throws.
            var breakLocation = (BreakLocation)Enum.Parse(typeof(BreakLocation), propertyValues["BreakLocation"].ToString());

            return new PageBreak() { Disabled = disabled, BreakLocation = breakLocation, ResetPageNumber = resetPageNumber };
        }
    }
}
