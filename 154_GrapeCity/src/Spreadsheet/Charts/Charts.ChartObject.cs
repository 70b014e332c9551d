/*
 * Rebinds a chart's series to worksheet ranges, applies data labels across its charts, and builds
 * tooltip text for hit-test results. SetSourceData is the entry point for rebinding. With several
 * ranges it groups them by shared row or column extents, then calls FillSeriesSources once per
 * block, passing chart and series positions by ref so each call continues where the last stopped;
 * leftover series and charts are deleted afterwards. With one range, ApplyChartRanges runs per
 * chart, shrinking the shared range as each chart consumes series. All of these read and mutate
 * the chart's _plotArea.
 */
namespace GrapeCity.Spreadsheet.Charts
{
	using System;
	using System.Collections.Generic;

	using GrapeCity.Spreadsheet.Charts.Drawing;
	using GrapeCity.Spreadsheet.Charts.Data;
	using GrapeCity.Spreadsheet;
	using GrapeCity.Spreadsheet.Drawing;
	using GrapeCity.CalcEngine;

	public partial class ChartObject : GraphicObject
	{
		/// <summary>
		/// Precondition: ranges has at least one element, since ranges[0] supplies the sheet, the
		/// detection range and the first value block.
		/// </summary>
		private protected virtual void SetSourceData(WorksheetReference[] ranges, RowCol? plotBy)
		{
			PlotArea plotArea = _plotArea;
			Worksheet p = ranges[0].WorksheetInternal;
			Chart chart = plotArea.GetChart(0);
			ChartType chartType = chart.GetChartType(this);
			WorksheetReference re = ranges[0];
			Reference range = re._range;
			int seriesCount = plotArea.GetSeriesCount();
			// When no orientation is given and the chart already has series, the current
			// orientation is kept; the reference arrays GetPlotBy fills are not used.
			if (!plotBy.HasValue && seriesCount > 0)
			{
				WorksheetReference[] headerRowRefs, headerColRefs, valueRowRefs, valueColRefs;
				plotBy = GetPlotBy(out headerRowRefs, out headerColRefs, out valueRowRefs, out valueColRefs);
			}
			// Snapshot taken before DetectChartRanges or ApplyChartRanges can rewrite plotBy
			// through ref; ApplyChartRanges uses it to tell a caller-chosen orientation from a
			// detected one.
			var plotByOld = plotBy;
			int len = ranges.Length;
			bool isForceByRows = false;
			if (len > 1)
			{
				// Detection runs on the first range only; its header, category and value
				// references drive the first FillSeriesSources call, and its header size is reused
				// to split every later block.
				ChartHelper.DetectChartRanges(p, range.Row, range.Column, range.Row2, range.Column2, chartType,
					ref plotBy, out var headerRefs, out var categoryRefs, out Reference valueRef, true, chart);
				// Records whether the first range had a header; later blocks no wider (or taller)
				// than that header hold no values and are skipped.
				bool flag = !headerRefs.IsEmpty();
				DynamicArray<WorksheetReference> valueRows = new DynamicArray<WorksheetReference>(0);
				DynamicArray<WorksheetReference> valueCols = new DynamicArray<WorksheetReference>(0);
				List<DynamicArray<WorksheetReference>> gruops = new List<DynamicArray<WorksheetReference>>();
				valueRows.Add(re);
				// By rows, ranges with the same column span as the first become extra row blocks
				// (valueRows); the others (valueCols) are extra column segments to attach to those
				// blocks. Example: first A1:C2, A5:C6 joins valueRows, E1:F2 goes to valueCols.
				if (plotBy.Value == RowCol.Rows)
				{
					// The flag means grouping is in effect; it is cleared by every fallback below.
					isForceByRows = true;
					for (int i = 1; i < len; i++)
					{
						WorksheetReference newReference = ranges[i];
						if (re.Column == newReference.Column && re.Column2 == newReference.Column2)
						{
							valueRows.Add(newReference);
							continue;
						}
						else
							valueCols.Add(newReference);
					}
					// The extra segments must split evenly among the row blocks; with 2 blocks and
					// 3 segments, 3 % 2 = 1, so grouping is dropped and every range is treated as
					// its own block in the given order.
					if (valueCols._size + valueRows._size != len || valueCols._size % valueRows._size != 0)
					{
						valueRows.Clear();
						isForceByRows = false;
						valueRows.AppendArray(ranges);
						valueCols.Clear();
					}
					else
					{
						// Each row block collects the segments covering exactly its rows, removing
						// them from valueCols, so gruops[i] lines up with valueRows[i].
						for (int i = 0; i < valueRows._size; i++)
						{
							ref WorksheetReference currentValueRow = ref valueRows._innerArray[i];
							DynamicArray<WorksheetReference> currentGroup = new DynamicArray<WorksheetReference>(0);
							for (int j = valueCols._size - 1; j >= 0; j--)
							{
								ref WorksheetReference moveNode = ref valueCols._innerArray[j];
								if (currentValueRow.Row == moveNode.Row && currentValueRow.Row2 == moveNode.Row2)
								{
									currentGroup.Add(moveNode);
									valueCols.Remove(moveNode);
								}
							}
							gruops.Add(currentGroup);
						}
						int size = gruops[0]._size;
						// If the first block matched no segment, grouping is dropped.
						if (gruops[0]._size == 0)
						{
							valueRows.Clear();
							valueRows.AppendArray(ranges);
							valueCols.Clear();
							isForceByRows = false;
						}
						else
						{
							// Every block must own as many segments as the first; any mismatch
							// drops grouping.
							for (int i = 1; i < gruops.Count; i++)
							{
								if (size != gruops[i]._size)
								{
									valueRows.Clear();
									valueRows.AppendArray(ranges);
									gruops.Clear();
									isForceByRows = false;
									break;
								}
							}
						}
					}
				}
				else if (plotBy.Value == RowCol.Columns)
				{
					// Mirror of the rows case: ranges sharing the first range's row span become
					// extra column blocks, and the others are grouped by matching column span.
					isForceByRows = true;
					for (int i = 1; i < len; i++)
					{
						WorksheetReference newReference = ranges[i];
						if (re.Row == newReference.Row && re.Row2 == newReference.Row2)
						{
							valueRows.Add(newReference);
							continue;
						}
						else
							valueCols.Add(newReference);
					}
					if (valueCols._size + valueRows._size != len || valueCols._size % valueRows._size != 0)
					{
						valueRows.Clear();
						isForceByRows = false;
						valueRows.AppendArray(ranges);
						valueCols.Clear();
					}
					else
					{
						for (int i = 0; i < valueRows._size; i++)
						{
							ref WorksheetReference currentValueColumn = ref valueRows._innerArray[i];
							DynamicArray<WorksheetReference> currentGroup = new DynamicArray<WorksheetReference>(0);
							for (int j = valueCols._size - 1; j >= 0; j--)
							{
								ref WorksheetReference moveNode = ref valueCols._innerArray[j];
								if (currentValueColumn.Column == moveNode.Column && currentValueColumn.Column2 == moveNode.Column2)
								{
									currentGroup.Add(moveNode);
									valueCols.Remove(moveNode);
								}
							}
							gruops.Add(currentGroup);
						}
						int size = gruops[0]._size;
						if (gruops[0]._size == 0)
						{
							valueRows.Clear();
							valueRows.AppendArray(ranges);
							valueCols.Clear();
							isForceByRows = false;
						}
						else
						{
							for (int i = 1; i < gruops.Count; i++)
							{
								if (size != gruops[i]._size)
								{
									valueRows.Clear();
									valueRows.AppendArray(ranges);
									gruops.Clear();
									isForceByRows = false;
									break;
								}
							}
						}
					}
				}
				// Series slots start at the first chart's data series; chartIndex and seriesIndex
				// are threaded by ref through all FillSeriesSources calls so each block fills the
				// next free slots.
				var list = GetDataSeries(chart);
				int seriesIndex = 0;
				int chartIndex = 0;
				// The first block gets its matching segment group, or none when grouping was
				// dropped.
				valueCols = isForceByRows ? gruops[0] : new DynamicArray<WorksheetReference>(0);
				FillSeriesSources(chartType, plotArea, ref chartIndex, ref list, p, valueCols, ref plotBy, ref seriesCount, ref headerRefs, ref categoryRefs, ref valueRef, ref seriesIndex);

				// The first range's header size is used to split every later block into header and
				// values, and later blocks get no category reference.
				int rowCount = headerRefs.RowCount;
				int colCount = headerRefs.ColumnCount;
				categoryRefs = Reference.Empty;
				// Starts at 1 because block 0 was filled above; after a fallback valueRows holds
				// all ranges, so index 0 is still ranges[0].
				for (int i = 1; i < valueRows._size; i++)
				{
					ref Reference rangeRef = ref valueRows._innerArray[i]._range;
					if (plotBy.Value == RowCol.Rows)
					{
						if (flag && rangeRef.ColumnCount <= colCount)
							continue;
						// Example with colCount 1: block A5:C6 gives header A5:A6 and values
						// B5:C6.
						headerRefs = new Reference(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column + colCount - 1);
						valueRef = new Reference(rangeRef.Row, rangeRef.Column + colCount, rangeRef.Row2, rangeRef.Column2);
					}
					else
					{
						if (flag && rangeRef.RowCount <= rowCount)
							continue;
						headerRefs = new Reference(rangeRef.Row, rangeRef.Column, rangeRef.Row + rowCount - 1, rangeRef.Column2);
						valueRef = new Reference(rangeRef.Row + rowCount, rangeRef.Column, rangeRef.Row2, rangeRef.Column2);
					}
					valueCols = isForceByRows ? gruops[i] : new DynamicArray<WorksheetReference>(0);
					FillSeriesSources(chartType, plotArea, ref chartIndex, ref list, p, valueCols, ref plotBy, ref seriesCount,
						ref headerRefs, ref categoryRefs, ref valueRef, ref seriesIndex);
				}
				// Filling stopped inside chart chartIndex: series from its end down to seriesIndex
				// are deleted, then every later chart is removed. Series are looked up by their
				// chart index because list holds only data series.
				if (chartIndex < plotArea.ChartCount)
				{
					Chart removedChart = plotArea.GetChart(chartIndex);
					int count = removedChart.Count;
					for (int j = count - 1; j >= seriesIndex; j--)
					{
						Series series = list[j];
						int seriesIndexInChart = removedChart.GetSeriesIndex(series);
						series.Delete(removedChart);
						removedChart.RemoveSeriesAt(this, seriesIndexInChart);
					}
					for (int j = plotArea.ChartCount - 1; j > chartIndex; j--)
					{
						Chart c = plotArea.GetChart(j);
						c.Delete();
						plotArea.RemoveChartAt(j, false);
					}
				}
			}
			else
			{
				// cat is shared across charts so the category source created for the first chart
				// is reused by the rest; the loop stops once ApplyChartRanges reports the range is
				// used up.
				IAxisDataSource cat = null;
				for (int chartIndex = 0, count = plotArea.ChartCount; chartIndex < count; chartIndex++)
				{
					if (!ApplyChartRanges(plotArea, chartIndex, count, p, ref seriesCount, ref range, chartType, plotByOld, ref plotBy, ref cat))
						break;
				}
			}
			plotArea.UpdateCategoryDataDirection(this);
		}

