namespace GrapeCity.QuaveRen.PageReportModel
{
    using System.Collections.Generic;

	/// <summary>
    /// Represents a collection of <see cref="TableColumn"/>.
    /// </summary>
    [System.Serializable]
    public sealed class TableColumnCollection : System.Collections.ObjectModel.Collection<TableColumn>
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumnCollection"/> class.
        /// </summary>
        public TableColumnCollection()
        {
        }

        /// <summary>
        /// Adds a range of objects to the collection.
        /// </summary>
        public void AddRange(IEnumerable<TableColumn> collection)
        {
            // A null sequence is treated as empty: nothing is added and no exception is thrown.
            if (collection == null)
            {
                return;
            }

            // Items are added one at a time through Add, so they keep their source order and
            // duplicates or null entries are added as given.
            foreach (var item in collection)
            {
                this.Add(item);
            }
        }
    }
}
