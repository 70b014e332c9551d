using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes a strongly typed <see cref="System.Collections.Generic.List{T}"/> of <see cref="ChartSeries"/> objects.
    /// </summary>
    [Serializable]
    public sealed class ChartSeriesCollection : Collection<ChartSeries>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChartSeriesCollection"/> class.
        /// </summary>
        public ChartSeriesCollection()
            : base()
        {
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the <see cref="ChartSeriesCollection"/>.
        /// </summary>
        /// <param name="collection">The collection whose elements should be added to the end of the <see cref="ChartSeriesCollection"/>.</param>
        public void AddRange(IEnumerable<ChartSeries> collection)
        {
            // A null source is ignored, not an error. Items are added one by one through Add, so
            // any item hooks on the collection run for each.
            if (collection == null)
                return;
            foreach(var item in collection)
                Add(item);
        }
    }
}
