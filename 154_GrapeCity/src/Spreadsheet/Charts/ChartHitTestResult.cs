/*
 * Records which part of a chart a hit test landed on, as an element kind plus chart, series and
 * element indexes, where -1 means the index was not set. Internal factory methods build a result
 * for each element kind. The public properties turn the stored indexes back into chart objects by
 * looking them up in the chart object's plot area each time they are read. Legend hits store no
 * series index, so series lookups resolve the legend entry index through the plot area instead.
 * The Create*HitTest methods derive a related result from the current one, and FromElement walks
 * up the drawing tree to get a result for a drawing element.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// The <see cref="ChartHitTestResult"/> is the result of a <see cref="ChartObject.HitTest(System.Drawing.Point,System.Drawing.Graphics)"/> Method.
	/// </summary>
	public sealed class ChartHitTestResult : HitTestResult
	{
		// 保存对象索引
		private int _chartIndex;

		// 保存系列索引
		private int _seriesIndex;

		// 保存点索引
		private int _dataPointIndex;

		// 保存类型
		private ChartHitTestType _type;

		// 保存 Text，这个属性在 Type = Legend 的时候被使用
		private string _text;

		// 用于内部创建对象
		private ChartHitTestResult(ChartObject currentChartObject)
			: this(currentChartObject, ChartHitTestType.ChartArea, -1, -1, -1)
		{
		}

		/// <summary>
		/// Leaves the element index at -1. The HiLoLine, DropLines and SeriesLine factories use
		/// this overload.
		/// </summary>
		private ChartHitTestResult(ChartObject currentChartObject, ChartHitTestType type, int chartIndex, int seriesIndex)
			: this(currentChartObject, type, chartIndex, seriesIndex, -1)
		{
		}

		/// <summary>
		/// The base stores the chart object, and ChartObjectHit reads it back from VisualHit. The
		/// last argument fills _dataPointIndex, which depends on the type: it holds a point,
		/// trendline, axis, legend entry or error bars index.
		/// </summary>
		private ChartHitTestResult(ChartObject currentChartObject, ChartHitTestType type, int chartIndex, int seriesIndex, int index)
			: base(currentChartObject)
		{
			_type = type;
			_chartIndex = chartIndex;
			_seriesIndex = seriesIndex;
			_dataPointIndex = index;
		}

		/// <summary>
		/// 所选中的图表元素类型， Unspecified 未指定，None 未选中任何图表元素
		/// </summary>
		public ChartHitTestType Type
		{
			get { return _type; }
		}

		/// <inheritdoc cref="IChart"/>
		public IChart Chart => _chartIndex != -1 ? ChartObjectHit : null;

		/// <inheritdoc cref="ISeries"/>
		public ISeries Series => _seriesIndex != -1 ? new SeriesImpl(ChartObjectHit, ChartHit, SeriesHit) : null;

		/// <inheritdoc cref="DataPointIndex"/>
		public int DataPointIndex => _type == ChartHitTestType.DataPoint ? _dataPointIndex : -1;

		/// <inheritdoc cref="IAxis"/>
		public IAxis Axis => (Type == ChartHitTestType.Axis || Type == ChartHitTestType.AxisTitle || Type == ChartHitTestType.AxisUnitTitle ) ? new AxisImpl(ChartObjectHit, AxisHit) : null;

		/// <inheritdoc cref="IErrorBars"/>
		public IErrorBars ErrorBars => Type == ChartHitTestType.ErrorBars ? new ErrorBarsImpl(ChartObjectHit, SeriesHit, _dataPointIndex) : null;

		/// <inheritdoc cref="IDataLabels"/>
		public IDataLabels DataLabels => Type == ChartHitTestType.DataLabel ? new DataLabelsImpl(ChartObjectHit, ChartHit, SeriesHit) : null;

		/// <inheritdoc cref="IDataLabel"/>
		public IDataLabel DataLabel => Type == ChartHitTestType.DataLabel && _dataPointIndex >= 0 
			? new DataLabelImpl(ChartObjectHit, ChartHit, SeriesHit, ChartHitIndex, SeriesIndex, _dataPointIndex) 
			: null;

		/// <inheritdoc cref="ITrendline"/>
		public ITrendline Trendline => Type == ChartHitTestType.TrendLine || Type == ChartHitTestType.TrendLineLabel ? new TrendlineImpl(ChartObjectHit, SeriesHit, _dataPointIndex) : null;

		/// <inheritdoc cref="IDataTable"/>
		public IDataTable DataTable => Type == ChartHitTestType.DataTable ? new DataTableImpl(ChartObjectHit) : null;

		/// <summary>
		/// 获取选中的图表类型
		/// </summary>
		/// <returns>如果图表元素是选中状态，则返回图表或系列的图表类型;  如果没有选中图表元素，则返回 ChartType.Unspecified</returns>
		public ChartType GetSelectedChartType()
		{
			// Results built by Create or FromDataTable keep the chart index at -1, so they give
			// ChartType.Unspecified. Otherwise the chart reports its own type within this chart
			// object.
			var chartHit = ChartHit;
			return ChartHit != null ? chartHit.GetChartType(ChartObjectHit) : ChartType.Unspecified;
		}

		#region internal property

		/// <summary>
		/// Every constructor takes a ChartObject and passes it to the base, so this cast matches
		/// what was stored.
		/// </summary>
		internal ChartObject ChartObjectHit => (ChartObject)VisualHit;

		/// <summary>
		/// The chart is looked up again from the plot area on every read; a chart index of -1 gives
		/// null.
		/// </summary>
		internal Chart ChartHit => _chartIndex != -1 ? 
			ChartObjectHit.PlotArea.GetChart(_chartIndex)
			: null;

		internal int ChartHitIndex => _chartIndex;

		/// <summary>
		/// Uses the stored series index when it is set. For Legend hits, Index is a legend entry
		/// index. When the legend shows categories, the entry maps to its owning series. Otherwise
		/// the entry is taken as a flattened index over the visible series of all charts. If no
		/// series matches, the entry is treated as a trendline entry and the trendline's series is
		/// returned. Any other type without a series index gives null.
		/// </summary>
		internal Series SeriesHit
		{
			get
			{
				// Looks up the chart by _chartIndex and then the series inside it, so both indexes
				// must refer to the same plot area.
				if (_seriesIndex >= 0)
					return ChartObjectHit.PlotArea.GetChart(_chartIndex)[_seriesIndex];

				if (Type == ChartHitTestType.Legend)
				{
					var plotAreaHit = ChartObjectHit.PlotArea;
					if (plotAreaHit.ShowCategoryInLegend(ChartObjectHit))
						return plotAreaHit.GetSeriesOwnerOfLegend(Index);

					Chart chartHit;
					int seriesIndexInChart;
					// Only the returned series is used here; the chart and the position within the
					// chart that come back as out values are discarded.
					var seriesHit = plotAreaHit.GetVisibleSeriesFromFlattenIndex(ChartObjectHit, Index, out chartHit, out seriesIndexInChart, true);
					if (seriesHit == null)
					{
						int trendlineIndex;
						int seriesIndex;
						return plotAreaHit.GetSeriesOfTrendlineFromLegendEntryIndex(Index, out seriesIndex, out trendlineIndex);
					}
					return seriesHit;
				}
				return null;
			}
		}

		internal ErrorBars ErrorBarsHit
		{
			get
			{
				// Expects a series to resolve. _dataPointIndex holds the error bars index set by
				// FromErrorBars, and it selects an entry from the series' error bars list.
				var series = SeriesHit;
				var errorBarsListHelper = series.ErrorBarsList;
				return errorBarsListHelper._innerArray[_dataPointIndex];
			}
		}

		/// <summary>
		/// Follows the same legend resolution as SeriesHit, but returns the series position within
		/// its chart. For a category legend it takes the first visible series of the chart that
		/// owns the legend. Otherwise the chart comes from the flattened lookup, or, in the
		/// trendline case, from the series that was found.
		/// </summary>
		internal int SeriesHitIndex
		{
			get
			{
				if (_seriesIndex >= 0)
					return _seriesIndex;

				Series seriesHit = null;
				Chart chartHit = null;
				if (Type == ChartHitTestType.Legend)
				{
					var plotAreaHit = ChartObjectHit.PlotArea;
					if (plotAreaHit.ShowCategoryInLegend(ChartObjectHit))
					{
						chartHit = plotAreaHit.GetChartOwnerOfLegend();
						seriesHit = chartHit.GetVisibleSeries(0);
					}
					else
					{
						int seriesIndexInChart;
						seriesHit = plotAreaHit.GetVisibleSeriesFromFlattenIndex(ChartObjectHit, Index, out chartHit, out seriesIndexInChart, true);
						if (seriesHit == null)
						{
							int trendlineIndex;
							int seriesIndex;
							seriesHit = plotAreaHit.GetSeriesOfTrendlineFromLegendEntryIndex(Index, out seriesIndex, out trendlineIndex);
							chartHit = plotAreaHit.GetChartFromSeries(seriesHit);
						}
					}
					// The position is counted within chartHit, not across all charts in the plot
					// area.
					return chartHit.GetSeriesIndex(seriesHit);
				}
				return -1;
			}
		}

		/// <summary>
		/// Returns the raw stored value. For legend hits this is -1, unlike SeriesHitIndex, which
		/// resolves it.
		/// </summary>
		internal int SeriesIndex { get { return _seriesIndex; } }

		/// <summary>
		/// The axis index sits in the element slot; FromAxis and FromGridLine put it there using
		/// GetIndexOfAxis.
		/// </summary>
		internal Axis AxisHit => ChartObjectHit.PlotArea.GetAxisByIndex(_dataPointIndex);

		/// <summary>
		/// Ignores every stored index, because the plot area has a single data table.
		/// </summary>
		internal DataTable DataTableHit => ChartObjectHit.PlotArea.DataTable;

		#endregion internal property

		/// <summary>
		/// 返回当前选中的下标
		/// 1. 如果 Type = DataPoint, 返回点下标
		/// 2. 如果 Type = Trendline, 返回趋势线下标
		/// 3. 如果 Type = TrendlineLabel, 返回趋势线标签下标
		/// 4. 如果 Type = Legend, 返回图例下标
		/// 5. 如果 Type = Axis, 返回坐标轴下标
		/// 6. 如果 Type = ErrorBars, 返回误差线下标
		/// 7. 如果 Type = None，返回 - 1
		/// </summary>
		public int Index { get { return _dataPointIndex; } }

		// 返回当前选中的文本
		// 1. 如果 Type = Legend, 返回图例展示文本
		// 2. 如果 Type = Axis 返回坐标轴标签
		// 3. 如果 Type = AxisTitle 返回坐标轴标题
		// 4. 如果 Type = AxisUnitTitle 返回显示单位文本
		internal string Text { get { return _text; } set { _text = value; } }

		#region 还原为某种类型
		/// <summary>
		/// 当 Type = DataPoint 时调用，返回相应的系列
		/// </summary>
		/// <returns>如果可以，则返回相应的系列，否则返回 null</returns>
		public ChartHitTestResult CreateSeriesHitTest()
		{
			// Rebuilds the result as a DataPoint whose point index takes the default -1, which
			// stands for the whole series. With no series index, it returns null.
			return _seriesIndex >= 0 ? FromDataPoint(ChartObjectHit, _chartIndex, _seriesIndex) : null;
		}

		/// <summary>
		/// 当 Type = Series / DataPoint 时调用，返回相应的图例
		/// </summary>
		/// <returns>返回图例</returns>
		public ChartHitTestResult CreateLegendHitTest()
		{
			// The new result keeps no indexes, so its Index and chart index are both -1.
			return Create(ChartObjectHit, ChartHitTestType.Legend);
		}

		/// <summary>
		/// 当 Type = Series / DataPoint / Legend 时调用，返回相应的系列
		/// </summary>
		/// <returns>返回系列线</returns>
		public ChartHitTestResult CreateSeriesLinesHitTest()
		{
			// Keeps the chart index only. The series index is passed on, but FromSeriesLine does
			// not store it.
			return FromSeriesLine(ChartObjectHit, _chartIndex, _seriesIndex);
		}

		/// <summary>
		/// 当 Type = TrendLine/ TrendLineLabel / Series / DataPoint / Legend 时调用，返回相应的趋势线
		/// </summary>
		/// <returns>返回趋势线</returns>
		public ChartHitTestResult CreateTrendLineHitTest()
		{
			// Passes _dataPointIndex on as the trendline index. When called on a DataPoint, the
			// point index therefore becomes the trendline index.
			return FromTrendLine(ChartObjectHit, _chartIndex, _seriesIndex, _dataPointIndex);
		}

		/// <summary>
		/// 当 Type = Series / DataPoint / Legend 时调用，返回相应的标签
		/// </summary>
		/// <returns>返回标签，如果没有系列，则返回 null</returns>
		public ChartHitTestResult CreateDataLabelHitTest()
		{
			// Builds a label result for the whole series with point index -1. On that result
			// DataLabels returns an object while DataLabel returns null.
			return _seriesIndex >= 0 ? FromDataLabel(ChartObjectHit, _chartIndex, _seriesIndex) : null;
		}

		/// <summary>
		/// 当 Type = Series / Legend 时调用，返回所选系列的 PlotArea
		/// </summary>
		/// <returns>返回 PlotArea</returns>
		public ChartHitTestResult CreatePlotAreaHitTest()
		{
			// The plot area result carries no chart, series or element index.
			return Create(ChartObjectHit, ChartHitTestType.PlotArea);
		}

		#endregion 还原成其它类型


		/// <summary>
		/// 用选中文本的 HitTestResult 的节点来构建一个 ChartHitTestResult
		/// </summary>
		/// <param name="selectionElement">文本绘图对象</param>
		/// <returns>返回一个 ChartHitTestResult 的实例，在 ChartHitTestResult 当中会返回相应的选中的线性对象</returns>
		public static ChartHitTestResult FromElement(IDrawingObject selectionElement)
		{
			// 迭代向上寻找图表父类，提取父类以外，返回空，
			var drawingObject = (DrawingObject)selectionElement;
			// The nearest matching ancestor wins. A ChartObject returns its current
			// SelectedElement, and an element shape runs its own hit test. If the root is reached
			// with no match, the method returns null.
			while (drawingObject != null)
			{
				if (drawingObject is ChartObject chartObj) {
					return chartObj.SelectedElement;
				} else if (drawingObject is Drawing.ChartElementShape elementShape) {
					return elementShape.HitTest();
				}else if(drawingObject is Drawing.ChartShape chartShape) {
					// A plain chart shape gives a ChartArea result for its parent chart object,
					// with all indexes at -1.
					return new ChartHitTestResult ((ChartObject)chartShape._parent);
				}
				drawingObject = drawingObject._parent;
			}

			return null;
		}

		/// <summary>
		/// Up and down bars belong to a chart as a whole, so only the chart index is stored.
		/// </summary>
		internal static ChartHitTestResult FromStockChartUpBar(ChartObject chartObject, int chartIndex)
		{
			return new ChartHitTestResult(chartObject, ChartHitTestType.UpBars, chartIndex, -1, -1);
		}

		internal static ChartHitTestResult FromStockChartDownBar(ChartObject chartObject, int chartIndex)
		{
			return new ChartHitTestResult(chartObject, ChartHitTestType.DownBars, chartIndex, -1, -1);
		}

		/// <summary>
		/// The default point index of -1 marks a hit on the series rather than on one point.
		/// </summary>
		internal static ChartHitTestResult FromDataPoint(ChartObject chartObject, int chartIndex, int seriesIndex, int dataPointIndex = -1)
		{
			return new ChartHitTestResult(chartObject, ChartHitTestType.DataPoint, chartIndex, seriesIndex, dataPointIndex);
		}

		internal static ChartHitTestResult FromDataLabel(ChartObject chartObject, int chartIndex, int seriesIndex, int dataPointIndex = -1)
		{
			return new ChartHitTestResult(chartObject, ChartHitTestType.DataLabel, chartIndex, seriesIndex, dataPointIndex);
		}

		internal static ChartHitTestResult FromLeaderLine(ChartObject chartObject, int chartIndex, int seriesIndex, int dataPointIndex = -1)
		{
			return new ChartHitTestResult(chartObject, ChartHitTestType.LeaderLine, chartIndex, seriesIndex, dataPointIndex);
		}

		/// <summary>
		/// The index is the error bars index, which ErrorBarsHit and the ErrorBars property later
		/// use.
		/// </summary>
		internal static ChartHitTestResult FromErrorBars(ChartObject chartObject, int chartIndex, int seriesIndex, int index)
		{
			return new ChartHitTestResult(chartObject, ChartHitTestType.ErrorBars, chartIndex, seriesIndex, index);
		}

		internal static ChartHitTestResult FromHiLoLine(ChartObject chartObject, int chartIndex)
		{
			return new ChartHitTestResult(chartObject, ChartHitTestType.HiLoLine, chartIndex, -1);
		}

		internal static ChartHitTestResult FromDropLine(ChartObject chartObject, int chartIndex)
		{
			return new ChartHitTestResult(chartObject, ChartHitTestType.DropLines, chartIndex, -1);
		}

		internal static ChartHitTestResult FromSeriesLine(ChartObject chartObject, int chartIndex, int seriesIndex)
		{
			return new ChartHitTestResult(chartObject, ChartHitTestType.SeriesLine, chartIndex, -1);
		}

		/// <summary>
		/// The trendline index sits in the element slot. Index reads it from there, and the
		/// Trendline property passes it on.
		/// </summary>
		internal static ChartHitTestResult FromTrendLine(ChartObject chartObject, int chartIndex, int seriesIndex, int trendlineIndex)
		{
			return new ChartHitTestResult(chartObject, ChartHitTestType.TrendLine, chartIndex, seriesIndex, trendlineIndex);
		}

		internal static ChartHitTestResult FromTrendLineLabel(ChartObject chartObject, int chartIndex, int seriesIndex, int trendlineIndex)
		{
			return new ChartHitTestResult(chartObject, ChartHitTestType.TrendLineLabel, chartIndex, seriesIndex, trendlineIndex);
		}

		internal static ChartHitTestResult FromAxis(ChartObject chartObject, Axis axis)
		{
			// Stores the axis by its chart index and its position in the plot area. AxisHit
			// reverses this lookup.
			var chartIndex = chartObject.PlotArea.GetChartIndexFromAxis(axis);
			var index = chartObject.PlotArea.GetIndexOfAxis(axis);
			return new ChartHitTestResult(chartObject, ChartHitTestType.Axis, chartIndex, -1, index);
		}

		internal static ChartHitTestResult FromAxisTitle(ChartObject chartObject, Axis axis)
		{
			// Title hits differ from axis hits only in their type, so the axis result is reused
			// and its type replaced. The Axis property accepts all three types.
			var axisResult = FromAxis(chartObject, axis);
			axisResult._type = ChartHitTestType.AxisTitle;
			return axisResult;
		}

		internal static ChartHitTestResult FromAxisUnitTitle(ChartObject chartObject, Axis axis)
		{
			var axisResult = FromAxis(chartObject, axis);
			axisResult._type = ChartHitTestType.AxisUnitTitle;
			return axisResult;
		}

		internal static ChartHitTestResult FromDataTable(ChartObject chartObject)
		{
			// The chart index stays -1, so Chart returns null and GetSelectedChartType returns
			// Unspecified.
			var result = new ChartHitTestResult(chartObject);
			result._type = ChartHitTestType.DataTable;
			return result;
		}

		internal static ChartHitTestResult FromLegendEntry(ChartObject chartObject, int index, string text)
		{
			// The legend entry index goes into the element slot, where SeriesHit and
			// SeriesHitIndex resolve it. The shown text is kept in Text.
			var result = new ChartHitTestResult(chartObject);
			result._type = ChartHitTestType.Legend;
			result._dataPointIndex = index;
			result.Text = text;
			return result;
		}

		internal static ChartHitTestResult Create(ChartObject chartObject, ChartHitTestType type)
		{
			var result = new ChartHitTestResult(chartObject);
			result._type = type;
			result._dataPointIndex = -1;
			return result;
		}

		internal static ChartHitTestResult FromGridLine(ChartObject chartObject, Axis axis, bool isMajor)
		{
			// Stores the axis and chart indexes the same way FromAxis does. Because the type is
			// not an axis type, the Axis property still returns null.
			var result = new ChartHitTestResult(chartObject);
			result._type = isMajor ? ChartHitTestType.MajorGridlines : ChartHitTestType.MinorGridlines;
			result._dataPointIndex = chartObject.PlotArea.GetIndexOfAxis(axis);
			result._chartIndex = chartObject.PlotArea.GetChartIndexFromAxis(axis);
			return result;
		}

		public override bool Equals(HitTestResult other)
		{
			// Results that are not chart hit results are never equal. Only the type and the three
			// indexes are compared; the chart object and Text are not.
			var hit = other as ChartHitTestResult;
			return hit != null && (_type == hit._type &&
					_chartIndex == hit._chartIndex && _seriesIndex == hit._seriesIndex && _dataPointIndex == hit._dataPointIndex);
		}
	}
}
