/*
 * Builds chart gallery button captions from a chart type and subtype, taking every string from the
 * ChartTypesIcons resources. GetCaption answers types whose caption ignores the subtype directly.
 * It sends Pie, Doughnut and Scatter to helpers that replace a few subtypes and hand the rest to
 * the shared subtype mapping. Any other type falls straight to that mapping. GetItemCaption
 * instead maps each type to the caption of its gallery group. Pairs with no mapping yield an empty
 * string rather than an exception.
 */
using System.Globalization;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
    internal static class AdvancedChartGalleryButtonCaptionHelper
    {
        /// <summary>
        /// Example traces: Pie with Plain gives the pie type caption, Pie with Exploded gives the
        /// generic Exploded caption, and Bubble gives the bubble caption whatever the subtype.
        /// </summary>
        public static string GetCaption(ChartType chartType, ChartSubtype chartSubtype)
        {
            switch (chartType)
            {
                case ChartType.Pie: return ResolvePieCaption(chartSubtype);
                case ChartType.Doughnut: return ResolveDoughnutCaption(chartSubtype);
                case ChartType.Bubble: return ChartTypesIcons.BubbleChartType;
                case ChartType.Renko: return ChartTypesIcons.RenkoChartType;
                case ChartType.Kagi: return ChartTypesIcons.KagiChartType;
                case ChartType.PointAndFigure: return ChartTypesIcons.PointAndFigureChartType;
                case ChartType.ThreeLineBreak: return ChartTypesIcons.ThreeLineBreakChartType;
                case ChartType.Funnel: return ChartTypesIcons.FunnelChartType;
                case ChartType.Pyramid: return ChartTypesIcons.PyramidChartType;
                case ChartType.Gantt: return ChartTypesIcons.GanttChartType;
                case ChartType.Scatter: return ResolveScatterCaption(chartSubtype);
                // Types not listed above, such as Column or Line, are named by subtype alone, so
                // Column with Stacked yields the Stacked subtype caption.
                default: return ResolveCaptionBySubtype(chartSubtype);
            }
        }

        /// <summary>
        /// Several types share one group caption, for example Candlestick and Kagi both give the
        /// financial group caption. Pie and Doughnut both give the pie caption.
        /// </summary>
        public static string GetItemCaption(ChartType chartType)
        {
            switch (chartType)
            {
                case ChartType.Column: return ChartTypesIcons.ColumnChartType;
                case ChartType.Area: return ChartTypesIcons.AreaChartType;
                case ChartType.Bar: return ChartTypesIcons.BarChartType;
                case ChartType.Line: return ChartTypesIcons.LineChartType;
                case ChartType.DotPlot: return ChartTypesIcons.DotPlotChartType;
                case ChartType.Pie:
                case ChartType.Doughnut: return ChartTypesIcons.PieChartType;
                case ChartType.Scatter:
                case ChartType.Bubble: return ChartTypesIcons.ScatterChartType;
                case ChartType.Candlestick:
                case ChartType.ThreeLineBreak:
                case ChartType.Kagi:
                case ChartType.Renko:
                case ChartType.PointAndFigure: return ChartTypesIcons.FinancialChartTypes;
                case ChartType.Funnel:
                case ChartType.Pyramid:
                case ChartType.Gantt: return ChartTypesIcons.OtherChartTypes;
                // Any type not listed returns an empty string.
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Shared fallback for GetCaption's default branch and all three type-specific helpers. A
        /// subtype not listed here returns an empty string.
        /// </summary>
        private static string ResolveCaptionBySubtype(ChartSubtype chartSubtype)
        {
            switch (chartSubtype)
            {
                case ChartSubtype.Candlestick: return ChartTypesIcons.CandlestickChartSubType;
                case ChartSubtype.Exploded: return ChartTypesIcons.ExplodedChartSubType;
                case ChartSubtype.HighLowClose: return ChartTypesIcons.HighLowCloseChartSubType;
                case ChartSubtype.Line: return ChartTypesIcons.LineChartSubType;
                case ChartSubtype.OpenHighLowClose: return ChartTypesIcons.OpenHighLowCloseChartSubType;
                case ChartSubtype.PercentStacked: return ChartTypesIcons.PercentStackedChartSubType;
                case ChartSubtype.Plain: return ChartTypesIcons.PlainChartSubType;
                case ChartSubtype.Smooth: return ChartTypesIcons.SmoothChartSubType;
                case ChartSubtype.SmoothLine: return ChartTypesIcons.SmoothLineChartSubType;
                case ChartSubtype.Stacked: return ChartTypesIcons.StackedChartSubType;
                default: return string.Empty;
            }
        }

        private static string ResolvePieCaption(ChartSubtype chartSubtype)
        {
            // A plain pie shows the type caption instead of the generic Plain caption.
            if (chartSubtype == ChartSubtype.Plain) return ChartTypesIcons.PieChartType;
            return ResolveCaptionBySubtype(chartSubtype);
        }

        private static string ResolveDoughnutCaption(ChartSubtype chartSubtype)
        {
            switch (chartSubtype)
            {
                case ChartSubtype.Plain: return ChartTypesIcons.DoughnutChartType;
                case ChartSubtype.Exploded:
                    // Joins two resource strings with a space, subtype first and then the doughnut
                    // caption, using the current UI culture.
                    return string.Format(CultureInfo.CurrentUICulture, "{0} {1}", ChartTypesIcons.ExplodedChartSubType, ChartTypesIcons.DoughnutChartType);
                default: return ResolveCaptionBySubtype(chartSubtype);
            }
        }

        /// <summary>
        /// Only the two line subtypes are renamed: Line becomes the Connected caption and
        /// SmoothLine the SmoothlyConnected caption. Plain, Smooth and the rest use the generic
        /// mapping.
        /// </summary>
        private static string ResolveScatterCaption(ChartSubtype chartSubtype)
        {
            switch (chartSubtype)
            {
                case ChartSubtype.Line: return ChartTypesIcons.ConnectedChartSubType;
                case ChartSubtype.SmoothLine: return ChartTypesIcons.SmoothlyConnectedChartSubType;
                default: return ResolveCaptionBySubtype(chartSubtype);
            }
        }
    }
}