		/// <summary>
		/// Returns the chart's data series in chart order; positions here can differ from indexes
		/// in the chart, which is why removal calls GetSeriesIndex.
		/// </summary>
		private List<Series> GetDataSeries(Chart chart)
		{
			List<Series> seriesList = new List<Series>();
			int count = chart.Count;
			for (int seriesIndex = 0; seriesIndex < count; seriesIndex++)
			{
				Series s = chart[seriesIndex];
				if (s.IsDataSeries)
					seriesList.Add(s);
			}
			return seriesList;
		}

		/// <summary>
		/// Cuts valueRef into slices, one per series, and binds them. By rows each slice is
		/// rowColcount rows by all columns; by columns it is rowColcount columns by all rows.
		/// Example: valueRef B2:D5 by columns with rowColcount 1 gives B2:B5, C2:C5, D2:D5.
		/// Existing series are reused first, moving on to later charts; any remaining slices become
		/// new series in the last chart.
		/// </summary>
		private void FillSeriesSources(ChartType chartType, PlotArea plotArea, ref int chartIndex, ref List<Series> seriesList
			, Worksheet sheet, DynamicArray<WorksheetReference> valueRanges, ref RowCol? plotBy, ref int seriesCount, ref Reference headerRef, ref Reference categoryRef, ref Reference valueRef, ref int seriesIndex)
		{
			Chart chart = plotArea.GetChart(chartIndex);
			AxisDataSource axisDataSource = null;
			ICategoryAxis axis = GetAxis(chart.CategoryAxisId) as ICategoryAxis;
			bool isStepByPlotbyRows = plotBy.Value == RowCol.Rows;
			int rowColcount = chart.GetGeneratedRowColCount(chartType);
			// A non-empty valueRanges means each series also binds one extra slice per grouped
			// segment.
			var isForceByRows = valueRanges._size != 0;
			int stepRow, stepColumn, rowSpan, columnSpan;
			if (isStepByPlotbyRows)
			{
				stepRow = rowColcount;
				stepColumn = 0;
				columnSpan = valueRef.ColumnCount - 1;
				rowSpan = rowColcount - 1;
			}
			else
			{
				stepRow = 0;
				stepColumn = rowColcount;
				columnSpan = rowColcount - 1;
				rowSpan = valueRef.RowCount - 1;
			}
			// The names cross over: scopeColumnRightbound is the last value row and
			// scopeRowRightbound the last value column.
			int scopeColumnRightbound = valueRef.Row2;
			int scopeRowRightbound = valueRef.Column2;
			int rowIndex = valueRef.Row;
			int colIndex = valueRef.Column;
			bool hasName = !headerRef.IsEmpty();
			bool hasCategory = !categoryRef.IsEmpty();
			int nameRow = headerRef.Row;
			int nameColumn = headerRef.Column;
			bool isPlotByRows = stepRow == rowColcount;
			// Reuse phase: on return, chartIndex and seriesIndex mark the last chart touched and
			// how many of its series were bound, which the caller uses to trim.
			for (; ; )
			{
				int count = chart.Count;
				if (seriesIndex <= count)
				{
					for (int j = seriesIndex; j < count; j++)
					{
						// Incremented before binding, so on return seriesIndex counts the series
						// consumed in this chart.
						seriesIndex++;
						Series series = seriesList[j];
						Reference[] willbinding = new Reference[valueRanges._size + 1];
						willbinding[0] = new Reference(rowIndex, colIndex, rowIndex + rowSpan, colIndex + columnSpan);
						// Names come from one header row per series when plotting by rows,
						// otherwise one header column; nameRow or nameColumn advances with each
						// series.
						if (hasName)
						{
							if (isPlotByRows)
							{
								series.SetNameDataSource(this, sheet, nameRow, headerRef.Column, nameRow, headerRef.Column2);
								nameRow++;
							}
							else
							{
								series.SetNameDataSource(this, sheet, headerRef.Row, nameColumn, headerRef.Row2, nameColumn);
								nameColumn++;
							}
						}
						Reference[] cat;
						if (hasCategory)
						{
							cat = new Reference[valueRanges._size + 1];
							cat[0] = new Reference(categoryRef.Row, categoryRef.Column, categoryRef.Row2, categoryRef.Column2);
						}
						else
							cat = null;
						// Extra slices keep the current slice's rows (by rows) or columns (by
						// columns) and take the other extent from the segment; categories gain the
						// matching segment. Example by rows: slice B3:D3 with segment F1:G4 gives
						// F3:G3.
						if (isForceByRows)
						{
							for (int k = 0; k < valueRanges._size; k++)
							{
								Reference r = valueRanges._innerArray[k].Range;
								int r1 = isStepByPlotbyRows ? rowIndex : r.Row;
								int r2 = isStepByPlotbyRows ? r.Column : colIndex;
								willbinding[k + 1] = new Reference(r1, r2, isStepByPlotbyRows ? r1 + rowSpan : r.Row2, isStepByPlotbyRows ? r.Column2 : r2 + columnSpan);
								if (hasCategory)
								{
									if (isStepByPlotbyRows)
										cat[k + 1] = new Reference(categoryRef.Row, r.Column, categoryRef.Row2, r.Column2);
									else
										cat[k + 1] = new Reference(r.Row, categoryRef.Column, r.Row2, categoryRef.Column2);
								}
							}
						}
						series.SetAutoSourceData(this, sheet, willbinding, isPlotByRows);
						if (hasCategory)
						{
							// One axis data source is built at the first series with categories
							// and shared by every series this call binds, including ones in later
							// charts.
							if (axisDataSource == null)
								axisDataSource = ChartHelper.CreateAxisDataSource(this, axis, null, sheet, cat, series.PreferXValuesAsNumeric, true);
							series.SetCategorySourceData(this, sheet, axisDataSource);
						}
						else
							series.SetCategorySourceData(this, sheet, null);
						rowIndex += stepRow;
						colIndex += stepColumn;
						// Once the next slice would start past the value block, no more series are
						// needed and the method returns without adding any.
						if (rowIndex > scopeColumnRightbound || colIndex > scopeRowRightbound)
							return;
					}
				}
				// At the last chart reuse ends; slices still left are appended as new series to
				// that chart.
				if (chartIndex >= plotArea.ChartCount - 1)
					break;
				++chartIndex;
				chart = plotArea.GetChart(chartIndex);
				axis = GetAxis(chart.CategoryAxisId) as ICategoryAxis;
				seriesList = GetDataSeries(chart);
				seriesIndex = 0;
			}
			// Append phase, same binding as above, on new series from chart.AddSeries.
			while (rowIndex <= scopeColumnRightbound && colIndex <= scopeRowRightbound)
			{
				Series series = chart.AddSeries();
				Reference[] willbinding = new Reference[valueRanges._size + 1];
				willbinding[0] = new Reference(rowIndex, colIndex, rowIndex + rowSpan, colIndex + columnSpan);
				if (hasName)
				{
					if (isPlotByRows)
					{
						series.SetNameDataSource(this, sheet, nameRow, headerRef.Column, nameRow, headerRef.Column2);
						nameRow++;
					}
					else
					{
						series.SetNameDataSource(this, sheet, headerRef.Row, nameColumn, headerRef.Row2, nameColumn);
						nameColumn++;
					}
				}
				Reference[] cat;
				if (hasCategory)
				{
					cat = new Reference[valueRanges._size + 1];
					cat[0] = new Reference(categoryRef.Row, categoryRef.Column, categoryRef.Row2, categoryRef.Column2);
				}
				else
					cat = null;
				if (isForceByRows)
				{
					for (int k = 0; k < valueRanges._size; k++)
					{
						Reference r = valueRanges._innerArray[k].Range;
						int r1 = isStepByPlotbyRows ? rowIndex : r.Row;
						int r2 = isStepByPlotbyRows ? r.Column : colIndex;
						willbinding[k + 1] = new Reference(r1, r2, isStepByPlotbyRows ? r1 + rowSpan : r.Row2, isStepByPlotbyRows ? r.Column2 : r2 + columnSpan);
						if (hasCategory)
						{
							if (isStepByPlotbyRows)
								cat[k + 1] = new Reference(categoryRef.Row, r.Column, categoryRef.Row2, r.Column2);
							else
								cat[k + 1] = new Reference(r.Row, categoryRef.Column, r.Row2, categoryRef.Column2);
						}
					}
				}
				series.SetAutoSourceData(this, sheet, willbinding, isPlotByRows);
				if (hasCategory)
				{
					if (axisDataSource == null)
						axisDataSource = ChartHelper.CreateAxisDataSource(this, axis, null, sheet, cat, series.PreferXValuesAsNumeric, true);
					series.SetCategorySourceData(this, sheet, axisDataSource);
				}
				else
					series.SetCategorySourceData(this, sheet, null);
				seriesIndex++;
				rowIndex += stepRow;
				colIndex += stepColumn;
			}
		}

