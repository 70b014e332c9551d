namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;

    /// <summary>
    /// Represents a collection of RowGroupings.
    /// </summary>
    [Serializable]
    public sealed class RowGroupingCollection : ItemCollection<RowGrouping>
    {
        /// <summary>
        /// Creates a new collection of rows grouping.
        /// </summary>
        /// <returns></returns>
        public static RowGroupingCollection Create()
        {
            // The constructor is internal, so code outside this assembly creates instances through
            // this factory.
            return new RowGroupingCollection();
        }

        internal RowGroupingCollection()
        {
        }
    }
}
