/*
 * Holds the chart type, plot type and subtype, detail grouping and default sort chosen for a
 * chart, and reports which encodings, legends and radial layout its PlotChartType allows. The
 * encoding checks compare PlotChartType against inclusive enum spans, so they depend on the
 * declared order of PlotChartType members. Legend support comes from one static table that every
 * instance shares.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal struct ChartTypeInfo
	{
		public ChartType Type;

		public PlotChartType PlotChartType;

		public PlotChartSubtype PlotChartSubType;

		public ValueAggregateEncoding.DetailEncoding.GroupType DetailGroupType;

		public SortType DefaultSortType;

		/// <summary>
		/// Maps each legend kind to the plot types that can show it. Line appears under all three
		/// kinds, and a type that is in none of the lists supports no legend.
		/// </summary>
		private static Dictionary<LegendType, List<PlotChartType>> LegendsMap = new Dictionary<LegendType, List<PlotChartType>>
		{
			{
				LegendType.Color,
				new List<PlotChartType>
				{
					PlotChartType.Bar,
					PlotChartType.Column,
					PlotChartType.Area,
					PlotChartType.Bubble,
					PlotChartType.Funnel,
					PlotChartType.Gantt,
					PlotChartType.Pie,
					PlotChartType.Pyramid,
					PlotChartType.Line,
					PlotChartType.Scatter,
					PlotChartType.PolarBar,
					PlotChartType.PolarColumn
				}
			},
			{
				LegendType.Shape,
				new List<PlotChartType>
				{
					PlotChartType.Line,
					PlotChartType.Scatter
				}
			},
			{
				LegendType.Size,
				new List<PlotChartType>
				{
					PlotChartType.Line,
					PlotChartType.Bubble
				}
			}
		};

		public bool SupportsCategoryEncoding()
		{
			PlotChartType chartType = PlotChartType;
			// Pie takes no category encoding, and neither does any type from StockHighLow through
			// StockOpenHighLowClose, both ends included.
			if (chartType == PlotChartType.Pie || (chartType >= PlotChartType.StockHighLow && chartType <= PlotChartType.StockOpenHighLowClose))
			{
				return false;
			}
			return true;
		}

		public bool SupportsColorEncoding()
		{
			PlotChartType chartType = PlotChartType;
			// Types from Boxplot through Violin, both ends included, refuse color encoding, and
			// SupportsDetailsEncoding uses the same span.
			if (chartType >= PlotChartType.Boxplot && chartType <= PlotChartType.Violin)
			{
				return false;
			}
			return true;
		}

		public bool SupportsDetailsEncoding()
		{
			PlotChartType chartType = PlotChartType;
			if (chartType >= PlotChartType.Boxplot && chartType <= PlotChartType.Violin)
			{
				return false;
			}
			return true;
		}

		public bool IsRadial()
		{
			if (PlotChartType == PlotChartType.Pie || PlotChartType == PlotChartType.RadarArea || PlotChartType == PlotChartType.RadarBubble || PlotChartType == PlotChartType.RadarLine || PlotChartType == PlotChartType.RadarScatter || PlotChartType == PlotChartType.PolarBar || PlotChartType == PlotChartType.PolarColumn)
			{
				return true;
			}
			return false;
		}

		public List<LegendType> SupportedLegends()
		{
			List<LegendType> list = new List<LegendType>();
			foreach (KeyValuePair<LegendType, List<PlotChartType>> item in LegendsMap)
			{
				// Every table entry is checked, so Line yields Color, Shape and Size, and Pie
				// yields only Color.
				if (item.Value.Contains(PlotChartType))
				{
					list.Add(item.Key);
				}
			}
			return list;
		}
	}
}
