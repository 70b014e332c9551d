using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
    /// <summary>
    /// Represents a collection of table columns.
    /// </summary>
    public interface ITableColumnCollection : IEnumerable<ITableColumn>, ICollection, IEnumerable
    {
        /// <summary>
        /// Gets the column at the given index.
        /// </summary>
        ITableColumn this[int index] { get; }
    }
}
