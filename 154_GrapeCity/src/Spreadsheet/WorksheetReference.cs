using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A block of cells together with the worksheet it is on. The worksheet may be null for a
    /// reference that names no sheet; callers then fall back to their own worksheet.
    /// </summary>
    public struct WorksheetReference
    {
        /// <summary>
        /// No worksheet and no cells.
        /// </summary>
        public static readonly WorksheetReference Empty = new WorksheetReference(null, Reference.Empty);

        internal IWorksheet _worksheet;
        internal Reference _range;

        public WorksheetReference(IWorksheet worksheet, Reference range)
        {
            _worksheet = worksheet;
            _range = range;
        }

        internal WorksheetReference(IWorksheet worksheet, ref Reference range) : this(worksheet, range)
        {
        }

        public WorksheetReference(IWorksheet worksheet, int row, int column) : this(worksheet, new Reference(row, column))
        {
        }

        public WorksheetReference(IWorksheet worksheet, int row, int column, int row2, int column2) : this(worksheet, new Reference(row, column, row2, column2))
        {
        }

        public IWorksheet Worksheet => _worksheet;

        internal Worksheet WorksheetInternal { get => _worksheet as Worksheet; set => _worksheet = value; }

        public Reference Range => _range;

        public int Row => _range.Row;
        public int Column => _range.Column;
        public int Row2 { get => _range.Row2; internal set => _range.Row2 = value; }
        public int Column2 => _range.Column2;

        /// <summary>
        /// True when no cells are referenced (a reference without a worksheet but with cells is
        /// not empty).
        /// </summary>
        public bool IsEmpty => _range.IsEmpty();

        /// <summary>
        /// Orders two references by place, as the note and comment searches walk: the sheet's index,
        /// then the row, then the column; negative when the first comes first, 0 at the same cell.
        /// </summary>
        public static int CompareLocation(WorksheetReference first, WorksheetReference second)
        {
            int result = (first.WorksheetInternal?.Index ?? -1).CompareTo(second.WorksheetInternal?.Index ?? -1);
            if (result == 0)
                result = first.Row.CompareTo(second.Row);
            return result != 0 ? result : first.Column.CompareTo(second.Column);
        }

        /// <summary>
        /// Whether the reference points at cells of a live worksheet; to navigate to it the
        /// worksheet must also be visible.
        /// </summary>
        internal bool IsValid(bool navigate)
        {
            var worksheet = WorksheetInternal;
            if (worksheet == null || worksheet.IsDisposed || !_range.IsValid())
                return false;
            return !navigate || worksheet.Visible == SheetVisibility.Visible;
        }

        /// <summary>
        /// The reference as formula text in A1 or R1C1 style, absolute, as UIHelper.GetAddress
        /// writes it; null without a worksheet.
        /// </summary>
        internal string ToFormula(bool a1)
        {
            var ws = WorksheetInternal;
            if (ws == null || IsEmpty)
                return null;
            var reference = _range;
            var sb = StringBuilderCache.Acquire();
            if (reference.IsOneCell())
            {
                var cell = new GrapeCity.CalcEngine.CellReference(reference.Row, reference.Column, CellRelation.Absolute);
                if (a1)
                    FormulaEngine.UnparseA1Reference(cell, sb, ws, null);
                else
                    FormulaEngine.UnparseR1C1Reference(cell, sb, ws, null);
            }
            else
            {
                RangeReference range;
                if (reference.Row < 0)
                    range = new RangeReference(-1, reference.Column, CellRelation.Absolute, -1, reference.Column2, CellRelation.Absolute);
                else if (reference.Column < 0)
                    range = new RangeReference(reference.Row, -1, CellRelation.Absolute, reference.Row2, -1, CellRelation.Absolute);
                else
                    range = new RangeReference(reference.Row, reference.Column, CellRelation.Absolute, reference.Row2, reference.Column2, CellRelation.Absolute);
                if (a1)
                    FormulaEngine.UnparseA1Reference(range, sb, ws, null);
                else
                    FormulaEngine.UnparseR1C1Reference(range, sb, ws, null);
            }
            return StringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// Evaluates a parsed formula (a linked cell, a list fill range) on the worksheet and,
        /// when it yields a single reference, returns it with the sheet it names (an external
        /// sheet counts only when linked to an open sheet; no sheet leaves the worksheet null).
        /// </summary>
        internal static bool TryGetSourceReference(Expression expression, ref WorksheetReference result, Worksheet worksheet, bool allowSideEffects)
        {
            if (expression == null || worksheet == null)
                return false;
            worksheet.Evaluate(0, 0, expression, out var value, true); // raw: the reference itself, not its cell's value
            if (value == null || value.ValueType != ValueType.Reference)
                return false;
            var source = value.GetReferenceSource(null);
            IWorksheet sheet = source as Worksheet;
            if (sheet == null && source is ExternalWorksheet external)
            {
                if (!external.IsLinked())
                    return false;
                sheet = external._associatedWorksheet;
            }
            var reference = value.GetReference(null);
            result = new WorksheetReference(sheet, reference.IsEmpty() ? Reference.Empty : new Reference(reference.Row, reference.Column, reference.Row2, reference.Column2));
            return true;
        }
    }
}
