using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// A read-only list of document items with direct access to its first and last item.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public interface IContentList<T> : IReadOnlyList<T> where T : class
    {
        /// <summary>
        /// Gets the first item, or null if the list is empty.
        /// </summary>
        T First { get; }

        /// <summary>
        /// Gets the last item, or null if the list is empty.
        /// </summary>
        T Last { get; }
    }
}
