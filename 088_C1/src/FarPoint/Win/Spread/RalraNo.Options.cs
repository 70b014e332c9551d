using System;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    // 154's global CellRange (a document-library internal the grid sees) would hide the grid's own.
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>The kinds of selection the grid shades (the options dialog's numbers).</summary>
    [Flags]
    public enum SelectionBlockOptions
    {
        None = 0,
        Cells = 1,
        Rows = 2,
        Columns = 4,
        Sheet = 8
    }

    public partial class RalraNo
    {
        private bool retainSelectionBlock = true;
        private SelectionBlockOptions selectionBlockOptions = SelectionBlockOptions.Cells | SelectionBlockOptions.Rows | SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet;

        /// <summary>Whether the cell editor takes the clipboard keys (cut, copy, paste).</summary>
        public bool AutoClipboard { get; set; } = true;

        /// <summary>Whether the user may drag columns to other places (kept; the grid moves none by mouse).</summary>
        public bool AllowColumnMove { get; set; }

        /// <summary>Whether the user may drag rows to other places (kept; the grid moves none by mouse).</summary>
        public bool AllowRowMove { get; set; }

        /// <summary>Whether the user may zoom with the mouse wheel (kept; the grid zooms by its ZoomFactor only).</summary>
        public bool AllowUserZoom { get; set; } = true;

        /// <summary>Whether pasting into a larger selection repeats the clipboard to fill it (kept; the grid pastes once).</summary>
        public bool ClipboardPasteToFill { get; set; }

        /// <summary>Whether the click that gives the grid focus also moves the active cell.</summary>
        public bool MoveActiveOnFocus { get; set; } = true;

        /// <summary>Whether the selection stays shaded while the grid has no focus.</summary>
        public bool RetainSelectionBlock
        {
            get { return retainSelectionBlock; }
            set { retainSelectionBlock = value; Invalidate(); }
        }

        /// <summary>The kinds of selection shaded: a block of cells, whole rows, whole columns, the whole sheet.</summary>
        public SelectionBlockOptions SelectionBlockOptions
        {
            get { return selectionBlockOptions; }
            set { selectionBlockOptions = value; Invalidate(); }
        }

        /// <summary>Whether a selection is shaded now: the grid has focus or RetainSelectionBlock holds it, and its kind is in SelectionBlockOptions.</summary>
        internal bool ShadesSelection(SheetView sheet, CellRange selection)
        {
            if (!retainSelectionBlock && !ContainsFocus)
                return false;
            bool allRows = selection.Row <= 0 && selection.RowCount >= sheet.RowCount;
            bool allColumns = selection.Column <= 0 && selection.ColumnCount >= sheet.ColumnCount;
            SelectionBlockOptions kind = allRows && allColumns ? SelectionBlockOptions.Sheet
                : allColumns ? SelectionBlockOptions.Rows
                : allRows ? SelectionBlockOptions.Columns
                : SelectionBlockOptions.Cells;
            return (selectionBlockOptions & kind) != 0;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (!retainSelectionBlock)
                Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (!retainSelectionBlock)
                Invalidate();
        }
    }
}
