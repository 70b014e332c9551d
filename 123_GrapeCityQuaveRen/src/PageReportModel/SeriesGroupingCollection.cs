namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents a collection of SeriesGrouping instances.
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
        /// Adds a range of elements to the collection.
        /// </summary>
        /// <param name="collection">The collection.</param>
        public void AddRange(IEnumerable<SeriesGrouping> collection)
        {
            // A null range is ignored instead of throwing. Items go through Add one by one, so any
            // insert override in the collection runs for each of them.
            if (collection == null)
            {
                return;
            }

            foreach (SeriesGrouping item in collection)
            {
                this.Add(item);
            }
        }
    }
}
