using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Presents a Grouping as a single expression in the property grid, so a grouping is edited as
    /// text through its first group expression.
    /// </summary>
    internal sealed class SimpleGroupingConverter : ExpressionInfoConverterBase
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A string becomes a new Grouping holding exactly one expression parsed by the base
            // converter; any other source type is left to the base converter unchanged.
            return !(value is string)
                    ? base.ConvertFrom(context, culture, value)
                    : new Grouping {GroupExpressions = {(ExpressionInfo) base.ConvertFrom(context, culture, value)}};
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            var grouping = value as Grouping;
            if (grouping == null)
            {
                // A value that is not a Grouping is shown through its own ToString, and null is
                // shown as an empty string rather than throwing.
                return value != null ? value.ToString() : string.Empty;
            }

            // A grouping with no expressions shows as empty text, which keeps the index below in
            // range.
            if (grouping.GroupExpressions.Count == 0)
            {
                return string.Empty;
            }
            // Only the first group expression is shown; any further expressions are not part of
            // the text, so editing the text rebuilds a grouping with one expression.
            return base.ConvertTo(context, culture, grouping.GroupExpressions[0], destinationType);
        }
    }
}
