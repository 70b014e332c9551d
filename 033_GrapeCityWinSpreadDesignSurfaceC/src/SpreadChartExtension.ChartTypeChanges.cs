/*
 * Builds and reshapes a SpreadChart from sheet cells. GenerateFromCellRanges turns selected ranges
 * into series, SwitchRowColumn regenerates the chart with category and series-name ranges
 * exchanged, and ChangeChartType moves the existing series, data sources and settings onto a new
 * ChartModel. On the paths that change the model, each method saves chart.IgnoreChanged, sets it
 * to true while rebuilding, restores the saved value and then calls chart.OnChanged once, so
 * listeners see one change per operation. They share the orientation read through
 * GetSwapRowColumnStatus and chart.LastSwitchStatus, and the type of chart.LastModifiedSeries,
 * which DetectRangesForIndicator uses to split a block into category, series-name and data ranges.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DesignTime;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    internal partial class SpreadChartExtension
    {
        /// <summary>
        /// Rebuilds the chart's series from sheet ranges. Two or three ranges that form a data
        /// block with a header block directly to its left and, optionally, one directly above are
        /// passed straight to chart.GenerateFromCellRanges. Any other input lets
        /// DetectRangesForIndicator split the first range into headers and data, and appends the
        /// remaining ranges as extra series. Throws ArgumentException when the array is null or
        /// empty or holds a null element.
        /// </summary>
        public void GenerateFromCellRanges(SpreadChart chart, SheetView sheetView, CellRange[] cellRanges, bool autoSwitch)
        {
            if (cellRanges == null || cellRanges.Length == 0)
            {
                throw new ArgumentException(ExceptionStrings.RalraNo_SpreadChart_NullOrEmptyCellRanges, "cellRanges");
            }

            var extension = SpreadChartExtension.Instance;
            //Trim the ranges
            var cellRangeCol = new List<CellRange>();
            foreach (var cellRange in cellRanges)
            {
                if (cellRange == null)
                {
                    throw new ArgumentException(ExceptionStrings.RalraNo_CellRange_NullElement);
                }
                var row = cellRange.Row;
                var column = cellRange.Column;
                var rowCount = cellRange.RowCount;
                var columnCount = cellRange.ColumnCount;
                // TrimCellRange narrows each range in place, and the result is written back into
                // the caller's CellRange objects, so the caller's array elements are modified too.
                extension.TrimCellRange(sheetView, ref row, ref column, ref rowCount, ref columnCount);
                cellRange.Row = row;
                cellRange.Column = column;
                cellRange.RowCount = rowCount;
                cellRange.ColumnCount = columnCount;
                // A range trimmed to zero rows or zero columns is dropped here, so later steps may
                // see fewer ranges than were passed.
                if (cellRange.RowCount > 0 && cellRange.ColumnCount > 0)
                {
                    cellRangeCol.Add(cellRange);
                }
            }
            cellRanges = cellRangeCol.ToArray();
            // Change notifications are held off until the whole rebuild is done. The saved value
            // is restored at the end, so a caller that had already set IgnoreChanged keeps it.
            bool ignoreChanged = chart.IgnoreChanged;
            chart.IgnoreChanged = true;
            bool useCustomLogic = false;
            CellRange cellRange1 = null;
            CellRange cellRange2 = null;
            CellRange cellRange3 = null;
            // Assumes element 0 is the data, element 1 a left header and element 2 a top header,
            // then reorders them. Example: data B2:D5 (row 1, col 1, 4x3), left A2:A5 (row 1, col
            // 0, 4x1), top B1:D1 (row 0, col 1, 1x3) passed as [data, left, top] need no swaps and
            // pass the layout test below.
            if (cellRanges.Length <= 3 && cellRanges.Length > 1)
            {
                cellRange1 = cellRanges[1];
                cellRange2 = null;
                cellRange3 = cellRanges[0];
                if (cellRanges.Length > 2)
                {
                    cellRange2 = cellRanges[2];
                }
                // Puts the range that starts further left into cellRange1, so an argument order of
                // [left, data] works as well.
                if (cellRange1.Column > cellRange3.Column)
                {
                    var temp = cellRange1;
                    cellRange1 = cellRange3;
                    cellRange3 = temp;
                }
                // These two swaps leave cellRange2 with the smallest start row of the three. The
                // second swap can break the column order set above, and the layout test then
                // rejects it.
                if (cellRange2 != null)
                {
                    if (cellRange2.Row > cellRange3.Row)
                    {
                        var temp = cellRange2;
                        cellRange2 = cellRange3;
                        cellRange3 = temp;
                    }
                    if (cellRange2.Row > cellRange1.Row)
                    {
                        var temp = cellRange2;
                        cellRange2 = cellRange1;
                        cellRange1 = temp;
                    }
                }
                // The left header must end at or before the data's first column and span exactly
                // the same rows. With the example above: 0 + 1 <= 1, row 1 == 1 and 4 == 4, so the
                // test passes.
                useCustomLogic = cellRange1.Column + cellRange1.ColumnCount <= cellRange3.Column && cellRange1.Row == cellRange3.Row
                    && cellRange1.RowCount == cellRange3.RowCount;
                if (useCustomLogic)
                {
                    if (cellRange2 != null)
                    {
                        // The top header must end at or before the data's first row and span
                        // exactly the same columns. In the example: 0 + 1 <= 1, column 1 == 1 and
                        // 3 == 3.
                        useCustomLogic = cellRange2.Row + cellRange2.RowCount <= cellRange3.Row && cellRange2.Column == cellRange3.Column
                            && cellRange2.ColumnCount == cellRange3.ColumnCount;
                    }
                }
            }
            if (useCustomLogic)
            {
                // With autoSwitch, a data block taller than it is wide asks for swapped
                // orientation. For example, 4 rows by 3 columns gives 3 < 4, which is true.
                bool needSwitch = autoSwitch && cellRange3.ColumnCount < cellRange3.RowCount;
                if (cellRange1 != null)
                {
                    // The layout test already required cellRange1.Row == cellRange3.Row. The two
                    // headers are therefore exchanged when a switch is asked for or when the chart
                    // is already in swapped orientation.
                    if ((needSwitch && cellRange1.Row == cellRange3.Row) || Instance.GetSwapRowColumnStatus(chart))
                    {
                        var temp = cellRange1;
                        cellRange1 = cellRange2;
                        cellRange2 = temp;
                    }
                }
                else if (cellRange2 != null)
                {
                    if ((needSwitch && cellRange2.Column == cellRange3.Column) || Instance.GetSwapRowColumnStatus(chart))
                    {
                        var temp = cellRange2;
                        cellRange2 = cellRange1;
                        cellRange1 = temp;
                    }
                }
                // Arguments go in the order top header, left header, data, after any exchange
                // above. This path does not call UpdateLayoutAfterGenerating.
                chart.GenerateFromCellRanges(sheetView, cellRange2, cellRange1, cellRange3, autoSwitch);
            }
            else
            {
                // Fresh CellRange copies keep the expansions below from changing the caller's
                // objects.
                cellRangeCol = new List<CellRange>();
                foreach (var cellRange in cellRanges)
                {
                    var cellRangeTemp = new CellRange(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                    // A row of -1 marks whole columns. It is widened to every row of the sheet; a
                    // column of -1 is widened to every column in the same way.
                    if (cellRangeTemp.Row == -1)
                    {
                        cellRangeTemp.Row = 0;
                        cellRangeTemp.RowCount = sheetView.RowCount;
                    }
                    if (cellRangeTemp.Column == -1)
                    {
                        cellRangeTemp.Column = 0;
                        cellRangeTemp.ColumnCount = sheetView.ColumnCount;
                    }

                    // A single cell is kept only if it is not empty. Larger ranges are kept
                    // whatever they contain.
                    if (cellRangeTemp.ColumnCount == 1 && cellRangeTemp.RowCount == 1)
                    {
                        if (!extension.IsEmptyCell(sheetView, cellRangeTemp.Row, cellRangeTemp.Column))
                        {
                            cellRangeCol.Add(cellRangeTemp);
                        }
                    }
                    else
                    {
                        cellRangeCol.Add(cellRangeTemp);
                    }
                }
                cellRanges = cellRangeCol.ToArray();
                // When no usable range remains, the chart is left with no label, legend or plot
                // areas.
                if (cellRanges.Length == 0)
                {
                    chart.Model.LabelAreas.Clear();
                    chart.Model.LegendAreas.Clear();
                    chart.Model.PlotAreas.Clear();
                }
                else
                {
                    // Only the first range is split into headers and data. The type of the last
                    // modified series guides the detection, and the returned bool is the
                    // orientation it detected.
                    Type type = chart.LastModifiedSeries.GetType();
                    bool value = extension.DetectRangesForIndicator(sheetView, cellRanges[0].Row, cellRanges[0].Column, cellRanges[0].RowCount, cellRanges[0].ColumnCount, type, out cellRange1, out cellRange2, out cellRange3);
                    // When the detected orientation differs from the chart's, the chart keeps its
                    // current orientation if it already has series or ShouldUseLastSwitchStatus is
                    // set. It does so by exchanging the two header ranges. Otherwise the detected
                    // layout is used as is.
                    if (extension.GetSwapRowColumnStatus(chart) != value)
                    {
                        if (chart.ShouldUseLastSwitchStatus || Instance.GetSeriesCount(chart.Model) > 0)
                        {
                            CellRange temp = cellRange1;
                            cellRange1 = cellRange2;
                            cellRange2 = temp;
                        }
                    }

                    chart.GenerateFromCellRanges(sheetView, cellRange2, cellRange1, cellRange3, autoSwitch);
                    // Ranges after the first are added as further series, and then series names
                    // and the default label area are regenerated to cover them.
                    if (cellRanges.Length > 1)
                    {
                        CellRange[] tempRanges = new CellRange[cellRanges.Length - 1];
                        Array.Copy(cellRanges, 1, tempRanges, 0, tempRanges.Length);
                        extension.GenerateChartFromMultipleCellRange(chart, sheetView, tempRanges);
                        Instance.GenerateSeriesNames(chart);
                        extension.CreateDefaultLabelArea(chart);
                    }
                }
                // Runs on the empty case too, with whatever header and data ranges this method
                // holds at that point.
                UpdateLayoutAfterGenerating(chart, sheetView, cellRange3, cellRange2, cellRange1);
            }
            
            // One OnChanged is raised for the whole rebuild, after the saved suppression state is
            // back.
            chart.IgnoreChanged = ignoreChanged;
            chart.OnChanged();
        }

        /// <summary>
        /// Exchanges the roles of the category and series-name ranges and regenerates the chart.
        /// Returns false, without touching the chart or its indicator, only when neither
        /// orientation can be combined. Otherwise it returns true, including when the adapter
        /// yields no indicator and nothing is regenerated.
        /// </summary>
        public bool SwitchRowColumn(SpreadChart chart)
        {
            var extension = SpreadChartExtension.Instance;
            //获取当前的是否交换行列
            bool isSwaped = extension.GetSwapRowColumnStatus(chart);
            var adatper = new ChartIndicatorAdapter(chart);
            //判断是否可行交换行列
            if (!adatper.CanCombine(!isSwaped))
            {
                // When the opposite orientation cannot be combined but the current one can,
                // isSwaped is inverted. The regeneration below then keeps the current orientation
                // instead of failing.
                if (adatper.CanCombine(isSwaped))
                {
                    isSwaped = !isSwaped;
                }
                else
                {
                    return false;
                }
            }
            // The category, series-name and data ranges are read from the indicator before
            // DestoryIndicator runs, and only these copies are used afterwards.
            var temp = (ChartIndicator)adatper.CreateIndicator();
            SheetCellRange category = null;
            SheetCellRange seriesName = null;
            SheetCellRange data = null;
            if (temp != null)
            {
                category = temp.Category;
                seriesName = temp.SeriesName;
                data = temp.Data;
            }
            adatper.DestoryIndicator();
            //隐藏选中框
            var spread = chart.GetSheetView().RalraNo;
            var grid = spread.GetRootWorkbook();
            // The range indicator is hidden while the ranges change and shown again at the end,
            // but only when this chart is the active windowless object.
            if (spread.ActiveWindowlessObject == chart)
            {
                grid.HideChartIndicator();
            }
            //修改CategoryName
            //修改SeriesName
            //修改Data
            if (temp != null)
            {
                bool ignoreChanged = chart.IgnoreChanged;
                chart.IgnoreChanged = true;
                bool changedStatus = false;
                // Special handling applies when there are no header ranges at all, or when a
                // category range exists but the chart reports no category names.
                bool handleBlank = (category == null && seriesName == null ||
                    (category != null && extension.DoNotHaveCategoryNames(chart)));
                if (handleBlank)
                {
                    // A series-name range without a category range just trades places with the
                    // category.
                    if (seriesName != null)
                    {
                        var temp3 = seriesName;
                        seriesName = category;
                        category = temp3;
                    }
                    else if (category != null)
                    {
                        // Here seriesName is null, so each branch below makes the old category the
                        // series-name range. A new category is then extracted from the data along
                        // the !isSwaped direction.
                        if (extension.IsNumeric(category))
                        {
                            var tempRange = data.Combine(category);
                            if (tempRange == null)
                            {
                                if (seriesName == null)
                                {
                                    seriesName = category;
                                    category = extension.ExtractCategoryFromData(data, seriesName, !isSwaped);
                                }
                                else
                                {
                                    tempRange = seriesName;
                                    seriesName = category;
                                    category = tempRange;
                                }
                            }
                            else
                            {
                                if (seriesName == null)
                                {
                                    //数据变为标题
                                    seriesName = category;
                                    category = extension.ExtractCategoryFromData(data, seriesName, !isSwaped);
                                }
                                else
                                {
                                    //数据变为标题
                                    category = seriesName;
                                    if (isSwaped)
                                    {
                                        category.Column = data.Column;
                                        category.ColumnCount = data.ColumnCount;
                                    }
                                    else
                                    {
                                        category.Row = data.Row;
                                        category.RowCount = data.RowCount;
                                    }
                                    seriesName = null;
                                }
                            }
                        }
                        else
                        {
                            seriesName = category;
                            category = extension.ExtractCategoryFromData(data, seriesName, !isSwaped);
                        }
                    }
                    else
                    {
                        // With no header ranges at all, the data block is split again by
                        // DetectRangesForIndicator, using the type of the last modified series.
                        CellRange tempCategory = null;
                        CellRange tempSeriesName = null;
                        CellRange tempData = null;
                        Type type = chart.LastModifiedSeries.GetType();
                        bool value = DetectRangesForIndicator(data.SheetView, data.Row, data.Column, data.RowCount, data.ColumnCount, type,
                            out tempCategory, out tempSeriesName, out tempData);
                        if (tempCategory != null || tempSeriesName != null)
                        {
                            // The detected category becomes the series-name range and the detected
                            // series name becomes the category, which is the exchange a switch
                            // needs.
                            seriesName = tempCategory == null ? null : new SheetCellRange(data.SheetView, tempCategory.Row, tempCategory.Column,
                                tempCategory.RowCount, tempCategory.ColumnCount);
                            category = tempSeriesName == null ? null : new SheetCellRange(data.SheetView, tempSeriesName.Row, tempSeriesName.Column,
                                tempSeriesName.RowCount, tempSeriesName.ColumnCount);
                            data = new SheetCellRange(data.SheetView, tempData.Row, tempData.Column,
                                tempData.RowCount, tempData.ColumnCount);
                            // If the detected orientation already equals isSwaped, the crossed
                            // assignment is undone.
                            if (value == isSwaped)
                            {
                                var temp2 = seriesName;
                                seriesName = category;
                                category = temp2;
                            }
                        }
                        // When detection finds no data, the previous switch status is kept and no
                        // regeneration is done.
                        if (tempData == null)
                        {
                            changedStatus = chart.LastSwitchStatus;
                            data = null;
                        }
                    }

                    if (data != null)
                    {
                        // The headers were already exchanged by hand above, so they are passed in
                        // their current order.
                        changedStatus = extension.GenerateFromCellRanges(chart, data.SheetView, category, seriesName, data, isSwaped, !isSwaped, false, true);
                    }
                }
                else
                {
                    // In the ordinary case, passing the old series-name range in the category
                    // position and the old category in the series-name position performs the
                    // switch.
                    changedStatus = extension.GenerateFromCellRanges(chart, data.SheetView, seriesName, category, data, isSwaped, !isSwaped, false, true);
                }
                // The status returned by the generator is stored, and can differ from isSwaped.
                chart.LastSwitchStatus = changedStatus;
                extension.UpdateSelectedObject(chart);
                // When the resulting orientation differs from the requested one, each data series
                // has the vertical flag of its cell-range segments set to the status that was
                // reached.
                if (changedStatus != isSwaped)
                {
                    //一个序列的值相互交换
                    foreach (var ser in chart.SeriesContainsData)
                    {
                        var dataSource = extension.CreateSeriesDataSource(ser, chart);
                        if (dataSource != null)
                        {
                            dataSource.SetVerticalForCellRangeSegment(changedStatus);
                        }
                    }
                }
                // Suppression is restored before the selection is reassigned, so the reassignment
                // below is not held back.
                chart.IgnoreChanged = ignoreChanged;
                if (chart.SelectedObject != null)
                {
                    // The same selected object is set to null and back, so the selection is
                    // applied again to the regenerated series.
                    object selectedObject = chart.SelectedObject;
                    chart.SelectedObject = null;
                    chart.SelectedObject = selectedObject;
                }
                chart.OnChanged();
            }
            // The indicator hidden earlier is shown again for the new ranges.
            if (spread.ActiveWindowlessObject == chart)
            {
                grid.ShowChartIndicator(chart);
            }
            return true;
        }

        /// <summary>
        /// Replaces chart.Model with targetModel and keeps the chart's data. The target is trimmed
        /// to at most the chart's series count. It then receives the chart's legend and label
        /// areas, model settings and each series' data source and settings, and gains extra series
        /// if the chart had more. With needCheck, it throws NotSupportedException when the chart
        /// has a data source that is not a series.
        /// </summary>
        public void ChangeChartType(SpreadChart chart, ChartModel targetModel, bool needCheck)
        {
            var extension = SpreadChartExtension.Instance;
            if (needCheck && extension.ContainsNonSeriesDataSource(chart))
            {
                throw new NotSupportedException(ExceptionStrings.RalraNo_SpreadChart_ChartModel_CannotChangeChartType);
            }

            bool ignoreChanged = chart.IgnoreChanged;
            chart.IgnoreChanged = true;
            // Both the permission to switch and the old orientation are read from the old model,
            // before it is replaced.
            bool canShift = chart.CanSwitchRowColumn;
            bool oldSwap = false;
            if (canShift)
            {
                oldSwap = extension.GetSwapRowColumnStatus(chart);
            }

            // The target's first series becomes the last modified series, so later range detection
            // uses the new chart type.
            if (targetModel.PlotAreas.Count > 0 && targetModel.PlotAreas[0].Series.Count > 0)
            {
                Series first = targetModel.PlotAreas[0].Series[0];
                chart.SetLastModifiedSeries(first);
            }
            int index = -1;
            // A selected legend area is remembered by its position and selected again near the
            // end.
            if (chart.SelectedObject is LegendArea)
            {
                index = chart.Model.LegendAreas.IndexOf((LegendArea)chart.SelectedObject);
            }

	        // Plot areas with no series are removed from the target. Iterating backwards keeps the
	        // remaining indexes valid while removing.
	        for (int plotIndex = targetModel.PlotAreas.Count - 1; plotIndex >= 0; plotIndex--)
            {
                if (targetModel.PlotAreas[plotIndex].Series.Count == 0)
                {
                    targetModel.PlotAreas.RemoveAt(plotIndex);
                }
            }
            // Despite the names, targetChartCount holds the current chart's series count and
            // originalChartCount the new model's count.
            int targetChartCount = Instance.GetSeriesCount(chart.Model);
            int originalChartCount = extension.GetSeriesCount(targetModel);

            //整理 series 数量
            if (originalChartCount > targetChartCount)
            {
                // Extra series are removed from the target, starting at the highest index.
                // Example: the chart has 2 series and the target has 4, so indexes 3 and 2 are
                // removed and the count becomes 2.
                for (int index1 = originalChartCount - 1; index1 >= targetChartCount; index1--)
                {
                    extension.RemoveSeries(chart, targetModel, chart.GetSeries(targetModel, index1));
                }
                originalChartCount = targetChartCount;
            }

            ////复制模型到新的模型
            targetModel.LegendAreas.Clear();
            // The chart's existing legend and label area objects are added to the target,
            // replacing the target's own.
            if (chart.Model.LegendAreas.Count > 0)
            {
                foreach (LegendArea area in chart.Model.LegendAreas)
                {
                    targetModel.LegendAreas.Add(area);
                }
            }
            targetModel.LabelAreas.Clear();
            if (chart.Model.LabelAreas.Count > 0)
            {
                foreach (LabelArea area in chart.Model.LabelAreas)
                {
                    targetModel.LabelAreas.Add(area);
                }
            }

            // The old model is kept so its series can still be read after chart.Model points at
            // the target.
            ChartModel oldModel = chart.Model;
            extension.CopyChartModelSetting(oldModel, targetModel);
            chart.Model = targetModel;
            //复制Series
            for (int index1 = 0; index1 < originalChartCount; index1++)
            {
                // Here dest is the series from the old model and current is the one at the same
                // index in the new model. Settings flow from dest to current.
                Series dest = chart.GetSeries(oldModel, index1);
                Series current = chart.GetSeries(index1);

                extension.CopyDataSource(dest, current, chart);
                extension.CopySeriesSetting(dest, current, false, false);
                object destContainer = chart.GetSeriesContainer(oldModel, dest);
                object currentContainer = chart.GetSeriesContainer(current);
                // Container settings follow the same direction. Old container goes to new
                // container when both exist, old container to the new series when only the old one
                // exists, and old series to the new container when only the new one exists.
                if (destContainer is Series)
                {
                    if (currentContainer is Series)
                    {
                        extension.CopySeriesSetting((Series)destContainer, (Series)currentContainer, false, false);
                    }
                    else
                    {
                        extension.CopySeriesSetting((Series)destContainer, current, false, false);
                    }
                }
                else if (currentContainer is Series)
                {
                    extension.CopySeriesSetting(dest, (Series)currentContainer, false, false);
                }
                if (current is PieSeries)
                {
                    extension.CorrectPieDetachmentsAfterChangeChartType((PieSeries)current);
                }
            }
            // 继续复制数量增加的 series
            // 如果target中series数量不够，就用0号series复制生成一个新的series（X）。
            if (originalChartCount < targetChartCount)
            {
                var plot = chart.Model.PlotAreas[0];
                Series xseries = plot.Series[0];
                Type type = xseries.GetType();
                // For a composite series, the new series are inner series of the same type. Each
                // is seeded from the first inner series, added to the master, then given the old
                // series' data source and settings.
                if (xseries is ICompositeSeries)
                {
                    for (int seriesIndex = originalChartCount; seriesIndex < targetChartCount; seriesIndex++)
                    {
                        var master = (ICompositeSeries)xseries;
                        Series newSeries = extension.CreateInnerSeries(type);
                        extension.CopySeriesSetting(master.Series[0], newSeries, false, true);
                        ((ICollection<Series>)master.Series).Add(newSeries);
                        Series newModelSeries = GetSeries(oldModel, seriesIndex);
                        extension.CopyDataSource(newModelSeries, newSeries, chart);
                        extension.CopySeriesSetting(newModelSeries, newSeries, false, false);
                        // The old series' settings are also copied onto the master composite
                        // series.
                        extension.CopySeriesSetting(newModelSeries, xseries, false, true);
                    }
                }
                else
                {
                    for (int seriesIndex = originalChartCount; seriesIndex < targetChartCount; seriesIndex++)
                    {
                        // A plain series is seeded from the first series and then overwritten with
                        // the data source and settings of the old series at the same index.
                        Series newSeries = extension.CreateSeries(type);
                        Series newModelSeries = GetSeries(oldModel, seriesIndex);
                        extension.CopyDataSource(newModelSeries, newSeries, chart);
                        extension.CopySeriesSetting(xseries, newSeries, false, true);
                        extension.CopySeriesSetting(newModelSeries, newSeries, false, false);
                        object newModelSeriesContainer = chart.GetSeriesContainer(oldModel, newModelSeries);
                        object newSeriesContainer = chart.GetSeriesContainer(newSeries);
                        if (newModelSeriesContainer is Series)
                        {
                            if (newSeriesContainer is Series)
                            {
                                extension.CopySeriesSetting((Series)newModelSeriesContainer, (Series)newSeriesContainer, false, true);
                            }
                            else
                            {
                                extension.CopySeriesSetting((Series)newModelSeriesContainer, newSeries, false, false);
                            }
                        }
                        else if (newSeriesContainer is Series)
                        {
                            extension.CopySeriesSetting(newModelSeries, (Series)newSeriesContainer, false, true);
                        }
                        // Pie detachments are cleared on each added pie series.
                        if (newSeries is PieSeries)
                        {
                            ((PieSeries)newSeries).PieDetachments.Clear();
                        }
                        // Every added series goes into the first plot area.
                        plot.Series.Add(newSeries);
                    }
                }
            }
            if (canShift)
            {
                foreach (var series in chart.SeriesContainsData)
                {
                    // For XYZ surface series, the series-name range is moved back into line with
                    // the combined data range. It is matched to the data's column when the old
                    // orientation was swapped, and to its row otherwise.
                    if (series is XYZSurfaceSeries)
                    {
                        var help = new SeriesIndicatorAdapter(series);
                        help.CreateIndicator();
                        var ss = help.GetSeriesName();
                        if (ss != null)
                        {
                            var temp = help.CombineData();
                            if (temp != null)
                            {
                                if (oldSwap)
                                {
                                    if (ss.Column != temp.Column)
                                    {
                                        // Whether the chart has an automated label area is read
                                        // before the series-name source is replaced. If it has
                                        // one, the first label area's text then follows the new
                                        // source.
                                        bool hasAutomatedLabelArea = HasAutomatedLabelArea(chart);
                                        ss.Column = temp.Column;
                                        var source = (SeriesDataField)series.SeriesNameDataSource;
                                        // A new SeriesDataField keeps the old spread, field name,
                                        // data type and settings, and takes only the formula of
                                        // the moved range.
                                        series.SeriesNameDataSource = new SeriesDataField(source.Spread, source.FieldName,
                                            extension.GetFormula(ss), source.DataType, source.DataSetting);
                                        if (hasAutomatedLabelArea)
                                        {
                                            chart.Model.LabelAreas[0].TextDataSource = series.SeriesNameDataSource;
                                        }
                                    }
                                }
                                else
                                {
                                    if (ss.Row != temp.Row)
                                    {
                                        bool hasAutomatedLabelArea = HasAutomatedLabelArea(chart);
                                        ss.Row = temp.Row;
                                        var source = (SeriesDataField)series.SeriesNameDataSource;
                                        series.SeriesNameDataSource = new SeriesDataField(source.Spread, source.FieldName,
                                            extension.GetFormula(ss), source.DataType, source.DataSetting);
                                        if (hasAutomatedLabelArea)
                                        {
                                            chart.Model.LabelAreas[0].TextDataSource = series.SeriesNameDataSource;
                                        }
                                    }
                                }
                            }
                        }
                        help.DestoryIndicator();
                    }
                }
            }
            // The legend selection is restored only if that position still exists among the
            // chart's legend areas.
            if (index != -1)
            {
                if (index < chart.Model.LegendAreas.Count)
                {
                    chart.SelectedObject = chart.Model.LegendAreas[index];
                }
            }
            var sheetView = chart.GetSheetView();
            if (sheetView != null)
            {
                var spread = sheetView.RalraNo;
                // An active chart's indicator is hidden and shown again, so it reflects the new
                // model's ranges.
                if (spread != null && spread.ActiveWindowlessObject == chart)
                {
                    spread.GetRootWorkbook().HideChartIndicator();
                    spread.GetRootWorkbook().ShowChartIndicator(chart);
                }
            }
            // One OnChanged is raised for the whole type change, after the saved suppression state
            // is back.
            chart.IgnoreChanged = ignoreChanged;
            chart.OnChanged();
        }
    }
}
