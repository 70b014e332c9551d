/*
 * Detects the season length of a time series and provides the argument helpers shared by the
 * forecast functions. EvaluateAsMultiCells reads values, timeline, data completion and
 * aggregation, then returns the detected season length as a number. GetSeasonality collects the
 * series, infers its time unit through Forecast_EtsFunctionExpression.CalculateSteps, builds an
 * EtsModel and runs seasonality detection on its values, handing the model and arrays back for
 * FitEtsModel to reuse. GetDataCompletion and GetAggregation turn optional numeric codes into
 * settings and set the Number error on bad codes.
 */
using GrapeCity.CalcEngine.Forecast;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class Forecast_Ets_SeasonalityFunctionExpression : MultiArgumentsFunctionExpression2
    {
        public Forecast_Ets_SeasonalityFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Values and timeline (indexes 0 and 1) are evaluated as arrays; later arguments are
        /// evaluated as single cells.
        /// </summary>
        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
        {
            return expressionIndex < 2;
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return expressionIndex >= 2;
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            var values = context.GetValue(startIndex);
            var timeline = context.GetValue(startIndex + 1);

            int arg_count = ExpressionCount;
            int data_completion = GetDataCompletion(context, arg_count > 2 ? context.GetValue(startIndex + 2) : null);
            var aggregation = GetAggregation(context, arg_count > 3 ? context.GetValue(startIndex + 3) : null);

            // An error from the optional arguments makes GetSeasonality skip all work and return
            // 0.
            double seasonality = GetSeasonality(context, values, timeline, data_completion, aggregation, out _, out _, out _);

            result.SetValue(context, seasonality);
        }

        /// <summary>
        /// Returns the detected season length, or 0 for a linear series, for missing data or when
        /// an error is already set. A detected value that is not above 1 returns 0 and leaves a
        /// linear model with regenerated timelines, unless ignoreLinearModel is set, in which case
        /// the detected value is returned as it is.
        /// </summary>
        internal static int GetSeasonality(EvaluationContext context, Value values, Value timeline, int data_completion, AggregateFunction aggregation, out EtsModel etsModel, out DynamicArray<double> timelineArray, out DynamicArray<double> valueArray, bool validateParameters = true, bool ignoreLinearModel = false)
        {
            etsModel = null;
            if (context._calcError == CalcError.None)
            {
                bool interpolateGaps = data_completion == Forecast_EtsFunctionExpression.INTERPOLATION_DATA_COMPLETION;

                if (ForecastUtils.CollectTimelineValues(context, timeline, values, interpolateGaps, aggregation, out timelineArray, out valueArray, validateParameters))
                {
                    // check data count
                    if (timelineArray._size <= 1)
                    {
                        // With one point or none there is no interval to measure, so DivideByZero
                        // is set and 0 is returned.
                        context.Error = CalcError.DivideByZero;
                    }
                    else
                    {
                        var timeUnit = Forecast_EtsFunctionExpression.CalculateSteps(context, timelineArray._innerArray, timelineArray._size, null, out var uniqueTimelines, out var uniqueCount, out var datetimeUnitStepSize);

                        if (timeUnit != DateTimeGroupingInternal.Unspecified)
                        {
                            // The arrays are passed by ref, so Create may replace them, and the
                            // replaced arrays are what callers receive.
                            etsModel = EtsModel.Create(context, timeUnit, datetimeUnitStepSize, data_completion, aggregation, ref timelineArray, ref valueArray);
                            if (etsModel != null)
                            {
                                etsModel.Steps = CalcHelper.CalculateSteps(timeUnit, datetimeUnitStepSize);

                                var seasonality = ForecastUtils.DetectSeasonality(etsModel.Values);

                                if (seasonality > 1 || ignoreLinearModel)
                                {
                                    etsModel.Timelines = uniqueTimelines;
                                    etsModel.Count = uniqueCount;
                                    return seasonality;
                                }

                                // On the linear outcome, the model's timelines are regenerated
                                // from the model itself and it is marked linear, ready for
                                // FitEtsModel.
                                var data = etsModel.GenerateEtsTimelines();
                                etsModel.Count = (etsModel.Timelines = data).Length;
                                etsModel.IsLinear = true;
                            }
                        }
                    }
                }
                else
                {
                    // On failure the out arrays are set to an empty array, so callers can test
                    // _size without a null check.
                    valueArray = timelineArray = new DynamicArray<double>();
                }
            }
            else
            {
                valueArray = timelineArray = new DynamicArray<double>();
            }

            return 0;
        }

        internal static int GetDataCompletion(EvaluationContext context, Value arg)
        {
            var data_completion = 1;
            if (arg != null && arg._valueType != ValueType.Missing)
            {
                data_completion = context.CastToInt(arg.GetNumber(context, makeCopy: true));
                // The unsigned cast turns negatives into large values, so only 0 and 1 pass; −1
                // becomes 4294967295. A bad code still returns its number after setting the error.
                if (unchecked((uint)data_completion) > 1)
                    context.Error = CalcError.Number;
            }
            return data_completion;
        }

        internal static AggregateFunction GetAggregation(EvaluationContext context, Value arg)
        {
            var result = AggregateFunction.AVERAGE;
            if (arg != null && arg._valueType != ValueType.Missing)
            {
                int number = context.CastToInt(arg.GetNumber(context, makeCopy: true));
                // Codes 1 to 4 map directly onto the enum's byte values, and 5 to 7 are named
                // explicitly. Any other code sets the Number error and returns AVERAGE.
                switch (number)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        result = (AggregateFunction)(byte)number;
                        break;

                    case 5: result = AggregateFunction.MEDIAN; break;
                    case 6: result = AggregateFunction.MIN; break;
                    case 7: result = AggregateFunction.SUM; break;

                    default:
                        context.Error = CalcError.Number;
                        break;
                }
            }

            return result;
        }
    }
}
