/*
 * A list of table columns that adds a bulk AddRange to Collection<TableColumn>.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Strong-typed collection of table columns.
    /// </summary>
    [Serializable]
    public sealed class TableColumnCollection : Collection<TableColumn>
    {
        public TableColumnCollection()
        {
        }

        /// <summary>
        /// A null source is ignored rather than throwing. Items go through Add one at a time, with
        /// no duplicate check.
        /// </summary>
        public void AddRange(IEnumerable<TableColumn> collection)
        {
            if (collection == null)
                return;

            foreach (var c in collection)
                Add(c);
        }
    }
}
