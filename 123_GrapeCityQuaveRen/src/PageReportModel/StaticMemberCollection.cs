using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents <see cref="PageReportModel.StaticMember"/> collection.
    /// </summary>
    [Serializable]
    public sealed class StaticMemberCollection : Collection<StaticMember>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StaticMemberCollection"/> class.
        /// </summary>
        public StaticMemberCollection()
        { }

        /// <summary>
        /// Copies the elements of the specified collection to the end of the <see cref="StaticMemberCollection"/>.
        /// </summary>
        /// <param name="collection">The collection whose elements should be added to the end of the <see cref="StaticMemberCollection"/>.</param>
        public void AddRange(IEnumerable<StaticMember> collection)
        {
            // A null source is treated as empty and leaves the collection unchanged.
            if (collection == null)
                return;

            // Adding one item at a time keeps the source order and lets any insertion rules of the
            // collection apply to each item.
            foreach (var item in collection)
                Add(item);
        }
    }
}