		/// <summary>
		/// Rebinds one chart's data series to slices of range. Returns false when range runs out
		/// inside this chart, after deleting its remaining series and every later chart. Otherwise,
		/// if more charts follow, range is shrunk to the unconsumed values and headers for the next
		/// call; for the last chart, new series take any slices left. seriesCount is reduced by
		/// this chart's series count.
		/// </summary>
		private bool ApplyChartRanges(PlotArea plotArea, int chartIndex, int chartCount, Worksheet sheet, ref int seriesCount, ref Reference range, ChartType chartType, RowCol? originalPlotBy, ref RowCol? plotBy, ref IAxisDataSource categorySource)
		{
			Chart chart = plotArea.GetChart(chartIndex);
			ICategoryAxis axis = GetAxis(chart.CategoryAxisId) as ICategoryAxis;
			List<Series> seriesList = new List<Series>();
			int count = chart.Count;
			for (int seriesIndex = 0; seriesIndex < count; seriesIndex++)
			{
				Series s = chart[seriesIndex];
				if (s.IsDataSeries)
					seriesList.Add(s);
			}
			count = seriesList.Count;
			int originalCount = chart.Count;
			sheet.RefineAccessibleRangeReference(ref range);
			// If detection fails, the orientation falls back to the chart's current one; hed, cat
			// and val still come from detection.
			if (!ChartHelper.DetectChartRanges(sheet, range.Row, range.Column, range.Row2, range.Column2, chartType, ref plotBy, out Reference hed, out Reference cat, out Reference val, true, chart))
			{
				WorksheetReference[] xref, yref, xref2, yref2;
				plotBy = GetPlotBy(out xref, out yref, out xref2, out yref2);
			}
			int stepColumn, stepRow;
			int columnSpan, rowSpan, rowColCount = chart.GetGeneratedRowColCount(chartType);
			// An orientation given by the caller decides the stride, not the detected one.
			if (originalPlotBy.HasValue)
			{
				bool flag = originalPlotBy.Value == RowCol.Rows;
				if (flag)
				{
					stepRow = rowColCount;
					stepColumn = 0;
					columnSpan = val.ColumnCount - 1;
					rowSpan = rowColCount - 1;
				}
				else
				{
					stepRow = 0;
					stepColumn = rowColCount;
					columnSpan = rowColCount - 1;
					rowSpan = val.RowCount - 1;
				}
			}
			else
			{
				int valueRowCount = val.RowCount;
				// Without one, a chart with a set type uses the detected orientation; otherwise
				// the values are read by rows when their row count equals the series still
				// expected. Example: val with 3 rows and seriesCount 3 gives rows.
				bool flag = GetChartType() != ChartType.Unspecified ? plotBy == RowCol.Rows : valueRowCount == seriesCount;
				if (flag)
				{
					stepRow = rowColCount;
					stepColumn = 0;
					columnSpan = val.ColumnCount - 1;
					rowSpan = rowColCount - 1;
				}
				else
				{
					stepRow = 0;
					stepColumn = rowColCount;
					columnSpan = rowColCount - 1;
					rowSpan = valueRowCount - 1;
				}
			}
			// A category source built for an earlier chart keeps categories on, even when this
			// range has none.
			bool hasName = !hed.IsEmpty(), hasCategory = !cat.IsEmpty() || categorySource != null;
			int r1 = val.Row, c1 = val.Column, r2 = val.Row2, c2 = val.Column2, r3 = hed.Row, c3 = hed.Column;
			bool isPlotByRows = stepRow == rowColCount;

			for (int seriesIndex = 0; seriesIndex < count; seriesIndex++)
			{
				Series series = seriesList[seriesIndex];
				series.SetAutoSourceData(this, sheet, r1, c1, r1 + rowSpan, c1 + columnSpan, isPlotByRows);
				if (hasName)
				{
					if (isPlotByRows)
					{
						series.SetNameDataSource(this, sheet, r3, hed.Column, r3, hed.Column2);
						r3++;
					}
					else
					{
						series.SetNameDataSource(this, sheet, hed.Row, c3, hed.Row2, c3);
						c3++;
					}
				}
				else
					series.RemoveName();
				if (hasCategory)
				{
					if (categorySource == null)
						categorySource = ChartHelper.CreateAxisDataSource(this, axis, null, sheet, cat.Row, cat.Column, cat.Row2, cat.Column2, series.PreferXValuesAsNumeric, true);
					series.SetCategorySourceData(this, sheet, categorySource);
				}
				else
					series.SetCategorySourceData(this, sheet, null);

				r1 += stepRow;
				c1 += stepColumn;
				// Range used up at this series: later series in this chart and all later charts
				// are removed.
				if (r1 > r2 || c1 > c2)
				{
					SeriesEx secondaryAxisSeries = null;
					if (series is SeriesEx ex && ex.SeriesLayout == SeriesLayout.Histogram)
					{
						((ChartEx)chart).TryGetParetoLineSeries(seriesIndex, out _, out secondaryAxisSeries);
					}
					for (int seriesIndex1 = count - 1; seriesIndex1 > seriesIndex; seriesIndex1--)
					{
						series = seriesList[seriesIndex1];
						int seriesIndex2 = chart.GetSeriesIndex(series);
						series.Delete(chart);
						chart.RemoveSeriesAt(this, seriesIndex2);
					}
					for (int j = chartCount - 1; j > chartIndex; j--)
					{
						Chart chart3 = plotArea.GetChart(j);
						chart3.Delete();
						plotArea.RemoveChartAt(j, true);
					}
					return false;
				}
			}

			// More charts follow, so leftover slices are left for them. Example by columns: val
			// B2:E5 with 2 series stepping 1 leaves D2:E5, joined with the unused header part
			// D1:E1 when header B1:E1 exists.
			if (chartIndex < chartCount - 1)
			{
				range = new Reference(r1, c1, r2, c2);
				if (hasName)
				{
					range.Union(isPlotByRows ? new Reference(r3, hed.Column, hed.Row2, hed.Column2) : new Reference(hed.Row, c3, hed.Row2, hed.Column2));
				}
			}
			else
			{
				while (r1 <= r2 && c1 <= c2)
				{
					Series series = chart.AddSeries();
					series.SetAutoSourceData(this, sheet, r1, c1, r1 + rowSpan, c1 + columnSpan, isPlotByRows);
					if (hasName)
					{
						if (isPlotByRows)
						{
							series.SetNameDataSource(this, sheet, r3, hed.Column, r3, hed.Column2);
							r3++;
						}
						else
						{
							series.SetNameDataSource(this, sheet, hed.Row, c3, hed.Row2, c3);
							c3++;
						}
					}
					if (hasCategory)
					{
						if (categorySource == null)
							categorySource = ChartHelper.CreateAxisDataSource(this, axis, null, sheet, cat.Row, cat.Column, cat.Row2, cat.Column2, series.PreferXValuesAsNumeric, true);
						series.SetCategorySourceData(this, sheet, categorySource);
					}
					r1 += stepRow;
					c1 += stepColumn;
				}
			}
			// Only series appended here are initialized, with their display index and the chart
			// type.
			if (chart.Count > originalCount)
			{
				for (int j = originalCount, count2 = chart.Count; j < count2; j++)
				{
					Series s = chart[j];
					s.Initialize(plotArea.GetSeriesDisplayIndex(chart, s), this, chart, chartType);
				}
			}
			// seriesCount tracks series still expected by later charts; it feeds the row-count
			// test above on the next call.
			seriesCount -= chart.Count;
			return true;
		}

