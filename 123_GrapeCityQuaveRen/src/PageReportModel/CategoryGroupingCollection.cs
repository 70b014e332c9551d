using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// The container that stores collection of the <see cref="PageReportModel.CategoryGrouping"/>
    /// </summary>
    [Serializable]
    public sealed class CategoryGroupingCollection : Collection<CategoryGrouping>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryGroupingCollection"/>
        /// </summary>
        public CategoryGroupingCollection()
        {
        }

        /// <summary>
        /// Adds many items to the collection
        /// </summary>
        /// <param name="collection"></param>
        public void AddRange(IEnumerable<CategoryGrouping> collection)
        {
            // A null sequence is ignored rather than rejected, so callers may pass an optional
            // source straight through.
            if ( collection == null )
            {
                return;
            }
            // Items go through Add one by one, so any insert behaviour of Collection<T> runs for
            // each item.
            foreach ( var c in collection )
            {
                Add(c);
            }
        }
    }
}
