/*
 * Converts a section-report chart control into two target chart models: the page-report chart with
 * series, data points, axes and legend, and the DV chart built from plots, axes, encodings and
 * legends. Each ConvertSeries overload walks the source series in order and fills the target
 * object it is given, so chart-level settings such as chart type, category axis and legend end up
 * holding whatever the last series wrote. Enum and string translations go through static lookup
 * tables read by ConvertWithDictionary, which substitutes a fallback and writes a trace warning
 * for unmapped keys. The line, border and backdrop helpers are shared by both paths and write into
 * PageReportModel.Style objects. The class keeps no mutable state of its own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using DV = GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal static partial class ChartConverter2
	{
		/// <summary>
		/// Prefix joined to the chart control name to name the generated data set, so "Chart1"
		/// yields "ChartDataSet_Chart1".
		/// </summary>
		private const string DataSetName = "ChartDataSet_";
		/// <summary>
		/// Prefix joined to the chart control name to name the generated data source, so "Chart1"
		/// yields "ChartDataSource_Chart1".
		/// </summary>
		private const string DataSourceName = "ChartDataSource_";

		/// <summary>
		/// Legend alignment for the page-report legend; Center has no centered legend slot here and
		/// shares LeftCenter with Left.
		/// </summary>
		private static readonly Dictionary<GrapeCity.QuaveRen.Chart.Alignment, PageReportModel.LegendPosition> LegendPositionDictionary
			= new Dictionary<GrapeCity.QuaveRen.Chart.Alignment, PageReportModel.LegendPosition>
			{
				{ GrapeCity.QuaveRen.Chart.Alignment.Center, PageReportModel.LegendPosition.LeftCenter },
				{ GrapeCity.QuaveRen.Chart.Alignment.Left, PageReportModel.LegendPosition.LeftCenter },
				{ GrapeCity.QuaveRen.Chart.Alignment.Right, PageReportModel.LegendPosition.RightCenter },
				{ GrapeCity.QuaveRen.Chart.Alignment.Top, PageReportModel.LegendPosition.TopCenter },
				{ GrapeCity.QuaveRen.Chart.Alignment.Bottom, PageReportModel.LegendPosition.BottomCenter },
				{ GrapeCity.QuaveRen.Chart.Alignment.TopLeft, PageReportModel.LegendPosition.LeftTop },
				{ GrapeCity.QuaveRen.Chart.Alignment.TopRight, PageReportModel.LegendPosition.RightTop },
				{ GrapeCity.QuaveRen.Chart.Alignment.BottomLeft, PageReportModel.LegendPosition.LeftBottom },
				{ GrapeCity.QuaveRen.Chart.Alignment.BottomRight, PageReportModel.LegendPosition.RightBottom },
			};

		/// <summary>
		/// Title alignment reduced to a horizontal choice: left-side alignments become Near,
		/// right-side ones Far and Center stays Center; Top and Bottom have no entry and fall back
		/// to Center with a warning.
		/// </summary>
		private static readonly Dictionary<GrapeCity.QuaveRen.Chart.Alignment, PageReportModel.TitlePosition> TitlePositionDictionary
			= new Dictionary<GrapeCity.QuaveRen.Chart.Alignment, PageReportModel.TitlePosition>
			{
				{ GrapeCity.QuaveRen.Chart.Alignment.Center, PageReportModel.TitlePosition.Center },
				{ GrapeCity.QuaveRen.Chart.Alignment.Left, PageReportModel.TitlePosition.Near },
				{ GrapeCity.QuaveRen.Chart.Alignment.TopLeft, PageReportModel.TitlePosition.Near },
				{ GrapeCity.QuaveRen.Chart.Alignment.BottomLeft, PageReportModel.TitlePosition.Near },
				{ GrapeCity.QuaveRen.Chart.Alignment.Right, PageReportModel.TitlePosition.Far },
				{ GrapeCity.QuaveRen.Chart.Alignment.TopRight, PageReportModel.TitlePosition.Far },
				{ GrapeCity.QuaveRen.Chart.Alignment.BottomRight, PageReportModel.TitlePosition.Far },
			};

		/// <summary>
		/// Source line styles to border style names; the dash and dot entries are renamed ("Dash"
		/// becomes "Dashed", "Dot" becomes "Dotted") while the rest keep their names.
		/// </summary>
		private static readonly Dictionary<GrapeCity.QuaveRen.Chart.Graphics.LineStyle, string> BorderLineStyleDictionary
			= new Dictionary<GrapeCity.QuaveRen.Chart.Graphics.LineStyle, string>
			{
				{ GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None, "None" },
				{ GrapeCity.QuaveRen.Chart.Graphics.LineStyle.Solid, "Solid" },
				{ GrapeCity.QuaveRen.Chart.Graphics.LineStyle.Dash, "Dashed" },
				{ GrapeCity.QuaveRen.Chart.Graphics.LineStyle.DashDot, "DashDot" },
				{ GrapeCity.QuaveRen.Chart.Graphics.LineStyle.DashDotDot, "DashDotDot" },
				{ GrapeCity.QuaveRen.Chart.Graphics.LineStyle.Dot, "Dotted" },
			};

		/// <summary>
		/// Vertical half of an alignment for DV titles: the three Top values give Top, the three
		/// Bottom values give Bottom and the middle row gives Middle.
		/// </summary>
		private static readonly Dictionary<GrapeCity.QuaveRen.Chart.Alignment, DV.VAlign> VerticalAlignDictionary
			= new Dictionary<GrapeCity.QuaveRen.Chart.Alignment, DV.VAlign>
			{
				{ GrapeCity.QuaveRen.Chart.Alignment.TopLeft, DV.VAlign.Top },
				{ GrapeCity.QuaveRen.Chart.Alignment.Top, DV.VAlign.Top },
				{ GrapeCity.QuaveRen.Chart.Alignment.TopRight, DV.VAlign.Top },
				{ GrapeCity.QuaveRen.Chart.Alignment.BottomLeft, DV.VAlign.Bottom },
				{ GrapeCity.QuaveRen.Chart.Alignment.Bottom, DV.VAlign.Bottom },
				{ GrapeCity.QuaveRen.Chart.Alignment.BottomRight, DV.VAlign.Bottom },
				{ GrapeCity.QuaveRen.Chart.Alignment.Left, DV.VAlign.Middle },
				{ GrapeCity.QuaveRen.Chart.Alignment.Center, DV.VAlign.Middle },
				{ GrapeCity.QuaveRen.Chart.Alignment.Right, DV.VAlign.Middle },
			};

		/// <summary>
		/// Horizontal half of an alignment for DV titles, read by column: left column Left, middle
		/// column Center, right column Right. TopRight therefore becomes Top with Right.
		/// </summary>
		private static readonly Dictionary<GrapeCity.QuaveRen.Chart.Alignment, DV.HAlign> HorizontalAlignDictionary
			= new Dictionary<GrapeCity.QuaveRen.Chart.Alignment, DV.HAlign>
			{
				{ GrapeCity.QuaveRen.Chart.Alignment.TopLeft, DV.HAlign.Left },
				{ GrapeCity.QuaveRen.Chart.Alignment.Left, DV.HAlign.Left },
				{ GrapeCity.QuaveRen.Chart.Alignment.BottomLeft, DV.HAlign.Left },
				{ GrapeCity.QuaveRen.Chart.Alignment.Top, DV.HAlign.Center },
				{ GrapeCity.QuaveRen.Chart.Alignment.Center, DV.HAlign.Center },
				{ GrapeCity.QuaveRen.Chart.Alignment.Bottom, DV.HAlign.Center },
				{ GrapeCity.QuaveRen.Chart.Alignment.TopRight, DV.HAlign.Right },
				{ GrapeCity.QuaveRen.Chart.Alignment.Right, DV.HAlign.Right },
				{ GrapeCity.QuaveRen.Chart.Alignment.BottomRight, DV.HAlign.Right },
			};

		/// <summary>
		/// Legend side for DV legends; corners collapse to their left or right edge and Center is
		/// placed on the Left.
		/// </summary>
		private static readonly Dictionary<GrapeCity.QuaveRen.Chart.Alignment, PageReportModel.Position> LegendDVPositionDictionary
			= new Dictionary<GrapeCity.QuaveRen.Chart.Alignment, PageReportModel.Position>
			{
				{ GrapeCity.QuaveRen.Chart.Alignment.TopLeft, PageReportModel.Position.Left },
				{ GrapeCity.QuaveRen.Chart.Alignment.Left, PageReportModel.Position.Left },
				{ GrapeCity.QuaveRen.Chart.Alignment.BottomLeft, PageReportModel.Position.Left },
				{ GrapeCity.QuaveRen.Chart.Alignment.Top, PageReportModel.Position.Top },
				{ GrapeCity.QuaveRen.Chart.Alignment.Center, PageReportModel.Position.Left },
				{ GrapeCity.QuaveRen.Chart.Alignment.Bottom, PageReportModel.Position.Bottom },
				{ GrapeCity.QuaveRen.Chart.Alignment.TopRight, PageReportModel.Position.Right },
				{ GrapeCity.QuaveRen.Chart.Alignment.Right, PageReportModel.Position.Right },
				{ GrapeCity.QuaveRen.Chart.Alignment.BottomRight, PageReportModel.Position.Right },
			};

		/// <summary>
		/// Marker shapes without an exact counterpart are approximated: both arrows become Triangle
		/// and Star becomes Auto.
		/// </summary>
		private static readonly Dictionary<GrapeCity.QuaveRen.Chart.MarkerStyle, PageReportModel.MarkerType> MarkerStyleDictionary
			= new Dictionary<GrapeCity.QuaveRen.Chart.MarkerStyle, PageReportModel.MarkerType>
			{
				{ GrapeCity.QuaveRen.Chart.MarkerStyle.None, PageReportModel.MarkerType.None },
				{ GrapeCity.QuaveRen.Chart.MarkerStyle.Cross, PageReportModel.MarkerType.Cross },
				{ GrapeCity.QuaveRen.Chart.MarkerStyle.Circle, PageReportModel.MarkerType.Circle },
				{ GrapeCity.QuaveRen.Chart.MarkerStyle.Diamond, PageReportModel.MarkerType.Diamond },
				{ GrapeCity.QuaveRen.Chart.MarkerStyle.Triangle, PageReportModel.MarkerType.Triangle },
				{ GrapeCity.QuaveRen.Chart.MarkerStyle.Star, PageReportModel.MarkerType.Auto },
				{ GrapeCity.QuaveRen.Chart.MarkerStyle.ArrowD, PageReportModel.MarkerType.Triangle },
				{ GrapeCity.QuaveRen.Chart.MarkerStyle.Square, PageReportModel.MarkerType.Square },
				{ GrapeCity.QuaveRen.Chart.MarkerStyle.ArrowU, PageReportModel.MarkerType.Triangle },
			};

		/// <summary>
		/// DiagonalUp and DiagonalDown swap to the Right and Left names; Border has no own entry
		/// and reuses Center, with ConvertBackdrop reversing its colors.
		/// </summary>
		private static readonly Dictionary<GrapeCity.QuaveRen.Chart.Graphics.GradientType, string> GradientTypeDictionary
			= new Dictionary<GrapeCity.QuaveRen.Chart.Graphics.GradientType, string>
			{
				{ GrapeCity.QuaveRen.Chart.Graphics.GradientType.DiagonalUp, "DiagonalRight" },
				{ GrapeCity.QuaveRen.Chart.Graphics.GradientType.DiagonalDown, "DiagonalLeft" },
				{ GrapeCity.QuaveRen.Chart.Graphics.GradientType.LeftRight, "LeftRight" },
				{ GrapeCity.QuaveRen.Chart.Graphics.GradientType.TopBottom, "TopBottom" },
				{ GrapeCity.QuaveRen.Chart.Graphics.GradientType.Center, "Center" },
				{ GrapeCity.QuaveRen.Chart.Graphics.GradientType.Border, "Center" },
			};

		/// <summary>
		/// Only these exact format templates are recognised; any other template falls back to an
		/// empty format with a warning. A null format cannot be looked up, because
		/// Dictionary.ContainsKey throws on a null key.
		/// </summary>
		private static readonly Dictionary<string, string> LabelFormatDictionary
			= new Dictionary<string, string>
			{
				{ "", "" },
				{ "{Value:#.00}", "f" },
				{ "{Value:#}", "f0" },
				{ "{Pct:#}%", "p" },
				{ "{PPct:#}%", "p0" }
			};

		/// <summary>
		/// Label alignment maps one to one onto positions; values missing here fall back to Top in
		/// ConvertLabelPosition.
		/// </summary>
		private static readonly Dictionary<GrapeCity.QuaveRen.Chart.Alignment, PageReportModel.Position> LabelPositionDictionary
			= new Dictionary<GrapeCity.QuaveRen.Chart.Alignment, PageReportModel.Position>
			{
				{ GrapeCity.QuaveRen.Chart.Alignment.Center, PageReportModel.Position.Center },
				{ GrapeCity.QuaveRen.Chart.Alignment.Left, PageReportModel.Position.Left },
				{ GrapeCity.QuaveRen.Chart.Alignment.Right, PageReportModel.Position.Right },
				{ GrapeCity.QuaveRen.Chart.Alignment.Top, PageReportModel.Position.Top },
				{ GrapeCity.QuaveRen.Chart.Alignment.Bottom, PageReportModel.Position.Bottom },
				{ GrapeCity.QuaveRen.Chart.Alignment.TopLeft, PageReportModel.Position.TopLeft },
				{ GrapeCity.QuaveRen.Chart.Alignment.TopRight, PageReportModel.Position.TopRight },
				{ GrapeCity.QuaveRen.Chart.Alignment.BottomLeft, PageReportModel.Position.BottomLeft },
				{ GrapeCity.QuaveRen.Chart.Alignment.BottomRight, PageReportModel.Position.BottomRight },
			};

		/// <summary>
		/// Builds the page-report data source and data set for a chart, named from the chart
		/// control name by the two prefixes above.
		/// </summary>
		internal static DataSourceConverter.ConvertedDataSource ConvertDataSource(SectionReportModel.ChartControl srChart)
		{
			return DataSourceConverter.ConvertDataSource(
				srChart.DataSource,
				DataSourceName + srChart.Name,
				DataSetName + srChart.Name,true);
		}

		/// <summary>
		/// Sets both the chart-level and the series-level type from one source series. Because it
		/// runs once per series on the same chart, the chart type left at the end is the one from
		/// the last series. Some cases, such as Bar2D and Bubble, do not assign every property, so
		/// those keep their previous values.
		/// </summary>
		private static void ConvertChartType(PageReportModel.Chart prChart, PageReportModel.ChartSeries prSeries, GrapeCity.QuaveRen.Chart.Series srSeries)
		{
			switch (srSeries.Type)
			{
				case GrapeCity.QuaveRen.Chart.ChartType.Area:
				case GrapeCity.QuaveRen.Chart.ChartType.Area3D:
				{
					prChart.Type = PageReportModel.ChartType.Area;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					prSeries.Type = PageReportModel.ChartType.Area;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.Bar2D:
				case GrapeCity.QuaveRen.Chart.ChartType.Bar3D:
				{
					// Source vertical bars become Column charts here; only the chart type and
					// subtype change, and the series type is left as it was.
					prChart.Type = PageReportModel.ChartType.Column;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.Bezier:
				case GrapeCity.QuaveRen.Chart.ChartType.Bezier3D:
				{
					// Bezier curves are expressed as a Line chart with the Smooth subtype on both
					// chart and series.
					prChart.Type = PageReportModel.ChartType.Line;
					prChart.Subtype = PageReportModel.ChartSubtype.Smooth;
					prSeries.Type = PageReportModel.ChartType.Line;
					prSeries.Subtype = PageReportModel.ChartSubtype.Smooth;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.BezierXY:
				case GrapeCity.QuaveRen.Chart.ChartType.BezierXY3D:
				{
					// Smoothed XY curves become a Scatter chart with the Smooth subtype set on the
					// chart only.
					prChart.Type = PageReportModel.ChartType.Scatter;
					prChart.Subtype = PageReportModel.ChartSubtype.Smooth;
					prSeries.Type = PageReportModel.ChartType.Scatter;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.Bubble:
				case GrapeCity.QuaveRen.Chart.ChartType.BubbleXY:
				{
					// No subtype is assigned for bubbles, so the chart keeps whatever subtype an
					// earlier series set.
					prChart.Type = PageReportModel.ChartType.Bubble;
					prSeries.Type = PageReportModel.ChartType.Bubble;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.Candle:
				{
					prChart.Type = PageReportModel.ChartType.Stock;
					prChart.Subtype = PageReportModel.ChartSubtype.Candlestick;
					prSeries.Type = PageReportModel.ChartType.Stock;
					prSeries.Subtype = PageReportModel.ChartSubtype.Candlestick;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.Doughnut:
				case GrapeCity.QuaveRen.Chart.ChartType.Doughnut3D:
				{
					prChart.Type = PageReportModel.ChartType.Doughnut;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					prSeries.Type = PageReportModel.ChartType.Doughnut;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.Funnel:
				case GrapeCity.QuaveRen.Chart.ChartType.Funnel3D:
				{
					prChart.Type = PageReportModel.ChartType.Funnel;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					prSeries.Type = PageReportModel.ChartType.Funnel;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.Gantt:
				case GrapeCity.QuaveRen.Chart.ChartType.Gantt3D:
				{
					prChart.Type = PageReportModel.ChartType.Gantt;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					prSeries.Type = PageReportModel.ChartType.Gantt;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.HiLo:
				{
					prChart.Type = PageReportModel.ChartType.Stock;
					prChart.Subtype = PageReportModel.ChartSubtype.HighLowClose;
					prSeries.Type = PageReportModel.ChartType.Stock;
					prSeries.Subtype = PageReportModel.ChartSubtype.HighLowClose;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.HiLoOpenClose:
				{
					prChart.Type = PageReportModel.ChartType.Stock;
					prChart.Subtype = PageReportModel.ChartSubtype.OpenHighLowClose;
					prSeries.Type = PageReportModel.ChartType.Stock;
					prSeries.Subtype = PageReportModel.ChartSubtype.OpenHighLowClose;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.HorizontalBar:
				case GrapeCity.QuaveRen.Chart.ChartType.HorizontalBar3D:
				{
					// Horizontal bars map to the Bar type, as opposed to Column used for vertical
					// bars above.
					prChart.Type = PageReportModel.ChartType.Bar;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					prSeries.Type = PageReportModel.ChartType.Bar;
					prSeries.Subtype = PageReportModel.ChartSubtype.Plain;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.Kagi:
				case GrapeCity.QuaveRen.Chart.ChartType.Kagi3D:
				{
					prChart.Type = PageReportModel.ChartType.Kagi;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					prSeries.Type = PageReportModel.ChartType.Kagi;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.Line:
				case GrapeCity.QuaveRen.Chart.ChartType.Line3D:
				{
					prChart.Type = PageReportModel.ChartType.Line;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					prSeries.Type = PageReportModel.ChartType.Line;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.PlotXY:
				{
					prChart.Type = PageReportModel.ChartType.Scatter;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					prSeries.Type = PageReportModel.ChartType.Scatter;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.PointAndFigure:
				{
					prChart.Type = PageReportModel.ChartType.PointAndFigure;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					prSeries.Type = PageReportModel.ChartType.PointAndFigure;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.Pyramid:
				case GrapeCity.QuaveRen.Chart.ChartType.Pyramid3D:
				{
					prChart.Type = PageReportModel.ChartType.Pyramid;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					prSeries.Type = PageReportModel.ChartType.Pyramid;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.Renko:
				case GrapeCity.QuaveRen.Chart.ChartType.Renko3D:
				{
					prChart.Type = PageReportModel.ChartType.Renko;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					prSeries.Type = PageReportModel.ChartType.Renko;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.Scatter:
				{
					prChart.Type = PageReportModel.ChartType.Scatter;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					prSeries.Type = PageReportModel.ChartType.Scatter;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.StackedArea:
				case GrapeCity.QuaveRen.Chart.ChartType.StackedArea3D:
				{
					prChart.Type = PageReportModel.ChartType.Area;
					prChart.Subtype = PageReportModel.ChartSubtype.Stacked;
					prSeries.Type = PageReportModel.ChartType.Area;
					prSeries.Subtype = PageReportModel.ChartSubtype.Stacked;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.StackedArea100Pct:
				case GrapeCity.QuaveRen.Chart.ChartType.StackedArea3D100Pct:
				{
					prChart.Type = PageReportModel.ChartType.Area;
					prChart.Subtype = PageReportModel.ChartSubtype.PercentStacked;
					prSeries.Type = PageReportModel.ChartType.Area;
					prSeries.Subtype = PageReportModel.ChartSubtype.PercentStacked;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.StackedBar:
				case GrapeCity.QuaveRen.Chart.ChartType.StackedBar3D:
				{
					prChart.Type = PageReportModel.ChartType.Column;
					prChart.Subtype = PageReportModel.ChartSubtype.Stacked;
					prSeries.Type = PageReportModel.ChartType.Column;
					prSeries.Subtype = PageReportModel.ChartSubtype.Stacked;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.StackedBar100Pct:
				case GrapeCity.QuaveRen.Chart.ChartType.StackedBar3D100Pct:
				{
					prChart.Type = PageReportModel.ChartType.Column;
					prChart.Subtype = PageReportModel.ChartSubtype.PercentStacked;
					prSeries.Type = PageReportModel.ChartType.Column;
					prSeries.Subtype = PageReportModel.ChartSubtype.PercentStacked;
					break;
				}
				case GrapeCity.QuaveRen.Chart.ChartType.ThreeLineBreak:
				case GrapeCity.QuaveRen.Chart.ChartType.ThreeLineBreak3D:
				{
					prChart.Type = PageReportModel.ChartType.ThreeLineBreak;
					prChart.Subtype = PageReportModel.ChartSubtype.Plain;
					prSeries.Type = PageReportModel.ChartType.ThreeLineBreak;
					break;
				}
				// LineXY types match a case but change nothing, so the chart and series keep their
				// current types without a warning.
				case GrapeCity.QuaveRen.Chart.ChartType.LineXY:
				case GrapeCity.QuaveRen.Chart.ChartType.LineXY3D:
					break;
				default:
					// Any other type leaves the target untouched and only writes a trace warning
					// naming the source type.
					Trace.TraceWarning(GrapeCity.QuaveRen.Imports.Rpx.Strings.UnknownChartType, srSeries.Type);
					break;
			}
		}
		
		/// <summary>
		/// Decides whether a CLR type counts as numeric for picking Sum over First when
		/// aggregating. Byte, SByte and Char are not included, so typeof(byte) returns false while
		/// typeof(int) returns true. An enum with an int underlying type also returns true, since
		/// Type.GetTypeCode reports the underlying type code.
		/// </summary>
		internal static bool IsNumericType(Type type)
		{
			// Array types are rejected before the type code is read, so int[] is not numeric.
			if (type.IsArray)
				return false;

			var typeCode = Type.GetTypeCode(type);
			switch (typeCode)
			{
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
				case TypeCode.Decimal:
				case TypeCode.Double:
				case TypeCode.Single:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Rebuilds the page-report chart's series from the source series. Value axes and series
		/// groupings are cleared first, but category groupings and ChartData are not, so category
		/// groupings are deduplicated by expression before they are added. Every series adds one
		/// value axis, one chart series with a single data point, and one static member to the
		/// single series grouping, labeled with the series name.
		/// </summary>
		internal static void ConvertSeries(PageReportModel.Chart prChart, SectionReportModel.ChartControl srChart, bool isXmlDatasource = false)
		{
			prChart.ChartValueAxes.Clear();
			prChart.SeriesGroupings.Clear();
			// One shared series grouping collects a static member per series, so its member order
			// follows the order of srChart.Series.
			var singleSeriesGrouping = new PageReportModel.SeriesGrouping();
			prChart.SeriesGroupings.Add(singleSeriesGrouping);
			foreach (GrapeCity.QuaveRen.Chart.Series s in srChart.Series)
			{
				// Each series writes its X axis settings into the same category axis, so the last
				// series determines the final category axis.
				var prCategoryAxis = prChart.CategoryAxis.Axis;

				var srCategoryAxis = s.AxisX;
				ConvertAxis(prCategoryAxis, srCategoryAxis);
				// A category grouping is created only when the series names an X field; its group
				// expression also serves as its label.
				if (s.ValueMemberX != null)
				{
					var newCategoryGrouping = new PageReportModel.CategoryGrouping();
					newCategoryGrouping.DynamicCategories.Grouping.Name = s.Name;
					var groupingExpression = ReportConverter.DataFieldToExpression(s.ValueMemberX, srChart.Name, isXmlDatasource);
					newCategoryGrouping.DynamicCategories.Grouping.GroupExpressions.Add(groupingExpression);
					newCategoryGrouping.DynamicCategories.Grouping.Label = groupingExpression;
					// Skips the grouping when an existing category grouping already uses an equal
					// expression, so two series sharing one X field produce a single category
					// grouping.
					if (!prChart.CategoryGroupings.Where(categories =>
						categories.DynamicCategories.Grouping.GroupExpressions.Contains(groupingExpression)).Any())
					{
						prChart.CategoryGroupings.Add(newCategoryGrouping);
					}
				}

				// Every series gets its own value axis, and the series is linked to it later
				// through the axis name.
				var valueAxis = new PageReportModel.ValueCategoryAxis();
				ConvertAxis(valueAxis.Axis, s.AxisY);
				prChart.ChartValueAxes.Add(valueAxis);

				//Create data point
				var dataPoint = new PageReportModel.DataPoint();
				// The X field becomes a data value only for XY chart types, and it is placed ahead
				// of the Y values.
				if (s.ValueMemberX != null && IsXYType(s.Type))
				{
					dataPoint.DataValues.Add(CreateDataValue(s.ValueMemberX, srChart.Name, isXmlDatasource));
				}
				// Y values are read only when an X field is also set. ValueMembersY is a
				// comma-separated list, so "Sales,Cost" adds two data values in that order.
				if (s.ValueMemberX != null && s.ValueMembersY != null)
				{
					foreach (string field in s.ValueMembersY.Split(','))
					{
						var newDataValue = CreateDataValue(field, srChart.Name, isXmlDatasource);
						// Field references are wrapped in an aggregate. With at least one point,
						// the first point's first Y value is a double, so IsNumericType returns
						// true and Sum is used. As an example, "=Fields!Sales.Value" becomes
						// "=Sum(Fields!Sales.Value)". With no points the function name stays
						// empty, giving "(Fields!Sales.Value)".
						if (newDataValue.Value.Expression.IndexOf("Fields!") != -1)
						{
							string aggregateFunc = "";
							if (s.Points.Count > 0)
							{
								double value = s.Points[0].YValues[0];	// First value, the rest doesn't matter
								aggregateFunc = IsNumericType(value.GetType()) ? "=Sum" : "=First";
							}
							// Drops the first character of the expression text, which the next
							// line's aggregate call replaces with its own leading "=".
							string aggregatedField = newDataValue.Value.ToString().Substring(1);	// Remove "="
							newDataValue.Value = ExpressionInfo.FromString(aggregateFunc + "(" + aggregatedField + ")");
						}
						dataPoint.DataValues.Add(newDataValue);
					}
				}

				// Marker, BorderLine and Backdrop are read from the series property bag; each
				// conversion runs only when the entry is of the expected type.
				var marker = s.Properties["Marker"] as GrapeCity.QuaveRen.Chart.Marker;
				if (marker != null)
				{
					ConvertLabel(dataPoint.DataLabel, marker.Label);
					ConvertMarker(dataPoint.Marker, marker);
				}

				var seriesLine = s.Properties["BorderLine"] as GrapeCity.QuaveRen.Chart.Graphics.Line;
				if (seriesLine != null)
				{
					ConvertChartLine(dataPoint.Style, seriesLine);
				}

				var backdrop = s.Properties["Backdrop"] as GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
				if (backdrop != null)
				{
					ConvertBackdrop(dataPoint.Style, backdrop);
				}

				//Create chart Series
				var newSeries = new PageReportModel.ChartSeries();
				// Links the series to the value axis created above through the axis name, which
				// ConvertAxis copied from the source Y axis.
				newSeries.ValueAxisName = valueAxis.Axis.Name;
				newSeries.DataPoints.Add(dataPoint);

				// Runs after the data point is attached and sets the chart type as well as the
				// series type, so later series override earlier ones at chart level.
				ConvertChartType(prChart, newSeries, s);
				prChart.ChartData.Add(newSeries);
				var p = new PageReportModel.StaticMember();
				p.Label = s.Name;
				singleSeriesGrouping.StaticSeries.Add(p);
				// All series write into the single chart legend, so the last series that has a
				// legend determines its final settings.
				if (s.Legend != null)
				{
					ConvertLegend(prChart.Legend, s.Legend);
				}
			}
		}

		/// <summary>
		/// Builds the DV chart from the source series. Plot-area axes and legends are cleared
		/// first, and then each series adds one plot, an X and a Y axis that reference that plot by
		/// name, and an optional plot-area legend.
		/// </summary>
		public static void ConvertSeries(DV.Chart dvChart, SectionReportModel.ChartControl srChart, ChartConverter.ConversionOptions config)
		{
			dvChart.PlotArea.Axes.Clear();
			dvChart.PlotArea.Legends.Clear();

			foreach (GrapeCity.QuaveRen.Chart.Series series in srChart.Series)
			{
				// The plot is created first because the axes that follow refer to it by its name,
				// which is the series name.
				var plot = CreatePlot(series, config);
				var axes = CreateAxes(series);
				foreach (var axis in axes)
				{
					axis.Plots.Add(plot.Name);
					dvChart.PlotArea.Axes.Add(axis);
				}
				// A plot-area legend is added only for series that have a legend. The global
				// legend is updated by every series, and ConvertGlobalLegend returns at once for a
				// null legend, so the last series with a legend wins.
				if (series.Legend != null)
					dvChart.PlotArea.Legends.Add(CreateLegend(series.Legend));
				ConvertGlobalLegend(dvChart.Legend, series.Legend);
				dvChart.Plots.Add(plot);
			}
		}

		/// <summary>
		/// Builds one DV legend option from a source legend. The caller has already checked that
		/// the legend is not null, since every property here is read from it.
		/// </summary>
		private static DV.LegendOption CreateLegend(GrapeCity.QuaveRen.Chart.Legend srLegend)
		{
			var dvLegend = new DV.LegendOption
			{
				Title = srLegend.Header.Text,
				Hidden = !srLegend.Visible,
				Position = ConvertDVPosition(srLegend.Alignment),
				Orientation = ConvertDVOrientation(srLegend.GridLayout),
			};
			ConvertChartBorder(dvLegend.Style, srLegend.Border);
			ConvertBackdrop(dvLegend.Style, srLegend.Backdrop);
			dvLegend.TitleStyle.Color = ReportConverter.ConvertColor(srLegend.Header.Font.Color);
			ReportConverter.ConvertFont(srLegend.Header.Font.Font, dvLegend.TitleStyle, srLegend.Header.Name);
			dvLegend.TextStyle.Color = ReportConverter.ConvertColor(srLegend.LabelsFont.Color);
			ReportConverter.ConvertFont(srLegend.LabelsFont.Font, dvLegend.TextStyle, srLegend.Name);
			return dvLegend;
		}

		/// <summary>
		/// Always returns exactly two axes per series, X then Y, built from the series' own axis
		/// settings.
		/// </summary>
		private static IEnumerable<DV.Axis> CreateAxes(GrapeCity.QuaveRen.Chart.Series series)
		{
			return new DV.Axis[]
			{
				CreateAxis(series.AxisX, DV.AxisType.X),
				CreateAxis(series.AxisY, DV.AxisType.Y)
			};
		}

		/// <summary>
		/// The extension calls run in this order for a reason: CreateConfig reads the PlotChartType
		/// and PlotChartSubtype that ConvertType has just set, so swapping them would compute
		/// radial, donut and swapped-axis flags from unset values.
		/// </summary>
		private static DV.Plot CreatePlot(GrapeCity.QuaveRen.Chart.Series series, ChartConverter.ConversionOptions config)
		{
			return new DV.Plot { Name = series.Name }
				.ConvertType(series)
				.CreateConfig(series)
				.CreateEncodings(series, config);
		}

		/// <summary>
		/// Copies title, visibility, label settings, range, styles, ticks and grid lines from a
		/// source axis. The label angle is truncated to int, so 45.7 becomes 45.
		/// </summary>
		private static DV.Axis CreateAxis(GrapeCity.QuaveRen.Chart.AxisBase srAxis, DV.AxisType type = DV.AxisType.X)
		{
			var dvAxis = new DV.Axis { Type = type, Title = srAxis.Title, AxisLine = srAxis.Visible, Labels = srAxis.LabelsVisible, LabelAngle = (int)srAxis.LabelFont.Angle, Min = ReportConverter.DoubleToExpression(srAxis.Min), Max = ReportConverter.DoubleToExpression(srAxis.Max) };
			dvAxis.TitleStyle.Color = ReportConverter.ConvertColor(srAxis.TitleFont.Color);
			ReportConverter.ConvertFont(srAxis.TitleFont.Font, dvAxis.TitleStyle, srAxis.Name);
			ConvertChartLine(dvAxis.LineStyle, srAxis.Line);
			dvAxis.LabelStyle.Color = ReportConverter.ConvertColor(srAxis.LabelFont.Color);
			// LabelFormat is converted to an expression through an explicit cast.
			dvAxis.LabelStyle.Format = (ExpressionInfo)srAxis.LabelFormat;
			ReportConverter.ConvertFont(srAxis.LabelFont.Font, dvAxis.LabelStyle, srAxis.Name);

			ConvertTickMarks(dvAxis, srAxis);
			ConvertGridLines(dvAxis, srAxis);
			// Runs after tick and grid conversion so that a hidden source axis clears everything
			// those steps may have turned on. Title, line, labels, both grids and both tick marks
			// are all switched off.
			if (!srAxis.Visible)
			{
				dvAxis.Title = string.Empty;
				dvAxis.AxisLine = false;
				dvAxis.Labels = false;
				dvAxis.MinorGrid = false;
				dvAxis.MinorTicks = DV.TickMark.None;
				dvAxis.MajorGrid = false;
				dvAxis.MajorTicks = DV.TickMark.None;
			}
			return dvAxis;
		}

		/// <summary>
		/// Sets the DV plot type, chart type and subtype from the source series type. Several
		/// source types collapse together here: every Bezier, Line and LineXY variant becomes a
		/// plain Line, and stacked and 100-percent-stacked variants share the Stacked subtype.
		/// Unknown types only log a warning.
		/// </summary>
		private static DV.Plot ConvertType(this DV.Plot plot, GrapeCity.QuaveRen.Chart.Series series)
		{
			switch (series.Type)
			{
				case GrapeCity.QuaveRen.Chart.ChartType.Area:
				case GrapeCity.QuaveRen.Chart.ChartType.Area3D:
					{
						plot.Type = DV.ChartType.Area;
						plot.PlotChartType = DV.PlotChartType.Area;
						plot.PlotChartSubtype = DV.PlotChartSubtype.Plain;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.Bar2D:
				case GrapeCity.QuaveRen.Chart.ChartType.Bar3D:
					{
						plot.Type = DV.ChartType.Bar;
						plot.PlotChartType = DV.PlotChartType.Column;
						plot.PlotChartSubtype = DV.PlotChartSubtype.Plain;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.Bezier:
				case GrapeCity.QuaveRen.Chart.ChartType.Bezier3D:
				case GrapeCity.QuaveRen.Chart.ChartType.Line:
				case GrapeCity.QuaveRen.Chart.ChartType.Line3D:
				case GrapeCity.QuaveRen.Chart.ChartType.LineXY:
				case GrapeCity.QuaveRen.Chart.ChartType.LineXY3D:
					{
						plot.Type = DV.ChartType.Line;
						plot.PlotChartType = DV.PlotChartType.Line;
						plot.PlotChartSubtype = DV.PlotChartSubtype.Plain;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.BezierXY:
				case GrapeCity.QuaveRen.Chart.ChartType.BezierXY3D:
				case GrapeCity.QuaveRen.Chart.ChartType.PlotXY:
				case GrapeCity.QuaveRen.Chart.ChartType.Scatter:
					{
						plot.Type = DV.ChartType.Scatter;
						plot.PlotChartType = DV.PlotChartType.Scatter;
						plot.PlotChartSubtype = DV.PlotChartSubtype.Plain;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.Bubble:
				case GrapeCity.QuaveRen.Chart.ChartType.BubbleXY:
					{
						plot.Type = DV.ChartType.Scatter;
						plot.PlotChartType = DV.PlotChartType.Bubble;
						plot.PlotChartSubtype = DV.PlotChartSubtype.Plain;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.Candle:
					{
						plot.Type = DV.ChartType.Candlestick;
						plot.PlotChartType = DV.PlotChartType.Candlestick;
						plot.PlotChartSubtype = DV.PlotChartSubtype.None;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.Doughnut:
				case GrapeCity.QuaveRen.Chart.ChartType.Doughnut3D:
					{
						// A doughnut is expressed as a Pie plot with the Stacked subtype;
						// CreateConfig reads that pair as a donut and gives it an inner radius.
						plot.Type = DV.ChartType.Bar;
						plot.PlotChartType = DV.PlotChartType.Pie;
						plot.PlotChartSubtype = DV.PlotChartSubtype.Stacked;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.Funnel:
				case GrapeCity.QuaveRen.Chart.ChartType.Funnel3D:
					{
						plot.Type = DV.ChartType.Bar;
						plot.PlotChartType = DV.PlotChartType.Funnel;
						plot.PlotChartSubtype = DV.PlotChartSubtype.Stacked;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.Gantt:
				case GrapeCity.QuaveRen.Chart.ChartType.Gantt3D:
					{
						plot.Type = DV.ChartType.Bar;
						plot.PlotChartType = DV.PlotChartType.Gantt;
						plot.PlotChartSubtype = DV.PlotChartSubtype.Plain;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.HiLo:
					{
						// HiLo keeps the HighLowOpenClose plot type but uses the HighLowClose
						// chart type, which separates it from the four-value case below.
						plot.Type = DV.ChartType.HighLowOpenClose;
						plot.PlotChartType = DV.PlotChartType.HighLowClose;
						plot.PlotChartSubtype = DV.PlotChartSubtype.None;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.HiLoOpenClose:
					{
						plot.Type = DV.ChartType.HighLowOpenClose;
						plot.PlotChartType = DV.PlotChartType.HighLowOpenClose;
						plot.PlotChartSubtype = DV.PlotChartSubtype.None;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.HorizontalBar:
				case GrapeCity.QuaveRen.Chart.ChartType.HorizontalBar3D:
					{
						plot.Type = DV.ChartType.Bar;
						plot.PlotChartType = DV.PlotChartType.Bar;
						plot.PlotChartSubtype = DV.PlotChartSubtype.Plain;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.Pyramid:
				case GrapeCity.QuaveRen.Chart.ChartType.Pyramid3D:
					{
						plot.Type = DV.ChartType.Bar;
						plot.PlotChartType = DV.PlotChartType.Pyramid;
						plot.PlotChartSubtype = DV.PlotChartSubtype.Stacked;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.StackedArea:
				case GrapeCity.QuaveRen.Chart.ChartType.StackedArea3D:
				case GrapeCity.QuaveRen.Chart.ChartType.StackedArea100Pct:
				case GrapeCity.QuaveRen.Chart.ChartType.StackedArea3D100Pct:
					{
						plot.Type = DV.ChartType.Area;
						plot.PlotChartType = DV.PlotChartType.Area;
						plot.PlotChartSubtype = DV.PlotChartSubtype.Stacked;
						break;
					}
				case GrapeCity.QuaveRen.Chart.ChartType.StackedBar:
				case GrapeCity.QuaveRen.Chart.ChartType.StackedBar3D:
				case GrapeCity.QuaveRen.Chart.ChartType.StackedBar100Pct:
				case GrapeCity.QuaveRen.Chart.ChartType.StackedBar3D100Pct:
					{
						plot.Type = DV.ChartType.Bar;
						plot.PlotChartType = DV.PlotChartType.Column;
						plot.PlotChartSubtype = DV.PlotChartSubtype.Stacked;
						break;
					}
				default:
					Trace.TraceWarning(GrapeCity.QuaveRen.Imports.Rpx.Strings.UnknownChartType, series.Type);
					break;
			}
			return plot;
		}

		/// <summary>
		/// Derives the plot configuration from the type set by ConvertType. Pie plots are radial,
		/// Pie with Stacked is a donut with inner radius 0.5, and Bar or Gantt plots swap axes. A
		/// Doughnut series therefore gets Radial true, InnerRadius 0.5 and SwapAxes false.
		/// </summary>
		private static DV.Plot CreateConfig(this DV.Plot plot, GrapeCity.QuaveRen.Chart.Series series)
		{
			var radial = plot.PlotChartType == DV.PlotChartType.Pie;

			var donut = radial && plot.PlotChartSubtype == DV.PlotChartSubtype.Stacked;

			var inverted = plot.PlotChartType == DV.PlotChartType.Bar
				|| plot.PlotChartType == DV.PlotChartType.Gantt;

			var config = new DV.PlotConfig
			{
				ClippingMode = DV.ClippingMode.ClipExtent,
				Offset = 0,
				InnerRadius = donut ? 0.5 : 0,
				Radial = radial,
				ShowNulls = DV.ShowNulls.Gap,
				StartAngle = 0,
				SwapAxes = inverted,
				Sweep = 360
			};
			// Plot styling comes from the series' chart area backdrop and border, not from the
			// series itself.
			ConvertBackdrop(config.Style, series.ChartArea.Backdrop);
			ConvertChartBorder(config.Style, series.ChartArea.Border);
			// A series without a tooltip leaves the template null.
			config.Tooltip.Template = series.Tooltip?.Format;
			plot.Config = config;

			return plot;
		}

		/// <summary>
		/// Replaces any existing encodings with value encodings from the X and Y fields and a
		/// category encoding from the X field.
		/// </summary>
		private static DV.Plot CreateEncodings(this DV.Plot plot, GrapeCity.QuaveRen.Chart.Series series, ChartConverter.ConversionOptions config)
		{
			plot.Encodings = new DV.PlotEncodings
			{
				Values = CreateValueEncodings(series, config),
				Category = CreateCategoryEncoding(series, config),
			};
			return plot;
		}

		/// <summary>
		/// Collects value expressions in the order X (only for XY types), then each comma-separated
		/// Y field. When ValueMemberX is null nothing is collected, even if Y fields are set, and
		/// the returned collection is empty.
		/// </summary>
		private static Collection<DV.ValueAggregateEncoding> CreateValueEncodings(GrapeCity.QuaveRen.Chart.Series series, ChartConverter.ConversionOptions config)
		{
			var expressions = new List<ExpressionInfo>();

			if (series.ValueMemberX != null)
			{
				if (IsXYType(series.Type))
				{
					expressions.Add(ReportConverter.DataFieldToExpression(series.ValueMemberX, series.Name, config.IsXmlDatasource));
				}

				if (series.ValueMembersY != null)
				{
					string[] fields = series.ValueMembersY.Split(',');
					// Unlike the page-report path, expressions here are built with the series name
					// rather than the chart name.
					expressions.AddRange(fields.Select(s => ReportConverter.DataFieldToExpression(s, series.Name, config.IsXmlDatasource)));
				}
			}

			return new Collection<DV.ValueAggregateEncoding>(
				expressions.Select(expression => CreateValueAggregateEncoding(expression, series)).ToList());
		}

		/// <summary>
		/// Wraps one expression in a simple field and attaches the aggregate picked by
		/// GetAggregateType.
		/// </summary>
		private static DV.ValueAggregateEncoding CreateValueAggregateEncoding(ExpressionInfo expression, GrapeCity.QuaveRen.Chart.Series series)
		{
			var field = new DV.SimpleField
			{
				Value = new ExpressionInfoCollection
				{
						expression
				}
			};

			return new DV.ValueAggregateEncoding
			{
				Aggregate = GetAggregateType(expression, series),
				Field = field
			};
		}

		/// <summary>
		/// Returns None for expressions without a field reference, and for series with no points.
		/// Otherwise only the first point is inspected, since the loop exits on its first pass
		/// either way. A numeric first Y value gives Sum and any other type gives First.
		/// </summary>
		private static DV.AggregateType GetAggregateType(ExpressionInfo expression, GrapeCity.QuaveRen.Chart.Series series)
		{
			var aggregate = DV.AggregateType.None;
			if (expression.Expression.Contains("Fields!"))
			{
				var seriesCount = series.Points.Count;
				for (var i = 0; i < seriesCount; ++i)
				{
					var value = series.Points[i].YValues[0];
					if (!IsNumericType(value.GetType()))
					{
						aggregate = DV.AggregateType.First;
						break;
					}
					aggregate = DV.AggregateType.Sum;
					break;
				}
			}
			return aggregate;
		}

		/// <summary>
		/// Uses the X field as the category, unsorted and with an empty sorting field.
		/// </summary>
		private static DV.CategoryEncoding CreateCategoryEncoding(GrapeCity.QuaveRen.Chart.Series series, ChartConverter.ConversionOptions config)
		{
			var expression = ReportConverter.DataFieldToExpression(series.ValueMemberX, series.Name, config.IsXmlDatasource);
			var field = new DV.SimpleField
			{
				Value = new ExpressionInfoCollection
				{
					expression
				}
			};

			return new DV.CategoryEncoding
			{
				Field = field,
				Sort = DV.SortType.None,
				SortingField = ExpressionInfo.EmptyString
			};
		}

		/// <summary>
		/// Wraps a converted field expression in a new data value; the chart name is passed through
		/// to the expression conversion.
		/// </summary>
		private static PageReportModel.DataValue CreateDataValue(string expression, string chartName, bool isXmlDatasource = false)
		{
			return new PageReportModel.DataValue
			{
				Value = ReportConverter.DataFieldToExpression(expression, chartName, isXmlDatasource)
			};
		}

		/// <summary>
		/// Copies visibility, orientation, position, border, backdrop and fonts into the chart-wide
		/// legend. A null target or source leaves the legend unchanged, which is why a later series
		/// without a legend keeps the earlier values.
		/// </summary>
		private static void ConvertGlobalLegend(DV.GlobalLegendOption dvLegend, GrapeCity.QuaveRen.Chart.Legend srLegend)
		{
			if (dvLegend == null || srLegend == null)
				return;

			dvLegend.Hidden = !srLegend.Visible;
			dvLegend.Orientation = ConvertDVOrientation(srLegend.GridLayout);
			dvLegend.Position = ConvertDVPosition(srLegend.Alignment);

			ConvertChartBorder(dvLegend.Style, srLegend.Border);
			ConvertBackdrop(dvLegend.Style, srLegend.Backdrop);
			dvLegend.TitleStyle.Color = ReportConverter.ConvertColor(srLegend.Header.Font.Color);
			ReportConverter.ConvertFont(srLegend.Header.Font.Font, dvLegend.TitleStyle, srLegend.Header.Name);
			dvLegend.TextStyle.Color = ReportConverter.ConvertColor(srLegend.LabelsFont.Color);
			ReportConverter.ConvertFont(srLegend.LabelsFont.Font, dvLegend.TextStyle, srLegend.Name);
		}

		/// <summary>
		/// The size is always written in points, so a source size of 5 becomes "5pt"; unknown
		/// styles fall back to Auto.
		/// </summary>
		private static void ConvertMarker(PageReportModel.Marker prMarker, GrapeCity.QuaveRen.Chart.Marker srMarker)
		{
			if (srMarker == null) return;
			prMarker.Size = new PageReportModel.Length(srMarker.Size + "pt");// it's ALWAYS points
			prMarker.Type = ConvertMarkerStyle(srMarker.Style);
		}

		/// <summary>
		/// A label is shown only when its format string is non-empty. Position, font, color,
		/// backdrop, border and number format are copied even for a hidden label, and the format
		/// goes through LabelFormatDictionary.
		/// </summary>
		private static void ConvertLabel(PageReportModel.DataLabel dataLabel, GrapeCity.QuaveRen.Chart.LabelInfo label)
		{
			if (label == null) return;
			dataLabel.Visible = label.Format != "";
			dataLabel.Position = ConvertLabelPosition(label.Alignment);
			// Uses a fixed name for font conversion instead of a name taken from the label.
			ReportConverter.ConvertFont(label.Font.Font, dataLabel.Style, "ChartMarker");
			dataLabel.Style.Color = ReportConverter.ConvertColor(label.Font.Color);
			ConvertBackdrop(dataLabel.Style, label.Backdrop);
			ConvertChartLine(dataLabel.Style, label.Border);
			dataLabel.Style.Format = ConvertLabelFormat(label.Format);
		}

		private static PageReportModel.Position ConvertLabelPosition(GrapeCity.QuaveRen.Chart.Alignment alignment)
		{
			return ConvertWithDictionary(
				LabelPositionDictionary,
				alignment,
				PageReportModel.Position.Top,
				(from, fallback) => Trace.TraceWarning(GrapeCity.QuaveRen.Imports.Rpx.Strings.UnknownAlignment, from, fallback));
		}

		private static ExpressionInfo ConvertLabelFormat(string format)
		{
			return ExpressionInfo.FromString(ConvertWithDictionary(
				LabelFormatDictionary,
				format,
				"",
				(from, fallback) => Trace.TraceWarning(GrapeCity.QuaveRen.Imports.Rpx.Strings.UnknownLabelFormat, from, fallback)));
		}

		/// <summary>
		/// Copies legend settings into the page-report legend and turns off UseSmartSettings. The
		/// source legend must not be null; ConvertSeries checks this before calling.
		/// </summary>
		private static void ConvertLegend(PageReportModel.Legend prLegend, GrapeCity.QuaveRen.Chart.Legend srLegend)
		{
			prLegend.Visible = srLegend.Visible;
			prLegend.UseSmartSettings = false;
			prLegend.Position = ConvertLegendPosition(srLegend.Alignment);
			prLegend.InsidePlotArea = srLegend.DockInsideArea;
			ReportConverter.ConvertFont(srLegend.LabelsFont.Font, prLegend.Style, srLegend.Name);
			prLegend.Style.Color = ReportConverter.ConvertColor(srLegend.LabelsFont.Color);
			ConvertChartBorder(prLegend.Style, srLegend.Border);
			prLegend.Layout = ConvertGridLayout(srLegend.GridLayout);
			ConvertBackdrop(prLegend.Style, srLegend.Backdrop);
		}

		/// <summary>
		/// Copies one source axis into a page-report axis. The axis name is assigned last, and the
		/// chart series link to their value axis through this name.
		/// </summary>
		private static void ConvertAxis(PageReportModel.Axis prAxis, GrapeCity.QuaveRen.Chart.AxisBase srAxis)
		{
			prAxis.Title.Caption = srAxis.Title;
			ReportConverter.ConvertFont(srAxis.TitleFont.Font, prAxis.Title.Style, srAxis.Name);
			prAxis.Title.Style.Color = ReportConverter.ConvertColor(srAxis.TitleFont.Color);
			ConvertTitleRotation(prAxis, srAxis);

			ConvertChartLine(prAxis.Style, srAxis.Line);
			ReportConverter.ConvertFont(srAxis.LabelFont.Font, prAxis.Style, srAxis.Name);
			// A non-zero label angle is written as text and marks the labels as Rotated; an angle
			// of 0 leaves Style.Angle untouched and gives Horizontal.
			if (srAxis.LabelFont.Angle != 0)
			{
				prAxis.Style.Angle = srAxis.LabelFont.Angle.ToString();
			}
			prAxis.Visible = srAxis.LabelsVisible;
			prAxis.LabelsTextOrientation = srAxis.LabelFont.Angle != 0
				? PageReportModel.AxisLabelOrientation.Rotated : PageReportModel.AxisLabelOrientation.Horizontal;

			// Major grid lines follow the major tick's visibility, while the major tick marks
			// themselves are always set to Outside.
			prAxis.MajorGridLines.ShowGridLines = srAxis.MajorTick.Visible;
			prAxis.MajorTickMarks = PageReportModel.TickMark.Outside;
			prAxis.Min = ReportConverter.DoubleToExpression(srAxis.Min);
			prAxis.Max = ReportConverter.DoubleToExpression(srAxis.Max);
			prAxis.Name = srAxis.Name;
		}

		/// <summary>
		/// A visible tick points In when labels sit inside the axis and Out otherwise; a hidden
		/// tick gives None. Minor and major ticks are decided separately.
		/// </summary>
		private static void ConvertTickMarks(DV.Axis dvAxis, GrapeCity.QuaveRen.Chart.AxisBase srAxis)
		{
			dvAxis.MinorTicks = srAxis.MinorTick.Visible ? srAxis.LabelsInside ? DV.TickMark.In : DV.TickMark.Out : DV.TickMark.None;
			dvAxis.MajorTicks = srAxis.MajorTick.Visible ? srAxis.LabelsInside ? DV.TickMark.In : DV.TickMark.Out : DV.TickMark.None;
		}

		/// <summary>
		/// A grid is switched on when its grid line style is anything other than None, and the line
		/// style is copied in both cases.
		/// </summary>
		private static void ConvertGridLines(DV.Axis dvAxis, GrapeCity.QuaveRen.Chart.AxisBase srAxis)
		{
			dvAxis.MinorGrid = srAxis.MinorTick.GridLine.Style != GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None;
			ConvertChartLine(dvAxis.MinorGridStyle, srAxis.MinorTick.GridLine);

			dvAxis.MajorGrid = srAxis.MajorTick.GridLine.Style != GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None;
			ConvertChartLine(dvAxis.MajorGridStyle, srAxis.MajorTick.GridLine);
		}

		/// <summary>
		/// Reads the first chart area only, so the chart needs at least one. An Identical
		/// projection leaves the 3D properties unchanged; any other type enables 3D, with
		/// Orthogonal giving Orthographic and everything else Perspective.
		/// </summary>
		public static void Convert3D(PageReportModel.ThreeDProperties prThreeDProperties, SectionReportModel.ChartControl srChart)
		{
			var projection = srChart.ChartAreas[0].Projection;
			if (projection.ProjectionType != GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Identical)
			{
				var projectionAngle = (projection.ProjectionType == GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Orthogonal)
					? PageReportModel.ThreeDPropertiesProjectionMode.Orthographic
					: PageReportModel.ThreeDPropertiesProjectionMode.Perspective;

				prThreeDProperties.Enabled = true;
				prThreeDProperties.ProjectionMode = projectionAngle;
				prThreeDProperties.Shading = PageReportModel.ThreeDPropertiesShading.Simple;
				// Rotations are truncated to int, and a result of 0 is replaced by 10, so 0.7
				// becomes 0 and then 10, while 30.2 becomes 30.
				prThreeDProperties.Rotation = (int)projection.VerticalRotation == 0 ? 10 : (int)projection.VerticalRotation;
				prThreeDProperties.Inclination = (int)projection.HorizontalRotation == 0 ? 10 : (int)projection.HorizontalRotation;
				// Wall thickness is the wider of the two wall widths, truncated; widths of 3.5 and
				// 2 give 3.
				prThreeDProperties.WallThickness = (int)Math.Max(srChart.ChartAreas[0].WallXZ.Width, srChart.ChartAreas[0].WallYZ.Width);
			}
		}

		/// <summary>
		/// No image list is passed to ConvertBackdrop, so an image backdrop on the plot area adds
		/// no embedded image.
		/// </summary>
		internal static void ConvertChartAreaBackground(PageReportModel.PlotArea prChartArea, GrapeCity.QuaveRen.Chart.PlaneItem srChartArea)
		{
			ConvertBackdrop(prChartArea.Style, srChartArea.Backdrop);
		}

		/// <summary>
		/// Copies a visible source title into a DV header or footer. A null or hidden title returns
		/// before any assignment, so the target keeps its defaults.
		/// </summary>
		internal static void ConvertChartTitle(DV.HeaderFooterOption dvTitle, GrapeCity.QuaveRen.Chart.Title srTitle)
		{
			if (srTitle == null)
				return;
			if (!srTitle.Visible)
				return;
			dvTitle.Title = srTitle.Text;
			ReportConverter.ConvertFont(srTitle.Font.Font, dvTitle.TextStyle, "Chart Title");
			dvTitle.TextStyle.Color = ReportConverter.ConvertColor(srTitle.Font.Color);
			ConvertChartBorder(dvTitle.Style, srTitle.Border);
			ConvertBackdrop(dvTitle.Style, srTitle.Backdrop);
			// The single source alignment is split into a vertical and a horizontal part, so
			// BottomLeft gives Bottom with Left; unmapped values fall back to Middle and Center.
			dvTitle.VAlign = ConvertWithDictionary(
				VerticalAlignDictionary,
				srTitle.Alignment,
				DV.VAlign.Middle,
				(from, fallback) => Trace.TraceWarning(GrapeCity.QuaveRen.Imports.Rpx.Strings.UnknownAlignment, from, fallback));

			dvTitle.HAlign = ConvertWithDictionary(
				HorizontalAlignDictionary,
				srTitle.Alignment,
				DV.HAlign.Center,
				(from, fallback) => Trace.TraceWarning(GrapeCity.QuaveRen.Imports.Rpx.Strings.UnknownAlignment, from, fallback));
		}


		/// <summary>
		/// Page-report counterpart of the DV overload above: the same early return for null or
		/// hidden titles, but the alignment becomes one horizontal TitlePosition.
		/// </summary>
		internal static void ConvertChartTitle(PageReportModel.Title prTitle, GrapeCity.QuaveRen.Chart.Title srTitle)
		{
			if (srTitle == null)
				return;
			if (!srTitle.Visible)
				return;
			prTitle.Caption = srTitle.Text;
			ReportConverter.ConvertFont(srTitle.Font.Font, prTitle.Style, "Chart Title");
			prTitle.Style.Color = ReportConverter.ConvertColor(srTitle.Font.Color);
			ConvertBackdrop(prTitle.Style, srTitle.Backdrop);
			ConvertChartBorder(prTitle.Style, srTitle.Border);
			prTitle.Position = ConvertTitlePosition(srTitle.Alignment);
		}

		/// <summary>
		/// Maps the title font angle to a text orientation using 45-degree thresholds that include
		/// the boundary. For example, 90 and 45 give BottomUp, -60 gives TopDown, and 30 gives
		/// Latin.
		/// </summary>
		private static void ConvertTitleRotation(PageReportModel.Axis prAxis, GrapeCity.QuaveRen.Chart.AxisBase srAxis)
		{
			var angle = srAxis.TitleFont.Angle;
			if (angle >= 45)
			{
				prAxis.Title.TextOrientation = PageReportModel.AxisTextOrientation.BottomUp;
			}
			else if (angle <= -45)
			{
				prAxis.Title.TextOrientation = PageReportModel.AxisTextOrientation.TopDown;
			}
			else
			{
				prAxis.Title.TextOrientation = PageReportModel.AxisTextOrientation.Latin;
			}
		}

		private static PageReportModel.TitlePosition ConvertTitlePosition(GrapeCity.QuaveRen.Chart.Alignment alignment)
		{
			return ConvertWithDictionary(
				TitlePositionDictionary,
				alignment,
				PageReportModel.TitlePosition.Center,
				(from, fallback) => Trace.TraceWarning(GrapeCity.QuaveRen.Imports.Rpx.Strings.UnknownAlignment, from, fallback));
		}

		private static PageReportModel.LegendPosition ConvertLegendPosition(GrapeCity.QuaveRen.Chart.Alignment alignment)
		{
			return ConvertWithDictionary(
				LegendPositionDictionary,
				alignment,
				PageReportModel.LegendPosition.LeftCenter,
				(from, fallback) => Trace.TraceWarning(GrapeCity.QuaveRen.Imports.Rpx.Strings.UnknownAlignment, from, fallback));
		}

		/// <summary>
		/// Maps alignment to a DV legend side and falls back to Left for values outside
		/// LegendDVPositionDictionary.
		/// </summary>
		private static PageReportModel.Position ConvertDVPosition(GrapeCity.QuaveRen.Chart.Alignment alignment)
		{
			return ConvertWithDictionary(
					   LegendDVPositionDictionary,
					   alignment,
					   PageReportModel.Position.Left,
					   (from, fallback) => Trace.TraceWarning(GrapeCity.QuaveRen.Imports.Rpx.Strings.UnknownAlignment, from, fallback));
		}

		private static PageReportModel.MarkerType ConvertMarkerStyle(GrapeCity.QuaveRen.Chart.MarkerStyle markerStyle)
		{
			return ConvertWithDictionary(
				MarkerStyleDictionary,
				markerStyle,
				PageReportModel.MarkerType.Auto,
				(from, fallback) => Trace.TraceWarning(GrapeCity.QuaveRen.Imports.Rpx.Strings.UnknownMarkerStyle, from, fallback));
		}

		/// <summary>
		/// Shared lookup for all the tables above: returns the mapped value, or invokes onError
		/// with the key and fallback and then returns the fallback. Each caller's onError only
		/// writes a trace warning, so unmapped input never stops the conversion.
		/// </summary>
		private static TTarget ConvertWithDictionary<TFrom, TTarget>(Dictionary<TFrom, TTarget> dictionary, TFrom from, TTarget fallback, Action<TFrom, TTarget> onError)
		{
			if (dictionary.ContainsKey(from))
				return dictionary[from];
			onError(from, fallback);
			return fallback;
		}

		/// <summary>
		/// The border color is set explicitly before the line is converted.
		/// </summary>
		internal static void ConvertChartBorder(PageReportModel.Style style, GrapeCity.QuaveRen.Chart.Border border)
		{
			style.BorderColor.Default = ReportConverter.ConvertColor(border.Line.Color);
			ConvertChartLine(style, border.Line);
		}

		/// <summary>
		/// Same as ConvertChartBorder, but takes the line directly instead of reading it from a
		/// border.
		/// </summary>
		internal static void ConvertChartSeriesLine(PageReportModel.Style style, GrapeCity.QuaveRen.Chart.Graphics.Line seriesLine)
		{
			style.BorderColor.Default = ReportConverter.ConvertColor(seriesLine.Color);
			ConvertChartLine(style, seriesLine);
		}

		/// <summary>
		/// Line style is always passed as Solid here. The chart's own dash pattern is then written
		/// into BorderStyle.Default afterwards, so whatever ConvertLineStyle left there is replaced
		/// by the mapped style.
		/// </summary>
		internal static void ConvertChartLine(PageReportModel.Style style, GrapeCity.QuaveRen.Chart.Graphics.Line srLine)
		{
			ReportConverter.ConvertLineStyle(style, srLine.Color, SectionReportModel.LineStyle.Solid, srLine.Weight, "ChartProperty");
			style.BorderStyle.Default = ConvertBorderStyle(srLine.Style);
		}

		/// <summary>
		/// The table yields a string, which is converted to ExpressionInfo on return; unrecognized
		/// styles fall back to "Solid".
		/// </summary>
		private static ExpressionInfo ConvertBorderStyle(GrapeCity.QuaveRen.Chart.Graphics.LineStyle borderLineStyle)
		{
			return ConvertWithDictionary(
				BorderLineStyleDictionary,
				borderLineStyle,
				"Solid",
				(from, fallback) => Trace.TraceWarning(GrapeCity.QuaveRen.Imports.Rpx.Strings.BorderStyleNotRecognized, from, fallback));
		}

		/// <summary>
		/// Only two exact shapes are recognized: one column with zero rows is a Column layout, and
		/// zero columns with one row is a Row layout. Any other combination, such as 2 by 3 or 1 by
		/// 1, becomes Table.
		/// </summary>
		private static PageReportModel.LegendLayout ConvertGridLayout(GrapeCity.QuaveRen.Chart.GridLayout gridLayout)
		{
			if (gridLayout.Columns == 1 && gridLayout.Rows == 0)
			{
				return PageReportModel.LegendLayout.Column;
			}
			if (gridLayout.Columns == 0 && gridLayout.Rows == 1)
			{
				return PageReportModel.LegendLayout.Row;
			}
			return PageReportModel.LegendLayout.Table;
		}

		/// <summary>
		/// Only a Column layout gives a vertical legend; Row and Table layouts both give
		/// Horizontal.
		/// </summary>
		private static DV.Orientation ConvertDVOrientation(GrapeCity.QuaveRen.Chart.GridLayout gridLayout)
		{
			return ConvertGridLayout(gridLayout) == PageReportModel.LegendLayout.Column ? DV.Orientation.Vertical : DV.Orientation.Horizontal;
		}

		/// <summary>
		/// Writes a backdrop into a style according to its style: Solid sets the background color,
		/// Gradient sets the gradient type and both colors, and Image embeds the picture when an
		/// image list is supplied. Any other backdrop style changes nothing. Both colors are
		/// converted up front even when only one is used.
		/// </summary>
		internal static void ConvertBackdrop(PageReportModel.Style style, GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop, IList<PageReportModel.EmbeddedImage> images = null)
		{
			var c1 = ReportConverter.ConvertColor(backdrop.Color);
			var c2 = ReportConverter.ConvertColor(backdrop.Color2);
			switch (backdrop.Style)
			{
				case GrapeCity.QuaveRen.Chart.Graphics.BackdropStyle.Solid:
					style.BackgroundColor = c1;
					break;
				case GrapeCity.QuaveRen.Chart.Graphics.BackdropStyle.Gradient:
					var gradient = ConvertWithDictionary(
						GradientTypeDictionary,
						backdrop.Gradient,
						"None",
						(from, fallback) => Trace.TraceWarning(GrapeCity.QuaveRen.Imports.Rpx.Strings.UnknownGradientType, from, fallback));
					style.BackgroundGradientType = gradient;

					// The Border gradient reuses the Center type with start and end colors
					// swapped, so a red-to-blue Border backdrop is written as blue-to-red Center.
					bool reverseColors = backdrop.Gradient == GrapeCity.QuaveRen.Chart.Graphics.GradientType.Border;
					style.BackgroundColor = reverseColors ? c2 : c1;
					style.BackgroundGradientEndColor = reverseColors ? c1 : c2;
					break;
				case GrapeCity.QuaveRen.Chart.Graphics.BackdropStyle.Image:
					// Without an image list or a picture, an image backdrop leaves the style
					// unchanged.
					if (images != null && backdrop.Picture != null)
					{
						var image = new PageReportModel.EmbeddedImage
						{
							Name = $"Picture{images.Count}",
							ImageData = Convert.ToBase64String(ControlConverter.StreamFromImage(backdrop.Picture).ToArray()),
							MIMEType = ControlConverter.MimeTypeFromImage(backdrop.Picture)
						};
						style.BackgroundImage.Source = PageReportModel.ImageSource.Embedded;
						style.BackgroundImage.Value = image.Name;
						style.BackgroundImage.MIMEType = image.MIMEType;
						images.Add(image);
					}
					break;
				default:
					break;
			}
		}
	}
}
