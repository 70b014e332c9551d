/*
 * Hosts text editing inside a grid cell as a text box that may only be parented by RalraNo, and
 * decides which keys it keeps and which it passes to the grid. A touch tracker created in the
 * constructor is subscribed on Enter and unsubscribed on Leave, and its device type shows or hides
 * selection grippers. IsInputKey, driven by AcceptsArrowKeys, ExitOnLeftRightKey, Multiline and
 * the caret position, splits keys between the control and the grid, while key exits and shortcut
 * actions move to neighbouring cells through EditingControlHelper. Focus handling places the caret
 * according to FocusPosition. Invalid input and drop-down open and close are forwarded through the
 * IEditorSupport events.
 */
using System;
using static GrapeCity.Win.MultiTouch.User32;
using FarPoint.Win.Touch;
using static FarPoint.Win.SuperEdit;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Views;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using ITouchEditor = FarPoint.Win.ITouchEditor;
    using TextEditor = GrapeCity.Win.Views.EditorView;
    /// <summary>
    /// 文本编辑器控件
    /// </summary>
    /// <remarks>
    /// GcTextBoxEditingControl 是在 Spread 单元格中用作编辑控件的 GcTextBox。
    /// </remarks>
    [ToolboxItem(false)]
    public class GcTextBoxEditingControl : GcTextBox, IShortcutControl, IEditorSupport, ITouchEditor, IInputScopeSupport, IEditorModifiedStatusSupport2, IEditorModifiedStatusSupport
    {

        //this class is a content of EditingControl.

        private MouseTapStylusStatusTracker _touchDeviceTracker = null;
        /// <summary>
        /// Backing delegate for IEditorSupport.SubEditorClosed; OnDropDownClosed invokes it after
        /// the base handler has run.
        /// </summary>
        private EventHandler _subEditorClosed = null;
        /// <summary>
        /// Backing delegate for IEditorSupport.SubEditorOpening; its return value becomes the
        /// Cancel flag in OnDropDownOpening, and with several subscribers only the last handler's
        /// return value counts.
        /// </summary>
        private FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventHandler _subEditorOpening = null;

        #region IEditorModifiedStatusSupport2 Members

        /// <summary>
        /// Read-only view of the base Modified flag; the host can reset it through SetModified
        /// below.
        /// </summary>
        bool IEditorModifiedStatusSupport.Modified
        {
            get { return Modified; }
        }

        void IEditorModifiedStatusSupport2.SetModified(bool value)
        {
            Modified = value;
        }

        #endregion

        void IInputScopeSupport.InputScope(InputScopeNameValue inputScopeNameValue)
        {
            // Reading Handle creates the window handle if it does not exist yet, so the input
            // scope can be applied before the control is shown.
            FarPoint.Win.NativeMethods.SetInputScope(this.Handle, inputScopeNameValue);
        }

        /// <summary>
        /// Returned by both the internal Shortcut property and the IShortcutControl implementation,
        /// so both see the same instance.
        /// </summary>
        private GcShortcut _gcShortcut = new GcShortcut();
        private bool _allowClipboard = true;
        /// <summary>
        /// The default MultilineExceptNull keeps all four arrows in multiline mode, but only Left
        /// and Right in single-line mode.
        /// </summary>
        private AcceptsArrowKeys _macceptsArrowKeys = AcceptsArrowKeys.MultilineExceptNull;

        /// <summary>
        /// Nothing here resets this flag, so AfterFocus is raised only on the first GotFocus in the
        /// control's lifetime.
        /// </summary>
        private Boolean firedGotFocus = false;

        /// <summary>
        /// GcTextBoxEditingControl 的新实例。
        /// </summary>
        public GcTextBoxEditingControl()
        {
            // The control is not a tab stop and has no border, so it fills the cell and tab
            // navigation stays with the grid.
            this.TabStop = false;
            this.BorderStyle = BorderStyle.None;
            // The tracker is attached once here and detached only in Dispose; only the
            // DeviceTypeChanged subscription follows focus.
            _touchDeviceTracker = new MouseTapStylusStatusTracker();
            _touchDeviceTracker.Attach();
        }

        /// <summary>
        /// See base class docs. 
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            // Removal works even with a new delegate instance, because delegates compare equal
            // when they have the same target and method.
            if (_touchDeviceTracker != null)
            {
                _touchDeviceTracker.DeviceTypeChanged -=
                    new EventHandler(OnTouchDeviceTracker_DeviceTypeChanged);
            }
            base.OnLeave(e);
        }

        /// <summary>
        /// See base class docs. 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The tracker is set to null after detaching, so a second Dispose call skips this
            // block.
            if (disposing && _touchDeviceTracker != null)
            {
                _touchDeviceTracker.DeviceTypeChanged -=
                    new EventHandler(OnTouchDeviceTracker_DeviceTypeChanged);
                _touchDeviceTracker.Detach();
                _touchDeviceTracker = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// See base class docs. 
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            if (_touchDeviceTracker != null)
            {
                // A handler is added on every Enter and removed on every Leave; Enter and Leave
                // must stay paired, or the handler would be attached twice.
                _touchDeviceTracker.DeviceTypeChanged +=
                    new EventHandler(OnTouchDeviceTracker_DeviceTypeChanged);
            }

            base.OnEnter(e);
        }

        internal MessageDeviceType internalDeviceType
        {
            get
            {
                // This reads the tracker directly, so it is valid only before Dispose sets the
                // tracker to null.
                return _touchDeviceTracker.DeviceType;
            }
        }

        private void OnTouchDeviceTracker_DeviceTypeChanged(object sender, EventArgs e)
        {
            // Grippers appear only for the TAP device type; every other type hides them.
            if (internalDeviceType != MessageDeviceType.TAP)
            {
                this.ShowGrippers = false;
            }
            else
            {
                this.ShowGrippers = true;
            }
        }

        /// <summary>
        /// See base class docs.  
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            int msg = m.Msg;
            // Every message with this ID re-reads the touch tracker's device type while the
            // tracker exists, so gripper visibility is refreshed before the base control
            // processes the message.
            if (msg == 0x47 && _touchDeviceTracker != null)
            {
                // The handler ignores sender and args, so passing nulls is enough to re-evaluate
                // gripper visibility.
                OnTouchDeviceTracker_DeviceTypeChanged(null, null);
            }

            base.WndProc(ref m);
        }

        internal GcShortcut Shortcut
        {
            get { return _gcShortcut; }
        }

        internal AcceptsArrowKeys AcceptsArrowKeys
        {
            get { return _macceptsArrowKeys; }
            set { _macceptsArrowKeys = value; }
        }


        /// <summary>
        /// この editingcontrol が（方向キーなどの）特殊なキーが押されているとき、スプレッドに通知するために使用される
        /// ですことを確認します。
        /// </summary>
        /// <param name="keyData">特殊なキー押されているとき、このキーデータが含まれて探します。</param>
        /// <returns>editingcontrol は、特殊なキー押されていたときは True に等しくなること。</returns>
        protected override bool IsInputKey(Keys keyData)
        {
            bool handleKey = false;
            bool flag2 = false;
            // While the drop-down is open, the arrow-key policy below is skipped, so arrows fall
            // through to the general switch.
            bool flag3 = this.DroppedDown;
            // Modifiers are masked off, so Ctrl+Up or Shift+Left also reach the arrow policy. The
            // second switch compares the full keyData.
            Keys key = keyData & Keys.KeyCode;

            if (!flag3)
            {
                switch (key)
                {
                    case Keys.Up:
                    case Keys.Down:
                    case Keys.Left:
                    case Keys.Right:
                        {
                            // With AltOnly, an arrow counts only without Control; with
                            // AltSingleLine, only with Control.
                            bool isControl = (keyData & Keys.Control) == Keys.Control;
                            bool isRightLeftForSell = key == Keys.Right || key == Keys.Left;
                            // These returns end the method, so the arrow combinations listed in
                            // the later switch are never reached while the drop-down is closed.
                            // Example: with None, Shift+Left returns false and goes to the grid.
                            // With AltOnly in single-line mode, Left returns true and Up returns
                            // false.
                            switch (_macceptsArrowKeys)
                            {
                                case AcceptsArrowKeys.None:
                                    return false;
                                case AcceptsArrowKeys.AltOnly:
                                    return !isControl && (this.Multiline | isRightLeftForSell);
                                case AcceptsArrowKeys.AltSingleLine:
                                    return isControl && (this.Multiline | isRightLeftForSell);
                                case AcceptsArrowKeys.MultilineExceptNull:
                                    return this.Multiline | isRightLeftForSell;
                                case AcceptsArrowKeys.Multiline:
                                    return true;
                            }
                        }
                        // Reached only when the field holds a value that matches none of the cases
                        // above.
                        break;
                }
            }

            bool isInputKey;
            // These exact combinations, including modifiers, are always kept by the editor, so the
            // grid never acts on editing, clipboard, deletion or caret-selection keys.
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
                    isInputKey = true;
                    break;

                default:
                    // A key starts as an input key; the tests below may pass it to the grid
                    // instead.
                    isInputKey = true;
                    // The key stays with the editor when any of these holds: the drop-down is open
                    // and the key is C, Ctrl+Shift+C, PageUp, PageDown, Return or Escape;
                    // multiline mode is on and the key is PageUp or PageDown; or the key is a
                    // plain Left or Right.
                    if (!((flag2 | flag3) && (keyData == Keys.C || keyData == Keys.Insert || keyData == (Keys.Control | Keys.Shift | Keys.C)))
                        && !(flag3 && (keyData == Keys.PageDown || keyData == Keys.PageUp || keyData == Keys.Return || keyData == Keys.Escape))
                        && !(this.Multiline && (keyData == Keys.PageDown || keyData == Keys.PageUp))
                        && keyData != Keys.Left && keyData != Keys.Right)
                    {
                        // True for a single-line box, for text with no newline after index 0, or
                        // when the selection end lies at or before the first newline. Example: for
                        // "ab\ncd", a selection end of 1 gives 1 <= 2, so true; a selection end of
                        // 4 gives false.
                        bool caretInFirstLine = !this.Multiline || this.Text.IndexOf("\n") <= 0 || (this.SelectionStart + this.SelectionLength) <= this.Text.IndexOf("\n");
                        // The block is skipped only for Up when the caret is below the first line
                        // or ExitOnLeftRightKey is None, so Up keeps true and moves the caret
                        // within the text.
                        if ((caretInFirstLine && this.ExitOnLeftRightKey != ExitOnLeftRightKey.None) || keyData != Keys.Up)
                        {
                            // If a newline follows the selection end, or exiting is disabled, only
                            // Down stays with the editor. Otherwise every key reaching here goes
                            // to the grid. Example: in "ab\ncd" with the caret at the end and
                            // exiting enabled, Down returns false and the grid moves to the next
                            // cell.
                            if ((this.Multiline && this.Text.IndexOf("\n", (this.SelectionStart + this.SelectionLength)) != -1) || this.ExitOnLeftRightKey == ExitOnLeftRightKey.None)
                            {
                                isInputKey = keyData == Keys.Down;
                            }
                            else
                            {
                                isInputKey = false;
                            }
                        }
                    }
                    break;
            }

            // handleKey is still false here, so the result equals isInputKey.
            handleKey = handleKey | isInputKey;
            return handleKey;
        }

        /// <summary>
        /// 按键退出编辑时，通知 Spread 将焦点移动到下一个或上一个单元格。
        /// </summary>
        /// <param name="e">KeyExitEventArgs 包含事件数据。</param>
        protected override void MoveFocusByKeyExit(KeyExitEventArgs e)
        {
            // The base method is not called, so exit keys other than those listed do nothing in
            // this control.
            switch (e.Key)
            {
                case ExitKeys.Tab:
                case ExitKeys.CharInput:
                case ExitKeys.NextControl:
                    EditingControlHelper.MoveNext(this);
                    break;
                case ExitKeys.ShiftTab:
                case ExitKeys.PreviousControl:
                    EditingControlHelper.MovePrevous(this);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 向下一个单元格移动焦点（通知 spread 关闭当前的编辑器，并且通过 Next control 移动焦点）。
        /// </summary>
        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void NextCell()
        {
            // Uses the same helper as a Tab key exit, so a shortcut bound to this action behaves
            // like Tab.
            EditingControlHelper.MoveNext(this);
        }

        /// <summary>
        /// 向上一个单元格移动焦点（向 spread 通知关闭当前编辑器，移动到 Previous control）
        /// </summary>
        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PreviousCell()
        {
            // Mirrors NextCell through the helper's MovePrevous.
            EditingControlHelper.MovePrevous(this);
        }

        internal bool AllowClipboard
        {
            get { return _allowClipboard; }
            set
            {
                _allowClipboard = value;
                // The context menu follows the flag, so turning off clipboard use also removes the
                // menu's clipboard commands.
                if (value)
                {
                    this.ShowContextMenu = true;
                }
                else
                {
                    this.ShowContextMenu = false;
                }
            }
        }

        /// <summary>
        /// See base class docs. 
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!this.AllowClipboard)
            {
                // While clipboard use is off, these combinations return before the base call, so
                // neither the base handling nor KeyDown subscribers see them.
                if (e.KeyData == (Keys.Control | Keys.Insert) ||
                    e.KeyData == (Keys.Shift | Keys.Insert) ||
                    e.KeyData == (Keys.Shift | Keys.Delete))
                {
                    return;
                }
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// See base class docs. 
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!this.AllowClipboard)
            {
                // The clipboard key checks continue here for three control characters, which are
                // dropped before the base handler and KeyPress subscribers see them.
                if (e.KeyChar == (char)3 || e.KeyChar == (char)22 || e.KeyChar == (char)24)
                {
                    return;
                }
            }
            base.OnKeyPress(e);
        }

        
        #region Focus

        /// <summary>
        /// See base class docs.  
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            // The selection is set before the base call, so GotFocus subscribers already see the
            // caret position chosen by FocusPosition.
            this.SelectWhenFocus();
            base.OnGotFocus(e);
            if (firedGotFocus == false)
            {
                this.OnAfterFocus(EventArgs.Empty);
                firedGotFocus = true;
            }
        }

        /// <summary>
        /// See base class docs.  
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            // While the drop-down is open, the base handler and the LostFocus event are skipped;
            // only the password state is reset.
            if (this.DroppedDown)
            {
                //解决弹出日历的表格，失去焦点重新获取焦点，点击日期时日历消失这个bug
                //保证在WM_KILLFOCUS中进行resetPassword。
                this.InnerEditor.ResetPasswordStateWhenLostFocus();
            }
            else
            {
                base.OnLostFocus(e);
            }
        }

        /// <summary>
        /// Defaults to selecting all text, the last case handled in SelectWhenFocus.
        /// </summary>
        private EditorBaseFocusCursorPosition _focusPos = EditorBaseFocusCursorPosition.SelectAll;
        /// <summary>
        /// 使控件获得焦点时，指定编辑区域是否有选择文本、选择方式。
        /// </summary>
        internal EditorBaseFocusCursorPosition FocusPosition
        {
            get { return _focusPos; }
            set { _focusPos = value; }
        }

        /// <summary>
        /// 获取光标所在的位置
        /// </summary>
        /// <returns></returns>
        internal int GetSelectionStartByMouse()
        {
            // MousePosition is in screen coordinates and must be converted to client coordinates
            // before asking for the character index.
            Point p = Control.MousePosition;
            p = this.PointToClient(p);
            return this.GetCharIndexFromPosition(p);
        }

        /// <summary>
        /// 获得焦点时是否要全部选择编辑器中的文本
        /// </summary>
        internal void SelectWhenFocus()
        {
            EditorBaseFocusCursorPosition focusPosition = this.FocusPosition;
            switch (focusPosition)
            {
                case EditorBaseFocusCursorPosition.MouseLocation:
                    {
                        int pos = GetSelectionStartByMouse();
                        // A miss is reported as -1, which is mapped to the start of the text
                        // instead of being passed to Select.
                        if (pos == -1)
                        {
                            pos = 0;
                        }

                        this.Select(pos, 0);
                    }
                    break;
                case EditorBaseFocusCursorPosition.FirstInputPosition:
                    this.Select(0, 0);
                    break;
                case EditorBaseFocusCursorPosition.End:
                    // A start equal to Text.Length with length 0 puts the caret after the last
                    // character.
                    this.Select(this.Text.Length, 0);
                    break;
                case EditorBaseFocusCursorPosition.SelectAll:
                    this.SelectAll();
                    break;
            }
        }

        #endregion

        #region 换行

        /// <summary>
        /// 换行
        /// </summary>
        [ShortcutAction("InputNewLine")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void InputNewLine()
        {
            // Only an EditorView editor can insert a new line; for any other editor type this
            // action does nothing.
            if (this.TextEditor is TextEditor)
            {
                (this.TextEditor as TextEditor).Execute((this.TextEditor as TextEditor).ProcessEnterKey());
            }
        }

        #endregion

        
        #region IShortcutControl Members

        GcShortcut IShortcutControl.Shortcut
        {
            // Exposes the same instance as the internal Shortcut property.
            get { return this.Shortcut; }
        }

        #endregion

        /// <summary>
        /// See base class docs. 
        /// </summary>
        protected sealed override void OnParentChanged(EventArgs e)
        {
            // Removal from a parent is always allowed. Any other parent must be an RalraNo.
            if (this.Parent == null)
            {
                base.OnParentChanged(e);
            }
            else
            {
                // The check runs before the base call, so for a wrong parent the exception is
                // thrown and ParentChanged is never raised. The method is sealed, so subclasses
                // cannot bypass the check.
                RalraNo ralraNo = this.Parent as RalraNo;
                if (ralraNo == null)
                {
                    throw new InvalidOperationException("InputManControl only use by spread as editing control.");
                }

                base.OnParentChanged(e);
            }
        }

        /// <summary>
        /// See base comments.
        /// </summary>
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                //对于行备用字体的情况，设置新字体时，TextBox控件判断字体为实际不存在的字体名时直接使用仿造的第二备用字体，而这次设置的字体正好就是我们缓存的仿造的第一备用字体，所以不会重新创建，而是把焦点置于文本框上面,这里判断只有文本框的字体设置和之前的相等时，才进行修改。
                if (object.Equals(this.Font, value) &&
                    (!object.ReferenceEquals(this.Font, value)))
                {
                    // When the new font equals the current one but is a different instance, a font
                    // one point larger is set first, then disposed. Example: current 9pt and an
                    // equal new 9pt instance give the base 10pt and then 9pt, so the base sees two
                    // real changes.
                    using (Font newFont = new Font(value.FontFamily, value.Size + 1F))
                    {
                        base.Font = newFont;
                    }
                }
                // Always assigned, whether or not the temporary font was set.
                base.Font = value;
            }
        }

        #region IEditorSupport Members

        bool IEditorSupport.ShouldResentMouseEvent(System.Drawing.Point location)
        {
            // Hit-tests the control's visual tree at the given location to find the element under
            // the point.
            GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement ele = GrapeCity.Framework.Spread.InputMan.CellType.Views.Visual.HitTest(this, location);
            // Mouse events are resent only for side buttons; the drop-down button is excluded when
            // AutoDropDown is set.
            if (ele is ISideButton)
            {
                if (this.DropDown.AutoDropDown && ele is DropDownButtonView)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 有效性检查失败时 触发 
        /// </summary>
        protected override void OnInvalidInput(EventArgs e)
        {
            // The base handler runs first. UserError is raised only when a handler is subscribed
            // and the args are InvalidInputEventArgs.
            base.OnInvalidInput(e);
            if (this._userError != null && e is InvalidInputEventArgs)
            {
                // The error code is taken from the event args, and the message text comes from a
                // resource string.
                UserErrorCode error = InputManCellTypeBase.GetErrorCode(e);
                this._userError(this, new UserErrorEventArgs(error, CellTypeSR.GetString("UserError.InvalidCellData")));
            }
        }

        /// <summary>
        /// Subscribed only through the explicit IEditorSupport.UserError accessors below.
        /// </summary>
        private event UserErrorEventHandler _userError = null;
        event UserErrorEventHandler IEditorSupport.UserError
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

        /// <summary> editor 获取当前的子编辑器</summary>
        public virtual FarPoint.Win.Spread.CellType.ISubEditor SubEditor
        {
            // Returns null here, so the host sees no sub-editor unless a subclass overrides this
            // property.
            get { return null; }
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

        event FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventHandler IEditorSupport.SubEditorOpening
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

        /// <summary>
        /// 下拉关闭时，通知子编辑器已关闭。
        /// </summary>
        protected override void OnDropDownClosed(EventArgs e)
        {
            // The subscriber is notified only after the base has finished closing the drop-down.
            base.OnDropDownClosed(e);
            if (this._subEditorClosed != null)
            {
                this._subEditorClosed(this, e);
            }
        }

        /// <summary>
        /// 下拉打开前，通知子编辑器正在打开。
        /// </summary>
        protected override void OnDropDownOpening(DropDownOpeningEventArgs e)
        {
            // The base runs first, then the subscriber's return value replaces e.Cancel, so a true
            // returned by the handler stops the drop-down from opening.
            base.OnDropDownOpening(e);
            if (this._subEditorOpening != null)
            {
                e.Cancel = this._subEditorOpening(this, new FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventArgs());
            }
        }

        #endregion

        /// <summary>
        /// 当光标进入编辑器时发生
        /// </summary>
        public event EventHandler AfterFocus;

        /// <summary>
        /// OnAfterFocus
        /// </summary>
        protected virtual void OnAfterFocus(System.EventArgs e)
        {
            // Raised from OnGotFocus at most once per instance, because firedGotFocus is set after
            // the first call.
            if (this.AfterFocus != null)
            {
                this.AfterFocus(this, e);
            }
        }
    }
}
