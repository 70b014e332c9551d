/*
 * Models a line chart: it holds the line-only settings (marker flag, smoothing, high-low lines,
 * up/down bars), reads and writes them as chart XML elements, and turns series data into a tree of
 * shapes for painting. Paint hands this chart to the shared static PaintChart, which walks each
 * visible series point by point and maps category and value to 0..1 plot-area coordinates with y =
 * 0 at the top. For each series it builds line segments (smoothed, filled or plain), markers, data
 * labels and error bars. After the walk it adds drop lines, high-low lines and up/down bars from
 * per-category arrays that the walk filled in. For smoothed series, the axis range code evaluates
 * Bezier control points so that the axis min and max cover the curve's overshoot.
 */
using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.InteropServices;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// Grouping (standard, stacked or 100% stacked) together with the marker state of a series
	/// decides the ChartType reported by GetChartType. Stacked groupings also turn off trendline
	/// support.
	/// </summary>
	internal sealed class LineChart : LineChartBase
	{
		/// <summary>
		/// Unscaled width that a legend entry symbol is widened to when its series draws a line.
		/// GetLegendSymbolSizeInternal multiplies it by the zoom-and-DPI factor.
		/// </summary>
		private const double LEGEND_ENTRY_SYMBOL_SIZE = 28.0;
		/// <summary>
		/// Null means the chart has no high-low lines. HasHiLowLines is computed from this field
		/// rather than stored on its own.
		/// </summary>
		private ShapeProperties _hiLowLines;
		private bool _showMarker;
		private bool _smooth;
		/// <summary>
		/// When non-null, gap width reads and writes go to this object. PaintChart draws the bars
		/// only when the chart also has more than one series.
		/// </summary>
		private UpDownBars _upDownBars;
		/// <summary>
		/// Markers and smoothing start on and grouping is standard. Initialize later turns
		/// smoothing back off, so a chart set up for a chart type starts with straight lines.
		/// </summary>
		public LineChart()
		{
			_showMarker = _smooth = true;
			_grouping = Grouping.Standard;
		}
		/// <summary>
		/// Smoothing defaults to off. Unlike the parameterless constructor, every setting comes
		/// from the caller.
		/// </summary>
		public LineChart(bool showMarker, Grouping grouping, bool smooth = false)
		{
			_showMarker = showMarker;
			_smooth = smooth;
			_grouping = grouping;
		}
		/// <summary>
		/// Smoothing is cleared before the base initialization runs. Whatever smoothing the
		/// constructor set is dropped, and it can only come back through import, where the smooth
		/// element sets it.
		/// </summary>
		internal override void Initialize(ChartObject chartObject, ChartType chartType)
		{
			_smooth = false;
			base.Initialize(chartObject, chartType);
		}
		/// <summary>
		/// Only the three marker chart types get the base class's initialized layout; every other
		/// type, such as Line or LineStacked100, gets NoMarker. When no type is passed,
		/// GetChartType is called with no series, so noMarker stays false and a Markers type comes
		/// back. A null chartType therefore always takes the base-layout branch.
		/// </summary>
		private protected override MarkerLayout GetInitializedMarkerLayout(ChartObject chartObject, ChartStyle chartStyle, ChartType? chartType, int seriesIndex)
		{
			if (chartType == null)
				chartType = GetChartType(chartObject);
			switch (chartType.Value)
			{
			case ChartType.LineMarkers:
			case ChartType.LineMarkersStacked:
			case ChartType.LineMarkersStacked100:
				return base.GetInitializedMarkerLayout(chartObject, chartStyle, chartType, seriesIndex);
			default:
				return MarkerLayout.NoMarker;
			}
		}
		internal override ShapeProperties HiLowLines
		{
			get { return _hiLowLines; }
			set { _hiLowLines = value; }
		}
		/// <summary>
		/// Setting true creates a blank ShapeProperties only when none exists, so existing high-low
		/// formatting survives. Setting false discards it, and setting the value it already has
		/// does nothing.
		/// </summary>
		internal override bool HasHiLowLines
		{
			get { return _hiLowLines != null; }
			set
			{
				if (value == HasHiLowLines)
					return;
				_hiLowLines = value ? new ShapeProperties(false) : null;
			}
		}
		/// <summary>
		/// Fixed rank that this chart type reports as its ComboOrder.
		/// </summary>
		internal override int ComboOrder
		{
			get { return 3; }
		}
		internal override UpDownBars UpDownBars
		{
			get { return _upDownBars; }
			set { _upDownBars = value; }
		}
		internal override bool IsSupportedUpDownBar()
		{
			return true;
		}
		/// <summary>
		/// The gap width is stored only on the up/down bars. Without them the result is -1 whatever
		/// defaultValue is passed.
		/// </summary>
		internal override int GetGapWidth(ChartObject chartObject, int defaultValue = -1)
		{
			if (_upDownBars != null)
				return _upDownBars.GetGapWidth();
			return -1;
		}
		/// <summary>
		/// With no up/down bars the value is discarded, and a later GetGapWidth still returns -1.
		/// </summary>
		internal override void SetGapWidth(ChartObject chartObject, int value)
		{
			if (_upDownBars != null)
				_upDownBars.SetGapWidth(value);
		}
		internal bool ShowMarker
		{
			get { return _showMarker; }
			set { _showMarker = value; }
		}
		/// <summary>
		/// The symbol is widened only when the series actually draws a line. That is true when the
		/// series has its own line setting, or when its series-level painting properties (data
		/// point index -1) carry one. A marker-only series, or a null series, keeps the incoming
		/// size unchanged.
		/// </summary>
		internal override Size GetLegendSymbolSize(ChartPaintingContext context, IDrawingContext drawingContext, Series series, Size symbolSize, bool includeTrendline)
		{
			if (series != null)
			{
				if (series.HasLineSetting(context.ChartObject))
				{
					return GetLegendSymbolSizeInternal(drawingContext, symbolSize);
				}
				var lineSeries = series as ILineSeries;
				if (lineSeries != null)
				{
					var spPr = lineSeries.GetPaintingDataPointSpPr(context, this, -1);
					if (spPr != null && spPr.HasLineSetting())
						return GetLegendSymbolSizeInternal(drawingContext, symbolSize);
				}
			}
			return symbolSize;
		}
		/// <summary>
		/// Only the width changes. For example, with a zoom-and-DPI factor of 1.5 the width becomes
		/// 1.5 * 28 = 42 and the height stays as passed.
		/// </summary>
		internal static Size GetLegendSymbolSizeInternal(IDrawingContext drawingContext, Size symbolSize)
		{
			// at least expand horizontal size to make sure the line symbol is visible
			return new Size(Utils.ZoomScaleIncludeDpi(drawingContext) * LEGEND_ENTRY_SYMBOL_SIZE, symbolSize.Height);
		}
		/// <summary>
		/// Delegates to the shared legend painter with this chart's series, data point index and
		/// shape properties.
		/// </summary>
		internal override ChartElementShape PaintLegendSymbol(ChartPaintingContext context, IDrawingContext drawingContext, Series series, int dataPointIndex, ShapeProperties spPr, Rectangle legendEntryRect)
		{
			return Legend.PaintLegendSymbol(context, drawingContext, series, dataPointIndex, spPr, legendEntryRect, true);
		}
		/// <summary>
		/// The chart's own smoothing flag is passed, along with true for both painting and showing
		/// markers. Error bars come back separately and are placed at the front of the child list
		/// of the returned shape.
		/// </summary>
		internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext)
		{
			var chartShape = PaintChart(context, drawingContext, this, ValueAxisId, CategoryAxisId, _smooth, true, true, this.Grouping, out var lstErrorBars);
			AddErrorBarsAtBegin(chartShape, lstErrorBars);
			return chartShape;
		}
		/// <summary>
		/// A chart style whose marker symbol is not None switches markers on after the base styling
		/// is applied. This method never switches them off.
		/// </summary>
		internal override void ApplyChartStyle(ChartObject chartObject, int startFlattenSeriesIndex, int totalSeriesCount)
		{
			base.ApplyChartStyle(chartObject, startFlattenSeriesIndex, totalSeriesCount);
			if (chartObject.Style.MarkerLayout._symbol != MarkerStyle.None)
				_showMarker = true;
		}
		/// <summary>
		/// Because each bar is inserted at index 0 going from last to first, the bars keep their
		/// original order at the start of the list. For bars A and B: B is inserted first to give
		/// [B, ...], then A gives [A, B, ...].
		/// </summary>
		internal static void AddErrorBarsAtBegin(ChartElementShape chartShape, DynamicArray<ChartElementShape> errorBars)
		{
			// Use AddChild to add error bar at 0 position of chartShape, make the z position of error bar is on back
			if (errorBars._size > 0)
			{
				for (var i = errorBars._size - 1; i >= 0; i--)
					chartShape.AddChild(errorBars._innerArray[i], 0);
			}
		}
		/// <summary>
		/// x and y are 0..1 plot-area coordinates. The marker's pixel size is turned into a
		/// fraction of the plot area for marker.Paint, and the returned shape's actual bounds are
		/// then centered on (x, y).
		/// </summary>
		internal static ChartElementShape PaintMarker(ChartPaintingContext context, IDrawingContext drawingContext, Marker marker, int chartIndex, int seriesIndex, int dataPointIndex, double x, double y, bool showMarker = true)
		{
			var chartObject = context.ChartObject;
			var markerSpecialScale = Utils.ZoomScaleIncludeDpi(drawingContext);
			// GetMarkerSize rounds the scaled size to the nearest half unit, and dividing by 2
			// gives the half-size. For example, size 7 at scale 1 gives 7, so the half-size is
			// 3.5; on a 350-wide plot area xRatio is 0.01, and the requested width is 0.02.
			double markerSize = GetMarkerSize(marker.GetPaintingMarkerSize(chartObject, chartObject.PlotArea.GetChart(chartIndex)), markerSpecialScale) / 2;
			var xRatio = markerSize / context.PlotAreaRect.Width;
			var yRatio = markerSize / context.PlotAreaRect.Height;
			var markerShape = marker.Paint(context, chartIndex, seriesIndex, dataPointIndex, new Size(xRatio * 2, yRatio * 2), showMarker, markerSpecialScale);
			// xRatio and yRatio are reused as half of the bounds marker.Paint actually produced,
			// which may differ from the size requested. The bounds then run from x minus half to x
			// plus half, and likewise in y, so the marker sits centered on the data point.
			xRatio = markerShape.BoundsCore.Width / 2;
			yRatio = markerShape.BoundsCore.Height / 2;
			markerShape.BoundsCore = new Rectangle(x - xRatio, y - yRatio, x + xRatio, y + yRatio);
			return markerShape;
		}
		/// <summary>
		/// Shared line painter for any chart whose series implement ILineSeries. It returns a shape
		/// with unit-square bounds holding, in order: series shapes (segments, fills, markers),
		/// drop lines or high-low lines, data label layers, trendlines, trendline indicators, then
		/// up and down bar groups. Error bars go out through lstErrorBars. The result is null when
		/// no series is visible or the value axis span is infinite or NaN.
		/// </summary>
		internal static ChartElementShape PaintChart<T>(ChartPaintingContext context, IDrawingContext drawingContext, Chart<T> chart, int valueAxisId, int categoryAxisId, bool smooth, bool paintMarker, bool showMarker, Grouping grouping, out DynamicArray<ChartElementShape> lstErrorBars, bool clipMarkerToBounds = false) where T:Series, ILineSeries
		{
			lstErrorBars = new DynamicArray<ChartElementShape>(0);
			// lstErrorBars is always assigned before this early return, so callers can use it even
			// when the result is null.
			if (chart.VisibleCount == 0)
				return null;
			var seriesCount = chart.Count;

			ChartElementShape chartShape = new ChartElementShape(ChartElement.Chart);
			// Every child geometry below is expressed in the 0..1 square and mapped onto the plot
			// area later.
			chartShape.BoundsCore = new Rectangle(0, 0, 1, 1);

			var valueAxisLayout = context.GetAxisLayout(valueAxisId);

			// Without a usable value axis layout, an empty chart shape is returned with selection
			// turned off instead of null.
			if (valueAxisLayout == null || !valueAxisLayout.IsValid())
			{
				chartShape.ShowSelection = false;
				return chartShape;
			}

			ChartElementShape trendlines = null;
			ChartElementShape trendlineIndicators = null;

			var worksheet = context.Worksheet;
			var workbook = worksheet._workbook;
			var theme = workbook.Theme;
			var chartObject = context.ChartObject;
			var colorStyle = chartObject.ColorStyle;
			ChartStyle chartStyle = chartObject.Style;
			var displayBlanksAs = chart.GetDisplayBlankAs(chartObject);
			var is3D = chart.Is3D;
			var fillableSeries = chart.FillableSeries;
			// Blanks break the line only when the chart shows them as not plotted. For 3D charts
			// with fillable series the flag is forced off, and their blanks are drawn as zero
			// further down.
			bool ignoreBlankVal;
			if (is3D && fillableSeries)
				ignoreBlankVal = false;
			else
				// Not Supported for 3-D chart Or non-fillable series
				ignoreBlankVal = displayBlanksAs == DisplayBlanksAs.NotPlotted;

			var categoryAxisLayout = context.GetAxisLayout(categoryAxisId);
			var axisDataSource = chart.GetAxisDataSource(chartObject, categoryAxisLayout);

			var categoryAxis = categoryAxisLayout.Axis;

			// categoryAxisValue is the relative position of the category axis across the value
			// direction. It serves as the baseline for fills and for markers that fall off the
			// axis.
			BarChartBase.GetCategoryAxisPaintSettings(context, categoryAxisLayout, out var isBetweenCategories, out int _, out var categoryCount, out var categoryAxisValue);
			var minCategoryValue = categoryAxisLayout.Min;
			var maxCategoryValue = categoryAxisLayout.Max;
			var zoomScale = drawingContext.ZoomScale;
			// min and max are the category axis bounds on the axis scale. The non-date x position
			// is measured from them.
			var min = categoryAxis.GetScaleValue(minCategoryValue);
			var max = categoryAxis.GetScaleValue(maxCategoryValue);

			var reverseOrder = valueAxisLayout.ReverseOrder;
			var reverseCategoryAxisOrder = categoryAxisLayout.ReverseOrder;

			var dateAxis = categoryAxisLayout.IsDateAxis;
			var stacked100 = grouping == Grouping.Stacked100;
			var stacked = grouping == Grouping.Stacked || stacked100;
			// X stacking, where each series fills down to the previous one, only applies to
			// stacked grouping with more than one series.
			var overLap = seriesCount == 1 ? false : stacked;

			var valueAxis = valueAxisLayout.Axis;
			var baseMin = valueAxisLayout.Min;
			var baseMax = valueAxisLayout.Max;
			var baseMinValue = valueAxis.GetScaleValue(baseMin);
			var baseMaxValue = valueAxis.GetScaleValue(baseMax);
			int lastMaxDateCategoryIndex = -1;
			int startDateCategoryIndex = -1;
			// On a date axis, points are placed by date index, so the indexes of the axis min and
			// max dates are the reference for the forward and the reversed order.
			if (dateAxis)
			{
				lastMaxDateCategoryIndex = categoryAxisLayout.GetDateAxisIndex(workbook, maxCategoryValue, chart.TruncateCategoryDateAxisIndex);
				startDateCategoryIndex = categoryAxisLayout.GetDateAxisIndex(workbook, minCategoryValue, chart.TruncateCategoryDateAxisIndex);
			}
			var valueAxisDelta = baseMaxValue - baseMinValue;

			// An infinite or NaN value span would make every relative y position meaningless, so
			// nothing is painted.
			if (CoreRT.IsInfinityOrNaN(valueAxisDelta))
				return null;
			double[] stackedYStack = null, stackedYStack100 = null, stackedXStack = null;
			double[] xfix = null;

			// Value at which the category axis crosses the value axis. In 3D it becomes the low
			// end of each category's drop line.
			double crossValue = categoryAxis.GetCrossValue(context, baseMinValue, baseMaxValue, valueAxis);
			var isLogarithmic = valueAxis.ScaleType == ScaleType.Logarithmic;
			// Per-category arrays (stack baseline, up/down values, highs and lows) get one slot
			// more than the category count.
			var stackDataCount = (int)categoryCount + 1;
			double pointDelta;	//polygon width
			// Width of one category slot. Example with 4 categories: between tick marks gives 0.25
			// with no half offset, so the first point is at 0. On tick marks it gives 1/5 = 0.2,
			// with points offset by 0.1. Zero categories between tick marks gives 1.0, which
			// avoids dividing by zero.
			if (isBetweenCategories)
				pointDelta = categoryCount == 0 ? 1.0 : 1.0 / categoryCount;
			else
				pointDelta = 1.0 / (categoryCount + 1);
			var pointDeltaHalf = isBetweenCategories ? 0 : pointDelta / 2;

			// As stacked tables, there is only one category layer.
			double[][] stackedYs;
			// stackedXStack holds the previous series' relative y per point and starts at the
			// bottom baseline: 1.0, or 0.0 on a reversed value axis. stackedYs holds each series'
			// cumulative values from the shared stacking helper.
			if (stacked)
			{
				if (overLap)
				{
					stackedXStack = new double[stackDataCount];
					ArrayHelper.Fill(stackedXStack, reverseOrder ? 0.0 : 1.0, 0, stackDataCount);
				}
				BarChartBase.GetValueStackData(chart, out stackedYs, out stackedYStack100, out stackedYStack);
			}
			else
			{
				stackedYs = null;
			}

			var upDownBars = chart.UpDownBars;
			// preYs takes the first visible series' values and topYs the last visible series'
			// values, per category. NaN marks categories where one of them had no point, and those
			// bars are skipped.
			var paintUpDownBars = seriesCount > 1 && upDownBars != null;
			double[] preYs = null;
			double[] topYs = null;
			if (paintUpDownBars)
			{
				preYs = new double[stackDataCount];
				ArrayHelper.Fill(preYs, double.NaN, 0, stackDataCount);
				topYs = new double[stackDataCount];
				ArrayHelper.Fill(topYs, double.NaN, 0, stackDataCount);
			}
			else
			{
				topYs = preYs = null;
			}

			var hiLowLines = chart.HiLowLines;
			var dropLines = chart.DropLines;
			bool containsHiLow = hiLowLines != null;
			bool containsDropLines = dropLines != null;
			// The stored high-low formatting is resolved through the chart style and theme. The
			// lines are dropped when the resolved style has no pen or an empty brush.
			if (containsHiLow)
			{
				hiLowLines = chartStyle.GetShapeStyle(ChartElement.HiLoLine, theme, hiLowLines);
				if (hiLowLines != null && (hiLowLines._lineProperties == null || hiLowLines._lineProperties.Brush == Brush.Empty))
					containsHiLow = false;
				else
					hiLowLines = hiLowLines.ApplyChartStyleColor(chartObject.ColorStyle);
			}
			if (containsDropLines)
			{
				dropLines = chartStyle.GetShapeStyle(ChartElement.DropLine, theme, dropLines);
				if (dropLines != null && (dropLines._lineProperties == null || dropLines._lineProperties.Brush == Brush.Empty))
					containsDropLines = false;
				else
				{
					dropLines = dropLines.ApplyChartStyleColor(chartObject.ColorStyle);
					// Drop lines are also adjusted for the zoom level before being drawn; high-low
					// lines are not.
					dropLines = ShapeProperties.GetLineAdjustedSpPr(dropLines, zoomScale);
				}
			}
			double[] highValues = null, lowValues = null, bottomYs = null;
			// highValues and lowValues gather, per category, the largest and smallest plotted
			// value across all series. They feed both the high-low lines and the 2D drop lines.
			if (containsHiLow || containsDropLines)
			{
				highValues = new double[stackDataCount];
				ArrayHelper.Fill(highValues, double.NaN, 0, stackDataCount);
				lowValues = new double[stackDataCount];
				ArrayHelper.Fill(lowValues, double.NaN, 0, stackDataCount);
			}
			else
			{
				highValues = lowValues = bottomYs = null;
			}

			List<DataLabelLayerShape> listDataLabelLayerShape = null;
			int cLeaderLineIndex = 0;

			var chartIndex = context.ChartObject.PlotArea.GetChartIndex(chart);

			int firstSeriesIndex = -1;
			int lastVisibleSeriesIndex = -1;
			if (paintUpDownBars)
				lastVisibleSeriesIndex = chart.GetLastVisibleGenericSeriesIndex();
			var varyByCategories = chart.VaryByCategories(chartObject);
			// Per-series pass; hidden series are skipped after their per-series buffers are reset.
			for (var seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
			{
				// bottomYs is reset for each series because, in 3D, each series gets its own drop
				// lines from its values down to the cross value.
				if (containsHiLow || containsDropLines)
				{
					bottomYs = new double[stackDataCount];
					ArrayHelper.Fill(bottomYs, double.NaN, 0, stackDataCount);
				}
				else
				{
					bottomYs = null;
				}

				var series = chart.GetGenericSeries(seriesIndex);
				// The cast relies on the generic constraint that T implements ILineSeries.
				var lineSeries = (ILineSeries)series;
				if (!series.Visible)
					continue;

				if (firstSeriesIndex == -1)
					firstSeriesIndex = seriesIndex;

				var cValueSource = series.GetValueSource(false);
				NumberData valueData = cValueSource?.Data;
				// A series with no value data paints nothing of its own, but 3D drop lines below
				// still run for it.
				if (valueData != null && valueData.Count > 0)
				{
					var cValueCount = valueData.Count;
					int[] dateIndexes = null, sortedDataPointIndexes = null;

					ChartElementShape markerLayerShape;
					if (!paintMarker)
					{
						markerLayerShape = null;
					}
					else
					{
						// Markers for this series collect in one layer. That layer may be clipped
						// to its bounds when the caller asks for it.
						markerLayerShape = new ChartElementShape(ChartElement.Marker);
						markerLayerShape.ClipToBounds = clipMarkerToBounds;
					}
					var seriesAxisDataSource = series.GetCategoryAxisSource(chart, false, false, true);
					var serieslineProperties = series.ShapeProperties;
					// containsElementStyle decides whether real line segment shapes are built.
					// Without it the series gets only an empty shape hosting its markers. Fillable
					// or 3D charts, a visible series line, or a chart-level data point line style
					// each turn it on.
					bool containsElementStyle = fillableSeries || chart.Is3D || serieslineProperties != null && serieslineProperties._lineProperties != null && serieslineProperties._lineProperties.Brush != Brush.Empty;
					if (!containsElementStyle)
						containsElementStyle = chart.GetSupportedChartElementStyles(ChartElement.DataPointLine).Item2;

					var cErrorBars = series.ErrorBarsList;
					bool hasErrorBars = cErrorBars._size != 0;
					double cValue = 0, cValue2 = 0;
					int cCountValue = 0;
					double c_X_Value = 0, c_X_Value2 = 0;
					double[] cVectorValue, cVectorX, cVectorCategory, cVectorY;
					// For error bars, per-point relative x and y, category values, running sums
					// and sums of squares are recorded. Points never plotted keep NaN, so the
					// error bar loops skip them.
					if (hasErrorBars)
					{
						cVectorValue = stacked ? new double[cValueCount] : null;
						cVectorX = new double[cValueCount];
						cVectorCategory = new double[cValueCount];
						cVectorY = new double[cValueCount];
						for (var i = 0; i < cValueCount; i++)
							cVectorX[i] = cVectorY[i] = double.NaN;
					}
					else
					{
						cVectorValue = cVectorX = cVectorCategory = cVectorY = null;
					}

					// Series labels override chart labels. A label set that is not displayable is
					// treated as no labels, and no label layer is created for the series.
					var dataLabels = series.DataLabels ?? chart.DataLabels;
					if (dataLabels != null && !dataLabels.Displayable)
						dataLabels = null;
					DataLabelLayerShape dataLabelLayerShape;
					if (dataLabels != null)
					{
						dataLabelLayerShape = new DataLabelLayerShape(chartIndex, seriesIndex);
						if (listDataLabelLayerShape == null)
							listDataLabelLayerShape = new List<DataLabelLayerShape>();
						listDataLabelLayerShape.Add(dataLabelLayerShape);
					}
					else
					{
						dataLabelLayerShape = null;
					}
					// For 100% stacked charts, this holds each point's normalized cumulative
					// value, used later as the y for error bars.
					var cVectorYCorrect = stacked100 ? new double[cValueCount] : null;
					var cumulativePadding = chart.GetDataLabelCumulativePadding(seriesIndex);

					// prevX and prevY hold the relative positions of earlier plotted points in the
					// current unbroken run. Clearing them makes the next point start a new run
					// instead of joining across a gap.
					DynamicArray<double> prevX = new DynamicArray<double>(1);
					DynamicArray<double> prevY = new DynamicArray<double>(1);
					// Smoothing is ignored in 3D. Otherwise either the chart flag or the series
					// flag turns it on. The series-wide builder later supplies the control points.
					bool smoothLine = !is3D && (smooth || series.Smooth);
					var freeFormBuilder = smoothLine ? FreeFormBuilder.Create(worksheet, Rectangle.UnitSquare, new Size(1.0, 1.0)) : null;
					FreeFormNode[] remainingFreeFormNodes = null;
					// For fillable series, this array collects baseline nodes, one per line node,
					// used to close each segment into a filled polygon.
					if (fillableSeries)
					{
						remainingFreeFormNodes = new FreeFormNode[0];
					}

					ShapeProperties dataPointSpPr = null;
					DynamicArray<DataPointSegement> dataPointSegments = new DynamicArray<DataPointSegement>(0);
					DataPointSegement curDataPointSegement = null;
					if (fillableSeries)
					{
						dataPointSpPr = chart.GetDataPointSpPr(context, series, null, -1, 1, -1, true);
					}

					var catValueFn = series.CatValueFn;
					// When the axis gives sorted date data and the series has no category function
					// of its own, a function is supplied. It maps a point index through the sorted
					// order to its date index, with int.MaxValue becoming NaN. The value count is
					// capped so it never passes the sorted index array.
					if (ChartHelper.TryGetSortedDateData(categoryAxisLayout, axisDataSource, workbook, cValueCount, out dateIndexes, out sortedDataPointIndexes, chart.TruncateCategoryDateAxisIndex) && catValueFn == null)
					{
						catValueFn = index =>
						{
							var sortedDateIndex = dateIndexes[sortedDataPointIndexes[index]];
							return sortedDateIndex != int.MaxValue ? sortedDateIndex : double.NaN;
						};
						cValueCount = System.Math.Min(cValueCount, sortedDataPointIndexes.Length);
					}

					// xfix holds the baseline y per point, which is the lower edge of fill
					// polygons and of fillable label rectangles.
					xfix = new double[cValueCount];

					// In 3D, when the category axis sits at an edge, the baseline comes from the
					// Crosses setting instead. For example, AutoZero with value range 10..50 gives
					// a span of 40 and a cross position of 1 + 10/40 = 1.25, which becomes -0.25
					// on a reversed value axis.
					if (is3D && (categoryAxisValue == 0 || categoryAxisValue == 1))
					{
						#region Get Category Cross value - begin
						var crossPos = categoryAxisValue;
						var crossPosChanged = true;
						switch (categoryAxis.Crosses)
						{
						case Crosses.AutoZero:
							if (baseMinValue > 0)
								crossPos = 1 + baseMinValue / valueAxisDelta;
							else if (baseMaxValue < 0)
								crossPos = baseMaxValue / valueAxisDelta;
							else
								crossPosChanged = false;
							break;
						case Crosses.Maximum:
							crossPos = -baseMaxValue / valueAxisDelta;
							break;
						case Crosses.Minimum:
							crossPos = 1 + baseMinValue / valueAxisDelta;
							break;
						default:
							crossPosChanged = false;
							break;
						}
						if (crossPosChanged && reverseOrder)
							crossPos = 1 - crossPos;

						ArrayHelper.Fill(xfix, crossPos, 0, cValueCount);
						#endregion - end
					}
					else
						ArrayHelper.Fill(xfix, categoryAxisValue, 0, cValueCount);

					bool isSeriesCurveClosed = false;
					int firstSmoothPathIndex = 0;
					int remainingNodeCapacity = Int32.MaxValue;
					// A series with more values than the stack array has slots grows the array.
					// The new slots get the same bottom baseline the first fill used.
					if (overLap)
					{
						if (cValueCount > stackedXStack.Length)
						{
							var oldLength = stackedXStack.Length;
							Array.Resize(ref stackedXStack, cValueCount);
							ArrayHelper.Fill(stackedXStack, reverseOrder ? 0.0 : 1.0, oldLength, cValueCount - oldLength);
						}
					}

					// Get the clip rect to clip the painting line.
					var seriesLimitBounds = GetSeriesLimitBounds(context, chart, series);
					// Per-point pass: it maps the point to relative x and y, records stacking,
					// up/down and high-low data, then adds a marker, a line node or segment, and a
					// label.
					for (var valuePointIndex = 0; valuePointIndex != cValueCount; valuePointIndex++)
					{
						// On a date axis, points are visited in sorted date order.
						// categoryDataPointIndex is the index into the series' own values.
						var categoryDataPointIndex = dateAxis ? sortedDataPointIndexes[valuePointIndex] : valuePointIndex;
						var dateIndex = dateAxis ? dateIndexes[categoryDataPointIndex] : categoryAxisLayout.GetCategoryAxisIndex(workbook, axisDataSource, valuePointIndex, chart.TruncateCategoryDateAxisIndex);
						// For series after the first in an overlapping stack, this point's
						// baseline is the previous series' line.
						if (seriesIndex != 0 && overLap)
							xfix[valuePointIndex] = stackedXStack[valuePointIndex];

						// A point whose date falls before the truncated axis is skipped and breaks
						// the line. A new smooth path starts so the curve does not bridge the gap.
						if (dateIndex < 0 && chart.TruncateCategoryDateAxisIndex)
						{
							if (curDataPointSegement != null)
								curDataPointSegement = null;
							isSeriesCurveClosed = true;
							if (smoothLine)
							{
								freeFormBuilder.AddPath(true, fillableSeries);
								firstSmoothPathIndex = freeFormBuilder.PathCount - 1;
							}
							continue;
						}

						// Points that share a date index with their neighbours are dropped. The
						// first point is dropped if it matches the next, the last if it matches
						// the previous, and a middle point only if it matches both. For date
						// indexes 3,3,3,4, points 0 and 1 are dropped and points 2 and 3 are kept.
						if (dateAxis && chart.IgnoreDuplicateIndex)
						{
							if ((valuePointIndex == 0 && dateIndex == dateIndexes[sortedDataPointIndexes[valuePointIndex + 1]]) ||
								(valuePointIndex == cValueCount - 1 && dateIndex == dateIndexes[sortedDataPointIndexes[valuePointIndex - 1]]) ||
								(valuePointIndex > 0 && valuePointIndex < cValueCount - 1 && dateIndex == dateIndexes[sortedDataPointIndexes[valuePointIndex + 1]] && dateIndex == dateIndexes[sortedDataPointIndexes[valuePointIndex - 1]]))
							{
								continue;
							}
						}

						// Tracks the smallest date index seen so far, which replaces an invalid
						// date below.
						remainingNodeCapacity = System.Math.Min(dateIndex, remainingNodeCapacity);

						// An invalid date category is moved to the smallest index seen and breaks
						// the run, both for plain segments and for the smooth path.
						if (dateAxis && ChartHelper.IsInvalidDateTimeCategory(dateIndex))
						{
							dateIndex = remainingNodeCapacity;
							prevX._size = 0;
							prevY._size = 0;
							if (curDataPointSegement != null)
								curDataPointSegement = null;
							if (smoothLine)
							{
								freeFormBuilder.AddPath(true, fillableSeries);
								firstSmoothPathIndex = freeFormBuilder.PathCount - 1;
							}
						}

						var valWrapper = valueData.GetValue(categoryDataPointIndex);
						// A #N/A value is skipped for non-stacked charts unless the chart shows it
						// as empty. Otherwise the series' empty value stands in, so stacks stay
						// aligned.
						if (valWrapper.IsNotAvailable())
						{
							// Ignore the na point when painting non-stacked form
							if (!stacked && !chart.IsDisplayNaAsEmpty(chartObject))
								continue;

							var emptyValue = series.GetValueSource(false).EmptyValue;
							valWrapper = emptyValue;
						}
						var value = valWrapper._value;
						// A NaN or infinite value ends the current run when blanks are not
						// plotted. In 3D fillable charts the point is then drawn as zero;
						// otherwise it is skipped.
						if (ShouldStopProcess(value, ignoreBlankVal, smoothLine, worksheet, ref prevX, ref prevY, lineSeries, categoryAxisValue))
						{
							if (ignoreBlankVal)
							{
								if (curDataPointSegement != null)
									curDataPointSegement = null;
								isSeriesCurveClosed = true;

								if (smoothLine)
								{
									freeFormBuilder.AddPath(true, fillableSeries);
									firstSmoothPathIndex = freeFormBuilder.PathCount - 1;
								}
							}
							if (!is3D || !fillableSeries)
								continue;
							// 3D fillableSeries Empty point as 0
							value = 0;
						}
						double oldValue = value;
						// In stacked charts the plotted value is the cumulative stack value, while
						// oldValue keeps the point's own value for error bars. For 100% stacking
						// both are divided by the category sum. For example, with a sum of 8, an
						// own value of 6 and a cumulative value of 8, oldValue becomes 0.75 and
						// the plotted value 1.0. A zero sum yields 0 instead of dividing.
						if (stacked)
						{
							var yStackValue = stackedYs[seriesIndex][categoryDataPointIndex];
							if (stacked100)
							{
								var sum = stackedYStack[categoryDataPointIndex] - stackedYStack100[categoryDataPointIndex];
								if (sum == 0)
								{
									value = yStackValue = 0;
								}
								else
								{
									value /= sum;
									yStackValue /= sum;
								}
								oldValue = value;
							}
							value = yStackValue;
						}

						// When the chart supplies no category value, a NaN result falls back to
						// the date index + 1, and any other result to the date index offset by the
						// axis minimum.
						if (!chart.TryGetCategoryAxisValue(context, seriesIndex, dateIndex, categoryAxis, out var xVal))
							xVal = double.IsNaN(xVal) ? dateIndex + 1 : dateIndex + minCategoryValue;

						var xScale = categoryAxis.GetScaleValue(xVal);

						// A category that cannot be placed on the axis scale is treated like a
						// blank value.
						if (ShouldStopProcess(xScale, ignoreBlankVal, smoothLine, worksheet, ref prevX, ref prevY, lineSeries, categoryAxisValue))
						{
							if (ignoreBlankVal)
							{
								if (curDataPointSegement != null)
									curDataPointSegement = null;
								isSeriesCurveClosed = true;
								if (smoothLine)
								{
									freeFormBuilder.AddPath(true, fillableSeries);
									firstSmoothPathIndex = freeFormBuilder.PathCount - 1;
								}
							}
							continue;
						}

						// category axis doesn't treat min of a date axis as category 0
						double xPosition;
						// Example, non-date: axis min 1, max 4, xScale 3, slot 0.2 with half
						// offset 0.1 gives (3 - 1) * 0.2 + 0.1 = 0.5. In reversed category order
						// it gives (4 - 3) * 0.2 + 0.1 = 0.3.
						if (dateAxis)
							xPosition = (reverseCategoryAxisOrder ? lastMaxDateCategoryIndex - dateIndex : dateIndex - startDateCategoryIndex) * pointDelta + pointDeltaHalf;
						else
							xPosition = (reverseCategoryAxisOrder ? max - xScale : xScale - min) * pointDelta + pointDeltaHalf;

						// Up/down bar values are keyed by date index, so bars pair the first and
						// last series at the same category.
						if (paintUpDownBars)
						{
							if (seriesIndex == firstSeriesIndex)
							{
								preYs[dateIndex] = value;
							}
							if (seriesIndex == lastVisibleSeriesIndex)
								topYs[dateIndex] = value;
						}
						// Values outside a logarithmic axis' positive range never become highs or
						// lows. In 3D, the per-series bottomYs take the value and the low is
						// pinned to the cross value.
						if (containsHiLow | containsDropLines)
						{
							var hvalue = highValues[dateIndex];
							if (hvalue < value || double.IsNaN(hvalue))
							{
								if (!isLogarithmic || value > 0)
									highValues[dateIndex] = value;
							}
							if (!is3D)
							{
								var lvalue = lowValues[dateIndex];
								if (lvalue > value || double.IsNaN(lvalue))
								{
									if (!isLogarithmic || value > 0)
										lowValues[dateIndex] = value;
								}
							}
							else
							{
								bottomYs[dateIndex] = value;
								lowValues[dateIndex] = crossValue;
							}
						}

						#region Value Axis - begin

						var yValue = value;
						// The value is mapped onto the axis scale; 3D passes the axis minimum as
						// the fallback. A value that maps to NaN or infinity is handled like a
						// blank. Otherwise it becomes a relative y with the top at 0. For example,
						// range 0..100 and a value of 25 give (100 - 25)/100 = 0.75, or 0.25 on a
						// reversed axis.
						if (valueAxis.GetScaleValue(ref yValue, is3D ? baseMinValue : double.NaN) && ShouldStopProcess(yValue, ignoreBlankVal, smoothLine, worksheet, ref prevX, ref prevY, lineSeries, categoryAxisValue))
						{
							if (ignoreBlankVal)
							{
								if (curDataPointSegement != null)
									curDataPointSegement = null;
								isSeriesCurveClosed = true;
								if (smoothLine)
								{
									freeFormBuilder.AddPath(true, fillableSeries);
									firstSmoothPathIndex = freeFormBuilder.PathCount - 1;
								}
							}
							continue;
						}
						else
							yValue = (reverseOrder ? yValue - baseMinValue : baseMaxValue - yValue) / valueAxisDelta;
						#endregion - end

						// These running sums, sums of squares and counts are handed to each error
						// bar's CreateShape for statistics such as standard deviation.
						if (hasErrorBars)
						{
							if (stacked)
							{
								cVectorValue[categoryDataPointIndex] = oldValue;
							}
							cCountValue++;

							cValue += value;
							cValue2 += value * value;
							cVectorX[categoryDataPointIndex] = xPosition;
							cVectorCategory[categoryDataPointIndex] = xVal;
							c_X_Value += xVal;
							c_X_Value2 += xVal * xVal;
							cVectorY[categoryDataPointIndex] = yValue;
							if (stacked100)
							{
								cVectorYCorrect[categoryDataPointIndex] = value;
							}
						}
						// This series' relative y becomes the baseline for the same point of the
						// next stacked series.
						if (overLap)
						{
							stackedXStack[valuePointIndex] = yValue;
						}

						// Maps the position in the value data back to the source data point index.
						// Custom data points and data labels are looked up by that index.
						var eventIndex = valueData.GetSourceDataPointIndex(valuePointIndex);

						// Paint maker Points
						Marker marker = null;
						if (paintMarker)
						{
							marker = lineSeries.GetPaintingMarker(context, drawingContext, chart, valuePointIndex);
							// A marker is painted only when the point lies inside the 0..1 plot
							// square. Otherwise marker becomes null, so labels are not inflated
							// for it. For a bubble series with a negative size, the point's error
							// bar positions are also cleared.
							if (marker != null && xPosition >= 0 && xPosition <= 1 && yValue >= 0 && yValue <= 1)
							{
								var markerShape = PaintMarker(context, drawingContext, marker, chartIndex, seriesIndex, categoryDataPointIndex, xPosition, yValue, !showMarker);

								markerLayerShape.AddChild(markerShape);
							}
							else
							{
								if (hasErrorBars)
								{
									if (series is BubbleSeries bubbleSeries)
									{
										var size = bubbleSeries.GetBubbleSizeValue(categoryDataPointIndex);
										if (size < 0)
										{
											cVectorX[categoryDataPointIndex] = cVectorY[categoryDataPointIndex] = double.NaN;
										}
									}
								}
								marker = null;
							}
						}
						#region Create polyline shape - begin
						// Every plotted point is also appended to the series-wide smooth builder.
						// The first node of each path is flagged as a beginning, and later the
						// control points are evaluated across the whole path.
						if (smoothLine)
						{
							if (freeFormBuilder.PathCount == 0)
								freeFormBuilder.AddPath(true, false);

							var freeFormNode = new FreeFormNode(smoothLine ? EditingType.Smooth : EditingType.Corner, smoothLine ? SegmentType.Curve : SegmentType.Line, new Point(xPosition, yValue));

							var pathIndex = freeFormBuilder.PathCount - 1;
							if (freeFormBuilder.GetPath(pathIndex).FreeFormNodes._size == 0)
							{
								freeFormNode._isbeginningOfPath = true;
								freeFormNode._isbeginningOfSegment = true;
							}
							freeFormBuilder.AddNode(freeFormNode);
						}
						// When the last point and the curent point not ignore, use their connecting line as the current segment of the serie.
						// When the last point and curent point are ignore blank points, the curent point treats as the start of the next segment.
						if (prevX._size == 0 | isSeriesCurveClosed)
						{
							// After a break, the point only seeds a new run, and no segment is
							// drawn to it.
							if (isSeriesCurveClosed)
								isSeriesCurveClosed = false;
							prevX.Add(xPosition);
							prevY.Add(yValue);
						}
						else
						{
							// Non-fillable series take per-point line properties, adjusted for
							// zoom. Fillable series keep the series-level properties fetched
							// before the loop.
							if (!fillableSeries)
							{
								dataPointSpPr = lineSeries.GetPaintingDataPointSpPr(context, chart, valuePointIndex);
								dataPointSpPr = ShapeProperties.GetLineAdjustedSpPr(dataPointSpPr, zoomScale);
							}

							//use polyline to paint segment and LineDataPointShape to preserve data about every point.
							DataPoint dataPoint = series.GetDataPoint(eventIndex);
							double prevX0 = xPosition;
							double prevY0 = yValue;
							// A customized data point, or per-category colouring, gets its own
							// segment from the previous point to this one. The segment is closed
							// at once, so the next point starts a fresh one. Uncustomized points
							// instead extend a running segment shared with their neighbours.
							if (dataPoint != null || varyByCategories)
							{
								curDataPointSegement = new DataPointSegement() { Builder = FreeFormBuilder.Create(worksheet, Rectangle.UnitSquare, new Size(1.0, 1.0)), StartNodeIndex = valuePointIndex - 1, ShapeProperties = dataPointSpPr, SmoothPathIndex = firstSmoothPathIndex };
								BuildLineDataPoint(worksheet, curDataPointSegement.Builder, prevX, prevY, xPosition, yValue, smoothLine, fillableSeries);
								dataPointSegments.Add(curDataPointSegement);
								curDataPointSegement = null;
								// Any segment with a visible line is enough to build real segment
								// shapes for the series.
								if (!containsElementStyle)
								{
									var supportSeriesLine = dataPointSpPr != null && dataPointSpPr._lineProperties != null && dataPointSpPr._lineProperties.Brush != Brush.Empty;
									if (supportSeriesLine)
										containsElementStyle = true;
								}
								// Two baseline nodes, under the previous point and under this
								// point, keep the baseline array in step with the line nodes for
								// closing the fill.
								if (fillableSeries)
								{
									var stackedYsCount = remainingFreeFormNodes.Length;
									Array.Resize(ref remainingFreeFormNodes, stackedYsCount + 2);
									remainingFreeFormNodes[stackedYsCount] = new FreeFormNode(EditingType.Auto, SegmentType.Line, new Point(prevX._innerArray[prevX._size - 1], xfix[valuePointIndex - 1]));
									remainingFreeFormNodes[stackedYsCount + 1] = new FreeFormNode(EditingType.Auto, SegmentType.Line, new Point(xPosition, xfix[valuePointIndex]));
								}
							}
							else
							{
								if (curDataPointSegement == null)
								{
									curDataPointSegement = new DataPointSegement() { ShapeProperties = dataPointSpPr, Builder = FreeFormBuilder.Create(worksheet, Rectangle.UnitSquare, new Size(1.0, 1.0)), SmoothPathIndex = firstSmoothPathIndex };
									dataPointSegments.Add(curDataPointSegement);
								}
								// If the previous source point has no custom data point, this node
								// extends the running segment, and an empty segment first gets
								// both endpoints. If the previous point is customized, a new path
								// with both endpoints is added to the running builder.
								var nextDataPoint = series.GetDataPoint(eventIndex - 1);
								if (nextDataPoint == null)
								{
									var freeFormNode = new FreeFormNode(smoothLine ? EditingType.Smooth : EditingType.Corner, smoothLine ? SegmentType.Curve : SegmentType.Line, new Point(xPosition, yValue));
									if (curDataPointSegement.Builder.NodeCount == 0)
									{
										BuildLineDataPoint(worksheet, curDataPointSegement.Builder, prevX, prevY, xPosition, yValue, smoothLine, fillableSeries);
										curDataPointSegement.StartNodeIndex = valuePointIndex - 1;
										if (fillableSeries)
										{
											var stackedYsCount = remainingFreeFormNodes.Length;
											Array.Resize(ref remainingFreeFormNodes, stackedYsCount + 2);
											remainingFreeFormNodes[stackedYsCount] = new FreeFormNode(EditingType.Auto, SegmentType.Line, new Point(prevX._innerArray[prevX._size - 1], xfix[valuePointIndex - 1]));
											remainingFreeFormNodes[stackedYsCount + 1] = new FreeFormNode(EditingType.Auto, SegmentType.Line, new Point(xPosition, xfix[valuePointIndex]));
										}
									}
									else
									{
										curDataPointSegement.Builder.AddNode(freeFormNode);
										if (fillableSeries)
										{
											var stackedYsCount = remainingFreeFormNodes.Length;
											Array.Resize(ref remainingFreeFormNodes, stackedYsCount + 1);
											remainingFreeFormNodes[stackedYsCount] = new FreeFormNode(EditingType.Auto, SegmentType.Line, new Point(xPosition, xfix[valuePointIndex]));
										}
									}
								}
								else
								{
									BuildLineDataPoint(worksheet, curDataPointSegement.Builder, prevX, prevY, xPosition, yValue, smoothLine, fillableSeries);
									curDataPointSegement.StartNodeIndex = valuePointIndex - 1;
									if (fillableSeries)
									{
										var stackedYsCount = remainingFreeFormNodes.Length;
										Array.Resize(ref remainingFreeFormNodes, stackedYsCount + 2);
										remainingFreeFormNodes[stackedYsCount] = new FreeFormNode(EditingType.Auto, SegmentType.Line, new Point(prevX._innerArray[prevX._size - 1], xfix[valuePointIndex - 1]));
										remainingFreeFormNodes[stackedYsCount + 1] = new FreeFormNode(EditingType.Auto, SegmentType.Line, new Point(xPosition, xfix[valuePointIndex]));
									}
								}
							}
							// Positions are pushed after the segment is built so
							// BuildLineDataPoint reads the earlier point as the last entry.
							prevX.Add(prevX0);
							prevY.Add(prevY0);
						}
						#endregion - end

						#region DataLabel - begin

						// Labels are drawn only for points whose category and value lie within the
						// axis ranges and that the chart lets through.
						if (dataLabels != null &&
							xVal >= minCategoryValue && xVal <= maxCategoryValue &&
							value >= baseMin && value <= baseMax &&
							chart.ShouldPaintDataLabel(series, eventIndex))
						{
							var categoryName = chart.GetCategoryName(context, drawingContext, seriesIndex, dateIndex, categoryDataPointIndex, true);
							PaintableDataLabel paintableDataLabel;
							if (dataLabels.TryGet(valuePointIndex, out var dataLabel))
							{
								paintableDataLabel = dataLabel.MergePaintingData(context, drawingContext, chart, series, categoryAxis, (ValueAxis)valueAxis, valueData, valWrapper._value, double.NaN, seriesAxisDataSource, categoryName, valuePointIndex, dataLabels);
							}
							else
							{
								paintableDataLabel = dataLabels.GetDefaultPaintableDataLabel();
							}
							if (paintableDataLabel != null && chart.ShowLabels(paintableDataLabel))
							{
								if (dataLabel == null || !dataLabel.Deleted)
								{
									if (!paintableDataLabel.ShowCategoryName && !paintableDataLabel.HasCategoryName())
										categoryName = null;
									var dataLabelShape = paintableDataLabel.Paint(context, drawingContext, chart, series, categoryAxisLayout.Axis, (ValueAxis)valueAxis, valueData, seriesIndex, seriesAxisDataSource, categoryName, valuePointIndex, valWrapper._value, double.NaN, null);
									if (dataLabelShape != null)
									{
										var plotAreaRect = context.PlotAreaRect;
										// For fillable series, the label's anchor rectangle runs
										// from the point down to its baseline: the previous
										// series' line when stacked and not first, else the
										// category axis. For lines it has zero height, and a
										// marker inflates it by half its zoomed size.
										var dataPointRect = new Rectangle(xPosition, yValue, xPosition, fillableSeries ? (overLap && seriesIndex > 0) ? xfix[valuePointIndex] : categoryAxisValue : yValue);
										var dataPointActualRect = plotAreaRect.ApplyRelative(dataPointRect);
										if (marker != null)
											dataPointActualRect.Inflate(marker.Size * zoomScale / 2, marker.Size * zoomScale / 2);

										var shapeProperties = paintableDataLabel.ShapeProperties;
										var shape = shapeProperties != null ? shapeProperties._autoShapeType : AutoShapeType.Unspecified;
										var dataLabelPosition = chart.GetDataLabelPosition(paintableDataLabel.DataLabelPosition, shape);
										dataLabelShape.Layout(context, drawingContext, chart, dataLabelPosition, dataPointActualRect, Position.None, new Size(DataLabel.GetLimitWidth(context.ChartSize.Width), 0), dataLabel?.Layout, cumulativePadding, 0);
										dataLabelLayerShape.AddChild(dataLabelShape);

										if (dataLabels.ShowLeaderLines && dataLabel != null && dataLabel.Layout != null)
										{
											// The anchor point of data point label calculates with plot area rect.
											var actualPlotAreaRect = plotAreaRect;
											// The leader line anchor is measured from the plot
											// area's own origin, not its position within the
											// chart.
											actualPlotAreaRect.Location = default(Point);
											var actualAnchorPoint = new Point(xPosition * actualPlotAreaRect.Width, yValue * actualPlotAreaRect.Height);

											var leaderLineShape = dataLabels.PaintLeaderLine(context, actualPlotAreaRect.ApplyRelative(dataPointRect), actualPlotAreaRect.ApplyRelative(dataLabelShape.BoundsCore), actualAnchorPoint, context.ChartObject.PlotArea.GetChartIndex(chart), seriesIndex, valuePointIndex, cumulativePadding);
											if (leaderLineShape != null)
											{
												dataLabelLayerShape.AddChild(leaderLineShape, cLeaderLineIndex++);
												dataLabelShape.LeaderLineShape = leaderLineShape;
											}
										}
									}
								}
							}
						}
						#endregion - end

					} //the loop of the data point

					#region Fill shapes
					var upDownBarsLayoutShape = new DynamicArray<ChartElementShape>(0);
					var dataPointSegementCount = dataPointSegments._size;
					// Each segment is closed by appending its baseline nodes in reverse, which
					// forms the fill polygon. Then for each interior pair of line nodes a
					// transparent quad is built and stored as a per-point fill shape excluded from
					// series selection. A segment of 4 nodes gives quads for pairs 1-2 and 2-3.
					// The offset advances by the node count so baseline nodes stay matched to
					// their segment.
					if (dataPointSegementCount > 0)
					{
						if (fillableSeries)
						{
							var remainingNodeOffset = 0;
							for (var i = 0; i < dataPointSegementCount; i++)
							{
								// One data point segment paints main line shape and +1 fill shapes
								var segment = dataPointSegments._innerArray[i];
								var curFreeFormNodesLen = segment.Builder.NodeCount;
								var startNodeIndex = segment.StartNodeIndex;
								for (var j = curFreeFormNodesLen - 1; j >= 0; j--)
								{
									segment.Builder.AddNode(remainingFreeFormNodes[remainingNodeOffset + j]);
								}
								series.OnPaintEndPoint(segment.Builder, categoryAxisValue);
								for (var j = 1; j < curFreeFormNodesLen - 1; j++)
								{
									var lineProperties = dataPointSpPr?.Clone(false) ?? new ShapeProperties(false);
									var lineWidth = lineProperties._lineProperties?.Width ?? 1;
									lineProperties._lineProperties = new Pen(new SolidColorBrush(SchemeColor.Transparent), lineWidth);
									lineProperties._fill = new SolidColorBrush(SchemeColor.Transparent);

									var cFreeFormHelper = FreeFormBuilder.Create(worksheet, Rectangle.UnitSquare, new Size(1.0, 1.0));
									cFreeFormHelper.AddPath(true, true);

									var curFreeFromNode = segment.Builder.GetNode(0, j);
									cFreeFormHelper.AddNode(curFreeFromNode);
									curFreeFromNode = segment.Builder.GetNode(0, j + 1);
									cFreeFormHelper.AddNode(curFreeFromNode);

									var dataPointIndex = startNodeIndex + j;
									var viewIndex = dateAxis ? sortedDataPointIndexes[dataPointIndex] : dataPointIndex;

									curFreeFromNode = remainingFreeFormNodes[remainingNodeOffset + j + 1];
									cFreeFormHelper.AddNode(curFreeFromNode);
									curFreeFromNode = remainingFreeFormNodes[remainingNodeOffset + j];
									cFreeFormHelper.AddNode(curFreeFromNode);
									series.OnPaintEndPoint(cFreeFormHelper, categoryAxisValue);
									LineDataPointShape fillShape = new LineDataPointShape(lineProperties, AutoShapeType.Custom, chartIndex, seriesIndex, viewIndex);
									cFreeFormHelper.BuildCustomShapeProperties(fillShape, Rectangle.UnitSquare, false);
									fillShape.ExcludeFromSeriesSelection = true;
									upDownBarsLayoutShape.Add(fillShape);
								}
								remainingNodeOffset += curFreeFormNodesLen;
							}
						}
					}
					// The leader line insertion index restarts for the next series' label layer.
					if (dataLabelLayerShape != null && dataLabelLayerShape.ChildCount > 0)
						cLeaderLineIndex = 0;
					#endregion - end

					#region Error bars
					if (hasErrorBars)
					{
						// Y-direction error bars measure along the value axis, using stacked or
						// raw values. All other directions measure along the category axis, using
						// the category values and their sums. Each error bar set becomes its own
						// layer, kept only if it drew something.
						for (int cErrorBarsLen = cErrorBars._size, i = 0; i < cErrorBarsLen; i++)
						{
							// Create the error bars layer.
							var cErrorBarShape = new ErrorBarShapes(context.ChartObject.PlotArea.GetChartIndex(chart), seriesIndex, i);
							ErrorBars errorBars = cErrorBars._innerArray[i];
							if (errorBars != null)
							{
								if (errorBars.ErrorDirection == ErrorBarDirection.Y)
								{
									var cMyAxis = valueAxisLayout.Axis;
									for (var j = 0; j != cValueCount; j++)
									{
										if (!double.IsNaN(cVectorX[j]))
										{
											// For 100% stacking, bars are scaled by 1/|sum| of the
											// category; a zero sum falls back to the axis maximum.
											double addFactor = 1;
											double xValue;
											double yValue;
											if (stacked)
											{
												xValue = cVectorValue[j];

												if (stacked100)
												{
													var cSumValue = stackedYStack[j] - stackedYStack100[j];
													if (cSumValue != 0)
														addFactor = System.Math.Abs(1 / cSumValue);
													else
														addFactor = baseMaxValue;
													yValue = cVectorYCorrect[j];
												}
												else
												{
													yValue = stackedYs[seriesIndex][j];
												}
											}
											else
												yValue = xValue = valueData.GetDoubleValue(j);
											if (!double.IsNaN(xValue))
											{
												var lineShape = errorBars.CreateShape(context, drawingContext, j, cMyAxis, yValue, xValue, cValue, cValue2, cCountValue, cVectorX[j], valueAxisDelta, reverseOrder, baseMinValue, addFactor, true);
												if (lineShape != null)
													cErrorBarShape.AddChild(lineShape);
											}
										}
									}
								}
								else
								{
									for (var j = 0; j != cValueCount; j++)
									{
										if (!double.IsNaN(cVectorY[j]))
										{
											var lineShape = errorBars.CreateShape(context, drawingContext, j, categoryAxis, cVectorCategory[j], cVectorCategory[j], c_X_Value, c_X_Value2, cCountValue, cVectorY[j], categoryCount, reverseCategoryAxisOrder, min, 1.0, true);
											if (lineShape != null)
												cErrorBarShape.AddChild(lineShape);
										}
									}
								}
							}
							if (cErrorBarShape.ChildCount > 0)
								lstErrorBars.Add(cErrorBarShape);
						}
					}
					#endregion - end

					#region Series shapes
					// With line styling, the series shape holds the clipped segments, per-point
					// hit shapes, fill shapes and markers. Otherwise it holds only markers.
					if (containsElementStyle)
					{
						// Create a LineSeriesShape, it will contain all polylines and line data point shapes.
						var seriesShape = series.CreateSeriesShape(serieslineProperties?.GetMutableSpPr() ?? new ShapeProperties(false), AutoShapeType.Custom, chartIndex, seriesIndex);
						seriesShape.BoundsCore = Rectangle.UnitSquare;

						if (fillableSeries)
							seriesShape.PreventVerticalAntiAlias = true;
						// Control points are evaluated once on the whole series path. Each segment
						// node then copies the control points of the path node at the same
						// location, in the path recorded for the segment, so that pieces drawn
						// separately follow one continuous curve.
						if (smoothLine)
						{
							// Smooth the lines.
							freeFormBuilder.EvaluateControlPoints();
							#region Control Points - begin
							for (var dataPointSegmentIndex = 0; dataPointSegmentIndex < dataPointSegments._size; dataPointSegmentIndex++)
							{
								var dataPointSegment = dataPointSegments._innerArray[dataPointSegmentIndex];
								var curDataPointSegmentNodeCount = dataPointSegment.Builder.NodeCount;
								if (curDataPointSegmentNodeCount > 1)
								{
									//The path where the line is painted.
									var currentPath = freeFormBuilder.GetPath(dataPointSegment.SmoothPathIndex);

									for (var dataPointNodeIndex = 0; dataPointNodeIndex < curDataPointSegmentNodeCount; dataPointNodeIndex++)
									{
										for (var pathNodeIndex = 0; pathNodeIndex < currentPath.Length; pathNodeIndex++)
										{
											var dataPointPosition = dataPointSegment.Builder.GetNode(0, dataPointNodeIndex).Location;
											var nodeInPath = currentPath[pathNodeIndex];

											if (nodeInPath.Location.Equals(dataPointPosition))
											{
												//Update data point node.
												var dataPointNode = dataPointSegment.Builder.GetNode(0, dataPointNodeIndex);
												dataPointNode.Control1 = nodeInPath.Control1;
												dataPointNode.Control2 = nodeInPath.Control2;
												dataPointSegment.Builder.UpdateNode(0, dataPointNodeIndex, dataPointNode);
												break;
											}
										}
									}
								}
							}
							#endregion - end
						}
						// Segments are clipped only against the top and bottom of the
						// line-width-inflated plot area. One segment may split into several, each
						// with its start index shifted by where its piece begins.
						dataPointSegments = ClipSegmentToRect(worksheet, dataPointSegments, seriesLimitBounds, smoothLine);

						// Each segment becomes one visible shape. Non-fillable series also get one
						// transparent, equally wide shape per node pair carrying its own data
						// point index. For example, 3 nodes give 1 visible shape and 2 hit shapes.
						for (var i = 0; i < dataPointSegments._size; i++)
						{
							var segment = dataPointSegments._innerArray[i];
							dataPointSpPr = segment.ShapeProperties;
							var dataPointIndex = dateAxis ? sortedDataPointIndexes[segment.StartNodeIndex] : segment.StartNodeIndex;
							var curShapeProperties = dataPointSpPr?.Clone(false) ?? new ShapeProperties(false);
							LineDataPointShape lineDataPointShape = new LineDataPointShape(curShapeProperties, AutoShapeType.Custom, chartIndex, seriesIndex, dataPointIndex);
							segment.Builder.BuildCustomShapeProperties(lineDataPointShape, Rectangle.UnitSquare, false);

							// Linking the marker lets the segment and its marker be handled
							// together for its data point.
							lineDataPointShape.MarkerShape = FindMarkerShape(markerLayerShape, seriesIndex, dataPointIndex);
							seriesShape.AddChild(lineDataPointShape);
							if (segment.Builder.NodeCount >= 2)
							{
								if (!fillableSeries)
								{
									//Each line data point is divided into nodeCount-1 subshapes.
									for (var j = 1; j < segment.Builder.NodeCount; j++)
									{
										curShapeProperties = dataPointSpPr?.Clone(false) ?? new ShapeProperties(false);
										var lineWidth = curShapeProperties._lineProperties?.Width ?? 1;
										curShapeProperties._lineProperties = new Pen(new SolidColorBrush(SchemeColor.Transparent), lineWidth);

										var cFreeFormHelper = FreeFormBuilder.Create(worksheet, Rectangle.UnitSquare, new Size(1.0, 1.0));
										cFreeFormHelper.AddPath(true, false);

										var curFreeFromNode = segment.Builder.GetNode(0, j - 1);
										curFreeFromNode._isbeginningOfPath = true;
										curFreeFromNode._isbeginningOfSegment = true;
										cFreeFormHelper.AddNode(curFreeFromNode);

										curFreeFromNode = segment.Builder.GetNode(0, j);
										curFreeFromNode._isbeginningOfPath = false;
										curFreeFromNode._isbeginningOfSegment = false;
										cFreeFormHelper.AddNode(curFreeFromNode);

										dataPointIndex = segment.StartNodeIndex + j;
										dataPointIndex = dateAxis ? sortedDataPointIndexes[dataPointIndex] : dataPointIndex;

										lineDataPointShape = new LineDataPointShape(curShapeProperties, AutoShapeType.Custom, chartIndex, seriesIndex, dataPointIndex);
										cFreeFormHelper.BuildCustomShapeProperties(lineDataPointShape, Rectangle.UnitSquare, false);

										lineDataPointShape.MarkerShape = FindMarkerShape(markerLayerShape, seriesIndex, dataPointIndex);
										seriesShape.AddChild(lineDataPointShape);
									}
								}
							}
						}

						// Fill quads are added after the segment shapes.
						for (var i = 0; i < upDownBarsLayoutShape._size; i++)
						{
							seriesShape.AddChild(upDownBarsLayoutShape._innerArray[i]);
						}

						chartShape.AddChild(seriesShape);

						// The marker layer goes last in the series shape, after lines and fills.
						if (paintMarker)
							seriesShape.AddChild(markerLayerShape);
						// An overlap flag is set when the first or last point of this series lies
						// on the other side of the category axis from its baseline, which shows as
						// a negative product of the two signs.
						if (fillableSeries && overLap)
						{
							seriesShape.LeftOverlap = System.Math.Sign(stackedXStack[0] - categoryAxisValue) * System.Math.Sign(xfix[0] - categoryAxisValue) < 0;
							seriesShape.RightOverlap = System.Math.Sign(stackedXStack[cValueCount - 1] - categoryAxisValue) * System.Math.Sign(xfix[cValueCount - 1] - categoryAxisValue) < 0;
						}
					}
					else
					{
						// Without line styling, an unstyled series shape still carries the series'
						// markers.
						var seriesShape = series.CreateSeriesShape(null, AutoShapeType.Unspecified, chartIndex, seriesIndex);
						seriesShape.BoundsCore = Rectangle.UnitSquare;
						chartShape.AddChild(seriesShape);
						if (paintMarker)
							seriesShape.AddChild(markerLayerShape);
					}
					#endregion - end

					#region Trendline Paint
					// Trendlines from all series are merged into the first trendline shape
					// created, and the same goes for their indicators.
					if (series.TrendlineCount > 0)
					{
						ChartElementShape trendline;
						ChartElementShape trendlineIndicator;

						trendline = series.PaintTrendline(context, drawingContext, seriesIndex, seriesCount, categoryAxisId, valueAxisId, 0, pointDelta, false, catValueFn, sortedDataPointIndexes, out trendlineIndicator);
						if (trendlines == null)
							trendlines = trendline;
						else if (trendline != null)
							trendlines.AppendChilds(trendline);
						if (trendlineIndicator != null)
						{
							if (trendlineIndicators == null)
								trendlineIndicators = trendlineIndicator;
							else
								trendlineIndicators.AppendChilds(trendlineIndicator);
						}
					}
					#endregion - end
				}

				// 3D drop lines are built per series from its own bottom values down to the cross
				// value.
				if (containsDropLines && is3D)
				{
					var dropLinesShape = new HiLowDropLinesShape(ChartElement.DropLine, dropLines, chartIndex, seriesIndex, bottomYs, lowValues,
						displayBlanksAs, valueAxisLayout, categoryAxisValue, pointDeltaHalf, pointDelta, reverseOrder, reverseCategoryAxisOrder);
					chartShape.AddChild(dropLinesShape);
				}
			}
			// painting all the series - end

			#region HiLowsLines / DropLines - begin
			if (containsDropLines && !is3D)
			{
				var dropLinesShape = new HiLowDropLinesShape(ChartElement.DropLine, dropLines, chartIndex, -1, highValues, lowValues,
					displayBlanksAs, valueAxisLayout, categoryAxisValue, pointDeltaHalf, pointDelta, reverseOrder, reverseCategoryAxisOrder);
				chartShape.AddChild(dropLinesShape);
			}
			if (containsHiLow)
			{
				var hilowLinesShape = new HiLowDropLinesShape(ChartElement.HiLoLine, hiLowLines, chartIndex, -1, highValues, lowValues,
					displayBlanksAs, valueAxisLayout, categoryAxisValue, pointDeltaHalf, pointDelta, reverseOrder, reverseCategoryAxisOrder);
				chartShape.AddChild(hilowLinesShape);
			}
			#endregion - end

			#region Up/Down bars
			UpDownBarShape upBarShape = null, downBarShape = null;
			if (paintUpDownBars)
			{
				var upBarSpPr = chartStyle.GetShapeStyle(ChartElement.UpBar, theme, upDownBars.UpBarSpPr);
				upBarSpPr = upBarSpPr.ApplyChartStyleColor(colorStyle);
				var downBarSpPr = chartStyle.GetShapeStyle(ChartElement.DownBar, theme, upDownBars.DownBarSpPr);
				downBarSpPr = downBarSpPr.ApplyChartStyleColor(colorStyle);
				// Bar width shrinks as the gap width grows: a gap width of 1 gives half a slot.
				// The half offset is moved left by half a bar so each bar is centered on its
				// category.
				var barWidth = pointDelta / (upDownBars.GapWidth + 1.0);
				pointDeltaHalf -= barWidth / 2;
				for (var i = 0; i < stackDataCount; i++)
				{
					var preY = preYs[i];
					var topY = topYs[i];
					//if series do not vary categories, the value of top series in the last data point equal to NaN
					if (double.IsNaN(preY) || double.IsNaN(topY))
						continue;
					// A bar is an up bar when the first series ends below the last one. On a
					// reversed value axis the test flips.
					var up = preY < topY ^ reverseOrder;
					ChartElementShape barShape = new ChartElementShape(up ? upBarSpPr : downBarSpPr, AutoShapeType.Rectangle);
					// Bars are placed by category slot index, counted from the right when category
					// order is reversed.
					var o_x = (reverseCategoryAxisOrder ? stackDataCount - 1 - i : i) * pointDelta + pointDeltaHalf;

					if (!valueAxis.GetScaleValue(ref preY) || !double.IsNaN(preY))
					{
						// If preY is NaN, not to paint the up and down bars.
						if (!valueAxis.GetScaleValue(ref topY) || !double.IsNaN(topY))
						{
							// If topY is NaN, not to paint the up and down bars.
							var scaledPreY = (reverseOrder ? preY - baseMinValue : baseMaxValue - preY) / valueAxisDelta;
							var scaledTopY = (reverseOrder ? topY - baseMinValue : baseMaxValue - topY) / valueAxisDelta;
							barShape.BoundsCore = new Rectangle(o_x, System.Math.Min(scaledPreY, scaledTopY), o_x + barWidth, System.Math.Max(scaledPreY, scaledTopY));
							if (up)
							{
								if (upBarShape == null)
								{
									upBarShape = new UpDownBarShape(chartIndex, ChartElement.UpBar);
									upBarShape.ClipToBounds = true;
								}
								upBarShape.AddChild(barShape);
							}
							else
							{
								if (downBarShape == null)
								{
									downBarShape = new UpDownBarShape(chartIndex, ChartElement.DownBar);
									downBarShape.ClipToBounds = true;
								}
								downBarShape.AddChild(barShape);
							}
						}
					}
				}
			}
			#endregion

			// Labels, trendlines and bar groups are appended after the series and line shapes, so
			// they come later in the child list.
			if (listDataLabelLayerShape != null)
				chartShape.AddChilds(listDataLabelLayerShape);
			if (trendlines != null) chartShape.AppendChilds(trendlines);
			if (trendlineIndicators != null) chartShape.AppendChilds(trendlineIndicators);
			if (upBarShape != null) chartShape.AddChild(upBarShape);
			if (downBarShape != null) chartShape.AddChild(downBarShape);
			chartShape.ShowSelection = false;
			return chartShape;
		}
		/// <summary>
		/// Callouts anchor at the center of the data point rectangle, not at an edge.
		/// </summary>
		internal override Point GetLabelCalloutAnchorPoint(Rectangle dataPointRect)
		{
			return dataPointRect.Center;
		}
		// seriesIndex, dataPointIndex is the index in the whole DataSet.
		private static DataPointShape FindMarkerShape(ChartElementShape markerLayer, int seriesIndex, int dataPointIndex)
		{
			// A null layer, when markers are not painted, yields no marker. Otherwise the search
			// is linear and returns the first child whose series and data point indexes both
			// match.
			if (markerLayer == null)
				return null;
			var count = markerLayer.ChildCount;
			for (var i = 0; i < count; i++)
			{
				var markerShape = markerLayer.GetChildShape(i) as DataPointShape;
				if (markerShape.SeriesIndex == seriesIndex && markerShape.DataPointIndex == dataPointIndex)
				{
					return markerShape;
				}
			}
			return null;
		}
		/// <summary>
		/// Rounds the scaled size to the nearest half unit, with halves rounded away from zero. For
		/// example, size 7 at scale 1.25 gives 17.5, which rounds to 18 and halves to 9.
		/// </summary>
		internal static double GetMarkerSize(double markerSize, double scale)
		{
			return Math.Round(markerSize * scale * 2, MidpointRounding.AwayFromZero) / 2;
		}
		internal override DataLabelPosition GetDataLabelPosition(DataLabelPosition dataLabelPosition, AutoShapeType shapeType)
		{
			// Right is the default label position for lines; every other position goes to the base
			// handling.
			if (dataLabelPosition == DataLabelPosition.Unspecified)
				return DataLabelPosition.Right;
			return base.GetDataLabelPosition(dataLabelPosition, shapeType);
		}
		/// <summary>
		/// The clip rectangle is the plot area grown by the widest line among the series and its
		/// custom points, plus the largest effect spread, then expressed relative to the plot area.
		/// For example, a width of 2 with a glow of 3 grows every side by 5. The growth is capped
		/// at 500000.
		/// </summary>
		private static Rectangle GetSeriesLimitBounds<T>(ChartPaintingContext context, Chart<T> chart, Series series) where T : Series, ILineSeries
		{
			var seriesLimitBounds = context.PlotAreaRect;

			var count = series.GetCustomDataPointCount();
			var spPr = series.ShapeProperties;
			var mainHalfLineWidth = spPr?._lineProperties?.Width ?? 0;
			var maxEffectInflate = 0.0;
			if (spPr != null && spPr._effects._size > 0)
			{
				maxEffectInflate = GetEffectInflate(spPr._effects.ToArray());
			}
			for (var i = 0; i < count; i++)
			{
				var dataPointSpPr = series.GetCustomDataPoint(i).ShapeProperties;
				if (dataPointSpPr != null)
				{
					mainHalfLineWidth = System.Math.Max(mainHalfLineWidth, dataPointSpPr._lineProperties?.Width ?? 0);
					if (dataPointSpPr._effects._size > 0)
						maxEffectInflate = System.Math.Max(maxEffectInflate, GetEffectInflate(dataPointSpPr._effects.ToArray()));
				}
			}
			mainHalfLineWidth += maxEffectInflate;
			if (mainHalfLineWidth > 0)
			{
				mainHalfLineWidth = System.Math.Min(mainHalfLineWidth, 500000);
				seriesLimitBounds.Inflate(mainHalfLineWidth, mainHalfLineWidth);
			}

			return seriesLimitBounds.RelativeTo(context.PlotAreaRect);
		}
		/// <summary>
		/// Effects add up: a glow adds its radius and an outer shadow adds distance plus radius.
		/// For example, a glow of 4 and a shadow at distance 3 with radius 2 give 9. Other effect
		/// types add nothing.
		/// </summary>
		private static double GetEffectInflate(Effect[] effects)
		{
			double maxEffectInflate = 0.0;

			for (var i = 0; i < effects.Length; i++)
			{
				var effect = effects[i];
				if (effect is GlowEffect glowEffect)
				{
					// Glow Effect has no offset property, treat the offset as zero.
					maxEffectInflate += glowEffect.Radius;
				}
				else if (effect is OuterShadowEffect outerShadowEffect)
				{
					maxEffectInflate += outerShadowEffect.Distance + outerShadowEffect.Radius;
				}
			}

			return maxEffectInflate;
		}
		/// <summary>
		/// True for NaN or infinite values. When blanks are not plotted, it also empties the run
		/// history so the next point starts a new run.
		/// </summary>
		private static bool ShouldStopProcess(double value, bool ignoreBlankVal, bool smoothLine, Worksheet worksheet, ref DynamicArray<double> prevsX, ref DynamicArray<double> prevsY
			, ILineSeries series, double y)
		{
			if (CoreRT.IsInfinityOrNaN(value))
			{
				// Empty Cell is not plotted
				if (ignoreBlankVal)
				{
					prevsX._size = 0;
					prevsY._size = 0;
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Adds a new path to the builder holding a two-node line from the last run position to (x,
		/// y). With an empty history nothing is added.
		/// </summary>
		private static void BuildLineDataPoint(Worksheet worksheet, FreeFormBuilder freeFormBuilder, DynamicArray<double> prevsX, DynamicArray<double> prevsY, double x, double y, bool smoothLine, bool isFill)
		{
			var prePointIndex = prevsX._size - 1;
			if (prePointIndex >= 0)
			{
				var preX = prevsX._innerArray[prePointIndex];
				var preY = prevsY._innerArray[prePointIndex];
				var freeFormNode = new FreeFormNode(smoothLine ? EditingType.Smooth : EditingType.Corner, smoothLine ? SegmentType.Curve : SegmentType.Line, new Point(preX, preY));
				freeFormBuilder.AddPath(true, isFill);
				freeFormNode._isbeginningOfPath = true;
				freeFormNode._isbeginningOfSegment = true;
				freeFormBuilder.AddNode(freeFormNode);
				freeFormNode.Location = new Point(x, y);
				freeFormNode._isbeginningOfPath = false;
				freeFormNode._isbeginningOfSegment = false;
				freeFormBuilder.AddNode(freeFormNode);
			}
		}
		/// <summary>
		/// Only path 0 of each segment is clipped, between the clip rectangle's top and bottom.
		/// Each clipped piece becomes a new segment whose start index is offset by the piece's
		/// first node.
		/// </summary>
		private static DynamicArray<DataPointSegement> ClipSegmentToRect(Worksheet worksheet, DynamicArray<DataPointSegement> dataPointSegments, Rectangle clipRect, bool smoothLine)
		{
			var ret = new DynamicArray<DataPointSegement>(0);
			int dataPointSegmentCount = dataPointSegments._size;
			for (var i = 0; i < dataPointSegmentCount; i++)
			{
				var dataPointSegment = dataPointSegments._innerArray[i];
				var path = dataPointSegment.Builder.GetPath(0);
				List<Tuple<int, FreeFormPath>> clippedFreeFormPaths = GeometryHelper.ClipPath(path, clipRect.Top, clipRect.Bottom, smoothLine);
				foreach (var cp in clippedFreeFormPaths)
				{
					var freeFormBuilder = FreeFormBuilder.Create(worksheet, Rectangle.UnitSquare, new Size(1.0, 1.0));
					freeFormBuilder.ReplacePaths(new FreeFormPath[] { cp.Item2 });

					var curDataPointSegement = new DataPointSegement() { Builder = freeFormBuilder, ShapeProperties = dataPointSegment.ShapeProperties, StartNodeIndex = dataPointSegment.StartNodeIndex + cp.Item1 };
					ret.Add(curDataPointSegement);
				}
			}
			return ret;
		}
		/// <summary>
		/// StartNodeIndex is the value index of a segment's first node, and it maps the segment
		/// back to its data point. SmoothPathIndex is the path in the series-wide smooth builder
		/// whose control points the segment copies.
		/// </summary>
		internal class DataPointSegement
		{
			internal int StartNodeIndex
			{
				get;
				set;
			}
			internal int SmoothPathIndex
			{
				get;
				set;
			}
			internal FreeFormBuilder Builder
			{
				get;
				set;
			}
			internal ShapeProperties ShapeProperties
			{
				get;
				set;
			}
		}
		/// <summary>
		/// For fills, nodes run top edge forward and then baseline backward, so each new point goes
		/// into the middle. For example, [p0 top, p0 base] has count 2, so the middle is 1: p1 top
		/// is inserted at 1 and p1 base at 2, giving [p0 top, p1 top, p1 base, p0 base].
		/// </summary>
		private static FreeFormBuilder AddStraightLine(bool fillSeries, double preX, double preY, double x, double y, Worksheet worksheet, FreeFormBuilder builder, double prevY0 = 1, double prevY1 = 1)
		{
			if (builder == null)
			{
				builder = FreeFormBuilder.Create(worksheet, Rectangle.UnitSquare, new Size(1.0, 1.0));
				builder.AddPath(true, fillSeries);
				FreeFormNode node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(preX, preY));
				builder.AddNode(ref node);
				if (fillSeries)
				{
					node.Location = new Point(preX, prevY0);
					builder.AddNode(ref node);
				}
			}
			FreeFormNode nextNode = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(x, y));
			if (fillSeries)
			{
				int nodeCount = builder.NodeCount / 2;
				builder.InsertNode(nodeCount, ref nextNode);
				nextNode.Location = new Point(x, prevY1);
				builder.InsertNode(nodeCount + 1, ref nextNode);
			}
			else
			{
				builder.AddNode(ref nextNode);
			}
			return builder;
		}
		/// <summary>
		/// Two nodes become one straight line in the last data point shape. Longer runs get
		/// evaluated control points, and consecutive nodes go into one path while neighbouring data
		/// points share the same pen. Merged data points are removed. When the pen changes, the
		/// gathered path is written into the earlier data point and a new path starts from the
		/// previous node.
		/// </summary>
		private static void AddSmoothLines(DynamicArray<double> xData, DynamicArray<double> yData,
			ref DynamicArray<LineDataPointShape> dataPoints, Worksheet worksheet)
		{
			int nodeCount = xData._size;
			double[] x = xData._innerArray;
			double[] y = yData._innerArray;
			int dataPointsCount = dataPoints._size;

			if (nodeCount > 1)
			{
				if (nodeCount == 2)
				{
					var ffBuilder = AddStraightLine(false, x[0], y[0], x[1], y[1], worksheet, null);
					var dataPoint = dataPoints._innerArray[dataPointsCount - 1];
					ffBuilder.ConvertToShape(dataPoint, false, false, true);
				}
				else
				{
					var ffNodes = new DynamicArray<FreeFormNode>(nodeCount);
					for (int i = 0; i < nodeCount; i++)
					{
						ffNodes.Add(new FreeFormNode(EditingType.Smooth, SegmentType.Curve, new Point(x[i], y[i])));
					}
					FreeFormBuilder.EvaluateControlPoints(ref ffNodes, true, true);
					var path = new FreeFormPath();
					var node = ffNodes._innerArray[0];
					node._isbeginningOfSegment = true;
					path.AddNode(ref node);
					path.AddNode(ref ffNodes._innerArray[1]);
					var dataPointArr = dataPoints._innerArray;
					int removedCount = 0;
					for (int i = 2; i < nodeCount; i++)
					{
						// the index of last drawn data point in data set
						int theIndex = dataPointsCount - nodeCount + i - removedCount;
						if (theIndex >= 0)
						{
							var curDataPoint = dataPointArr[theIndex - 1];
							bool equalsDataPointSpPr = curDataPoint.ShapeProperties._lineProperties.Equals(dataPointArr[theIndex].ShapeProperties._lineProperties);
							if (!equalsDataPointSpPr)
							{
								DynamicArray<FreeFormPath> curPath = new DynamicArray<FreeFormPath>(1);
								curPath.Add(path);
								FreeFormBuilder.BuildCustomShapeProperties(ref curPath, curDataPoint, curDataPoint.BoundsCore, true);
								path.FreeFormNodes.Clear();

								var preNode = ffNodes._innerArray[i - 1];
								preNode._isbeginningOfSegment = true;
								path.AddNode(ref preNode);
								path.AddNode(ref ffNodes._innerArray[i]);
							}
							else
							{
								removedCount++;
								dataPoints.Remove(dataPointArr[theIndex]);
								path.AddNode(ref ffNodes._innerArray[i]);
							}
						}
					}
					if (path.FreeFormNodes._size > 1)
					{
						var dataPoint = dataPointArr[dataPointsCount - removedCount - 1];
						DynamicArray<FreeFormPath> curPath = new DynamicArray<FreeFormPath>(1);
						curPath.Add(path);
						FreeFormBuilder.BuildCustomShapeProperties(ref curPath, dataPoint, dataPoint.BoundsCore, true);
					}
				}
			}
		}
		/// <summary>
		/// Only smoothed LineSeries take the curve-aware range; every other series uses the base
		/// calculation.
		/// </summary>
		private protected override (double, double) UpdateAxisMinMaxValues(ChartObject chartObject, IValueAxis axis, INumericValues valueSource, ref double min, ref double max, Series series)
		{
			if (series is LineSeries lineSeries && lineSeries.Smooth)
			{
				return UpdateAxisMinMaxValuesSmoothSeries(chartObject, axis, valueSource, ref min, ref max, lineSeries);
			}
			return base.UpdateAxisMinMaxValues(chartObject, axis, valueSource, ref min, ref max, series);
		}
		/// <summary>
		/// Returns the raw min and max of the plotted values, while min and max grow to fit the
		/// Bezier bounds of each unbroken run. A blank value, when blanks are not plotted, ends the
		/// current run, so curves never bridge the gap. #N/A values are skipped outright.
		/// </summary>
		internal static (double, double) UpdateAxisMinMaxValuesSmoothSeries(ChartObject chartObject, IValueAxis axis, GrapeCity.Spreadsheet.Charts.Data.INumericValues valueSource, ref double min, ref double max, ILineSeries lineSeries)
		{
			double localMin = double.MaxValue, localMax = double.MinValue;

			//It's not the bounding rectangle. It may be larger than actual area.
			if (valueSource != null)
			{
				var isLogarithmic = axis.ScaleType == ScaleType.Logarithmic;
				var nodes = new DynamicArray<FreeFormNode>(0);

				Func<int, double> catValueFn = lineSeries.CatValueFn;
				var ignoreBlankVal = chartObject.DisplayBlanksAs == DisplayBlanksAs.NotPlotted;
				for (var j = 0; j != valueSource.Count; j++)
				{
					var valWrapper = valueSource.GetValue(j);
					if (!valWrapper.IsNotAvailable())
					{
						var value = valWrapper._value;
						if (CoreRT.IsInfinityOrNaN(value) && ignoreBlankVal)
						{
							UpdateAxisMinMaxValuesSmoothSeries(ref nodes, ref min, ref max, isLogarithmic);
						}
						else
						{
							FreeFormNode node = new FreeFormNode(EditingType.Smooth, SegmentType.Curve, new Point(catValueFn != null ? catValueFn(j) : (j + 1), value));
							nodes.Add(ref node);
							localMin = System.Math.Min(localMin, value);
							localMax = System.Math.Max(localMax, value);
						}
					}
				}
				UpdateAxisMinMaxValuesSmoothSeries(ref nodes, ref min, ref max, isLogarithmic);
			}
			return (localMin, localMax);
		}
		/// <summary>
		/// A single node contributes only its own y. Longer runs get control points and their
		/// Bezier bounds. On a logarithmic axis a non-positive extreme is replaced by 0.1 at most.
		/// The node list is emptied so the next run starts fresh.
		/// </summary>
		private static void UpdateAxisMinMaxValuesSmoothSeries(ref DynamicArray<FreeFormNode> nodes, ref double min, ref double max, bool isLogarithmic)
		{
			var length = nodes._size;
			if (length == 0)
				return;
			double vMin, vMax;
			if (length == 1)
			{
				vMin = vMax = nodes._innerArray[0].Location.Y;
			}
			else
			{
				FreeFormBuilder.EvaluateControlPoints(ref nodes, true, false);
				var bounds = CalculateSmoothShapeBounds(nodes);
				vMin = bounds.Y;
				vMax = bounds.Bottom;
			}

			// Bounds may be greater than actual min/max values.
			// But PlotArea size and tick route depend on the bounds.
			if (min > vMin)
				min = !isLogarithmic || vMin > 0 ? vMin : System.Math.Min(min, 0.1);
			if (max < vMax)
				max = !isLogarithmic || vMax > 0 ? vMax : System.Math.Max(max, 0.1);

			nodes._size = 0;
		}
		/// <summary>
		/// Needs at least one node with control points already evaluated, because each adjacent
		/// pair's Bezier bounds are joined into the result.
		/// </summary>
		internal static Rectangle CalculateSmoothShapeBounds(DynamicArray<FreeFormNode> nodes)
		{
			var nodeArray = nodes._innerArray;
			var len = nodes._size - 1;
			var ret = new Rectangle(nodeArray[0].Location, Size.Empty);
			for (var i = 0; i < len; i++)
			{
				var node = nodeArray[i];
				var nextNode = nodeArray[i + 1];
				ret.Union(GeometryHelper.GetBezierBounds(node.Location, node.Control2.Value, nextNode.Control1.Value, nextNode.Location));
			}
			return ret;
		}

		/// <summary>
		/// The presence of a marker element turns markers on without reading its value. Smooth
		/// reads its val attribute, with true as the default when it is absent.
		/// </summary>
		private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
		{
			switch (reader.LocalName)
			{
				case "hiLowLines":
					_hiLowLines = reader.ReadShapePropertiesFromSpPrChild(packagePart, context);
					break;
				case "marker":
					_showMarker = true;
					break;
				case "smooth":
					_smooth = reader.GetValAttributeAsBoolean(true);
					break;
				case "upDownBars":
					_upDownBars = new UpDownBars();
					_upDownBars.Import(reader, packagePart, context);
					break;
				default:
					base.ImportNode(reader, packagePart, context, chartObject);
					break;
			}
		}
		internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GrapeCity.Spreadsheet.Drawing.GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			ExportCore(writer, packagePart, context, parent, ref rImageId, "lineChart", prefix);
		}
		/// <summary>
		/// After the base content, high-low lines and up/down bars are written only when present.
		/// The marker and smooth flags are always written, as "1" or "0".
		/// </summary>
		private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GrapeCity.Spreadsheet.Drawing.GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			base.ExportNode(writer, packagePart, context, parent, ref rImageId, prefix);
			if (_hiLowLines != null)
			{
				writer.WriteStartElement(prefix, "hiLowLines", null);
				_hiLowLines.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
				writer.WriteEndElement();
			}
			if (_upDownBars != null)
			{
				_upDownBars.Export(writer, packagePart, context, parent, prefix);
			}
			OpenXmlHelper.WritePropertyWithVal(writer, "marker", _showMarker ? "1" : "0", prefix);
			OpenXmlHelper.WritePropertyWithVal(writer, "smooth", _smooth ? "1" : "0", prefix);
		}
		/// <summary>
		/// A marker type is reported unless the passed series is a LineSeries with no marker or a
		/// None symbol. With no series a marker type is always reported. A series of any other type
		/// makes the explicit cast throw.
		/// </summary>
		internal override ChartType GetChartType(ChartObject chartObject = null, Series series = null)
		{
			var lineSeries = (LineSeries)series;
			var noMarker = lineSeries != null && (lineSeries.Marker == null || lineSeries.Marker.Symbol == MarkerStyle.None);
			switch (_grouping)
			{
				case Grouping.Stacked:
					if (!noMarker)
						return ChartType.LineMarkersStacked;
					return ChartType.LineStacked;
				case Grouping.Stacked100:
					if (!noMarker)
						return ChartType.LineMarkersStacked100;
					return ChartType.LineStacked100;
				default:
					if (!noMarker)
						return ChartType.LineMarkers;
					return ChartType.Line;
			}
		}
		/// <summary>
		/// Trendlines are allowed only when the grouping is neither Stacked nor Stacked100.
		/// </summary>
		internal override bool SupportTrendline()
		{
			switch (_grouping)
			{
				case Grouping.Stacked:
				case Grouping.Stacked100:
					return false;
				default:
					return true;
			}
		}
		internal override (bool fill, bool line) GetSupportedChartElementStyles(ChartElement element)
		{
			// Data points of a line chart take a line style but no fill style.
			if (element == ChartElement.DataPoint || element == ChartElement.DataPointLine)
				return (false, true);
			return base.GetSupportedChartElementStyles(element);
		}
		/// <summary>
		/// New chart with the parameterless constructor's defaults.
		/// </summary>
		private protected override Chart<LineSeries> CreateInstance()
		{
			return new LineChart();
		}
		/// <summary>
		/// Five label positions are accepted: bottom, center, left, right and top.
		/// </summary>
		internal override bool SupportDataLabelPosition(DataLabelPosition position)
		{
			switch (position)
			{
				case DataLabelPosition.Bottom:
				case DataLabelPosition.Center:
				case DataLabelPosition.Left:
				case DataLabelPosition.Right:
				case DataLabelPosition.Top:
					return true;
				default:
					return false;
			}
		}
		internal override Chart Clone(ChartObject chartObject, bool includeSeries)
		{
			// The base copy is followed by the line settings; high-low formatting is cloned with
			// its own mutability flag, and the up/down bars are cloned when present.
			var clone = (LineChart)base.Clone(chartObject, includeSeries);
			clone._showMarker = _showMarker;
			clone._smooth = _smooth;
			clone._hiLowLines = _hiLowLines?.Clone(_hiLowLines.Mutable);
			clone._upDownBars = _upDownBars?.Clone();
			return clone;
		}
	}
}