		IShape IShapes.AddChart(BuiltInChartStyles styleId, ChartType t, double x, double y, double w, double h, bool overrideColor)
		{
			return null;
		}

		IShape IShapes.AddChart(ChartType t, double x, double y, double w, double h, bool notIncludedForPublicAPI)
		{
			return null;
		}

		/// <summary>
		/// Gets if right angle axes is available.
		/// </summary>
		public bool RightAngleAxesAvailable {
			// Requires a 3D view; only the first chart in the plot area is consulted.
			get => this.view3D != null && _plotArea.GetChart(0).RightAngleAxesAvailable;
		}

		/// <summary>
		/// A visible value of 0 hides labels, anything else shows them. Chart-level labels are
		/// created and styled when missing or updated when present; when hiding they are left in
		/// place and only mark a change. Series labels are created when missing (unless hiding), or
		/// cleared when hiding; ApplyDataLabels is then called on them either way. flag records any
		/// change so the repaint happens only when something changed and notifyUI is set.
		/// </summary>
		internal void ApplyDataLabelsInternal(DataLabelVisibilities visible, string separator, bool notifyUI, ChartStyle oldStyle)
		{
			PlotArea plotArea = _plotArea;
			bool flag = false;
			for (int i = 0, count = plotArea.ChartCount; i < count; i++)
			{
				Chart chart = plotArea.GetChart(i);
				DataLabels dataLabels = chart.DataLabels;
				if (visible == 0)
				{
					if (dataLabels != null && !dataLabels.Deleted)
						flag = true;
				}
				else
				{
					if (dataLabels == null || dataLabels.Deleted)
					{
						flag = true;
						chart.ShowDataLabels(this, Worksheet.Workbook, visible, oldStyle);
						dataLabels = chart.DataLabels;
						dataLabels?.ApplyChartStyle(this, chart, dataLabels);
					}
					else
					{
						dataLabels.ApplyDataLabelsInternal(this, visible, separator, oldStyle);
					}
				}
				for (int j = 0, count1 = chart.Count; j < count1; j++)
				{
					Series series = chart[j];
					dataLabels = series.DataLabels;
					if (dataLabels == null || dataLabels.Deleted)
					{
						if (visible == 0)
							continue;
						dataLabels = series.GetOrCreateDataLabels(chart, this, false);
						dataLabels?.ApplyChartStyle(this, chart, dataLabels);
					}
					if (dataLabels != null)
					{
						flag = true;
						if (visible == 0)
						{
							series.ClearDataLabels();
						}
						// A null separator keeps the labels' own separator.
						series.ApplyDataLabels(this, dataLabels, visible, separator ?? dataLabels.Separator, oldStyle);
					}
				}
			}
			if (flag & notifyUI)
				Repaint();
		}

