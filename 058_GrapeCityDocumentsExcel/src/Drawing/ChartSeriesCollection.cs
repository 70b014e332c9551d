/*
 * Keeps a chart's list of data series and builds those series either from worksheet cell ranges or
 * from a loaded chart model. Building runs through FillSeriesFromSheet, which either links a pivot
 * table and makes anchors with BuildPivotSeries, or splits the data into name, category and value
 * ranges (BuildSeriesRanges, DetectSeriesLayout, DetectRanges) and turns them into one AnchorEnd
 * per series (CreateSeriesAnchors). CreateSeries then makes ChartSeries objects by chart kind and
 * sets their name, X value and value formulas. The plotBy field is set as a side effect of
 * BuildSeriesRanges and is read later by CreateSeriesAnchors, RangesAligned and
 * CreateHierarchySeries, so those must run after it. Six cached axis ranges are recomputed by the
 * Update methods and report changes through chart.HandleChange, and most lookups go through the
 * filtering in GetVisibleSeries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Resources;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class ChartSeriesCollection : ChartObjectHolder
	{
		#region プロトタイプ宣言
		/// <summary>
		/// In the code shown here it is used once, to warn when FillSeriesFromSheet receives more
		/// than one data range.
		/// </summary>
		protected static readonly ILogger logger = LogHelper.GetLogger<ChartSeriesCollection>();
		private readonly ChartObject chart;
		/// <summary>
		/// Backing list in insertion order. GetVisibleSeries can hand back this very instance
		/// rather than a new list when no filtering applies, so a caller that changes that result
		/// changes the collection.
		/// </summary>
		private readonly List<ChartSeries> seriesList = new List<ChartSeries>();

		/// <summary>
		/// These six ranges are replaced only through their properties, so every change reaches
		/// chart.HandleChange; the Update methods below are what compute them.
		/// </summary>
		private AxisScaleRange primaryValuesMinMax = new AxisScaleRange();
		private AxisScaleRange secondaryValuesMinMax = new AxisScaleRange();
		private AxisScaleRange primaryXValuesMinMax = new AxisScaleRange();
		private AxisScaleRange secondaryXValuesMinMax = new AxisScaleRange();
		private AxisScaleRange primaryStackValuesMinMax = new AxisScaleRange();
		private AxisScaleRange secondaryStackValuesMinMax = new AxisScaleRange();

		/// <summary>
		/// Null until BuildSeriesRanges runs; the PlotBy property reports Columns while it is null.
		/// </summary>
		private RowCol? plotBy; // データ系列の方向
		#endregion

		#region 初期化
		public ChartSeriesCollection(ChartObject chart)
		{
			this.chart = chart;
		}
		#endregion

		#region プロパティ
		public ChartObject Extension => chart;
		#endregion

		/// <summary>
		/// Counts the series that pass GetAllSeries' filtering, so it can be smaller than
		/// SeriesItems.Count.
		/// </summary>
		public int Count => GetAllSeries().Count;

		#region データソース

		#region 共通メソッド

		/// <summary>
		/// Extends the existing series with extra cells: the first range is cut into one-column
		/// (Columns) or one-row slices, and the slices are handed out to the series in list order.
		/// With withCategories, slice 0 is kept for categories and appended to every series that
		/// has X references. Example: a 4-row by 3-column range with Columns and withCategories
		/// gives three slices; series 0 gets slice 1, series 1 gets slice 2, and later series get
		/// no value slice because next reaches parts.Count.
		/// </summary>
		public void FillSeriesRanges(string sheetName, List<CellRange4> ranges, RowCol rowCol, bool withCategories)
		{
			var parts = SplitRanges(sheetName, ranges, rowCol);
			if (parts.Count == 0) return;
			// next is the index of the first slice not yet handed out; slice 0 is skipped when it
			// holds categories.
			int next = withCategories ? 1 : 0;
			CellReference first = parts[0];
			for (int index = 0; index < seriesList.Count; index++)
			{
				ChartSeries series = seriesList[index];
				// A series without value references neither receives nor uses up a slice.
				if (series.ValueReferences != null && series.ValueReferences.Count > 0 && next < parts.Count)
				{
					List<CellReference> values = new List<CellReference>(series.ValueReferences);
					CellReference part = parts[next++];
					values.Add(ChartTypeHelper.CreateCellRange(sheetName, part.Row, part.Column, part.RowCount, part.ColumnCount));
					// The old references plus the new slice are joined back into a single formula
					// and stored on the series.
					series.SetValuesFormula(ChartTypeHelper.FormatRanges(values, false), false);
				}
				// A bubble series takes the next slice after its value slice as bubble sizes, so
				// each bubble series uses up two slices.
				if (ChartTypeHelper.IsBubbleType(series.ChartType) && series.BubbleSizeReferences != null && series.BubbleSizeReferences.Count > 0 && next < parts.Count)
				{
					List<CellReference> sizes = new List<CellReference>(series.BubbleSizeReferences);
					CellReference part = parts[next++];
					sizes.Add(ChartTypeHelper.CreateCellRange(sheetName, part.Row, part.Column, part.RowCount, part.ColumnCount));
					series.SetBubbleSizesFormula(ChartTypeHelper.FormatRanges(sizes, false), false);
				}
				// This step does not check next: the same category slice is added to every series
				// with X references.
				if (withCategories && series.XValueReferences != null && series.XValueReferences.Count > 0)
				{
					List<CellReference> categories = new List<CellReference>(series.XValueReferences);
					categories.Add(ChartTypeHelper.CreateCellRange(sheetName, first.Row, first.Column, first.RowCount, first.ColumnCount));
					series.SetXValuesFormula(ChartTypeHelper.FormatRanges(categories, false), false);
				}
			}
		}
		#endregion

		#region 系列
		public ChartSeries this[int index] => GetSeriesAt(index);

		public ChartSeries this[string name] => GetSeriesByName(name);

		/// <summary>
		/// Returns null and adds nothing while the chart is linked to a pivot table. Otherwise it
		/// appends an empty series with no chart type or axis group, passing -1 as the last
		/// constructor argument, and then notifies the chart of a collection change.
		/// </summary>
		public ChartSeries AddSeries()
		{
			if (Extension.LinkedTable != null)
				return null;

			ChartSeries series = new ChartSeries(this, null, null, -1);
			seriesList.Add(series);
			chart.HandleChange(ChartObjectKind.SeriesCollection, this, "Collection", null, null);

			return series;
		}

		public IEnumerator<ChartSeries> GetSeriesEnumerator() => GetAllSeries().GetEnumerator();

		#endregion

		/// <summary>
		/// Each of these setters stores and notifies only when the new value differs from the
		/// stored one by AxisScaleRange's != operator, so assigning an equal value raises no
		/// change.
		/// </summary>
		public AxisScaleRange PrimaryValuesMinMax
		{
			get => primaryValuesMinMax;
			set
			{
				if (value != primaryValuesMinMax)
				{
					primaryValuesMinMax = value;
					chart.HandleChange(ChartObjectKind.SeriesCollection, this, "PrimaryValuesMinMax", null, null);
				}
			}
		}

		public AxisScaleRange SecondaryValuesMinMax
		{
			get => secondaryValuesMinMax;
			set
			{
				if (value != secondaryValuesMinMax)
				{
					secondaryValuesMinMax = value;
					chart.HandleChange(ChartObjectKind.SeriesCollection, this, "SecondaryValuesMinMax", null, null);
				}
			}
		}

		public AxisScaleRange PrimaryStackValuesMinMax
		{
			get => primaryStackValuesMinMax;
			set
			{
				if (value != primaryStackValuesMinMax)
				{
					primaryStackValuesMinMax = value;
					chart.HandleChange(ChartObjectKind.SeriesCollection, this, "PrimaryStackValuesMinMax", null, null);
				}
			}
		}

		public AxisScaleRange SecondaryStackValuesMinMax
		{
			get => secondaryStackValuesMinMax;
			set
			{
				if (value != secondaryStackValuesMinMax)
				{
					secondaryStackValuesMinMax = value;
					chart.HandleChange(ChartObjectKind.SeriesCollection, this, "SecondaryStackValuesMinMax", null, null);
				}
			}
		}

		public AxisScaleRange PrimaryXValuesMinMax
		{
			get => primaryXValuesMinMax;
			set
			{
				if (value != primaryXValuesMinMax)
				{
					primaryXValuesMinMax = value;
					chart.HandleChange(ChartObjectKind.SeriesCollection, this, "PrimaryXValuesMinMax", null, null);
				}
			}
		}

		public AxisScaleRange SecondaryXValuesMinMax
		{
			get => secondaryXValuesMinMax;
			set
			{
				if (value != secondaryXValuesMinMax)
				{
					secondaryXValuesMinMax = value;
					chart.HandleChange(ChartObjectKind.SeriesCollection, this, "SecondaryXValuesMinMax", null, null);
				}
			}
		}

		internal List<ChartSeries> SeriesItems => seriesList;

		/// <summary>
		/// データ系列の方向を取得します。
		/// </summary>
		internal RowCol PlotBy
		{
			// Falls back to Columns when no layout has been built yet.
			get
			{
				if (!plotBy.HasValue)
					return RowCol.Columns;
				return plotBy.Value;
			}
		}

		/// <summary>
		/// 指定された系列が、非表示以外の系列の一覧のどこにあるかを表すインデックスを取得します。
		/// </summary>
		/// <param name="series">データ系列</param>
		/// <returns>
		/// 系列のインデックスです。見つからない場合は-1を返します。
		/// </returns>
		public int IndexOfSeries(ChartSeries series)
		{
			ChartSeries target = series;

			// A series set to plot visible cells only that has hidden values is reported as
			// absent, even if it is present in the list.
			if (target.PlotVisibleOnly && target.HasHiddenValues)
			{
				return -1;
			}
			int index = 0;
			foreach (var item in GetAllSeries())
			{
				if (series == item)
				{
					return index;
				}
				index++;
			}
			return -1;
		}
		/// <summary>
		/// Position in the unfiltered backing list, with no visibility or axis filtering.
		/// </summary>
		internal int IndexOfInList(ChartSeries series) => seriesList.IndexOf(series);

		/// <summary>
		/// SeriesCollection をフィルタして返します。
		/// </summary>
		internal List<ChartSeries> GetVisibleSeries(bool visibleOnly = true, AxisGroup? axisGroup = null)
		{
			if (visibleOnly)
			{
				int startRow = chart.Owner.FromRowIndex;
				int endRow = chart.Owner.ToRowIndex;
				int startColumn = chart.Owner.FromColumnIndex;
				int endColumn = chart.Owner.ToColumnIndex;
				if (startRow >= 0 && endRow >= 0 && startColumn >= 0 && endColumn >= 0)
				{
					// The span is end minus start, but never less than 1: rows 2 to 3 give a
					// height of 1, and rows 2 to 7 give 5.
					var range = chart.Owner.OwnerWorksheet.Range[
						startRow,
						startColumn,
						endRow - startRow > 1 ? endRow - startRow : 1,
						endColumn - startColumn > 1 ? endColumn - startColumn : 1];
					visibleOnly = !range.EntireRows.Hidden && !range.EntireColumns.Hidden;
				}
			}
			if (visibleOnly)
			{
				return new List<ChartSeries>(seriesList.Where(delegate(ChartSeries series)
				{
					if (!series.HasHiddenValues && (!axisGroup.HasValue || series.AxisGroup == axisGroup.Value)) // 非表示ではないか、目的の軸
						return true;
					return false;
				}));
			}
			else
			{
				if (axisGroup != null)
				{
					return new List<ChartSeries>(seriesList.Where(s => s.AxisGroup == axisGroup.Value));
				}
				else
				{
					// No filter at all: the live backing list is returned, not a copy.
					return seriesList;
				}
			}
		}

		/// <summary>
		/// Both helpers use chart.SeriesVisible as the visibleOnly flag, so the chart setting
		/// decides whether hidden series are skipped.
		/// </summary>
		internal List<ChartSeries> GetSeriesByAxis(AxisGroup axisGroup) => GetVisibleSeries(chart.SeriesVisible, axisGroup);

		internal List<ChartSeries> GetAllSeries() => GetVisibleSeries(chart.SeriesVisible);

		/// <summary>
		/// 指定された範囲から、系列名・カテゴリ・値の範囲を検出します。
		/// </summary>
		/// <returns>系列が列方向に並ぶ場合はtrueを、そうでなければfalseを返します。</returns>
		private bool DetectSeriesLayout(DrawingContext sheet, int row, int column, int rowCount, int columnCount, out CellRange4? nameRange, out CellRange4? categoryRange, out CellRange4? valueRange)
		{
			bool isName = DetectRanges(sheet, row, column, rowCount, columnCount, out nameRange, out categoryRange, out valueRange);

			if (ChartTypeHelper.GetChartTypeKind(chart.ChartKind) > 1 && !categoryRange.HasValue && valueRange.HasValue)
			{
				CellRange4 values = valueRange.Value;
				if (isName)
				{
					if (values.ColumnCount > 1)
					{
						// Needs at least two value columns, so that one column remains as values
						// after the split.
						categoryRange = new CellRange4(values.Row, values.Column, values.RowCount, 1);
						valueRange = new CellRange4(values.Row, values.Column + 1, values.RowCount, values.ColumnCount - 1);

						if (nameRange.HasValue)
						{
							var names = nameRange.Value;
							nameRange = new CellRange4(names.Row, names.Column + 1, names.RowCount, names.ColumnCount - 1);
						}
					}
				}
				else
				{
					if (valueRange.Value.RowCount > 1)
					{
						categoryRange = new CellRange4(values.Row, values.Column, 1, values.ColumnCount);
						valueRange = new CellRange4(values.Row + 1, values.Column, values.RowCount - 1, values.ColumnCount);

						if (nameRange.HasValue)
						{
							var names = nameRange.Value;
							nameRange = new CellRange4(names.Row + 1, names.Column, values.RowCount - 1, names.ColumnCount);
						}
					}
				}
			}

			return isName;
		}

		/// <summary>
		/// Makes one anchor for each column item whose Placement is Index. Offset holds the series
		/// name, Shapes the values and Points the categories, the same roles that
		/// CreateSeriesAnchors gives them.
		/// </summary>
		private List<AnchorEnd> BuildPivotSeries(string sheetName, PivotTable2 table)
		{
			var result = new List<AnchorEnd>();
			int index = table.StartRow + table.ColLabelHeight;
			foreach (var item in table.ColItems)
			{
				if (item.Placement == PivotSubtotalType.Index)
				{
					AnchorEnd anchor = new AnchorEnd();
					anchor.Offset = ChartTypeHelper.CreateCellRange(sheetName, table.StartCol, index, table.RowLabelWidth, 1);
					anchor.Shapes.Add(ChartTypeHelper.CreateCellRange(sheetName, table.StartCol + table.RowLabelWidth, index, table.DataBodyRange.RowCount, 1));
					anchor.Points.Add(ChartTypeHelper.CreateCellRange(sheetName, table.StartCol + table.RowLabelWidth, table.StartRow, table.DataBodyRange.RowCount, table.ColLabelHeight));
					result.Add(anchor);
				}
				// The counter advances for every column item, skipped ones included, so an
				// anchor's position follows the item's position in the table.
				index++;
			}
			return result;
		}

		/// <summary>
		/// Only ranges[0] is used to find the layout; the other ranges are handled later in
		/// CreateSeriesAnchors. This is where plotBy is set, before CreateSeriesAnchors reads it.
		/// </summary>
		private List<AnchorEnd> BuildSeriesRanges(CellReference[] ranges, RowCol? rowCol = null, bool? hasSeriesNames = null, bool? hasCategories = null)
		{
			var sheet = chart.Owner.OwnerSheet.GetSheetDrawingContext(ranges[0]);
			var area = new CellRange4(ranges[0].Row, ranges[0].Column, ranges[0].RowCount, ranges[0].ColumnCount);
			CellRange4? nameRange = null;
			CellRange4? categoryRange = null;
			CellRange4? valueRange = null;
			if (!rowCol.HasValue)
			{
				bool rowNamePresent = DetectSeriesLayout(sheet, area.Row, area.Column, area.RowCount, area.ColumnCount, out nameRange, out categoryRange, out valueRange);
				// A true result means the series run down columns.
				plotBy = rowNamePresent ? RowCol.Columns : RowCol.Rows;
			}
			else
			{
				plotBy = rowCol.Value;
				// With an explicit direction and no name or category flags, the layout is still
				// detected. If the detected direction disagrees with the requested one, the name
				// and category ranges swap roles, because a header row in one direction is the
				// category axis in the other.
				if (!hasSeriesNames.HasValue && !hasCategories.HasValue && DetectSeriesLayout(sheet, area.Row, area.Column, area.RowCount, area.ColumnCount, out nameRange, out categoryRange, out valueRange) != (plotBy == RowCol.Columns))
				{
					// 正規化
					var temp = categoryRange;
					categoryRange = nameRange;
					nameRange = temp;
				}
			}

			// Explicit flags replace any detected layout with fixed geometry. A flag that is null
			// or false counts as absent, so for example hasSeriesNames = false with hasCategories
			// null falls through to the values-only case.
			if (hasSeriesNames.HasValue || hasCategories.HasValue)
			{
				if (plotBy == RowCol.Columns)
				{
					// Example for Columns with both flags over rows 0-4 and columns 0-3: names at
					// row 0, columns 1-3; categories at rows 1-4, column 0; values at rows 1-4,
					// columns 1-3.
					if (hasSeriesNames.HasValue && hasSeriesNames.Value && hasCategories.HasValue && hasCategories.Value)
					{
						nameRange = new CellRange4(area.Row, area.Column + 1, 1, area.ColumnCount - 1);
						categoryRange = new CellRange4(area.Row + 1, area.Column, area.RowCount - 1, 1);
						valueRange = new CellRange4(area.Row + 1, area.Column + 1, area.RowCount - 1, area.ColumnCount - 1);
					}
					else if (hasSeriesNames.HasValue && hasSeriesNames.Value)
					{
						nameRange = new CellRange4(area.Row, area.Column, 1, area.ColumnCount);
						categoryRange = null;
						valueRange = new CellRange4(area.Row + 1, area.Column, area.RowCount - 1, area.ColumnCount);
					}
					else if (hasCategories.HasValue && hasCategories.Value)
					{
						nameRange = null;
						categoryRange = new CellRange4(area.Row, area.Column, area.RowCount, 1);
						valueRange = new CellRange4(area.Row, area.Column + 1, area.RowCount, area.ColumnCount - 1);
					}
					else
					{
						nameRange = null;
						categoryRange = null;
						valueRange = new CellRange4(area.Row, area.Column, area.RowCount, area.ColumnCount);
					}
				}
				else
				{
					// By rows the roles flip: names run down the first column, categories across
					// the first row.
					if (hasSeriesNames.HasValue && hasSeriesNames.Value && hasCategories.HasValue && hasCategories.Value)
					{
						nameRange = new CellRange4(area.Row + 1, area.Column, area.RowCount - 1, 1);
						categoryRange = new CellRange4(area.Row, area.Column + 1, 1, area.ColumnCount - 1);
						valueRange = new CellRange4(area.Row + 1, area.Column + 1, area.RowCount - 1, area.ColumnCount - 1);
					}
					else if (hasSeriesNames.HasValue && hasSeriesNames.Value)
					{
						nameRange = new CellRange4(area.Row, area.Column, area.RowCount, 1);
						categoryRange = null;
						valueRange = new CellRange4(area.Row, area.Column + 1, area.RowCount, area.ColumnCount - 1);
					}
					else if (hasCategories.HasValue && hasCategories.Value)
					{
						nameRange = null;
						categoryRange = new CellRange4(area.Row, area.Column, 1, area.ColumnCount);
						valueRange = new CellRange4(area.Row + 1, area.Column, area.RowCount - 1, area.ColumnCount);
					}
					else
					{
						nameRange = null;
						categoryRange = null;
						valueRange = new CellRange4(area.Row, area.Column, area.RowCount, area.ColumnCount);
					}
				}
			}

			return CreateSeriesAnchors(ranges, plotBy, nameRange, categoryRange, valueRange);
		}

		/// <summary>
		/// Makes one anchor per column (or per row) of the first range, skipping those inside the
		/// category range. Each anchor takes its own slice of the name and value ranges plus the
		/// whole category range. Any further ranges are then either merged into these anchors or
		/// added as anchors of their own.
		/// </summary>
		private List<AnchorEnd> CreateSeriesAnchors(CellReference[] ranges, RowCol? rowCol, CellRange4? nameRange, CellRange4? categoryRange, CellRange4? valueRange)
		{
			var result = new List<AnchorEnd>();
			if (ranges == null || ranges.Length == 0)
				return result;

			string sheetName = ranges[0].SheetName;
			CellReference first = ranges[0];
			// A null direction is treated as Columns here.
			RowCol direction = rowCol ?? RowCol.Columns;
			if (valueRange.HasValue)
			{
				if (direction == RowCol.Columns)
				{
					for (int index = first.Column; index < first.Column + first.ColumnCount; index++)
					{
						if (categoryRange.HasValue && index >= categoryRange.Value.Column && index < categoryRange.Value.Column + categoryRange.Value.ColumnCount)
							continue;

						AnchorEnd anchor = new AnchorEnd();
						if (nameRange.HasValue)
						{
							// The name comes from the name range's rows, restricted to this
							// anchor's column.
							anchor.Offset = ChartTypeHelper.CreateCellRange(sheetName, nameRange.Value.Row, index, nameRange.Value.RowCount, 1);
						}
						anchor.Shapes.Add(ChartTypeHelper.CreateCellRange(sheetName, valueRange.Value.Row, index, valueRange.Value.RowCount, 1));
						if (categoryRange.HasValue)
						{
							anchor.Points.Add(ChartTypeHelper.CreateCellRange(sheetName, categoryRange.Value.Row, categoryRange.Value.Column, categoryRange.Value.RowCount, categoryRange.Value.ColumnCount));
						}
						result.Add(anchor);
					}
				}
				else
				{
					for (int index = first.Row; index < first.Row + first.RowCount; index++)
					{
						if (categoryRange.HasValue && index >= categoryRange.Value.Row && index < categoryRange.Value.Row + categoryRange.Value.RowCount)
							continue;

						AnchorEnd anchor = new AnchorEnd();
						if (nameRange.HasValue)
						{
							anchor.Offset = ChartTypeHelper.CreateCellRange(sheetName, index, nameRange.Value.Column, 1, nameRange.Value.ColumnCount);
						}
						anchor.Shapes.Add(ChartTypeHelper.CreateCellRange(sheetName, index, valueRange.Value.Column, 1, valueRange.Value.ColumnCount));
						if (categoryRange.HasValue)
						{
							// In the row direction only the category range's first row is used for
							// categories.
							anchor.Points.Add(ChartTypeHelper.CreateCellRange(sheetName, categoryRange.Value.Row, categoryRange.Value.Column, 1, categoryRange.Value.ColumnCount));
						}
						result.Add(anchor);
					}
				}

				// Extra ranges are merged cell by cell into the existing anchors only when
				// RangesAligned reports matching extents along the plot direction; otherwise every
				// extra column or row becomes a separate series.
				if (ranges.Length > 1)
				{
					if (RangesAligned(ranges))
					{
						if (plotBy == RowCol.Columns)
						{
							int start = valueRange.Value.Column;
							int count = valueRange.Value.ColumnCount;
							for (int current = start; current < start + count; current++)
							{
								if (categoryRange.HasValue && current == categoryRange.Value.Column)
									continue;

								// Anchors are looked up by their offset from the first value
								// column, which counts on result being ordered from that column.
								AnchorEnd anchor = result[current - start];
								for (int index = 1; index < ranges.Length; index++)
								{
									CellReference other = ranges[index];
									for (int r = other.Row; r < other.Row + other.RowCount; r++)
									{
										// Each extra cell is added as its own single-cell
										// reference, paired with the category cell on the same
										// row.
										anchor.Shapes.Add(ChartTypeHelper.CreateCellRange(sheetName, r, current, 1, 1));
										if (categoryRange.HasValue)
										{
											anchor.Points.Add(ChartTypeHelper.CreateCellRange(sheetName, r, categoryRange.Value.Column, 1, 1));
										}
									}
								}
								// Adds the anchor only if it is not already in the result.
								if (!result.Contains(anchor))
									result.Add(anchor);
							}
						}
						else
						{
							int start = valueRange.Value.Row;
							int count = valueRange.Value.RowCount;
							for (int current = start; current < start + count; current++)
							{
								if (categoryRange.HasValue && current == categoryRange.Value.Row)
									continue;

								AnchorEnd anchor = result[current - start];
								for (int index = 1; index < ranges.Length; index++)
								{
									CellReference other = ranges[index];
									for (int c = other.Column; c < other.Column + other.ColumnCount; c++)
									{
										anchor.Shapes.Add(ChartTypeHelper.CreateCellRange(sheetName, current, c, 1, other.ColumnCount));
										if (categoryRange.HasValue)
										{
											anchor.Points.Add(ChartTypeHelper.CreateCellRange(sheetName, current, categoryRange.Value.Column, 1, other.ColumnCount));
										}
									}
								}
								if (!result.Contains(anchor))
									result.Add(anchor);
							}
						}
					}
					else
					{
						// それ以外の場合は、複数の範囲をそれぞれ別のSeriesに保存します
						if (direction == RowCol.Columns)
						{
							// Unaligned extra ranges: each column of each extra range becomes a
							// new series. Its first cells are used as the name, taking as many
							// rows as the first range's name range, and no categories are
							// attached.
							for (int current = 1; current < ranges.Length; current++)
							{
								CellReference other = ranges[current];
								for (int c = other.Column; c < other.Column + other.ColumnCount; c++)
								{
									AnchorEnd anchor = new AnchorEnd();
									int nameSize = 0;
									if (nameRange.HasValue)
									{
										nameSize = nameRange.Value.RowCount;
										anchor.Offset = ChartTypeHelper.CreateCellRange(sheetName, other.Row, c, nameSize, 1);
									}
									// Example: an extra range at rows 10-14 with a one-row name
									// range gives a name at row 10 and values at rows 11-14.
									anchor.Shapes.Add(ChartTypeHelper.CreateCellRange(sheetName, other.Row + nameSize, c, other.RowCount - nameSize, 1));
									result.Add(anchor);
								}
							}
						}
						else
						{
							for (int current = 1; current < ranges.Length; current++)
							{
								CellReference other = ranges[current];
								for (int r = other.Row; r < other.Row + other.RowCount; r++)
								{
									AnchorEnd anchor = new AnchorEnd();
									int nameSize = 0;
									if (nameRange.HasValue)
									{
										nameSize = nameRange.Value.ColumnCount;
										anchor.Offset = ChartTypeHelper.CreateCellRange(sheetName, r, other.Column, 1, nameSize);
									}
									anchor.Shapes.Add(ChartTypeHelper.CreateCellRange(sheetName, r, other.Column + nameSize, 1, other.ColumnCount - nameSize));
									result.Add(anchor);
								}
							}
						}
					}
				}
			}

			// Every anchor records the direction it was built with.
			foreach (var anchor in result)
				anchor.AnchorCell = direction;

			return result;
		}

		/// <summary>
		/// Reads plotBy, not the direction passed to CreateSeriesAnchors, so it must be called
		/// after BuildSeriesRanges has set it. A single range always counts as aligned.
		/// </summary>
		private bool RangesAligned(CellReference[] ranges)
		{
			// 2つの条件。
			// 1. すべての範囲のデータ開始点が一致している。
			// 2. すべての範囲のデータ終了点も一致している。

			int firstStartPt = -1;
			int firstEndPt = -1;
			if (plotBy == RowCol.Columns)
			{
				for (int index = 0; index < ranges.Length; index++)
				{
					CellReference range = ranges[index];
					// Each range is compared with the one before it. Example by columns: B2:C5 and
					// B8:C9 both span columns B to C, so they are aligned; B2:C5 and B8:D9 are
					// not.
					if (firstStartPt != -1 && firstEndPt != -1)
					{
						// 以下の場合、条件が満たされません：
						//  1. 次の範囲の始点が前の範囲の始点と一致しない。
						//  2. 次の範囲の終点が前の範囲の終点と一致しない。
						if (range.Column != firstStartPt || range.LastColumn != firstEndPt)
						{
							return false;
						}
					}
					firstStartPt = range.Column;
					firstEndPt = range.LastColumn;
				}
			}
			else
			{
				for (int index = 0; index < ranges.Length; index++)
				{
					CellReference range = ranges[index];
					if (firstStartPt != -1 && firstEndPt != -1)
					{
						// 以下の場合、条件が満たされません：
						//  1. 次の範囲の始点が前の範囲の始点と一致しない。
						//  2. 次の範囲の終点が前の範囲の終点と一致しない。
						if (range.Row != firstStartPt || range.LastRow != firstEndPt)
						{
							return false;
						}
					}
					firstStartPt = range.Row;
					firstEndPt = range.LastRow;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns true as soon as one series from GetAllSeries reports HasErrorBars, and false
		/// when there are none.
		/// </summary>
		internal bool HasVisibleSeries
		{
			get
			{
				foreach (var series in GetAllSeries())
				{
					if (series.HasErrorBars)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 指定されたデータ範囲を、系列名・カテゴリ・値の範囲に分けます。
		/// </summary>
		/// <param name="sheet">ワークシート</param>
		/// <param name="row">データ範囲の左上隅の行インデックス</param>
		/// <param name="column">データ範囲の左上隅の列インデックス</param>
		/// <param name="rowCount">データ範囲の行数</param>
		/// <param name="columnCount">データ範囲の列数</param>
		/// <param name="nameRange">系列名の範囲。</param>
		/// <param name="categoryRange">カテゴリの範囲。</param>
		/// <param name="valueRange">系列値の範囲。</param>
		private bool DetectRanges(DrawingContext sheet, int row, int column, int rowCount, int columnCount, out CellRange4? nameRange, out CellRange4? categoryRange, out CellRange4? valueRange)
		{
			IRange2 usedRange = sheet.UsedRange;
			// Exclusive end of the used area measured from row 0: FirstRow 2 with 5 used rows
			// gives 7. The same applies to columns.
			int usedRowCount = usedRange.FirstRow + usedRange.Rows.CellCount;
			int usedColumnCount = usedRange.FirstColumnIndex + usedRange.Columns.CellCount;
			// A start index of -1 means whole rows or columns. A concrete start with a zero or
			// negative count is rejected.
			if (rowCount < 1 && row != -1 || columnCount < 1 && column != -1)
			{
				throw new ArgumentException(ResourceStrings.ExceptionRangeEmpty2);
			}
			TrimEmptyEdges(sheet, ref row, ref column, ref rowCount, ref columnCount);
			categoryRange = null;
			nameRange = null;
			valueRange = null;

			// Trimming left nothing, so all three outputs stay null.
			if (rowCount <= 0 || columnCount <= 0)
			{
				return false;
			}

			CellRange4 area = new CellRange4(row, column, rowCount, columnCount);
			CellRange4 used = new CellRange4(0, 0, usedRowCount, usedColumnCount);
			// The area is clipped to the used cells, so whole-row or whole-column references
			// shrink to real data.
			area.IntersectWith(used);
			row = area.Row;
			column = area.Column;
			rowCount = area.RowCount;
			columnCount = area.ColumnCount;

			if (row < 0 || column < 0)
			{
				throw new ArgumentException(ResourceStrings.ExceptionRangeInvalid2);
			}

			// A single cell can only be a value, and only when it is not empty.
			if (rowCount == 1 && columnCount == 1)
			{
				if (!IsCellEmpty(sheet, row, column))
				{
					valueRange = new CellRange4(row, column, rowCount, columnCount);
				}
				return false;
			}

			// An empty corner means a header layout. The scan moves right along the first row to
			// the first non-empty header, then down the column just left of it to the first
			// non-empty label. Example: A1 empty, B1:D1 headers, A2:A5 labels, B2:D5 numbers gives
			// categories B1:D1, names A2:A5 and values B2:D5; the final check below then swaps
			// those two and returns true.
			if (IsCellEmpty(sheet, row, column))
			{
				int dataColumn = column + 1;
				int dataRow = row + 1;
				for (; dataColumn < column + columnCount && IsCellEmpty(sheet, row, dataColumn); dataColumn++)
					{}
				int firstDataColumn = dataColumn;
				int dataColumnCount = column + columnCount - firstDataColumn;
				// The first row is empty apart from the corner, so the scan for labels moves down
				// the first column instead.
				if (dataColumnCount == 0)
				{
					for (; dataRow < row + rowCount && IsCellEmpty(sheet, dataRow, column); dataRow++)
						{}
					// The first column is empty too; the first row and first column are still set
					// aside as headers around the values.
					if (dataRow == row + rowCount)
					{
						if (rowCount > 1)
						{
							if (columnCount > 1)
							{
								categoryRange = new CellRange4(row, column + 1, 1, columnCount - 1);
								nameRange = new CellRange4(row + 1, column, rowCount - 1, 1);
								valueRange = new CellRange4(row + 1, column + 1, rowCount - 1, columnCount - 1);
							}
							else
							{
								nameRange = new CellRange4(row, column, 1, 1);
								valueRange = new CellRange4(row + 1, column, rowCount - 1, 1);
							}
						}
						else
						{
							// Single row: the corner cell is the name and the rest of the row is
							// values.
							nameRange = new CellRange4(row, column, 1, 1);
							valueRange = new CellRange4(row, column + 1, rowCount, columnCount - 1);
						}
					}
					else
					{
						if (columnCount > 1)
						{
							if (columnCount > 1 && dataRow - row >= 1)
							{
								categoryRange = new CellRange4(row, column + 1, dataRow - row, columnCount - 1);
							}
							if (rowCount > 1 && row + rowCount > dataRow)
							{
								nameRange = new CellRange4(dataRow, column, row + rowCount - dataRow, 1);
							}
							valueRange = new CellRange4(dataRow, column + 1, row + rowCount - dataRow, columnCount - 1);
						}
						else
						{
							nameRange = null;
							if (rowCount > 1)
							{
								if (dataRow > row && dataRow < row + rowCount)
								{
									categoryRange = new CellRange4(row, column, dataRow - row, columnCount);
								}
							}
							if (dataRow < row + rowCount && dataRow > row)
							{
								valueRange = new CellRange4(dataRow, column, row + rowCount - dataRow, columnCount);
							}
							else
							{
								valueRange = new CellRange4(row, column, rowCount, columnCount);
							}
						}
					}
				}
				else
				{
					// Steps back to the column just left of the first header and scans it
					// downwards for the first label.
					--dataColumn;
					for (; dataRow < row + rowCount && IsCellEmpty(sheet, dataRow, dataColumn); dataRow++)
						{}
					if (dataRow == row + rowCount)
					{
						if (rowCount > 1)
						{
							if (columnCount > 1 && dataRow - row >= 1)
							{
								categoryRange = new CellRange4(row, firstDataColumn, 1, dataColumnCount);
							}
							if (rowCount > 1 && columnCount > dataColumnCount)
							{
								nameRange = new CellRange4(row + 1, column, rowCount - 1, columnCount - dataColumnCount);
							}
							valueRange = new CellRange4(row + 1, firstDataColumn, rowCount - 1, dataColumnCount);
						}
						else
						{
							nameRange = new CellRange4(row, column, rowCount, firstDataColumn - column);
							valueRange = new CellRange4(row, firstDataColumn, rowCount, dataColumnCount);
						}
					}
					else
					{
						if (columnCount > 1 && dataRow - row >= 1)
						{
							categoryRange = new CellRange4(row, firstDataColumn, dataRow - row, dataColumnCount);
						}
						if (rowCount > 1 && row + rowCount > dataRow && columnCount > dataColumnCount)
						{
							nameRange = new CellRange4(dataRow, column, row + rowCount - dataRow, columnCount - dataColumnCount);
						}
						valueRange = new CellRange4(dataRow, firstDataColumn, row + rowCount - dataRow, dataColumnCount);
					}
				}
			}
			else
			{
				// Non-empty corner. With both dimensions above 1, the values are the
				// numeric-or-blank block in the bottom-right corner. Example: A1 Item, B1:C1 Q1
				// and Q2, A2:A3 a and b, B2:C3 numbers gives categories B1:C1, names A2:A3 and
				// values B2:C3; the final check then returns false, so the series run by rows.
				int lastColumn = column + columnCount - 1;
				int lastRow = row + rowCount - 1;
				if (columnCount > 1 && rowCount > 1)
				{
					int current = lastColumn;
					int valueColumnCount = 0;
					// Counts value columns leftwards along the last row until a non-numeric cell
					// is found.
					for (; current >= column && IsNumericOrBlank(sheet.GetRangeValues(lastRow, current, true, true)); current--)
					{
						valueColumnCount++;
					}
					bool noValueColumn = valueColumnCount == 0;
					// When the last row ends in text, the last column is still treated as the only
					// value column.
					if (noValueColumn)
					{
						valueColumnCount = 1;
						current--;
					}
					int firstValueColumn = lastColumn;
					if (columnCount > 1)
					{
						firstValueColumn = current + 1;
						current = lastRow - 1;
						int valueRowCount = 1;
						if (!noValueColumn)
						{
							// Counts value rows upwards along the last column, starting one row
							// above the bottom row, which is counted already.
							for (; current >= row && IsNumericOrBlank(sheet.GetRangeValues(current, lastColumn, true, true)); current--)
							{
								valueRowCount++;
							}
						}
						if (valueColumnCount > 0 && firstValueColumn >= column && current + 1 > row)
						{
							categoryRange = new CellRange4(row, firstValueColumn, current + 1 - row, valueColumnCount);
						}
						if (valueRowCount > 0 && firstValueColumn > column)
						{
							nameRange = new CellRange4(current + 1, column, valueRowCount, firstValueColumn - column);
						}
						valueRange = new CellRange4(current + 1, firstValueColumn, valueRowCount, valueColumnCount);
					}
				}
				else if (rowCount > 1)
				{
					// Single column: when the top cell is numeric or blank, the whole column is
					// values; otherwise the leading text cells become the name. Example: A1 Sales
					// above A2:A4 numbers gives name A1 and values A2:A4.
					if (IsNumericOrBlank(sheet.GetRangeValues(row, column, true, true)))
					{
						valueRange = new CellRange4(row, column, rowCount, columnCount);
					}
					else
					{
						int current = lastRow;
						while (current >= row && IsNumericOrBlank(sheet.GetRangeValues(current, column, true, true)))
						{
							current--;
						}
						// When even the bottom cell is text, it is still kept as a one-cell value
						// range.
						if (current == lastRow && !IsNumericOrBlank(sheet.GetRangeValues(current, column, true, true)))
						{
							current--;
						}
						valueRange = new CellRange4(current + 1, column, lastRow - current, columnCount);
						if (current >= row)
						{
							nameRange = new CellRange4(row, column, current - row + 1, columnCount);
						}
					}
				}
				else
				{
					// Single row: the same rule as the single column, applied left to right.
					if (IsNumericOrBlank(sheet.GetRangeValues(row, column, true, true)))
					{
						valueRange = new CellRange4(row, column, rowCount, columnCount);
					}
					else
					{
						int current = lastColumn;
						while (current >= column && IsNumericOrBlank(sheet.GetRangeValues(row, current, true, true)))
						{
							current--;
						}
						if (current == lastColumn && !IsNumericOrBlank(sheet.GetRangeValues(row, current, true, true)))
						{
							current--;
						}
						valueRange = new CellRange4(row, current + 1, rowCount, lastColumn - current);
						if (current >= column)
						{
							nameRange = new CellRange4(row, column, rowCount, current - column + 1);
						}
					}
				}
			}

			// 返却前に制御
			if (valueRange.HasValue)
			{
				// Values taller than wide, with several columns or with a name or category range,
				// mean series in columns. In that case, labels that start on the values' first row
				// are really categories, so the name and category ranges swap.
				if (valueRange.Value.RowCount > valueRange.Value.ColumnCount)
				{
					if (valueRange.Value.RowCount > 1)
					{
						if (valueRange.Value.ColumnCount > 1 || valueRange.Value.ColumnCount == 1 && (nameRange.HasValue || categoryRange.HasValue))
						{
							bool isSmaller = false;
							if (nameRange.HasValue)
							{
								isSmaller = nameRange.Value.Row == valueRange.Value.Row;
							}
							else if (categoryRange.HasValue)
							{
								isSmaller = categoryRange.Value.Column == valueRange.Value.Column;
							}

							if (isSmaller)
							{
								CellRange4? swap = categoryRange;
								categoryRange = nameRange;
								nameRange = swap;
							}
							return true;
						}
					}
				}
			}
			// Otherwise a single value row means rows and a single value column means columns.
			// After that, a name range in the values' column or a category range in the values'
			// row means columns.
			if (valueRange.HasValue)
			{
				if (valueRange.Value.RowCount == 1)
				{
					return false;
				}
				if (valueRange.Value.ColumnCount == 1)
				{
					return true;
				}
			}
			if (nameRange.HasValue)
			{
				if (nameRange.Value.Column == valueRange.Value.Column)
				{
					return true;
				}
			}
			if (categoryRange.HasValue)
			{
				if (categoryRange.Value.Row == valueRange.Value.Row)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Trims only references that cover whole used rows (row -1, or row 0 spanning all used
		/// rows) or whole used columns. Leading and trailing empty rows go first, then columns, and
		/// the ref parameters are narrowed in place. When a count reaches 0 it returns at once, and
		/// DetectRanges then sees an empty area.
		/// </summary>
		private void TrimEmptyEdges(DrawingContext sheet, ref int row, ref int column, ref int rowCount, ref int columnCount)
		{
			IRange2 usedRange = sheet.UsedRange;
			int usedRowCount = usedRange.FirstRow + usedRange.Rows.CellCount;
			int usedColumnCount = usedRange.FirstColumnIndex + usedRange.Columns.CellCount;

			if (usedRowCount == 0 || usedColumnCount == 0)
			{
				return;
			}
			if (row == -1 || row == 0 && rowCount == usedRowCount)
			{
				// For a reference covering every cell, the row scan checks all used columns, and
				// column is reset to -1 afterwards so the column block below runs as well.
				bool allColumns = column == -1;
				if (allColumns)
				{
					column = 0;
					columnCount = usedColumnCount;
				}
				row = 0;
				rowCount = usedRowCount;
				while (true)
				{
					bool empty = true;
					for (int index = column, end = column + columnCount; index < end; index++)
					{
						if (!IsCellEmpty(sheet, row, index))
						{
							empty = false;
							break;
						}
					}

					if (!empty)
						break;
					row++;
					rowCount--;
					if (rowCount == 0)
						return;
				}

				int lastRow = row + rowCount - 1;
				while (true)
				{
					bool empty = true;
					for (int index = column, end = column + columnCount; index < end; index++)
					{
						if (!IsCellEmpty(sheet, lastRow, index))
						{
							empty = false;
							break;
						}
					}

					if (!empty)
						break;
					rowCount--;
					lastRow--;
					if (rowCount == 0)
						return;
				}
				if (allColumns)
				{
					column = -1;
				}
			}
			if (column == -1 || column == 0 && columnCount == usedColumnCount)
			{
				column = 0;
				columnCount = usedColumnCount;
				while (true)
				{
					bool empty = true;
					for (int index = row, end = row + rowCount; index < end; index++)
					{
						if (!IsCellEmpty(sheet, index, column))
						{
							empty = false;
							break;
						}
					}

					if (!empty)
						break;
					column++;
					columnCount--;
					if (columnCount == 0)
						return;
				}

				int lastColumn = column + columnCount - 1;
				while (true)
				{
					bool empty = true;
					for (int index = row, end = row + rowCount; index < end; index++)
					{
						if (!IsCellEmpty(sheet, index, lastColumn))
						{
							empty = false;
							break;
						}
					}

					if (!empty)
						break;
					columnCount--;
					lastColumn--;
					if (columnCount == 0)
						return;
				}
			}
		}

		/// <summary>
		/// Decides whether a cell counts as data rather than a label. Null counts as blank, except
		/// for hierarchical chart kinds, where empty cells count as labels. Numeric types, TimeSpan
		/// and DateTime pass. Any other value passes when its text is empty or parses as a decimal
		/// in the current culture, so "12.5" passes and "Q1" does not.
		/// </summary>
		private bool IsNumericOrBlank(object value)
		{
			if (value == null)
			{
				if (ChartTypeHelper.IsHierarchical(chart.ChartKind))
				{
					return false;
				}
				return true;
			}
			if (value is byte || value is short || value is int || value is long || value is ushort || value is uint || value is ulong || value is float || value is double || value is decimal || value is TimeSpan || value is DateTime)
			{
				return true;
			}
			string s = value.ToString();
			if (s.Length == 0)
			{
				return true;
			}

			decimal val;
			return decimal.TryParse(s, out val);
		}

		/// <summary>
		/// A cell is empty only when its value is null or prints as an empty string, so a cell
		/// holding 0 is not empty.
		/// </summary>
		private bool IsCellEmpty(DrawingContext sheet, int row, int column)
		{
			object value = sheet.GetRangeValues(row, column, true, true);
			if (value != null && value.ToString().Length > 0)
			{
				return false;
			}
			return true;
		}

		#region 見積もりの再計算

		internal void UpdateValuesMinMax(AxisGroup axisGroup)
		{
			// Any axis group other than Primary is treated as secondary.
			switch (axisGroup)
			{
				case AxisGroup.Primary:
					UpdatePrimaryValuesMinMax();
					break;

				default:
					UpdateSecondaryValuesMinMax();
					break;
			}
		}

		internal void UpdateXValuesMinMax(AxisGroup axisGroup)
		{
			switch (axisGroup)
			{
				case AxisGroup.Primary:
					UpdatePrimaryXValuesMinMax();
					break;
				default:
					UpdateSecondaryXValuesMinMax();
					break;
			}
		}

		internal void UpdateStackRanges()
		{
			UpdateStackValuesMinMax(AxisGroup.Primary);
			UpdateStackValuesMinMax(AxisGroup.Secondary);
		}

		#endregion

		/// <summary>
		/// Sorts the filtered series by PlotOrder before indexing, so the index is a plot position
		/// rather than a list position. An out-of-range index returns null.
		/// </summary>
		internal ChartSeries GetSeriesAt(int index, AxisGroup? axisGroup = null)
		{
			List<ChartSeries> list = GetVisibleSeries(chart.SeriesVisible, axisGroup);
			list = list.OrderBy(s => s.PlotOrder).ToList();
			if (index >= 0 && index < list.Count)
			{
				return list[index];
			}

			return null;
		}

		/// <summary>
		/// Returns the first filtered series whose name equals the argument exactly, or null.
		/// </summary>
		internal ChartSeries GetSeriesByName(string name, AxisGroup? axisGroup = null)
		{
			List<ChartSeries> list = GetVisibleSeries(chart.SeriesVisible, axisGroup);
			foreach (ChartSeries item in list)
			{
				if (item.SeriesName == name)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// 主軸グループのシリーズ値をチェックし、PrimaryValuesMinMax 値を再計算します。
		/// </summary>
		internal void UpdatePrimaryValuesMinMax()
		{
			double minVal = double.MaxValue;
			double maxVal = double.MinValue;
			foreach (var s in GetSeriesByAxis(AxisGroup.Primary))
			{
				// For a box-whisker series with its legend entry hidden, the whisker bounds are
				// used instead of the series' own ValueRange; Item1 is the upper bound and Item2
				// the lower.
				if (s.ChartType == ChartType.BoxWhisker && !s.LegendVisible)
				{
					// Merges the box-whisker bounds with the min and max of the other series.
					var bounds = GetBoxWhiskerBounds(s.Values);
					maxVal = Math.Max(maxVal, bounds.Item1);
					minVal = Math.Min(minVal, bounds.Item2);
				}
				else
				{
					if (s.ValueRange.Minimum < minVal)
					{
						minVal = s.ValueRange.Minimum;
					}
					if (s.ValueRange.Maximum > maxVal)
					{
						maxVal = s.ValueRange.Maximum;
					}
				}
			}
			PrimaryValuesMinMax = new AxisScaleRange { Minimum = minVal, Maximum = maxVal };
		}

		/// <summary>
		/// 四分位範囲（1.5 IQR）内にある最大値と最小値を返します。
		/// </summary>
		private Tuple<double, double> GetBoxWhiskerBounds(double?[] values)
		{
			// With calculation disabled nothing is evaluated, and (0, 0) is returned and merged
			// into the caller's range.
			if (!chart.Owner.OwnerWorksheet.Workbook.EnableCalculation)
				return new Tuple<double, double>(0.0, 0.0);

			var val = new System.Text.StringBuilder("{");
			foreach (double? value in values)
			{
				if (!value.HasValue)
					continue;
				// The invariant culture keeps '.' as the decimal separator, so the array constant
				// stays valid in every locale.
				val.Append(value.Value.ToString(CultureInfo.InvariantCulture));
				val.Append(",");
			}
			// Drops the comma written after the last value.
			val = val.Remove(val.Length - 1, 1);
			val.Append("}");

			string prefix = "QUARTILE.EXC(" + val.ToString() + ",";
			string upperFormula = prefix + "3)";
			string lowerFormula = prefix + "1)";

			var o1 = chart.Owner.OwnerWorksheet.Evaluate(upperFormula, true);
			var o2 = chart.Owner.OwnerWorksheet.Evaluate(lowerFormula, true);
			double q3 = Convert.ToDouble(o1);
			double q1 = Convert.ToDouble(o2);
			double iqr = q3 - q1;
			double minVal = q1 - 1.5 * iqr;
			double maxVal = q3 + 1.5 * iqr;

			// If no value lies inside the fences, the sentinels are returned unchanged: MinValue
			// as the maximum and MaxValue as the minimum.
			double slctBefor = double.MaxValue;
			double slctAfter = double.MinValue;
			if (values != null)
			{
				foreach (double? rg in values)
				{
					if (rg.HasValue)
					{
						// 最小値を上書きする
						if (rg < slctBefor)
						{
							if (rg >= minVal)
							{
								slctBefor = rg.Value;
							}
						}
						// 最大値を上書きする
						if (rg > slctAfter)
						{
							if (rg <= maxVal)
							{
								slctAfter = rg.Value;
							}
						}
					}
				}
			}
			return new Tuple<double, double>(slctAfter, slctBefor);
		}

		/// <summary>
		/// 第2軸グループのシリーズ値をチェックし、SecondaryValuesMinMax 値を再計算します。
		/// </summary>
		private void UpdateSecondaryValuesMinMax()
		{
			double minVal = double.MaxValue;
			double maxVal = double.MinValue;
			foreach (var s in GetSeriesByAxis(AxisGroup.Secondary))
			{
				if (s.ValueRange.Minimum < minVal)
				{
					// 最小値変更
					minVal = s.ValueRange.Minimum;
				}
				if (s.ValueRange.Maximum > maxVal)
				{
					// 最大値変更
					maxVal = s.ValueRange.Maximum;
				}
			}
			SecondaryValuesMinMax = new AxisScaleRange { Minimum = minVal, Maximum = maxVal };
		}

		/// <summary>
		/// 主軸グループのシリーズのX値をチェックし、PrimaryXValuesMinMax 値を再計算します。
		/// </summary>
		private void UpdatePrimaryXValuesMinMax()
		{
			double minVal = double.MaxValue;
			double maxVal = double.MinValue;

			IEnumerable<ChartSeries> list = GetSeriesByAxis(AxisGroup.Primary);
			if (list.Count() > 0)
			{
				foreach (var s in list)
				{
					if (s.XValueRange.Minimum < minVal)
					{
						minVal = s.XValueRange.Minimum;
					}
					if (s.XValueRange.Maximum > maxVal)
					{
						maxVal = s.XValueRange.Maximum;
					}
				}
				PrimaryXValuesMinMax = new AxisScaleRange { Minimum = minVal, Maximum = maxVal };
			}
		}

		/// <summary>
		/// 第2軸グループのシリーズのX値をチェックし、SecondaryXValuesMinMax 値を再計算します。
		/// </summary>
		private void UpdateSecondaryXValuesMinMax()
		{
			double minVal = double.MaxValue;
			double maxVal = double.MinValue;

			IEnumerable<ChartSeries> list = GetSeriesByAxis(AxisGroup.Secondary);
			if (list.Count() > 0)
			{
				foreach (var s in list)
				{
					if (s.XValueRange.Minimum < minVal)
					{
						minVal = s.XValueRange.Minimum;
					}
					if (s.XValueRange.Maximum > maxVal)
					{
						maxVal = s.XValueRange.Maximum;
					}
				}
				SecondaryXValuesMinMax = new AxisScaleRange { Minimum = minVal, Maximum = maxVal };
			}
		}

		/// <summary>
		/// 指定された軸グループの系列の値を積算し、積み上げ値の最小値・最大値を再計算します。
		/// </summary>
		private void UpdateStackValuesMinMax(AxisGroup axisGroup)
		{
			List<ChartSeries> list = GetSeriesByAxis(axisGroup);
			int maxValueCount = 0; // 系列の値の最大個数
			foreach (var s in list)
			{
				if (s.ValueLength > maxValueCount)
				{
					maxValueCount = s.ValueLength;
				}
			}

			var minVal = 0.0;
			var maxVal = 0.0;
			for (int point = 0; point < maxValueCount; point++)
			{
				// プロットマーク毎の値の合計（正値と負値で別れている）
				double positiveVal = 0.0; // 正の値の合計
				double negetiveVal = 0.0; // 負の値の合計
				foreach (var series in list)
				{
					// Missing or null points add nothing; zeros go into the negative sum, where
					// they change nothing.
					if (series.Values != null && point < series.Values.Length && series.Values[point] != null)
					{
						if (series.Values[point].Value > 0.0)
						{
							positiveVal += series.Values[point].Value;
						}
						else
						{
							negetiveVal += series.Values[point].Value;
						}
					}
				}
				// 求められた合計が最大最小であれば更新
				if (positiveVal > maxVal)
				{
					maxVal = positiveVal;
				}
				if (negetiveVal < minVal)
				{
					minVal = negetiveVal;
				}
			}

			if (AxisGroup.Primary == axisGroup)
			{
				PrimaryStackValuesMinMax = new AxisScaleRange { Minimum = minVal, Maximum = maxVal };
			}
			else
			{
				SecondaryStackValuesMinMax = new AxisScaleRange { Minimum = minVal, Maximum = maxVal };
			}
		}

		/// <summary>
		/// Length of the longest Values array among the filtered series of the group, or 0 when
		/// there are none.
		/// </summary>
		public int GetMaxPointCount(AxisGroup axisGroup)
		{
			List<ChartSeries> list = new List<ChartSeries>();
			list = GetSeriesByAxis(axisGroup);
			int rs = 0;
			foreach (var series in list)
			{
				if (series.Values != null && series.Values.Length > rs)
				{
					rs = series.Values.Length;
				}
			}
			return rs;
		}

		#region シリーズ初期化
		/// <summary>
		/// Suspends chart updates so that the whole rebuild raises a single Collection change on
		/// resume. Only the default path receives the existing series for reuse; every other chart
		/// kind always creates new series.
		/// </summary>
		private void CreateSeries(List<AnchorEnd> anchors, List<ChartSeries> existing = null)
		{
			chart.SuspendUpdates();

			ChartType type = Extension.ChartKind;

			if (ChartTypeHelper.IsBubbleType(type))
			{
				CreateBubbleSeries(anchors);
			}
			else if (type == ChartType.StockHLC || type == ChartType.StockOHLC)
			{
				CreateStockLineSeries(anchors);
			}
			else if (type == ChartType.StockVHLC || type == ChartType.StockVOHLC)
			{
				CreateVolumeStockSeries(anchors);
			}
			else if (type == ChartType.Sunburst || type == ChartType.Treemap)
			{
				CreateHierarchySeries(anchors, type);
			}
			else if (type == ChartType.Pareto || type == ChartType.Histogram)
			{
				CreateHistogramSeries(anchors, type);
			}
			else
			{
				CreateDefaultSeries(anchors, null, null, existing);
			}

			chart.ResumeUpdates(ChartObjectKind.SeriesCollection, this, "Collection");
		}

		/// <summary>
		/// Expects at least one anchor, and the last anchor must have a category range, which the
		/// category area starts from. Anchors before the first anchor whose shapes are all numeric
		/// are label columns (or rows): each one that IsMatchingRange accepts widens the area by
		/// one. That anchor and every anchor after it become series, all sharing the single widened
		/// category reference.
		/// </summary>
		private void CreateHierarchySeries(List<AnchorEnd> anchors, ChartType type)
		{
			bool found = false;
			var dataAnchors = new List<AnchorEnd>();
			int count = anchors.Count;
			DrawingContext sheet = chart.Owner.OwnerSheet;
			var first = anchors[count - 1].Points[0];
			var area = new CellRange4
			{
				Row = first.Row,
				Column = first.Column,
				RowCount = first.RowCount,
				ColumnCount = first.ColumnCount
			};
			for (int pp = 0; pp < anchors.Count; pp++)
			{
				var shape = anchors[pp].Shapes[0];
				if (found || ChartTypeHelper.AllCellsNumeric(sheet, anchors[pp].Shapes))
				{
					found = true;
					dataAnchors.Add(anchors[pp]);
				}
				else
				{
					if (ChartTypeHelper.IsMatchingRange(area, shape, plotBy == RowCol.Columns))
					{
						if (plotBy == RowCol.Columns)
							area.ColumnCount++;
						else
							area.RowCount++;
					}
				}
			}
			var categories = new CellReference
			{
				Row = area.Row,
				Column = area.Column,
				LastRow = area.Row + area.RowCount - 1,
				LastColumn = area.Column + area.ColumnCount - 1,
				IsRange = first.IsRange,
				SheetIndex = first.SheetIndex,
				SheetName = first.SheetName,
				EndSheetName = first.EndSheetName,
				Flags = first.Flags
			};
			var categoryList = new List<CellReference> { categories };
			for (int pp = 0; pp < dataAnchors.Count; pp++)
			{
				var anchor = dataAnchors[pp];
				ChartSeries series = new ChartSeries(this, type, null, -1);
				seriesList.Add(series);
				if (anchor.Offset.HasValue)
				{
					series.SetNameFormula(ChartTypeHelper.FormatRanges(new List<CellReference> { anchor.Offset.Value }, false), false);
				}
				else
				{
					series.SetNameFormula(null, false);
				}
				series.SetXValuesFormula(ChartTypeHelper.FormatRanges(categoryList, false), false);
				series.SetValuesFormula(ChartTypeHelper.FormatRanges(anchor.Shapes, false), false);
			}
		}

		/// <summary>
		/// Each anchor becomes a histogram series. For Pareto, that series uses categorical bins
		/// and is followed at once by a secondary-axis Pareto series whose GroupIndex is the
		/// histogram's list index: for example, histograms at 0 and 2 with Pareto series at 1 and
		/// 3.
		/// </summary>
		private void CreateHistogramSeries(List<AnchorEnd> anchors, ChartType type)
		{
			for (int pp = 0; pp < anchors.Count; pp++)
			{
				var anchor = anchors[pp];
				ChartSeries series = null;
				series = new ChartSeries(this, ChartType.Histogram, null, -1);
				if (type == ChartType.Pareto)
				{
					series.Bins = BinsType.BinsTypeCategorical;
				}
				seriesList.Add(series);
				if (anchor.Offset.HasValue)
				{
					series.SetNameFormula(ChartTypeHelper.FormatRanges(new List<CellReference> { anchor.Offset.Value }, false), false);
				}
				else
				{
					series.SetNameFormula(null, false);
				}
				series.SetXValuesFormula(ChartTypeHelper.FormatRanges(anchor.Points, false), false);
				series.SetValuesFormula(ChartTypeHelper.FormatRanges(anchor.Shapes, false), false);
				// Called only after the values and X values formulas are set on the series.
				series.RecalculateBins();
				if (type == ChartType.Pareto)
				{
					series = new ChartSeries(this, ChartType.Pareto, AxisGroup.Secondary, -1);
					series.GroupIndex = (uint)(seriesList.Count - 1);
					seriesList.Add(series);
				}
			}
		}

		/// <summary>
		/// Reuses an existing series that matches the anchor. A reused series is appended as it is,
		/// keeping its formulas, unless the chart is linked to a pivot table, in which case its
		/// name, X values and values are rewritten from the anchor. A null chartType or axisGroup
		/// is passed straight to the ChartSeries constructor.
		/// </summary>
		private void CreateDefaultSeries(List<AnchorEnd> anchors, ChartType? chartType = null, AxisGroup? axisGroup = null, List<ChartSeries> existing = null)
		{
			for (int pp = 0; pp < anchors.Count; pp++)
			{
				var anchor = anchors[pp];
				ChartSeries series = null;
				if (existing != null)
				{
					series = FindMatchingSeries(anchors[pp], existing);
				}

				if (series == null || Extension.LinkedTable != null)
				{
					if (series == null)
					{
						series = new ChartSeries(this, chartType, axisGroup, -1);
					}
					seriesList.Add(series);
					if (anchor.Offset.HasValue)
					{
						series.SetNameFormula(ChartTypeHelper.FormatRanges(new List<CellReference> { anchor.Offset.Value }, false), false);
					}
					else
					{
						series.SetNameFormula(null, false);
					}
					series.SetXValuesFormula(ChartTypeHelper.FormatRanges(anchor.Points, false), false);
					series.SetValuesFormula(ChartTypeHelper.FormatRanges(anchor.Shapes, false), false);
				}
				else
				{
					seriesList.Add(series);
				}
			}
		}

		/// <summary>
		/// On a linked chart, a matching name cell is enough. Otherwise the name cell, the X value
		/// ranges and the value ranges must all be equal, in order. The first match in the list
		/// wins.
		/// </summary>
		private ChartSeries FindMatchingSeries(AnchorEnd anchor, List<ChartSeries> existing)
		{
			foreach (ChartSeries item in existing)
			{
				if (SameCell(item.GetNameCell(), anchor.Offset) && Extension.LinkedTable != null)
				{
					return item;
				}
				if (SameCell(item.GetNameCell(), anchor.Offset) && SameRanges(item.GetXValueRanges(), anchor.Points) && SameRanges(item.GetValueRanges(), anchor.Shapes))
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Two absent cells count as equal.
		/// </summary>
		private bool SameCell(CellReference? left, CellReference? right)
		{
			if (!left.HasValue && !right.HasValue)
			{
				return true;
			}
			if (left.HasValue && right.HasValue && left.Equals(right))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Compares element by element in order, so the same ranges in a different order do not
		/// match, and a null list never equals an empty one.
		/// </summary>
		private bool SameRanges(List<CellReference> left, List<CellReference> right)
		{
			if (left == null && right == null)
			{
				return true;
			}
			if (left != null && right != null && left.Count == right.Count)
			{
				for (int i = 0; i < left.Count; i++)
				{
					if (!left[i].Equals(right[i]))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Anchors are used in pairs: the even one gives the name, X values and values, the odd one
		/// gives the bubble sizes from its Shapes. With an odd count, the last series has no sizes;
		/// for example, 5 anchors make 3 series.
		/// </summary>
		private void CreateBubbleSeries(List<AnchorEnd> anchors)
		{
			for (int pp = 0; pp < anchors.Count; pp += 2)
			{
				var anchor = anchors[pp];
				AnchorEnd sizes = null;
				if (pp + 1 < anchors.Count)
				{
					sizes = anchors[pp + 1];
				}

				ChartSeries series = new ChartSeries(this, null, null, -1);
				seriesList.Add(series);
				if (anchor.Offset.HasValue)
				{
					series.SetNameFormula(ChartTypeHelper.FormatRanges(new List<CellReference> { anchor.Offset.Value }, false), false);
				}
				else
				{
					series.SetNameFormula(null, false);
				}
				series.SetXValuesFormula(ChartTypeHelper.FormatRanges(anchor.Points, false), false);
				series.SetValuesFormula(ChartTypeHelper.FormatRanges(anchor.Shapes, false), false);
				if (sizes != null)
				{
					series.SetBubbleSizesFormula(ChartTypeHelper.FormatRanges(sizes.Shapes, false), false);
				}
			}
		}

		/// <summary>
		/// Every anchor becomes a line series; axisGroup is null except when called for volume
		/// charts.
		/// </summary>
		private void CreateStockLineSeries(List<AnchorEnd> anchors, AxisGroup? axisGroup = null)
		{
			for (int pp = 0; pp < anchors.Count; pp++)
			{
				var anchor = anchors[pp];
				ChartSeries series = new ChartSeries(this, ChartType.Line, axisGroup, -1);
				seriesList.Add(series);
				if (anchor.Offset.HasValue)
				{
					series.SetNameFormula(ChartTypeHelper.FormatRanges(new List<CellReference> { anchor.Offset.Value }, false), false);
				}
				else
				{
					series.SetNameFormula(null, false);
				}
				series.SetXValuesFormula(ChartTypeHelper.FormatRanges(anchor.Points, false), false);
				series.SetValuesFormula(ChartTypeHelper.FormatRanges(anchor.Shapes, false), false);
			}
		}

		/// <summary>
		/// The first anchor is the volume column series on the default axis; all later anchors are
		/// price lines on the secondary axis.
		/// </summary>
		private void CreateVolumeStockSeries(List<AnchorEnd> anchors)
		{
			var volume = new List<AnchorEnd>(anchors.Where((anchor, index) => index == 0));
			CreateDefaultSeries(volume, ChartType.ColumnClustered);
			var prices = new List<AnchorEnd>(anchors.Where((anchor, index) => index > 0));
			CreateStockLineSeries(prices, AxisGroup.Secondary);
		}
		#endregion

		/// <summary>
		/// Every series, including the one being removed, is given the removed plot order before
		/// the series leaves the list; then one Collection change is raised.
		/// </summary>
		public void RemoveSeries(ChartSeries series)
		{
			ShiftPlotOrder(series.PlotOrder);

			seriesList.Remove(series);

			chart.HandleChange(ChartObjectKind.SeriesCollection, this, "Collection", null, null);
		}

		private void ShiftPlotOrder(int plotOrder)
		{
			foreach (var item in seriesList)
			{
				item.ShiftPlotOrder(plotOrder);
			}
		}

		/// <summary>
		/// Only ranges[0] is sliced. Example: row 1, column 2, 4 rows by 3 columns with Columns
		/// gives columns 2, 3 and 4, each covering rows 1-4.
		/// </summary>
		private List<CellReference> SplitRanges(string sheetName, List<CellRange4> ranges, RowCol rowCol)
		{
			List<CellReference> result = new List<CellReference>();
			if (rowCol == RowCol.Columns)
			{
				for (int pp = 0; pp < ranges[0].ColumnCount; pp++)
				{
					result.Add(ChartTypeHelper.CreateCellRange(sheetName, ranges[0].Row, pp + ranges[0].Column, ranges[0].RowCount, 1));
				}
			}
			else
			{
				for (int pp = 0; pp < ranges[0].RowCount; pp++)
				{
					result.Add(ChartTypeHelper.CreateCellRange(sheetName, pp + ranges[0].Row, ranges[0].Column, 1, ranges[0].ColumnCount));
				}
			}
			return result;
		}

		internal void SetCachedValues(AxisGroup axisGroup, object[] values)
		{
			foreach (var item in seriesList)
			{
				// Only series in the given axis group whose chart type kind is 1 receive the
				// values.
				if (item.AxisGroup == axisGroup && ChartTypeHelper.GetChartTypeKind(item.ChartType) == 1)
				{
					item.SetXValues(values);
				}
			}
		}

		internal void UpdateSiblingSeriesRange(ChartSeries series, string formula)
		{
			foreach (ChartSeries item in seriesList)
			{
				// Same filter as SetCachedValues, excluding the series that triggered the update,
				// so the siblings share its X values formula.
				if (series != item && item.AxisGroup == series.AxisGroup && ChartTypeHelper.GetChartTypeKind(item.ChartType) == 1)
				{
					item.SetXValuesFormula(formula, false);
				}
			}
		}
		#endregion

		/// <summary>
		/// Clears the list and rebuilds it from the model inside a suspend/resume pair that ends
		/// with a Restore change. The series are gathered in a local list and added only at the
		/// end. Each group's position is passed to the ChartSeries constructor, and a container
		/// with no items falls back to LoadShapeSeries.
		/// </summary>
		public void LoadFromModel(ObjectContainer container, WorkbookContext3 context)
		{
			chart.SuspendUpdates();
			seriesList.Clear();

			List<int> primaryAxisIds = ChartTypeHelper.GetCategoryAxisIds(container);

			var loaded = new List<ChartSeries>();
			ChartSeriesElement primaryGroup = ChartTypeHelper.GetFirstChartGroup(container.Connectors);

			bool isIndividualHeader = chart.SeriesVisible;

			if (container.Items.Count > 0)
			{
				int index = -1;
				foreach (var group in container.Items)
				{
					index++;
					if (group is ChartSeriesElement)
					{
						ChartSeriesElement pieGroup = (ChartSeriesElement)group;
						foreach (var ser in pieGroup.Items7)
						{
							ChartType type = ChartTypeHelper.GetPieChartType(pieGroup, ser);
							// A series is primary only when its group is the same object as the
							// first chart group; every other group of this kind is secondary.
							ChartSeries series = new ChartSeries(this, type, pieGroup == primaryGroup ? AxisGroup.Primary : AxisGroup.Secondary, index);
							series.PlotVisibleOnly = isIndividualHeader;
							loaded.Add(series);
							series.Apply(ser, context);
						}
					}
					else if (group is LegendElement)
					{
						LegendElement lineGroup = (LegendElement)group;
						// The axis group depends on whether the group's first Items entry has a
						// Count found among the category axis ids.
						AxisGroup axisGroup = primaryAxisIds.Contains(((ChartGroupBase)lineGroup).Items[0].Count) ? AxisGroup.Primary : AxisGroup.Secondary;
						foreach (var ser in lineGroup.Children)
						{
							ChartSeries series = new ChartSeries(this, ChartType.Line, axisGroup, index);
							series.PlotVisibleOnly = isIndividualHeader;
							loaded.Add(series);
							series.Apply(ser, context);
						}
					}
					else if (group != null)
					{
						AxisGroup axisGroup = primaryAxisIds.Contains(group.Items[0].Count) ? AxisGroup.Primary : AxisGroup.Secondary;
						ChartType groupType = ChartType.Combo;
						bool isHomo = true;
						foreach (var ser in group.Children)
						{
							ChartType type = ChartTypeHelper.GetSeriesChartType(group, ser);
							ChartSeries series = new ChartSeries(this, type, axisGroup, index);
							series.PlotVisibleOnly = isIndividualHeader;
							series.DisplayChartType = type;
							loaded.Add(series);
							series.Apply(ser, context);

							// Combo stands for "no type seen yet"; any later type that differs
							// marks the group as mixed.
							if (groupType == ChartType.Combo)
							{
								groupType = type;
							}
							else if (groupType != type)
							{
								isHomo = false;
							}
						}
						// A group whose series share one type sets the chart's raw kind, unless
						// the chart is combo or stock; a later uniform group overwrites an earlier
						// one.
						if (chart.ChartKind != ChartType.Combo && isHomo && groupType != ChartType.Combo && !ChartTypeHelper.IsStockType(Extension.ChartKind))
						{
							Extension.ChartKindRaw = groupType;
						}
					}
				}
			}
			else
			{
				loaded = LoadShapeSeries(container, isIndividualHeader, context);
			}

			for (int pp = 0; pp < loaded.Count; pp++)
			{
				seriesList.Add(loaded[pp]);
			}

			chart.ResumeUpdates(ChartObjectKind.SeriesCollection, this, "Restore");
		}

		/// <summary>
		/// Makes one series per shape in the palette, with Pareto shapes on the secondary axis.
		/// Each shape gets the chart's colorStyle as its TextBody. Shapes after the first take over
		/// the first shape's PrimaryAxis when both have one, before Apply reads the shape.
		/// </summary>
		private List<ChartSeries> LoadShapeSeries(ObjectContainer container, bool plotVisibleOnly, WorkbookContext3 context)
		{
			AxisGroup axisGroup = AxisGroup.Primary;
			var result = new List<ChartSeries>();
			List<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData> shapes = container.Palette.Shapes;
			GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData first = null;
			for (int pp = 0; pp < shapes.Count; pp++)
			{
				GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData shape = shapes[pp];
				shape.TextBody = chart.colorStyle;
				ChartType type;
				type = ChartTypeHelper.ToChartType(shape.Locks);
				if (type == ChartType.Pareto)
				{
					axisGroup = AxisGroup.Secondary;
				}
				else
				{
					axisGroup = AxisGroup.Primary;
				}
				ChartSeries series = new ChartSeries(this, type, axisGroup, -1);
				series.PlotVisibleOnly = plotVisibleOnly;
				result.Add(series);
				if (pp == 0)
				{
					first = shape;
				}
				else if (((BarPlotAreaModel)shape).PrimaryAxis != null && first != null && ((BarPlotAreaModel)first).PrimaryAxis != null)
				{
					((BarPlotAreaModel)shape).PrimaryAxis = ((BarPlotAreaModel)first).PrimaryAxis;
				}
				series.Apply(shape, context);
			}
			return result;
		}

		#region 範囲の更新
		/// <summary>
		/// Passes the ranges to every series in the unfiltered list.
		/// </summary>
		internal void RefreshSeries(List<CellRange4> ranges)
		{
			foreach (var item in seriesList)
			{
				item.RefreshRanges(ranges);
			}
		}

		/// <summary>
		/// Only for chart type kind 1: recomputes HasNumericCategories for the first filtered
		/// series alone. The ranges and format parameters are not read.
		/// </summary>
		internal void UpdateFirstSeriesData(IEnumerable<CellRange4> ranges, CellFormat3 format)
		{
			if (ChartTypeHelper.GetChartTypeKind(chart.ChartKind) == 1)
			{
				var list = GetAllSeries();
				if (list.Count > 0)
				{
					var first = list[0];
					if (first != null && first.XValueReferences != null && first.XValueReferences.Count > 0)
					{
						first.HasNumericCategories = ChartTypeHelper.IsNumericDataOnly(Extension.Owner.OwnerSheet, first.XValueReferences, first.PlotVisibleOnly);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Takes a snapshot of the current series so that FillSeriesFromSheet can reuse matching
		/// ones after the list is cleared; the direction is forced by rowCol.
		/// </summary>
		public void ResetSeriesRange(string sheetName, List<CellRange4> ranges, RowCol rowCol)
		{
			var existing = new List<ChartSeries>(seriesList);
			seriesList.Clear();

			FillSeriesFromSheet(sheetName, ranges, rowCol, null, null, existing);
		}

		/// <summary>
		/// Does nothing for a linked chart whose kind does not use series fill. Otherwise it
		/// rebuilds with the direction detected from the data.
		/// </summary>
		internal void SetSeriesRange(string sheetName, List<CellRange4> ranges)
		{
			if (Extension.LinkedTable != null && !ChartTypeHelper.UsesSeriesFill(Extension.ChartKind))
				return;

			var existing = new List<ChartSeries>(seriesList);
			seriesList.Clear();

			FillSeriesFromSheet(sheetName, ranges, null, null, null, existing);
		}

		/// <summary>
		/// Looks for a pivot table only when the chart is not linked and the list is empty, which
		/// is the case after the callers above clear it. A table whose Bounds or FilterRange
		/// contains one of the ranges links the chart and applies pivot defaults. A linked table
		/// with no data fields, and without both row and column axis fields, creates no series.
		/// </summary>
		internal void FillSeriesFromSheet(string sheetName, List<CellRange4> ranges, RowCol? rowCol, bool? hasSeriesNames, bool? hasCategories, List<ChartSeries> existing = null)
		{
			bool linked = Extension.LinkedTable != null;
			var tables = ((PivotTableManager)chart.Owner.OwnerWorksheet.WorkbookModel.Worksheets[sheetName].DataTables).Tables;
			if (!linked && SeriesItems.Count == 0)
			{
				foreach (var table in tables)
				{
					foreach (CellRange4 range in ranges)
					{
						if (table.Bounds.Contains(range) || table.FilterRange.Contains(range))
						{
							linked = true;
							Extension.LinkedTable = table;
							table.Extensions.Add(Extension);
							ApplyPivotChartDefaults();
							break;
						}
					}
				}
			}

			if (!linked)
			{
				var references = ChartTypeHelper.CreateCellRanges(sheetName, ranges);
				if (references.Length > 0)
				{
					// Only the first range sets the layout; the others are merged or split off in
					// CreateSeriesAnchors.
					if (references.Length > 1)
					{
						logger.LogWarning("The current version does not support discontinuous ranges as Chart data sources. This behavior can lead to unexpected results.");
					}
					var anchors = BuildSeriesRanges(references, rowCol, hasSeriesNames, hasCategories);
					CreateSeries(anchors, existing);
				}
			}
			else if (Extension.LinkedTable.DataFields.Count > 0 || (Extension.LinkedTable.RowAxisFields.Count > 0 && Extension.LinkedTable.ColAxisFields.Count > 0))
			{
				var anchors = BuildPivotSeries(sheetName, Extension.LinkedTable);
				// A pivot chart of a kind that does not use series fill is rejected with
				// NotSupportedException.
				if (ChartTypeHelper.UsesSeriesFill(Extension.ChartKind))
				{
					CreateSeries(anchors, existing);
				}
				else
				{
					throw new NotSupportedException(ResourceStrings.ExceptionInvalidChartTypePivotChart2);
				}
			}
		}

		/// <summary>
		/// Puts the legend on the right and hides the labels on every axis of the chart.
		/// </summary>
		private void ApplyPivotChartDefaults()
		{
			chart.Legend.Position = LegendPosition.Right;
			foreach (var axis in chart.Axes)
			{
				axis.ShowLabels = false;
			}
		}
	}
}
