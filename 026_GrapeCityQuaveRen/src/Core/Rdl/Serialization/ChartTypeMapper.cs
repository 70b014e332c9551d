/*
 * Translates report chart settings into the equivalent data-visualization chart settings.
 * ConvertToDvChartProperties is the entry point. It picks the chart type and plot chart type, by
 * subtype for stock charts and from the type tables for all others. It then derives the plot
 * subtype, the detail grouping from that subtype, and a default sort from the original chart type.
 * The other dictionaries are shared static lookup tables that callers index directly, and any key
 * absent from a table throws KeyNotFoundException.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using System.Collections.Generic;
	using DV = GrapeCity.QuaveRen.PageReportModel.DV;
	using Core = GrapeCity.QuaveRen.PageReportModel;
	using System;

	internal static class ChartTypeMapper
	{
		/// <summary>
		/// Clustered becomes Cluster and Stacked becomes Stack, while Plain and any unlisted value
		/// fall through to None.
		/// </summary>
		private static DV.ValueAggregateEncoding.DetailEncoding.GroupType GetDetailGroupType(DV.PlotChartSubtype plotChartSubtype)
		{
			switch (plotChartSubtype)
			{
				case DV.PlotChartSubtype.Clustered:
					return DV.ValueAggregateEncoding.DetailEncoding.GroupType.Cluster;
				case DV.PlotChartSubtype.Stacked:
					return DV.ValueAggregateEncoding.DetailEncoding.GroupType.Stack;
				case DV.PlotChartSubtype.Plain:
				default:
					return DV.ValueAggregateEncoding.DetailEncoding.GroupType.None;
			}
		}

		/// <summary>
		/// Uses the original report chart type, not the mapped one: Funnel sorts descending,
		/// Pyramid ascending, and every other type gets None.
		/// </summary>
		private static DV.SortType GetDefaultSortType(Core.ChartType fieldType)
		{
			switch (fieldType)
			{
				case Core.ChartType.Funnel: return DV.SortType.Descending;
				case Core.ChartType.Pyramid: return DV.SortType.Ascending;
				default: return DV.SortType.None;
			}
		}

		/// <summary>
		/// Example: Column with a valid non-Plain subtype gives Type Bar, PlotChartType Column,
		/// PlotChartSubType Stacked, DetailGroupType Stack and DefaultSortType None. Stock with
		/// Candlestick gives Type Bar and PlotChartType Candlestick.
		/// </summary>
		internal static ChartTypeInfo ConvertToDvChartProperties(Core.ChartType fieldType, Core.ChartSubtype fieldSubType)
		{
			ChartTypeInfo result = new ChartTypeInfo();
			switch (fieldType)
			{
				case Core.ChartType.Stock:
					switch (fieldSubType)
					{
						case Core.ChartSubtype.Candlestick:
							result.Type = Core.ChartType.Bar;
							break;
						default:
							result.Type = Core.ChartType.HighLowOpenClose;
							break;
					}
					// StockPlotChartTypeMap holds only three subtypes, so any other stock subtype
					// throws here, before GetPlotChartSubtype gets to check the combination.
					// OpenHighLowClose and HighLowClose both end up as HighLowOpenClose.
					result.PlotChartType = StockPlotChartTypeMap[fieldSubType];
					break;
				default:
					// Both maps list the same thirteen types, and a type absent from them throws
					// KeyNotFoundException from the indexer.
					result.Type = ChartTypeMap[fieldType];
					result.PlotChartType = PlotChartTypeMap[fieldType];
					break;
			};
			// This must come before the next line, because the detail group type is read back from
			// result.PlotChartSubType. It also throws for an invalid type and subtype pair.
			result.PlotChartSubType = GetPlotChartSubtype(fieldType, fieldSubType);
			result.DetailGroupType = GetDetailGroupType(result.PlotChartSubType);
			result.DefaultSortType = GetDefaultSortType(fieldType);
			return result;
		}

		/// <summary>
		/// Rejects invalid pairs first. After that, Column, Bar and Area turn any non-Plain subtype
		/// into Stacked. Line and the scatter-like types are Clustered, and the pie and funnel
		/// families are Stacked. Everything else, Stock included, is Plain.
		/// </summary>
		internal static DV.PlotChartSubtype GetPlotChartSubtype(Core.ChartType fieldType, Core.ChartSubtype fieldSubType)
		{
			if (!fieldType.IsSubtypeValidFor(fieldSubType))
			{
				throw new Exception(string.Format("Field type '{0}' and '{1}' cannot be converted to DV chart corretly since it is an invalid combination", fieldType, fieldSubType));
			}
			switch (fieldType)
			{
				case Core.ChartType.Line: return DV.PlotChartSubtype.Clustered;
				case Core.ChartType.Column:
				case Core.ChartType.Bar:
				case Core.ChartType.Area:
					if (fieldSubType != Core.ChartSubtype.Plain)
					{
						return DV.PlotChartSubtype.Stacked;
					}
					return DV.PlotChartSubtype.Clustered;
				case Core.ChartType.Pie:
				case Core.ChartType.Doughnut:
					return DV.PlotChartSubtype.Stacked;
				case Core.ChartType.Pyramid:
				case Core.ChartType.Funnel:
					return DV.PlotChartSubtype.Stacked;
				case Core.ChartType.Scatter:
				case Core.ChartType.Bubble:
				case Core.ChartType.DotPlot:
				case Core.ChartType.Gantt:
					return DV.PlotChartSubtype.Clustered;
				default:
					return DV.PlotChartSubtype.Plain;
			}
		}

		/// <summary>
		/// Only the two explicit directions are keyed.
		/// </summary>
		internal static Dictionary<Core.SortByDirection, DV.SortType> SortDirectionMap = new Dictionary<Core.SortByDirection, DV.SortType>()
		{
			{Core.SortByDirection.Ascending, DV.SortType.Ascending},
			{Core.SortByDirection.Descending, DV.SortType.Descending},
		};
		/// <summary>
		/// Circle and None both map to Dot, so the two are indistinguishable after conversion.
		/// </summary>
		internal static Dictionary<Core.MarkerType, DV.SymbolShape> MarkerShapeMap = new Dictionary<Core.MarkerType, DV.SymbolShape>()
		{
			{Core.MarkerType.Auto, DV.SymbolShape.Auto},
			{Core.MarkerType.Circle, DV.SymbolShape.Dot},
			{Core.MarkerType.Cross, DV.SymbolShape.X},
			{Core.MarkerType.Diamond, DV.SymbolShape.Diamond},
			{Core.MarkerType.None, DV.SymbolShape.Dot},
			{Core.MarkerType.Square, DV.SymbolShape.Box},
			{Core.MarkerType.Triangle, DV.SymbolShape.Triangle},
		};
		/// <summary>
		/// Collapses report types into the Area, Bar, Line, Scatter and HighLowOpenClose families.
		/// Conversion never reads the Stock entry, because Stock takes its own branch.
		/// </summary>
		internal static Dictionary<Core.ChartType, Core.ChartType> ChartTypeMap = new Dictionary<Core.ChartType, Core.ChartType>()
		{
			{Core.ChartType.Area, Core.ChartType.Area},
			{Core.ChartType.Bar, Core.ChartType.Bar},
			{Core.ChartType.Bubble, Core.ChartType.Scatter},
			{Core.ChartType.Column, Core.ChartType.Bar},
			{Core.ChartType.DotPlot, Core.ChartType.Scatter},
			{Core.ChartType.Doughnut, Core.ChartType.Bar},
			{Core.ChartType.Funnel, Core.ChartType.Bar},
			{Core.ChartType.Gantt, Core.ChartType.Bar},
			{Core.ChartType.Line, Core.ChartType.Line},
			{Core.ChartType.Pie, Core.ChartType.Bar},
			{Core.ChartType.Pyramid, Core.ChartType.Bar},
			{Core.ChartType.Scatter, Core.ChartType.Scatter},
			{Core.ChartType.Stock, Core.ChartType.HighLowOpenClose},
		};
		/// <summary>
		/// Keeps the finer plot kind that ChartTypeMap loses, for example Column stays Column while
		/// its chart type becomes Bar. DotPlot becomes Scatter and Doughnut becomes Pie.
		/// </summary>
		internal static Dictionary<Core.ChartType, DV.PlotChartType> PlotChartTypeMap = new Dictionary<Core.ChartType, DV.PlotChartType>()
		{
			{Core.ChartType.Area, DV.PlotChartType.Area},
			{Core.ChartType.Bar, DV.PlotChartType.Bar},
			{Core.ChartType.Bubble, DV.PlotChartType.Bubble},
			{Core.ChartType.Column, DV.PlotChartType.Column},
			{Core.ChartType.DotPlot, DV.PlotChartType.Scatter},
			{Core.ChartType.Doughnut, DV.PlotChartType.Pie},
			{Core.ChartType.Funnel, DV.PlotChartType.Funnel},
			{Core.ChartType.Gantt, DV.PlotChartType.Gantt},
			{Core.ChartType.Line, DV.PlotChartType.Line},
			{Core.ChartType.Pie, DV.PlotChartType.Pie},
			{Core.ChartType.Pyramid, DV.PlotChartType.Pyramid},
			{Core.ChartType.Scatter, DV.PlotChartType.Scatter},
			{Core.ChartType.Stock, DV.PlotChartType.HighLowOpenClose},
		};
		/// <summary>
		/// Keyed by subtype rather than type, and used only for stock charts.
		/// </summary>
		internal static Dictionary<Core.ChartSubtype, DV.PlotChartType> StockPlotChartTypeMap = new Dictionary<Core.ChartSubtype, DV.PlotChartType>()
		{
			{Core.ChartSubtype.Candlestick, DV.PlotChartType.Candlestick},
			{Core.ChartSubtype.OpenHighLowClose, DV.PlotChartType.HighLowOpenClose},
			{Core.ChartSubtype.HighLowClose, DV.PlotChartType.HighLowOpenClose},
		};
		/// <summary>
		/// Near maps to Left and Far maps to Right.
		/// </summary>
		internal static Dictionary<Core.TitlePosition, DV.HAlign> TitleAlignMap = new Dictionary<Core.TitlePosition, DV.HAlign>()
		{
			{Core.TitlePosition.Center, DV.HAlign.Center},
			{Core.TitlePosition.Near, DV.HAlign.Left},
			{Core.TitlePosition.Far, DV.HAlign.Right},
		};
		/// <summary>
		/// Only the side named first is kept, so for example BottomLeft and BottomRight both become
		/// Bottom and the alignment along that side is lost.
		/// </summary>
		internal static Dictionary<Core.LegendPosition, Core.Position> LegendPositionMap = new Dictionary<Core.LegendPosition, Core.Position>()
		{
			{Core.LegendPosition.BottomLeft,  Core.Position.Bottom},
			{Core.LegendPosition.BottomRight, Core.Position.Bottom},
			{Core.LegendPosition.BottomCenter, Core.Position.Bottom},
			{Core.LegendPosition.RightBottom, Core.Position.Right},
			{Core.LegendPosition.RightCenter, Core.Position.Right},
			{Core.LegendPosition.RightTop, Core.Position.Right},
			{Core.LegendPosition.LeftBottom, Core.Position.Left},
			{Core.LegendPosition.LeftCenter, Core.Position.Left},
			{Core.LegendPosition.LeftTop, Core.Position.Left},
			{Core.LegendPosition.TopCenter, Core.Position.Top},
			{Core.LegendPosition.TopLeft, Core.Position.Top},
			{Core.LegendPosition.TopRight, Core.Position.Top},
		};
		/// <summary>
		/// Table is treated the same as Row.
		/// </summary>
		internal static Dictionary<Core.LegendLayout, DV.Orientation> LegendOrientationMap = new Dictionary<Core.LegendLayout, DV.Orientation>()
		{
			{Core.LegendLayout.Column,  DV.Orientation.Vertical},
			{Core.LegendLayout.Row, DV.Orientation.Horizontal},
			{Core.LegendLayout.Table, DV.Orientation.Horizontal},
		};
		/// <summary>
		/// Auto stays Auto, the three top positions map to Outside, and every other listed position
		/// maps to Inside.
		/// </summary>
		internal static Dictionary<Core.Position, DV.TextPosition> LabelPositionMap = new Dictionary<Core.Position, DV.TextPosition>()
		{
			{Core.Position.Auto,  DV.TextPosition.Auto},
			{Core.Position.Bottom, DV.TextPosition.Inside},
			{Core.Position.BottomLeft, DV.TextPosition.Inside},
			{Core.Position.BottomRight, DV.TextPosition.Inside},
			{Core.Position.Center, DV.TextPosition.Inside},
			{Core.Position.Left, DV.TextPosition.Inside},
			{Core.Position.Right, DV.TextPosition.Inside},
			{Core.Position.Top, DV.TextPosition.Outside},
			{Core.Position.TopLeft, DV.TextPosition.Outside},
			{Core.Position.TopRight, DV.TextPosition.Outside},
		};
		/// <summary>
		/// Stacked, Auto and Horizontal all produce 0, so these three orientations cannot be told
		/// apart after conversion.
		/// </summary>
		internal static Dictionary<Core.AxisLabelOrientation, int> LabelAngleMap = new Dictionary<Core.AxisLabelOrientation, int>()
		{
			{Core.AxisLabelOrientation.Rotated90,  90},
			{Core.AxisLabelOrientation.Rotated270, 270},
			{Core.AxisLabelOrientation.Angled, 45},
			{Core.AxisLabelOrientation.Stacked, 0},
			{Core.AxisLabelOrientation.Auto, 0},
			{Core.AxisLabelOrientation.Horizontal, 0},
		};
	}
}