		void IChart.ApplyDataLabels(DataLabelVisibilities visible, string separator)
		{
			// Routes the public call through the plot area with an unspecified label position.
			_plotArea.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, visible, true, separator, false);
		}

		/// <summary>
		/// Keeps only the last chart in the plot area, then strips its series and contents.
		/// Precondition: the plot area holds at least one chart.
		/// </summary>
		internal void ClearContents()
		{
			int count = _plotArea.ChartCount;
			Chart lastChart = _plotArea.GetChart(count - 1);
			_plotArea.RemoveAllExcept(lastChart, true, true);
			lastChart.RemoveAllSeries(this);
			lastChart.ClearContents();
		}

		/// <summary>
		/// For hit types tied to a series, returns its name in double quotes; an unnamed series
		/// gets its 1-based display index unquoted, so display index 2 gives 3. When the hit has no
		/// chart, the chart is found from the series. Other hit types give an empty string.
		/// </summary>
		internal string GetSeriesDisplayName(ChartHitTestResult chartHitTestResult)
		{
			var ty = chartHitTestResult.Type;
			if (ty == ChartHitTestType.DataPoint || ty == ChartHitTestType.Legend
				|| ty == ChartHitTestType.LeaderLine || ty == ChartHitTestType.DataLabel || ty == ChartHitTestType.ErrorBars || ty == ChartHitTestType.TrendLine)
			{
				var series = chartHitTestResult.SeriesHit;
				var name = series.Name;
				if (name == null)
				{
					var chart = chartHitTestResult.ChartHit;
					if (chartHitTestResult.ChartHit == null)
						chart = chartHitTestResult.ChartObjectHit.PlotArea.GetChartFromSeries(series);
					int seriesIndex = chartHitTestResult.ChartObjectHit.PlotArea.GetSeriesDisplayIndex(chart, series, -1);
					return (seriesIndex + 1).ToString(); 
				}
				return "\"" + name + "\"";
			}
			return "";
		}

