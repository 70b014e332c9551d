using System.ComponentModel;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>Provides support for commands that work in a range.</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class RangeCommand : Command
    {
        private int _row;
        private int _column;
        private int _row2;
        private int _column2;

        /// <summary>Initializes a new instance of the RangeCommand class.</summary>
        protected RangeCommand(Worksheet worksheet, int row, int column, int row2, int column2)
            : base(worksheet)
        {
            this.Row = row;
            this.Column = column;
            this.Row2 = row2;
            this.Column2 = column2;
        }

        /// <summary>
        /// Creates and returns a copy of the command.
        /// </summary>
        /// <returns>The cloned command.</returns>
        public override Command Clone()
        {
            return this;
        }

        /// <summary>
        /// This function will be called at the beginning of Execute to determine whether to continue execution of the command.
        /// Also, you can override this to create a command object for later use(e.g. undo)
        /// </summary>
        /// <returns>The result of BeforeExecute.</returns>
        protected internal override CommandResult BeforeExecute(bool redo)
        {
            // Undo state is saved only on the first run, not on redo. Unlike the base class, this
            // override does not call OnRefineInputData.
            if (!redo && this.UndoSupport == UndoSupport.Supported)
                SaveUndoState();

            return CreateExecutionResult();
        }

        /// <summary>
        /// Copies all four bounds of range into the command, replacing the range given to the
        /// constructor.
        /// </summary>
        internal void SetRange(ref Reference range)
        {
            this.Row = range.Row;
            this.Column = range.Column;
            this.Row2 = range.Row2;
            this.Column2 = range.Column2;
        }

        /// <summary>
        /// Gets the cell upper start row.
        /// </summary>
        /// <value>
        /// The cell upper start row.
        /// </value>
        public int Row
        {
            get
            {
                return this._row;
            }
            internal set
            {
                this._row = value;
            }
        }

        /// <summary>
        /// Gets the cell left start columns.
        /// </summary>
        /// <value>
        /// The cell left start columns.
        /// </value>
        public int Column
        {
            get
            {
                return this._column;
            }
            internal set
            {
                this._column = value;
            }
        }

        /// <summary>
        /// Gets the cell lower end row.
        /// </summary>
        public int Row2
        {
            get
            {
                return this._row2;
            }
            internal set
            {
                this._row2 = value;
            }
        }

        /// <summary>
        /// Gets the cell right end column.
        /// </summary>
        public int Column2
        {
            get
            {
                return this._column2;
            }
            internal set
            {
                this._column2 = value;
            }
        }

        /// <summary>
        /// Gets number of rows.
        /// </summary>
        /// <value>Number of rows.</value>
        protected int RowCount
        {
            get
            {
                // Both bounds are inclusive, so rows 2 to 5 give 4. Row2 is expected to be at
                // least Row.
                return this.Row2 - this.Row + 1;
            }
        }

        /// <summary>
        /// Gets number of columns.
        /// </summary>
        /// <value>Number of columns.</value>
        protected int ColumnCount
        {
            get
            {
                // Both bounds are inclusive, so columns 0 to 0 give 1.
                return Column2 - Column + 1;
            }
        }
    }
}
