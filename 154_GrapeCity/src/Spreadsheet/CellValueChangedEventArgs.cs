using System.Linq;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Contains data from <see cref="IWorkbookSet.CellValueChanged"/> event.
    /// </summary>
    public sealed class CellValueChangedEventArgs
    {
        private WorksheetReference[] _value;
        private int _count;

        /// <summary>
        /// The array may be longer than count; only the first count entries are changed cells, so
        /// Count bounds every lookup.
        /// </summary>
        internal CellValueChangedEventArgs(WorksheetReference[] references, int count)
        {
            _value = references;
            Count = count;
        }

        /// <summary>
        /// The cell counts changed.
        /// </summary>
        public int Count { get { return _count; } private set { _count = value; } }

        /// <summary>
        /// Gets the cell reference specified by index.
        /// </summary>
        /// <param name="index">Index of changed cell collection.</param>
        /// <param name="worksheet">Worksheet that has the changed cell reference index.</param>
        /// <returns><see cref="Reference"/> of changed cell.</returns>
        public Reference GetReference(int index, out IWorksheet worksheet)
        {
            // Out-of-range indexes, including negatives, do not throw: they yield a null worksheet
            // and Reference.Empty, so callers must check one of them.
            if (index >= 0 && index < Count)
            {
                WorksheetReference wsRef = _value[index];
                worksheet = wsRef.WorksheetInternal;
                return wsRef.Range;
            }
            else
            {
                worksheet = null;
                return Reference.Empty;
            }
        }
    }
}
