using System;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine.Forecast
{
    /// <summary>
    /// An exponential triple smoothing (additive Holt-Winters) model of a time series for the
    /// FORECAST.ETS functions: the values on a regular timeline, the fitted smoothing parameters and
    /// the final level, trend and seasonal indices. With seasonality 0 the model is a linear trend.
    /// </summary>
    internal sealed class EtsModel : IEtsModel
    {
        internal EtsModel(double[] timelines, double[] values, int count)
        {
            Count = count;
            Timelines = timelines;
            Values = new double[count];
            Array.Copy(values, Values, count);
        }

        public int Count { get; internal set; }
        public double[] Timelines { get; internal set; }
        public double[] Values { get; internal set; }

        internal DateTimeGroupingInternal TimeUnit;
        internal int TimeUnitStepSize;
        internal double Start;
        internal double Steps = double.NaN;
        internal bool IsLinear;
        internal int Seasonality;
        internal double Alpha;
        internal double Beta;
        internal double Gamma;
        internal double Smooth;
        internal double Trend;
        internal double[] Seasonals;
        internal double[] ForecastHistoryValues;

        /// <summary>
        /// Puts the collected points on a regular timeline from their first date, one value per step:
        /// points of one step are aggregated, steps without points are interpolated (data completion
        /// 1) or zero.
        /// </summary>
        internal static EtsModel Create(EvaluationContext context, DateTimeGroupingInternal timeUnit, int timeUnitStepSize, int dataCompletion,
            AggregateFunction aggregation, ref DynamicArray<double> timelines, ref DynamicArray<double> values)
        {
            int n = Math.Min(timelines._size, values._size);
            if (n == 0)
                return null;
            double start = double.MaxValue;
            for (int i = 0; i < n; i++)
                start = Math.Min(start, timelines._innerArray[i]);
            bool date1904 = context._date1904, compatible = context.ExcelDateTimeCompatible;
            var buckets = new SortedDictionary<int, List<double>>();
            for (int i = 0; i < n; i++)
            {
                int index = ForecastUtils.GetTimelineIndex(timelines._innerArray[i], timeUnit, timeUnitStepSize, start, date1904, compatible);
                if (!buckets.TryGetValue(index, out var list))
                    buckets.Add(index, list = new List<double>());
                list.Add(values._innerArray[i]);
            }
            int length = 0;
            foreach (var index in buckets.Keys)
                length = Math.Max(length, index + 1);
            var series = new double[length];
            var known = new bool[length];
            foreach (var bucket in buckets)
            {
                if (bucket.Key < 0)
                    continue;
                series[bucket.Key] = Aggregate(bucket.Value, aggregation);
                known[bucket.Key] = true;
            }
            if (dataCompletion == 1)
                Interpolate(series, known);
            var model = new EtsModel(new double[0], series, length)
            {
                TimeUnit = timeUnit,
                TimeUnitStepSize = timeUnitStepSize,
                Start = start,
            };
            model.Timelines = model.GenerateEtsTimelines();
            return model;
        }

        private static double Aggregate(List<double> values, AggregateFunction aggregation)
        {
            switch (aggregation)
            {
                case AggregateFunction.COUNT:
                case AggregateFunction.COUNTA:
                    return values.Count;
                case AggregateFunction.MAX:
                    return Max(values);
                case AggregateFunction.MIN:
                    return -Max(values.ConvertAll(v => -v));
                case AggregateFunction.SUM:
                    return Sum(values);
                case AggregateFunction.MEDIAN:
                    values.Sort();
                    int m = values.Count / 2;
                    return values.Count % 2 == 1 ? values[m] : (values[m - 1] + values[m]) / 2;
            }
            return Sum(values) / values.Count;
        }

        private static double Sum(List<double> values)
        {
            double sum = 0;
            foreach (var v in values)
                sum += v;
            return sum;
        }

        private static double Max(List<double> values)
        {
            double max = double.MinValue;
            foreach (var v in values)
                max = Math.Max(max, v);
            return max;
        }

        private static void Interpolate(double[] series, bool[] known)
        {
            int previous = -1;
            for (int i = 0; i < series.Length; i++)
            {
                if (!known[i])
                    continue;
                if (previous >= 0 && i - previous > 1)
                {
                    for (int k = previous + 1; k < i; k++)
                        series[k] = series[previous] + (series[i] - series[previous]) * (k - previous) / (i - previous);
                }
                previous = i;
            }
        }

        /// <summary>
        /// The dates of the model's steps from its start.
        /// </summary>
        internal double[] GenerateEtsTimelines()
        {
            var timelines = new double[Values.Length];
            for (int i = 0; i < timelines.Length; i++)
                timelines[i] = GetTimeline(i);
            return timelines;
        }

        public double GetTimeline(int index)
        {
            if (TimeUnit == DateTimeGroupingInternal.Unspecified)
                return Start + index * CalculateSteps();
            return ForecastUtils.GetTimeline(Start, index, TimeUnit, TimeUnitStepSize, false, true);
        }

        public int GetTimelineIndex(double timeline)
        {
            if (TimeUnit == DateTimeGroupingInternal.Unspecified)
                return (int)Math.Round((timeline - Start) / CalculateSteps(), MidpointRounding.AwayFromZero);
            return ForecastUtils.GetTimelineIndex(timeline, TimeUnit, TimeUnitStepSize, Start, false, true);
        }

        /// <summary>
        /// The length of one step in days.
        /// </summary>
        internal double CalculateSteps()
        {
            if (!double.IsNaN(Steps))
                return Steps;
            if (TimeUnit != DateTimeGroupingInternal.Unspecified)
                return CalcHelper.CalculateSteps(TimeUnit, TimeUnitStepSize);
            return Count > 1 ? (Timelines[Count - 1] - Timelines[0]) / (Count - 1) : 1;
        }

        /// <summary>
        /// Fits the smoothing parameters (alpha, beta, gamma in 0..1) by minimizing the mean squared
        /// one-step error; a linear model needs no fit. False when the series is too short.
        /// </summary>
        internal bool Fit(bool requireForecastHistory)
        {
            if (IsLinear || Seasonality == 0)
            {
                Seasonality = 0;
                return Count > 1;
            }
            var values = Values;
            if (values.Length < 2 * Seasonality || Seasonality < 1)
                return false;
            int seasonality = Seasonality;
            double Error(double[] p)
            {
                var history = ForecastUtils.TripleExponentialSmoothingHistory(values, -1, seasonality, p[0], p[1], p[2], out _, out _, out _);
                return ForecastUtils.MSE(values, history);
            }
            var simplex = new NelderMeadSimplex(3, TimeSpan.Zero, Error)
            {
                LowerBounds = new double[] { 0, 0, 0 },
                UpperBounds = new double[] { 1, 1, 1 },
            };
            if (simplex.Minimize(new[] { 0.5, 0.1, 0.1 }) && simplex.Solution != null)
            {
                Alpha = Clamp(simplex.Solution[0]);
                Beta = Clamp(simplex.Solution[1]);
                Gamma = Clamp(simplex.Solution[2]);
            }
            else
            {
                Alpha = 0.5;
                Beta = Gamma = 0.1;
            }
            var fitted = ForecastUtils.TripleExponentialSmoothingHistory(values, -1, seasonality, Alpha, Beta, Gamma, out Seasonals, out Smooth, out Trend);
            ForecastHistoryValues = requireForecastHistory ? fitted : null;
            return true;
        }

        private static double Clamp(double value) => Math.Max(0, Math.Min(1, value));

        /// <summary>
        /// The forecast at a date after the series: the linear trend, or level + h · trend + the
        /// seasonal index of that step.
        /// </summary>
        internal double Forecast(double target, bool date1904, bool excelDateTimeCompatible)
        {
            if (Seasonality == 0 || Seasonals == null)
                return ForecastUtils.ForecastLinear(target, Values, Timelines, Count);
            int index = TimeUnit == DateTimeGroupingInternal.Unspecified
                ? GetTimelineIndex(target)
                : ForecastUtils.GetTimelineIndex(target, TimeUnit, TimeUnitStepSize, Start, date1904, excelDateTimeCompatible);
            return ForecastUtils.TripleExponentialSmoothingFuture(Values.Length, Seasonality, Smooth, Trend, Seasonals, index - Values.Length);
        }

        internal static double Forecast(double target, bool date1904, bool excelDateTimeCompatible, int seasonality, Data data)
        {
            int index = ForecastUtils.GetTimelineIndex(target, data.TimeUnit, data.TimeUnitStepSize, data.Start, date1904, excelDateTimeCompatible);
            return ForecastUtils.TripleExponentialSmoothingFuture(data.ValueLength, seasonality, data.Smooth, data.Trend, data.Seasonals, index - data.ValueLength);
        }

        /// <summary>
        /// What a range cache keeps of a fitted model.
        /// </summary>
        internal Data CreateData(int seasonality)
        {
            return new Data
            {
                Seasonality = seasonality,
                Seasonals = Seasonals,
                Values = Values,
                Timelines = Timelines,
                ValueLength = Count,
                Smooth = Smooth,
                Trend = Trend,
                ForecastHistoryValues = ForecastHistoryValues,
                TimeUnit = TimeUnit,
                TimeUnitStepSize = TimeUnitStepSize,
                Start = Start,
            };
        }

        /// <summary>
        /// A fitted model as cached per value range.
        /// </summary>
        internal sealed class Data
        {
            internal int Seasonality;
            internal double[] Seasonals;
            internal double[] Values;
            internal double[] Timelines;
            internal int ValueLength;
            internal double Smooth;
            internal double Trend;
            internal double[] ForecastHistoryValues;
            internal DateTimeGroupingInternal TimeUnit;
            internal int TimeUnitStepSize;
            internal double Start;
        }

        /// <summary>
        /// The cache key of a fitted model: the value range and the fit's options.
        /// </summary>
        internal sealed class Key : IEquatable<Key>
        {
            internal RangeReferenceWithSource WsRef;
            internal int Seasonality;
            internal int DataCompletion;
            internal AggregateFunction Aggregation;
            internal bool IsDetectedSeasonality;

            public bool Equals(Key other)
            {
                return other != null && WsRef.Equals(other.WsRef) && Seasonality == other.Seasonality
                    && DataCompletion == other.DataCompletion && Aggregation == other.Aggregation;
            }

            public override bool Equals(object obj) => Equals(obj as Key);

            public override int GetHashCode() => MathOptimizer.ComputeHash(WsRef.GetHashCode(), Seasonality, MathOptimizer.ComputeHash(DataCompletion, (int)Aggregation));
        }
    }
}
