/*
 * Editing control that Spread hosts inside a cell for mask input. On focus it places the caret or
 * selection according to FocusPosition. IsInputKey and the arrow-key policy decide which keys it
 * keeps from the form, and Tab or exit keys go to EditingControlHelper to move between cells.
 * AllowClipboard gates clipboard keys in OnKeyDown and OnKeyPress and also sets the context menu.
 * It accepts only an RalraNo as parent, and it exposes its modified flag, user-error notices,
 * side-button hit testing and input scope through the Spread editor interfaces.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Security.Permissions;
    using System.Text;

    using System.Windows.Forms;
    using FarPoint.Win;
    using FarPoint.Win.Spread;
    using GrapeCity.Win.Views;
    using GrapeCity.Win.Text;
    using FarPoint.Win.Spread.CellType;
    using GrapeCity.Win.Spread.InputMan.CellType.Fields;

    using IElement = GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement;
    using Visual = GrapeCity.Framework.Spread.InputMan.CellType.Views.Visual;

    using ITouchEditor = FarPoint.Win.ITouchEditor;
    using MaskEnumerationField = GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskEnumerationField;
    /// <summary>
    /// マスク編集コントロール
    /// </summary>
    [ToolboxItem(false)]
    public class GcMaskEditingControl : GcMask, IShortcutControl, IEditorSupport, ITouchEditor, IInputScopeSupport, IEditorModifiedStatusSupport2, IEditorModifiedStatusSupport
    {
        // フィールド --------

        FieldsEditorFocusCursorPosition _focusPos;

        /// <summary>
        /// Chooses how SelectWhenFocus places the caret or selection; it is read on every Enter and
        /// GotFocus, so it must be set before the control receives focus.
        /// </summary>
        internal FieldsEditorFocusCursorPosition FocusPosition
        {
            get { return _focusPos; }
            set { _focusPos = value; }
        }

        /// <summary>
        /// Applies FocusPosition. When a default active field exists, only HighlightText is set:
        /// SelectAll selects all and also scrolls to the caret, SelectFieldOfMouseLocation selects
        /// the field, and other values leave it None. Otherwise the selection is set directly from
        /// the position the chosen value implies.
        /// </summary>
        internal void SelectWhenFocus()
        {
            GcMaskEditingControl thisMaskEdit = this as GcMaskEditingControl;

            if (thisMaskEdit != null)
            {
                // フォーカスに合わせて編集領域を選択
                thisMaskEdit.HighlightText = HighlightText.None;
                if (thisMaskEdit.DefaultActiveField != null)
                {
                    if (this.FocusPosition == FieldsEditorFocusCursorPosition.SelectAll)
                    {
                        thisMaskEdit.HighlightText = HighlightText.All;
                        thisMaskEdit.ScrollToCaret();
                    }
                    else if (this.FocusPosition == FieldsEditorFocusCursorPosition.SelectFieldOfMouseLocation)
                    {
                        thisMaskEdit.HighlightText = HighlightText.Field;
                    }
                }
                else
                {
                    switch (this.FocusPosition)
                    {
                        case FieldsEditorFocusCursorPosition.MouseLocation:
                        case FieldsEditorFocusCursorPosition.SelectFieldOfMouseLocation:
                            {
                                Point mousePos = Control.MousePosition;

                                int startSelPos = 0;
                                int selLen = 0;
                                int caretPos = 0;

                                // The screen mouse position is mapped to a field index and an
                                // offset inside that field, and the text lengths of the fields
                                // before it are summed to get a position in the whole text.
                                mousePos = this.PointToClient(mousePos);
                                CharPosition charPos = ((FieldsEditor)this.TextEditor).PointToCharPosition(mousePos);
                                // Example: field texts of lengths 3, 2 and 4 with the mouse in
                                // field 2 at offset 1 give startSelPos 5, selLen 4 and caretPos 6.
                                // If the point is not over a field, all three stay 0 and the
                                // selection goes to the start.
                                if (charPos.SegmentIndex >= 0 && charPos.Offset >= 0)
                                {
                                    for (int i = 0; i < this.Fields.Count; i++)
                                    {
                                        if (i == charPos.SegmentIndex)
                                        {
                                            selLen = this.Fields[i].Text.Length;
                                            startSelPos = caretPos;
                                            caretPos += charPos.Offset;
                                            break;
                                        }
                                        else
                                        {
                                            caretPos += this.Fields[i].Text.Length;
                                            continue;
                                        }
                                    }
                                }

                                // MouseLocation puts a bare caret at the mouse point;
                                // SelectFieldOfMouseLocation selects the whole field under it.
                                if (FocusPosition == FieldsEditorFocusCursorPosition.MouseLocation)
                                {
                                    this.Select(caretPos, 0);
                                }
                                else
                                {
                                    this.Select(startSelPos, selLen);
                                }
                            }
                            break;
                        case FieldsEditorFocusCursorPosition.FirstInputPosition:
                            this.Select(0, 0);
                            break;
                        case FieldsEditorFocusCursorPosition.End:
                            // The length of the whole control text puts the caret after the last
                            // character.
                            this.Select(thisMaskEdit.Text.Length, 0);
                            break;
                        case FieldsEditorFocusCursorPosition.SelectAll:
                            this.SelectAll();
                            thisMaskEdit.ScrollToCaret();
                            break;
                    }
                }
            }
        }

        private SuperEdit.AcceptsArrowKeys _macceptsArrowKeys = SuperEdit.AcceptsArrowKeys.Both;
        /// <summary>
        /// Arrow-key policy read by IsInputKey; it starts as Both.
        /// </summary>
        internal SuperEdit.AcceptsArrowKeys AcceptsArrowKeys
        {
            get { return _macceptsArrowKeys; }
            set { _macceptsArrowKeys = value; }
        }

        /// <summary>
        /// Tab, NextControl and CharInput move to the next cell, while ShiftTab and PreviousControl
        /// move to the previous one. Any other exit key does nothing, and the base handler is not
        /// called for any key.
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
        /// 入力で使用するキーを登録します。<br/>
        /// フォームからハンドルしてフォーカスを移動し、エディタで編集状態を抜けるためのキーを登録します。
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // 矢印キー
            if ((keyData & Keys.KeyCode) == Keys.Up || (keyData & Keys.KeyCode) == Keys.Down || ((keyData & Keys.KeyCode) == Keys.Left || (keyData & Keys.KeyCode) == Keys.Right))
            {
                // Spin keys count only when both SpinOnKeys and AllowSpin are on. leftOrRight
                // tests bits of the key code; among the four arrow codes it is true only for Left
                // and Right.
                var nextKeyAction = Spin.SpinOnKeys && Spin.AllowSpin;
                var ctrl = (keyData & Keys.Control) == Keys.Control;
                var leftOrRight = (keyData & Keys.Right) == Keys.Right || (keyData & Keys.Left) == Keys.Left;
                // Only the four arrow key codes reach this point. The policy below returns early
                // for each of them.
                switch (_macceptsArrowKeys)
                {
                    case SuperEdit.AcceptsArrowKeys.None: // 矢印キーは非受入
                        return false;
                    case SuperEdit.AcceptsArrowKeys.CaretMovingOnly: // 矢印キー：編集位置移動のみ
                        // Example: with spinning off, Up and Down go to the form while plain Left
                        // and Right stay; any Ctrl combination goes to the form.
                        return !ctrl && (nextKeyAction || leftOrRight);
                    case SuperEdit.AcceptsArrowKeys.ControlLeftRight:
                        // Only Ctrl+Left and Ctrl+Right are kept; every other arrow combination
                        // goes to the form.
                        return ctrl && leftOrRight;
                    case SuperEdit.AcceptsArrowKeys.Both: // 矢印キー：編集位置移動、フィールドを抜ける
                        // Example under Both: Ctrl+Up goes to the form, plain Up is kept only when
                        // spinning is on, and Left or Right are kept with or without Ctrl.
                        return (!ctrl && nextKeyAction || leftOrRight);
                    case SuperEdit.AcceptsArrowKeys.All: // 矢印キー全部
                        return true;
                }
            }

            // Key:Ins/Key:Del/Ctrl+V
            if (keyData == Keys.Insert || keyData == Keys.Delete || keyData == (Keys.Control | Keys.A) || keyData == (Keys.Control | Keys.V) ||
                keyData == (Keys.Shift | Keys.Insert) || keyData == (Keys.Shift | Keys.Control | Keys.V) || keyData == (Keys.Control | Keys.X) || keyData == (Keys.Shift | Keys.Delete) ||
                keyData == (Keys.Shift | Keys.Control | Keys.X) || keyData == (Keys.Control | Keys.Z) || keyData == (Keys.Alt | Keys.Back) || keyData == Keys.Back ||
                keyData == (Keys.Control | Keys.H) || keyData == (Keys.Control | Keys.Back) || keyData == (Keys.Control | Keys.Delete))
            {
                // These editing and clipboard keys are claimed whatever AllowClipboard holds; the
                // clipboard ones are filtered later in OnKeyDown and OnKeyPress.
                return true;
            }
            if (this.ActiveField is MaskEnumerationField)
            {
                MaskEnumerationField maskEnum = this.ActiveField as MaskEnumerationField;
                // Enter is kept only while the active enumeration field's list is open, with auto
                // drop-down and drop-down both enabled, so that Enter reaches the control instead
                // of the form.
                if (maskEnum.AutoDropDown && maskEnum.DropDownEnabled && maskEnum.DroppedDown && keyData == Keys.Enter)
                {
                    return true;
                }
            }

            // Keys outside this navigation list go to the form, except that Tab and Shift+Tab are
            // kept when TabAction is Field. Listed keys such as Home, End, Ctrl+Home, F4 and
            // Shift+F10 fall through to the final true.
            if (keyData != Keys.Home && keyData != Keys.End && keyData != (Keys.Control | Keys.Home) && keyData != (Keys.Control | Keys.End)
                && keyData != (Keys.Control | Keys.Left) && keyData != (Keys.Control | Keys.Right) && keyData != (Keys.Shift | Keys.Home) && keyData != (Keys.Shift | Keys.End)
                && keyData != (Keys.Shift | Keys.Up) && keyData != (Keys.Shift | Keys.Down) && keyData != (Keys.Shift | Keys.Left) && keyData != (Keys.Shift | Keys.Right)
                && keyData != (Keys.Alt | Keys.Up) && keyData != (Keys.Alt | Keys.Down) && keyData != (Keys.Shift | Keys.Control | Keys.Home) && keyData != (Keys.Shift | Keys.Control | Keys.End)
                && keyData != (Keys.Shift | Keys.Control | Keys.Up) && keyData != (Keys.Shift | Keys.Control | Keys.Down) && keyData != (Keys.Shift | Keys.Control | Keys.Left) && keyData != (Keys.Shift | Keys.Control | Keys.Right)
                && keyData != Keys.F4 && keyData != (Keys.Shift | Keys.F10) && keyData != Keys.Left && keyData != Keys.Right && keyData != Keys.Up && keyData != Keys.Down) // 通常キー
            {
                //Key:Tab
                if (keyData != Keys.Tab || this.TabAction != TabAction.Field)
                {
                    return keyData == (Keys.Shift | Keys.Tab) && this.TabAction == TabAction.Field;
                }
            }
            
            //↑のいずれにも該当しない
            return true;
        }

        /// <summary>
        /// Setting it also sets ShowContextMenu to the same value; the backing field starts as
        /// true.
        /// </summary>
        internal bool AllowClipboard
        {
            get
            {
                return _allowClipboard;
            }
            set
            {
                this._allowClipboard = value;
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

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Ctrl+Insert, Shift+Insert and Shift+Delete are swallowed before the base handler when
            // clipboard use is off.
            if (this.AllowClipboard == false)
            {
                // Ctrl+Insert is dropped here even though IsInputKey does not list it.
                if ((e.KeyData == (Keys.Control | Keys.Insert)) || e.KeyData == (Keys.Shift | Keys.Insert) || e.KeyData == (Keys.Shift | Keys.Delete))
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
                // Ctrl+C, Ctrl+V and Ctrl+X arrive in KeyPress as control characters 3, 22 and 24,
                // so they are dropped here rather than in OnKeyDown.
                if ((e.KeyChar == (char)3) || // Ctrl+C
                    (e.KeyChar == (char)22) || // Ctrl+V
                    (e.KeyChar == (char)24)) // Ctrl+X
                {
                    return;
                }
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Shortcut table created once per control and returned both by Shortcut and by the
        /// IShortcutControl member.
        /// </summary>
        private GcShortcut _gcShortcut = new GcShortcut();
        private bool _allowClipboard = true;

        // コンストラクタ --------

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public GcMaskEditingControl()
        {
            // タブ制御チェック不可
            this.TabStop = false;

            // スタイルを変更
            this.BorderStyle = BorderStyle.None;
        }

        // プロパティ --------

        /// <summary>
        /// ショートカットを取得します。
        /// </summary>
        internal GcShortcut Shortcut
        {
            get
            {
                return this._gcShortcut;
            }
        }

        #region IShortcutControl メンバ
        
        // ショートカット
        GcShortcut IShortcutControl.Shortcut
        {
            get
            {
                return this.Shortcut;
            }
        }
        /// <summary>
        /// The selection is applied before the base handler runs. firedGotFocus is set once and
        /// never cleared in this class, so AfterFocus is raised only on the first GotFocus of an
        /// instance.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            this.SelectWhenFocus();
            base.OnGotFocus(e);
            if (!firedGotFocus)
            {
                OnAfterFocus(EventArgs.Empty);
                firedGotFocus = true;
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            // Enter also applies the selection, and it is applied again when GotFocus follows.
            this.SelectWhenFocus();
            base.OnEnter(e);
        }
        #endregion

        /// <summary>
        /// 編集コントロールが配置された親コントロールを変更したときに発生します。
        /// </summary>
        /// <param name="e">イベント データを格納した EventArgs。</param>
        /// <exception cref="System.InvalidOperationException">親が RalraNo でないとき</exception>
        protected sealed override void OnParentChanged(EventArgs e)
        {
            // Detaching with no parent is always allowed; any other parent must be an RalraNo.
            if (this.Parent == null)
            {
                base.OnParentChanged(e);

                return;
            }
            RalraNo parent = this.Parent as RalraNo;
            if (parent == null)
            {
                throw new InvalidOperationException("InputManControl only use by spread as editing control.");
            }

            // Base handling runs only after the new parent passes the RalraNo check.
            base.OnParentChanged(e);
        }

        /// <summary>
        /// 次のセルに移動します。
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ShortcutAction]
        public void NextCell()
        {
            EditingControlHelper.MoveNext(this);
        }

        /// <summary>
        /// 前のセルに移動します。
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ShortcutAction]
        public void PreviousCell()
        {
            EditingControlHelper.MovePrevous(this);
        }

        /// <summary>
        /// When value equals the current font but is a different object, a font one point larger is
        /// assigned first, so the final assignment replaces a font that is not equal to value.
        /// </summary>
        public override Font Font
        {
            get { return base.Font; }
            set 
            {
                if (Object.Equals(base.Font, value) && (!Object.ReferenceEquals(base.Font, value)))
                {
                    using (var tempFont = new Font(value.FontFamily, value.Size + 1))
                    {
                        base.Font = tempFont;
                    }
                }
                base.Font = value; 
            }
        }

        #region IEditorSupport members
        /// <summary>
        /// Returns true only when the element hit at location is a side button; any other element,
        /// or none, gives false.
        /// </summary>
        bool IEditorSupport.ShouldResentMouseEvent(Point location)
        {
            IElement element = Visual.HitTest(this, location);
            if (element is ISideButton)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// <see cref="AfterFocus"/>イベントを発生させます。
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAfterFocus(EventArgs e)
        {
            if (AfterFocus != null)
            {
                AfterFocus(this, e);
            }
        }

        /// <summary>
        /// Handlers added through IEditorSupport.UserError are kept here and invoked by
        /// OnInvalidInput.
        /// </summary>
        event SuperEdit.UserErrorEventHandler _userError;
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

        protected override void OnInvalidInput(EventArgs e)
        {
            base.OnInvalidInput(e);

            // If there is a user error handler and the event carries invalid input data, then call it.
            if (this._userError != null && e is InvalidInputEventArgs)
            {
                // The error code is derived from the event data, and the message text comes from
                // the UserError.InvalidCellData resource string.
                SuperEdit.UserErrorCode errorCode = InputManCellTypeBase.GetErrorCode(e);
                this._userError(this, new SuperEdit.UserErrorEventArgs(errorCode, CellTypeSR.GetString("UserError.InvalidCellData")));
            }
        }

        /// <summary>
        /// Always null here; derived classes can override it.
        /// </summary>
        public virtual ISubEditor SubEditor
        {
            get { return null; }
        }

        /// <summary>
        /// Stored handlers for the IEditorSupport sub-editor events; the explicit accessors only
        /// add to and remove from these fields.
        /// </summary>
        private EventHandler _subEditorClosed = null;
        event EventHandler IEditorSupport.SubEditorClosed
        {
            add { this._subEditorClosed += value; }
            remove { this._subEditorClosed -= value; }
        }

        private GeneralEditor.SubEditorCancelEventHandler _subEditorOpening;
        event GeneralEditor.SubEditorCancelEventHandler IEditorSupport.SubEditorOpening
        {
            add { _subEditorOpening += value; }
            remove { _subEditorOpening -= value; }
        }
        #endregion

        #region IEditorModifiedStatusSupport2メンバ
        /// <summary>
        /// Both interface members forward to the inherited Modified property, so reading and
        /// setting share one flag.
        /// </summary>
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
        #endregion

        #region IInputScopeSupportメンバ
        /// <summary>
        /// フィールド毎のInputScopeの設定は取得しません。
        /// </summary>
        /// <param name="inputScopeNameValue"></param>
        void IInputScopeSupport.InputScope(InputScopeNameValue inputScopeNameValue)
        {
            // Sets the input scope on the control's window handle, so it covers all fields at
            // once; reading Handle creates the handle if it does not exist yet.
            FarPoint.Win.NativeMethods.SetInputScope(this.Handle, inputScopeNameValue);
        }

        #endregion
        /// <summary>
        /// Records whether AfterFocus has already been raised for this instance.
        /// </summary>
        private bool firedGotFocus;

        /// <summary>
        /// GotFocusイベント発火後に発生するイベント
        /// </summary>
        public event EventHandler AfterFocus;
    }
}
