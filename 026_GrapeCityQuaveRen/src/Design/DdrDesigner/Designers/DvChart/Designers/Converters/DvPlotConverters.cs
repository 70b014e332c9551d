/*
 * Supplies property-grid converters for chart plot designers. OverlapConverter changes only the
 * MinValue it inherits from PercentageConverter, setting it to -100. PlotVisibilityConverter takes
 * the properties that ExpandableObjectConverter reports for a value. When that value is a
 * PlotDesigner, it removes the names in one of nine static lists, chosen by the plot's chart type.
 * All filtering goes through ExcludeProperties, which builds a new collection each time and only
 * reads the shared lists.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers;
using GrapeCity.QuaveRen.PageReportModel.DV;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers.Converters
{
    /// <summary>
    /// Inherits everything from PercentageConverter except MinValue, which it overrides with -100.
    /// </summary>
    internal class OverlapConverter: PercentageConverter
    {
        protected override int MinValue { get; } = -100;
    }

    /// <summary>
    /// Provides a type converter for converting plot visibility.
    /// </summary>
    public class PlotVisibilityConverter : ExpandableObjectConverter
    {

        /// <summary>
        /// Used for Column, Bar and Gantt plots. Unlike AreaProperties, this list hides LineAspect
        /// and leaves Offset and BarLines visible.
        /// </summary>
        private static readonly List<string> BarProperties = new List<string>
        {
            "Type",
            nameof(PlotDesigner.Symbols),
            "InnerRadius",
            "Radial",
            "Sweep",
            "SwapAxes",
            "StartAngle",
            "LineAspect",
            "SymbolOpacity",
            "Shape",
            "Size"
        };

        /// <summary>
        /// Used for Area plots, which keep LineAspect visible, the one name the bar list hides that
        /// this list does not.
        /// </summary>
        private static readonly List<string> AreaProperties = new List<string>
        {
            "Type",
            nameof(PlotDesigner.Symbols),
            "InnerRadius",
            "Radial",
            "Sweep",
            "SwapAxes",
            "StartAngle",
            "Offset",
            "BarLines",
            "SymbolOpacity",
            "Shape",
            "Size"
        };

        /// <summary>
        /// Used for Line plots. Unlike the bar and area lists, it leaves Symbols, SymbolOpacity,
        /// Shape and Size visible.
        /// </summary>
        private static readonly List<string> LineProperties = new List<string>
        {
            "Type",
            "InnerRadius",
            "Radial",
            "Sweep",
            "SwapAxes",
            "StartAngle",
            "Offset",
            "BarLines"
        };

        /// <summary>
        /// Used for Pie plots, which keep InnerRadius, Sweep, StartAngle and Offset visible and
        /// hide Category.
        /// </summary>
        private static readonly List<string> PieProperties = new List<string>
        {
            "Type",
            nameof(PlotDesigner.Symbols),
            "SwapAxes",
            "LineAspect",
            "Radial",
            "BarLines",
            "SymbolOpacity",
            "Shape",
            "Size",
            "Category"
        };

        /// <summary>
        /// Scatter hides Opacity and Size but keeps Shape. BubbleProperties below hides Shape and
        /// keeps Size; otherwise the two lists match.
        /// </summary>
        private static readonly List<string> ScatterProperties = new List<string>
        {
            "Type",
            "InnerRadius",
            "Radial",
            "Sweep",
            "SwapAxes",
            "StartAngle",
            "LineAspect",
            "Offset",
            "BarLines",
            "Opacity",
            "Size"
        };

        private static readonly List<string> BubbleProperties = new List<string>
        {
            "Type",
            "InnerRadius",
            "Radial",
            "Sweep",
            "SwapAxes",
            "StartAngle",
            "LineAspect",
            "Offset",
            "BarLines",
            "Opacity",
            "Shape"
        };

        /// <summary>
        /// Shared by Pyramid and Funnel: the bar list plus Offset, BarLines and Category.
        /// </summary>
        private static readonly List<string> PyramidProperties = new List<string>
        {
            "Type",
            nameof(PlotDesigner.Symbols),
            "InnerRadius",
            "Radial",
            "Sweep",
            "SwapAxes",
            "StartAngle",
            "LineAspect",
            "Offset",
            "BarLines",
            "SymbolOpacity",
            "Shape",
            "Size",
            "Category"
        };

        /// <summary>
        /// Shared by Candlestick, HighLowClose and HighLowOpenClose. At sixteen names it is the
        /// largest list: the pyramid list without Category, plus Labels, Color and Details.
        /// </summary>
        private static readonly List<string> CandlestickProperties = new List<string>
        {
            "Type",
            nameof(PlotDesigner.Symbols),
            "InnerRadius",
            "Radial",
            "Sweep",
            "SwapAxes",
            "StartAngle",
            "LineAspect",
            "Offset",
            "BarLines",
            nameof(PlotDesigner.Labels),
            "SymbolOpacity",
            "Shape",
            "Size",
            "Color",
            "Details"
        };

        /// <summary>
        /// Used for PolarColumn and PolarBar, which keep InnerRadius, Sweep, StartAngle, Offset and
        /// BarLines visible.
        /// </summary>
        private static readonly List<string> PolarProperties = new List<string>
        {
            "Type",
            nameof(PlotDesigner.Symbols),
            "Radial",
            "SwapAxes",
            "LineAspect",
            "SymbolOpacity",
            "Shape",
            "Size"
        };

        /// <summary>
        /// Matches by property name only, so a renamed grid property must also change in the lists;
        /// names the plot designer grabs from its config and encodings designers are written as text.
        /// The result is a new collection and allProperties is left unchanged.
        /// </summary>
        private PropertyDescriptorCollection ExcludeProperties(PropertyDescriptorCollection allProperties, IEnumerable<string> propertiesToExclude)
        {
            // Each descriptor name is compared with the list using the default string comparison,
            // so a match must be exact and case-sensitive. A listed name with no matching property
            // is simply ignored.
            return new PropertyDescriptorCollection(allProperties.Cast<PropertyDescriptor>().Where(pd => !propertiesToExclude.Contains(pd.Name)).ToArray());
        }


        /// <summary>
        /// Retrieves the properties of the expandable object value.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="value">An <see cref="T:System.Object"></see> that specifies the type of array for which to get properties.</param>
        /// <param name="attributes">An array of type <see cref="T:System.Attribute"></see> that is used as a filter.</param>
        /// <returns>A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"></see> with the properties that are exposed for this data type, or a null reference (Nothing in Visual Basic) if there are no properties.</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Any other value, including null, leaves designer null and skips the filtering below.
            var designer = value as PlotDesigner;
            // Filtering with an empty list only copies the base collection, so even the unfiltered
            // result is a new collection.
            var properties = ExcludeProperties(base.GetProperties(context, value, attributes),new string[] { });

            if (designer!=null)
            {
                // The chart type is read on each call, so the hidden set follows whatever type the
                // component has at that moment.
                var plotChartType = designer.Component.PlotChartType;

                // Type, Radial and SwapAxes are in all nine lists, so every chart type handled
                // here hides them. For example, a Line plot gets the base properties minus the
                // eight names in LineProperties, and Symbols stays visible.
                switch (plotChartType)
                {
                    case PlotChartType.Column:
                    case PlotChartType.Bar:
                    case PlotChartType.Gantt:
                        return ExcludeProperties(properties, BarProperties);
                    case PlotChartType.Line:
                        return ExcludeProperties(properties, LineProperties);
                    case PlotChartType.Pie:
                        return ExcludeProperties(properties, PieProperties);
                    case PlotChartType.Area:
                        return ExcludeProperties(properties, AreaProperties);
                    case PlotChartType.Pyramid:
                    case PlotChartType.Funnel:
                        return ExcludeProperties(properties, PyramidProperties);
                    case PlotChartType.Scatter:
                        return ExcludeProperties(properties, ScatterProperties);
                    case PlotChartType.Bubble:
                        return ExcludeProperties(properties, BubbleProperties);
                    case PlotChartType.Candlestick:
                    case PlotChartType.HighLowClose:
                    case PlotChartType.HighLowOpenClose:
                        return ExcludeProperties(properties, CandlestickProperties);
                    case PlotChartType.PolarColumn:
                    case PlotChartType.PolarBar:
                        return ExcludeProperties(properties, PolarProperties);
                }
            }
          
            // Reached when the value is not a PlotDesigner or its chart type has no case above.
            // Nothing is hidden then, not even Type.
            return properties;
        }
    }
}
