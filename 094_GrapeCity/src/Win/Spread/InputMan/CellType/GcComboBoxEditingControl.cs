using System;
using static GrapeCity.Win.MultiTouch.User32;
using FarPoint.Win.Touch;
using static FarPoint.Win.SuperEdit;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using ITouchEditor = FarPoint.Win.ITouchEditor;
    /// <summary>
    /// Supports using GcComboBox as an in-place editor in a Spread control.
    /// </summary>
    [ToolboxItem(false)]
    public class GcComboBoxEditingControl : GcComboBox, IShortcutControl, IEditorSupport, ITouchEditor, IInputScopeSupport, IDropDownEventSupport, IEditorModifiedStatusSupport2
    {
        private FarPoint.Win.Touch.MouseTapStylusStatusTracker _touchDeviceTracker;
        private bool firedGotFocus;
        private System.EventHandler _subEditorClosed;
        private GeneralEditor.SubEditorCancelEventHandler _subEditorOpening;
        private DropDownEventHandler _dropDownOpened;
        private GcShortcut _gcShortcut = new GcShortcut();
        private bool _allowClipboard = true;
        private AcceptsArrowKeys _macceptsArrowKeys = AcceptsArrowKeys.Always;
        [NonSerialized]
        private EditorBaseFocusCursorPosition _focusPos = EditorBaseFocusCursorPosition.SelectAll;
        /// <summary>
        /// Constructor
        /// </summary>
        public GcComboBoxEditingControl()
        {
            _touchDeviceTracker = new FarPoint.Win.Touch.MouseTapStylusStatusTracker();
            _touchDeviceTracker.Attach();
        }
        /// <summary>
        /// Raises the Leave event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        /// <remarks>
        /// Leave is raised when the control loses focus.
        /// </remarks>
        protected override void OnLeave(EventArgs e)
        {
            // Unsubscribing on Leave means only the focused editor reacts to device type changes
            // and updates its grippers.
            if (_touchDeviceTracker != null)
                _touchDeviceTracker.DeviceTypeChanged -= OnTouchDeviceTracker_DeviceTypeChanged;
            base.OnLeave(e);
        }
        /// <summary>
        /// Raises the Enter event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        /// <remarks>
        /// Enter is raised when the control receives focus.
        /// </remarks>
        protected override void OnEnter(EventArgs e)
        {
            // Subscribing on Enter is paired with the unsubscribe in OnLeave. The tracker itself
            // stays attached from construction until Dispose.
            if (_touchDeviceTracker != null)
                _touchDeviceTracker.DeviceTypeChanged += OnTouchDeviceTracker_DeviceTypeChanged;
            base.OnEnter(e);
        }
        internal MessageDeviceType internalDeviceType
        {
            get
            {
                // After Dispose the tracker is null, so reading this property then would throw.
                return _touchDeviceTracker.DeviceType;
            }
        }
        private void OnTouchDeviceTracker_DeviceTypeChanged(object sender, EventArgs e)
        {
            // Grippers are shown only for touch input. Mouse, pen or any other device type hides
            // them.
            if (internalDeviceType != MessageDeviceType.Touch)
                ShowGrippers = false;
            else
                ShowGrippers = true;
        }
        /// <summary>
        /// Gets a GcShortcut for this editor. 
        /// </summary>
        GcShortcut IShortcutControl.Shortcut
        {
            get { return _gcShortcut; }
        }
        /// <summary>
        /// Indicates how arrow keys are used when the GcComboBoxEditingControl is active.
        /// </summary>
        internal AcceptsArrowKeys AcceptsArrowKeys
        {
            get
            {
                return _macceptsArrowKeys;
            }
            set
            {
                _macceptsArrowKeys = value;
            }
        }
        /// <summary>
        /// Releases the unmanaged resources used by the ComboBoxEditingControl and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_touchDeviceTracker != null)
                {
                    // The handler is removed again here because Dispose can run without a Leave
                    // event first. The tracker is then detached and dropped, so any later Enter or
                    // Leave skips it through their null checks.
                    _touchDeviceTracker.DeviceTypeChanged -= OnTouchDeviceTracker_DeviceTypeChanged;
                    _touchDeviceTracker.Detach();
                    _touchDeviceTracker = null;
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Overridden to refresh the gripper state when the window position changes.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x0047: // WM_WINDOWPOSCHANGED
                    // The grippers are refreshed from the current device type whenever the window
                    // moves or resizes. Null arguments are acceptable because the handler ignores
                    // them.
                    if (_touchDeviceTracker != null)
                        OnTouchDeviceTracker_DeviceTypeChanged(null, null);
                    break;
                default:
                    break;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Overridden to process input keys
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool IsInputKey(Keys keyData)
        {
            bool validKeyUp = false;
            // Holds only when the combo box has a separate list (not Simple) and that list is
            // open. The PageUp, PageDown, Enter, Escape and C cases below count as editor keys
            // only in that state, so otherwise they go to the grid.
            bool dropDownEditor = this.DropDownStyle != ComboBoxStyle.Simple && this.DroppedDown;

            Keys key = keyData & Keys.KeyCode;
            // Plain arrow keys are settled by the AcceptsArrowKeys mode alone and never reach the
            // switch below. This means its Left and Right cases only ever matter for arrows that
            // carry modifiers.
            if (key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right)
            {
                bool isCtrlPressed = (keyData & Keys.Control) == Keys.Control;
                // This is always true inside this branch, so each mode depends only on whether
                // Ctrl is held.
                bool isArrowKey =  key == Keys.Right || key == Keys.Left || key == Keys.Up || key == Keys.Down;
                switch (_macceptsArrowKeys)
                {
                    case AcceptsArrowKeys.Off:
                        return false;
                    case AcceptsArrowKeys.NoEdit:
                        // NoEdit keeps arrows without Ctrl in the editor. Ctrl+arrow is returned
                        // as not an input key, so the grid can handle it.
                        return !isCtrlPressed && isArrowKey; 
                    case AcceptsArrowKeys.OnlyEdit:
                        // OnlyEdit is the reverse of NoEdit: only Ctrl+arrow stays in the editor,
                        // and plain arrows go to the grid.
                        return isCtrlPressed && isArrowKey; 
                    case AcceptsArrowKeys.Always:
                        return isArrowKey; 
                    case AcceptsArrowKeys.NoFormula:
                        // NoFormula keeps every arrow combination in the editor, whatever the
                        // modifiers.
                        return true;
                    default:
                        // Any mode not listed falls through to the explicit key table below.
                        break;
                }
            }

            // This matches the full key data, modifiers included. Shift+Up, for example, hits only
            // its own case and does not match Up.
            switch (keyData)
            {
                case Keys.Control | Keys.A:
                case Keys.Control | Keys.V:
                case Keys.Shift | Keys.Insert:
                case Keys.Control | Keys.Shift | Keys.V:
                case Keys.Control | Keys.X:
                case Keys.Shift | Keys.Delete:
                case Keys.Control | Keys.Shift | Keys.X:
                case Keys.Control | Keys.Z:
                case Keys.Alt | Keys.Back:
                case Keys.Back:
                case Keys.Control | Keys.H:
                case Keys.Control | Keys.Back:
                case Keys.Control | Keys.Delete:
                case Keys.F4:
                case Keys.Shift | Keys.F10:
                case Keys.Insert:
                case Keys.Delete:
                case Keys.Home:
                case Keys.End:
                case Keys.Control | Keys.Home:
                case Keys.Control | Keys.End:
                case Keys.Control | Keys.Left:
                case Keys.Control | Keys.Right:
                case Keys.Shift | Keys.Home:
                case Keys.Shift | Keys.End:
                case Keys.Shift | Keys.Up:
                case Keys.Shift | Keys.Down:
                case Keys.Shift | Keys.Left:
                case Keys.Shift | Keys.Right:
                case Keys.Alt | Keys.Up:
                case Keys.Alt | Keys.Down:
                case Keys.Control | Keys.Shift | Keys.Home:
                case Keys.Control | Keys.Shift | Keys.End:
                case Keys.Control | Keys.Shift | Keys.Left:
                case Keys.Control | Keys.Shift | Keys.Right:
                case Keys.Left:
                case Keys.Right:
                    validKeyUp = true;
                    break;
                // key press assignments while the list is dropped down
                case Keys.C:
                case Keys.Control | Keys.Shift | Keys.C:
                case Keys.PageDown:
                case Keys.PageUp:
                case Keys.Enter:
                case Keys.Escape:
                    // While the list is closed, these keys return false so the grid can treat them
                    // as navigation or commit/cancel.
                    if (!dropDownEditor)
                        break;
                    else
                    {
                        validKeyUp = true;
                    }
                    break;
                default:
                    break;
            }
            return validKeyUp;
        }
        /// <summary>
        /// Moves the next or previous cell depending on the specified value of Key in the KeyExitEventArgs object.
        /// </summary>
        /// <param name="e"></param>
        protected override void MoveFocusByKeyExit(KeyExitEventArgs e)
        {
            // Only Tab, ShiftTab, NextControl, PreviousControl and CharInput move the active cell.
            // Left, Right, CtrlLeft and CtrlRight are caught here and do nothing, so they never
            // move focus out of the cell. The base implementation is not called for any exit key.
            switch (e.Key)
            {
                case ExitKeys.Tab:
                case ExitKeys.NextControl:
                case ExitKeys.CharInput:
                    EditingControlHelper.MoveNext(this);
                    break;
                case ExitKeys.ShiftTab:
                case ExitKeys.PreviousControl:
                       EditingControlHelper.MovePrevous(this);
                    break;
                case ExitKeys.Right:
                case ExitKeys.Left:
                case ExitKeys.CtrlRight:
                case ExitKeys.CtrlLeft:
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// Moves to the next available cell. If at the last available cell in the current row,
        /// the active cell moves to the first available cell in the next row. If at the last available
        /// cell in the last row, the active cell moves to the first available cell in the first row.
        /// If there are no selectable cells in the current sheet, no action is performed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ShortcutAction]
        public void NextCell()
        {
            EditingControlHelper.MoveNext(this);
        }
        /// <summary>
        /// Moves to the previous available cell. If at the first available cell in the current row,
        /// the active cell moves to the last available cell in the previous row. If at the first available cell in
        /// the first row, the active cell moves to the last available cell in the last row.
        /// If there are no selectable cells in the current sheet, no action is performed.
        /// </summary>
        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PreviousCell()
        {
            EditingControlHelper.MovePrevous(this);
        }

        internal bool AllowClipboard
        {
            get
            {
                return _allowClipboard;
            }
            set
            {
                _allowClipboard = value;
                if (value)
                {
                    // The context menu is tied to the clipboard setting, which stops the menu's
                    // clipboard commands from getting around the blocked shortcuts.
                    ShowContextMenu = true;
                }
                else
                {
                    ShowContextMenu = false;
                }
            }
        }
        /// <summary>
        /// Raises the KeyDown event.
        /// </summary>
        /// <param name="e">An KeyEventArgs that contains the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // With the clipboard blocked, Ctrl+Insert, Shift+Insert and Shift+Delete return before
            // the base handler runs, so they are never processed as editor keys.
            if (!AllowClipboard)
            {
                if (e.KeyData == (Keys.Control | Keys.Insert)
                    || e.KeyData == (Keys.Shift | Keys.Insert)
                    || e.KeyData == (Keys.Shift | Keys.Delete))
                    return; 
            }
            base.OnKeyDown(e);
        }
        /// <summary>
        /// Raises the KeyPress event.
        /// </summary>
        /// <param name="e">An KeyPressEventArgs that contains the event data.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!AllowClipboard)
            {
                // These are the control characters produced by Ctrl+C (3), Ctrl+V (22) and Ctrl+X
                // (24). Dropping them before the base handler stops the copy, paste and cut
                // shortcuts while AllowClipboard is false.
                if (e.KeyChar == 3
                    || e.KeyChar == 22
                    || e.KeyChar == 24)
                    return;
            }
            base.OnKeyPress(e);
        }
        /// <summary>
        /// Gets the subeditor that is nested within the in-place editor.
        /// </summary>
        public virtual ISubEditor SubEditor
        {
            get
            {
                // This editor has no nested subeditor, so the property always returns null.
                return null;
            }
        }
        /// <summary>
        /// Occurs when input focus enters the control for the first time.
        /// </summary>
        public event EventHandler AfterFocus;
        /// <summary>
        /// Raises the AfterFocus event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnAfterFocus(EventArgs e)
        {
            if (AfterFocus != null)
                AfterFocus(this, e);
        }
        /// <summary>
        /// Raises the GotFocus event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            // The caret is placed before the base GotFocus handlers run, so those handlers already
            // see the final selection.
            SelectWhenFocus();
            base.OnGotFocus(e);
            // AfterFocus is raised at most once for the life of this instance. The flag is never
            // reset, so later focus changes do not raise it again.
            if (!firedGotFocus)
            {
                OnAfterFocus(EventArgs.Empty);
                firedGotFocus = true;
            }
        }
        /// <summary>
        /// Return the char index of the pointer position
        /// </summary>
        /// <returns></returns>
        internal int GetSelectionStartByMouse()
        {
            // Get MousePosition in screen coordinates.
            Point mp = Control.MousePosition;

            // Convert MousePosition to client coordinates.
            mp = PointToClient(mp);

            // Return the character index of the search result
            return GetCharIndexFromPosition(mp);
        }
        
        /// <summary>
        /// Indicates that selection the text when the editor has focus
        /// </summary>     
        internal void SelectWhenFocus()
        {
            switch (FocusPosition)
            {
                case EditorBaseFocusCursorPosition.MouseLocation:
                    // An empty text skips the mouse hit test and puts the caret at 0. A negative
                    // index returned by the hit test is also clamped to 0 on the next line.
                    int selectionStart = this.Text.Length == 0 ? 0 : GetSelectionStartByMouse();
                    this.Select(selectionStart > 0 ? selectionStart : 0, 0);
                    break;

                case EditorBaseFocusCursorPosition.FirstInputPosition:
                    this.Select(0, 0);
                    break;

                case EditorBaseFocusCursorPosition.End:
                    this.Select(this.Text.Length, 0);
                    break;

                case EditorBaseFocusCursorPosition.SelectAll:
                    this.SelectAll();
                    break;
            }
        }
        event System.EventHandler IEditorSupport.SubEditorClosed
        {
            add
            {
                _subEditorClosed += value;
            }
            remove
            {
                _subEditorClosed -= value;
            }
        }
        event GeneralEditor.SubEditorCancelEventHandler IEditorSupport.SubEditorOpening
        {
            add
            {
                _subEditorOpening += value;
            }
            remove
            {
                _subEditorOpening -= value;
            }
        }
        
        bool IEditorModifiedStatusSupport.Modified
        {
            get
            {
                return Modified;
            }
        }
        void IEditorModifiedStatusSupport2.SetModified(bool value)
        {
            Modified = value;
        }
        /// <summary>
        /// Overriden
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnDropDownOpened(object sender, EventArgs e)
        {
            // The base class handles the opening first, and only then are the grid's subscribers
            // told through IDropDownEventSupport.
            base.OnDropDownOpened(sender, e);
            if (_dropDownOpened != null)
            {
                _dropDownOpened(sender, new DropDownEventArgs());
            }
        }
        /// <summary>
        /// Overriden
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInvalidInput(EventArgs e)
        {
            base.OnInvalidInput(e);
            // The grid is notified only for InvalidInputEventArgs. Other event args still reach
            // the base handler but produce no user error.
            if (_userError != null && e is InvalidInputEventArgs)
            {
                UserErrorCode code = InputManCellTypeBase.GetErrorCode(e);
                _userError(this,
                    new UserErrorEventArgs(code, CellTypeSR.GetString("UserError.InvalidCellData")));
            }
        }
        /// <summary>
        /// Occurs when an error happens.
        /// </summary>
        event UserErrorEventHandler _userError;
        event UserErrorEventHandler IEditorSupport.UserError
        {
            add
            {
                _userError += value;
            }
            remove
            {
                _userError -= value;
            }
        }

        void IInputScopeSupport.InputScope(InputScopeNameValue inputScopeNameValue)
        {
            FarPoint.Win.NativeMethods.SetInputScope(this.Handle, inputScopeNameValue);
        }

        bool IEditorSupport.ShouldResentMouseEvent(Point location)
        {
            // This tells the grid whether a click at this location should be sent again to the
            // editor. Only side buttons qualify.
            IElement e = Visual.HitTest(this, location);
            if (e is GrapeCity.Win.Views.ISideButton)
            {
                // With AutoDropDown the list is opened by other means, so a click on the drop-down
                // button is not resent. Resending it could toggle the list a second time.
                if (this.DropDown.AutoDropDown && e is GrapeCity.Win.Views.DropDownButtonView)
                    return false;
                return true;
            }
            return false;

        }
        internal EditorBaseFocusCursorPosition FocusPosition
        {
            get
            {
                return _focusPos;
            }
            set
            {
                _focusPos = value;
            }
        }
        
        event DropDownEventHandler IDropDownEventSupport.DropDownOpened
        {
            add
            {
                _dropDownOpened += value;
            }
            remove
            {
                _dropDownOpened -= value;
            }
        }
    }
}
