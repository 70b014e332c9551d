namespace GrapeCity.Spreadsheet.Commands {
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public partial class CreateForecastSheetCommand : Command {
        private WorksheetReference _timelines;
        private WorksheetReference _values;
        private int _seasonality;
        private int _dataCompleteMode;
        private int _aggregateOption;
        private int _historicalCount;
        private double _confidenceInterval;
        private double _forecastEnd;
        private double _forecastStart;
        private bool _isLineChart;
        private bool _includeStatistic;
        public CreateForecastSheetCommand(IWorkbook workbook, System.DateTime forecastStart, System.DateTime forecastEnd, WorksheetReference values, WorksheetReference timelines, int seasonality, bool applyInterpolation, GrapeCity.CalcEngine.AggregateFunction aggregateDuplicateOption, double confidenceInterval, bool includeStatistic, bool isLineChart) : base((IWorkbook)(Workbook)(object)workbook) {
            this._timelines = timelines;
            this._values = values;
            this._isLineChart = isLineChart;
            this._seasonality = seasonality;
            this._confidenceInterval = confidenceInterval;
            // FORECAST.ETS takes data completion as a number, so the interpolation flag is stored
            // as 1 (interpolate) or 0 and later written into the formulas as is.
            this._dataCompleteMode = applyInterpolation != false ? 1 : 0;
            this._includeStatistic = includeStatistic;
            FormatOptions options = _workbook.FormatOptions;
            // Dates become serial numbers in the workbook's own date system, so the forecast
            // bounds line up with the timeline cells under both the 1900 and the 1904 base.
            bool date1904 = (options & FormatOptions.Date1904) == FormatOptions.Date1904;
            bool excelCompatible = (options & FormatOptions.ExcelCompatible) == FormatOptions.ExcelCompatible;
            this._forecastEnd = GrapeCity.CalcEngine.CalcHelper.ToNumber(forecastEnd, date1904, excelCompatible);
            this._forecastStart = GrapeCity.CalcEngine.CalcHelper.ToNumber(forecastStart, date1904, excelCompatible);
            // Unsupported aggregate functions map to -1; BeforeExecute and CreateForecastSheet
            // both fail on any value of zero or less.
            this._aggregateOption = ToForecastAggregate(aggregateDuplicateOption);
        }
        
        public override UndoSupport UndoSupport {
            get {
                return GrapeCity.Spreadsheet.Commands.UndoSupport.None;
            }
        }
        
        protected internal override CommandResult BeforeExecute(bool redo) {
            int aggregateOption = this._aggregateOption;
            ref WorksheetReference values = ref this._values;
            ref WorksheetReference timelines = ref this._timelines;
            GrapeCity.CalcEngine.AggregateFunction function;
            // Both ranges are trimmed to their accessible part and recalculated before the model
            // is built, so the model reads current values rather than stale results.
            if (aggregateOption > 0 && m_c(aggregateOption, out function)) {
                ref Reference valueRange = ref values._range;
                ref Reference timelineRange = ref timelines._range;
                Worksheet valueSheet = values.WorksheetInternal;
                Worksheet timelineSheet = timelines.WorksheetInternal;
                valueSheet.RefineAccessibleRangeReference(ref valueRange);
                valueSheet.CalculateInternal(valueRange.Row, valueRange.Column, valueRange.Row2, valueRange.Column2);
                timelineSheet.RefineAccessibleRangeReference(ref timelineRange);
                timelineSheet.CalculateInternal(timelineRange.Row, timelineRange.Column, timelineRange.Row2, timelineRange.Column2);
                GrapeCity.CalcEngine.Forecast.IEtsModel model;
                GrapeCity.CalcEngine.CalcError error;
                model = SpreadsheetHelper.GenerateEtsModel(timelines, timelines, this._dataCompleteMode, function, out error);
                if (model != null) {
                    // The number of historical points is the timeline index of the forecast start,
                    // so history ends where the forecast begins.
                    this._historicalCount = model.GetTimelineIndex(this._forecastStart);
                    return CommandResult.Succeed;
                }
            }
            return CommandResult.Failed;
        }
        
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo) {
            ActionResult<object> result = CreateForecastSheet(this._timelines, this._values, this._isLineChart, this._seasonality, this._confidenceInterval, this._dataCompleteMode, this._aggregateOption, this._historicalCount, this._includeStatistic, this._forecastEnd);
            if (result.Success) {
                WorksheetReference reference = (WorksheetReference)result.Value;
                string details = result._details;
                ((Worksheet)(object)reference.Worksheet).OnCreateForecastWorksheet(this._isLineChart, reference.Range, details);
            }
            commandResult.Success = result.Success;
        }
        
        /// <summary>
        /// Builds the forecast on a new sheet. The sheet is added first and deleted again on every
        /// failure path, so a failed run leaves no extra sheet behind.
        /// </summary>
        private ActionResult<object> CreateForecastSheet(WorksheetReference timelines, WorksheetReference values, bool isLineChart, int seasonality, double confidenceInterval, int applyInterpolation, int forecastAggregate, int historicalCount, bool includeStatistic, double forecastEnd) {
            if (forecastAggregate <= 0) {
                return ActionResult<object>.Failed;
            }
            Workbook workbook = _workbook;
            WorksheetCollection worksheets = workbook._worksheets;
            int sheetId = worksheets.GeneratedSheetId;
            string sheetName = worksheets.GenerateNewSheetName(ref sheetId, WorksheetType.Worksheet);
            Worksheet forecastSheet = worksheets.AddInternal(sheetName, workbook.ActiveSheetIndex, WorksheetType.Worksheet, true, true, true, SheetVisibility.Visible);
            Worksheet timelineSheet = timelines.WorksheetInternal;
            Worksheet valueSheet = values.WorksheetInternal;
            Reference timelineRange = timelines.Range;
            Reference valueRange = values.Range;
            object timelineHeader = timelineSheet.GetValue(timelineRange.Row, timelineRange.Column);
            object valueHeader = valueSheet.GetValue(valueRange.Row, valueRange.Column);
            // The value header counts only when the timeline header is text; without a text
            // timeline header both headers are cleared and every cell is treated as data.
            bool hasTimelineHeader = timelineHeader is string;
            bool hasValueHeader = hasTimelineHeader ? valueHeader is string : false;
            // A range wider than one column is read along its row; a single column is read
            // downwards.
            bool timelinesInRow = !(timelineRange.ColumnCount == 1);
            bool valuesInRow = !(valueRange.ColumnCount == 1);
            if (hasTimelineHeader) {
                if (timelinesInRow) {
                    timelineRange.Column++;
                } else {
                    timelineRange.Row++;
                }
                // The first value cell is skipped when it is text or empty, so the value range
                // keeps the same length as the shortened timeline range.
                if (hasValueHeader || valueHeader == null) {
                    if (valuesInRow) {
                        valueRange.Column++;
                    } else {
                        valueRange.Row++;
                    }
                }
            } else {
                valueHeader = null;
                timelineHeader = null;
            }
            int timelineCount = timelinesInRow ? timelineRange.ColumnCount : timelineRange.RowCount;
            int valueCount = valuesInRow ? valueRange.ColumnCount : valueRange.RowCount;
            GrapeCity.CalcEngine.AggregateFunction function;
            // Timelines and values must have the same number of points, otherwise no model is
            // built and the sheet is removed.
            if (timelineCount == valueCount && m_c(forecastAggregate, out function)) {
                GrapeCity.CalcEngine.Forecast.IEtsModel model;
                ActionResult<object> result;
                GrapeCity.CalcEngine.CalcError error;
                model = SpreadsheetHelper.GenerateEtsModel(new WorksheetReference(valueSheet, valueRange), new WorksheetReference(timelineSheet, timelineRange), applyInterpolation, function, out error);
                if (model != null) {
                    result = FillForecast(model, historicalCount, double.NaN, forecastEnd, forecastSheet, seasonality, applyInterpolation, confidenceInterval, isLineChart, timelineSheet.GetNumberFormat(timelineRange.Row, timelineRange.Column), valueSheet.GetNumberFormat(valueRange.Row, valueRange.Column), hasTimelineHeader ? (string)timelineHeader : null, hasValueHeader ? (string)valueHeader : null, includeStatistic, true, true, true, true);
                    if (result.Success) {
                        workbook.Select(true, new Worksheet[]{forecastSheet});
                        // The generated sheet id is committed only after success, so a failed run
                        // does not use up a sheet name.
                        worksheets.GeneratedSheetId = sheetId;
                        return result;
                    }
                }
            }
            forecastSheet.Delete(true);
            return ActionResult<object>.Failed;
        }
        
        /// <summary>
        /// Picks a number format for the returned timeline. Example: 1.5 and 2.25 give "0.##";
        /// whole numbers only give null; three or more fraction digits stop the scan at "0.###".
        /// </summary>
        private static string GetTimelineFormat(double[] timelines) {
            int count = timelines.Length;
            int digits = 0;
            for (int index = 0; index < count; index++) {
                double value = timelines[index];
                // Positive values below 1e-05 would round to zero in a fixed format, so scientific
                // notation is used for the whole column.
                if (value > 0d && value < 1e-05) {
                    return "0.0E+0";
                }
                int fractionDigits;
                bool truncated;
                // The round trip through decimal drops binary noise, so a value such as 0.1 counts
                // as one fraction digit instead of many.
                fractionDigits = Grisu.GetFractionDigits((double)(decimal)value, false, out truncated);
                if (fractionDigits >= 3) {
                    digits = 3;
                    break;
                }
                digits = System.Math.Max(fractionDigits, digits);
            }
            if (digits != 0) {
                return "0." + new string('#', digits);
            }
            return null;
        }
        
        /// <summary>
        /// Maps the aggregate function to the numeric code stored by the command. Average, Count,
        /// CountA and Max keep their enum value; Median, Min and Sum get 5, 6 and 7; anything else
        /// gives -1, which stops the command.
        /// </summary>
        private int ToForecastAggregate(GrapeCity.CalcEngine.AggregateFunction function) {
            switch (function) {
            case GrapeCity.CalcEngine.AggregateFunction.AVERAGE:
            case GrapeCity.CalcEngine.AggregateFunction.COUNT:
            case GrapeCity.CalcEngine.AggregateFunction.COUNTA:
            case GrapeCity.CalcEngine.AggregateFunction.MAX:
                return (int)function;
            case GrapeCity.CalcEngine.AggregateFunction.MEDIAN:
                return 5;
            case GrapeCity.CalcEngine.AggregateFunction.MIN:
                return 6;
            case GrapeCity.CalcEngine.AggregateFunction.SUM:
                return 7;
            default:
                return -1;
            }
        }
        
        /// <summary>
        /// The inverse of ToForecastAggregate: the stored code (1 to 7) back to its aggregate
        /// function; false for any other code.
        /// </summary>
        private static bool m_c(int forecastAggregate, out GrapeCity.CalcEngine.AggregateFunction function) {
            switch (forecastAggregate) {
            case 1:
            case 2:
            case 3:
            case 4:
                function = (GrapeCity.CalcEngine.AggregateFunction)forecastAggregate;
                return true;
            case 5:
                function = GrapeCity.CalcEngine.AggregateFunction.MEDIAN;
                return true;
            case 6:
                function = GrapeCity.CalcEngine.AggregateFunction.MIN;
                return true;
            case 7:
                function = GrapeCity.CalcEngine.AggregateFunction.SUM;
                return true;
            default:
                function = GrapeCity.CalcEngine.AggregateFunction.AVERAGE;
                return false;
            }
        }
        
        /// <summary>
        /// Writes the data, forecast formulas, optional confidence bounds, headers and statistics
        /// onto the forecast sheet, laid out as: column 0 timeline, 1 values, 2 forecast, 3–4
        /// bounds, 6–7 statistics, with row 0 holding the headers. The refill flags allow rewriting
        /// only parts of an existing sheet.
        /// </summary>
        public static ActionResult<object> FillForecast(GrapeCity.CalcEngine.Forecast.IEtsModel etsModel, int historicalCount, double forecastStart, double forecastEnd, IWorksheet forecastSheet, int seasonality, int dataCompleteMode, double confidenceInterval, bool isLineChart, NumberFormat timelineFmt, NumberFormat valueFmt, string timelineHeader, string valueHeader, bool includeStatistic, bool formatAsTable = true, bool refillModel = true, bool refillForecast = true, bool refillConfidenceInterval = true) {
            Worksheet sheet = (Worksheet)forecastSheet;
            Workbook workbook = sheet.Workbook;
            string separator = workbook.FormulaEngine.ColumnSeparator.ToString();
            double[] timelines = etsModel.Timelines;
            double[] values = etsModel.Values;
            int count = timelines.Length;
            // historicalCount may equal the number of points (no forecast inside the data) but may
            // not go past it.
            if (historicalCount < 0 || historicalCount > count) {
                return ActionResult<object>.Failed;
            }
            if (refillModel) {
                int index = 0;
                // Row 0 is kept for the headers, so data starts at row 1.
                int row = 1;
                while (index < timelines.Length) {
                    sheet.SetValue(row, 0, timelines[index]);
                    sheet.SetValue(row, 1, values[index]);
                    index++;
                    row++;
                }
            }
            #region Forecast formula
            bool isA1 = workbook.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1;
            int firstRow = 1;
            // The history range is absolute and runs from row 1 to row 1 + historicalCount.
            // Example: historicalCount 10 gives rows 1 to 11, so every autofilled formula keeps
            // pointing at the same history.
            int lastHistoricalRow = firstRow + historicalCount;
            GrapeCity.CalcEngine.RangeReference timelineRange = new GrapeCity.CalcEngine.RangeReference(firstRow, 0, GrapeCity.CalcEngine.CellRelation.Absolute, lastHistoricalRow, 0, GrapeCity.CalcEngine.CellRelation.Absolute);
            GrapeCity.CalcEngine.RangeReference valueRange = new GrapeCity.CalcEngine.RangeReference(firstRow, 1, GrapeCity.CalcEngine.CellRelation.Absolute, lastHistoricalRow, 1, GrapeCity.CalcEngine.CellRelation.Absolute);
            System.Text.StringBuilder builder = GrapeCity.StringBuilderCache.Acquire(64);
            string timelineText;
            if (isA1) {
                GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(ref timelineRange, builder);
            } else {
                GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(timelineRange, builder);
            }
            timelineText = builder.ToString();
            builder.Clear();
            string valueText;
            if (isA1) {
                GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(ref valueRange, builder);
            } else {
                GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(valueRange, builder);
            }
            valueText = builder.ToString();
            // Values come before the timeline, matching the argument order of the FORECAST.ETS
            // functions.
            string dataArgs = valueText + separator + timelineText;
            builder.Clear();
            builder.Append("FORECAST.ETS.STAT(");
            builder.Append(dataArgs + separator);
            // The statistics formula is split into a prefix and a suffix so that each statistic
            // row can insert its own statistic number between them.
            string statPrefix = builder.ToString();
            builder.Clear();
            builder.Append(seasonality);
            builder.Append(separator);
            builder.Append(dataCompleteMode);
            builder.Append(")");
            string statSuffix = builder.ToString();
            #endregion
            // A NaN or infinite confidence level means no bound columns are written.
            bool hasConfidence = !CoreRT.IsInfinityOrNaN(confidenceInterval);
            double timeline;
            int offset;
            int forecastRow;
            int lastColumn;
            // With no explicit start, forecasting continues right after the last historical point,
            // which must be readable as a number.
            if (CoreRT.IsInfinityOrNaN(forecastStart)) {
                object lastTimeline = sheet.GetValue(lastHistoricalRow, 0);
                if (lastTimeline == null || !GrapeCity.CalcEngine.CalcHelper.TryConvertToNumber(lastTimeline, (workbook.FormatOptions & FormatOptions.Date1904) == FormatOptions.Date1904, (workbook.FormatOptions & FormatOptions.ExcelCompatible) == FormatOptions.ExcelCompatible, out timeline)) {
                    return ActionResult<object>.Failed;
                }
                if (isLineChart) {
                    // For a line chart, the last historical value is copied into the forecast and
                    // bound columns of that row so that the forecast lines join the history line.
                    sheet.SetValue(lastHistoricalRow, 2, lastHistoricalRow, hasConfidence ? 4 : 2, sheet.GetValue(lastHistoricalRow, 1));
                }
                offset = 1;
            } else {
                timeline = forecastStart;
                offset = etsModel.GetTimelineIndex(timeline) - historicalCount;
            }
            forecastRow = lastHistoricalRow + 1;
            // Last column: 2 without bounds, 4 with separate lower and upper bounds (line chart),
            // 3 with a single confidence column.
            lastColumn = !hasConfidence ? 2 : isLineChart ? 4 : 3;
            int lastRow;
            if (refillForecast) {
                // Timelines are written one model step at a time until forecastEnd is reached; a
                // step that would pass the end is clamped to forecastEnd, so the last row is
                // exactly the requested end date.
                while (timeline < forecastEnd && !GrapeCity.CalcEngine.MathOptimizer.ApproxEqual(timeline, forecastEnd)) {
                    int row = lastHistoricalRow + offset;
                    timeline = etsModel.GetTimeline(historicalCount + offset);
                    if (timeline > forecastEnd) {
                        timeline = forecastEnd;
                    }
                    sheet.SetValue(row, 0, timeline);
                    offset++;
                }
                // The loop increments once past the last written row, so the offset is stepped
                // back to that row.
                offset--;
                lastRow = lastHistoricalRow + offset;
            } else {
                // Without rewriting the timeline cells, the end row is derived from the model
                // instead. When forecastEnd falls between two steps, it is rounded up to the next
                // step.
                int endIndex = etsModel.GetTimelineIndex(forecastEnd);
                double endTimeline = etsModel.GetTimeline(endIndex);
                if (!GrapeCity.CalcEngine.MathOptimizer.ApproxEqual(endTimeline, forecastEnd) && endTimeline < forecastEnd) {
                    endIndex++;
                }
                lastRow = endIndex + 1;
                offset = lastRow - lastHistoricalRow;
            }
            // An offset of zero means no forecast rows exist, so no formulas are written.
            if (offset != 0) {
                builder.Clear();
                GrapeCity.CalcEngine.CellReference timelineCell = new GrapeCity.CalcEngine.CellReference(forecastRow, 0, GrapeCity.CalcEngine.CellRelation.Relative);
                string timelineCellText;
                if (isA1) {
                    timelineCellText = GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(timelineCell);
                } else {
                    // In R1C1 style the timeline cell is written as an offset relative to the
                    // forecast cell, so the formula stays correct after it is copied down.
                    GrapeCity.CalcEngine.CellReference relativeCell = timelineCell.ToRelative(-forecastRow, -2);
                    timelineCellText = GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(relativeCell);
                }
                string formula;
                ActionResult<object> result;
                if (refillForecast) {
                    builder.Append("FORECAST.ETS(");
                    builder.Append(timelineCellText + separator);
                    builder.Append(dataArgs + separator);
                    builder.Append(seasonality);
                    builder.Append(separator);
                    builder.Append(dataCompleteMode);
                    builder.Append(")");
                    formula = builder.ToString();
                    result = sheet.SetFormula(forecastRow, 2, forecastRow, 2, formula, false, false);
                    // An evaluation error in the first forecast cell fails the whole fill, since
                    // every later row copies this formula.
                    if (!result.Success || sheet.GetValue(forecastRow, 2) is GrapeCity.CalcEngine.CalcError) {
                        return ActionResult<object>.Failed;
                    }
                }
                string confidenceArgs;
                string forecastCellText;
                GrapeCity.CalcEngine.CellReference relativeTimeline;
                // In A1 style the builder holds the full CONFINT call. In R1C1 style it holds only
                // the shared tail, because the relative timeline reference differs for each target
                // column and is prepended there.
                if (hasConfidence & refillConfidenceInterval) {
                    builder.Clear();
                    if (isA1) {
                        builder.Append("FORECAST.ETS.CONFINT(");
                        builder.Append(timelineCellText + separator);
                    }
                    builder.Append(dataArgs + separator);
                    builder.Append(confidenceInterval);
                    builder.Append(separator);
                    builder.Append(seasonality);
                    builder.Append(separator);
                    builder.Append(dataCompleteMode);
                    builder.Append(")");
                    confidenceArgs = builder.ToString();
                    if (isA1) {
                        if (isLineChart) {
                            forecastCellText = GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(forecastRow, 2);
                            // The lower bound is the forecast minus the confidence half-width, and
                            // the upper bound is the forecast plus it.
                            sheet.SetFormula(forecastRow, 3, forecastRow, 3, forecastCellText + "-" + confidenceArgs, false, false);
                            sheet.SetFormula(forecastRow, 4, forecastRow, 4, forecastCellText + "+" + confidenceArgs, false, false);
                        } else {
                            sheet.SetFormula(forecastRow, 3, forecastRow, 3, confidenceArgs, false, false);
                        }
                    } else {
                        // Relative references are taken from column 3, and for the upper bound
                        // from column 4, so they still point at column 0 and column 2.
                        relativeTimeline = timelineCell.ToRelative(-forecastRow, -3);
                        timelineCellText = GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(relativeTimeline);
                        if (isLineChart) {
                            GrapeCity.CalcEngine.CellReference forecastCell = new GrapeCity.CalcEngine.CellReference(forecastRow, 2, GrapeCity.CalcEngine.CellRelation.Relative);
                            GrapeCity.CalcEngine.CellReference relativeForecast = forecastCell.ToRelative(-forecastRow, -3);
                            sheet.SetFormula(forecastRow, 3, forecastRow, 3, string.Concat(GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(relativeForecast), "-", "FORECAST.ETS.CONFINT(" + timelineCellText + separator + confidenceArgs), false, false);
                            relativeTimeline = timelineCell.ToRelative(-forecastRow, -4);
                            timelineCellText = GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(relativeTimeline);
                            relativeForecast = forecastCell.ToRelative(-forecastRow, -4);
                            sheet.SetFormula(forecastRow, 4, forecastRow, 4, string.Concat(GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(relativeForecast), "+", "FORECAST.ETS.CONFINT(" + timelineCellText + separator + confidenceArgs), false, false);
                        } else {
                            sheet.SetFormula(forecastRow, 3, forecastRow, 3, "FORECAST.ETS.CONFINT(" + timelineCellText + separator + confidenceArgs, false, false);
                        }
                    }
                }
                System.Collections.Generic.List<GrapeCity.Spreadsheet.Drawing.DrawingObject> drawingObjects;
                // Only the first forecast row gets formulas; FillCopy copies them down to lastRow
                // and adjusts the relative references.
                new GrapeCity.Spreadsheet.API.Range(sheet, forecastRow, 2, forecastRow, lastColumn, true).AutoFillInternal(forecastRow, 2, lastRow, lastColumn, AutoFillType.FillCopy, out drawingObjects);
            }
            #region header and table
            GrapeCity.Spreadsheet.Localization.Localizer localizer = GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings;
            string valueHeaderText;
            string headerSuffix;
            // A given value header is also appended in parentheses to the forecast and bound
            // headers; a localized default gets no suffix.
            if (!string.IsNullOrEmpty(valueHeader)) {
                valueHeaderText = valueHeader;
                headerSuffix = "(" + valueHeaderText + ")";
            } else {
                valueHeaderText = localizer.GetLocalizedText("ForecastSheet.ValueHeader", (string)null);
                headerSuffix = string.Empty;
            }
            string timelineHeaderText = !string.IsNullOrEmpty(timelineHeader) ? timelineHeader : localizer.GetLocalizedText("ForecastSheet.TimelineHeader", (string)null);
            GrapeCity.CalcEngine.DynamicArray<string> headers = new GrapeCity.CalcEngine.DynamicArray<string>(5);
            headers.Add(timelineHeaderText);
            headers.Add(valueHeaderText);
            headers.Add(localizer.GetLocalizedText("ForecastSheet.ForecastHeader", (string)null) + headerSuffix);
            if (hasConfidence) {
                if (isLineChart) {
                    headers.Add(localizer.GetLocalizedText("ForecastSheet.LowerConfidenceHeader", (string)null) + headerSuffix);
                    headers.Add(localizer.GetLocalizedText("ForecastSheet.UpperConfidenceHeader", (string)null) + headerSuffix);
                } else {
                    headers.Add(localizer.GetLocalizedText("ForecastSheet.ConfidenceHeader", (string)null) + headerSuffix);
                }
            }
            int headerCount = headers._size;
            string[] headerItems = headers._innerArray;
            for (int column = 0; column < headerCount; column++) {
                sheet.SetValue(0, column, headerItems[column]);
            }
            if (includeStatistic) {
                sheet.SetValue(0, 6, localizer.GetLocalizedText("ForecastSheet.StatisticHeader", (string)null));
                sheet.SetValue(0, 7, localizer.GetLocalizedText("ForecastSheet.StatisticValueHeader", (string)null));
                // Index 0 is left empty so that statRow both picks the label and serves as the
                // statistic number (1 to 7) passed to FORECAST.ETS.STAT.
                string[] statNames = new string[]{null, "Alpha", "Beta", "Gamma", "MASE", "SMAPE", "MAE", "RMSE"};
                int statCount = 7;
                for (int statRow = 1; statRow <= statCount; statRow++) {
                    sheet.SetValue(statRow, 6, statNames[statRow]);
                    string statArg = statRow.ToString() + separator;
                    sheet.SetFormula(statRow, 7, statRow, 7, statPrefix + statArg + statSuffix, false, true);
                }
                if (formatAsTable) {
                    sheet.Tables.Add(0, 6, statCount, 7, true, null, null);
                    new GrapeCity.Spreadsheet.API.ColumnsRange(sheet, -1, 6, -1, 7).AutoFit(true, true);
                }
            }
            GrapeCity.StringBuilderCache.Release(builder);
            // The timeline and value columns take the number format of the first source cells; the
            // value format also covers the forecast and bound columns.
            new GrapeCity.Spreadsheet.API.Range(sheet, 1, 0, lastRow, 0, true).ApplyNumberFormat(timelineFmt);
            new GrapeCity.Spreadsheet.API.Range(sheet, 1, 1, lastRow, lastColumn, true).ApplyNumberFormat(valueFmt);
            if (formatAsTable) {
                sheet.Tables.Add(0, 0, lastRow, lastColumn, true, null, null);
                new GrapeCity.Spreadsheet.API.ColumnsRange(sheet, -1, 0, -1, lastColumn).AutoFit(true, true);
            }
            #endregion
            // The single confidence column is left out of the returned range; line charts keep
            // both bound columns.
            if (hasConfidence && !isLineChart) {
                lastColumn--;
            }
            #region return value
            IFormatter formatter = sheet.GetCellFormatter(1, 0);
            // A timeline format is suggested only when the first timeline cell still has the
            // General format.
            string timelineFormat = !formatter.IsGeneral() ? null : GetTimelineFormat(timelines);
            // With no forecast rows, the returned range covers only the timeline and value
            // columns.
            return new ActionResult<object>((object)new WorksheetReference(sheet, 0, 0, lastRow, offset == 0 ? 1 : lastColumn)){_details = timelineFormat};
            #endregion
        }
    }
}

