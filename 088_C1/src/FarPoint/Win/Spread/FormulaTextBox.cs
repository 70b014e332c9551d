using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The formula bar's editor: shows the active cell of the attached grid's active sheet, its formula (with "=") or
    /// else its text, read-only where the grid would not edit the cell. Enter puts what was typed into the cell (text
    /// starting with "=" as a formula); Escape, or text the cell refuses, shows the cell again.
    /// </summary>
    public class FormulaTextBox : FarPoint.Win.Spread.Controls.RichTextBoxEx
    {

        /// <summary>Follows the grid's active cell (the user's moves, the end of cell editing, a change of active sheet); null detaches.</summary>
        public void Attach(RalraNo spread)
        {
            Detach();
            Spread = spread;
            if (spread == null)
                return;
            spread.LeaveCell += OnLeaveCell;
            spread.EditModeOff += OnCellChanged;
            spread.ActiveSheetChanged += OnCellChanged;
            ShowActiveCell();
        }

        /// <summary>Stops following the grid and empties the box.</summary>
        public void Detach()
        {
            if (Spread == null)
                return;
            Spread.LeaveCell -= OnLeaveCell;
            Spread.EditModeOff -= OnCellChanged;
            Spread.ActiveSheetChanged -= OnCellChanged;
            Spread = null;
            Text = string.Empty;
        }

        // LeaveCell comes before the move (a handler may still cancel it): the cell is read once the move is done.
        private void OnLeaveCell(object sender, LeaveCellEventArgs e) => Spread.BeginInvoke(new System.Action(ShowActiveCell));

        private void OnCellChanged(object sender, EventArgs e) => ShowActiveCell();

        private void ShowActiveCell()
        {
            SheetView sheet = Spread?.ActiveSheet;
            Cell cell = sheet?.ActiveCell;
            if (cell == null)
            {
                Text = string.Empty;
                ReadOnly = true;
                return;
            }
            int row = sheet.ActiveRowIndex, column = sheet.ActiveColumnIndex;
            string formula = sheet.GetFormula(row, column);
            Text = formula.Length > 0 ? "=" + formula : sheet.GetText(row, column);
            // the grid's own rule for opening its editor on a cell
            ReadOnly = !sheet.CanEdit || sheet.Protect && cell.Locked;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (Spread != null && (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape))
            {
                SheetView sheet = Spread.ActiveSheet;
                if (e.KeyCode == Keys.Enter && !ReadOnly && sheet != null)
                {
                    try
                    {
                        if (Text.StartsWith("=", StringComparison.Ordinal))
                            sheet.SetFormula(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, Text);
                        else
                            sheet.SetText(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, Text);
                    }
                    catch (FormatException)
                    {
                        // the cell keeps what it held
                    }
                }
                ShowActiveCell();
                e.Handled = e.SuppressKeyPress = true;
            }
            base.OnKeyDown(e);
        }
    }
}
