/*
 * Holds a chart's type settings as a value and answers, from its plot chart type alone, which
 * encodings the chart accepts: pie, scatter and bubble plots take no category encoding, while
 * candlestick, high-low line and stock plots take neither color nor details encoding.
 */
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal struct ChartTypeInfo
	{
		public ChartType Type;
		public PlotChartType PlotChartType;
		public PlotChartSubtype PlotChartSubType;
		public DetailEncoding.GroupType DetailGroupType;
		public SortType DefaultSortType;

		public bool SupportsCategoryEncoding()
		{
			switch (PlotChartType)
			{
				case PlotChartType.Pie:
				case PlotChartType.Scatter:
				case PlotChartType.Bubble:
					return false;
				default:
					return true;
			}
		}

		public bool SupportsColorEncoding()
		{
			switch (PlotChartType)
			{
				case PlotChartType.Candlestick:
				case PlotChartType.HiLowLine:
				case PlotChartType.Stock:
					return false;
				default:
					return true;
			}
		}

		public bool SupportsDetailsEncoding()
		{
			switch (PlotChartType)
			{
				case PlotChartType.Candlestick:
				case PlotChartType.HiLowLine:
				case PlotChartType.Stock:
					return false;
				default:
					return true;
			}
		}
	}
}
