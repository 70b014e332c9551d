/*
 * A numeric editor that a spreadsheet grid hosts inside a cell while the user edits it. It refuses
 * any parent other than RalraNo and hands Tab, Shift+Tab and the shortcut actions to
 * EditingControlHelper to move between cells. It also decides which keys it keeps rather than
 * letting the grid take them, and can block clipboard keys. Each focus gain places the caret by
 * the FocusPosition mode. Drop-down and pop-up opening and closing, invalid input and the modified
 * flag are passed to the grid through the IEditorSupport events and the modified-status
 * interfaces.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Text;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using ITouchEditor = FarPoint.Win.ITouchEditor;
	[ToolboxItem(false)]
    public class GcNumberEditingControl : GcNumber, IShortcutControl, IEditorSupport, FarPoint.Win.ITouchEditor, FarPoint.Win.IInputScopeSupport, IEditorModifiedStatusSupport
        , IEditorModifiedStatusSupport2
    {
        /// <summary>
        /// Chooses where SelectWhenFocus puts the caret. The default selects the whole text.
        /// </summary>
        private EditorBaseFocusCursorPosition _focusPos = EditorBaseFocusCursorPosition.SelectAll;
        private GcShortcut _gcShortcut = new GcShortcut();

        private bool _allowClipboard = true;
        /// <summary>
        /// Arrow-key mode read by IsInputKey. The default EditRight keeps Left and Right, and keeps
        /// plain Up and Down only while spinning on keys is allowed.
        /// </summary>
        private FarPoint.Win.SuperEdit.AcceptsArrowKeys _macceptsArrowKeys = FarPoint.Win.SuperEdit.AcceptsArrowKeys.EditRight;

        public GcNumberEditingControl()
            : base()
        {
            // The grid moves between cells itself, so the control takes no tab stop and draws no
            // border.
            TabStop = false;
            BorderStyle = BorderStyle.None;
        }
        internal GcShortcut Shortcut
        {
            get
            {
                return _gcShortcut;
            }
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

        /// <summary>
        /// Runs on both Enter and GotFocus, so the caret position is reapplied each time focus
        /// arrives. HighlightText is turned off first so the selection made here is the one that
        /// stays.
        /// </summary>
        internal void SelectWhenFocus()
        {
            HighlightText = false;
            EditorBaseFocusCursorPosition fcp = FocusPosition;
            switch (fcp)
            {
                // The caret goes to the character under the mouse pointer. The field-local hit is
                // turned into an offset in the whole text by adding the text lengths of every
                // field before the hit field. For example, with field texts "12", "," and "345", a
                // hit at offset 1 of field 2 gives 2 + 1 + 1 = 4. If the hit has a negative
                // segment or offset, the caret goes to 0.
                case EditorBaseFocusCursorPosition.MouseLocation:
                    Point p = Control.MousePosition;
                    int panelPos = 0;
                    p = PointToClient(p);
                    var addressField = TextEditor as FieldsEditor;
                    CharPosition cp = addressField.PointToCharPosition(p);
                    if (cp.SegmentIndex >= 0 && cp.Offset >= 0)
                    {
                        for (int i = 0; i < Fields.Count; i++)
                        {
                            if (i == cp.SegmentIndex)
                            {
                                panelPos += cp.Offset;
                                break;
                            }
                            else
                            {
                                panelPos += Fields[i].Text.Length;
                            }
                        }
                    }
                    this.Select(panelPos, 0);
                    return;
                case EditorBaseFocusCursorPosition.FirstInputPosition:
                    this.Select(0, 0);
                    return;
                case EditorBaseFocusCursorPosition.End:
                    this.Select(Text.Length, 0);
                    return;
                case EditorBaseFocusCursorPosition.SelectAll:
                    this.SelectAll();
                    return;
            }
        }

        internal FarPoint.Win.SuperEdit.AcceptsArrowKeys AcceptsArrowKeys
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
        /// Only the listed exit keys move to another cell, and CharInput counts as a forward move.
        /// Any other exit key does nothing, and the base method is not called.
        /// </summary>
        protected override void MoveFocusByKeyExit(KeyExitEventArgs e)
        {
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
            }
        }

        /// <summary>
        /// Returning true keeps the key in this control; returning false lets the grid handle it as
        /// a dialog or navigation key.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            // While a drop-down or pop-up is open, every key except Tab and Shift+Tab stays here.
            // Those two go on to the TabAction check at the end.
            if (DroppedDown || PoppedUp)
            {
                switch (keyData)
                {
                    case Keys.Tab:
                    case Keys.Shift | Keys.Tab:
                        break;
                    default:
                        return true;
                }
            }

            // An arrow key, with or without modifiers, is decided here by the arrow-key mode. If
            // the mode matches none of the cases, the key falls through to the fixed lists below.
            if ((keyData & Keys.KeyCode) == Keys.Up || (keyData & Keys.KeyCode) == Keys.Down || (keyData & Keys.KeyCode) == Keys.Left || (keyData & Keys.KeyCode) == Keys.Right)
            {
                bool isSpinAccept = Spin.SpinOnKeys && Spin.AllowSpin;
                bool isCtrl = ((keyData & Keys.Control) == Keys.Control);
                // The bitwise tests are true only for Left and Right: Up and Down share bits with
                // them but never all of them. Worked example in EditRight mode with spinning
                // allowed: plain Up returns true, Ctrl+Up returns false, and Ctrl+Left returns
                // true.
                bool isLeftRight = ((keyData & Keys.Right) == Keys.Right || (keyData & Keys.Left) == Keys.Left);
                switch (_macceptsArrowKeys)
                {
                    case FarPoint.Win.SuperEdit.AcceptsArrowKeys.None:
                        return false;
                    case FarPoint.Win.SuperEdit.AcceptsArrowKeys.Spin:
                        return (!isCtrl) && (isSpinAccept || isLeftRight);
                    case FarPoint.Win.SuperEdit.AcceptsArrowKeys.Edit:
                        return isLeftRight;
                    case FarPoint.Win.SuperEdit.AcceptsArrowKeys.EditRight:
                        return ((!isCtrl) && isSpinAccept) || isLeftRight;
                    case FarPoint.Win.SuperEdit.AcceptsArrowKeys.Both:
                        return true;
                }
            }

            // Editing and clipboard combinations are always kept, whatever the arrow-key mode.
            if (keyData == Keys.Insert || keyData == Keys.Delete
                || keyData == (Keys.A | Keys.Control) || keyData == (Keys.V | Keys.Control)
                || keyData == (Keys.Insert | Keys.Shift) || keyData == (Keys.V | Keys.Control | Keys.Shift)
                || keyData == (Keys.X | Keys.Control) || keyData == (Keys.Delete | Keys.Shift)
                || keyData == (Keys.X | Keys.Control | Keys.Shift) || keyData == (Keys.Z | Keys.Control)
                || keyData == (Keys.Back | Keys.Alt) || keyData == Keys.Back
                || keyData == (Keys.H | Keys.Control) || keyData == (Keys.Back | Keys.Control)
                || keyData == (Keys.Delete | Keys.Control))
            {
                return true;
            }

            if (keyData == Keys.Home || keyData == Keys.End
                || (keyData == (Keys.Home | Keys.Control)) || (keyData == (Keys.End | Keys.Control))
                || keyData == (Keys.Left | Keys.Control) || keyData == (Keys.Right | Keys.Control)
                || (keyData == (Keys.Home | Keys.Shift)) || (keyData == (Keys.End | Keys.Shift))
                || keyData == (Keys.Up | Keys.Shift) || keyData == (Keys.Down | Keys.Shift)
                || keyData == (Keys.Left | Keys.Shift) || keyData == (Keys.Right | Keys.Shift)
                || keyData == (Keys.Up | Keys.Alt) || keyData == (Keys.Down | Keys.Alt)
                || keyData == (Keys.Home | Keys.Control | Keys.Shift) || keyData == (Keys.End | Keys.Control | Keys.Shift)
                || keyData == (Keys.Up | Keys.Control | Keys.Shift) || keyData == (Keys.Down | Keys.Control | Keys.Shift)
                || keyData == (Keys.Left | Keys.Control | Keys.Shift) || keyData == (Keys.Right | Keys.Control | Keys.Shift)
                || keyData == (Keys.F4) || keyData == (Keys.F10 | Keys.Shift)
                || keyData == (Keys.Left) || keyData == (Keys.Right) || keyData == (Keys.Up) || keyData == (Keys.Down))
            {
                return true;
            }
            // Tab and Shift+Tab stay in the control only when TabAction is Field, so they move
            // between fields. Otherwise they return false and the grid handles them.
            if ((keyData == Keys.Tab && TabAction == Win.Spread.InputMan.CellType.TabAction.Field))
            {
                return true;
            }
            if ((keyData == (Keys.Tab | Keys.Shift) && TabAction == Win.Spread.InputMan.CellType.TabAction.Field))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turning the clipboard off also hides the context menu, so paste and cut cannot be
        /// reached by mouse either.
        /// </summary>
        internal bool AllowClipboard
        {
            get { return _allowClipboard; }
            set
            {
                _allowClipboard = value;
                if (value)
                {
                    ShowContextMenu = true;
                }
                else
                {
                    ShowContextMenu = false;
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!AllowClipboard)
            {
                // When the clipboard is disallowed, the copy, paste and cut combinations are
                // swallowed before the base class sees them.
                if (e.KeyData == (Keys.Control | Keys.Insert) || e.KeyData == (Keys.Shift | Keys.Insert) || e.KeyData == (Keys.Shift | Keys.Delete))
                {
                    return;
                }
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!AllowClipboard)
            {
                // Character codes 3, 22 and 24 are the ASCII control characters typed with Ctrl+C,
                // Ctrl+V and Ctrl+X. Those combinations come through here as characters rather
                // than through OnKeyDown.
                if (e.KeyChar == (char)3 || e.KeyChar == (char)22 || e.KeyChar == (char)24)
                {
                    return;
                }
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Set after AfterFocus is first raised and never cleared, so AfterFocus fires only on the
        /// first GotFocus of this instance.
        /// </summary>
        bool firedGotFocus = false;
        protected override void OnGotFocus(EventArgs e)
        {
            // The caret is placed before the base GotFocus runs and before AfterFocus handlers see
            // the control.
            SelectWhenFocus();
            base.OnGotFocus(e);
            if (!firedGotFocus)
            {
                OnAfterFocus(EventArgs.Empty);
                firedGotFocus = true;
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            SelectWhenFocus();
            base.OnEnter(e);
        }

        GcShortcut IShortcutControl.Shortcut
        {
            get { return Shortcut; }
        }

        protected sealed override void OnParentChanged(EventArgs e)
        {
            // A null parent means the control is being removed, and that is always allowed.
            if (Parent == null)
            {
                base.OnParentChanged(e);
                return;
            }
            RalraNo spread = Parent as RalraNo;
            // Any parent other than RalraNo throws. The control can only be hosted as a grid
            // editing control.
            if (spread == null)
            {
                throw new InvalidOperationException("InputManControl only use by spread as editing control.");
            }
            base.OnParentChanged(e);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [ShortcutAction]
        public void NextCell()
        {
            EditingControlHelper.MoveNext(this);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [ShortcutAction]
        public void PreviousCell()
        {
            EditingControlHelper.MovePrevous(this);
        }

        public override System.Drawing.Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                // A font that equals the current one but is a different object is handled in two
                // steps. A temporary font of size plus one is assigned first, so the control goes
                // through a different font before taking value. The temporary font is disposed
                // when the using block ends.
                if (Font.Equals(value) && Font != value)
                {
                    using (Font styleFont = new Font(value.FontFamily, value.Size + 1))
                    {
                        base.Font = styleFont;
                    }
                }
                base.Font = value;
            }
        }

        #region IEditorSupport

        /// <summary>
        /// Returns true only when the point hits a side button. The grid uses this to decide
        /// whether a mouse event should be sent again to the editor.
        /// </summary>
        bool IEditorSupport.ShouldResentMouseEvent(Point location)
        {
            IElement element = Visual.HitTest(this, location);
            bool re = element is ISideButton;
            return re;
        }

        /// <summary>
        /// The grid's UserError is raised only when a handler is attached and the arguments are
        /// InvalidInputEventArgs. The error code comes from InputManCellTypeBase and the message
        /// from the resource string.
        /// </summary>
        protected override void OnInvalidInput(EventArgs e)
        {
            base.OnInvalidInput(e);
            if (_userError != null && e is InvalidInputEventArgs)
            {
                FarPoint.Win.SuperEdit.UserErrorCode userErrorCode = InputManCellTypeBase.GetErrorCode(e);
                _userError(this, new FarPoint.Win.SuperEdit.UserErrorEventArgs(userErrorCode, CellTypeSR.GetString("UserError.InvalidCellData")));
            }
        }

        private event FarPoint.Win.SuperEdit.UserErrorEventHandler _userError;
        event FarPoint.Win.SuperEdit.UserErrorEventHandler IEditorSupport.UserError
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

        // Drop down of gc number cell type not allow user to edit in sub editor.
        public virtual ISubEditor SubEditor
        {
            get { return null; }
        }

        private EventHandler _subEditorClosed;
        event EventHandler IEditorSupport.SubEditorClosed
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

        private FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventHandler _subEditorOpening;
        event FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventHandler IEditorSupport.SubEditorOpening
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

        /// <summary>
        /// Drop-down and pop-up are both reported to the grid as the same sub-editor, so closing
        /// either one raises SubEditorClosed.
        /// </summary>
        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            if (_subEditorClosed != null)
            {
                _subEditorClosed(this, e);
            }
        }

        protected override void OnDropDownOpening(DropDownOpeningEventArgs e)
        {
            base.OnDropDownOpening(e);
            if (_subEditorOpening != null)
            {
                // The grid handler's return value becomes Cancel, so the grid can stop the
                // drop-down from opening.
                e.Cancel = _subEditorOpening(this, new FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventArgs());
            }
        }

        protected override void OnPopUpOpening(PopUpOpeningEventArgs e)
        {
            base.OnPopUpOpening(e);
            if (_subEditorOpening != null)
            {
                e.Cancel = _subEditorOpening(this, new FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventArgs());
            }
        }

        protected override void OnPopUpClosed(EventArgs e)
        {
            base.OnPopUpClosed(e);
            if (_subEditorClosed != null)
            {
                _subEditorClosed(this, e);
            }
        }

        /// <summary>
        /// Both modified-status interfaces read and write the control's own Modified property.
        /// </summary>
        bool IEditorModifiedStatusSupport.Modified
        {
            get
            {
                return this.Modified;
            }
        }

        void IEditorModifiedStatusSupport2.SetModified(bool value)
        {
            this.Modified = value;
        }
        #endregion

        /// <summary>
        /// Raised once per instance, after the first GotFocus has been processed.
        /// </summary>
        public event EventHandler AfterFocus = null;

        protected virtual void OnAfterFocus(EventArgs e)
        {
            if (AfterFocus != null)
            {
                AfterFocus(this, e);
            }
        }

        void FarPoint.Win.IInputScopeSupport.InputScope(FarPoint.Win.InputScopeNameValue inputScopeNameValue)
        {
            // Reading Handle creates the window handle if it does not exist yet.
            FarPoint.Win.NativeMethods.SetInputScope(Handle, inputScopeNameValue);
        }
    }
}