namespace GrapeCity.Spreadsheet.Commands {
    /// <summary>
    /// What a CreateHyperlinkCommand does: add a hyperlink or delete one.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum HyperLinkAction {
        Add,
        Delete
    }
    
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class CreateHyperlinkCommand : Command {
        /// <summary>
        /// The parts of a cell range that are backed up and restored around a hyperlink change:
        /// contents, tags, and row and column size, page breaks, style and visibility.
        /// </summary>
        private const ManipulationOptions Blankmode = ManipulationOptions.CellContent | ManipulationOptions.CellTag | ManipulationOptions.RowSizing | ManipulationOptions.RowPageBreak | ManipulationOptions.RowStyle | ManipulationOptions.RowVisibility | ManipulationOptions.ColumnSizing | ManipulationOptions.ColumnPageBreak | ManipulationOptions.ColumnStyle | ManipulationOptions.ColumnVisibility;
        private string _shapeName;
        private string _chartShapeName;
        private int _row;
        private int _column;
        private int _row2;
        private int _column2;
        private string _address;
        private string _subAddress;
        private string _screenTip;
        private string _display;
        private HyperLinkAction _action;
        private Hyperlink _savedHyperlink;
        private Worksheet _backupSheet;
        private Reference _backupRange;
        /// <summary>
        /// Without an address, Add derives the link from the text of the cell at (row, column).
        /// </summary>
        public CreateHyperlinkCommand(Worksheet worksheet, int row, int column, int row2, int column2, HyperLinkAction action) : base((IWorksheet)worksheet) {
            this._row = row;
            this._column = column;
            this._row2 = row2;
            this._column2 = column2;
            this._action = action;
        }
        
        /// <summary>
        /// The shape-only constructor always removes the shape's hyperlink.
        /// </summary>
        public CreateHyperlinkCommand(Worksheet worksheet, GrapeCity.Spreadsheet.Drawing.Shape shape) : base((IWorksheet)worksheet) {
            this._shapeName = shape.Name;
            // A chart shape name is kept as well, so that the same shape can be found again on
            // execute and undo.
            GrapeCity.Spreadsheet.Drawing.Shape chartShape = shape.FindChartShape(false);
            if (chartShape != null) {
                this._chartShapeName = chartShape.Name;
            }
            this._action = HyperLinkAction.Delete;
        }
        
        public CreateHyperlinkCommand(Worksheet worksheet, GrapeCity.Spreadsheet.Drawing.Shape shape, string address, string subAddress, string screenTip) : base((IWorksheet)worksheet) {
            this._shapeName = shape.Name;
            GrapeCity.Spreadsheet.Drawing.Shape chartShape = shape.FindChartShape(false);
            if (chartShape != null) {
                this._chartShapeName = chartShape.Name;
            }
            this._address = address;
            this._subAddress = subAddress;
            this._screenTip = screenTip;
            this._action = HyperLinkAction.Add;
        }
        
        public CreateHyperlinkCommand(Worksheet worksheet, int row, int column, int row2, int column2, string address, string subAddress = null, string screenTip = null, string display = null) : this(worksheet, row, column, row2, column2, HyperLinkAction.Add) {
            this._address = address;
            this._subAddress = subAddress;
            this._screenTip = screenTip;
            this._display = display;
        }
        
        public override Command Clone() {
            return this;
        }
        
        public override string ToString() {
            return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Insert.Hyperlink", (string)null);
        }
        
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo) {
            Worksheet worksheet = targetWorksheet;
            GrapeCity.Spreadsheet.UI.UIManager uiManager;
            switch (this._action) {
            case HyperLinkAction.Add:
                if (this._shapeName != null) {
                    GrapeCity.Spreadsheet.Drawing.Shape shape = worksheet.Drawing.FindShape(this._shapeName, this._chartShapeName);
                    if (worksheet.AddHyperlink(shape, this._address, this._subAddress, this._screenTip) == null) {
                        commandResult.Success = false;
                    }
                    return;
                }
                // An explicit address or subaddress is used as given; otherwise the link is taken
                // from the cell text.
                if (!string.IsNullOrEmpty(this._address) || !string.IsNullOrEmpty(this._subAddress)) {
                    if (worksheet.AddHyperlink(this._row, this._column, this._row2, this._column2, this._address, this._subAddress, this._screenTip, this._display, true, true, true) == null) {
                        commandResult.Success = false;
                    }
                } else {
                    CreateFromCellText(ref commandResult);
                }
                break;
            case HyperLinkAction.Delete:
                commandResult.Success = true;
                if (this._shapeName != null) {
                    GrapeCity.Spreadsheet.Drawing.Shape linkedShape = targetWorksheet.Drawing.FindShape(this._shapeName, this._chartShapeName);
                    worksheet.Drawing.RemoveHyperlink(linkedShape);
                    return;
                }
                worksheet.RemoveMostRecentHyperlink(this._row, this._column, this._row2, this._column2, true, true);
                break;
            default:
                commandResult.Success = false;
                return;
            }
            // When the workbook does not adjust row height automatically, rows are refit because
            // the link can change how the text is laid out.
            if (commandResult.Success && !worksheet._workbook.CompatibleFeatures.AutoRowHeight) {
                worksheet.AutoFitRow(this._row, this._column, this._row2, this._column2, false, false);
            }
            uiManager = worksheet._workbookSet._uiManager;
            // Cell links report an underline font state so that the UI can update; shape links do
            // not.
            if (this._shapeName == null && uiManager != null && uiManager.ShouldFireStateChanged()) {
                GrapeCity.Spreadsheet.UI.CellStateEventArgs args = new GrapeCity.Spreadsheet.UI.CellStateEventArgs();
                args.Font |= FontAttributes.Underline;
                uiManager.OnStateChanged(args);
            }
        }
        
        /// <summary>
        /// Tells whether text would turn into a link, using the same checks in the same order as
        /// CreateFromCellText.
        /// </summary>
        public static bool CanCreateHyperlink(string text) {
            if (text.StartsWith("spread://", System.StringComparison.OrdinalIgnoreCase)) {
                return true;
            }
            bool isMailto = text.StartsWith(System.Uri.UriSchemeMailto + ":", System.StringComparison.OrdinalIgnoreCase);
            // An '@' at index 0 cannot start a mail address, so the text must have at least one
            // character before it.
            if (isMailto || text.IndexOf('@') > 0 && IsEmailAddress(text)) {
                return true;
            }
            System.Uri uri;
            // The first character must be an ASCII letter: (c | 32) - 97, taken as unsigned, is at
            // most 25 only for a–z and A–Z. Text that contains a line break is rejected.
            if (text.Length > 0 && (uint)((text[0] | 32) - 97) <= 25u && text.IndexOf('\n') < 0 && HasKnownScheme(text) && System.Uri.TryCreate(text, System.UriKind.Absolute, out uri)) {
                return true;
            }
            if (text.Length >= 5 && text.StartsWith("www.", System.StringComparison.OrdinalIgnoreCase)) {
                return true;
            }
            return false;
        }
        
        private static bool HasKnownScheme(string text) {
            return text.StartsWith("spread://", System.StringComparison.OrdinalIgnoreCase) || text.StartsWith(System.Uri.UriSchemeHttp + "://", System.StringComparison.OrdinalIgnoreCase) || text.StartsWith(System.Uri.UriSchemeHttps + "://", System.StringComparison.OrdinalIgnoreCase) || text.StartsWith(System.Uri.UriSchemeMailto + "://", System.StringComparison.OrdinalIgnoreCase) || text.StartsWith(System.Uri.UriSchemeFile + "://", System.StringComparison.OrdinalIgnoreCase) || text.StartsWith(System.Uri.UriSchemeFtp + "://", System.StringComparison.OrdinalIgnoreCase) || text.StartsWith(System.Uri.UriSchemeGopher + "://", System.StringComparison.OrdinalIgnoreCase) || text.StartsWith(System.Uri.UriSchemeNetPipe + "://", System.StringComparison.OrdinalIgnoreCase) || text.StartsWith(System.Uri.UriSchemeNetTcp + "://", System.StringComparison.OrdinalIgnoreCase) || text.StartsWith(System.Uri.UriSchemeNews + "://", System.StringComparison.OrdinalIgnoreCase) || text.StartsWith(System.Uri.UriSchemeNntp + "://", System.StringComparison.OrdinalIgnoreCase);
        }
        
        private static bool IsEmailAddress(string text) {
            try {
                System.Net.Mail.MailAddress address = new System.Net.Mail.MailAddress(text);
                // The parsed address must equal the input, so text with a display name or extra
                // characters is rejected.
                return address.Address == text;
            } catch {
                return false;
            }
        }
        
        private void CreateFromCellText(ref CommandResult result) {
            string text = targetWorksheet.GetValue(this._row, this._column) as string;
            if (!string.IsNullOrEmpty(text)) {
                text = text.TrimEnd();
                if (!string.IsNullOrEmpty(text)) {
                    if (text.StartsWith("spread://", System.StringComparison.OrdinalIgnoreCase)) {
                        // Internal links go into the subaddress with no external address.
                        targetWorksheet.AddHyperlink(this._row, this._column, this._row2, this._column2, (string)null, text, (string)null, (string)null, true, true, true);
                        return;
                    }
                    bool isMailto = text.StartsWith(System.Uri.UriSchemeMailto + ":", System.StringComparison.OrdinalIgnoreCase);
                    if (isMailto || text.IndexOf('@') > 0 && IsEmailAddress(text)) {
                        if (!isMailto) {
                            // A bare mail address gets the mailto: prefix so that it opens as a
                            // mail link.
                            text = System.Uri.UriSchemeMailto + ":" + text;
                        }
                        targetWorksheet.AddHyperlink(this._row, this._column, this._row2, this._column2, text, (string)null, (string)null, (string)null, true, true, false);
                        return;
                    }
                    System.Uri uri;
                    if ((uint)((text[0] | 32) - 97) <= 25u && text.IndexOf('\n') < 0 && HasKnownScheme(text) && System.Uri.TryCreate(text, System.UriKind.Absolute, out uri)) {
                        targetWorksheet.AddHyperlink(this._row, this._column, this._row2, this._column2, text, (string)null, (string)null, (string)null, true, true, false);
                        return;
                    }
                    if (text.Length >= 5 && text.StartsWith("www.", System.StringComparison.OrdinalIgnoreCase)) {
                        targetWorksheet.AddHyperlink(this._row, this._column, this._row2, this._column2, "http://" + text, (string)null, (string)null, text, true, true, false);
                        return;
                    }
                }
            }
            // Empty text, whitespace-only text or unrecognized text leaves the cell unchanged and
            // fails the command.
            result.Success = false;
        }
        
        /// <summary>
        /// Shapes keep a copy of their current hyperlink, or nothing if there is none. Cells are
        /// copied into a scratch sheet of the same size in a separate workbook set, so that undo
        /// can copy them back.
        /// </summary>
        protected internal override void SaveUndoStateCore() {
            if (this._shapeName != null) {
                GrapeCity.Spreadsheet.Drawing.Shape shape = targetWorksheet.Drawing.FindShape(this._shapeName, this._chartShapeName);
                Hyperlink hyperlink = shape.GetHyperlink();
                if (hyperlink != null) {
                    hyperlink.CopyTo(this._savedHyperlink = new Hyperlink(hyperlink.Type));
                    return;
                }
            } else {
                Worksheet worksheet = targetWorksheet;
                WorkbookSet workbookSet = worksheet._workbookSet._factory.GetWorkbookSet(worksheet._workbookSet.Culture);
                this._backupSheet = workbookSet._workbooks.Add(worksheet._workbook.Name)._worksheets.Add(worksheet.Name, -1, WorksheetType.Worksheet);
                this._backupSheet.ColumnCount = worksheet.ColumnCount;
                this._backupSheet.RowCount = worksheet.RowCount;
                int row = this._row;
                int rowCount = this._row2 - row + 1;
                int column = this._column;
                int columnCount = this._column2 - column + 1;
                // The backup range may be widened from the requested range, and the widened range
                // is the one restored.
                worksheet.FindBackupRange(ref row, ref column, ref rowCount, ref columnCount, false, false, false);
                int row2 = row + rowCount - 1;
                int column2 = column + columnCount - 1;
                this._backupRange = new Reference(row, column, row2, column2);
                worksheet.Copy(row, column, row, column, rowCount, columnCount, ManipulationOptions.CellContent | ManipulationOptions.CellTag | ManipulationOptions.RowSizing | ManipulationOptions.RowPageBreak | ManipulationOptions.RowStyle | ManipulationOptions.RowVisibility | ManipulationOptions.ColumnSizing | ManipulationOptions.ColumnPageBreak | ManipulationOptions.ColumnStyle | ManipulationOptions.ColumnVisibility, this._backupSheet);
            }
        }
        
        public override CommandResult Undo(bool fireEvent) {
            if (this._shapeName != null) {
                GrapeCity.Spreadsheet.Drawing.Shape shape = targetWorksheet.Drawing.FindShape(this._shapeName, this._chartShapeName);
                // A saved link is put back, either by adding it or by overwriting the current
                // link. Without a saved link, any link added by the command is removed.
                if (this._savedHyperlink != null) {
                    Hyperlink hyperlink = shape.GetHyperlink();
                    if (hyperlink == null) {
                        targetWorksheet.AddHyperlink(shape, this._savedHyperlink.Address, this._savedHyperlink.SubAddress, this._savedHyperlink.ScreenTip);
                    } else {
                        this._savedHyperlink.CopyTo(hyperlink);
                    }
                } else {
                    targetWorksheet.Drawing.RemoveHyperlink(shape);
                }
            } else if (!this._backupRange.IsEmpty()) {
                int row = this._backupRange.Row;
                int column = this._backupRange.Column;
                ActionResult<object> result = this._backupSheet.Copy(row, column, row, column, this._backupRange.RowCount, this._backupRange.ColumnCount, ManipulationOptions.CellContent | ManipulationOptions.CellTag | ManipulationOptions.RowSizing | ManipulationOptions.RowPageBreak | ManipulationOptions.RowStyle | ManipulationOptions.RowVisibility | ManipulationOptions.ColumnSizing | ManipulationOptions.ColumnPageBreak | ManipulationOptions.ColumnStyle | ManipulationOptions.ColumnVisibility, targetWorksheet);
                if (result.Success && !targetWorksheet._workbook.CompatibleFeatures.AutoRowHeight) {
                    targetWorksheet.AutoFitRow(row, column, this._backupRange.Row2, this._backupRange.Column2, false, false);
                }
                return new CommandResult(result.Success);
            }
            return CommandResult.Succeed;
        }
    }
}
