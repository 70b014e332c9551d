/*
 * Provides series data sources. The null provider is a shared instance with no points, and the
 * sequence provider yields an arithmetic sequence. The proxy wraps any provider and adds range
 * checks and aggregates, and the collection is a typed list of proxies. The proxy never holds
 * null: a missing provider is replaced by the null instance, and its getter turns that back into
 * null. Min, max and aggregates skip empty points, and for the proxy these include indexes outside
 * the data.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Chart.Core;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{

    internal sealed class NullDataProvider : ISeriesDataProvider
    {
        /// <summary>
        /// The private constructor leaves this as the only instance, which is what lets the proxy
        /// detect it by comparison.
        /// </summary>
        public static readonly ISeriesDataProvider Instance = new NullDataProvider();

        private NullDataProvider()
        {
        }

        public int Count
        {
            get
            {
                return 0;
            }
        }

        public double this[int index]
        {
            get
            {
                return 0;
            }
        }

        public bool IsEmpty(int index)
        {
            // Every index counts as empty, so aggregates over this provider skip all points.
            return true;
        }

        public int DataGeneration
        {
            get
            {
                return 0;
            }
        }


        public bool IsDateTime
        {
            get
            {
                return false;
            }
        }
    }

    internal sealed class SequenceDataProvider : ISeriesDataProvider
    {
        private double minValue;
        private double maxValue;
        private double delta;

        public SequenceDataProvider(double minValue, double maxValue, double delta)
        {
            // A zero step would make Count divide by zero.
            if (delta == 0)
            {
                throw new ArgumentException("delta shouldn't be equal to 0", "delta");
            }
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.delta = delta;
        }

        public SequenceDataProvider(double minValue, double maxValue)
            : this(minValue, maxValue, 1)
        {
        }

        public int Count
        {
            get
            {
                // Truncating division plus one. For example, min 0, max 10 and delta 2.5 give 5
                // values (0, 2.5, 5, 7.5, 10); with delta 3 they give (int)3.33 + 1 = 4 values (0,
                // 3, 6, 9).
                return (int)((maxValue - minValue) / delta) + 1;
            }
        }

        public double this[int index]
        {
            get
            {
                // The index is not range-checked; any index gives minValue + delta * index.
                return minValue + delta * index;
            }
        }

        public int DataGeneration
        {
            get
            {
                return 0;
            }
        }

        public bool IsEmpty(int index)
        {
            return false;
        }


        public bool IsDateTime
        {
            get
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Proxy for Series data. In case when DataProvider set it use it as a Series Item data otherwise
    /// every method return 0
    /// </summary>
    internal class SeriesDataProxy : ISeriesDataProvider
    {
        private ISeriesDataProvider dataProvider = NullDataProvider.Instance;

        public ISeriesDataProvider DataProvider
        {
            get
            {
                // Compares against the shared null instance, so a proxy without a real provider
                // reports null here.
                if (!this.dataProvider.Equals(NullDataProvider.Instance))
                {
                    return this.dataProvider;
                }
                return null;
            }
            set
            {
                this.dataProvider = (value == null) ? NullDataProvider.Instance : value;
            }
        }

        public SeriesDataProxy(ISeriesDataProvider dataProvider)
        {
            // Like the setter, a null passed here is replaced by the null provider.
            this.dataProvider = (dataProvider == null) ? NullDataProvider.Instance : dataProvider;
        }

        internal virtual void CalcMinMaxValue(out double minValue, out double maxValue)
        {
            // The start values are reversed so that the first non-empty value replaces both. If no
            // point is non-empty, max stays double.MinValue and min stays double.MaxValue.
            maxValue = double.MinValue;
            minValue = double.MaxValue;
            // Visits indexes from last to first; for min and max the order does not change the
            // result.
            for (int i = Count; --i >= 0; )
            {
                if (!IsEmpty(i))
                {
                    double yValue = this[i];
                    if (yValue > maxValue)
                    {
                        maxValue = yValue;
                    }
                    if (yValue < minValue)
                    {
                        minValue = yValue;
                    }
                }
            }
        }

        internal virtual double CalcAggValue(AggregateFunc func)
        {
            return CalcAggValue(func, 0, Count);
        }

        internal virtual double CalcAggValue(AggregateFunc func, int startPoint, int count)
        {
            // Count returns the total number of points and ignores startPoint, count and empty
            // points.
            if (func == AggregateFunc.Count)
            {
                return Count;
            }

            double funcValue = 0;
            startPoint = Math.Max(0, startPoint);
            if (count == -1) //-1 = Last Item in Array
            {
                // A count of -1 means everything from startPoint to the end.
                count = Count - startPoint;
            }
            // Clamps the range to the data. For example, Count 10, startPoint 7 and count 5 become
            // count 3, covering indexes 7 to 9. A negative startPoint was already raised to 0.
            count = Math.Min(count, Count - startPoint);
            switch (func)
            {
                case AggregateFunc.Max:
                    // If no point in range is non-empty, Max returns double.MinValue, Min returns
                    // double.MaxValue and the sums return 0.
                    funcValue = double.MinValue;
                    for (int i = count; --i >= 0; )
                    {
                        if (!IsEmpty(i + startPoint))
                            funcValue = Math.Max(funcValue, this[i + startPoint]);
                    }
                    break;
                case AggregateFunc.Min:
                    funcValue = double.MaxValue;
                    for (int i = count; --i >= 0; )
                    {
                        if (!IsEmpty(i + startPoint))
                            funcValue = Math.Min(funcValue, this[i + startPoint]);
                    }
                    break;
                case AggregateFunc.Sum:
                    for (int i = count; --i >= 0; )
                    {
                        if (!IsEmpty(i + startPoint))
                            funcValue += this[i + startPoint];
                    }
                    break;
                case AggregateFunc.PosSum:
                    for (int i = count; --i >= 0; )
                    {
                        // Negative values count as zero: 3, -2 and 4 give 7.
                        if (!IsEmpty(i + startPoint))
                            funcValue += Math.Max(0, this[i + startPoint]);
                    }
                    break;
            }
            return funcValue;
        }

        public int Count
        {
            get
            {
                return dataProvider.Count;
            }
        }
        public double this[int index]
        {
            get
            {
                return dataProvider[index];
            }
        }

        public int DataGeneration
        {
            get
            {
                return dataProvider.DataGeneration;
            }
        }

        public bool IsEmpty(int index)
        {
            // Indexes outside the data are treated as empty here and never reach the provider.
            if (0 > index || index >= Count)
            {
                return true;
            }
            return dataProvider.IsEmpty(index);
        }

        public bool IsNull(int index)
        {
            // Null and empty are the same for this proxy.
            return this.IsEmpty(index);
        }


        public bool IsDateTime
        {
            get { return dataProvider.IsDateTime; }
        }
    }

    /// <summary>
    /// A list of series proxies that only accepts SeriesDataProxy values through its typed members.
    /// </summary>
    internal class DataProxyCollection : CollectionBase
    {
        public int Add(SeriesDataProxy anObject)
        {
            return List.Add(anObject);
        }

        public void Remove(SeriesDataProxy value)
        {
            List.Remove(value);
        }


        public SeriesDataProxy this[int index]
        {
            get
            {
                // The typed Add and setter accept only SeriesDataProxy, so this cast holds for
                // items added through them.
                return (SeriesDataProxy)List[index];
            }
            set
            {
                List[index] = value;
            }
        }


        public int IndexOf(SeriesDataProxy value)
        {
            return List.IndexOf(value);
        }
    }
}
