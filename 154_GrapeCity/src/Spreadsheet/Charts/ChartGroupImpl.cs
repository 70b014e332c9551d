/*
 * Exposes the chart-group settings of one Chart that sits inside a ChartObject: histogram binning,
 * radar axis labels, doughnut hole, pie and of-pie options, gap and overlap, drop, high-low and
 * series lines, up-down bars, bubble options, and the axis group. Most setters first check that
 * the wrapped chart is of the expected subtype and that the value really changes. They then write
 * to the model and call NotifyUI, which repaints the chart object. Binning values live in the
 * layout of the plot area's visible series, and every binning setter also clears the data point
 * cache of the chart's first series before repainting. Changing AxisGroup rebuilds the plot area's
 * axes and may move this chart's content into another chart.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// 図表グループを表します。
	/// </summary>
	internal sealed class ChartGroupImpl : IChartGroup
	{
		/// <summary>
		/// Both references are stored as given and read by every member later; nothing here checks
		/// them for null.
		/// </summary>
		internal ChartGroupImpl(ChartObject chartObject, Chart chart)
		{
			_chartObject = chartObject;
			_chart = chart;
		}

		/// <summary>
		/// 表示系列のレイアウト設定を返す。
		/// </summary>
		private SeriesLayoutProperties GetLayoutProperty()
		{
			// Layout properties are reachable only through a ChartObjectEx with a visible series;
			// otherwise null is returned, and every binning member then falls back to its default
			// (Automatic, 0, NaN or false) and ignores sets.
			var chartEx = _chartObject as ChartObjectEx;
			if (chartEx != null)
			{
				var plotArea = chartEx.PlotArea;
				var series = plotArea.GetVisibleSeries();
				if (series != null)
				{
					return series.Layout;
				}
			}
			return null;
		}

		/// <summary>
		/// Label visibility is the inverse of the Deleted flag on the radar chart's category axis;
		/// charts that are not RadarChart report false and ignore sets.
		/// </summary>
		public bool ShowRadarAxisLabels
		{
			get
			{
				var chart = _chart as RadarChart;
				if (chart != null)
				{
					var axis = _chartObject.PlotArea.GetAxis(chart.CategoryAxisId);
					return axis != null && !axis.Deleted;
				}
				return false;
			}
			set
			{
				var chart = _chart as RadarChart;
				if (chart != null)
				{
					var axis = _chartObject.PlotArea.GetAxis(chart.CategoryAxisId);
					// Deleted == value means the axis is in the opposite state to the request (for
					// example value true while Deleted is true), so only a real change flips the
					// flag and repaints.
					if (axis != null && axis.Deleted == value)
					{
						axis.Deleted = !value;
						NotifyUI();
					}
				}
			}
		}

		public ITickLabels RadarAxisLabels
		{
			// Null when labels are hidden; the RadarChart cast only runs when ShowRadarAxisLabels
			// is true, which happens solely for a RadarChart.
			get { return ShowRadarAxisLabels ? new TickLabelsImpl(_chartObject.PlotArea.GetAxis(((RadarChart)_chart).CategoryAxisId), _chartObject) : null; }
		}

		/// <summary>
		/// Written into Overflow or Underflow when that bin is switched on without a specific
		/// value; NaN in those fields means the bin is off.
		/// </summary>
		private const double AUTO_OVERFLOW = double.PositiveInfinity;

		private ChartObject _chartObject;

		private Chart _chart;


		/// <summary>
		/// ビンの種類を取得または設定する。
		/// </summary>
		public BinsType BinsType
		{
			// Precedence is aggregation, then a nonzero BinCount, then a non-NaN BinSize, else
			// Automatic; for example BinCount 0 with BinSize 2.5 reads as BinSize.
			get
			{
				var prop = GetLayoutProperty();
				if (prop != null)
				{
					if (prop.HasAggregation)
					{
						return BinsType.Categorical;
					}
					else
					{
						var binning = prop.Binning;
						if (binning != null)
						{
							if (0 != binning.BinCount)
							{
								return BinsType.BinCount;
							}
							else if (!double.IsNaN(binning.BinSize))
							{
								return BinsType.BinSize;
							}
						}
					}
				}
				return BinsType.Automatic;
			}
			// Each mode clears the fields the getter checks for the other modes. As a result,
			// choosing BinCount while BinCount is still 0 reads back as Automatic until
			// BinsCountValue is set.
			set
			{
				SeriesLayoutProperties prop = GetLayoutProperty();
				if (prop != null)
				{
					switch (value)
					{
						case BinsType.Automatic:
							{
								var binning = prop.MutableBinning;
								binning.BinCount = 0;
								binning.BinSize = double.NaN;
								prop.HasAggregation = false;
							}
							break;
						case BinsType.BinCount:
							{
								var binning = prop.MutableBinning;
								binning.BinSize = double.NaN;
								prop.HasAggregation = false;
							}
							break;
						case BinsType.BinSize:
							{
								var binning = prop.MutableBinning;
								binning.BinCount = 0;
								prop.HasAggregation = false;
							}
							break;
						case BinsType.Categorical:
							{
								// Categorical discards the binning object entirely and turns
								// aggregation on.
								prop._binning = null;
								prop.HasAggregation = true;
							}
							break;
					}

					// Runs for every handled mode, even when the mode did not change, so the first
					// series is always recomputed and repainted.
					_chart[0].ResetDataPointCache();
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// ビンの数を取得または設定する。
		/// </summary>
		public int BinsCountValue
		{
			// Returns 0 without layout or binning, which is also the value BinsType treats as "not
			// count mode".
			get
			{
				var prop = GetLayoutProperty();
				return prop != null && prop.Binning != null ? prop.Binning.BinCount : 0;
			}
			set
			{
				var prop = GetLayoutProperty();
				// Does nothing when there is no binning object yet; the value is stored without a
				// range check.
				if (prop != null && prop.Binning != null && prop.Binning.BinCount != value)
				{
					prop.Binning.BinCount = value;
					_chart[0].ResetDataPointCache();
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// ビンの幅を取得または設定する。
		/// </summary>
		public double BinWidthValue
		{
			get { 
				var prop = GetLayoutProperty();
				// NaN stands for "no bin width", matching how BinsType reads BinSize.
				return prop != null && prop.Binning != null ? prop.Binning.BinSize : double.NaN;
			}
			set
			{
				var prop = GetLayoutProperty();
				// Because NaN never equals NaN, assigning NaN again still passes this check and
				// triggers a cache reset and repaint.
				if (prop != null && prop.Binning != null && prop.Binning.BinSize != value)
				{ 
					prop.Binning.BinSize = value;
					_chart[0].ResetDataPointCache();
					NotifyUI();
				}
			}
		}



		/// <summary>
		/// オーバーフロー ビンを使用するかどうかを取得または設定する。
		/// </summary>
		public bool BinsOverflowEnabled
		{
			get { 
				var prop = GetLayoutProperty();
				// The bin counts as enabled exactly when Overflow is not NaN.
				return prop != null && prop.Binning != null && !double.IsNaN(prop.Binning.Overflow);
			}
			set {
				var prop = GetLayoutProperty();
				// IsNaN == value holds only when the state must flip. For example, with Overflow
				// 10 and value true the check fails, and 10 is kept instead of being replaced by
				// infinity.
				if (prop != null && prop.Binning != null && double.IsNaN(prop.Binning.Overflow) == value)
				{
					prop.Binning.Overflow = value ? AUTO_OVERFLOW : double.NaN;
					_chart[0].ResetDataPointCache();
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// オーバーフロー ビンの値を取得または設定する。
		/// </summary>
		public double BinsOverflowValue
		{
			get {
				var prop = GetLayoutProperty();
				return prop != null && prop.Binning != null ? prop.Binning.Overflow : double.NaN;
			}
			set
			{
				// A NaN value is routed to disabling the bin rather than being compared and
				// stored.
				if (double.IsNaN(value))
				{
					BinsOverflowEnabled = false;
					return;
				}
				var prop = GetLayoutProperty();
				if (prop != null && prop.Binning != null && prop.Binning.Overflow != value)
				{
					prop.Binning.Overflow = value;
					_chart[0].ResetDataPointCache();
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// アンダーフロー ビンを使用するかどうかを取得または設定する。
		/// </summary>
		public bool BinsUnderflowEnabled
		{
			get
			{
				var prop = GetLayoutProperty();
				// The bin counts as enabled exactly when Underflow is not NaN; enabling writes the
				// same positive infinity used for overflow.
				return prop != null && prop.Binning != null && !double.IsNaN(prop.Binning.Underflow);
			}
			set
			{
				var prop = GetLayoutProperty();
				if (prop != null && prop.Binning != null && double.IsNaN(prop.Binning.Underflow) == value)
				{
					prop.Binning.Underflow = value ? AUTO_OVERFLOW : double.NaN;
					_chart[0].ResetDataPointCache();
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// アンダーフロー ビンの値を取得または設定する。
		/// </summary>
		public double BinsUnderflowValue
		{
			get
			{
				var prop = GetLayoutProperty();
				return prop != null && prop.Binning != null ? prop.Binning.Underflow : double.NaN;
			}
			set
			{
				// Unlike BinsOverflowValue, NaN is stored directly here, which disables the bin
				// because enabled means non-NaN.
				var prop = GetLayoutProperty();
				if (prop != null && prop.Binning != null && prop.Binning.Underflow != value)
				{
					prop.Binning.Underflow = value;
					_chart[0].ResetDataPointCache();
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// ドーナツの穴の大きさを取得または設定する。
		/// </summary>
		public int DoughnutHoleSize
		{
			get {
				var chart = _chart as DoughnutChart;
				// Returns 0 for charts that are not doughnuts; the setter stores any value without
				// a range check.
				return chart?.HoleSizeInternal ?? 0;
			}
			set
			{
				var chart = _chart as DoughnutChart;
				if(chart != null && chart.HoleSizeInternal != value)
				{
					chart.HoleSizeInternal = value;
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// 系列のコレクションを返す。
		/// </summary>
		public ISeriesCollection Series { get { return new SeriesCollection(_chartObject, false, _chart); } }

		/// <summary>
		/// 軸グループを取得または設定する。
		/// </summary>
		public AxisGroup AxisGroup
		{
			get { return ChartHelper.GetAxisGroup(_chartObject, _chart); }
			set
			{
				ChartObject chartObject = _chartObject;
				Chart chart = _chart;
				ChartType chartType;
				// Acts only for chart types that allow moving between groups, and only when the
				// requested group differs from the current one.
				if (SupportChangeAxisGroup(out chartType) && ChartHelper.GetAxisGroup(chartObject, chart) != value)
				{
					PlotArea plotArea = chartObject.PlotArea;
					bool isPrimary = value == AxisGroup.Primary;
					// Moving to the secondary group requires at least two charts in the plot area;
					// with a single chart the request is silently ignored.
					if (isPrimary || plotArea.ChartCount > 1)
					{
						// Looks for an existing chart of the same type in the destination group;
						// when one is found it takes over this chart's content, this chart is
						// removed, and the axis binding below applies to the target.
						Chart targetChart = ChartCommand.ChangeChartTypeCommand.FindTargetChart(chartType, !isPrimary, plotArea);
						ChartType[] types = GetAxesChartType(chartObject, chart, chartType, isPrimary);
						// same is true when no chart needs primary axes after the move. Both sides
						// unspecified gives null, which clears the axes. One side unspecified
						// gives a one-element array, for example primary Unspecified and secondary
						// Line gives {Line}.
						bool same = types[0] == ChartType.Unspecified;
						types =
							same
							? types[1] == ChartType.Unspecified
								? null
								: new ChartType[] { types[1] }
							: types[1] == ChartType.Unspecified
								? new ChartType[] { types[0] }
								: types;
						if (types == null)
						{
							plotArea.ClearAxes();
						}
						else
						{
							ChartHelper.ReinitAxes(chartObject.Worksheet.Workbook, chartObject, types);
						}
						if (targetChart != null)
						{
							targetChart.PickUpFrom(chartObject, chartObject, chartObject.Worksheet, chart, false, chartType);
							plotArea.RemoveChartAt(plotArea.GetChartIndex(chart), false);
							chart = targetChart;
						}
						Axis axis, valueAxisPrimary, dateAxis, valueAxisSecondary;
						SeriesAxis serAxis;
						// Returns the primary category and value axes, the secondary category and
						// value axes, and the series axis.
						plotArea.GetAxes(out axis, out valueAxisPrimary, out dateAxis, out valueAxisSecondary, out serAxis);
						if (isPrimary)
						{
							if (valueAxisPrimary != null)
							{
								chart.SetCategoryAxis(axis);
								chart.SetValueAxis((IValueAxis)valueAxisPrimary);
							}
						}
						else if (same)
						{
							if (valueAxisPrimary != null)
							{
								IValueAxis axisV = (IValueAxis)valueAxisPrimary;
								for (int i = 0, n = plotArea.ChartCount; i < n; i++)
								{
									Chart c = plotArea.GetChart(i);
									c.SetCategoryAxis(axis);
									c.SetValueAxis(axisV);
								}
							}

						}
						else
						{
							if (valueAxisSecondary != null)
							{
								chart.SetCategoryAxis(dateAxis);
								chart.SetValueAxis((IValueAxis)valueAxisSecondary);
							}
						}

						// Repaints only when the move was actually carried out.
						NotifyUI();
					}
				}
			}
		}

		/// <summary>
		/// 変更可能なチャートタイプならば true を返す。
		/// </summary>
		private bool SupportChangeAxisGroup(out ChartType chartType)
		{
			ChartObject chartObject = _chartObject;
			Chart chart = _chart;
			// ChartEx and 3D charts cannot change axis group, so chartType is reported as
			// Unspecified.
			if (chart is ChartEx || chart.Is3D)
			{
				// 非対応
				chartType = ChartType.Unspecified;
				return false;
			}

			// The type is derived from the first series, or with null when the chart has no
			// series, and is handed back to the AxisGroup setter.
			chartType = _chart.GetChartType(_chartObject, chart.Count > 0 ? chart[0] : null);
			switch (chartType)
			{
				case ChartType.SurfaceTopView:
				case ChartType.SurfaceTopViewWireframe:
				case ChartType.StockHLC:
				case ChartType.StockOHLC:
				case ChartType.StockVHLC:
				case ChartType.StockVOHLC:
					return false;
				default:
					break;
			}
			return true;
		}

		/// <summary>
		/// 変更後の軸グループに属する図表と軸のチャートタイプを列挙する。
		/// </summary>
		/// <returns>チャートタイプの配列。[0] が第一軸グループ、[1] が第二軸グループ。 ChartType.Unspecified なら未指定。</returns>
		private ChartType[] GetAxesChartType(ChartObject chartObject, Chart chart, ChartType chartType, bool isPrimary)
		{
			PlotArea plotArea = chartObject.PlotArea;
			// Slot 0 is the primary group and slot 1 the secondary. Slots are seeded with the
			// moved chart's type in its new group, then filled by every other chart in its current
			// group.
			ChartType[] ret = new ChartType[2] { ChartType.Unspecified, ChartType.Unspecified };
			ChartCommand.ChangeChartTypeCommand.UpdateAxesChartType(ret, chartType, !isPrimary);
			for (int i = 0, n = plotArea.ChartCount; i < n; i++)
			{
				Chart c = plotArea.GetChart(i);
				if (c != chart)
				{
					ChartType t = c.GetChartType(chartObject, c.Count > 0 ? c[0] : null);
					ChartCommand.ChangeChartTypeCommand.UpdateAxesChartType(ret, t, ChartHelper.GetAxisGroup(chartObject, c) == AxisGroup.Secondary);
				}
			}
			return ret;
		}



		/// <summary>
		/// DownBars and UpBars share UpDownBarsImpl, distinguished only by the false or true flag.
		/// </summary>
		public IUpDownBars DownBars { get { return new UpDownBarsImpl(_chartObject, _chart, false); } }

		public IDropLines DropLines { get { return new DropLinesImpl(_chartObject, _chart); } }

		public int FirstSliceAngle
		{
			get { 
				var chart = _chart as PieChart;
				return chart != null ? chart.GetFirstSliceAngle(_chartObject) : 0;
			}
			set
			{
				var chart = _chart as PieChart;
				// Angles outside 0 to 360 inclusive are ignored silently, as are non-pie charts.
				if (chart != null && 0 <= value && value <= 360)
				{
					int angle = chart.GetFirstSliceAngle(_chartObject);
					if (angle != value)
					{
						chart.SetFirstSliceAngle(_chartObject, value);
						NotifyUI();
					}
				}
			}
		}

		/// <summary>
		/// 要素の間隔を取得または設定する。
		/// </summary>
		public int GapWidth
		{
			// 150 is the value reported when no gap width is stored.
			get { return _chart.GetGapWidth(_chartObject, 150); }
			set
			{
				// Comparing against a -1 default means an unset gap width always differs from any
				// valid value. For example, setting 150 on an unset chart writes 150 explicitly
				// even though the getter already reported 150.
				if (0 <= value && value <= 500 && _chart.GetGapWidth(_chartObject, -1) != value)
				{
					_chart.SetGapWidth(_chartObject, value);
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// 通知。
		/// </summary>
		private void NotifyUI()
		{
			// The only side effect of every setter is this repaint of the chart object.
			_chartObject.Repaint();
		}



		/// <summary>
		/// 降下線を表示するかどうかを取得または設定する。
		/// </summary>
		public bool ShowDropLines
		{
			// A line counts as shown exactly when its shape properties object exists; enabling
			// fetches the chart object's properties for that element, and disabling drops them.
			get { return _chart.DropLines != null; }
			set
			{
				if (value == this.ShowDropLines)
				{
					// no change
				}
				else
				{
					if (value)
					{
						// create
						_chart.DropLines = _chartObject.GetChartElementSpPr(ChartElement.DropLine, _chart);
					}
					else
					{
						// delete
						_chart.DropLines = null;
					}
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// 高低線を表示するかどうかを取得または設定する。
		/// </summary>
		public bool ShowHiLoLines
		{
			get { return _chart.HiLowLines != null; }
			set
			{
				if (value == this.ShowHiLoLines)
				{
					// no change
				}
				else
				{
					if (value)
					{
						// create
						_chart.HiLowLines = _chartObject.GetChartElementSpPr(ChartElement.HiLoLine, _chart);
					}
					else
					{
						// delete
						_chart.HiLowLines = null;
					}
					NotifyUI();
				}
			}

		}

		/// <summary>
		/// 区分線を表示するかどうかを取得または設定する。
		/// </summary>
		public bool ShowSeriesLines
		{
			get { return _chart.SeriesLine != null; }
			set
			{
				if (value == this.ShowSeriesLines)
				{
					// no change
				}
				else
				{
					_chart.SeriesLine = value ? _chartObject.GetChartElementSpPr(ChartElement.SeriesLine, _chart) : null;
					NotifyUI();
				}
			}
		}


		/// <summary>
		/// ローソクを表示するかどうかを取得または設定する。
		/// </summary>
		public bool ShowUpDownBars
		{
			get { return _chart.UpDownBars != null; }
			set
			{
				if (value == this.ShowUpDownBars)
				{
					// no change
				}
				else
				{
					if (value)
					{
						// create
						_chart.UpDownBars = UpDownBars.CreateDefault(_chartObject, _chart);
					}
					else
					{
						// delete
						_chart.UpDownBars = null;
					}
					NotifyUI();
				}
			}
		}

		public IHiLoLines HiLoLines { get { return new HiLoLinesImpl(_chartObject, _chart); } }

		/// <summary>
		/// 系列の重なりを取得または設定する。
		/// </summary>
		public int Overlap
		{
			get { return _chart.Overlap; }
			set
			{
				// Values outside -100 to 100 are ignored silently.
				if (-100 <= value && value <= 100 && _chart.Overlap != value)
				{
					_chart.Overlap = value;
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// 補助プロットの大きさを取得または設定する。
		/// </summary>
		public int SecondPlotSize
		{
			get
			{
				var chart = _chart as OfPieChart;
				return chart != null ? chart.SecondPieSize : 0;
			}
			set
			{
				var chart = _chart as OfPieChart;
				// Only of-pie charts take a size, and only in the range 5 to 200.
				if (chart != null && chart.SecondPieSize != value && 5 <= value && value <= 200)
				{
					chart.SecondPieSize = value;
					NotifyUI();
				}
			}
		}

		public ISeriesLines SeriesLines { get { return new SeriesLinesImpl(_chartObject, _chart); } }

		/// <summary>
		/// 系列の分割方法を取得または設定する。
		/// </summary>
		public ChartSplitType SplitType
		{
			get
			{
				var chart = _chart as OfPieChart;
				if (chart != null)
				{
					// Any model value not listed, including Position, reads as Position;
					// non-of-pie charts also read as Position.
					switch (chart.SplitType)
					{
						case GrapeCity.Spreadsheet.Charts.SplitType.Custom:
							return ChartSplitType.Custom;
						case GrapeCity.Spreadsheet.Charts.SplitType.Percentage:
							return ChartSplitType.PercentValue;
						case GrapeCity.Spreadsheet.Charts.SplitType.Value:
							return ChartSplitType.Value;
					}
				}
				return ChartSplitType.Position;
			}
			set
			{
				var chart = _chart as OfPieChart;
				// Compares through the getter, so the public value and the model split type stay
				// in step.
				if (chart != null && this.SplitType != value)
				{
					switch (value)
					{
						case ChartSplitType.Custom:
							chart.SplitType = GrapeCity.Spreadsheet.Charts.SplitType.Custom;
							break;
						case ChartSplitType.PercentValue:
							chart.SplitType = GrapeCity.Spreadsheet.Charts.SplitType.Percentage;
							break;
						case ChartSplitType.Value:
							chart.SplitType = GrapeCity.Spreadsheet.Charts.SplitType.Value;
							break;
						default:
							chart.SplitType = GrapeCity.Spreadsheet.Charts.SplitType.Position;
							break;
					}
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// 分割の基準値を取得または設定する。
		/// </summary>
		public double SplitValue
		{
			get
			{
				var chart = _chart as OfPieChart;
				// NaN for charts that are not of-pie; the setter stores any value.
				return chart != null ? chart.SplitPos : double.NaN;
			}
			set
			{
				var chart = _chart as OfPieChart;
				if (chart != null && chart.SplitPos != value)
				{
					chart.SplitPos = value;
					NotifyUI();
				}
			}
		}

		public IUpDownBars UpBars { get { return new UpDownBarsImpl(_chartObject, _chart, true); } }

		/// <summary>
		/// 要素ごとに色を変えるかどうかを取得または設定する。
		/// </summary>
		public bool VaryByCategories
		{
			get { return _chart.VaryColors; }
			set
			{
				Chart chart = _chart;
				if (chart.VaryColors != value)
				{
					var chartObject = _chartObject;
					// VaryColors is the stored flag, while VaryByCategories is the effective
					// result for this chart object; the two may disagree.
					bool oldValue = chart.VaryByCategories(chartObject);
					chart.VaryColors = value;
					// Series are reworked only when the effective result changes. If only the flag
					// flips, it is stored without a repaint.
					if (chart.VaryByCategories(chartObject) != oldValue)
					{
						// Only the series count is used here, and the repaint happens only when
						// there is at least one series.
						int chartCount = chart.Count;
						if (chartCount > 0)
						{
							for (int i = 0; i < chartCount; i++)
							{
								var s = chart[i];
								if (!value)
								{
									// false になる場合には、シリーズの塗りつぶしの色を使って全系列を表示するように、系列の書式を null にする。
									for (int j = 0, m = s.GetCustomDataPointCount(); j < m; j++)
									{
										s.GetCustomDataPoint(j).ShapeProperties = null;
									}
								}
								// Reapplies the per-type defaults of each series after the colour
								// mode changes.
								s.Initialize(chartObject, chart, chart.GetChartType(chartObject, s));
							}
							NotifyUI();
						}
					}
				}
			}
		}

		/// <summary>
		/// バブルの大きさが表す値を取得または設定する。
		/// </summary>
		public SizeRepresents SizeRepresents
		{
			get
			{
				// Non-bubble charts report Area, false and 0 for the bubble settings and ignore
				// sets; BubbleScale takes any value.
				var chart = _chart as BubbleChart;
				return chart != null ? chart.SizeRepresents : SizeRepresents.Area;
			}
			set
			{
				var chart = _chart as BubbleChart;
				if (chart != null && chart.SizeRepresents != value)
				{
					chart.SizeRepresents = value;
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// 負のバブルを表示するかどうかを取得または設定する。
		/// </summary>
		public bool ShowNegativeBubbles
		{
			get
			{
				var chart = _chart as BubbleChart;
				return chart != null && chart.ShowNegativeBubbles;
			}
			set
			{
				var chart = _chart as BubbleChart;
				if (chart != null && chart.ShowNegativeBubbles != value)
				{
					chart.ShowNegativeBubbles = value;
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// バブルの拡大率を取得または設定する。
		/// </summary>
		public int BubbleScale
		{
			get
			{
				var chart = _chart as BubbleChart;
				return chart != null ? chart.BubbleScale : 0;
			}
			set
			{
				var chart = _chart as BubbleChart;
				if (chart != null && chart.BubbleScale != value)
				{
					chart.BubbleScale = value;
					NotifyUI();
				}
			}
		}
	}
}
