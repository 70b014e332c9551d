/*
 * Builds the undoable commands that add charts and change an existing chart's type, per-series
 * types, layout, style, colors, row/column orientation and elements, plus a command that copies a
 * chart into a new workbook. Callers get commands from the static factory methods at the bottom.
 * Each command records what it will change in SaveUndoStateCore, applies the change in
 * ExecuteCoreInternal, and puts the recorded state back in Undo. Several commands re-resolve the
 * chart through a stored shape id or graphic frame, because their Undo swaps in a fresh
 * ChartObject clone and a later redo must act on that clone. Per-series type changes from
 * AddChartCommand and ChangeChartTypeCommand both go through ChangeSeriesChartType, which
 * validates the mix of types per axis group, groups series into target charts, moves series and
 * removes emptied charts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.API;
using Range = GrapeCity.Spreadsheet.API.Range;
using Rectangle = GrapeCity.Drawing.Rectangle;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Abstract base for the chart commands. It keeps the target chart as a shape id behind
    /// TargetChartObject and offers NotifyUIManager to the nested commands.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ChartCommand : Command
    {
        /// <summary>
        /// Drawing id of the GraphicFrame that hosts the target chart. The TargetChartObject setter
        /// writes it and the getter looks it up again.
        /// </summary>
        uint _chartObjectID;

        /// <summary>
        /// Resolves the chart through the stored id on every read. After an Undo swaps in a cloned
        /// ChartObject through ReplaceChartObject, later reads therefore return whatever object the
        /// frame now holds, not a stale reference. The setter must run first, because it records
        /// both the id and the targetWorksheet that the getter searches.
        /// </summary>
        private protected ChartObject TargetChartObject
        {
            get
            {
                // The casts assume the id still names a GraphicFrame on the target worksheet's
                // drawing and that the frame holds a ChartObject.
                GraphicFrame gf = (GraphicFrame)targetWorksheet.Drawing.FindShape(_chartObjectID);
                return (ChartObject)gf.GraphicObject;
            }
            set
            {
                // The chart's parent is its GraphicFrame, and the frame's non-visual properties
                // carry the id used for the later lookup.
                var gf = (GraphicFrame)value._parent;
                _chartObjectID = gf._cNvPr._id;
                // Setting targetWorksheet here binds the command to the sheet that actually holds
                // the chart, which is the sheet the getter searches.
                targetWorksheet = gf.WorksheetDrawing.Worksheet;
            }
        }

        /// <summary>
        /// Preset combo layouts for AddCombo. AddChartCommand stores the value -1 cast to this type
        /// to mean that no combo was requested.
        /// </summary>
        public enum ComboChartType
        {
            /// <summary>
            /// First half of the series, rounded up, become clustered columns and the rest become
            /// lines, all on the primary axis.
            /// </summary>
            ClusteredColumnLine,
            /// <summary>
            /// Same split as ClusteredColumnLine, but the line series go on the secondary axis.
            /// </summary>
            ClusteredColumn2ndLine,
            /// <summary>
            /// First half, rounded up, become stacked areas and the rest become clustered columns,
            /// all on the primary axis.
            /// </summary>
            StackedAreaClusteredColumn,
        }

        /// <summary>
        /// Adds a chart to the target worksheet in one of three modes, chosen by the constructor:
        /// one chart type and style, explicit per-series types, or a combo preset worked out from
        /// the sheet's data when the command runs. Undo deletes the added shape by name and rewinds
        /// the drawing's id and name counters.
        /// </summary>
        private sealed class AddChartCommand : ChartCommand
        {
            /// <summary>
            /// Style passed to the drawing's AddChart. The per-series and combo constructors set it
            /// to -1.
            /// </summary>
            int _chartStyle;
            ChartType _chartType;
            /// <summary>
            /// Name of the shape created by the last execution. It stays empty until a chart is
            /// added, and Undo checks it before deleting anything.
            /// </summary>
            string _addedChartName;
            /// <summary>
            /// Target bounds. An invalid rectangle is replaced at run time by a default one built
            /// from the two constants below.
            /// </summary>
            Rectangle _targetRectangle;
            const int c_defaultPositionX = 495;
            const int c_defaultPositionY = 305;
            RowCol _plotBy;
            /// <summary>
            /// The value -1 cast to ComboChartType is the no-combo sentinel tested in
            /// ExecuteCoreInternal. Each constructor sets it, and only the combo constructor
            /// replaces it with a real preset.
            /// </summary>
            ChartCommand.ComboChartType _comboChartType = (ChartCommand.ComboChartType)(-1);
            /// <summary>
            /// Per-series types. It is null except in the per-series constructor, and for combo
            /// charts it is replaced at run time.
            /// </summary>
            SeriesChartTypeData[] _seriesData;
            /// <summary>
            /// Drawing counters captured by SaveUndoStateCore and written back by Undo, so
            /// numbering resumes from where it stood before the chart was added.
            /// </summary>
            uint _latestDrawingObjectId;
            uint _latestDrawingObjectNameIndex;
            uint _latestLegacyObjectNameIndex;

            /// <summary>
            /// Chart source data. It is Empty when no range was given or when detection found
            /// nothing, and AddChart then receives that empty reference.
            /// </summary>
            WorksheetReference _dataRange;

            /// <summary>
            /// Single-type mode. The style, type and plot orientation are passed through to the
            /// drawing when the command runs.
            /// </summary>
            public AddChartCommand(int style, ChartType type, Rectangle rectangle, RowCol plotBy = RowCol.Unspecified, IRange dataRange = null)

            {
                _chartStyle = style;
                _chartType = type;
                _targetRectangle = rectangle;
                _plotBy = plotBy;
                _comboChartType = (ChartCommand.ComboChartType)(-1);
                // The IRange is cast to the Range class with as. Any other implementation becomes
                // null and gives an empty data range.
                setDataRange(dataRange as Range);
            }

            /// <summary>
            /// Per-series mode, with style -1 and no plot orientation. The chart's base type is
            /// taken from the first series entry at run time.
            /// </summary>
            public AddChartCommand(SeriesChartTypeData[] seriesData, Rectangle rectangle, IRange dataRange = null)
            {
                _chartStyle = -1;
                _seriesData = seriesData;
                _targetRectangle = rectangle;
                _comboChartType = (ChartCommand.ComboChartType)(-1);
                _plotBy = RowCol.Unspecified;
                setDataRange(dataRange as Range);
            }

            /// <summary>
            /// Combo mode. The series entries are computed in ExecuteCoreInternal from the data
            /// detected on the worksheet.
            /// </summary>
            public AddChartCommand(ComboChartType comboType, Rectangle rectangle, IRange dataRange = null)
            {
                _chartStyle = -1;
                _targetRectangle = rectangle;
                _comboChartType = comboType;
                _plotBy = RowCol.Unspecified;
                setDataRange(dataRange as Range);
            }

            /// <summary>
            /// Turns the caller's range into the chart data reference. It starts from the
            /// accessible part of the range, lets ChartHelper.DetectChartDataRange adjust it, and
            /// keeps only the first resulting reference. A null range and an empty detected
            /// reference both give WorksheetReference.Empty.
            /// </summary>
            void setDataRange(Range range)
            {
                if (range != null)
                {
                    var refs = new Reference[] { range.GetAccessibleRangeRef() };
                    refs = ChartHelper.DetectChartDataRange(range.Worksheet, refs);
                    var @ref = refs[0];
                    _dataRange = @ref.IsEmpty() ? WorksheetReference.Empty : new WorksheetReference(range.Worksheet, @ref);
                }
                else
                {
                    _dataRange = WorksheetReference.Empty;
                }
            }

            /// <summary>
            /// Splits seriesCount series into a column half and a line half. halfCount rounds up,
            /// so the columns get the extra series when the count is odd. For seriesCount 5,
            /// halfCount is 3: series 0–2 are primary clustered columns, and series 3–4 are lines
            /// that go on the secondary axis only when secondary is true.
            /// </summary>
            private SeriesChartTypeData[] GetClusteredColumnLineData(int seriesCount, bool secondary = false)
            {
                int halfCount = (int)Math.Ceiling(seriesCount / 2.0);
                List<SeriesChartTypeData> datas = new List<SeriesChartTypeData>();
                for (int i = 0; i < seriesCount; i++)
                {
                    var data = new SeriesChartTypeData();
                    data.SeriesIndex = i;
                    data.Type = (i < halfCount) ? ChartType.ColumnClustered : ChartType.Line;
                    // Column series stay on the primary axis; only line series follow the
                    // secondary flag.
                    data.IsSecondaryAxis = i < halfCount ? false : secondary;
                    datas.Add(data);
                }
                return datas.ToArray();
            }

            /// <summary>
            /// Uses the same split as GetClusteredColumnLineData. For seriesCount 4, halfCount is
            /// 2, so series 0–1 become stacked areas and series 2–3 become clustered columns, none
            /// of them on the secondary axis.
            /// </summary>
            private SeriesChartTypeData[] GetStackedAreaClusteredColumnData(int seriesCount)
            {
                int halfCount = (int)Math.Ceiling(seriesCount / 2.0);
                List<SeriesChartTypeData> datas = new List<SeriesChartTypeData>();
                for (int i = 0; i < seriesCount; i++)
                {
                    var data = new SeriesChartTypeData();
                    data.SeriesIndex = i;
                    data.Type = (i < halfCount) ? ChartType.AreaStacked : ChartType.ColumnClustered;
                    data.IsSecondaryAxis = false;
                    datas.Add(data);
                }
                return datas.ToArray();
            }

            public override UndoSupport UndoSupport => UndoSupport.Supported;
            
            /// <summary>
            /// After the base state is saved, this records the worksheet drawing's object id and
            /// the two name-index counters. Undo writes them back once the added shape is deleted.
            /// </summary>
            protected internal override void SaveUndoStateCore()
            {
                base.SaveUndoStateCore();
                _latestDrawingObjectId = targetWorksheet.GetLastestDrawingObjectId();
                _latestDrawingObjectNameIndex = targetWorksheet.Drawing._latestDrawingObjectNameIndex;
                _latestLegacyObjectNameIndex = targetWorksheet.Drawing._latestLegacyObjectNameIndex;
            }

            /// <summary>
            /// Works out the series layout (combo presets are computed from the sheet here), picks
            /// the base chart type and adds the chart to the drawing. When the series types differ,
            /// it then rewrites them through ChangeSeriesChartType. On success the new shape is
            /// selected and its name stored for Undo; a null shape from AddChart marks the result
            /// as failed.
            /// </summary>
            internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
            {
                var wd = targetWorksheet._drawing;
                var seriesDatas = _seriesData;
                // Combo presets do not use _dataRange. They detect the chart data from the
                // worksheet itself and count series along the detected plot orientation.
                if (_comboChartType != (ChartCommand.ComboChartType)(-1))
                {
                    // Only the first detected reference is refined and examined.
                    var refs = ChartHelper.DetectChartDataRange(targetWorksheet);
                    var @ref = refs[0];
                    targetWorksheet.RefineAccessibleRangeReference(ref @ref);
                    RowCol? plotBy = default;
                    Reference seriesRef, cateogryRef, valuesRef;
                    // plotBy starts unset and DetectChartRanges fills it in. ChartType.Unspecified
                    // lets it choose the orientation without a type hint.
                    ChartHelper.DetectChartRanges(targetWorksheet, @ref.Row, @ref.Column, @ref.Row2, @ref.Column2, ChartType.Unspecified
                        , ref plotBy, out seriesRef, out cateogryRef, out valuesRef, true);
                    if (!valuesRef.IsEmpty())
                    {
                        // Series run along columns when plotted by columns and along rows
                        // otherwise. A values block of 3 rows by 4 columns gives 4 series by
                        // columns or 3 series by rows.
                        var seriesCount = plotBy == RowCol.Columns ? valuesRef.ColumnCount : valuesRef.RowCount;
                        // A combo needs at least two series to split. With fewer, the command
                        // fails with the localized ComboSeriesConstraint text in _customData, and
                        // no chart is added.
                        if (seriesCount < 2)
                        {
                            commandResult.Success = false;
                            commandResult._customData = Localizer.Exceptions.GetLocalizedText("Chart.ComboSeriesConstraint", null);
                            return;
                        }
                        switch (_comboChartType)
                        {
                            case ChartCommand.ComboChartType.ClusteredColumnLine:
                                {
                                    seriesDatas = GetClusteredColumnLineData((int)seriesCount);
                                }
                                break;

                            case ChartCommand.ComboChartType.ClusteredColumn2ndLine:
                                {
                                    seriesDatas = GetClusteredColumnLineData((int)seriesCount, true);
                                }
                                break;

                            case ChartCommand.ComboChartType.StackedAreaClusteredColumn:
                                {
                                    seriesDatas = GetStackedAreaClusteredColumnData((int)seriesCount);
                                }
                                break;
                        }
                    }
                }

                // When there is no series data (single-type mode, or a combo whose values range
                // was empty), the constructor's _chartType is used and needChangeType stays false.
                var needChangeType = false;
                var newChartType = seriesDatas != null ? getNewChartType(seriesDatas, out needChangeType) : _chartType;
                var rect = _targetRectangle;
                // Falls back to a rectangle at the origin built from c_defaultPositionX and
                // c_defaultPositionY.
                if (rect.IsInvalid)
                {
                    rect = new Rectangle(0, 0, c_defaultPositionX, c_defaultPositionY);
                }
                // The last argument is the inverse of needChangeType, so it is false whenever the
                // series types will be rewritten right after the chart is created.
                var shape = wd.AddChart(_chartStyle, newChartType, rect.left, rect.top, rect.Width, rect.Height, true, _dataRange, !needChangeType);
                if (shape != null)
                {
                    var gf = (GraphicFrame)shape;
                    var obj = (ChartObject)gf.GraphicObject;
                    // Mixed series types: the chart was created with the first entry's type and is
                    // now converted series by series. The command's success is whatever
                    // ChangeSeriesChartType reports.
                    if (needChangeType)
                    {
                        // For a scatter base type, major gridlines on the axis at index 0 are
                        // turned off before the series are converted.
                        switch (newChartType)
                        {
                            case ChartType.XYScatter:
                            case ChartType.XYScatterLines:
                            case ChartType.XYScatterLinesNoMarkers:
                            case ChartType.XYScatterSmooth:
                            case ChartType.XYScatterSmoothNoMarkers:
                                {
                                    var axis = obj.PlotArea.GetAxisByIndex(0);
                                    axis.ShowMajorGridlines(obj, false);
                                }
                                break;
                        }
                        commandResult.Success = ChangeChartTypeCommand.ChangeSeriesChartType(obj, seriesDatas);
                    }
                    else
                    {
                        // The requested plot orientation is applied only in the uniform-type path;
                        // Unspecified keeps what AddChart set up.
                        if (_plotBy != RowCol.Unspecified)
                        {
                            obj.Chart.PlotBy = _plotBy;
                        }
                    }
                    // Undo uses this name as the key to find and delete the shape.
                    _addedChartName = shape.Name;
                    wd.Select(shape, true, true, false, true, true);
                }
                else
                {
                    commandResult.Success = false;
                }
            }

            /// <summary>
            /// Returns the first entry's type as the base type and reports whether any later entry
            /// differs. For [ColumnClustered, ColumnClustered, Line] it returns ColumnClustered
            /// with needChangeType true; for a uniform array it returns that type with false. Index
            /// 0 is read unconditionally, so the array must hold at least one entry.
            /// </summary>
            private ChartType getNewChartType(SeriesChartTypeData[] seriesDatas, out bool needChangeType)
            {
                var chartType = seriesDatas[0].Type;
                needChangeType = false;
                for (int i = 1; i < seriesDatas.Length; i++)
                {
                    if (chartType != seriesDatas[i].Type)
                    {
                        needChangeType = true;
                        break;
                    }
                }
                return chartType;
            }

            /// <summary>
            /// Does nothing when no chart was added. Otherwise it finds the shape by the stored
            /// name, deletes it, and sets the three drawing counters back to their pre-add values
            /// so the next add numbers from the same point. Selections are then invalidated, since
            /// execution had selected the deleted shape. Undo always reports success.
            /// </summary>
            public override CommandResult Undo(bool fireEvent = true)
            {
                if (!string.IsNullOrEmpty(_addedChartName))
                {
                    var wd = targetWorksheet._drawing;
                    var gf = wd.FindShape(_addedChartName, true);
                    gf?.Delete(true, fireEvent, true, true);

                    targetWorksheet.Drawing._lastestDrawingObjectId = _latestDrawingObjectId;
                    targetWorksheet.Drawing._latestDrawingObjectNameIndex = _latestDrawingObjectNameIndex;
                    targetWorksheet.Drawing._latestLegacyObjectNameIndex = _latestLegacyObjectNameIndex;
                    targetWorksheet.InvalidateSelections();
                }
                return CommandResult.Succeed;
            }

        }

        /// <summary>
        /// Changes the chart type of an existing chart, either as a whole (one type, with an
        /// optional plot orientation) or per series through SeriesChartTypeData entries. Undo swaps
        /// in a clone of the ChartObject captured before execution, together with the frame's shape
        /// properties. Its static helpers do the per-series conversion and also back up and restore
        /// charts and axes for other commands.
        /// </summary>
        internal sealed class ChangeChartTypeCommand : ChartCommand
        {
            ChartType _type;
            /// <summary>
            /// Full clone of the chart taken in SaveUndoStateCore. Undo clones it again, so the
            /// backup itself never enters the drawing and can serve repeated undos.
            /// </summary>
            ChartObject _backupChartObject;
            SeriesChartTypeData[] _changeChartDatas;
            RowCol _plotBy;
            /// <summary>
            /// Clone of the frame's shape properties, or null when the frame had none. Undo
            /// restores it only when it is non-null.
            /// </summary>
            ShapeProperties _backupShapeProperties;

            internal ChangeChartTypeCommand(IChart chart, ChartType type, RowCol plotBy = RowCol.Unspecified)
            {
                ChartObject chartObject = TargetChartObject = (ChartObject)chart;
                this.Worksheet = chartObject.Worksheet;
                _type = type;
                _plotBy = plotBy;
            }

            public ChangeChartTypeCommand(IChart chart, SeriesChartTypeData[] datas)
            {
                ChartObject chartObject = TargetChartObject = (ChartObject)chart;
                this.Worksheet = chartObject.Worksheet;
                _changeChartDatas = datas;
            }

            public override UndoSupport UndoSupport => UndoSupport.Supported;

            /// <summary>
            /// On redo the base precondition check is skipped and execution goes ahead directly;
            /// the other chart commands below follow the same pattern.
            /// </summary>
            protected internal override CommandResult BeforeExecute(bool redo)
            {
                return redo ? CommandResult.Succeed : base.BeforeExecute(redo);
            }

            /// <summary>
            /// Captures what Undo restores: a clone of the whole ChartObject and of the hosting
            /// frame's shape properties.
            /// </summary>
            protected internal override void SaveUndoStateCore()
            {
                ChartObject chartObject = TargetChartObject;
                PlotArea plotArea = chartObject.PlotArea;

                _backupChartObject = (ChartObject)chartObject.Clone(null, false, false);
                _backupShapeProperties = ((GraphicFrame)chartObject._parent)._shapeProperties?.Clone();
            }

            /// <summary>
            /// Whole-chart mode sets ChartType and reads it back. If the chart does not take the
            /// type, the command reports failure and leaves the plot orientation alone. Per-series
            /// mode delegates to ChangeSeriesChartType. The UI manager is notified in both modes.
            /// </summary>
            internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
            {
                var datas = _changeChartDatas;
                if (datas == null)
                {
                    TargetChartObject.Chart.ChartType = _type;
                    var success = TargetChartObject.Chart.ChartType == _type;
                    if (success && _plotBy != RowCol.Unspecified)
                    {
                        TargetChartObject.Chart.PlotBy = _plotBy;
                        success = TargetChartObject.Chart.PlotBy == _plotBy;
                    }
                    commandResult.Success = success;
                }
                else
                {
                    commandResult.Success = ChangeSeriesChartType(TargetChartObject, datas);
                }
                NotifyUIManager(TargetChartObject);
            }

            /// <summary>
            /// Converts the given series to the requested types and axis groups within one plot
            /// area. It snapshots the series count of each chart, checks that the resulting mix of
            /// types is allowed on each axis group, and rebuilds or extends the axes. It then
            /// consumes the entries group by group: each group goes into a matching existing chart
            /// or a new one, series are copied over with their formatting, and the charts or series
            /// left behind are removed. If the type mix is rejected, it returns false before
            /// changing anything.
            /// </summary>
            internal static bool ChangeSeriesChartType(ChartObject chartObject, SeriesChartTypeData[] chartDatas)
            {
                var worksheet = chartObject.Worksheet;
                var workbook = worksheet._workbook;
                PlotArea plotArea = chartObject.PlotArea;
                // The counts are captured before anything moves. GetTargetSeries maps flat series
                // indexes against this snapshot and searches only the first oldChartCount charts,
                // so the lookup keeps using the layout from before the conversion.
                int oldChartCount = plotArea.ChartCount;
                int[] seriesCounts = new int[oldChartCount];
                for (int i = 0; i < oldChartCount; i++)
                {
                    seriesCounts[i] = plotArea.GetChart(i).Count;
                }

                // Working copy that GetProcessChartData shrinks as it consumes entries; the
                // caller's array is left as it was.
                var chartDatasArr = new GrapeCity.CalcEngine.DynamicArray<SeriesChartTypeData>(chartDatas.Length);
                chartDatasArr.AddRange(chartDatas);

                // updateAxesOnly stays true when every entry already has the type of the chart
                // that currently holds its series, meaning only axis placement may change. The
                // type compared is the chart's type as read through its first series.
                var updateAxesOnly = true;
                for (int i = 0, len = chartDatas.Length; i < len; i++)
                {
                    var item = chartDatasArr._innerArray[i];
                    GetTargetSeries(plotArea, item.SeriesIndex, oldChartCount, seriesCounts, out var chart);
                    if (item.Type != chart.GetChartType(chartObject, chart[0]))
                    {
                        updateAxesOnly = false;
                        break;
                    }
                }

                // Validates the final combination and returns the base type of each axis group.
                // The result is null when no axis-based type remains, one entry when only one
                // group has a type, and two entries when both groups do.
                var hasChanged = GetChartTypeData(chartObject, chartDatasArr, out var chartTypes);
                if (!hasChanged)
                {
                    return false;
                }

                // Any chart element selection is cleared before charts and series are rebuilt.
                chartObject.SelectedElement = null;
                // When the types are unchanged, secondary axes are created only if two base types
                // exist and the plot area currently has exactly two axes.
                if (updateAxesOnly)
                {
                    if (chartTypes != null && chartTypes.Length == 2)
                    {
                        if (plotArea.GetAxisCount() == 2)
                        {
                            plotArea.GetAxes(out var catAxis, out var valAxis, out var catAxis2, out var valAxis2, out var seriesAxis);
                            ChartHelper.CreateSecondaryAxes(workbook, chartObject, chartTypes[1], catAxis2, valAxis2);
                        }
                    }
                }
                else
                {
                    // A type change re-creates the axis set from the base types. When no base type
                    // remains, for example because every series becomes a pie, all axes are
                    // removed.
                    if (chartTypes != null)
                    {
                        ChartHelper.EnsureAxisVisible(chartObject, default);
                        ChartHelper.ReinitAxes(workbook, chartObject, chartTypes);
                    }
                    else
                    {
                        plotArea.ClearAxes();
                    }
                }
                // Axes are read after they were rebuilt, and any of them may be null; the null
                // checks below depend on that.
                plotArea.GetAxes(out var catAxis0, out var valAxis0, out var catAxis1, out var valAxis1, out var seriesAxis1);
                var valAxis0t = (IValueAxis)valAxis0;
                var valAxis1t = (IValueAxis)valAxis1;

                // Maps each old chart to the series moved out of it. After the loop it is used to
                // delete emptied charts or to remove the moved series.
                var oldCharts = new Dictionary<Chart, List<Series>>();
                // Each pass removes one compatible group of entries from chartDatasArr, so the
                // loop ends once every entry has been consumed.
                while (chartDatasArr._size > 0)
                {
                    var processChartDatas = GetProcessChartData(ref chartDatasArr, chartObject, out Chart targetChart);
                    var item = processChartDatas[0];
                    var chartUpdated = false;
                    for (int i = 0; i < processChartDatas.Length; i++)
                    {
                        var processChartData = processChartDatas[i];
                        Series series = GetTargetSeries(plotArea, processChartData.SeriesIndex, oldChartCount, seriesCounts, out var oldChart);
                        if (series != null)
                        {
                            // A series already in the target chart only has its type
                            // re-initialized. Otherwise it is copied into the target chart and the
                            // original is queued for removal.
                            if (oldChart != targetChart)
                            {
                                // Only the group's first entry decides the target chart.
                                if (i == 0)
                                {
                                    // No existing chart fits. The old chart is cloned when its
                                    // type already matches the request, which keeps its settings;
                                    // otherwise a fresh chart of the requested type is created,
                                    // initialized and given its overlap. Either chart is then
                                    // added to the plot area.
                                    if (targetChart == null)
                                    {
                                        if (oldChart.GetChartType(chartObject, series) == processChartData.Type)
                                        {
                                            targetChart = oldChart.Clone(chartObject, false);
                                        }
                                        else
                                        {
                                            targetChart = ChartHelper.CreateChart(workbook, chartObject, processChartData.Type,
                                                out _, out _, out _, out _, out _, out _, out _, out _, out _, out _);

                                            targetChart.Initialize(chartObject, processChartData.Type);
                                            targetChart.UpdateOverlap();
                                        }
                                        plotArea.AddChartCore(targetChart, -1);
                                        // chartUpdated records whether the new chart supports the
                                        // DataPointLine element style. It feeds the
                                        // ClearInitFormat call for each series moved in this
                                        // group.
                                        chartUpdated = targetChart.SupportChartElementStyle(ChartElement.DataPointLine);
                                    }
                                    else
                                    {
                                        // An existing target chart only has its grouping
                                        // (standard, stacked or 100%) adjusted to the requested
                                        // type.
                                        UpdateChartGrouping(targetChart, processChartData.Type);
                                    }
                                }
                                // The new series keeps the original's display index and takes over
                                // its formatting through PickUpFrom. It is initialized twice, once
                                // before the pick-up and once after it.
                                var newSeries = targetChart.AddSeries();
                                newSeries.Initialize(series.DisplayIndex, chartObject, targetChart, processChartData.Type);
                                // Clears the old series' initial formatting before its format is
                                // picked up by the new series.
                                series.ClearInitFormat(workbook.Theme, chartObject, chartUpdated || oldChart.SupportChartElementStyle(ChartElement.DataPointLine), ChartType.Unspecified);
                                newSeries.PickUpFrom(chartObject, chartObject, worksheet,
                                        series, targetChart.ShouldPickUpDataPoint(targetChart.GetChartType(chartObject), chartObject, oldChart));
                                targetChart.UpdatePickUpDataLabelPosition(newSeries);
                                newSeries.Initialize(chartObject, targetChart, processChartData.Type);

                                if (oldCharts.ContainsKey(oldChart))
                                {
                                    oldCharts[oldChart].Add(series);
                                }
                                else
                                {
                                    var list = new List<Series>();
                                    list.Add(series);
                                    oldCharts[oldChart] = list;
                                }
                            }
                            else
                            {
                                series.Initialize(chartObject, targetChart, processChartData.Type);
                            }
                        }
                    }
                    // The group's axis group comes from its first entry. Secondary entries fall
                    // back to the primary axes when there is no secondary value axis.
                    if (item.IsSecondaryAxis && valAxis1 != null)
                    {
                        targetChart.SetValueAxis(valAxis1t);
                        targetChart.SetCategoryAxis(catAxis1);
                    }
                    else if (valAxis0 != null)
                    {
                        targetChart.SetValueAxis(valAxis0t);
                        targetChart.SetCategoryAxis(catAxis0);
                    }
                }

                // Cleanup: an old chart whose series all moved is deleted and removed from the
                // plot area. Otherwise only the moved series are removed, each looked up by its
                // current index in that chart.
                if (oldCharts.Count > 0)
                {
                    foreach (var item in oldCharts)
                    {
                        var oldChart = item.Key;
                        var list = item.Value;
                        var count = list.Count;
                        if (oldChart.Count == count)
                        {
                            oldChart.Delete();
                            plotArea.RemoveChartAt(plotArea.GetChartIndex(oldChart), true);
                            // oldChartCount drops by one for each removed chart, so the axis loop
                            // below stays within the remaining chart count.
                            oldChartCount--;
                        }
                        else
                        {
                            for (int i = 0; i < count; i++)
                            {
                                var series = list[i];
                                oldChart.RemoveSeriesAt(chartObject, oldChart.GetSeriesIndex(series));
                            }
                        }
                    }
                    // Re-binds each of the first oldChartCount charts to the category axis paired
                    // with the value axis it is shown on.
                    if (valAxis0 != null)
                    {
                        for (int i = 0; i < oldChartCount; i++)
                        {
                            var chart = plotArea.GetChart(i);
                            if (chart.IsShownInValueAxis(valAxis0t))
                            {
                                chart.SetCategoryAxis(catAxis0);
                            }
                            else if (valAxis1 != null && chart.IsShownInValueAxis(valAxis1t))
                            {
                                chart.SetCategoryAxis(catAxis1);
                            }
                        }
                    }
                }
                // The 3D view, chart arrangement and painting are refreshed once, after all series
                // have moved.
                chartObject.InitializeView3D();
                plotArea.RearrangeCharts();
                chartObject.Repaint();
                return true;
            }

            /// <summary>
            /// Maps a flat series index across the charts using the snapshot counts. With counts
            /// [3, 2], index 4 skips the first chart (4 − 3 = 1) and returns series 1 of the second
            /// chart. Index 5 or higher returns null and sets chart to null. Only the first
            /// oldChartCount charts are searched.
            /// </summary>
            private static Series GetTargetSeries(PlotArea plotArea, int index, int oldChartCount, int[] seriesCounts, out Chart chart)
            {
                for (int j = 0; j < oldChartCount; j++)
                {
                    chart = plotArea.GetChart(j);
                    var seriesCount = seriesCounts[j];
                    if (index >= seriesCount)
                    {
                        index -= seriesCount;
                    }
                    else
                    {
                        return chart[index];
                    }
                }
                chart = null;
                return null;
            }

            /// <summary>
            /// Sets a line, bar or area chart's grouping from the requested subtype. A type outside
            /// the chart's family leaves the grouping as it is. For bar charts, the grouping and
            /// overlap are updated only when the grouping actually changes. Other kinds of chart
            /// are not touched.
            /// </summary>
            private static void UpdateChartGrouping(Chart targetChart, ChartType type)
            {
                switch (targetChart)
                {
                    case LineChart line:
                        switch (type)
                        {
                            case ChartType.Line:
                            case ChartType.LineMarkers:
                                line.Grouping = Grouping.Standard;
                                break;

                            case ChartType.LineMarkersStacked:
                            case ChartType.LineStacked:
                                line.Grouping = Grouping.Stacked;
                                break;

                            case ChartType.LineMarkersStacked100:
                            case ChartType.LineStacked100:
                                line.Grouping = Grouping.Stacked100;
                                break;
                        }
                        break;

                    case BarChart bar:
                        BarGrouping grouping;
                        switch (type)
                        {
                            case ChartType.BarClustered:
                            case ChartType.ColumnClustered:
                                grouping = BarGrouping.Clustered;
                                break;

                            case ChartType.BarStacked:
                            case ChartType.ColumnStacked:
                                grouping = BarGrouping.Stacked;
                                break;

                            case ChartType.BarStacked100:
                            case ChartType.ColumnStacked100:
                                grouping = BarGrouping.Stacked100;
                                break;
                            default:
                                return;
                        }

                        if (bar.Grouping != grouping)
                        {
                            bar.Grouping = grouping;
                            bar.UpdateOverlap();
                        }
                        break;

                    case AreaChart area:
                        switch (type)
                        {
                            case ChartType.Area:
                                area.Grouping = Grouping.Standard;
                                break;

                            case ChartType.AreaStacked:
                                area.Grouping = Grouping.Stacked;
                                break;

                            case ChartType.Area3DStacked100:
                            case ChartType.AreaStacked100:
                                area.Grouping = Grouping.Stacked100;
                                break;
                        }
                        break;
                }
            }

            /// <summary>
            /// Checks whether the requested entries can coexist with the series that stay in place,
            /// collecting one base type per axis group (index 0 for primary, 1 for secondary).
            /// Series that are not part of the request keep their chart's type, so each such
            /// chart's type and axis group are registered first. Every requested entry is
            /// registered next. Any conflict returns false with chartTypes set to null.
            /// </summary>
            private static bool GetChartTypeData(ChartObject chartObject, DynamicArray<SeriesChartTypeData> chartDatas, out ChartType[] chartTypes)
            {
                var axesChartTypes = new ChartType[2] { ChartType.Unspecified, ChartType.Unspecified };
                var dataIndex = 0;
                var plotArea = chartObject.PlotArea;
                for (int chartIndex = 0, chartCount = plotArea.ChartCount; chartIndex < chartCount; chartIndex++)
                {
                    var chart = plotArea.GetChart(chartIndex);
                    var count = chart.Count;
                    var modified = 0;
                    for (int seriesIndex = 0; seriesIndex < count; seriesIndex++)
                    {
                        // The binary search by flat series index relies on the IComparable<int>
                        // implementation of SeriesChartTypeData, so chartDatas is expected in
                        // ascending SeriesIndex order. dataIndex is the flat index of this chart's
                        // first series.
                        if (chartDatas.BinarySearch(seriesIndex + dataIndex) >= 0)
                        {
                            modified++;
                        }
                    }
                    // Only a chart that keeps at least one series contributes its current type. A
                    // chart whose series are all being changed is skipped here.
                    if (modified != count
                        && !UpdateAxesChartType(axesChartTypes, chart.GetChartType(chartObject, chart[0]), ChartHelper.GetAxisGroup(chartObject, chart) == AxisGroup.Secondary))
                    {
                        chartTypes = null;
                        return false;
                    }
                    dataIndex += count;
                }

                for (int dataIndex2 = 0, len = chartDatas.Length; dataIndex2 < len; dataIndex2++)
                {
                    var item = chartDatas._innerArray[dataIndex2];
                    if (!UpdateAxesChartType(axesChartTypes, item.Type, item.IsSecondaryAxis))
                    {
                        chartTypes = null;
                        return false;
                    }
                }

                // Pie and Unspecified slots carry no axes and are dropped. Primary ColumnClustered
                // with secondary Unspecified gives [ColumnClustered]. Primary Pie with secondary
                // XYScatter gives [XYScatter]. Two non-pie slots give the two-element array, and
                // no usable slot gives null.
                Func<ChartType, bool> chartTypeIsNullOrPie = type => type == ChartType.Unspecified || type == ChartType.Pie;
                chartTypes = chartTypeIsNullOrPie(axesChartTypes[0]) ?
                                chartTypeIsNullOrPie(axesChartTypes[1]) ? null : new ChartType[] { axesChartTypes[1] } :
                                chartTypeIsNullOrPie(axesChartTypes[1]) ? new ChartType[] { axesChartTypes[0] } : axesChartTypes;
                return true;
            }

            /// <summary>
            /// Registers newChartType in its axis group's slot, normalized to a family: XYScatter,
            /// Pie, BarClustered, Radar, Bubble, or ColumnClustered for everything else. It returns
            /// false when the slot already holds a family that cannot share the group. For example,
            /// a slot holding ColumnClustered accepts XYScatterLines and stays ColumnClustered,
            /// while a slot holding Pie rejects Line.
            /// </summary>
            internal static bool UpdateAxesChartType(ChartType[] axesChartTypes, ChartType newChartType, bool isSecondary)
            {
                int idx = isSecondary ? 1 : 0;
                switch (newChartType)
                {
                    case ChartType.XYScatter:
                    case ChartType.XYScatterLines:
                    case ChartType.XYScatterLinesNoMarkers:
                    case ChartType.XYScatterSmooth:
                    case ChartType.XYScatterSmoothNoMarkers:
                        // Scatter can join any slot except one holding bar, radar or pie, and it
                        // claims the slot only while the slot is still empty.
                        if (ContainType(new ChartType[] { ChartType.BarClustered, ChartType.Radar, ChartType.Pie }, axesChartTypes[idx]))
                        {
                            return false;
                        }
                        if (axesChartTypes[idx] == ChartType.Unspecified)
                        {
                            axesChartTypes[idx] = ChartType.XYScatter;
                        }
                        break;

                    case ChartType.BarOfPie:
                    case ChartType.Doughnut:
                    case ChartType.DoughnutExploded:
                    case ChartType.Pie:
                    case ChartType.PieExploded:
                    case ChartType.PieOfPie:
                        // Pie-like types, including doughnut and the of-pie types, only go into an
                        // empty slot or a pie slot.
                        if (!ContainType(new ChartType[] { ChartType.Pie, ChartType.Unspecified }, axesChartTypes[idx]))
                        {
                            return false;
                        }
                        axesChartTypes[idx] = ChartType.Pie;
                        break;

                    case ChartType.BarClustered:
                    case ChartType.BarStacked:
                    case ChartType.BarStacked100:
                        if (!ContainType(new ChartType[] { ChartType.BarClustered, ChartType.Unspecified }, axesChartTypes[idx]))
                        {
                            return false;
                        }
                        axesChartTypes[idx] = ChartType.BarClustered;
                        break;

                    case ChartType.Radar:
                    case ChartType.RadarFilled:
                    case ChartType.RadarMarkers:
                        if (!ContainType(new ChartType[] { ChartType.Radar, ChartType.Unspecified }, axesChartTypes[idx]))
                        {
                            return false;
                        }
                        axesChartTypes[idx] = ChartType.Radar;
                        break;

                    case ChartType.Bubble:
                    case ChartType.Bubble3DEffect:
                        if (!ContainType(new ChartType[] { ChartType.Bubble, ChartType.Unspecified }, axesChartTypes[idx]))
                        {
                            return false;
                        }
                        axesChartTypes[idx] = ChartType.Bubble;
                        break;

                    default:
                        // Column, line, area and all other types share the ColumnClustered family.
                        // They are rejected beside bar, radar or pie and otherwise overwrite the
                        // slot, so a slot holding XYScatter becomes ColumnClustered.
                        if (ContainType(new ChartType[] { ChartType.BarClustered, ChartType.Radar, ChartType.Pie }, axesChartTypes[idx]))
                        {
                            return false;
                        }
                        axesChartTypes[idx] = ChartType.ColumnClustered;
                        break;
                }
                return true;
            }

            private static bool ContainType(ChartType[] chartTypes, ChartType target)
            {
                for (int i = 0; i < chartTypes.Length; i++)
                {
                    if (chartTypes[i] == target)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Removes the first remaining entry, plus every later entry on the same axis group
            /// whose type is in the same family: columns, bars, lines, areas, scatter, or Radar
            /// with RadarMarkers. It then looks up an existing chart for the first entry's type and
            /// axis group. For [Column P, Line P, ColumnStacked P, Column S] it returns Column P
            /// and ColumnStacked P and leaves [Line P, Column S].
            /// </summary>
            private static SeriesChartTypeData[] GetProcessChartData(ref DynamicArray<SeriesChartTypeData> chartDatasArr, ChartObject chartObject, out Chart targetChart)
            {
                var arr = new DynamicArray<SeriesChartTypeData>(0);
                var chartData = chartDatasArr._innerArray[0];
                arr.Add(chartData);
                chartDatasArr.RemoveAt(0);
                // i advances only when the current entry stays. After RemoveAt the next entry has
                // shifted into position i, which is why the matching cases use continue.
                for (int i = 0; i < chartDatasArr.Length;)
                {
                    var item = chartDatasArr._innerArray[i];
                    if (chartData.IsSecondaryAxis == item.IsSecondaryAxis)
                    {
                        switch (chartData.Type)
                        {
                            case ChartType.ColumnClustered:
                            case ChartType.ColumnStacked:
                            case ChartType.ColumnStacked100:
                                switch (item.Type)
                                {
                                    case ChartType.ColumnClustered:
                                    case ChartType.ColumnStacked:
                                    case ChartType.ColumnStacked100:
                                        arr.Add(item);
                                        chartDatasArr.RemoveAt(i);
                                        continue;

                                    default:
                                        break;
                                }
                                break;

                            case ChartType.BarClustered:
                            case ChartType.BarStacked:
                            case ChartType.BarStacked100:
                                switch (item.Type)
                                {
                                    case ChartType.BarClustered:
                                    case ChartType.BarStacked:
                                    case ChartType.BarStacked100:
                                        arr.Add(item);
                                        chartDatasArr.RemoveAt(i);
                                        continue;
                                    default:
                                        break;
                                }
                                break;

                            case ChartType.Line:
                            case ChartType.LineMarkers:
                            case ChartType.LineMarkersStacked:
                            case ChartType.LineMarkersStacked100:
                            case ChartType.LineStacked:
                            case ChartType.LineStacked100:
                                switch (item.Type)
                                {
                                    case ChartType.Line:
                                    case ChartType.LineMarkers:
                                    case ChartType.LineMarkersStacked:
                                    case ChartType.LineMarkersStacked100:
                                    case ChartType.LineStacked:
                                    case ChartType.LineStacked100:
                                        arr.Add(item);
                                        chartDatasArr.RemoveAt(i);
                                        continue;

                                    default:
                                        break;
                                }
                                break;

                            case ChartType.Area:
                            case ChartType.AreaStacked:
                            case ChartType.AreaStacked100:
                                switch (item.Type)
                                {
                                    case ChartType.Area:
                                    case ChartType.AreaStacked:
                                    case ChartType.AreaStacked100:
                                        arr.Add(item);
                                        chartDatasArr.RemoveAt(i);
                                        continue;

                                    default:
                                        break;
                                }
                                break;

                            case ChartType.XYScatter:
                            case ChartType.XYScatterLines:
                            case ChartType.XYScatterLinesNoMarkers:
                            case ChartType.XYScatterSmooth:
                            case ChartType.XYScatterSmoothNoMarkers:
                                switch (item.Type)
                                {
                                    case ChartType.XYScatter:
                                    case ChartType.XYScatterLines:
                                    case ChartType.XYScatterLinesNoMarkers:
                                    case ChartType.XYScatterSmooth:
                                    case ChartType.XYScatterSmoothNoMarkers:
                                        arr.Add(item);
                                        chartDatasArr.RemoveAt(i);
                                        continue;

                                    default:
                                        break;
                                }
                                break;

                            case ChartType.Radar:
                            case ChartType.RadarMarkers:
                                switch (item.Type)
                                {
                                    case ChartType.Radar:
                                    case ChartType.RadarMarkers:
                                        arr.Add(item);
                                        chartDatasArr.RemoveAt(i);
                                        continue;

                                    default:
                                        break;
                                }
                                break;
                            // Types with no family here, such as RadarFilled or Pie, group only
                            // with entries of exactly the same type.
                            default:
                                if (chartData.Type == item.Type)
                                {
                                    arr.Add(item);
                                    chartDatasArr.RemoveAt(i);
                                    continue;
                                }
                                break;
                        }
                    }
                    i++;
                }

                targetChart = FindTargetChart(chartData.Type, chartData.IsSecondaryAxis, chartObject.PlotArea);
                return arr.ToArray();
            }

            /// <summary>
            /// Finds an existing chart that can receive series of targetChartType on the requested
            /// axis group. Columns and bars need a bar chart with the matching direction. Line,
            /// area, scatter and radar charts must match kind (radar also matches filled or not)
            /// and have a primary or secondary category axis as requested. Pie and doughnut return
            /// the first such chart whatever its axis, and of-pie charts must match the pie or bar
            /// variant. Null makes the caller create a new chart.
            /// </summary>
            internal static Chart FindTargetChart(ChartType targetChartType, bool secondary, PlotArea plotArea)
            {
                Chart targetChart = null;
                switch (targetChartType)
                {
                    case ChartType.ColumnClustered:
                    case ChartType.ColumnStacked:
                    case ChartType.ColumnStacked100:
                        {
                            var vertival = true;
                            for (int i = 0, len = plotArea.ChartCount; i < len; i++)
                            {
                                if (plotArea.GetChart(i) is BarChart bar)
                                {
                                    var flag = bar.Direction == (vertival ? BarDirection.Column : BarDirection.Bar);
                                    if (flag)
                                    {
                                        // With secondary set, the bar chart's category axis must
                                        // not be a primary axis; otherwise it must be one.
                                        if (secondary ? !plotArea.IsPrimaryAxis(plotArea.GetAxis(bar.CategoryAxisId)) : plotArea.IsPrimaryAxis(plotArea.GetAxis(bar.CategoryAxisId)))
                                        {
                                            targetChart = bar;
                                            break;
                                        }
                                    }
                                }
                            }
                            break;
                        }

                    case ChartType.BarClustered:
                    case ChartType.BarStacked:
                    case ChartType.BarStacked100:
                        {
                            var vertival = false;
                            for (int i = 0, len = plotArea.ChartCount; i < len; i++)
                            {
                                if (plotArea.GetChart(i) is BarChart bar)
                                {
                                    var flag = bar.Direction == (vertival ? BarDirection.Column : BarDirection.Bar);
                                    if (flag)
                                    {
                                        if (secondary ? !plotArea.IsPrimaryAxis(plotArea.GetAxis(bar.CategoryAxisId)) : plotArea.IsPrimaryAxis(plotArea.GetAxis(bar.CategoryAxisId)))
                                        {
                                            targetChart = bar;
                                            break;
                                        }
                                    }
                                }
                            }
                            break;
                        }

                    case ChartType.Line:
                    case ChartType.LineMarkers:
                    case ChartType.LineMarkersStacked:
                    case ChartType.LineMarkersStacked100:
                    case ChartType.LineStacked:
                    case ChartType.LineStacked100:
                        for (int i = 0, len = plotArea.ChartCount; i < len; i++)
                        {
                            if (plotArea.GetChart(i) is LineChart line)
                            {
                                if (secondary ? !plotArea.IsPrimaryAxis(plotArea.GetAxis(line.CategoryAxisId)) : plotArea.IsPrimaryAxis(plotArea.GetAxis(line.CategoryAxisId)))
                                {
                                    targetChart = line;
                                    break;
                                }
                            }
                        }
                        break;

                    case ChartType.Area:
                    case ChartType.AreaStacked:
                    case ChartType.AreaStacked100:
                        for (int i = 0, len = plotArea.ChartCount; i < len; i++)
                        {
                            if (plotArea.GetChart(i) is AreaChart area)
                            {
                                if (secondary ? !plotArea.IsPrimaryAxis(plotArea.GetAxis(area.CategoryAxisId)) : plotArea.IsPrimaryAxis(plotArea.GetAxis(area.CategoryAxisId)))
                                {
                                    targetChart = area;
                                    break;
                                }
                            }
                        }
                        break;

                    case ChartType.XYScatter:
                    case ChartType.XYScatterLines:
                    case ChartType.XYScatterLinesNoMarkers:
                    case ChartType.XYScatterSmooth:
                    case ChartType.XYScatterSmoothNoMarkers:
                        for (int i = 0, len = plotArea.ChartCount; i < len; i++)
                        {
                            if (plotArea.GetChart(i) is ScatterChart scatter)
                            {
                                if (secondary ? !plotArea.IsPrimaryAxis(plotArea.GetAxis(scatter.CategoryAxisId)) : plotArea.IsPrimaryAxis(plotArea.GetAxis(scatter.CategoryAxisId)))
                                {
                                    targetChart = scatter;
                                    break;
                                }
                            }
                        }
                        break;

                    case ChartType.Radar:
                    case ChartType.RadarMarkers:
                    case ChartType.RadarFilled:
                        var filled = targetChartType == ChartType.RadarFilled;
                        for (int i = 0, len = plotArea.ChartCount; i < len; i++)
                        {
                            if (plotArea.GetChart(i) is RadarChart radar)
                            {
                                var flag = filled ? radar.RadarStyle == RadarStyle.Filled : radar.RadarStyle != RadarStyle.Filled;
                                if (flag)
                                {
                                    if (secondary ? !plotArea.IsPrimaryAxis(plotArea.GetAxis(radar.CategoryAxisId)) : plotArea.IsPrimaryAxis(plotArea.GetAxis(radar.CategoryAxisId)))
                                    {
                                        targetChart = radar;
                                        break;
                                    }
                                }
                            }
                        }
                        break;

                    case ChartType.Pie:
                        for (int i = 0, len = plotArea.ChartCount; i < len; i++)
                        {
                            if (plotArea.GetChart(i) is PieChart pie)
                            {
                                targetChart = pie;
                                break;
                            }
                        }
                        break;

                    case ChartType.PieOfPie:
                    case ChartType.BarOfPie:
                        var isBar = targetChartType == ChartType.BarOfPie;
                        for (int i = 0, len = plotArea.ChartCount; i < len; i++)
                        {
                            if (plotArea.GetChart(i) is OfPieChart bopie)
                            {
                                var flag = isBar ? bopie.OfPieType == OfPieType.Bar : bopie.OfPieType == OfPieType.Pie;
                                if (flag)
                                {
                                    targetChart = bopie;
                                    break;
                                }
                            }
                        }
                        break;


                    case ChartType.Doughnut:
                        for (int i = 0, len = plotArea.ChartCount; i < len; i++)
                        {
                            if (plotArea.GetChart(i) is DoughnutChart doughnut)
                            {
                                targetChart = doughnut;
                                break;
                            }
                        }
                        break;

                    // These types never reuse an existing chart.
                    case ChartType.Bubble:
                    case ChartType.Bubble3DEffect:
                    case ChartType.ConeBarClustered:
                    case ChartType.ConeBarStacked:
                    case ChartType.ConeBarStacked100:
                    case ChartType.ConeCol:
                    case ChartType.ConeColClustered:
                    case ChartType.ConeColStacked:
                    case ChartType.ConeColStacked100:
                    case ChartType.CylinderBarClustered:
                    case ChartType.CylinderBarStacked:
                    case ChartType.CylinderBarStacked100:
                    case ChartType.CylinderCol:
                    case ChartType.CylinderColClustered:
                    case ChartType.CylinderColStacked:
                    case ChartType.CylinderColStacked100:
                    case ChartType.DoughnutExploded:
                    case ChartType.PieExploded:
                        break;
                }
                // Any type not listed above also gives null.
                return targetChart;
            }

            /// <summary>
            /// Replaces the frame's current ChartObject with a fresh clone of the backup and
            /// restores the frame's shape properties when they were saved. It then reloads the
            /// restored chart's formula bindings, repaints and notifies the UI. Because
            /// TargetChartObject resolves through the frame, a redo works on this restored object.
            /// </summary>
            public override CommandResult Undo(bool fireEvent = true)
            {
                var gf = (GraphicFrame)TargetChartObject._parent;
                var backupChartObject = (ChartObject)_backupChartObject.Clone(null, false, false);
                gf.WorksheetDrawing.ReplaceChartObject((ChartObject)(gf.GraphicObject), backupChartObject, true);
                if (_backupShapeProperties != null)
                {
                    gf._shapeProperties = _backupShapeProperties.Clone();
                }
                backupChartObject.LoadFormulaBindings(false);
                backupChartObject.Repaint();
                NotifyUIManager(backupChartObject);
                return CommandResult.Succeed;
            }

            /// <summary>
            /// Snapshots a plot area. Every chart is cloned, and charts stays null when there are
            /// none. Axes are stored by reference unless cloneAxes is true, in which case only the
            /// primary value and primary category axes are cloned. ModifyChartCommand and
            /// SwitchRowColumnCommand both pass false.
            /// </summary>
            internal static void BackupChartsAndAxes(PlotArea plotArea, out Chart[] charts, out Axis[] axes, bool cloneAxes)
            {
                int chartCount = plotArea.ChartCount;
                charts = null;
                if (chartCount > 0)
                {
                    charts = new Chart[chartCount];
                    for (int i = 0; i < chartCount; i++)
                    {
                        charts[i] = plotArea.GetChart(i).Clone(null, true);
                    }
                }
                var primaryValueAxis = (Axis)plotArea.PrimaryValueAxis;
                var primaryCategoryAxis = plotArea.PrimaryCategoryAxis;
                int axisCount = plotArea.GetAxisCount();
                axes = new Axis[axisCount];
                for (int i = 0; i < axisCount; i++)
                {
                    var axis = plotArea.GetAxisByIndex(i);
                    var needClone = cloneAxes && (ReferenceEquals(primaryValueAxis, axis) || ReferenceEquals(primaryCategoryAxis, axis));
                    axes[i] = needClone ? axis.Clone() : axis;
                }
            }

            /// <summary>
            /// Rebuilds a plot area from a snapshot. Axes are cleared and re-added as clones, and
            /// when charts is non-null every chart is replaced by a clone bound to chartObject,
            /// with its formula bindings reloaded. Because it clones on restore, the snapshot
            /// arrays stay intact and can be restored again on a later undo or redo. A null charts
            /// array keeps the current charts, and axes must not be null.
            /// </summary>
            internal static void RestoreChartsAddAxes(Workbook workbook, ChartObject chartObject, Chart[] charts, Axis[] axes)
            {
                PlotArea plotArea = chartObject.PlotArea;
                plotArea.ClearAxes();
                for (int i = 0; i < axes.Length; i++)
                {
                    plotArea.AddAxis(axes[i].Clone());
                }
                if (charts != null)
                {
                    int count = charts.Length;
                    plotArea.RemoveAllChart(true);
                    for (int i = 0; i < count; i++)
                    {
                        var chart = charts[i].Clone(chartObject, true);
                        plotArea.AddChartCore(chart, -1);
                        chart.LoadFormulaBindings(workbook, chartObject);
                    }
                }
            }

            public override string ToString()
            {
                return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.ChangeChartType", null);
            }
        }

        /// <summary>
        /// Raises a chart state change on the workbook set's UI manager, but only for commands run
        /// as UI actions while a UI manager is attached.
        /// </summary>
        protected void NotifyUIManager(ChartObject chartObject)
        {
            var workbookSet = chartObject.Worksheet.WorkbookSet;
            if (IsUIAction && workbookSet._isUIManagerAttached)
            {
                workbookSet._uiManager.OnStateChanged(new ChartStateEventArgs());
            }
        }

        /// <summary>
        /// Replaces a chart's charts and axes with a prepared set and applies three display
        /// options: how blanks are shown, whether unavailable values show as blank, and whether
        /// only visible cells are plotted. SaveUndoStateCore captures the current set and options,
        /// and both execution and Undo go through RestoreChartsAddAxes.
        /// </summary>
        private sealed class ModifyChartCommand : ChartCommand
        {
            /// <summary>
            /// Backups come from SaveUndoStateCore, and targets come from the caller through
            /// Modify. Both are cloned on each restore, so they survive repeated undo and redo.
            /// </summary>
            Chart[] _backupCharts;
            Chart[] _targetCharts;

            Axis[] _backupAxes;
            Axis[] _targetAxes;

            ChartObject _chartObject;
            DisplayBlanksAs _targetDisplayBlanksAs;
            DisplayBlanksAs _backupDisplayBlanksAs;
            bool _targetDispValueNotAvail;
            bool _targetPlotVisibleOnly;
            bool _backupDispValueNotAvail;
            bool _backupPlotVisibleOnly;

            public ModifyChartCommand(ChartObject chartObject, Chart[] charts, Axis[] axes, DisplayBlanksAs displayBlanksAs, bool dispValueNotAvail, bool plotVisibleOnly)
            {
                _chartObject = chartObject;
                this.Worksheet = chartObject.Worksheet;
                _targetCharts = charts;
                _targetAxes = axes;
                _targetDisplayBlanksAs = displayBlanksAs;
                _targetDispValueNotAvail = dispValueNotAvail;
                _targetPlotVisibleOnly = plotVisibleOnly;
            }

            public override UndoSupport UndoSupport => UndoSupport.Supported;

            protected internal override CommandResult BeforeExecute(bool redo)
            {
                return redo ? CommandResult.Succeed : base.BeforeExecute(redo);
            }

            /// <summary>
            /// Backs up the charts (cloned) and the axes (by reference, since cloneAxes is false),
            /// plus the three display options, before the first execution.
            /// </summary>
            protected internal override void SaveUndoStateCore()
            {
                ChangeChartTypeCommand.BackupChartsAndAxes(_chartObject.PlotArea, out _backupCharts, out _backupAxes, false);
                IChart chart = _chartObject;
                _backupDisplayBlanksAs = chart.DisplayBlanksAs;
                _backupDispValueNotAvail = chart.DisplayValueNotAvailableAsBlank;
                _backupPlotVisibleOnly = chart.PlotVisibleOnly;
            }

            /// <summary>
            /// Applies the prepared set and options, and always reports success.
            /// </summary>
            internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
            {
                ChangeChartTypeCommand.RestoreChartsAddAxes(_workbook, _chartObject, _targetCharts, _targetAxes);
                IChart chart = _chartObject;
                chart.DisplayBlanksAs = _targetDisplayBlanksAs;
                chart.DisplayValueNotAvailableAsBlank = _targetDispValueNotAvail;
                chart.PlotVisibleOnly = _targetPlotVisibleOnly;
                _chartObject.Repaint();
                NotifyUIManager(_chartObject);
                commandResult.Success = true;
            }

            /// <summary>
            /// Restores the charts, axes and the three display options from the backups, then
            /// repaints and notifies the UI.
            /// </summary>
            public override CommandResult Undo(bool fireEvent = true)
            {
                ChartObject chartObject = _chartObject;
                ChangeChartTypeCommand.RestoreChartsAddAxes(_workbook, chartObject, _backupCharts, _backupAxes);
                IChart chart = _chartObject;
                chart.DisplayBlanksAs = _backupDisplayBlanksAs;
                chart.DisplayValueNotAvailableAsBlank = _backupDispValueNotAvail;
                chart.PlotVisibleOnly = _backupPlotVisibleOnly;
                chartObject.Repaint();
                NotifyUIManager(chartObject);
                return CommandResult.Succeed;
            }
        }

        /// <summary>
        /// Applies a built-in quick layout, by id, to a chart. It keeps the GraphicFrame instead of
        /// the chart object and reads the frame's current GraphicObject each time, so after Undo
        /// swaps in the backup clone, a redo targets that clone.
        /// </summary>
        private sealed class ApplyLayoutCommand : ChartCommand
        {
            GraphicFrame _gf;
            ChartObject _backupChartObject;
            int _layoutId;

            public ApplyLayoutCommand(IChart chart, int layout)
            {
                var chartObject = (ChartObject)chart;
                _gf = (GraphicFrame)chartObject._parent;
                this.Worksheet = chartObject.Worksheet;
                _layoutId = layout;
            }

            public override UndoSupport UndoSupport => UndoSupport.Supported;

            protected internal override CommandResult BeforeExecute(bool redo)
            {
                return redo ? CommandResult.Succeed : base.BeforeExecute(redo);
            }

            protected internal override void SaveUndoStateCore()
            {
                var chartObject = (ChartObject)_gf.GraphicObject;
                _backupChartObject = (ChartObject)chartObject.Clone(null, false, false);
            }

            internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
            {
                var chartObject = (ChartObject)_gf.GraphicObject;
                chartObject.Chart.ApplyLayout(_layoutId);
                NotifyUIManager(chartObject);
            }

            /// <summary>
            /// Restores by swapping in a fresh clone of the backup, which leaves the backup
            /// reusable for another undo.
            /// </summary>
            public override CommandResult Undo(bool fireEvent = true)
            {
                var backupChartObject = (ChartObject)_backupChartObject.Clone(null, false, false);
                _gf.WorksheetDrawing.ReplaceChartObject((ChartObject)(_gf.GraphicObject), backupChartObject, true);
                backupChartObject.LoadFormulaBindings(false);
                backupChartObject.Repaint();
                NotifyUIManager(backupChartObject);
                return CommandResult.Succeed;
            }

            public override string ToString()
            {
                return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.ApplyQuickLayout", null);
            }
        }

        /// <summary>
        /// Toggles the chart between plotting by rows and by columns. Undo restores the charts and
        /// axes captured beforehand instead of toggling back.
        /// </summary>
        private sealed class SwitchRowColumnCommand : ChartCommand
        {
            ChartObject _chartObject;
            Chart[] _backupCharts;
            Axis[] _backupAxes;

            public SwitchRowColumnCommand(ChartObject chartObject)
            {
                _chartObject = chartObject;
                this.Worksheet = chartObject.Worksheet;
            }

            public override UndoSupport UndoSupport => UndoSupport.Supported;

            protected internal override CommandResult BeforeExecute(bool redo)
            {
                return redo ? CommandResult.Succeed : base.BeforeExecute(redo);
            }

            /// <summary>
            /// Charts are cloned and axes kept by reference; Undo re-adds clones of both.
            /// </summary>
            protected internal override void SaveUndoStateCore()
            {
                ChangeChartTypeCommand.BackupChartsAndAxes(_chartObject.PlotArea, out _backupCharts, out _backupAxes, false);
            }

            internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
            {
                IChart chart = _chartObject.Chart;
                // Columns becomes Rows, and any other value, including Unspecified, becomes
                // Columns. Success is judged by reading the value back.
                var plotBy = chart.PlotBy == RowCol.Columns ? RowCol.Rows : RowCol.Columns;
                chart.PlotBy = plotBy;
                commandResult.Success = chart.PlotBy == plotBy;
                NotifyUIManager(_chartObject);
            }

            public override CommandResult Undo(bool fireEvent = true)
            {
                var chartObject = _chartObject;
                ChangeChartTypeCommand.RestoreChartsAddAxes(_workbook, chartObject, _backupCharts, _backupAxes);
                chartObject.Repaint();
                NotifyUIManager(chartObject);
                return CommandResult.Succeed;
            }

            public override string ToString()
            {
                return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.EditDataSource", null);
            }
        }

        /// <summary>
        /// Applies a built-in chart style by index while keeping the frame's 2D transform
        /// unchanged. Undo puts back the cloned ChartObject and the saved shape properties.
        /// </summary>
        private sealed class ApplyChartStyleCommand : ChartCommand
        {
            int _targetStyleIndex;
            GraphicFrame _gf;
            ChartObject _orgChartObject;
            ShapeProperties _orgShapeProperties;

            /// <summary>
            /// TargetChartObject has to be set first, because _gf is read from the chart it
            /// resolves.
            /// </summary>
            public ApplyChartStyleCommand(IChart chart, int styleIndex)
            {
                TargetChartObject = (ChartObject)chart;

                _gf = (GraphicFrame)TargetChartObject._parent;
                _targetStyleIndex = styleIndex;
            }

            public override UndoSupport UndoSupport => UndoSupport.Supported;

            protected internal override CommandResult BeforeExecute(bool redo)
            {
                return redo ? CommandResult.Succeed : base.BeforeExecute(redo);
            }

            /// <summary>
            /// Captures clones of the chart object and of the frame's shape properties. Each
            /// execution also reuses the saved transform.
            /// </summary>
            protected internal override void SaveUndoStateCore()
            {
                var chartObject = (ChartObject)_gf.GraphicObject;
                _orgChartObject = (ChartObject)chartObject.Clone(null, false, false);
                _orgShapeProperties = _gf.ShapeProperties.Clone();
            }

            internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
            {
                var chartObject = TargetChartObject;
                // Formatting is first cleared to match the style, except on ChartObjectEx
                // instances.
                if (!(chartObject is ChartObjectEx))
                {
                    chartObject.ClearToMatchStyle(false);
                }
                chartObject.Chart.ChartStyle = (BuiltInChartStyles)_targetStyleIndex;
                // Copies the saved 2D transform back onto the frame, so its position and size stay
                // as they were before the style was applied.
                _gf._shapeProperties._transform2D = _orgShapeProperties._transform2D;
                NotifyUIManager(chartObject);
            }

            public override CommandResult Undo(bool fireEvent = true)
            {
                var backupChartObject = (ChartObject)_orgChartObject.Clone(null, false, false);
                _gf.WorksheetDrawing.ReplaceChartObject((ChartObject)(_gf.GraphicObject), backupChartObject, true);
                _gf.ShapeProperties = _orgShapeProperties;
                backupChartObject.LoadFormulaBindings(false);
                backupChartObject.Repaint();
                NotifyUIManager(backupChartObject);
                return CommandResult.Succeed;
            }

            public override string ToString()
            {
                return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.ChartAction", null);
            }

        }

        /// <summary>
        /// Changes the chart's color style id, recording the previous id so Undo can set it back.
        /// </summary>
        private sealed class ChangeColorStyleCommand : ChartCommand
        {
            int _targetColorId;
            int _orgColorId;

            public ChangeColorStyleCommand(ChartObject chartObject, int colorId)
            {
                this.TargetChartObject = chartObject;
                _targetColorId = colorId;
            }

            public override UndoSupport UndoSupport => UndoSupport.Supported;

            protected internal override CommandResult BeforeExecute(bool redo)
            {
                return redo ? CommandResult.Succeed : base.BeforeExecute(redo);
            }

            /// <summary>
            /// Records the color style id in effect before the change.
            /// </summary>
            protected internal override void SaveUndoStateCore()
            {
                _orgColorId = TargetChartObject.ColorStyle.Id;
            }

            internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
            {
                var chartObject = TargetChartObject;
                // Color-style formatting is cleared before the new color id is set.
                chartObject.ClearToMatchStyleColorStyle();
                chartObject.Chart.ChartColor = _targetColorId;
                NotifyUIManager(TargetChartObject);
            }

            public override CommandResult Undo(bool fireEvent = true)
            {
                TargetChartObject.Chart.ChartColor = _orgColorId;
                NotifyUIManager(TargetChartObject);
                return CommandResult.Succeed;
            }

            public override string ToString()
            {
                return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ChartDesign.ChartAction", null);
            }
        }

        /// <summary>
        /// Creates a new workbook in the workbook set and, when a chart is given, places a
        /// free-floating copy of it on the new workbook's active sheet. The new workbook is
        /// returned through _customData. Undo closes it and rewinds the set's generated workbook id
        /// counter.
        /// </summary>
        private class CopyToNewWorkbookCommand : Command
        {
            int _orgWorkbookId;
            IWorkbook _newWorkbook;
            WorkbookSet _workbookSet;
            IChart _chart;
            public CopyToNewWorkbookCommand(WorkbookSet workbookSet, IChart chart)
            {
                _workbookSet = workbookSet;
                _chart = chart;
            }

            protected internal override void SaveUndoStateCore()
            {
                // Saved so Undo can restore the counter used for new workbook ids.
                _orgWorkbookId = _workbookSet._workbooks.GeneratedWorkbookId;
            }

            internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
            {
                // The cast of null to string selects the string overload of Add.
                var newWorkbook = (Workbook)_workbookSet.Workbooks.Add((string)null);
                _newWorkbook = newWorkbook;
                if (_chart != null)
                {
                    var wd = newWorkbook.ActiveSheet.Drawing;
                    var gf = (GraphicFrame)((ChartObject)_chart).Parent;
                    // The copied frame is made free-floating and added to the new sheet's drawing.
                    // It then has its formula bindings reloaded and gets the source frame's width
                    // and height, and DumpData passes data from the source chart into the copy.
                    var newShape = (GraphicFrame)gf.Copy(wd);
                    newShape._placement = Placement.FreeFloating;
                    wd.Add(newShape, -1, true, true);
                    newShape.LoadFormulaBindings(false);
                    newShape.Width = gf.Width;
                    newShape.Height = gf.Height;
                    ((ChartObject)_chart).DumpData(newShape.GraphicObject as ChartObject);
                }
                commandResult._customData = newWorkbook;
                commandResult.Success = true;

            }

            /// <summary>
            /// Restores the generated workbook id counter and closes the workbook created by the
            /// last execution.
            /// </summary>
            public override CommandResult Undo(bool fireEvent = true)
            {
                _workbookSet._workbooks.GeneratedWorkbookId = _orgWorkbookId;
                _newWorkbook.Close(false);
                return CommandResult.Succeed;
            }
        }

        /// <summary>
        /// One series' requested chart type and axis group. The series is addressed by its flat
        /// index across all charts of a plot area, counting the first chart's series first. Every
        /// setter raises PropertyChanged, even when the value does not change.
        /// </summary>
        public class SeriesChartTypeData : IComparable<int>, INotifyPropertyChanged
        {
            bool _isSecondaryAxis;
            int _seriesIndex;
            ChartType _type;

            public event PropertyChangedEventHandler PropertyChanged;

            public bool IsSecondaryAxis
            {
                get { return _isSecondaryAxis; }
                set
                {
                    _isSecondaryAxis = value;
                    OnPropertyChanged(nameof(IsSecondaryAxis));
                }
            }

            public int SeriesIndex
            {
                get
                {
                    return _seriesIndex;
                }
                set
                {
                    _seriesIndex = value;
                    OnPropertyChanged(nameof(SeriesIndex));
                }
            }

            public ChartType Type
            {
                get { return _type; }
                set
                {
                    _type = value;
                    OnPropertyChanged(nameof(Type));
                }
            }

            /// <summary>
            /// Compares the entry with a bare series index for binary searching. SeriesIndex 3
            /// against 5 gives −2, so the entry sorts before; 5 against 5 gives 0, a match.
            /// </summary>
            int IComparable<int>.CompareTo(int other)
            {
                return SeriesIndex - other;
            }

            /// <summary>
            /// Raises PropertyChanged with the given name when a handler is attached.
            /// </summary>
            protected void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Create a chart of the specified style and type.
        /// </summary>
        /// <param name="style">Chart style.</param>
        /// <param name="type">Chart type.</param>
        /// <param name="rectangle">Target location to add a chart.</param>
        /// <param name="plotBy">plotBy option for the chart.</param>
        /// <param name="dataRange">Data range for the chart</param>
        /// <returns>Command to execute.</returns>
        public static ChartCommand AddChart(int style, ChartType type, Rectangle rectangle, RowCol plotBy = RowCol.Unspecified, IRange dataRange = default)
        {
            return new AddChartCommand(style, type, rectangle, plotBy, dataRange);
        }

        /// <summary>
        /// Create a chart whose series use the specified chart types.
        /// </summary>
        /// <param name="seriesData">Chart type data of the series.</param>
        /// <param name="rectangle">Target location to add a chart.</param>
        /// <param name="dataRange">Data range for the chart</param>
        /// <returns>Command to execute.</returns>
        public static ChartCommand AddChart(SeriesChartTypeData[] seriesData, Rectangle rectangle, IRange dataRange = default)
        {
            return new AddChartCommand(seriesData, rectangle, dataRange);
        }

        /// <summary>
        /// Create a combo chart.
        /// </summary>
        /// <param name="comboType">Combo chart type.</param>
        /// <param name="rectangle">Target location to add a chart.</param>
        /// <returns>Command to execute.</returns>
        public static ChartCommand AddCombo(ComboChartType comboType, Rectangle rectangle)
        {
            // Combo charts take their data from the range detected on the worksheet, so no data
            // range is passed.
            return new AddChartCommand(comboType, rectangle, null);
        }

        public static ChartCommand ApplyChartStyle(IChart chart, int styleIndex)
        {
            return new ApplyChartStyleCommand(chart, styleIndex);
        }

        public static ChartCommand ApplyLayout(IChart chart, int layout)
        {
            return new ApplyLayoutCommand(chart, layout);
        }

        /// <summary>
        /// Captures the selected element, if any, as a hit-test reference and passes it to the
        /// command. With nothing selected the reference is null.
        /// </summary>
        public static ChartCommand AddChartElementDataLabel(IChart chart, DataLabelPosition dataLabelPosition, AutoShapeType autoShapeType)
        {
            var chartObject = (ChartObject)chart;
            ChartHitTestResult chartObjectRef = null;
            if (chartObject.SelectedElement != null)
            {
                chartObjectRef = ChartHitTestResult.FromElement(chartObject);
            }
            return new AddChartElementDataLabelCommand(chartObject, chartObjectRef, dataLabelPosition, autoShapeType);
        }

        /// <summary>
        /// Deletes the selected data label. If the selection is missing or is not a data label, a
        /// data-label reference with all three indexes set to -1 is used instead.
        /// </summary>
        public static ChartCommand DeleteChartDataLabel(IChart chart)
        {
            var chartObject = (ChartObject)chart;

            var chartObjectRef = chartObject.SelectedElement;

            if (chartObjectRef == null || chartObjectRef.Type != ChartHitTestType.DataLabel)
            {
                chartObjectRef = ChartHitTestResult.FromDataLabel(chartObject, -1, -1, -1);
            }

            return new DeleteChartElementCommand(chartObjectRef);
        }

        public static Command AddChartElementErrorBar(IChart chart, ErrorBarType errorBarType, double errorValue)
        {
            var chartObject = (ChartObject)chart;
            ChartHitTestResult chartObjectRef = null;
            if (chartObject.SelectedElement != null)
            {
                chartObjectRef = ChartHitTestResult.FromElement(chartObject);
            }
            return new AddChartElementErrorBarsCommand((ChartObject)chart, chartObjectRef, errorBarType, errorValue);
        }

        public static Command AddChartElementLegend(IChart chart, Position position)
        {
            return new AddChartElementLegendCommand((ChartObject)chart, position);
        }

        /// <summary>
        /// Whole-chart type change, with an optional plot orientation.
        /// </summary>
        public static ChartCommand ChangeChartType(IChart chart, ChartType type, RowCol plotBy = RowCol.Unspecified)
        {
            return new ChangeChartTypeCommand(chart, type, plotBy);
        }

        public static ChartCommand ChangeChartType(IChart chart, SeriesChartTypeData[] datas)
        {
            return new ChangeChartTypeCommand(chart, datas);
        }

        public static ChartCommand ChangeChartType(ISeries series, ChartType type)
        {
            return null;
        }

        public static ChartCommand ColorStyle(IChart chart, int colorId)
        {
            var chartObject = (ChartObject)chart;
            return new ChangeColorStyleCommand(chartObject, colorId);
        }

        public static ChartCommand SwitchRowColumn(IChart chart)
        {
            return new SwitchRowColumnCommand((ChartObject)chart);
        }

        /// <summary>
        /// Deletes the selected chart element, or the whole chart shape when nothing is selected or
        /// the selection is the chart area.
        /// </summary>
        public static Command Delete(ChartObject chartObject)
        {
            if (chartObject.SelectedElement != null)
            {
                var chartObjectRef = ChartHitTestResult.FromElement(chartObject);
                if (chartObjectRef.Type != ChartHitTestType.ChartArea)
                {
                    return new DeleteChartElementCommand(chartObjectRef);
                }
            }
            return new ShapeActionsCommand(new Shape[] { (Shape)chartObject._parent }, ShapeActionsCommand.Actions.Delete);
        }

        /// <summary>
        /// chartData must be a Tuple&lt;Chart[], Axis[], DisplayBlanksAs, bool, bool&gt;, and the
        /// cast throws InvalidCastException for any other non-null object. The two bools are, in
        /// order, the unavailable-as-blank setting and the plot-visible-only setting.
        /// </summary>
        public static Command Modify(IChart chart, object chartData)
        {
            var chartDatas = (Tuple<Chart[], Axis[], DisplayBlanksAs, bool, bool>)chartData;
            var charts = chartDatas.Item1;
            var axes = chartDatas.Item2;
            return new ModifyChartCommand((ChartObject)chart, charts, axes, chartDatas.Item3, chartDatas.Item4, chartDatas.Item5);
        }

        /// <summary>
        /// The axis toggle and the axis-title toggle share ToggleAxisCommand and differ only in the
        /// element passed.
        /// </summary>
        public static Command ToggleAxisElement(IChart chart, AxisType axisType, AxisGroup axisGroup = AxisGroup.Primary)
        {
            return new ToggleAxisCommand((ChartObject)chart, ChartElement.Axis, axisType, axisGroup);
        }

        public static Command ToggleAxisTitleElement(IChart chart, AxisType axisType, AxisGroup axisGroup = AxisGroup.Primary)
        {
            return new ToggleAxisCommand((ChartObject)chart, ChartElement.AxisTitle, axisType, axisGroup);
        }

        public static Command AddChartDataTableElement(IChart chart, bool legendKeys = false)
        {
            return new AddDataTableCommand((ChartObject)chart, legendKeys);
        }

        public static Command DeleteChartDataTableElement(IChart chart)
        {
            var chartObject = (ChartObject)chart;
            var chartObjectRef = ChartHitTestResult.FromDataTable(chartObject);
            return new DeleteChartElementCommand(chartObjectRef);
        }

        public static Command AddChartUpDownBarElement(IChart chart)
        {
            return new AddUpDownBarCommand((ChartObject)chart);
        }

        /// <summary>
        /// Targets the first chart in the plot area that has up/down bars, or index 0 when none has
        /// them.
        /// </summary>
        public static Command DeleteChartUpDownBarElement(IChart chart)
        {
            var chartObject = (ChartObject)chart;
            var chartHitIndex = 0;
            for (int i = 0; i < chartObject.PlotArea.ChartCount; i++)
            {
                if (chartObject.PlotArea.GetChart(i).UpDownBars != null)
                {
                    chartHitIndex = i;
                    break;
                }
            }
            var chartObjectRef = ChartHitTestResult.FromStockChartUpBar(chartObject, chartHitIndex);
            return new DeleteChartElementCommand(chartObjectRef);
        }

        /// <summary>
        /// A selected trendline is modified in place. Any other selection adds a trendline to the
        /// selected series; if neither a chart nor a series was hit and the chart has exactly one
        /// series, chart 0, series 0 is used. With nothing selected, the trendline goes to chart 0,
        /// series 0.
        /// </summary>
        public static Command AddChartTrendlineElement(IChart chart, TrendlineType trendlineType, double forward = 0.0)
        {
            var chartObject = (ChartObject)chart;
            var chartObjectRef = chartObject.SelectedElement;
            if (chartObjectRef != null)
            {
                if (chartObjectRef.Type == ChartHitTestType.TrendLine)
                {
                    return new ModifyTrendlineCommand((ChartObject)chart, trendlineType, chartObjectRef.ChartHitIndex, chartObjectRef.SeriesHitIndex, chartObjectRef.Trendline.Index, forward);
                }
                else
                {
                    int subHitIndex = chartObjectRef.ChartHitIndex;
                    int seriesHitIndex = chartObjectRef.SeriesHitIndex;
                    if (subHitIndex < 0 && seriesHitIndex < 0 && chartObjectRef.ChartObjectHit.Chart.Series.Count == 1)
                    {
                        subHitIndex = 0;
                        seriesHitIndex = 0;
                    }
                    return new AddTrendlineCommand((ChartObject)chart, trendlineType, subHitIndex, seriesHitIndex, forward);
                }
            }
            return new AddTrendlineCommand((ChartObject)chart, trendlineType, 0, 0, forward);
        }

        /// <summary>
        /// A selected trendline is deleted on its own. Any other selection deletes all trendlines
        /// for the hit chart and series indexes, and with nothing selected both indexes are -1.
        /// </summary>
        public static Command DeleteChartTrendlineElement(IChart chart)
        {
            var chartObject = (ChartObject)chart;
            var chartObjectRef = chartObject.SelectedElement;
            if (chartObjectRef != null)
            {
                if (chartObjectRef.Type == ChartHitTestType.TrendLine)
                {
                    return new DeleteChartElementCommand(chartObjectRef);
                }
                else
                {
                    return new DeleteAllTrendlineCommand(chartObject, chartObjectRef.ChartHitIndex, chartObjectRef.SeriesHitIndex);
                }
            }
            return new DeleteAllTrendlineCommand(chartObject, -1, -1);
        }

        /// <summary>
        /// A null overlay deletes the chart title; true or false adds a title with that overlay
        /// setting.
        /// </summary>
        public static Command AddChartElementChartTitle(IChart chart, bool? titleOverlay)
        {
            return titleOverlay == null ?
                new DeleteChartElementCommand(ChartHitTestResult.Create((ChartObject)chart, ChartHitTestType.ChartTitle)) :
                new AddChartElementChartTitleCommand((ChartObject)chart, null, (bool)titleOverlay);
        }

        /// <summary>
        /// Works as a toggle. When the axis exists and already has formatting for the requested
        /// major or minor gridlines, those gridlines are deleted; otherwise they are added.
        /// </summary>
        public static Command AddGridlinesCommand(IChart chart, bool isPrimary, bool isMajor, AxisType axisType)
        {
            var chartObject = (ChartObject)chart;
            var axis = chartObject.GetAxis(axisType, isPrimary ? AxisGroup.Primary : AxisGroup.Secondary);
            if (axis != null && (isMajor && axis.MajorGridlinesSpPr != null || !isMajor && axis.MinorGridlinesSpPr != null))
            {
                return new DeleteChartElementCommand(ChartHitTestResult.FromGridLine(chartObject, axis, isMajor));
            }
            return new AddGridlinesCommand((ChartObject)chart, isPrimary, isMajor, axisType);
        }

        /// <summary>
        /// Passes the selected element, if any, as a hit-test reference, along with the three kinds
        /// of line to add.
        /// </summary>
        public static Command AddChartElementLines(IChart chart, bool isSeriesLines, bool isDropLines, bool isHiLowLines)
        {
            var chartObject = (ChartObject)chart;
            ChartHitTestResult chartObjectRef = null;
            if (chartObject.SelectedElement != null)
            {
                chartObjectRef = ChartHitTestResult.FromElement(chartObject);
            }
            return new AddChartElementLinesCommand(chartObject, chartObjectRef, isSeriesLines, isDropLines, isHiLowLines);
        }

        /// <summary>
        /// The workbook set must be the WorkbookSet class, or the cast throws.
        /// </summary>
        public static Command CopyToNewWorkbook(IWorkbookSet workbookSet, IChart chart)
        {
            return new CopyToNewWorkbookCommand((WorkbookSet)workbookSet, chart);
        }
    }
}
