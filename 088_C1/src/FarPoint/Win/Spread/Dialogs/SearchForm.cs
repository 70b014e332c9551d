using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// The grid's Find dialog: OK finds the next cell of the active sheet, after the active cell row by row and
    /// round to the start, whose shown text holds the text asked for (case ignored), and makes it the active
    /// cell; when no cell holds it the dialog stays open.
    /// </summary>
    public class SearchForm : DialogForm
    {
        private readonly RalraNo spread;
        private readonly TextBox findWhat;

        public SearchForm(RalraNo spread, string text) : base("Find")
        {
            this.spread = spread;
            findWhat = AddField("FindWhat", new TextBox { Text = text ?? string.Empty });
        }

        protected override bool Apply()
        {
            SheetView sheet = spread.ActiveSheet;
            string text = findWhat.Text;
            if (sheet == null || text.Length == 0)
                return false;
            int rows = Math.Min(sheet.RowCount, sheet.GetLastNonEmptyRow(Model.NonEmptyItemFlag.Data) + 1);
            int columns = Math.Min(sheet.ColumnCount, sheet.GetLastNonEmptyColumn(Model.NonEmptyItemFlag.Data) + 1);
            if (rows <= 0 || columns <= 0)
                return false;
            int start = Math.Min(sheet.ActiveRowIndex, rows - 1) * columns + Math.Min(sheet.ActiveColumnIndex, columns - 1);
            for (int i = 1; i <= rows * columns; i++)
            {
                int index = (start + i) % (rows * columns);
                int row = index / columns, column = index % columns;
                if (sheet.GetText(row, column)?.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    sheet.SetActiveCell(row, column);
                    return true;
                }
            }
            return false;
        }
    }
}
