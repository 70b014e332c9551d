/*
 * Computes FORECAST.ETS.CONFINT for the two model forms supplied by the base class. A target date
 * is mapped to a timeline index, which must lie past the history. The confidence level (fourth
 * argument, 0.95 when absent or empty) becomes a two-sided score. Seasonal models measure spread
 * over one season of historical forecasts and future smoothed values, while non-seasonal ones use
 * points on a fitted line. Either way the interval is a standard error times
 * Distribution.CalculateProbability of the score.
 */
using GrapeCity.CalcEngine.Forecast;
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    // https://support.microsoft.com/en-us/office/forecast-ets-confint-function-909075d1-02c0-4a8d-a9ed-553d40407f16
    internal sealed class Forecast_Ets_ConfIntFunctionExpression : Forecast_EtsFunctionExpression
    {
        public Forecast_Ets_ConfIntFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        private protected override void OnValidateArguments(EvaluationContext context, int startIndex)
        {
            // A non-empty fourth argument outside [0, 1) gives #NUM! during validation.
            if (ExpressionCount > 3)
            {
                Value arg = context.GetValue(startIndex + 3);
                if (arg._valueType != ValueType.Empty)
                {
                    double dArg = arg.GetNumber(context, true);
                    if (dArg < 0 || dArg >= 1)
                        context.Error = CalcError.Number;
                }
            }
        }

        private protected override void Evaluate(EvaluationContext context, int startIndex, EtsModel.Data data, double target_date, Value result)
        {
            int tiemlineIndex = ForecastUtils.GetTimelineIndex(target_date, data.TimeUnit, data.TimeUnitStepSize, data.Start, context._date1904, context.ExcelDateTimeCompatible);
            // A target index inside the history gives #NUM!; only targets after the last value get
            // an interval.
            if (tiemlineIndex < data.ValueLength)
            {
                context.Error = CalcError.Number;
                return;
            }

            double confidenceLevel = 0.95;
            if (ExpressionCount > 3)
            {
                Value arg3 = context.GetValue(startIndex + 3);
                confidenceLevel = arg3._valueType == ValueType.Empty ? 0.95 : arg3.GetNumber(context, true);
            }
            if (confidenceLevel < 0 || confidenceLevel >= 1)
            {
                context.Error = CalcError.Number;
                return;
            }

            // Two-sided score: a level of 0.95 gives 1 − 0.05 / 2 = 0.975.
            double confidenceScore = 1 - (1 - confidenceLevel) / 2;

            double confidenceInterval;
            if (data.Seasonality > 0)
                confidenceInterval = CalculateConfidenceInterval(confidenceScore, tiemlineIndex, data.Seasonality, data.Seasonals, data.Values, data.Smooth, data.Trend, data.ForecastHistoryValues);
            else
            {
                int count = data.ValueLength;
                // Without seasonality, a straight line is fitted over the values and timelines and
                // used in place of the smoothing state.
                ForecastUtils.ForecastLinearStat(data.Values, data.Timelines, count, out double slope, out double intercept);
                confidenceInterval = CalculateConfidenceInterval(confidenceScore, tiemlineIndex, count, slope, intercept);
            }

            result.SetValue(context, confidenceInterval);
        }

        /// <summary>
        /// Same steps for a full EtsModel; here the index check compares with Values.Length, while
        /// the linear branch uses Count.
        /// </summary>
        private protected override void Evaluate(EvaluationContext context, int startIndex, EtsModel etsModel, double target_date, Value result)
        {
            int tiemlineIndex = ForecastUtils.GetTimelineIndex(target_date, etsModel.TimeUnit, etsModel.TimeUnitStepSize, etsModel.Start, context._date1904, context.ExcelDateTimeCompatible);
            if (tiemlineIndex < etsModel.Values.Length)
            {
                context.Error = CalcError.Number;
                return;
            }

            double confidenceLevel = 0.95;
            if (this.ExpressionCount > 3)
            {
                Value arg3 = context.GetValue(startIndex + 3);
                if (arg3._valueType != ValueType.Empty)
                {
                    confidenceLevel = arg3.GetNumber(context, true);
                    if (confidenceLevel < 0 || confidenceLevel >= 1)
                    {
                        context.Error = CalcError.Number;
                        return;
                    }
                }
            }

            double confidenceScore = 1 - (1 - confidenceLevel) / 2;

            double confidenceInterval;
            if (etsModel.Seasonality > 0)
                confidenceInterval = CalculateConfidenceInterval(confidenceScore, tiemlineIndex, etsModel.Seasonality, etsModel.Seasonals, etsModel.Values, etsModel.Smooth, etsModel.Trend, etsModel.ForecastHistoryValues);
            else
            {
                int count = etsModel.Count;
                ForecastUtils.ForecastLinearStat(etsModel.Values, etsModel.Timelines, count, out double slope, out double intercept);
                confidenceInterval = CalculateConfidenceInterval(confidenceScore, tiemlineIndex, count, slope, intercept);
            }

            result.SetValue(context, confidenceInterval);
        }

        private double CalculateConfidenceInterval(double score, int forecastIndex, int seasonality,
            double[] seasonals, double[] values, double smooth, double trend, double[] forecastHistoryValues)
        {
            int historyCount = values.Length;
            double sum1 = 0;
            double sum2 = 0;
            // The window starts one season before the target. With 10 history values, seasonality
            // 4 and index 11, history positions 8 and 9 are read here and future steps 0 and 1
            // below, four values in all.
            int index = forecastIndex + 1 - seasonality;
            for (int i = index; i < historyCount; i++)
            {
                double value = forecastHistoryValues[i];
                sum1 += value;
                sum2 += value * value;
            }

            int forecastIndexInternal = forecastIndex - historyCount;
            for (int i = Math.Max(0, forecastIndexInternal - seasonality + 1); i <= forecastIndexInternal; i++)
            {
                double value = ForecastUtils.TripleExponentialSmoothingFuture(
                    historyCount, seasonality, smooth, trend, seasonals, i);
                sum1 += value;
                sum2 += value * value;
            }

            int n = seasonality;
            // Sample standard deviation over n values, (n·Σx² − (Σx)²) / (n(n − 1)), clamped at
            // zero so rounding cannot give a negative square-root argument; n is the seasonality
            // itself.
            double sigma = Math.Sqrt(Math.Max(0, (n * sum2 - sum1 * sum1) / (n * (n - 1.0))));
            // The standard error is σ / √n.
            double error = sigma / Math.Sqrt(n);
            return Distribution.CalculateProbability(score) * error;
        }

        private double CalculateConfidenceInterval(double score, int forecastIndex, int historyCount, double slope, double intercept)
        {
            // An index of zero yields an interval of zero.
            if (forecastIndex == 0)
                return 0;

            double sum1 = 0;
            double sum2 = 0;
            // Takes n = forecastIndex + 1 points on the line at positions historyCount through
            // historyCount + forecastIndex; with 5 history values and index 5 that is six points,
            // at 5 to 10.
            for (int i = 0; i <= forecastIndex; i++)
            {
                double value = (historyCount + i) * slope + intercept;
                sum1 += value;
                sum2 += value * value;
            }

            int n = forecastIndex + 1;
            double sigma = Math.Sqrt(Math.Max(0, (n * sum2 - sum1 * sum1) / (n * (n - 1.0))));
            double error = sigma / Math.Sqrt(n);
            return Distribution.CalculateProbability(score) * error;
        }
    }
}
