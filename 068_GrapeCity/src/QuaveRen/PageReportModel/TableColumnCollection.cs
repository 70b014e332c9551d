using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents collection of TableColumn elements.
	/// </summary>
	[System.Serializable]
	public sealed class TableColumnCollection : Collection<TableColumn>
	{
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumnCollection"/> class.
        /// </summary>
        public TableColumnCollection() : base() { }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Adds a collection of all TableColumn objects to the end of the TableColumnCollection.
        /// </summary>
        /// <param name="collection"></param>
        public void AddRange(IEnumerable<TableColumn> collection)
        {
            // A null collection is ignored instead of throwing, so nothing is added.
            if (collection == null) return;
            foreach (var columnCollection in collection) Add(columnCollection);
        }

        #endregion Methods
    }
}
