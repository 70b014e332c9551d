using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Inserts cells at the worksheet's selection (whole rows, whole columns, or cells shifted down
    /// or right), the copied cells of a source block going into them when asked; the insert twin of
    /// <see cref="DeleteCellsRangeCommand"/>. Undo deletes the inserted cells again, shifting the rest back.
    /// </summary>
    /// <remarks>
    /// This type is for using internally. Do not use it directly.
    /// </remarks>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed partial class ClipboardInsertCommand : Command
    {
        private readonly Worksheet _sourceWorksheet;
        private readonly int _sourceRow, _sourceColumn;
        private readonly ManipulationOptions _options;
        private readonly bool _copySource;
        private InsertShiftDirection? _direction;
        private Reference _range;
        private bool _done;

        private ClipboardInsertCommand(IWorksheet sourceWorksheet, int sourceRow, int sourceColumn, IWorksheet targetWorksheet,
            ManipulationOptions options, bool copySource, InsertShiftDirection? direction)
            : base(targetWorksheet)
        {
            _sourceWorksheet = sourceWorksheet as Worksheet;
            _sourceRow = sourceRow;
            _sourceColumn = sourceColumn;
            _options = options;
            _copySource = copySource;
            _direction = direction;
            UndoSupport = UndoSupport.Supported;
        }

        /// <summary>Inserts whole rows over the selected rows.</summary>
        public static ClipboardInsertCommand InsertRows(IWorksheet worksheet)
            => new ClipboardInsertCommand(worksheet, 0, 0, worksheet, ManipulationOptions.All, false, InsertShiftDirection.EntireRow);

        /// <summary>Inserts whole columns over the selected columns.</summary>
        public static ClipboardInsertCommand InsertColumns(IWorksheet worksheet)
            => new ClipboardInsertCommand(worksheet, 0, 0, worksheet, ManipulationOptions.All, false, InsertShiftDirection.EntireColumn);

        /// <summary>
        /// Inserts cells of the selection's size at the target worksheet's selection, shifting by
        /// direction (Default: by the selection's shape, a cell block down). With copySource the
        /// source block at sourceRow/sourceColumn, of the same size, is copied into them with options.
        /// The last argument is not read: no caller shows its meaning.
        /// </summary>
        public static ClipboardInsertCommand InsertCells(IWorksheet sourceWorksheet, int sourceRow, int sourceColumn, IWorksheet targetWorksheet,
            ManipulationOptions options, bool copySource, InsertShiftDirection direction, bool unused)
            => new ClipboardInsertCommand(sourceWorksheet, sourceRow, sourceColumn, targetWorksheet, options, copySource,
                direction == InsertShiftDirection.Default ? (InsertShiftDirection?)null : direction);

        /// <summary>
        /// The delete command's checks of the view's selections (tables and pivot tables split, mixed
        /// or overlapping selections) for the shift the insert makes; a null direction is filled in
        /// for a selection of whole rows or columns.
        /// </summary>
        public static bool CanExecute(IWorksheet worksheet1, out string errorMessage, ref InsertShiftDirection? direction)
        {
            Worksheet worksheet = worksheet1 as Worksheet;
            DeleteShiftDirection? shift = null;
            switch (direction)
            {
                case InsertShiftDirection.ShiftDown: shift = DeleteShiftDirection.ShiftUp; break;
                case InsertShiftDirection.ShiftToRight: shift = DeleteShiftDirection.ShiftToLeft; break;
                case InsertShiftDirection.EntireRow: shift = DeleteShiftDirection.EntireRow; break;
                case InsertShiftDirection.EntireColumn: shift = DeleteShiftDirection.EntireColumn; break;
            }
            bool result = DeleteCellsRangeCommand.InternalCanExecute(worksheet, out errorMessage, ref shift, worksheet.View.GetExecuteCommandSelections(false));
            if (direction == null && shift != null)
                direction = shift == DeleteShiftDirection.EntireRow ? InsertShiftDirection.EntireRow : InsertShiftDirection.EntireColumn;
            return result;
        }

        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            Worksheet worksheet = targetWorksheet;
            if (!redo)
            {
                if (!CanExecute(worksheet, out string errorMessage, ref _direction))
                {
                    commandResult = CommandResult.Fail(errorMessage);
                    return;
                }
                Reference[] selections = worksheet.View.GetExecuteCommandSelections(true);
                _range = Reference.Union(selections, selections.Length);
                if (_direction == null)
                    _direction = InsertShiftDirection.ShiftDown;
            }
            IRange range = worksheet.Range(_range);
            range.Insert(_direction.Value);
            if (_copySource && _sourceWorksheet != null)
                _sourceWorksheet.Copy(_sourceRow, _sourceColumn, range.Row, range.Column, range.RowCount, range.ColumnCount, _options, worksheet);
            _done = true;
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            if (!_done)
                return CommandResult.Failed;
            DeleteShiftDirection shift;
            switch (_direction.Value)
            {
                case InsertShiftDirection.ShiftDown: shift = DeleteShiftDirection.ShiftUp; break;
                case InsertShiftDirection.ShiftToRight: shift = DeleteShiftDirection.ShiftToLeft; break;
                case InsertShiftDirection.EntireRow: shift = DeleteShiftDirection.EntireRow; break;
                default: shift = DeleteShiftDirection.EntireColumn; break;
            }
            targetWorksheet.Range(_range).Delete(shift);
            _done = false;
            return CommandResult.Succeed;
        }

        /// <summary>
        /// Cells inside a table are deleted (action 0, the code DeleteCellsRangeCommand passes) or
        /// inserted only as whole table rows or columns: a range in one table's data rows that
        /// spans its width gives the table's RemoveRows/InsertRows command, one in its columns that
        /// spans its data rows gives RemoveColumns/InsertColumns (indices relative to the data
        /// body and the first column). Otherwise null, and the cell command runs; table is the
        /// table the range lies in, if any.
        /// </summary>
        internal static TableActionsCommand GetTableActionCommand(int action, Worksheet sourceWorksheet, int sourceRow, int sourceColumn, Worksheet worksheet, int row, int column, int rowCount, int columnCount, out Table table)
        {
            table = null;
            int row2 = row + rowCount - 1;
            int column2 = column + columnCount - 1;
            Table[] tables;
            if (worksheet._listTables == null || (tables = worksheet._listTables.Query(row, column, row2, column2, true)).Length != 1)
                return null;
            Table t = tables[0];
            Reference r = t._rangeRef;
            if (row < r.Row || row2 > r.Row2 || column < r.Column || column2 > r.Column2)
                return null;
            table = t;
            int dataRow = r.Row + t._headerRowCount;
            int dataRow2 = r.Row2 - t._totalsRowCount;
            if (column == r.Column && column2 == r.Column2 && row >= dataRow && row2 <= dataRow2)
                return new TableActionsCommand(t, row - dataRow, rowCount, action == 0 ? TableActions.RemoveRows : TableActions.InsertRows);
            if (row <= dataRow && row2 >= dataRow2)
                return new TableActionsCommand(t, column - r.Column, columnCount, action == 0 ? TableActions.RemoveColumns : TableActions.InsertColumns);
            return null;
        }

        /// <summary>
        /// Orders ranges by their last column (ColumnComparer) or last row (RowComparer), so a
        /// shift done from the last range back leaves the ranges before it where they were.
        /// </summary>
        internal sealed class LastRowOrColumnComparer : IComparer<Reference>
        {
            internal static readonly LastRowOrColumnComparer ColumnComparer = new LastRowOrColumnComparer(false);
            internal static readonly LastRowOrColumnComparer RowComparer = new LastRowOrColumnComparer(true);

            private readonly bool _byRow;

            private LastRowOrColumnComparer(bool byRow)
            {
                _byRow = byRow;
            }

            public int Compare(Reference x, Reference y)
            {
                return _byRow ? x.Row2.CompareTo(y.Row2) : x.Column2.CompareTo(y.Column2);
            }
        }
    }
}
