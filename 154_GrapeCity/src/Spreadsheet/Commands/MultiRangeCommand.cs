using System.ComponentModel;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>Provides support for commands that work in several ranges.</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class MultiRangeCommand : RangeCommand
    {
        private Reference[] _references;

        /// <summary>
        /// Initializes a new instance of the MultiRangeCommand class with the specified parameters.
        /// </summary>
        /// <param name="worksheet">Worksheet that contains the region.</param>
        /// <param name="row">The row index to start the selection. (0-based).</param>
        /// <param name="column">The column index to start the selection. (0-based).</param>
        /// <param name="row2">The row index to end the selection. (0-based).</param>
        /// <param name="column2">The column index to end the selection. (0-based).</param>
        protected MultiRangeCommand(Worksheet worksheet, int row, int column, int row2, int column2)
            : base(worksheet, row, column, row2, column2)
        {
            // A single range is kept as a one-item array, so SelectionCount is 1 and this[0]
            // matches the Row, Column, Row2 and Column2 properties.
            this._references = new Reference[] { new Reference(row, column, row2, column2) };
        }

        /// <summary>
        /// Initializes a new instance of the MultiRangeCommand class with the specified parameters.
        /// </summary>
        /// <param name="worksheet">Worksheet that contains the region.</param>
        /// <param name="references">Array of the Reference.</param>
        protected MultiRangeCommand(Worksheet worksheet, Reference[] references)
            : base(worksheet, references[0].Row, references[0].Column, references[0].Row2, references[0].Column2)
        {
            // The caller's array is kept as is, so later changes on either side are seen by both.
            this._references = references;
        }

        private protected override CommandResult CreateExecutionResult()
        {
             // The result carries all selection ranges, not only the first one.
             return new CommandResult(true, CommandActions.None, targetWorksheet, this._references);
        }

        /// <summary>
        /// Gets number of selection ranges
        /// </summary>
        /// <returns>Number of selection ranges</returns>
        public int SelectionCount
        {
            get
            {
                return this._references.Length;
            }
        }
        /// <summary>
        /// Gets the selection range at the specified index.
        /// </summary>
        /// <param name="index">The index of the selection range.</param>
        public Reference this[int index]
        {
            get
            {
                return this._references[index];
            }
            internal set
            {
                // Changing an item here does not update Row, Column, Row2 or Column2.
                this._references[index] = value;
            }
        }
        /// <summary>
        /// Gets the selection ranges.
        /// </summary>
        /// <returns>The selection ranges.</returns>
        internal Reference[] GetReferences()
        {
            return this._references;
        }
    }
}
