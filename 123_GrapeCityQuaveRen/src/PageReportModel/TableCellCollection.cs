using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A collection of TableCells.
    /// </summary>
    [Serializable]
    public sealed class TableCellCollection : ItemCollection<TableCell>
    {
        /// <summary>
        /// Internal constructor, so only this model creates cell collections.
        /// </summary>
        internal TableCellCollection() : base()
        {
        }
    }
}
