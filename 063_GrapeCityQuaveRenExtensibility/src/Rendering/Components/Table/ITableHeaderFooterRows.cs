using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
    /// <summary>
    /// Represents header or footer rows of a table or a group.
    /// </summary>
    public interface ITableHeaderFooterRows : ITableRowCollection, IItemCollection<ITableRow>, IEnumerable<ITableRow>, IEnumerable
    {
        /// <summary>
        /// Gets a value indicating whether the rows repeat on a new page.
        /// </summary>
        bool RepeatOnNewPage { get; }

        /// <summary>
        /// Gets a value indicating whether the rows are printed at the bottom.
        /// </summary>
        bool PrintAtBottom { get; }
    }
}