		/// <summary>
		/// Reads the category value at dataSourceIndex when it is non-negative, else at
		/// dataPointIndex. Numbers are formatted through the value's own format when the axis
		/// format is source-linked, the axis format otherwise, or General with no axis, and
		/// returned quoted. Non-empty strings are quoted, other values use ToString, and empty or
		/// null values fall back to the 1-based point number, e.g. index 4 gives 5.
		/// </summary>
		internal string GetPointDisplayName(Chart chart, Series series, int dataPointIndex, int dataSourceIndex = -1)
		{
			var dataSource = series.GetCategoryAxisSource(chart, false, false, true);
			var axis = PlotArea.GetAxis(chart.CategoryAxisId);
			var isAxis = axis != null;
			if (dataSource != null)
			{
				var value = dataSource.GetValue(dataSourceIndex < 0 ? dataPointIndex : dataSourceIndex, -1);
				if (value is NumberValue numberValue)
				{
					FormatResult sharedResult;
					if (isAxis)
					{
						if (axis.LinkedNumberFormat.SourceLinked)
							sharedResult = LinkedNumberFormat.Format(Worksheet.Workbook, numberValue._value,
								ref numberValue._numFmt);
						else
							sharedResult = axis.LinkedNumberFormat.Format(Worksheet.Workbook, numberValue._value);
					}
					else
					{
						NumberFormat numFmt = NumberFormat.General;
						sharedResult = LinkedNumberFormat.Format(Worksheet.Workbook, numberValue._value, ref numFmt);
					}
					return "\"" + sharedResult.Text + "\"";
				}
				else if (value is string valueString)
				{
					if (String.IsNullOrEmpty(valueString))
						return (dataPointIndex + 1).ToString();
					return "\"" + valueString + "\"";
				}
				else if (value != null)
				{
					return value.ToString();
				}
				else
					return (dataPointIndex + 1).ToString();
			}
			else
			{
				// Without categories, the 1-based point number is used, passed through the axis
				// format only when that format is not source-linked.
				if (!isAxis || axis.LinkedNumberFormat.SourceLinked)
					return (dataPointIndex + 1).ToString();
				else
				{
					var formatResult = axis.LinkedNumberFormat.Format(Worksheet.Workbook, dataPointIndex + 1);
					return "\"" + formatResult.Text + "\"";
				}
			}
		}

