namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents the collection of <see cref="SeriesGrouping"/>.
    /// </summary>
    [Serializable]
    public sealed class SeriesGroupingCollection : Collection<SeriesGrouping>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesGroupingCollection"/> class.
        /// </summary>
        public SeriesGroupingCollection()
        {
        }

        /// <summary>
        /// Adds range of <see cref="SeriesGrouping"/> instances to the collection.
        /// </summary>
        /// <param name="collection">The collection of <see cref="SeriesGrouping"/> instances.</param>
        public void AddRange(IEnumerable<SeriesGrouping> collection)
        {
            // A null source is ignored rather than rejected. Items are added one at a time, so
            // Collection overrides such as InsertItem run for each one.
            if (collection == null)
            {
                return;
            }

            foreach (var seriesGrouping in collection)
            {
                Add(seriesGrouping);
            }
        }
    }
}
