using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>Contents a search for non-empty cells leaves out (a cell with nothing else counts as empty).</summary>
    [Flags]
    public enum ExcludeContents
    {
        Value = 1,
        Formula = 2,
        Tag = 4
    }

    /// <summary>Walks the cells that hold something, row by row; -1 when there is no further one.</summary>
    public interface IOptimizedEnumerationSupport2
    {
        int NextNonEmptyRow(int row);
        int NextNonEmptyColumnInRow(int row, int column);
    }

    /// <summary>The cell data of a sheet as its data model gives it.</summary>
    public abstract class BaseSheetDataModel : ISheetDataModel
    {
        public abstract bool IsEmpty();

        public abstract string GetNote(int row, int column);
    }

    /// <summary>
    /// The data model of a grid sheet: its cells' values, formulas and notes (grid cells hold no
    /// tag), searched for the next cell that holds something.
    /// </summary>
    public class DefaultSheetDataModel : BaseSheetDataModel, IExpressionSupport, IOptimizedEnumerationSupport2, INameSupport
    {
        private readonly SheetView sheet;

        internal DefaultSheetDataModel(SheetView sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>The sheet whose cells the model holds (references to the model name it).</summary>
        internal SheetView Sheet => sheet;

        public override string GetNote(int row, int column) => sheet.Find(row, column)?.Note;

        public override bool IsEmpty() => sheet.NextCell(-1, -1, false, data => Holds(data, 0)) == -1;

        /// <summary>The cell's formula; rows (column -1) hold none of their own.</summary>
        public string GetFormula(int row, int column) => (column < 0 ? null : sheet.Find(row, column)?.Formula) ?? string.Empty;

        /// <summary>The first row after the given one with a cell that holds contents other than those excluded; -1 none.</summary>
        public int NextNonEmptyRow(int row, ExcludeContents exclude) => sheet.NextCell(row, -1, false, data => Holds(data, exclude));

        /// <summary>The first column after the given one in the row whose cell holds contents other than those excluded; -1 none.</summary>
        public int NextNonEmptyColumnInRow(int row, int column, ExcludeContents exclude) => sheet.NextCell(row, column, true, data => Holds(data, exclude));

        /// <summary>The nearest row before the given one (-1: the last row and before) with such a cell; -1 none.</summary>
        public int PreviousNonEmptyRow(int row, ExcludeContents exclude) => sheet.PreviousCell(row, -1, false, data => Holds(data, exclude));

        /// <summary>The nearest column before the given one (-1: the last column and before) in the row with such a cell; -1 none.</summary>
        public int PreviousNonEmptyColumnInRow(int row, int column, ExcludeContents exclude) => sheet.PreviousCell(row, column, true, data => Holds(data, exclude));

        public int NextNonEmptyRow(int row) => NextNonEmptyRow(row, 0);

        public int NextNonEmptyColumnInRow(int row, int column) => NextNonEmptyColumnInRow(row, column, 0);

        /// <summary>The cells that hold a note.</summary>
        public IOptimizedEnumerationSupport2 EnumNotes => new NoteEnumerator(sheet);

        private static bool Holds(SheetView.CellData data, ExcludeContents exclude)
        {
            return (data.Value != null && (exclude & ExcludeContents.Value) == 0)
                || (data.Formula != null && (exclude & ExcludeContents.Formula) == 0)
                || !string.IsNullOrEmpty(data.Note);
        }

        private sealed class NoteEnumerator : IOptimizedEnumerationSupport2
        {
            private readonly SheetView sheet;

            public NoteEnumerator(SheetView sheet)
            {
                this.sheet = sheet;
            }

            public int NextNonEmptyRow(int row) => sheet.NextCell(row, -1, false, data => !string.IsNullOrEmpty(data.Note));

            public int NextNonEmptyColumnInRow(int row, int column) => sheet.NextCell(row, column, true, data => !string.IsNullOrEmpty(data.Note));
        }
    }
}