		/// <summary>
		/// A tooltip key supplied by the hit chart wins; otherwise the text is chosen per hit type,
		/// with placeholders filled by series names, point names or 1-based indexes. Types not
		/// handled here, and a None hit, fall through to the base class.
		/// </summary>
		internal override string GetToolTipInternal(HitTestResult hitTestResult)
		{
			if (hitTestResult is ChartHitTestResult chartHitTestResult && chartHitTestResult.Type != ChartHitTestType.None)
			{
				var chart = chartHitTestResult.ChartHit;
				if (chart != null)
				{
					var key = chart.GetTooltipKey(chartHitTestResult);
					if (key != null)
						return GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText(key);
				}
				switch (chartHitTestResult.Type)
				{
					case ChartHitTestType.ChartTitle:
						return GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.ChartTitle");
					case ChartHitTestType.Legend:
						{
							var series = chartHitTestResult.SeriesHit;
							// A non-negative Index means a legend entry was hit; a trendline index
							// of -1 marks the series' own entry rather than a trendline entry.
							if (chartHitTestResult.Index >= 0)
							{
								var entryShape = FindChartShape(chartHitTestResult) as LegendEntryShape;
								int index = entryShape.TrendlineIndex;
								if (index == -1)
									return series.GetLegendEntryTooltip(chartHitTestResult);
								string legend = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.Legend.Trendline");
								return string.Format(legend, GetSeriesDisplayName(chartHitTestResult), index + 1);
							}
							return GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.Legend");
						}
					case ChartHitTestType.PlotArea:
						return GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.PlotArea");
					case ChartHitTestType.DataTable:
						return GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.DataTable");
					case ChartHitTestType.ChartArea:
						return GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.ChartArea");
					case ChartHitTestType.DataPoint:
						return chartHitTestResult.SeriesHit.GetDataPointTooltip(chartHitTestResult);
					case ChartHitTestType.LeaderLine:
						string leaderLineTooltip = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.Series.LeaderLine");
						string name1 = GetSeriesDisplayName(chartHitTestResult);
						return string.Format(leaderLineTooltip, name1);
					case ChartHitTestType.DataLabel:
						// Data labels of ChartEx charts get the data point tooltip.
						if (chart is ChartEx)
							goto case ChartHitTestType.DataPoint;
						string dataLabelTooltip = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.Series.DataLabel");
						var s = chartHitTestResult.SeriesHit;
						string name = GetSeriesDisplayName(chartHitTestResult);
						int index1 = chartHitTestResult.Index;
						string name2 = GetPointDisplayName(chart, s, index1);
						return string.Format(dataLabelTooltip, name, name2);
					case ChartHitTestType.ErrorBars:
						string errorBarsTooltip = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.Series.ErrorBars");
						string name3 = GetSeriesDisplayName(chartHitTestResult);
						return string.Format(errorBarsTooltip, name3, chartHitTestResult.ErrorBarsHit.ErrorDirection.ToString());
					case ChartHitTestType.TrendLine:
						string trendline = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.Series.TrendLine");
						return string.Format(trendline, GetSeriesDisplayName(chartHitTestResult), chartHitTestResult.Index + 1);
					case ChartHitTestType.TrendLineLabel:
						trendline = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.Series.TrendLineLabel");
						return string.Format(trendline, GetSeriesDisplayName(chartHitTestResult), chartHitTestResult.Index + 1);
					case ChartHitTestType.UpBars:
						string upBarsTooltip = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.StockChart.UpBars");
						return string.Format(upBarsTooltip, chartHitTestResult.ChartHitIndex + 1);
					case ChartHitTestType.DownBars:
						string downBarsTooltip = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.StockChart.DownBars");
						return string.Format(downBarsTooltip, chartHitTestResult.ChartHitIndex + 1);
					case ChartHitTestType.HiLoLine:
						string hiLowTooltip = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.HiLoLine");
						return string.Format(hiLowTooltip, chartHitTestResult.ChartHitIndex + 1);
					case ChartHitTestType.DropLines:
						string dropLinesTooltip = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.DropLines");
						return string.Format(dropLinesTooltip, chartHitTestResult.ChartHitIndex + 1);
					case ChartHitTestType.SeriesLine:
						string seriesLinetooltip = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.SeriesLine");
						return string.Format(seriesLinetooltip, chartHitTestResult.ChartHitIndex + 1);
					case ChartHitTestType.BackWall:
						return GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.BackWall");
					case ChartHitTestType.SideWall:
						return GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.SideWall");
					case ChartHitTestType.Floor:
						return GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.Floor");
				}
			}
			return base.GetToolTipInternal(hitTestResult);
		}

		/// <summary>
		/// Resolves the hit to a shape in _cachedChartShape: a data point shape, a data label shape
		/// (ChartEx labels resolve as data points), or a legend entry shape. Any other hit type
		/// gives null.
		/// </summary>
		internal Shape FindChartShape(ChartHitTestResult chartHitTestResult)
		{
			switch (chartHitTestResult.Type)
			{
				case ChartHitTestType.DataPoint:
					var seriesShape = _cachedChartShape.FindSeriesShape(chartHitTestResult);
					var dataPointShape = seriesShape.FindDataPointShape(chartHitTestResult.Index);
					return dataPointShape;
				case ChartHitTestType.DataLabel:
					if (chartHitTestResult.ChartHit is ChartEx)
						goto case ChartHitTestType.DataPoint;
					var plotShape = _cachedChartShape.FindDataLabelShape(chartHitTestResult.ChartHitIndex, chartHitTestResult.SeriesHitIndex, chartHitTestResult.Index);
					return plotShape;
				case ChartHitTestType.Legend:
					var legendEntryShape = _cachedChartShape.FindLegendEntryShape(chartHitTestResult.Index);
					return legendEntryShape;
			}
			return null;
		}
	}
}
