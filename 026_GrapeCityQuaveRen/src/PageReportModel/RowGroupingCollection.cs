namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// The sorted collection of <see cref="RowGrouping"/> instances.
    /// </summary>
    [System.Serializable]
    public sealed class RowGroupingCollection : ItemCollection<RowGrouping>
    {
        /// <summary>
        /// Creates the instance on demand.
        /// </summary>
        /// <remarks>
        /// Utility method that is used by object binding engine to create a <see cref="RowGroupingCollection"/> instance
        /// on demand at run-time.
        /// </remarks>
        /// <returns>
        /// A new instance of <see cref="RowGroupingCollection"/>.
        /// </returns>
        public static RowGroupingCollection Create()
        {
            // The constructor is internal, so outside code has to create instances through this
            // factory.
            return new RowGroupingCollection();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RowGroupingCollection"/> class using the default settings.
        /// </summary>
        internal RowGroupingCollection() : base()
        {
        }
    }
}
