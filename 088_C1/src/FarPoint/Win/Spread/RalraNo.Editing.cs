using System;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win;

namespace FarPoint.Win.Spread
{
    public delegate void EditModeStartingEventHandler(object sender, EditModeStartingEventArgs e);

    /// <summary>The cell editor is about to open; Cancel keeps it closed.</summary>
    public class EditModeStartingEventArgs : CancelEventArgs
    {
    }

    public delegate void LeaveCellEventHandler(object sender, LeaveCellEventArgs e);

    /// <summary>The user moves the active cell away; Cancel keeps it where it is.</summary>
    public class LeaveCellEventArgs : CancelEventArgs
    {
    }

    public delegate void DialogKeyEventHandler(object sender, DialogKeyEventArgs e);

    /// <summary>A dialog key (arrows, Enter, Escape, Tab ...) reaches the grid; Handled stops the grid's own handling.</summary>
    public class DialogKeyEventArgs : EventArgs
    {
        public DialogKeyEventArgs(Keys keyData)
        {
            KeyData = keyData;
        }

        public Keys KeyData { get; }
        public Keys KeyCode => KeyData & Keys.KeyCode;
        public bool Handled { get; set; }
    }

    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

    /// <summary>The grid could not do what the user asked (text a cell refuses, for one); Cancel keeps the grid from reporting it itself.</summary>
    public class ErrorEventArgs : CancelEventArgs
    {
        public ErrorEventArgs(Exception exception, string errorMessage)
        {
            Exception = exception;
            ErrorMessage = errorMessage;
        }

        public Exception Exception { get; }
        public string ErrorMessage { get; }
    }

    /// <summary>The cell editor as the wrapper sees it: its control, its events and the editing options.</summary>
    public partial class RalraNo : IWindowlessChildSupport
    {
        private ElementWindowless activeWindowlessObject;

        public event EditModeStartingEventHandler EditModeStarting;
        public event EventHandler EditModeOn;
        public event EventHandler EditModeOff;
        public event LeaveCellEventHandler LeaveCell;
        public event DialogKeyEventHandler DialogKey;

        /// <summary>Raised when the user's input fails (the editor then stays open); the grid shows no report of its own.</summary>
        public event ErrorEventHandler Error;

        /// <summary>The user moved the active cell (the new cell is the selection).</summary>
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>The control that edits the active cell, or null when no cell is edited.</summary>
        public Control EditingControl => editor;

        /// <summary>The control that edits text now, in a cell or in the active windowless element (the grid edits cells only).</summary>
        public Control EditingControl2 => editor;

        /// <summary>Whether text is edited now, in a cell or in a windowless element.</summary>
        public bool EditMode2 => EditMode;

        /// <summary>The selected windowless element (shape, note, chart), or null.</summary>
        public ElementWindowless ActiveWindowlessObject
        {
            get { return activeWindowlessObject; }
            set
            {
                if (activeWindowlessObject == value)
                    return;
                activeWindowlessObject = value;
                Invalidate();
            }
        }

        /// <summary>Whether text typed into a cell that starts with "=" is taken as a formula; else it is stored as text.</summary>
        public bool AllowUserFormulas { get; set; } = true;

        /// <summary>Whether the editor opens with its text selected, so typing replaces it.</summary>
        public bool EditModeReplace { get; set; }

        /// <summary>Whether the editor opens again on the new active cell after the user moves on.</summary>
        public bool EditModePermanent { get; set; }

        /// <summary>Whether the editor may grow over the next empty cells while the text is longer than the cell.</summary>
        public bool AllowEditOverflow { get; set; }

        /// <summary>Whether the grid's changes are recorded for undo.</summary>
        public bool AllowUndo { get; set; } = true;

        /// <summary>The grid's commands by name (those of its root view).</summary>
        public ActionMap GetActionMap()
        {
            return GetRootWorkbook().GetActionMap();
        }

        /// <summary>Ends editing, keeping the text (see StopCellEditing).</summary>
        public bool StopEditing()
        {
            return StopCellEditing();
        }

        /// <summary>Ends editing, dropping the text.</summary>
        public void CancelEditing()
        {
            CancelCellEditing();
        }

        /// <summary>Raises Error for a failure of the user's input.</summary>
        private void RaiseError(Exception exception)
        {
            Error?.Invoke(this, new ErrorEventArgs(exception, exception.Message));
        }

        /// <summary>Raises EditModeStarting; false when a handler cancelled the editor.</summary>
        private bool RaiseEditModeStarting()
        {
            EditModeStartingEventArgs e = new EditModeStartingEventArgs();
            EditModeStarting?.Invoke(this, e);
            return !e.Cancel;
        }

        /// <summary>
        /// Moves the active cell for the user (a click on the active cell only ends editing): an
        /// open editor is closed (its text kept; text the cell refuses keeps it open and the cell),
        /// LeaveCell may keep the cell, and with EditModePermanent the editor opens again on the new cell.
        /// </summary>
        private void MoveActiveCell(int row, int column)
        {
            SheetView sheet = ActiveSheet;
            row = Math.Max(0, Math.Min(row, sheet.RowCount - 1));
            column = Math.Max(0, Math.Min(column, sheet.ColumnCount - 1));
            if (row == sheet.ActiveRowIndex && column == sheet.ActiveColumnIndex)
            {
                StopCellEditing();
                return;
            }
            bool reopen = EditModePermanent && EditMode;
            if (!StopCellEditing())
                return;
            LeaveCellEventArgs e = new LeaveCellEventArgs();
            LeaveCell?.Invoke(this, e);
            if (e.Cancel)
                return;
            sheet.SetActiveCell(row, column);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(GetRootWorkbook(), new FarPoint.Win.Spread.Model.CellRange(row, column, 1, 1)));
            if (reopen)
                StartCellEditing();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            DialogKeyEventArgs e = new DialogKeyEventArgs(keyData);
            DialogKey?.Invoke(this, e);
            return e.Handled || base.ProcessDialogKey(keyData);
        }
    }
}
