namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    [Serializable]
    public sealed class StaticMemberCollection : Collection<StaticMember>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StaticMemberCollection"/> class.
        /// </summary>
        public StaticMemberCollection()
        {
        }

        /// <summary>
        /// Adds range of <see cref="StaticMember"/> instances to the collection.
        /// </summary>
        /// <param name="collection">The collection of <see cref="StaticMember"/> instances.</param>
        public void AddRange(IEnumerable<StaticMember> collection)
        {
            // A null source is ignored rather than rejected. Each item goes through Add, so
            // Collection overrides run for each one.
            if (collection == null)
            {
                return;
            }

            foreach (var staticMember in collection)
            {
                Add(staticMember);
            }
        }
    }
}
