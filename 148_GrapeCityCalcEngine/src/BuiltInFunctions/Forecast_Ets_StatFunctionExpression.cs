/*
 * Reports one statistic of an exponential-smoothing fit, chosen by a stat type code: a smoothing
 * parameter, an in-sample error measure or the detected step size. Arguments are parsed here, then
 * Forecast_EtsFunctionExpression.FitEtsModel collects the series, detects what it needs and fits.
 * For error measures, the in-sample forecast history is rebuilt and compared with the actual
 * values.
 */
using GrapeCity.CalcEngine.Forecast;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class Forecast_Ets_StatFunctionExpression : MultiArgumentsFunctionExpression2
    {
        /// <summary>
        /// Stat type codes read from the third argument; any other code ends in the Number error.
        /// </summary>
        private const int ALPHA = 1;
        private const int BETA = 2;
        private const int GAMMA = 3;
        private const int MASE = 4;
        private const int SMAPE = 5;
        private const int MAE = 6;
        private const int RMSE = 7;
        private const int STEP_SIZE_DETECTED = 8;

        public Forecast_Ets_StatFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
        {
            // Values and timeline are evaluated as arrays; the stat type and later arguments are
            // not.
            return expressionIndex <= 1;
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return expressionIndex > 1;
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            var values = context.GetValue(startIndex);
            var timeline = context.GetValue(startIndex + 1);
            var stat_type_value = context.GetValue(startIndex + 2);
            int stat_type = context.CastToInt(stat_type_value.GetNumber(context, makeCopy: true));

            int arg_count = ExpressionCount;
            // Seasonality defaults to 1 for automatic detection. Unlike the forecast function, an
            // explicit 0 is rejected, so the accepted range is 1 to MAX_SEASONALITY.
            int seasonality = 1;
            if (arg_count > 3)
            {
                // stat_type_value is reused for the seasonality argument after stat_type has been
                // read.
                stat_type_value = context.GetValue(startIndex + 3);
                if (stat_type_value._valueType != ValueType.Missing)
                {
                    seasonality = context.CastToInt(stat_type_value.GetNumber(context, makeCopy: true));
                    if (seasonality <= 0 || seasonality > Forecast_EtsFunctionExpression.MAX_SEASONALITY)
                        goto InvalidParameters;
                }
            }

            int data_completion = Forecast_Ets_SeasonalityFunctionExpression.GetDataCompletion(context, arg_count > 4 ? context.GetValue(startIndex + 4) : null);
            var aggregation = Forecast_Ets_SeasonalityFunctionExpression.GetAggregation(context, arg_count > 5 ? context.GetValue(startIndex + 5) : null);

            // An error from the argument helpers stops evaluation before fitting and leaves that
            // error in place.
            if (context._calcError != CalcError.None)
                return;

            // Only STEP_SIZE_DETECTED sets requireSteps, so a step length is still reported when
            // no model results. The stat type itself is not checked until after the fit.
            var etsModel = Forecast_EtsFunctionExpression.FitEtsModel(context, timeline, values, seasonality, data_completion, aggregation, requireSteps: stat_type == STEP_SIZE_DETECTED, out var steps, validateParameters: true);

            if (etsModel != null)
            {
                switch (stat_type)
                {
                    case ALPHA:
                        result.SetValue(context, etsModel.Alpha); break;
                    case BETA:
                        result.SetValue(context, etsModel.Beta); break;
                    case GAMMA:
                        result.SetValue(context, etsModel.Gamma); break;

                    case MASE:
                    case SMAPE:
                    case MAE:
                    case RMSE:
                    {
                        // The model's seasonality replaces the argument because automatic
                        // detection may have chosen it, and 0 selects the linear history.
                        seasonality = etsModel.Seasonality;

                        var actual = etsModel.Values;
                        // The history is rebuilt from the fitted parameters over the model's own
                        // values, so actual and forecast line up point by point for the error
                        // measures.
                        var forecast = seasonality == 0
                            ? ForecastUtils.ForecastLinearHistory(etsModel.Values, etsModel.Timelines, etsModel.Count)
                            : ForecastUtils.TripleExponentialSmoothingHistory(
                                etsModel.Values,
                                -1,
                                seasonality,
                                etsModel.Alpha, etsModel.Beta, etsModel.Gamma,
                                out _, out _, out _);

                        switch (stat_type)
                        {
                            case MASE:
                                // MASE needs a season length, so a linear model yields NaN.
                                result.SetValue(context, seasonality != 0 ? ForecastUtils.MASE(actual, forecast, seasonality) : double.NaN);
                                break;
                            case SMAPE:
                                result.SetValue(context, ForecastUtils.SMAPE(actual, forecast));
                                break;
                            case MAE:
                                result.SetValue(context, ForecastUtils.MAE(actual, forecast));
                                break;
                            case RMSE:
                                result.SetValue(context, ForecastUtils.RMSE(actual, forecast));
                                break;
                        }
                        break;
                    }

                    case STEP_SIZE_DETECTED:
                        if (etsModel != null)
                        {
                            // With a model present, the step size comes from the model rather than
                            // from the steps value returned by fitting.
                            result.SetValue(context, etsModel.CalculateSteps());
                        }
                        else
                        {
                            result.SetValue(context, steps);
                        }
                        break;

                    default:
                        goto InvalidParameters;
                }
                return;
            }
            else if (stat_type == STEP_SIZE_DETECTED)
            {
                result.SetValue(context, steps);
                return;
            }

        InvalidParameters:
            context.Error = CalcError.Number;
        }
    }
}
