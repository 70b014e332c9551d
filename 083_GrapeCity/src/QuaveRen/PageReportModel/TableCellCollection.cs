namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;

    /// <summary>
    /// Represents a collection of <see cref="TableCell"/>.
    /// </summary>
    [Serializable]
    public sealed class TableCellCollection : ItemCollection<TableCell>
    {
        /// <summary>
        /// Internal constructor, so only code inside this assembly can create a cell collection;
        /// callers outside it reach one through its owner.
        /// </summary>
        internal TableCellCollection()
        {
        }
    }
}
