/*
 * Helpers for chart rendering: one formats a value through the chart's text layout service, and
 * the others sort chart types into groups that other code branches on, such as the data point
 * definition lookup.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    internal static class ChartExtension
    {
        public static string FormatString(this Chart chart, object value)
        {
            var formatService = (ITextLayoutService)chart.RenderingContext.GetService(typeof(ITextLayoutService));
            // With no text layout service registered, the value is formatted with plain ToString.
            if (formatService == null)
                return value.ToString();

            // Gets the service for this chart, then formats the value with an empty format string.
            formatService = formatService.GetTextLayoutService(chart);
            return formatService.Format(value, string.Empty);
        }

        internal static bool IsOneFigureChart(this ChartType type)
        {
            // One-figure charts are pie, doughnut, funnel and pyramid.
            return IsPieDoughnutChart(type) || type == ChartType.Funnel || type == ChartType.Pyramid;
        }

        public static bool IsPieDoughnutChart(this ChartType type)
        {
            return type == ChartType.Pie || type == ChartType.Doughnut;
        }

        public static bool IsPriceChangeChart(this ChartType type)
        {
            return type == ChartType.ThreeLineBreak || type == ChartType.Kagi || type == ChartType.PointAndFigure || type == ChartType.Renko;
        }
    }
}
