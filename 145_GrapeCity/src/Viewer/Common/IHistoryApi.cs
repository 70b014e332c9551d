namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// Object that represents a document history.
    /// </summary>
    public interface IHistoryApi
    {
        /// <summary>
        /// Number of entries in the history.
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Index of the current entry within Count.
        /// </summary>
        int Position { get; }

        void MoveNext();

        void MovePrev();

        /// <summary>
        /// Empties the history.
        /// </summary>
        void Clear();
    }
}
