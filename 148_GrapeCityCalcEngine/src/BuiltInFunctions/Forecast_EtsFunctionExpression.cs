/*
 * Produces an exponential-smoothing time-series forecast: it reads the target date, value range
 * and timeline range, parses optional seasonality, data-completion and aggregation arguments, then
 * uses either a linear forecast or a fitted EtsModel. Seasonality 0 takes the linear route, 1
 * requests automatic detection through GetSeasonality, and larger values fix the season length.
 * The static CalculateSteps infers a timeline's time unit and step size by snapping points to a
 * grid and widening the unit until they align. FitEtsModel chains collection, step detection and
 * fitting. Derived function ids reuse this flow through the virtual OnValidateArguments and
 * Evaluate methods.
 */
using GrapeCity.CalcEngine.Forecast;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class Forecast_EtsFunctionExpression : MultiArgumentsFunctionExpression2
    {
        /// <summary>
        /// Upper bound for an explicit seasonality argument, here and in the statistics function; a
        /// larger value gives the Number error.
        /// </summary>
        public const int MAX_SEASONALITY = 8760;

        /// <summary>
        /// Data-completion code that makes timeline collection interpolate gaps; GetDataCompletion
        /// also returns it when the argument is absent or missing.
        /// </summary>
        public const int INTERPOLATION_DATA_COMPLETION = 1;

        public Forecast_EtsFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// The values and timeline arguments (indexes 1 and 2) are always evaluated as arrays,
        /// while the target date and the optional arguments are not.
        /// </summary>
        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
        {
            if (expressionIndex == 1 || expressionIndex == 2)
                return true;

            return false;
        }

        /// <summary>
        /// Mirrors IsAlwaysEvaluatedAsArrayFormula, so only the values and timeline arguments are
        /// refused a single-cell evaluation.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            if (expressionIndex == 1 || expressionIndex == 2)
                return false;

            return true;
        }

        /// <summary>
        /// Hook for derived function expressions. It runs after seasonality has been parsed and
        /// before data completion and aggregation are read.
        /// </summary>
        private protected virtual void OnValidateArguments(EvaluationContext context, int startIndex)
        {
        }

        /// <summary>
        /// Rejects a missing values or timeline argument with the Value error and passes an error
        /// value's own error through. The values argument is checked first, so its error wins when
        /// both carry one.
        /// </summary>
        internal static bool ValidateParameters(EvaluationContext context, Value values, Value timeline)
        {
            switch (values._valueType)
            {
                case ValueType.Missing:
                    context.Error = CalcError.Value;
                    return false;

                case ValueType.Error:
                    context.Error = values._error;
                    return false;
            }

            switch (timeline._valueType)
            {
                case ValueType.Missing:
                    context.Error = CalcError.Value;
                    return false;

                case ValueType.Error:
                    context.Error = timeline._error;
                    return false;
            }

            return true;
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            // Arguments arrive as target date, values, timeline, then seasonality, data completion
            // and aggregation for FORECAST_ETS. Other function ids using this class have one extra
            // argument before seasonality, which is why arg_index starts at 4 for them.
            var target_date_value = context.GetValue(startIndex);
            double target_date = target_date_value.GetNumber(context, makeCopy: true);
            var values = context.GetValue(startIndex + 1);
            var timeline = context.GetValue(startIndex + 2);

            if (!ValidateParameters(context, values, timeline))
                return;

            int arg_count = ExpressionCount;
            // Seasonality defaults to 1, the value that makes FitEtsModel detect the season length
            // automatically.
            int seasonality = 1;
            bool isFORECAST = (_function._functionId == BuiltinFunction.FORECAST_ETS);
            int arg_index = isFORECAST ? 3 : 4;
            if (arg_count > arg_index)
            {
                // target_date_value is reused to hold the seasonality argument; the target date
                // itself was already read into target_date.
                target_date_value = context.GetValue(startIndex + arg_index);
                if (target_date_value._valueType != ValueType.Missing)
                {
                    double dvalue = target_date_value.GetNumber(context, makeCopy: true);
                    // Only 0 to MAX_SEASONALITY passes. For example −1 or 9000 jump straight to
                    // the Number error without reading the remaining arguments.
                    if (dvalue < 0d || dvalue > Forecast_EtsFunctionExpression.MAX_SEASONALITY)
                        goto InvalidParameters;

                    seasonality = context.CastToInt(dvalue);
                }
            }

            OnValidateArguments(context, startIndex);

            // Data completion and aggregation follow seasonality. When absent or missing, the
            // helpers return interpolation and AVERAGE; an invalid code sets the Number error on
            // the context.
            arg_index++;
            int data_completion = Forecast_Ets_SeasonalityFunctionExpression.GetDataCompletion(context, arg_count > arg_index ? context.GetValue(startIndex + arg_index) : null);

            arg_index++;
            var aggregation = Forecast_Ets_SeasonalityFunctionExpression.GetAggregation(context, arg_count > arg_index ? context.GetValue(startIndex + arg_index) : null);

            // Seasonality 0 requests a linear model, so no seasonal fit is attempted on this
            // branch.
            if (seasonality == 0)
            {
                // Parameters were already checked above, so collection runs with
                // validateParameters false. An error left by the optional-argument helpers skips
                // this block and ends in the Number error.
                if (context._calcError == CalcError.None
                    && ForecastUtils.CollectTimelineValues(context, timeline, values, data_completion == INTERPOLATION_DATA_COMPLETION, aggregation, out DynamicArray<double> timelineArray, out DynamicArray<double> valueArray, validateParameters: false))
                {
                    // For FORECAST_ETS the linear forecast comes straight from the collected
                    // arrays. Other ids get an EtsModel carrying the detected time unit, step size
                    // and start, which their Evaluate override receives.
                    if (isFORECAST)
                    {
                        result.SetValue(context, ForecastUtils.ForecastLinear(target_date, valueArray._innerArray, timelineArray._innerArray, timelineArray._size));
                        return;
                    }

                    double[] uniqueTimelines;
                    int uniqueCount;
                    int datetimeUnitStepSize;
                    // The smallest unique timeline, uniqueTimelines[0], becomes the model's Start
                    // alongside the detected unit and step size.
                    var timeUnit = CalculateSteps(context, timelineArray._innerArray, timelineArray._size, null, out uniqueTimelines, out uniqueCount, out datetimeUnitStepSize);

                    var etsModel = new EtsModel(timelineArray._innerArray, valueArray._innerArray, timelineArray._size);
                    etsModel.TimeUnit = timeUnit;
                    etsModel.TimeUnitStepSize = datetimeUnitStepSize;
                    etsModel.Start = uniqueTimelines[0];

                    Evaluate(context, startIndex, etsModel, target_date, result);
                    return;
                }
            }
            else
            {
                // When the timeline has a range cache, prepared forecast data comes from it. If
                // the cache exists but returns no data, evaluation ends with the Number error
                // rather than fitting a model here.
                var rangeCache = context.GetRangeCache(timeline);
                if (rangeCache != null)
                {
                    var data = rangeCache.GetForecastEtsData(context, timeline, values, seasonality, data_completion, aggregation);
                    if (data != null)
                    {
                        Evaluate(context, startIndex, data, target_date, result);
                        return;
                    }
                }
                else
                {
                    // Without a cache the model is fitted directly. Only FORECAST_ETS_CONFINT asks
                    // Fit to keep the forecast history.
                    var etsModel = FitEtsModel(context, timeline, values, seasonality, data_completion, aggregation, requireSteps: false, out _, validateParameters: false, requireForecastHistory: _function._functionId == BuiltinFunction.FORECAST_ETS_CONFINT);
                    if (etsModel != null)
                    {
                        Evaluate(context, startIndex, etsModel, target_date, result);
                        return;
                    }
                }
            }

        // Every route that stores no result ends here with the Number error, including an
        // out-of-range seasonality, failed collection and a failed fit.
        InvalidParameters:
            context.Error = CalcError.Number;
        }

        /// <summary>
        /// Evaluates cached data. A seasonality of 0 in the data uses the linear forecast over its
        /// stored arrays; any other value uses the static EtsModel.Forecast with that seasonality
        /// and the context's date-system flags.
        /// </summary>
        private protected virtual void Evaluate(EvaluationContext context, int startIndex, EtsModel.Data data, double target_date, Value result)
        {
            double resultDouble;
            int seasonality = data.Seasonality;
            if (seasonality == 0)
            {
                resultDouble = ForecastUtils.ForecastLinear(target_date, data.Values, data.Timelines, data.ValueLength);
            }
            else
            {
                resultDouble = EtsModel.Forecast(target_date, context._date1904, context.ExcelDateTimeCompatible, data.Seasonality, data);
            }

            result.SetValue(context, resultDouble);
        }

        /// <summary>
        /// Evaluates a fitted model at the target date using the context's 1904-date and
        /// compatibility flags; derived classes can override it to report something else from the
        /// same model.
        /// </summary>
        private protected virtual void Evaluate(EvaluationContext context, int startIndex, EtsModel etsModel, double target_date, Value result)
        {
            result.SetValue(context, etsModel.Forecast(target_date, context._date1904, context.ExcelDateTimeCompatible));
        }

        /// <summary>
        /// Returns the mean gap between consecutive sorted unique timelines after RemoveOutliners
        /// has filtered the sorted gaps; callers only pass count &gt; 1, so at least one gap
        /// exists. For 1, 2, 3, 5 the gaps are 1, 1 and 2, and whatever RemoveOutliners keeps is
        /// averaged (4/3 if all three stay).
        /// </summary>
        private static double CalculateSteps(double[] uniqueTimelines, int count)
        {
            int deltaCount = count - 1;
            double[] deltas = new double[deltaCount];

            double current = uniqueTimelines[0];
            for (int i = 0; i < deltaCount; ++i)
            {
                double next = uniqueTimelines[i + 1];
                deltas[i] = next - current;
                current = next;
            }

            System.Array.Sort(deltas, 0, deltaCount);
            deltas = CalcHelper.RemoveOutliners(deltas, deltaCount, out deltaCount);
            return CalcHelper.Sum(deltas) / deltaCount;
        }

        /// <summary>
        /// Detects the time unit and step size of the timelines.
        /// </summary>
        /// <returns>Unspecified is returned if the time unit could not be determined.</returns>
        internal static DateTimeGroupingInternal CalculateSteps(EvaluationContext context, double[] inputTimelines, int inputCount, EtsModel etsModel, out double[] uniqueTimelines, out int uniqueCount, out int datetimeUnitStepSize)
        {
            uniqueCount = inputCount;
            // The input is cloned before sorting, so the caller's array keeps its order.
            uniqueTimelines = ArrayHelper.Clone(inputTimelines, uniqueCount);
            System.Array.Sort(uniqueTimelines, 0, uniqueCount);

            // leave only unique timelines
            int start = 0;
            int end = uniqueCount - 1;

            // Sorting doubles puts NaN and negative infinity first, so this skips the unusable
            // leading entries; uniqueTimelinesStart remembers where the finite values begin.
            while (start <= end && CoreRT.IsInfinityOrNaN(uniqueTimelines[start]))
                ++start;

            int uniqueTimelinesStart = start;
            uniqueCount -= start;

            bool hasDuplicates = false;
            // At the first pair of equal neighbours, a new array is built holding the prefix up to
            // and including the first copy, then the rest is appended one value per run of equals.
            // When there are no duplicates, the sorted clone is used as it is.
            for (; start < end; start++)
            {
                if (uniqueTimelines[start] == uniqueTimelines[start + 1])
                {
                    var dynArray = new DynamicArray<double>(uniqueCount - 1);
                    dynArray.Add(uniqueTimelines, uniqueTimelinesStart, start - uniqueTimelinesStart + 1);

                    while (true)
                    {
                        // Skips the remaining members of the current run of equal values.
                        while (start < end && uniqueTimelines[start] == uniqueTimelines[start + 1])
                            ++start;

                        if (++start >= uniqueCount)
                            break;

                        double curr = uniqueTimelines[start];
                        // A non-finite value ends the copy, which drops positive infinity from the
                        // sorted tail.
                        if (CoreRT.IsInfinityOrNaN(curr))
                            break;

                        dynArray.AddUniqueSorted(ref curr, System.Collections.Generic.Comparer<double>.Default);

                        if (start >= end)
                            break;
                    }

                    // The rebuilt array starts at index 0, so no offset is kept for it.
                    uniqueTimelinesStart = 0;
                    uniqueTimelines = dynArray._innerArray;
                    uniqueCount = dynArray._size;
                    hasDuplicates = true;
                    break;
                }
            }

            // Without duplicates, trailing positive infinities are trimmed here instead.
            while (!hasDuplicates && uniqueCount > 0 && CoreRT.IsInfinityOrNaN(uniqueTimelines[uniqueCount - 1]))
                --uniqueCount;

            // estimate step size
            double stepSize;
            // Fewer than two unique timelines leave no gap to measure, so the result is
            // Unspecified with step size 0.
            if (uniqueCount > 1)
            {
                if (uniqueTimelinesStart > 0)
                {
                    // Leading non-finite entries are dropped by copying into a zero-based array
                    // before averaging the gaps.
                    uniqueTimelines = ArrayHelper.Clone(uniqueTimelines, uniqueTimelinesStart, uniqueCount);
                }

                stepSize = CalculateSteps(uniqueTimelines, uniqueCount);
            }
            else
            {
                datetimeUnitStepSize = 0;
                return DateTimeGroupingInternal.Unspecified;
            }

            double startDate = uniqueTimelines[0];
            start = 1;

            DateTimeGroupingInternal timeUnit;
            // A model passed in supplies its own unit and step size. Otherwise
            // CalcHelper.ToTimeUnit derives them from the average gap.
            if (etsModel != null)
            {
                timeUnit = etsModel.TimeUnit;
                datetimeUnitStepSize = etsModel.TimeUnitStepSize;
            }
            else
            {
                timeUnit = CalcHelper.ToTimeUnit(stepSize, out datetimeUnitStepSize);
            }

            // Try to detect a time unit aligned with all timelines, widening the time unit each time the alignment fails.
            double datetimeUnitHint = 0;
            // The hint variables remember the aligned unit below Year with the smallest worst-case
            // error, so widening can continue while the best fit so far is kept.
            DateTimeGroupingInternal dtgHint = DateTimeGroupingInternal.Unspecified;
            int datetimeUnitStepSizeHint = 0;
            double datetimeUnitBestMatchDiscrepancyHint = double.MaxValue;
            bool hintReturn = false;

            // stepSizeBase keeps the measured average gap, while stepSize is replaced on each pass
            // by the nominal length of the candidate unit.
            var stepSizeBase = stepSize;
            while (true)
            {
                stepSize = CalcHelper.CalculateSteps(timeUnit, datetimeUnitStepSize);

                // A start date that is not a valid date on the first pass makes the result
                // Unspecified. A negative start is shifted to 0, and the same offset is added to
                // every timeline below.
                if (startDate >= 0)
                {
                    if (!hintReturn && !CalcHelper.IsExcelDateValid(startDate, context._date1904, context.ExcelDateTimeCompatible))
                    {
                        datetimeUnitStepSize = 0;
                        return DateTimeGroupingInternal.Unspecified;
                    }
                }
                else
                {
                    datetimeUnitHint = -startDate;
                    startDate = 0; // save the difference to be fixed
                }

                bool date1904 = context._date1904;
                bool excelDateTime = context.ExcelDateTimeCompatible;

                var epochStartDate = (timeUnit == DateTimeGroupingInternal.Unspecified) ? System.DateTime.MinValue : CalcHelper.ToDate(startDate, date1904, excelDateTime);

                double maxDateError = double.MinValue;
                bool retry = false;
                bool stop = false;
                // The first pass begins at index 1 because the start date sits on the grid by
                // construction; retries and later passes restart at 0.
                for (; start < uniqueCount; ++start)
                {
                    double calcDate = uniqueTimelines[start] + datetimeUnitHint;
                    double dateError;
                    // Timelines past the fixed limit 2958466 count as infinitely misaligned.
                    if (calcDate > 2958466d)
                    {
                        dateError = double.MaxValue;
                    }
                    else
                    {
                        double calcDateToday;
                        if (timeUnit != DateTimeGroupingInternal.Unspecified)
                        {
                            // For a calendar unit, the point is snapped to the nearest grid date,
                            // counted in whole unit steps from the start date.
                            int inum = ForecastUtils.GetTimelineIndex(calcDate, timeUnit, datetimeUnitStepSize, startDate, date1904, excelDateTime);
                            calcDateToday = ForecastUtils.GetTimeline(startDate, inum, timeUnit, datetimeUnitStepSize, date1904, excelDateTime);
                        }
                        else
                        {
                            // Without a unit the grid is uniform. With start 0 and step 1, a point
                            // at 2.05 rounds to 2 for an error of 0.05, while 2.5 rounds away from
                            // zero to 3 for an error of 0.5.
                            int inum = (int)System.Math.Round((calcDate - startDate) / stepSize, System.MidpointRounding.AwayFromZero);
                            calcDateToday = startDate + inum * stepSize;
                        }

                        // The error is relative to the measured average gap, so the 0.1 threshold
                        // below means a tenth of a typical step.
                        dateError = System.Math.Abs(calcDate - calcDateToday) / stepSizeBase;
                    }

                    // A misaligned point below Year widens the unit by shifting its flag value one
                    // bit left and retries every point. If an aligned unit was already recorded,
                    // the search stops instead; with nothing recorded, the result is Unspecified.
                    if (dateError > 0.1)
                    {
                        if (timeUnit != DateTimeGroupingInternal.Unspecified && timeUnit < DateTimeGroupingInternal.Year)
                        {
                            timeUnit = (DateTimeGroupingInternal)((int)timeUnit << 1);
                            datetimeUnitStepSize = CalcHelper.CalclateTimeUnitStepSize(stepSizeBase, timeUnit);
                            retry = true;
                            break;
                        }
                        else if (hintReturn)
                        {
                            stop = true;
                            break;
                        }
                        else
                        {
                            datetimeUnitStepSize = 0;
                            return DateTimeGroupingInternal.Unspecified;
                        }
                    }

                    if (maxDateError < dateError)
                        maxDateError = dateError;
                }

                if (retry)
                {
                    start = 0;
                    continue;
                }

                if (stop)
                    break;

                // An aligned pass at Year or above, or with no unit at all, ends the search.
                if (timeUnit == DateTimeGroupingInternal.Unspecified || timeUnit >= DateTimeGroupingInternal.Year)
                    break;

                // An aligned pass below Year becomes the hint only if its worst error is strictly
                // smaller than the best so far, so ties keep the narrower unit. A wider unit is
                // still tried afterwards.
                hintReturn = true;
                if (datetimeUnitBestMatchDiscrepancyHint > maxDateError)
                {
                    dtgHint = timeUnit;
                    datetimeUnitStepSizeHint = datetimeUnitStepSize;
                    datetimeUnitBestMatchDiscrepancyHint = maxDateError;
                }

                timeUnit = (DateTimeGroupingInternal)((int)timeUnit << 1);
                datetimeUnitStepSize = CalcHelper.CalclateTimeUnitStepSize(stepSizeBase, timeUnit);
                start = 0;
            }

            // Once any pass below Year has aligned, the best recorded unit is returned, even if a
            // wider unit also aligned later.
            if (hintReturn && dtgHint != DateTimeGroupingInternal.Unspecified)
            {
                datetimeUnitStepSize = datetimeUnitStepSizeHint;
                return dtgHint;
            }

            return timeUnit;
        }

        /// <summary>
        /// Collects the series, picks or detects seasonality, converts the detected time unit into
        /// a step length, and fits an EtsModel; steps stays NaN when no unit is found. With
        /// requireSteps, a missing step length yields a null model on the linear path, and an error
        /// there is cleared so the caller can still report steps.
        /// </summary>
        public static EtsModel FitEtsModel(EvaluationContext context, Value timeline, Value values, int seasonality, int data_completion, AggregateFunction aggregation, bool requireSteps, out double steps, bool validateParameters = true, bool requireForecastHistory = false)
        {
            EtsModel etsModel = null;
            steps = double.NaN;
            int n = 0;
            double[] timelines = null;
            double[] rangeValues = null;

            // Seasonality 1 delegates detection to GetSeasonality, which returns 0 for a linear
            // series and also hands back its model and collected arrays.
            if (seasonality == 1)
            {
                seasonality = Forecast_Ets_SeasonalityFunctionExpression.GetSeasonality(context, values, timeline, data_completion, aggregation, out etsModel, out var dynTimelines, out var dynValues, validateParameters);

                if (seasonality == 0)
                {
                    if (dynTimelines._size > 0 && dynValues._size > 0)
                    {
                        // A model with a known unit is marked linear and keeps its own step
                        // length.
                        if (etsModel != null && etsModel.TimeUnit != DateTimeGroupingInternal.Unspecified)
                        {
                            etsModel.IsLinear = true;
                            steps = etsModel.Steps;
                        }
                        else
                        {
                            n = dynTimelines._size;
                            timelines = dynTimelines._innerArray;
                            var timeUnit = CalculateSteps(context, timelines, n, etsModel, out var uniqueTimelines, out var uniqueCount, out var datetimeUnitStepSize);

                            if (timeUnit != DateTimeGroupingInternal.Unspecified)
                            {
                                steps = CalcHelper.CalculateSteps(timeUnit, datetimeUnitStepSize);
                            }

                            // The method returns right after this switch, so the linear path never
                            // reaches Fit below.
                            switch (context._calcError)
                            {
                                case CalcError.None:
                                    if (double.IsNaN(steps))
                                    {
                                        if (requireSteps)
                                        {
                                            // Without a step length, a caller that needs one gets
                                            // no model, and other callers get an unfitted model
                                            // over the collected arrays.
                                            etsModel = null;
                                        }
                                        else
                                        {
                                            etsModel = new EtsModel(dynTimelines._innerArray, dynValues._innerArray, n);
                                        }
                                    }
                                    else if (etsModel != null)
                                    {
                                        // With a known step length, the model is rebuilt over the
                                        // unique timelines with the model's values.
                                        etsModel = new EtsModel(uniqueTimelines, etsModel.Values, uniqueCount);
                                    }
                                    break;

                                default:
                                    if (requireSteps)
                                        context._calcError = CalcError.None;
                                    break;
                            }
                        }

                        return etsModel;
                    }
                    else
                    {
                        // No collected timelines or values is reported as DivideByZero.
                        context.Error = CalcError.DivideByZero;
                    }
                }
                else if (requireSteps)
                {
                    // For a detected seasonal series, the unit comes from the model, and the
                    // model's timelines are replaced by the unique ones before fitting.
                    var timeUnit = CalculateSteps(context, dynTimelines._innerArray, dynTimelines._size, etsModel, out var uniqueTimelines, out var uniqueCount, out var datetimeUnitStepSize);

                    if (timeUnit != DateTimeGroupingInternal.Unspecified)
                    {
                        steps = CalcHelper.CalculateSteps(timeUnit, datetimeUnitStepSize);
                    }

                    if (etsModel != null)
                    {
                        etsModel.Timelines = uniqueTimelines;
                        etsModel.Count = uniqueCount;
                    }
                }
            }
            else
            {
                // Explicit seasonality collects the series with parameter validation turned on.
                if (ForecastUtils.CollectTimelineValues(context, timeline, values, data_completion == INTERPOLATION_DATA_COMPLETION, aggregation, out var xAxis, out var yAxis, true))
                {
                    n = xAxis._size;
                    // A season must fit into the data at least twice: with 10 points, seasonality
                    // 5 passes and 6 returns null.
                    if (seasonality > n / 2)
                        return null;

                    timelines = xAxis._innerArray;
                    rangeValues = yAxis._innerArray;

                    var timeUnit = CalculateSteps(context, timelines, n, etsModel, out var uniqueTimelines, out var uniqueCount, out var datetimeUnitStepSize);

                    // Only a known unit produces a model; otherwise etsModel stays null and is
                    // returned without this method setting an error.
                    if (timeUnit != DateTimeGroupingInternal.Unspecified)
                    {
                        steps = CalcHelper.CalculateSteps(timeUnit, datetimeUnitStepSize);
                        etsModel = EtsModel.Create(context, timeUnit, datetimeUnitStepSize, data_completion, aggregation, ref xAxis, ref yAxis);
                        etsModel.Timelines = uniqueTimelines;
                        etsModel.Count = uniqueCount;
                    }
                }
            }

            if (etsModel != null)
            {
                // The detected or requested seasonality is stored before Fit runs.
                etsModel.Seasonality = seasonality;
                if (!etsModel.Fit(requireForecastHistory))
                {
                    // When the fit fails, the explicit-seasonality path falls back to an unfitted
                    // model over its collected points. The auto-detect path keeps no such arrays,
                    // so it returns null.
                    if (timelines == null)
                        return null;

                    return new EtsModel(timelines, rangeValues, n);
                }
            }

            return etsModel;
        }
    }
}
