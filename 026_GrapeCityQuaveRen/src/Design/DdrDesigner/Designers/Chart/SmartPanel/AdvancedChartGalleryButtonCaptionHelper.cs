/*
 * Turns a chart type and subtype into a caption string taken from resource strings. GetCaption
 * gives a fixed caption for types whose caption does not depend on the subtype. It sends Pie,
 * Doughnut and Scatter to helpers that override a few subtypes, and falls back to a caption built
 * from the subtype alone for every other type. GetItemCaption ignores the subtype and folds
 * several types into one shared caption. Values that no switch handles yield an empty string. All
 * methods are static and keep no state.
 */
using System.Globalization;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal static class AdvancedChartGalleryButtonCaptionHelper
	{
		/// <summary>
		/// Types listed here return their own caption whatever the subtype. Pie, Doughnut and
		/// Scatter pick their caption by subtype. Other types, such as Column, Bar, Line or Stock,
		/// fall through to the subtype-only caption. For example, Column with Stacked gives the
		/// StackedChartSubType text, and Stock with Candlestick gives the CandlestickChartSubType
		/// text.
		/// </summary>
		public static string GetCaption(PageReportModel.ChartType chartType, PageReportModel.ChartSubtype chartSubtype)
		{
			switch (chartType)
			{
				case PageReportModel.ChartType.Pie:
					return ResolvePieCaption(chartSubtype);

				case PageReportModel.ChartType.Doughnut:
					return ResolveDoughnutCaption(chartSubtype);

				case PageReportModel.ChartType.Bubble:
					return ChartTypesIcons.BubbleChartType;

				case PageReportModel.ChartType.Renko:
					return ChartTypesIcons.RenkoChartType;

				case PageReportModel.ChartType.Kagi:
					return ChartTypesIcons.KagiChartType;

				case PageReportModel.ChartType.PointAndFigure:
					return ChartTypesIcons.PointAndFigureChartType;

				case PageReportModel.ChartType.ThreeLineBreak:
					return ChartTypesIcons.ThreeLineBreakChartType;

				case PageReportModel.ChartType.Funnel:
					return ChartTypesIcons.FunnelChartType;

				case PageReportModel.ChartType.Pyramid:
					return ChartTypesIcons.PyramidChartType;

				case PageReportModel.ChartType.Gantt:
					return ChartTypesIcons.GanttChartType;

				case PageReportModel.ChartType.Scatter:
					return ResolveScatterCaption(chartSubtype);
			}

			// The caption here names only the subtype, so Column plus Stacked and Bar plus Stacked
			// produce the same text.
			return ResolveCaptionBySubtype(chartSubtype);
		}

		/// <summary>
		/// Pie and Doughnut share one caption, as do Scatter and Bubble. Stock and the four
		/// point-based financial types share another, and Funnel, Pyramid and Gantt share a third.
		/// </summary>
		public static string GetItemCaption(PageReportModel.ChartType chartType)
		{
			switch (chartType)
			{
				case PageReportModel.ChartType.Column:
					return ChartTypesIcons.ColumnChartType;
				case PageReportModel.ChartType.Area:
					return ChartTypesIcons.AreaChartType;
				case PageReportModel.ChartType.Bar:
					return ChartTypesIcons.BarChartType;
				case PageReportModel.ChartType.Line:
					return ChartTypesIcons.LineChartType;
				case PageReportModel.ChartType.DotPlot:
					return ChartTypesIcons.DotPlotChartType;
				case PageReportModel.ChartType.Pie:
				case PageReportModel.ChartType.Doughnut:
					return ChartTypesIcons.PieChartType;
				case PageReportModel.ChartType.Scatter:
				case PageReportModel.ChartType.Bubble:
					return ChartTypesIcons.ScatterChartType;
				case PageReportModel.ChartType.Stock:
				case PageReportModel.ChartType.ThreeLineBreak:
				case PageReportModel.ChartType.Kagi:
				case PageReportModel.ChartType.Renko:
				case PageReportModel.ChartType.PointAndFigure:
					return ChartTypesIcons.FinancialChartTypes;
				case PageReportModel.ChartType.Funnel:
				case PageReportModel.ChartType.Pyramid:
				case PageReportModel.ChartType.Gantt:
					return ChartTypesIcons.OtherChartTypes;
				default:
					// Any type not listed, for example a newly added enum member, gets an empty
					// caption rather than an exception.
					return string.Empty;
			}
		}

		/// <summary>
		/// Shared fallback for all subtype-based captions; a subtype outside the ten handled here
		/// returns an empty string.
		/// </summary>
		private static string ResolveCaptionBySubtype(PageReportModel.ChartSubtype chartSubtype)
		{
			switch (chartSubtype)
			{
				case PageReportModel.ChartSubtype.Candlestick:
					return ChartTypesIcons.CandlestickChartSubType;

				case PageReportModel.ChartSubtype.Exploded:
					return ChartTypesIcons.ExplodedChartSubType;

				case PageReportModel.ChartSubtype.HighLowClose:
					return ChartTypesIcons.HighLowCloseChartSubType;

				case PageReportModel.ChartSubtype.Line:
					return ChartTypesIcons.LineChartSubType;

				case PageReportModel.ChartSubtype.OpenHighLowClose:
					return ChartTypesIcons.OpenHighLowCloseChartSubType;

				case PageReportModel.ChartSubtype.PercentStacked:
					return ChartTypesIcons.PercentStackedChartSubType;

				case PageReportModel.ChartSubtype.Plain:
					return ChartTypesIcons.PlainChartSubType;

				case PageReportModel.ChartSubtype.Smooth:
					return ChartTypesIcons.SmoothChartSubType;

				case PageReportModel.ChartSubtype.SmoothLine:
					return ChartTypesIcons.SmoothLineChartSubType;

				case PageReportModel.ChartSubtype.Stacked:
					return ChartTypesIcons.StackedChartSubType;

				default:
					return string.Empty;
			}
		}

		private static string ResolvePieCaption(PageReportModel.ChartSubtype chartSubtype)
		{
			// A plain pie shows the type caption instead of the word for the Plain subtype;
			// Exploded and the rest use the generic subtype text.
			if (chartSubtype == PageReportModel.ChartSubtype.Plain)
				return ChartTypesIcons.PieChartType;

			return ResolveCaptionBySubtype(chartSubtype);
		}

		private static string ResolveDoughnutCaption(PageReportModel.ChartSubtype chartSubtype)
		{
			switch (chartSubtype)
			{
				case PageReportModel.ChartSubtype.Plain:
					return ChartTypesIcons.DoughnutChartType;

				case PageReportModel.ChartSubtype.Exploded:
					// An exploded doughnut joins both captions with a space, subtype first,
					// formatted with the current UI culture.
					return string.Format(CultureInfo.CurrentUICulture, "{0} {1}", ChartTypesIcons.ExplodedChartSubType, ChartTypesIcons.DoughnutChartType);

				default:
					return ResolveCaptionBySubtype(chartSubtype);
			}
		}

		private static string ResolveScatterCaption(PageReportModel.ChartSubtype chartSubtype)
		{
			// For scatter charts, Line and SmoothLine are shown with the connected-point captions
			// rather than the generic line captions; other subtypes fall back.
			switch (chartSubtype)
			{
				case PageReportModel.ChartSubtype.Line:
					return ChartTypesIcons.ConnectedChartSubType;

				case PageReportModel.ChartSubtype.SmoothLine:
					return ChartTypesIcons.SmoothlyConnectedChartSubType;

				default:
					return ResolveCaptionBySubtype(chartSubtype);
			}
		}
	}
}
