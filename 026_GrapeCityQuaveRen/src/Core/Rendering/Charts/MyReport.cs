/*
 * Wraps another series provider and computes range statistics over its points, and keeps a typed
 * list of such wrappers. A null provider is replaced by a shared empty series, so Count, the
 * indexer, DataGeneration and IsDateTime can always forward without null checks. GetMinMax and
 * Aggregate read points through this wrapper's own indexer and IsEmpty, skipping points the
 * provider marks empty as well as indexes outside the series. SeriesDataCollection stores adapters
 * in a CollectionBase list and casts them back on read.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class SeriesDataAdapter : SeriesValues
    {
        public SeriesValues DataProvider
        {
            get
            {
                // The empty sentinel is reported as null, so a caller that set null reads null
                // back rather than the shared instance.
                if (!dataProvider.Equals(EmptyDataSeries.Instance))
                {
                    return dataProvider;
                }
                return null;
            }
            set
            {
                dataProvider = value == null ? EmptyDataSeries.Instance : value;
            }
        }
        /// <summary>
        /// Starts as the sentinel, so forwarding members work even before a provider is assigned.
        /// </summary>
        private SeriesValues dataProvider = EmptyDataSeries.Instance;

        public SeriesDataAdapter(SeriesValues dataProvider)
        {
            // Like the setter, a null passed here is replaced by the shared empty series.
            this.dataProvider = dataProvider == null ? EmptyDataSeries.Instance : dataProvider;
        }

        /// <summary>
        /// Scans from the last point to the first. If the series has no points or every point is
        /// empty, min stays double.MaxValue and max stays double.MinValue, so min &gt; max marks
        /// the no-data case.
        /// </summary>
        internal virtual void GetMinMax(out double minValue, out double maxValue)
        {
            double lowest = double.MinValue;
            maxValue = lowest;
            double highest = double.MaxValue;
            minValue = highest;
            int index = Count;
            while ((index = index - 1) >= 0)
            {
                bool empty = IsEmpty(index);
                if (empty)
                {
                    continue;
                }
                double value = this[index];
                if (value > maxValue)
                {
                    maxValue = value;
                }
                if (value < minValue)
                {
                    minValue = value;
                }
            }
        }

        /// <summary>
        /// Covers the whole series: start 0 with count equal to Count.
        /// </summary>
        internal virtual double Aggregate(GrapeCity.QuaveRen.Rendering.Components.Chart.AggregateFunc func)
        {
            return Aggregate(func, 0, Count);
        }

        /// <summary>
        /// When func equals the enum's default value, nothing is aggregated and the full series
        /// Count is returned, whatever startPoint and count are.
        /// </summary>
        internal virtual double Aggregate(GrapeCity.QuaveRen.Rendering.Components.Chart.AggregateFunc func, int startPoint, int count)
        {
            if (func != default(GrapeCity.QuaveRen.Rendering.Components.Chart.AggregateFunc))
            {
                double result = 0d;
                // Clamping example with Count 10: startPoint -4 becomes 0; startPoint 3 with count
                // -1 becomes count 7; startPoint 3 with count 20 is cut to 7. When startPoint is
                // past the end, count turns negative and the loops below never run.
                startPoint = System.Math.Max(0, startPoint);
                if (count == -1)
                {
                    count = Count - startPoint;
                }
                count = System.Math.Min(count, Count - startPoint);
                // A func value that matches none of these cases leaves result at 0.
                switch (func)
                {
                    case GrapeCity.QuaveRen.Rendering.Components.Chart.AggregateFunc.Max:
                        {
                            // If every point in the range is empty, Max returns double.MinValue;
                            // Min likewise returns double.MaxValue.
                            result = double.MinValue;
                            int i = count;
                            while ((i = i - 1) >= 0)
                            {
                                if (IsEmpty(i + startPoint))
                                {
                                    continue;
                                }
                                result = System.Math.Max(result, this[i + startPoint]);
                            }
                            break;
                        }
                    case GrapeCity.QuaveRen.Rendering.Components.Chart.AggregateFunc.Min:
                        {
                            result = double.MaxValue;
                            int i = count;
                            while ((i = i - 1) >= 0)
                            {
                                if (IsEmpty(i + startPoint))
                                {
                                    continue;
                                }
                                result = System.Math.Min(result, this[i + startPoint]);
                            }
                            break;
                        }
                    case GrapeCity.QuaveRen.Rendering.Components.Chart.AggregateFunc.Sum:
                        {
                            int i = count;
                            while ((i = i - 1) >= 0)
                            {
                                if (IsEmpty(i + startPoint))
                                {
                                    continue;
                                }
                                result += this[i + startPoint];
                            }
                            break;
                        }
                    case GrapeCity.QuaveRen.Rendering.Components.Chart.AggregateFunc.PosSum:
                        {
                            int i = count;
                            while ((i = i - 1) >= 0)
                            {
                                if (IsEmpty(i + startPoint))
                                {
                                    continue;
                                }
                                // Negative values add nothing: for points 3, -2 and 5 the result
                                // is 8, where Sum would give 6.
                                result += System.Math.Max(0d, this[i + startPoint]);
                            }
                            break;
                        }
                }
                return result;
            }
            return Count;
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
        /// <summary>
        /// Forwarded from the provider; the empty sentinel supplies its own value.
        /// </summary>
        public int DataGeneration
        {
            get
            {
                return dataProvider.DataGeneration;
            }
        }
        /// <summary>
        /// Indexes outside 0..Count-1 count as empty, which is what lets the aggregate loops skip
        /// rather than read past the provider's data.
        /// </summary>
        public bool IsEmpty(int index)
        {
            if (index < 0 || index >= Count)
            {
                return true;
            }
            return dataProvider.IsEmpty(index);
        }
        /// <summary>
        /// Nulls and empty points are not told apart; both go through IsEmpty, including its range
        /// check.
        /// </summary>
        public bool IsNull(int index)
        {
            return IsEmpty(index);
        }
        public bool IsDateTime
        {
            get
            {
                return dataProvider.IsDateTime;
            }
        }
    }
    
    /// <summary>
    /// Each member casts to or from SeriesDataAdapter over the untyped List, so reading an element
    /// that is not an adapter throws InvalidCastException.
    /// </summary>
    internal class SeriesDataCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Returns the index the adapter was stored at.
        /// </summary>
        public int Add(SeriesDataAdapter anObject)
        {
            return List.Add(anObject);
        }
        public void Remove(SeriesDataAdapter value)
        {
            List.Remove(value);
        }
        public SeriesDataAdapter this[int index]
        {
            get
            {
                return (SeriesDataAdapter)List[index];
            }
            set
            {
                List[index] = value;
            }
        }
        public int IndexOf(SeriesDataAdapter value)
        {
            return List.IndexOf(value);
        }
    }
}
