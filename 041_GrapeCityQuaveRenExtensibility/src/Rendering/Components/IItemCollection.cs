using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Collection of the fixed page content pages. Allows to iterate content pages
    /// and gives page count without loading actual pages.
    /// </summary>
    public interface IItemCollection<T> : IEnumerable<T>
    {
        /// <summary>
        /// Count gives the number of items without loading them, as the summary of this interface
        /// states.
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Index runs from zero to Count minus one.
        /// </summary>
        T this[int index] { get; }
    }
}
