/*
 * Exposes a chart's data points as a series-by-category grid, building each ChartDataPoint the
 * first time it is requested and caching it in a flat array indexed series * CategoryCount +
 * category. The counts are read from the chart on every call, but the cache array is sized once
 * from Count at first use. Building a point looks up the series and category members, takes the
 * data cell at their intersection, and picks the definition from the chart data by the members'
 * definition indexes. Enumeration runs series by series, which matches the flat index order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.ReportsCore.DataBuilder;
using ChartMember=GrapeCity.QuaveRen.Rendering.Components.Chart.ChartMember;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    internal sealed class ChartDataPointCollection : IChartDataPointCollection
    {
        public ChartDataPointCollection(IChart owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            Chart = owner;
        }

        /// <summary>
        /// The indexer casts this to the concrete Chart type when it builds a point.
        /// </summary>
        IChart Chart { get; set; }

        #region Implementation of IChartDataPointCollection


        public int CategoryCount
        {
            get
            {
                return Chart.DataPointCategoryCount;
            }
        }

        public int SeriesCount
        {
            get
            {
                return Chart.DataPointSeriesCount;
            }
        }

        public int Count
        {
            get
            {
                // For example, 3 series and 4 categories give 12 points.
                return CategoryCount * SeriesCount;
            }
        }
        ChartDataPoint[] _dataPointCache;
        public IChartDataPoint this[int series, int category]
        {
            get
            {
                // GetIndexOf rejects indexes that are too large; it does not check for negative
                // values.
                var index = GetIndexOf(series,category);
                if (_dataPointCache==null)
                {
                    _dataPointCache = new ChartDataPoint[Count];
                }

                if (_dataPointCache[index]==null)
                {
                    ChartMember seriesMember = (ChartMember)Chart.PlainSeriesMembers[series];
                    if (seriesMember == null)
                    {
                        throw new ArgumentOutOfRangeException("series");
                    }

                    ChartMember categoryMember = (ChartMember)Chart.PlainCategoryMembers[category];
                    if (categoryMember == null)
                    {
                        throw new ArgumentOutOfRangeException("category");
                    }

                    // The data cell sits where the series member's data and the category member's
                    // data intersect, and it becomes the evaluation scope of the new point.
                    var dataCell = ((Chart)Chart).Data.GetCell(seriesMember.DataMember, categoryMember.DataMember);
                    int indexMemberInColumn = seriesMember.DataMember.DefIndex;
                    int indexMemberInRow = categoryMember.DataMember.DefIndex;
                    // An empty definition is used when the chart has no chart data, so a point can
                    // still be built.
                    GrapeCity.QuaveRen.PageReportModel.DataPoint def = new GrapeCity.QuaveRen.PageReportModel.DataPoint();
                    if (((Chart)Chart).Definition.ChartData.Count > 0)
                        def = Chart.Type.IsOneFigureChart() ? ((Chart)Chart).Definition.ChartData[indexMemberInRow].DataPoints[indexMemberInColumn] : ((Chart)Chart).Definition.ChartData[indexMemberInColumn].DataPoints[indexMemberInRow];

                    _dataPointCache[index] = new ChartDataPoint(Chart, def, dataCell);
                }
                return _dataPointCache[index];
            }
        }

        int GetIndexOf(int series,int category)
        {
            if (series>=SeriesCount)
            {
                throw new ArgumentOutOfRangeException("series");
            }

            if (category >= CategoryCount)
            {
                throw new ArgumentOutOfRangeException("category");
            }
            // Example: series 1, category 2 and CategoryCount 4 give index 6.
            var index = series*CategoryCount + category;
            if (_dataPointCache == null)
            {
                _dataPointCache = new ChartDataPoint[Count];
            }
            return index;

        }

        /// <summary>
        /// Returns only points that have already been built. It gives null when the cache does not
        /// exist, the index is out of range, or the point has not been requested yet; it never
        /// builds one.
        /// </summary>
        internal ChartDataPoint GetPointAt(int index)
        {
            if (_dataPointCache == null || index < 0 || index >= _dataPointCache.Length)
                return null;
            return _dataPointCache[index];
        }

        #endregion


        #region Implementation of IEnumerable

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<IChartDataPoint> GetEnumerator()
        {
            // Series is the outer loop and category the inner one, so items come out in flat index
            // order. Enumerating builds every point in the grid.
            for (int series = 0; series < SeriesCount; series++)
            {
                for (int category = 0; category < CategoryCount; category++)
                {
                    yield return this[series, category];
                }
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
