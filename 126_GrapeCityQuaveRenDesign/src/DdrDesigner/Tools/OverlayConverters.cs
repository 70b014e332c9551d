// Moved out of DesignTimeConverters.cs: the converters of 126's DV chart overlay designer (OverlayDesigner), left
// out with it (see the csproj).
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
    /// Limits an overlay's field name to the fields valid for the parent plot's chart type.
    /// </summary>
    internal sealed class DvChartOverlayFieldConverter: StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The list is rebuilt on every conversion, so it follows changes to the plot's chart
            // type and encodings.
            var validValues = GetValidValues(context);
            // Empty text is always accepted, so a field can be cleared. The value must match a
            // valid name exactly, including case.
            if (string.IsNullOrEmpty(value.ToString()) || validValues.Contains(value.ToString()))
            {
                return value;
            }
            throw new ArgumentException(CommonResources.InvalidExpressionEnumerator + string.Join(", ", validValues));
        }

        public string[] GetValidValues(ITypeDescriptorContext context)
        {
            // The context instance must be an OverlayDesigner; any other instance fails the cast
            // and throws.
            Plot plot = ((OverlayDesigner)context.Instance).Parent;
            if (plot.PlotChartType == PlotChartType.DateFinancial || plot.PlotChartType == PlotChartType.Financial)
            {
                return new[] {"High", "Low", "Open", "Close"};
            }

            if (plot.PlotChartType == PlotChartType.XBar)
            {
                return new[] {"High", "Low", "Close"};
            }

            if (plot.PlotChartType == PlotChartType.Range 
                    || plot.PlotChartType == PlotChartType.RangeBar
                    || plot.PlotChartType == PlotChartType.RangeArea
                    || plot.PlotChartType == PlotChartType.WindArrow)
            {
                return new[] { "Lower", "Upper" };
            }

            // For other chart types the valid names come from the plot's encodings. A field's
            // caption is preferred over its value, and duplicates appear once.
            return plot.Encodings.Values
                 .SelectMany(x => x.GetFieldItems())
                 .Select(x => !string.IsNullOrEmpty(x.Caption) ? x.Caption : x.Value.ToString())
                 .Distinct()
                 .ToArray();
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(GetValidValues(context));
        }
    }

    internal sealed partial class OverlayTypeConverter : EnumConverter
    {
        private OverlayType[] allTypes;
        private OverlayType[] finTypes;
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var overlayDesigner = context.Instance as OverlayDesigner;
            // Stock and HighLowClose charts offer only the financial overlay types, and every
            // other chart type gets all of them. A context whose instance is not an
            // OverlayDesigner leaves overlayDesigner null and throws here.
            if (overlayDesigner.Parent.Type == ChartType.Stock || overlayDesigner.Parent.Type == ChartType.HighLowClose)
                return new StandardValuesCollection(finTypes);
            return new StandardValuesCollection(allTypes);
        }
    }
}
