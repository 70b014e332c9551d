namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents an interface for selecting elements in a collection.
    /// </summary>
    internal interface IIndexPredicate
    {
        /// <summary>
        /// Determines whether an element is selected in a collection.
        /// </summary>
        /// <param name="index">
        /// The index of the element to be tested for selection in a collection.
        /// </param>
        /// <returns>
        /// Returns <see langword="true"/> if <paramref name="index"/> represents a selected element;
        /// otherwise, <see langword="false"/>.
        /// </returns>
        bool IsMatch(int index);
    }
}
