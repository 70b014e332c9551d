/*
 * Provides the in-cell editor that a Spread grid hosts for a character-mask cell, together with a
 * cache of unfocused mask controls that are reused for painting. When the editor gains focus, it
 * places the caret according to FocusPosition. IsInputKey decides which keys stay in the editor
 * and which go back to the grid. Exit keys and shortcut actions move to the next or previous cell
 * through EditingControlHelper. The AllowClipboard flag is read by the key handlers to block
 * clipboard keys. GcCharMaskPaintHelperPool builds one GcCharMaskEditingControl for each distinct
 * sequence of char box types and returns that same instance for later cell types with the same
 * sequence.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Views;
using static GrapeCity.Win.Views.CharMaskEditor;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using ITouchEditor = FarPoint.Win.ITouchEditor;
    /// <summary>
    /// The edit control for GcCharMaskCellType.
    /// </summary>
    [ToolboxItem(false)]
    public class GcCharMaskEditingControl : GcCharMask, IShortcutControl, IEditorSupport, ITouchEditor
        , FarPoint.Win.IInputScopeSupport, IEditorModifiedStatusSupport2, IEditorModifiedStatusSupport
    {
        #region interface IInputScopeSupport
        void FarPoint.Win.IInputScopeSupport.InputScope(InputScopeNameValue inputScopeNameValue)
        {
            // Forwards the grid's requested input scope to the native window, so the control needs
            // a handle before this is called.
            FarPoint.Win.NativeMethods.SetInputScope(Handle, inputScopeNameValue);
        }
        #endregion

        #region interface IEditorModifiedStatusSupport
        bool IEditorModifiedStatusSupport.Modified
        {
            get
            {
                return Modified;
            }
        }

        #endregion

        #region IEditorModifiedStatusSupport2 メンバ

        void IEditorModifiedStatusSupport2.SetModified(bool value)
        {
            // Lets the grid clear or set the base Modified flag, for example after it has
            // committed or discarded a value.
            this.Modified = value;
        }
        #endregion

        /// <summary>
        /// Caret placement used by SelectWhenFocus; by default all text is selected when the editor
        /// gets focus.
        /// </summary>
        private EditorBaseFocusCursorPosition _focusPos = EditorBaseFocusCursorPosition.SelectAll;
        private GcShortcut _gcShortcut = new GcShortcut();
        /// <summary>
        /// Arrow key policy read by IsInputKey; the default Grid mode splits arrow keys between the
        /// editor and the grid.
        /// </summary>
        private SuperEdit.AcceptsArrowKeys _macceptsArrowKeys = SuperEdit.AcceptsArrowKeys.Grid;

        public GcCharMaskEditingControl()
        {
            // The control lives inside a grid cell, so it takes no tab stop of its own and draws
            // no border.
            this.TabStop = false;
            this.BorderStyle = BorderStyle.None;
        }

        #region IShortcutControl メンバ

        internal GcShortcut Shortcut
        {
            get
            {
                return _gcShortcut;
            }
        }

        internal EditorBaseFocusCursorPosition FocusPosition
        {
            get { return _focusPos; }
            set { _focusPos = value; }
        }

        //Helper to Get Selection End int if FocusPosition = EditorBaseFocusCursorPosition.End
        private int GetSelectionEnd()
        {
            // Finds the caret position used for EditorBaseFocusCursorPosition.End: just past the
            // last filled input box, in the current input direction. For example, with LeftToRight
            // boxes [literal, input "a", input empty, literal], the first input is 1 and the last
            // filled is 1, so the scan from 2 returns 2; if Value is empty, the result is the
            // first input, 1. In RightToLeft, results are a box index plus one, and the fallback
            // is 1.
            bool FirstMatchFound = false;
            int FirstMatchedIndex = -1;
            int LastMatchedIndex = 0;
            //Index and Input Type order to be checked, default is L to R 
            if (this.InputDirection == CharMaskInputDirection.LeftToRight)
            {
                // Scans every box; it records the first InputBox seen and keeps overwriting
                // LastMatchedIndex with each InputBox that has text.
                for (int i = 0; i < this.CharBoxes.Count; i++)
                {
                    if (this.CharBoxes[i] is InputBox)
                    {
                        if (!FirstMatchFound)
                        {
                            FirstMatchFound = true;
                            FirstMatchedIndex = i;
                        }
                        if (!string.IsNullOrEmpty(this.CharBoxes[i].InnerText))
                        {
                            LastMatchedIndex = i;
                        }
                    }
                }
                if (FirstMatchFound)
                {
                    //For case if InputBox stays empty by default
                    if (string.IsNullOrEmpty(Value))
                    {
                        return FirstMatchedIndex;
                    }
                    else
                    {
                        //Return last index of inputBox if last input at L
                        if (LastMatchedIndex != CharBoxes.Count - 1)
                        {
                            // Looks for the next InputBox after the last filled one. If none
                            // follows, control falls to the return of the last index.
                            for (int i = LastMatchedIndex + 1; i < this.CharBoxes.Count; i++)
                            {
                                if (CharBoxes[i] is InputBox)
                                {
                                    return i;
                                }
                            }
                        }
                    }
                }
                //Fallback - return last index
                return this.CharBoxes.Count - 1;
            }
            else //IF Index and Input Type order is R to L
            {
                // Mirror of the left-to-right scan: "first" here is the rightmost InputBox, and
                // LastMatchedIndex ends at the leftmost filled box. It stays 0 if nothing is
                // filled.
                for (int i = this.CharBoxes.Count - 1; i >= 0; i--)
                {
                    if (this.CharBoxes[i] is InputBox)
                    {
                        if (!FirstMatchFound)
                        {
                            FirstMatchFound = true;
                            FirstMatchedIndex = i;
                        }
                        if (!string.IsNullOrEmpty(this.CharBoxes[i].InnerText))
                        {
                            LastMatchedIndex = i;
                        }
                    }
                }
                if (FirstMatchFound)
                {
                    if (string.IsNullOrEmpty(Value))
                    {
                        // Example: boxes [input, input, literal] with Value empty give a first
                        // match of 1, so this returns 2.
                        return FirstMatchedIndex + 1;
                    }
                    else
                    {
                        if (LastMatchedIndex != 0)
                        {
                            // Example: boxes [input empty, input "a", literal] give a last match
                            // of 1; box 0 is an InputBox, so this returns 0 + 1 = 1.
                            for (int i = LastMatchedIndex - 1; i >= 0; i--)
                            {
                                if (CharBoxes[i] is InputBox)
                                {
                                    return i + 1;
                                }
                            }
                        }
                    }
                }
                //Fallback - return 1(0 is special scenario for R to L)
                return 1;
            }
        }

        internal void SelectWhenFocus()
        {
            var editControl = this as GcCharMaskEditingControl;
            if (editControl != null)
            {
                // Sets the caret or selection in the inner Editor. Any value not listed leaves the
                // selection as it is.
                switch (FocusPosition)
                {
                    case EditorBaseFocusCursorPosition.MouseLocation:
                        // Replays a mouse down at the pointer's current spot, so the caret lands
                        // where the user clicked to start editing.
                        var p = MousePosition;
                        //turn position from screen coordinate system to client coordinate system
                        p = PointToClient(p);
                        var cmd = new MouseDownCommand(p);

                        cmd.Execute(this.Editor);
                        break;

                    case EditorBaseFocusCursorPosition.FirstInputPosition:
                        if (this.InputDirection == CharMaskInputDirection.LeftToRight)
                        {
                            // Left-to-right input starts at position 0, while right-to-left input
                            // starts at the far end, CharBoxes.Count.
                            Editor.SelectionStart = Editor.SelectionEnd = 0;
                        }
                        else
                        {
                            Editor.SelectionStart = Editor.SelectionEnd = CharBoxes.Count;
                        }
                        break;

                    case EditorBaseFocusCursorPosition.End:
                        var selectionEnd = GetSelectionEnd();
                        Editor.SelectionStart = Editor.SelectionEnd = selectionEnd;
                        break;

                    case EditorBaseFocusCursorPosition.SelectAll:
                        Editor.SelectAll();
                        break;
                }
            }
        }

        internal SuperEdit.AcceptsArrowKeys AcceptsArrowKeys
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
        #endregion

        #region GcCharMask
        /// <summary>
        /// Called by the base when an exit key is reached. Tab, NextControl and CharInput move to
        /// the next cell, and the two Shift-Tab style keys move back. Other keys are ignored here.
        /// </summary>
        protected override void MoveFocusByKeyExit(KeyExitEventArgs e)
        {
            switch (e.Key)
            {
                case (ExitKeys.Tab):
                case (ExitKeys.NextControl):
                case (ExitKeys.CharInput):
                    EditingControlHelper.MoveNext(this);
                    break;

                case (ExitKeys.ShiftTab):
                case (ExitKeys.PreviousControl):
                    EditingControlHelper.MovePrevous(this);
                    break;
            }
        }

        /// <summary>
        /// Returning true keeps the key as input for this control, instead of letting WinForms
        /// treat it as a dialog or navigation key. Keys that return false reach the grid.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            // The Keys.Up, Down, Right, and Left keys must be in the KeyDown event not just the KeyPress event to work in Spread properly.
            // This is because this KeyDown occurs in editor and therefor Spread does not see this event.
            // The KeyDown event must be handled in IsInputKey which gets called after editor events have been called.
            if ((keyData & Keys.KeyCode) == Keys.Up || (keyData & Keys.KeyCode) == Keys.Down
              || (keyData & Keys.KeyCode) == Keys.Left || (keyData & Keys.KeyCode) == Keys.Right)
            {
                // This flag is set by the Control modifier, and the AcceptsArrowKeys modes below
                // read it.
                bool isShift = ((keyData & Keys.Control) == Keys.Control);
                // Tested with bit masks against the key code. Plain Right (0x27) matches, but Up
                // (0x26) and Down (0x28) match neither Right (0x27) nor Left (0x25). So in Grid
                // mode, Left and Right stay in the editor and plain Up and Down go to the grid.
                bool isLeftRight = ((keyData & Keys.Right) == Keys.Right || (keyData & Keys.Left) == Keys.Left);

                switch (_macceptsArrowKeys)
                {
                    case SuperEdit.AcceptsArrowKeys.None:
                        return false;

                    case SuperEdit.AcceptsArrowKeys.Text:
                        return (!isShift && isLeftRight);

                    case SuperEdit.AcceptsArrowKeys.ShiftText:
                        return (isShift && isLeftRight);

                    case SuperEdit.AcceptsArrowKeys.Grid:
                        return (isShift || isLeftRight);

                    case SuperEdit.AcceptsArrowKeys.All:
                        return true;
                }
            }

            // Editing, clipboard, undo and backspace combinations always stay in the editor,
            // whatever the arrow key policy.
            if (keyData == Keys.Insert || keyData == Keys.Delete || keyData == (Keys.Control | Keys.A)
               || keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert)
               || keyData == (Keys.Control | Keys.Shift | Keys.V) || keyData == (Keys.Control | Keys.X)
               || keyData == (Keys.Shift | Keys.Delete) || keyData == (Keys.Control | Keys.Shift | Keys.X)
               || keyData == (Keys.Control | Keys.Z) || keyData == (Keys.Alt | Keys.Back)
               || keyData == Keys.Back || keyData == (Keys.Control | Keys.H)
               || keyData == (Keys.Control | Keys.Back) || keyData == (Keys.Control | Keys.Delete))
            {
                return true;
            }
            //also track Shift, Alt, Control
            if (keyData == Keys.Home || keyData == Keys.End
               || keyData == (Keys.Control | Keys.Home) || keyData == (Keys.Control | Keys.End)
               || keyData == (Keys.Control | Keys.Left) || keyData == (Keys.Control | Keys.Right)
               || keyData == (Keys.Shift | Keys.Home) || keyData == (Keys.Shift | Keys.End)
               || keyData == (Keys.Shift | Keys.Up) || keyData == (Keys.Shift | Keys.Down)
               || keyData == (Keys.Shift | Keys.Left) || keyData == (Keys.Shift | Keys.Right)
               || keyData == (Keys.Alt | Keys.Up) || keyData == (Keys.Alt | Keys.Down)
               || keyData == (Keys.Control | Keys.Shift | Keys.Home) || keyData == (Keys.Control | Keys.Shift | Keys.End)
               || keyData == (Keys.Control | Keys.Shift | Keys.Up) || keyData == (Keys.Control | Keys.Shift | Keys.Down)
               || keyData == (Keys.Control | Keys.Shift | Keys.Left) || keyData == (Keys.Control | Keys.Shift | Keys.Right)
               || keyData == Keys.F4 || keyData == (Keys.Shift | Keys.F10)
               || keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down)
            {
                return true;
            }
            return false;
        }

        #region Clipboard setting
        private bool _allowClipboard = true;

        internal bool AllowClipboard
        {
            get
            {
                return _allowClipboard;
            }
            set
            {
                // The context menu follows the clipboard setting, so turning the clipboard off
                // also hides the menu.
                _allowClipboard = value;
                if (value == true)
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
            if (this.AllowClipboard == false)
            {
                // With the clipboard off, Ctrl+Insert, Shift+Insert and Shift+Delete are stopped before the base
                // handler can act on them.
                if (e.KeyData == (Keys.Control | Keys.Insert) || e.KeyData == (Keys.Shift | Keys.Insert) || e.KeyData == (Keys.Shift | Keys.Delete))
                {
                    return;
                }
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (this.AllowClipboard == false)
            {
                // Returning without calling the base drops the character, so the base never sees
                // these control characters while the clipboard is off.
                if (e.KeyChar == 3 || e.KeyChar == 22 || e.KeyChar == 24) //CTRL+c,CTRL+x,CTRL+v
                {
                    return;
                }
            }
            base.OnKeyPress(e);
        }
        #endregion

        bool firedGotFocus = false;

        protected override void OnGotFocus(EventArgs e)
        {
            // The selection is placed before the base focus handling runs.
            SelectWhenFocus();
            base.OnGotFocus(e);
            // AfterFocus is raised only on the first GotFocus of this instance. The flag is not
            // reset anywhere in this class.
            if (!firedGotFocus)
            {
                this.OnAfterFocus(EventArgs.Empty);
                firedGotFocus = true;
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
        }

        GcShortcut IShortcutControl.Shortcut
        {
            get
            {
                return Shortcut;
            }
        }
        #endregion

        #region OnParentChanged check
        protected sealed override void OnParentChanged(EventArgs e)
        {
            // A null parent means the control is being removed, which is always allowed.
            if (this.Parent == null)
            {
                base.OnParentChanged(e);
                return;
            }

            RalraNo spread = this.Parent as RalraNo;
            // Any parent other than RalraNo throws, so this control can only be hosted as a grid
            // editor.
            if (spread == null)
            {
                throw new InvalidOperationException("InputManControl only use by spread as editing control.");
            }
            base.OnParentChanged(e);
        }
        #endregion

        #region shortcut function
        /// <summary>
        /// Shortcut actions that move to the next or previous cell. They use the same helpers as
        /// the exit keys in MoveFocusByKeyExit.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [ShortcutAction]
        public void NextCell()
        {
            EditingControlHelper.MoveNext(this);
        }
        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void PreviousCell()
        {
            EditingControlHelper.MovePrevous(this);
        }
        #endregion

        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                // When the new font equals the current one but is a different object, a font one
                // point larger is set first. The final assignment then replaces a different font,
                // not an equal one. The temporary font is disposed right after it is set.
                if (Equals(base.Font, value) && !ReferenceEquals(base.Font, value))
                {
                    using (var f = new Font(value.FontFamily, value.Size + 1f))
                    {
                        base.Font = f;
                    }
                }
                base.Font = value;
            }
        }

        bool IEditorSupport.ShouldResentMouseEvent(Point location)
        {
            // Asks the grid to resend the mouse event only when the hit test at this location
            // finds a side button.
            IElement element = Visual.HitTest(this, location);

            if (element is ISideButton)
            {
                return true;
            }

            return false;
        }

        protected override void OnInvalidInput(EventArgs e)
        {
            // The base runs first. The grid's UserError handlers are then told only for
            // InvalidInputEventArgs, with an error code mapped by InputManCellTypeBase and a
            // localized message.
            base.OnInvalidInput(e);
            if (this._userError != null && e is InvalidInputEventArgs)
            {
                SuperEdit.UserErrorCode error = InputManCellTypeBase.GetErrorCode(e);
                this._userError(this, new SuperEdit.UserErrorEventArgs(error, CellTypeSR.GetString("UserError.InvalidCellData")));
            }
        }

        #region event: IEditorSupport.UserError

        /// <summary>
        /// Backing store for the explicitly implemented IEditorSupport.UserError event, which is
        /// raised from OnInvalidInput.
        /// </summary>
        private event SuperEdit.UserErrorEventHandler _userError;
        event SuperEdit.UserErrorEventHandler IEditorSupport.UserError
        {
            add
            {
                this._userError += value;
            }
            remove
            {
                this._userError -= value;
            }
        }
        #endregion

        #region event: IEditorSupport.SubEditorClosed
        /// <summary>
        /// Handlers for IEditorSupport.SubEditorClosed are kept in this field. SubEditor below
        /// always returns null.
        /// </summary>
        private EventHandler _subEditorClosed;
        /// <summary>Sub editors are not used.</summary>
        public virtual ISubEditor SubEditor
        {
            get
            {
                return null;
            }
        }
        event EventHandler IEditorSupport.SubEditorClosed
        {
            add
            {
                this._subEditorClosed += value;
            }
            remove
            {
                this._subEditorClosed -= value;
            }
        }
        #endregion

        #region event: IEditorSupport.SubEditorOpening
  
        /// <summary>
        /// Handlers for IEditorSupport.SubEditorOpening are kept in this field.
        /// </summary>
        private GeneralEditor.SubEditorCancelEventHandler _subEditorOpening;
        event GeneralEditor.SubEditorCancelEventHandler IEditorSupport.SubEditorOpening
        {
            add
            {
                this._subEditorOpening += value;
            }
            remove
            {
                this._subEditorOpening -= value;
            }
        }
        #endregion

        #region event : AfterFocus
        public event EventHandler AfterFocus;
        /// <summary>
        /// Raises AfterFocus with the given arguments if any handler is attached.
        /// </summary>
        protected virtual void OnAfterFocus(EventArgs e)
        {
            if (AfterFocus != null)
            {
                AfterFocus(this, e);
            }
        }
        #endregion
    }
    /// <summary>
    /// Caches mask controls used only to paint cells. The key for each cached control is the
    /// ordered list of its char box types, and Keys[i] and PaintHelpers[i] always refer to the same
    /// entry.
    /// </summary>
    internal class GcCharMaskPaintHelperPool
    {
        private List<List<Type>> Keys
        {
            get
            {
                if (_keys == null)
                {
                    _keys = new List<List<Type>>();
                }
                return _keys;
            }
        }
        private List<GcCharMask> PaintHelpers
        {
            get
            {
                if (_paintHelpers == null)
                {
                    _paintHelpers = new List<GcCharMask>();
                }
                return _paintHelpers;
            }
        }

        public GcCharMask GetPaintHelper(GcCharMaskCellType gcCharMaskCellType)
        {

            // Copies the cell type's boxes into a local list that the matching and building steps
            // work on.
            IList charBoxes = new List<CharBoxInfo>(gcCharMaskCellType.CharBoxes.Count);
            for (int i = 0; i < gcCharMaskCellType.CharBoxes.Count; i++)
            {
                charBoxes.Add(gcCharMaskCellType.CharBoxes[i]);
            }
            for (int i = 0; i < Keys.Count; i++)
            {
                // A cached entry matches only if it has the same number of boxes and the same
                // runtime type at each position. Box settings are not compared, so two cell types
                // with the same type sequence get the same helper.
                if (Keys[i].Count == charBoxes.Count)
                {
                    bool isMatched = true;
                    for (int j = 0; j < Keys[i].Count; j++)
                    {
                        if (Keys[i][j] != (charBoxes[j] as CharBoxInfo).GetType())
                        {
                            isMatched = false;
                            break;
                        }
                    }
                    if (isMatched)
                    {
                        return PaintHelpers[i];
                    }
                }
            }
            //not found
            List<Type> key = new List<Type>();
            for (int i = 0; i < charBoxes.Count; i++)
            {
                key.Add((charBoxes[i] as CharBoxInfo).GetType());
            }
            GcCharMaskEditingControl value = new GcCharMaskEditingControl();
            // The text area is made transparent so that the cell's own background shows through
            // when the helper paints.
            value.TextEditor.BackColor = Color.Transparent;
            // Inner layout is suspended before boxes are added, and this method never resumes it.
            value.SuspendInnerVisualLayout();
            for (int i = 0; i < charBoxes.Count; i++)
            {
                // Each box is converted with CreateEditingControlObject before it is added, so the
                // helper holds its own box objects built from the cell type's ones.
                value.CharBoxes.Add((charBoxes[i] as CharBoxInfo).CreateEditingControlObject());
            }
            // The key and the helper are appended together so their indexes stay aligned for later
            // lookups.
            _keys.Add(key);
            _paintHelpers.Add(value);
            return value;
        }
        private List<List<Type>> _keys = new List<List<Type>>();
        private List<GcCharMask> _paintHelpers = new List<GcCharMask>();
    }
}
