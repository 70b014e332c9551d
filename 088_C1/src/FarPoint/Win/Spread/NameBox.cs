using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The formula bar's name box: shows the active cell of the attached grid's active sheet ("B3"); Enter on a typed
    /// cell ("C5") makes it the active cell, Escape (or text that names no cell) shows the active cell again.
    /// </summary>
    public class NameBox : TextBox
    {
        private RalraNo spread;

        /// <summary>The grid the box follows, or null.</summary>
        public RalraNo Spread => spread;

        /// <summary>Follows the grid's active cell (the user's moves, a change of active sheet); null detaches.</summary>
        public void Attach(RalraNo spread)
        {
            Detach();
            this.spread = spread;
            if (spread == null)
                return;
            spread.LeaveCell += OnLeaveCell;
            spread.ActiveSheetChanged += OnActiveSheetChanged;
            ShowActiveCell();
        }

        /// <summary>Stops following the grid and empties the box.</summary>
        public void Detach()
        {
            if (spread == null)
                return;
            spread.LeaveCell -= OnLeaveCell;
            spread.ActiveSheetChanged -= OnActiveSheetChanged;
            spread = null;
            Text = string.Empty;
        }

        // LeaveCell comes before the move (a handler may still cancel it): the cell is read once the move is done.
        private void OnLeaveCell(object sender, LeaveCellEventArgs e) => spread.BeginInvoke(new System.Action(ShowActiveCell));

        private void OnActiveSheetChanged(object sender, EventArgs e) => ShowActiveCell();

        private void ShowActiveCell()
        {
            SheetView sheet = spread?.ActiveSheet;
            Text = sheet == null ? string.Empty : SheetView.ColumnName(sheet.ActiveColumnIndex) + (sheet.ActiveRowIndex + 1);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (spread != null && (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape))
            {
                SheetView sheet = spread.ActiveSheet;
                if (e.KeyCode == Keys.Enter && sheet != null && TryParseCell(Text.Trim(), out int row, out int column)
                    && row < sheet.RowCount && column < sheet.ColumnCount)
                    sheet.SetActiveCell(row, column);
                ShowActiveCell();
                e.Handled = e.SuppressKeyPress = true;
            }
            base.OnKeyDown(e);
        }

        /// <summary>Reads a cell in A1 form (column letters, then the row number from 1; "$" marks allowed), 0-based.</summary>
        private static bool TryParseCell(string text, out int row, out int column)
        {
            row = column = -1;
            int i = 0;
            if (i < text.Length && text[i] == '$')
                i++;
            int col = 0, letters = 0;
            for (; i < text.Length && char.IsLetter(text[i]) && text[i] < 128; i++, letters++)
                col = col * 26 + (char.ToUpperInvariant(text[i]) - 'A' + 1);
            if (i < text.Length && text[i] == '$')
                i++;
            if (letters == 0 || letters > 3 || !int.TryParse(text.Substring(i), System.Globalization.NumberStyles.None,
                System.Globalization.CultureInfo.InvariantCulture, out int number) || number < 1)
                return false;
            row = number - 1;
            column = col - 1;
            return true;
        }
    }
}
