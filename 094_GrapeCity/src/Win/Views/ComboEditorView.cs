/*
 * Provides a combo-style text box whose inline editor sits in a scrollable container wrapped by a
 * reveal button, and whose drop-down shows a second, larger editor inside a frame window. Before
 * the frame is shown, SyncDataBeforeShowFrame copies formatting, text and selection from the
 * inline Editor into the drop-down editor. On close, OnDropDownClosing writes the drop-down text
 * back through GetSyncValue and restores the selection. An IME conversion in progress is captured
 * into _imeConvertString when the drop-down opens or closes, cancelled, and replayed as a
 * candidate conversion wherever focus lands next. The nested DropDownEditorHolder and
 * DropDownEditorFrame forward frame input to DropDownEditor, track closing, and control IME
 * enablement and accessibility children.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Accessibility;
using GrapeCity.Framework.Spread.InputMan.CellType.Input;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Input;

namespace GrapeCity.Win.Views
{
    using EditMode = GrapeCity.Win.Spread.InputMan.CellType.EditMode;
    using ElementMessage = GrapeCity.Framework.Spread.InputMan.CellType.Views.ElementMessage;
    using ScrollBar = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBar;
    using ScrollBarMode = GrapeCity.Win.Spread.InputMan.CellType.ScrollBarMode;
    using Control = System.Windows.Forms.Control;
    internal class ComboEditorView : InputComboContainer, IElementMessageProcessor
    {
        /// <summary>
        /// Created on first read of the AutoCompleteAssistant property. Focus-out and leave
        /// handling call Abort on it, so it usually exists once the control has lost focus at least
        /// once.
        /// </summary>
        private AutoCompleteAssistant _autoCompleteAssistant;
        private GrapeCity.Win.Spread.InputMan.CellType.DropDownEditor _dropDownEditor;
        /// <summary>
        /// One-shot flag read by DropDownButtonDefaultBehavior_MouseDown: while true, the next
        /// button mouse-down is ignored and the flag is cleared, so only one press is swallowed per
        /// set.
        /// </summary>
        internal bool __mouseActiveCloseDropDown;
        private GrapeCity.Win.Spread.InputMan.CellType.GcIme _gcIme;
        /// <summary>
        /// Composition text captured in OnDropDownOpening or OnDropDownClosing and replayed in
        /// OnDropDownOpened or OnFocusIn. An empty value means nothing is pending, and every replay
        /// path resets it to empty so a capture is replayed at most once.
        /// </summary>
        private string _imeConvertString = string.Empty;
        /// <summary>
        /// Built lazily by ScrollableEditorContainer; its Content is what the Editor property
        /// returns.
        /// </summary>
        private ScrollableEditorViewContainer _scrollableEditorViewContainer;
        /// <summary>
        /// Assigned only in CreateInnerEditor, which is the point where the reveal button container
        /// is wrapped around the scrollable editor.
        /// </summary>
        private RevealButtonContainer _revealButtonContainer;

        public ComboEditorView()
            : base()
        {
            // Reading Editor here creates the scrollable container on first access, so the
            // container exists before the base class asks for an inner editor.
            this.Editor.KeyDown += new System.Windows.Forms.KeyEventHandler(Editor_KeyDown);
            this.Editor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(Editor_KeyPress);
            this.Editor.TextChanged += new System.EventHandler(Editor_TextChanged);
            this.Editor.BeforeEditing += new System.EventHandler(Editor_BeforeEditing);
        }

        protected override void Dispose(bool disposing)
        {
            // GcIme is created lazily, so it is disposed only if something has read that property;
            // the null check avoids creating an instance just to dispose it.
            if (_gcIme != null)
            {
                _gcIme.Dispose();
            }
            base.Dispose(disposing);
        }

        internal AutoCompleteAssistant AutoCompleteAssistant
        {
            get
            {
                if (_autoCompleteAssistant == null)
                {
                    // The assistant is bound to the inline Editor and to the auto-complete
                    // interface queried from it, never to the drop-down editor.
                    _autoCompleteAssistant =
                        new AutoCompleteAssistant(this.Editor, this.Editor.Query<IAutoCompleteEditor>());
                }
                return _autoCompleteAssistant;
            }
        }

        internal GrapeCity.Win.Spread.InputMan.CellType.DropDownEditor DropDownEditor
        {
            get
            {
                if (_dropDownEditor == null)
                {
                    // The drop-down editor receives this view as its owner; the frame event
                    // handlers and the accessibility object reach it back through Owner casts to
                    // ComboEditorView.
                    _dropDownEditor = new GrapeCity.Win.Spread.InputMan.CellType.DropDownEditor(this);
                }
                return _dropDownEditor;
            }
        }

        internal GrapeCity.Win.Spread.InputMan.CellType.GcIme GcIme
        {
            get
            {
                if (_gcIme == null)
                {
                    // Constructed with two null arguments. Only SetImeSentenceMode and
                    // GetImeSentenceModeFromImeDevice are used on it in this class.
                    _gcIme = new GrapeCity.Win.Spread.InputMan.CellType.GcIme(null, null);
                }
                return _gcIme;
            }
        }


        #region Inner Editors Accessor

        public EditorView Editor
        {
            // Uses an "as" cast, so this yields null if the container's content is not an
            // EditorView. Most members below dereference Editor without a check.
            get { return ScrollableEditorContainer.Content as EditorView; }
        }

        internal ScrollableEditorViewContainer ScrollableEditorContainer
        {
            get
            {
                if (_scrollableEditorViewContainer == null)
                {
                    _scrollableEditorViewContainer = new ScrollableEditorViewContainer();
                }
                return _scrollableEditorViewContainer;
            }
        }
        public GrapeCity.Win.Spread.InputMan.CellType.ScrollBarMode ScrollBarMode
        {
            get { return ScrollableEditorContainer.ScrollBarMode; }
            set { ScrollableEditorContainer.ScrollBarMode = value; }

        }
        public ScrollBars ScrollBars
        {
            get { return ScrollableEditorContainer.ScrollBars; }
            set { ScrollableEditorContainer.ScrollBars = value; }
        }
        public bool MultiLine
        {
            get { return Editor.MultiLine; }
            set
            {
                // Layout of the scroll container is redone only when the value actually changes,
                // so setting the same value repeatedly costs nothing.
                if (Editor.MultiLine != value)
                {
                    Editor.MultiLine = value;
                    ScrollableEditorContainer.PerformLayout();
                }
            }
        }

        public DropDownEditorHolder EditorHolder
        {
            // CreateDropDownDialog always builds a DropDownEditorHolder, so this cast succeeds
            // once a dialog exists; before that it is null.
            get { return Holder as DropDownEditorHolder; }
        }

        #endregion


        protected override bool IsControlHasFocus
        {
            get
            {
                // While the drop-down is open, keyboard focus sits in the frame's container rather
                // than in this control. That case counts as focused as well.
                return base.IsControlHasFocus ||
                    (IsDropped && this.DroppedDownElement.Container.Keyboard.Focused);
            }
        }

        /// <summary>
        /// Inner editor 失去焦点.
        /// </summary>
        protected override void ProcessInnerEditorFocusOut()
        {
            // A pending auto-complete is aborted and an open suggestion dialog is closed before
            // the base focus-out logic runs.
            this.AutoCompleteAssistant.Abort();
            if (IsSuggestionDialogDropped)
            {
                HideSuggestionDialog();
            }
            base.ProcessInnerEditorFocusOut();
        }
        internal override void ProcessControlLeaveEvent()
        {
            // Same cleanup as on inner focus-out, applied when the whole control is left.
            this.AutoCompleteAssistant.Abort();
            if (IsSuggestionDialogDropped)
            {
                HideSuggestionDialog();
            }
            base.ProcessControlLeaveEvent();
        }

        #region 额外的智能提示窗口.

        private bool IsSuggestionDialogDropped
        {
            // These members only delegate to the assistant. Reading any of them creates the
            // assistant if it does not exist yet.
            get { return this.AutoCompleteAssistant.IsSuggestionDialogDropped; }
        }
        private InputComboContainer.DropDownDialog SuggestionDialogHolder
        {
            get { return this.AutoCompleteAssistant.SuggestionDialogHolder; }
        }
        private void HideSuggestionDialog()
        {
            this.AutoCompleteAssistant.HideSuggestionDialog();
        }
        private void ShowSuggestionDialog()
        {
            this.AutoCompleteAssistant.ShowSuggestionDialog();
        }

        #endregion

        #region 布局Inner Editors

        protected override GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control CreateInnerEditor()
        {
            // The reveal button container wraps both the scrollable container and the editor, and
            // becomes the inner editor element that the base class lays out.
            _revealButtonContainer = new RevealButtonContainer(ScrollableEditorContainer, Editor);
            return _revealButtonContainer;
        }
        #endregion
        protected override void ProcessGottenPreferredSizeGripMode()
        {
            // The holder's preferred size-grip mode is pushed onto the drop-down editor's scroll
            // container before the base class processes it.
            DropDownEditorContainerView view = this.DropDownEditor.GetDropDownEditorView();
            view.ScrollableContainer.SizeGripMode = this.Holder.PreferredSizeGripMode;
            base.ProcessGottenPreferredSizeGripMode();
        }
        protected override void OnPreviewKeyPress(KeyPressEventArgs e, ElementMessageContext context)
        {
            // remark:
            // 这里阻止通过键盘执行回车.
            // 这样可以防止:
            // - 下拉控件，如果状态为关闭，按下回车，会执将下拉控件中的数据更新到Text的操作.
            //    （不更新Text这个常规表达式，以前是通过检查DropDownButton.Enabled属性的，以前这个属性地按钮被屏蔽，可以通过Keyboard执行显示操作，跟常规表达式不相符.）
            if (e.KeyChar == '\r' || e.KeyChar == '\n')
            {
                if (!this.DroppedDown)
                {
                    // The key is swallowed only when the drop-down is closed and the message
                    // targets a frame container. Both flags are set, and base.OnPreviewKeyPress
                    // still runs afterwards with them set.
                    if (context.Destination is FrameElementContainer)
                    {
                        context.Handled = true;
                        e.Handled = true;
                    }
                }
            }
            base.OnPreviewKeyPress(e, context);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e, ElementMessageContext context)
        {
            // Cleared on every key so a stale exit-key state from an earlier focus move never
            // carries over.
            Editor._lostFocusByExitKeys = false;
            if (this.IsSuggestionDialogDropped)
            {
                // The suggestion dialog gets the first chance at the key, and its result becomes
                // context.Handled. The branches below only ever set Handled to true, never back to
                // false.
                context.Handled = this.AutoCompleteAssistant.ProcessPreviewKey(e);
            }

            if (IsDropped)
            {
                Keys keyData = e.KeyData;
                if (keyData == Keys.Enter)
                {
                    // Enter while dropped down closes the drop-down through PerformCloseUp(true)
                    // and consumes the key.
                    context.Handled = true;
                    // remark: 执行CloseUp，就会关闭窗口，（这是源自Input的做法，不能简单中止）
                    PerformCloseUp(true);
                }
                else
                {
                    // Only the KeyCode bits are compared, so Tab matches even with modifiers held.
                    // For example, Shift+Tab has KeyData Tab|Shift, which masks to Tab, leaves the
                    // modifiers at Shift, and moves focus backward with ExitKeys.ShiftTab.
                    if ((keyData & (Keys.KeyCode)) == Keys.Tab && !Editor.AcceptsTab)
                    {
                        Keys modifiers = ((Keys)((long)keyData & ~(long)(Keys.KeyCode)));

                        // With Control held (Ctrl+Tab) neither branch runs, and the key falls
                        // through to the base class unhandled.
                        if ((modifiers & Keys.Control) != Keys.Control)
                        {
                            if ((modifiers & Keys.Shift) == Keys.Shift)
                            {
                                Editor._exitKey = ExitKeys.ShiftTab;
                                MoveFocus(this.Container as Control, false);
                                context.Handled = true;
                            }
                            else
                            {
                                Editor._exitKey = ExitKeys.Tab;
                                MoveFocus(this.Container as Control, true);
                                context.Handled = true;
                            }
                        }
                    }
                }
            }

            base.OnPreviewKeyDown(e, context);
        }

        private bool MoveFocus(Control sourceControl, bool forward)
        {
            // Both editor flags stay set for the whole focus move and are reset in the finally
            // block, so they return to false even if moving focus throws.
            Editor._lostFocusByExitKeys = true;
            Editor.MovingFocus = true;
            PerformCloseUp();
            // Activating the top-level form happens only when the container is hosted in a Form;
            // otherwise the move proceeds without activation.
            Form parentForm = (this.Container as Control).TopLevelControl as Form;

            if (parentForm != null)
            {
                parentForm.Activate();
            }

            try
            {
                return ControlHelper.MoveFocus(sourceControl, forward);
            }
            finally
            {
                Editor.MovingFocus = false;
                Editor._lostFocusByExitKeys = false;

            }
        }

        protected override bool ProcessMouseWheelWhenNotDropped(MouseEventArgs e)
        {
            bool handled = false;
            // The wheel is consumed only while the suggestion dialog is open; the message is
            // forwarded to that dialog. Otherwise false lets the base handle it.
            if (this.IsSuggestionDialogDropped)
            {
                this.SuggestionDialogHolder.Notify(MouseDevice.MouseWheelMessage, e, true);
                handled = true;
            }
            return handled;
        }

        protected override void DropDownButtonDefaultBehavior_MouseDown(object sender, MouseEventArgs e)
        {
            if (__mouseActiveCloseDropDown)
            {
                // The flag is cleared before returning, so exactly one mouse-down is skipped.
                __mouseActiveCloseDropDown = false;
                return;
            }
            base.DropDownButtonDefaultBehavior_MouseDown(sender, e);
        }

        #region TextEditor事件

        private void Editor_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Editor_BeforeEditing(object sender, EventArgs e)
        {
        }
        private void Editor_TextChanged(object sender, EventArgs e)
        {
        }
        #endregion

        #region 定义样式(Dropdown)

        protected override GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement CreateDropDownElement()
        {
            // The drop-down content element is built by DropDownEditor, so the frame hosts the
            // same editor view that GetDropDownEditorView returns.
            return DropDownEditor.CreateDropDownEditorInnerView();
        }
        protected override InputComboContainer.DropDownDialog CreateDropDownDialog()
        {
            // FocusedMode is turned on for the holder, and the holder moves keyboard focus to the
            // editor in UpdateFrameOnOpened.
            DropDownEditorHolder dialog = new DropDownEditorHolder(this);
            dialog.FocusedMode = true;
            return dialog;
        }
        protected override void SyncDataBeforeShowFrame(bool needSyncData)
        {
            // The base runs first, then the drop-down editor is made to mirror the inline editor's
            // settings, text and selection.
            base.SyncDataBeforeShowFrame(needSyncData);

            (this.Holder as DropDownEditorHolder).GetFrameCursor +=
                new DropDownEditorHolder.GetFrameCursorDelegate(ComboEditorView_GetFrameCursor);
            DropDownEditorContainerView view = DropDownEditor.GetDropDownEditorView();
            EditorView editor = view.EditorView as EditorView;
            editor.Font = DropDownEditor.Font;
            editor.AllowSpace = this.Editor.AllowSpace;
            editor.AutoConvert = this.Editor.AutoConvert;
            editor.AcceptsTab = this.Editor.AcceptsTab;
            editor.MaxLength = this.Editor.MaxLength;
            editor.LengthUnit = this.Editor.LengthUnit;
            editor.Format = this.Editor.Format;
            editor.EditMode = this.Editor.EditMode;
            editor.ChangeEditStatus(this.Editor.OverWrite);
            // A clone is assigned, so the drop-down editor gets its own Line object instead of
            // sharing the inline editor's instance.
            editor.GridLine = this.Editor.GridLine.Clone() as Spread.InputMan.CellType.Line;
            editor.PasswordChar = this.Editor.PasswordChar;
            // 自绘按钮不参与下拉，因为这样会使TV不同步，自绘按钮永远在控件的右边，无论是否向左扩展下拉列表，如：
            // |-----------------|
            // | asdsd           |
            // |-----------------|
            //                 |-----------|
            //                 | sdasd     |
            // 如果水平方向上向左扩展，正常效果如下：
            // |-----------------|
            // |                 |
            // |-----------------|
            //          |-----------------|
            //          |           asdasd|
            //          |-----------------|
            if (this.Editor.PasswordRevelationMode != Spread.InputMan.CellType.PasswordRevelationMode.ShowEyeButton)
            {
                editor.PasswordRevelationMode = this.Editor.PasswordRevelationMode;
            }
            else
            {
                editor.PasswordRevelationMode = Spread.InputMan.CellType.PasswordRevelationMode.None;
            }
            // Under these themes or flat styles the drop-down view uses a new SystemUITheme; every
            // other theme is passed through unchanged.
            if (this.Editor.UITheme is ActiveFlatUITheme || this.Editor.UITheme is ProfessionalUITheme ||
                FlatStyle == FlatStyleEx.Office2007Blue || 
                FlatStyle == FlatStyleEx.Office2007Black ||
                FlatStyle == FlatStyleEx.Office2007Silver)
            {
                view.UITheme = new SystemUITheme();
            }
            else
            {
                view.UITheme = this.Editor.UITheme;
            }
            editor.WrapMode = Editor.WrapMode;
            view.ScrollableContainer.ShowSizeGrip = DropDown.AllowResize;
            // Text is copied only when synchronisation is requested and the drop-down editor
            // accepts edits.
            if (needSyncData && !DropDownEditor.ReadOnly)
            {
                DropDownEditor.Text = this.Editor.Text;
                // The selection offsets are copied only if the drop-down editor kept the text
                // exactly. If it altered the text (for instance by length or format rules), the
                // offsets may not fit, so the selection is left as it is.
                if (DropDownEditor.Text == this.Editor.Text)
                {
                    editor.InnerSelect(this.Editor.InnerDocument.SelectionStart, this.Editor.InnerDocument.SelectionEnd);
                }
            }
            editor.Cursor = DropDownEditor.Cursor;
             
            // The frame may not exist yet, in which case IME settings are skipped. The casts
            // assume the container is both an EditBase and a GcTextBox.
            if (this.EditorHolder.FrameElementContainer != null)
            {
                this.EditorHolder.FrameElementContainer.ImeMode =
                    (this.Container as GrapeCity.Win.Spread.InputMan.CellType.EditBase).BaseImeMode;
                // The sentence mode is read from the container's own IME device and applied to the
                // frame, but only when the container has IME enabled.
                if ((this.Container as GrapeCity.Win.Spread.InputMan.CellType.GcTextBox).ImeEnable)
                {
                    this.GcIme.SetImeSentenceMode(EditorHolder.FrameElementContainer,
                        GcIme.GetImeSentenceModeFromImeDevice((this.Container.Ime as WindowsImeDevice).Ime));
                }
            }
            // Reading SuggestionDialogHolder creates the assistant if needed. An open suggestion
            // dialog is hidden once the drop-down frame is about to show.
            if (SuggestionDialogHolder.DroppedDown)
            {
                SuggestionDialogHolder.Hide();
            }
        }
        private Cursor ComboEditorView_GetFrameCursor()
        {
            // Raised by DropDownEditorHolder.OnOpened to give the frame the drop-down editor's
            // cursor.
            return DropDownEditor.Cursor;
        }
        public override void PerformDropDown()
        {
            // 若下拉列表框仍处于关闭过程中，直接返回
            DropDownEditorHolder holder = this.Holder as DropDownEditorHolder;
            // IsClosing is true only inside DropDownEditorHolder.Hide, so a drop-down request that
            // arrives while the frame is being hidden is dropped.
            if (holder.IsClosing)
            {
                return;
            }
            ControlBase controlBase = Container as ControlBase;
            // If focus is elsewhere and a drop-down is allowed, the control is selected first, so
            // the drop-down opens from a focused control.
            if (controlBase != null && !controlBase.ContainsFocus && CanPerformDropDown)
            {
                controlBase.Select();
            }
            base.PerformDropDown();
        }
        protected override void OnDropDownClosing(DropDownClosingEventArgs e)
        {
            _imeConvertString = string.Empty;
            // Mirror of OnDropDownOpening: a conversion still running in the frame's IME is saved
            // and cancelled, so OnFocusIn can replay it in the inline editor.
            IElementContainer frameContainer = EditorHolder.FrameElementContainer;
            if (frameContainer != null)
            {
                WindowsImeDevice device = frameContainer.Ime as WindowsImeDevice;
                if (device != null && device.Opened && device.IsComposing && device.IsConverting)
                {
                    _imeConvertString = device.Ime.CompositionWindow.String;
                    device.Ime.CompositionWindow.Cancel();
                }
            }
            base.OnDropDownClosing(e);
            DropDownEditorContainerView view = DropDownEditor.GetDropDownEditorView();
            (this.Holder as DropDownEditorHolder).GetFrameCursor +=
                new DropDownEditorHolder.GetFrameCursorDelegate(ComboEditorView_GetFrameCursor);
            // Write-back happens only when the close carries data and the inline editor is not
            // read-only. Overwrite mode below is copied back regardless.
            if (e.SyncData && !Editor.ReadOnly)
            {
                string originalText = Editor.Text;
                string syncValue = string.Empty;
                try
                {
                    // Modified is set only when the text really changes. When equal, the text is
                    // still reassigned so the editor can re-render the same string.
                    syncValue = GetSyncValue(e.Value);
                    if (Editor.Text != syncValue)
                    {
                        Editor.Modified = true;
                        Editor.Text = syncValue;
                    }
                    else
                    {
                        // 有可能是替换传递进去的Value的字身字面，如传递进去的是13，它等于10:1，转换成String就是10/1
                        Editor.Text = syncValue;
                    }

                }
                catch (InvalidCastException) // 下拉列表框向编辑框数据转换时报的异常
                {

                    // A non-string value makes GetSyncValue throw; the inline editor then keeps
                    // the text it had before the close. For example, an int value of 13 leaves the
                    // original text in place.
                    Editor.Text = originalText;
                }

                // The selection is carried back from the drop-down editor, and the view scrolled
                // to the caret, only when the inline text ended up equal to the synchronised
                // value.
                if (Editor.Text == syncValue)
                {
                    // 没有调用下面的方法，可能也会引起SelectionStart发生变化.
                    Editor.InnerSelect(view.EditorView.InnerDocument.SelectionStart, view.EditorView.InnerDocument.SelectionEnd);
                    Editor.ScrollToCaret();
                }
            }
            // Insert or overwrite state chosen inside the drop-down always carries back to the
            // inline editor, whether or not text was synchronised.
            Editor.ChangeEditStatus(view.EditorView.OverWrite);
        }
        protected override void OnDropDownClosed(EventArgs e)
        {
            // The selection gripper in the drop-down editor is hidden before closing completes;
            // OnDropDownOpened does the same for the inline editor.
            DropDownEditor.GetDropDownEditorView().EditorView.HideSelectionGripper();
            base.OnDropDownClosed(e);
            (this.Container as Control).ImeMode = EditorHolder.FrameElementContainer.ImeMode;
            this.GcIme.SetImeSentenceMode(EditorHolder.FrameElementContainer, ImeSentenceMode.Inherit);
        }

        protected override void OnFocusIn(EventArgs e)
        {
            base.OnFocusIn(e);
            // A conversion saved when the drop-down closed is replayed as a candidate conversion
            // only if the container now has keyboard focus. It is cleared either way, so it is
            // never replayed later.
            if (!string.IsNullOrEmpty(_imeConvertString))
            {
                if (Container.Keyboard.Focused)
                {
                    WindowsImeDevice device = this.Container.Ime as WindowsImeDevice;
                    if (device != null)
                    {
                        device.Convert(_imeConvertString, ConvertMode.ShowCandidate);
                    }
                }
                _imeConvertString = string.Empty;
            }

        }
        protected override void OnDropDownOpening(DropDownOpeningEventArgs e)
        {
            // Any leftover capture is discarded first. A conversion in progress in the container's
            // IME is saved and cancelled so OnDropDownOpened can restart it inside the frame.
            _imeConvertString = string.Empty;
            WindowsImeDevice device = this.Container.Ime as WindowsImeDevice;
            if (device != null && device.Opened && device.IsComposing && device.IsConverting)
            {
                _imeConvertString = device.Ime.CompositionWindow.String;
                device.Ime.CompositionWindow.Cancel();
            }
            base.OnDropDownOpening(e);
        }

        protected override void OnDropDownOpened(EventArgs e)
        {
            // The inline editor's gripper is hidden once the drop-down takes over.
            Editor.HideSelectionGripper();
            base.OnDropDownOpened(e);
            if (!string.IsNullOrEmpty(_imeConvertString))
            {
                IElementContainer frameContainer = this.EditorHolder.FrameElementContainer;
                // Replay needs both an existing frame and keyboard focus inside it. Otherwise the
                // saved text is simply dropped.
                if (frameContainer != null && frameContainer.Keyboard.Focused)
                {
                    WindowsImeDevice device = frameContainer.Ime as WindowsImeDevice;
                    if (device != null)
                    {
                        device.Convert(_imeConvertString, ConvertMode.ShowCandidate);
                    }
                }
                _imeConvertString = string.Empty;
            }
        }
        private string GetSyncValue(object originalSyncValue)
        {
            // Null maps to null, a string maps to itself, and any other type throws
            // InvalidCastException. OnDropDownClosing catches that exception and restores the
            // original text.
            string str = originalSyncValue as string;
            if (originalSyncValue != null && str == null)
            {
                throw new System.InvalidCastException();
            }
            return str;
        }
        protected override Object GetSyncDataWhenClosingDropDownWindow()
        {
            // The drop-down editor's current text is the data handed back when the drop-down
            // window closes.
            return DropDownEditor.Text;
        }
        protected override Size GetDropDownPreferredSize()
        {
            // The height is ten lines plus 2, plus the border thickness. For example, single-line
            // with LineHeight 16 and Fixed3D gives 16*10 + 2 + 2 = 164. Multi-line with LineHeight
            // 18 and LineSpace 2 and FixedSingle gives (18-2)*10 + 2 + 1 = 163. The width always
            // equals this control's width.
            int lineHeight = -1;
            if (MultiLine)
            {
                lineHeight = (Editor.LineHeight - Editor.LineSpace) * 10;
            }
            else
            {
                //在XP3中,见下拉列表框的预定高度为（EditBox高度 + DropDown按钮高度 + 2 * 边框高度）
                //通常DropDown按钮高度 < EditBox高度
                //故下拉列表框预定高度为（10 * EditBox行高）
                lineHeight = Editor.LineHeight * 10;
            }
            lineHeight += 2;
            int height = 0;
            // Border styles outside the three listed add nothing, because height stays 0.
            switch (DropDownEditor.BorderStyle)
            {
                case BorderStyle.None:
                    height = 0;
                    break;
                case BorderStyle.FixedSingle:
                    height = 1;
                    break;
                case BorderStyle.Fixed3D:
                    height = 2;
                    break;
            }
            lineHeight += height;
            return new Size(this.Width, lineHeight);
        }
        #endregion
        #region 聚焦管理
        
        internal override void ProcessControlEnterEvent()
        {
            base.ProcessControlEnterEvent();
            // When the control is entered while the drop-down is open and the drop-down's
            // container holds keyboard focus, inner-editor focus-in processing runs as well.
            if (IsDropped && DroppedDownElement.Container.Keyboard.Focused)
            {
                ProcessInnerEditorFocunIn();
            }
        }
        #endregion
        #region IElementMessageProcessor

        void IElementMessageProcessor.Process(ElementMessage message, Object arguments, ElementMessageContext context)
        {
            // 不包括下拉部分的响应
            this.AutoCompleteAssistant.ProcessMessage(context);
            if (this.Enabled)
            {
                message.DefaultTranslator.Translate(
                    new DispatchingElementMessage(message, arguments, context), this);
            }
        }
        #endregion


        /// <summary>
        /// Frame window that hosts the drop-down editor. Its IME availability follows the inline
        /// editor's password use and the drop-down editor's read-only state, and its accessibility
        /// object exposes the editor and any visible scroll bars.
        /// </summary>
        internal class DropDownEditorFrame : FrameElementContainer
        {
            /// <summary>
            /// Starts as true and is recomputed by UpdateImeEnabled each time the frame is shown.
            /// </summary>
            private bool _imeEnabled = true;
            public DropDownEditorFrame(IElement owner)
                : base(owner)
            {
            }

            protected override AccessibleObject CreateAccessibilityInstance()
            {
                return new DropDownEditorFrameAccessibilityObject(this);
            }

            internal bool ImeEnable
            {
                get
                {
                    return _imeEnabled;
                }
                set
                {
                    if( _imeEnabled == value )
                    {
                        return;
                    }
                    _imeEnabled = value;
                }
            }
            internal virtual void UpdateImeEnabled()
            {
                ComboEditorView v = this.Owner as ComboEditorView;
                // IME is disabled whenever the inline editor uses a password or the drop-down
                // editor is read-only. The Owner cast assumes a ComboEditorView owner.
                this.ImeEnable = !v.Editor.UsePassword() && !v.DropDownEditor.ReadOnly;

                NotifyImeRestrictedModeChanged();
            }
            internal void NotifyImeRestrictedModeChanged()
            {
                // Looks up a non-public instance method by name on the runtime type and calls it
                // with no arguments. If the lookup finds nothing, the notification is silently
                // skipped.
                MethodInfo info = base.GetType().GetMethod(
                    "VerifyImeRestrictedModeChanged",
                    BindingFlags.Instance | BindingFlags.NonPublic);
                if( info != null )
                {
                    info.Invoke(this, new object[0]);
                }
            }
            protected override System.Windows.Forms.ImeMode DefaultImeMode
            {
                get
                {
                    // Outside design mode, a disabled IME state makes the default mode Disable;
                    // otherwise the base default applies.
                    if (!this.DesignMode && !ImeEnable)
                    {
                        return System.Windows.Forms.ImeMode.Disable;
                    }
                    return base.DefaultImeMode;
                }
            }

            private bool GetCanEnableIme()
            {
                // 没考虑从TopLevel层获取IME环境的情况.
                PropertyInfo propertyInfo = base.GetType().GetProperty(
                    "CanEnableIme",
                    BindingFlags.Instance | BindingFlags.NonPublic);
                // If the non-public property is not found by reflection, IME is treated as
                // allowed.
                return propertyInfo == null || (bool)propertyInfo.GetValue(this, new object[0]);
            }
            public new ImeMode ImeMode
            {
                get
                {
                    bool canEnableIme = GetCanEnableIme();
                    if (canEnableIme)
                    {
                        // The setter passes values straight to the base, but the getter reports
                        // Disable whenever IME cannot be enabled, so reading back can differ from
                        // what was set.
                        return base.ImeMode;
                    }
                    return ImeMode.Disable;
                }
                set
                {
                    base.ImeMode = value;
                }
            }
            public override void Show(bool update)
            {
                // IME enablement is refreshed before every show, so a password or read-only change
                // made while the frame was hidden takes effect.
                UpdateImeEnabled();
                base.Show(update);
            }
            public IElement InnerOwner
            {
                get { return Owner; }
            }

            /// <summary>
            /// Accessibility children are ordered with the editor first and then the visible scroll
            /// bars.
            /// </summary>
            internal class DropDownEditorFrameAccessibilityObject : GcControlAccessibleObject
            {
                public DropDownEditorFrameAccessibilityObject(DropDownEditorFrame owner)
                    : base(owner)
                {
                }
                private DropDownEditorFrame Frame
                {
                    get
                    {
                        return this.Owner as DropDownEditorFrame;
                    }
                }

                // 计算当前显示出来的滚动条个数.
                private int ShownScrollBars
                {
                    get
                    {
                        // The count is between 0 and 2; GetChildCount adds one for the editor.
                        int shownScrollBars = 0;
                        ScrollableContainer controller = GetScrollableContainer();
                        if (controller.IsHorizontalScrollBarShown)
                        {
                            shownScrollBars++;
                        }
                        if (controller.IsVerticalScrollBarShown)
                        {
                            shownScrollBars++;
                        }
                        return shownScrollBars;
                    }
                }

                protected override AccessibleRole GetAccessibleRoleImpl()
                {
                    return AccessibleRole.Window;
                }
                protected override AccessibleObject GetChildCore(int index)
                {
                    // 判断索引越界：
                    if (index < 0 || index >= GetChildCount())
                    {
                        return null;
                    }
                    // With both bars shown, index 0 is the editor, 1 the vertical bar and 2 the
                    // horizontal bar. With a single bar shown, index 1 is whichever bar is
                    // visible.
                    DropDownEditorContainerView containerView = GetDropDownEditorContainer();
                    ScrollableContainer controller = containerView.ScrollableContainer;
                    int shownScrollBars = this.ShownScrollBars;

                    // 如果是编辑框：
                    if (index == 0)
                    {
                        return containerView.EditorView.AccessibilityObject;
                    }

                    // 如果是滚动条：
                    ScrollBar scrollBar = null;
                    if (shownScrollBars == 2)
                    {
                        // 如果显示两种类型的滚动条：
                        if (index == 1)
                        {
                            // 下一个子对象是垂直滚动条
                            scrollBar = controller.VerticalScrollBar;
                        }
                        else
                        {
                            // 下一个子对象是水平滚动条
                            scrollBar = controller.HorizontalScrollBar;
                        }
                    }
                    else
                    {
                        // 显示单种类型的滚动条：
                        if (controller.IsHorizontalScrollBarShown)
                        {
                            // 水平滚动条：
                            scrollBar = controller.HorizontalScrollBar;
                        }
                        else
                        {
                            // 垂直滚动条：
                            scrollBar = controller.VerticalScrollBar;
                        }
                    }
                    if (scrollBar != null)
                    {
                        return scrollBar.AccessibilityObject;
                    }
                    return null;
                }

                public override int GetChildCount()
                {
                    // The child count is 1 when no bar is shown and 3 when both are shown.
                    return 1 + ShownScrollBars;
                }

                private DropDownEditorContainerView GetDropDownEditorContainer()
                {
                    // Reaches the editor view through the frame's owner, which must be a
                    // ComboEditorView.
                    return (Frame.Owner as ComboEditorView).DropDownEditor.GetDropDownEditorView();
                }

                private ScrollableContainer GetScrollableContainer()
                {
                    return GetDropDownEditorContainer().ScrollableContainer;
                }
            }


        }
        /// <summary>
        /// Dialog that owns the drop-down frame. It routes frame keyboard and click input to
        /// DropDownEditor, hides itself when focus leaves the frame, marks the closing period for
        /// PerformDropDown, and gives the editor focus and cursor on open.
        /// </summary>
        internal class DropDownEditorHolder : InputComboContainer.DropDownDialog
        {
            public DropDownEditorHolder(IElement owner)
                : base(owner, false)
            {

            }

            internal delegate Cursor GetFrameCursorDelegate();

            /// <summary>
            /// Consulted in OnOpened; ComboEditorView subscribes ComboEditorView_GetFrameCursor to
            /// it.
            /// </summary>
            public event GetFrameCursorDelegate GetFrameCursor;
            protected override FrameElementContainer OnCreateFrame()
            {
                return new DropDownEditorFrame(Owner);
            }
            protected override void OnInitializeFrame()
            {
                base.OnInitializeFrame();
                FrameElementContainer frame = Frame;

                // These subscriptions match the ones removed in OnDestroyFrame, so a destroyed
                // frame no longer calls back into this holder.
                frame.GotFocus += new EventHandler(Frame_GotFocus);
                frame.LostFocus += new EventHandler(frame_LostFocus);
                frame.Click += new EventHandler(frame_Click);
                frame.DoubleClick += new EventHandler(frame_DoubleClick);
                frame.KeyDown += new KeyEventHandler(frame_KeyDown);
                frame.KeyPress += new KeyPressEventHandler(frame_KeyPress);
                frame.KeyUp += new KeyEventHandler(frame_KeyUp);

            }

            private void frame_KeyUp(object sender, KeyEventArgs e)
            {
                ComboEditorView comboEditorView = this.Owner as ComboEditorView;
                // Key events are relayed unchanged to the drop-down editor's notify methods.
                comboEditorView.DropDownEditor.NotifyKeyUp(e);
            }

            private void frame_KeyPress(object sender, KeyPressEventArgs e)
            {
                ComboEditorView comboEditorView = this.Owner as ComboEditorView;
                comboEditorView.DropDownEditor.NotifyKeyPress(e);
            }

            private void frame_DoubleClick(object sender, EventArgs e)
            {
                // A double click is forwarded only when the pointer is over the editor area of the
                // frame.
                if (!(IsNcPoint(Cursor.Position)))
                {
                    ComboEditorView comboEditorView = this.Owner as ComboEditorView;
                    comboEditorView.DropDownEditor.NotifyDoubleClick(e);
                }
            }

            private void frame_KeyDown(object sender, KeyEventArgs e)
            {
                ComboEditorView comboEditorView = this.Owner as ComboEditorView;
                comboEditorView.DropDownEditor.NotifyKeyDown(e);
            }

            private void frame_Click(object sender, EventArgs e)
            {
                // 如果鼠标在非客户区，引发错误.
                if (!(IsNcPoint(Cursor.Position)))
                {
                    ComboEditorView comboEditorView = this.Owner as ComboEditorView;
                    comboEditorView.DropDownEditor.NotifyClick(e);
                }
            }

            private bool IsNcPoint(Point pointToScreen)
            {
                ComboEditorView comboEditorView = this.Owner as ComboEditorView;
                ControlBase controlBase = comboEditorView.Container as ControlBase;
                // Without a ControlBase container, every point counts as non-client, so no click
                // is forwarded.
                if (controlBase == null)
                {
                    return true;
                }
                // The screen position is converted to frame coordinates before hit testing. If no
                // frame exists the result is false.
                return HasFrame && IsNoneClientTypes(Visual.HitTest(
                    Frame, Frame.PointToClient(pointToScreen)));
            }
            private void frame_LostFocus(object sender, EventArgs e)
            {
                // The drop-down hides only when focus left the frame and all of its children while
                // it is dropped down. This holder's Hide is used, so IsClosing is set during the
                // hide.
                if (HasFrame && !Frame.ContainsFocus && this.DroppedDown)
                {
                    Hide();
                }
            }


            protected override void OnDestroyFrame(FrameElementContainer frame)
            {
                // Each handler is removed using a fresh delegate for the same method on this
                // instance, which removes the matching subscription made in OnInitializeFrame.
                frame.GotFocus -= new EventHandler(Frame_GotFocus);
                frame.LostFocus -= new EventHandler(frame_LostFocus);
                frame.Click -= new EventHandler(frame_Click);
                frame.DoubleClick -= new EventHandler(frame_DoubleClick);
                frame.KeyDown -= new KeyEventHandler(frame_KeyDown);
                frame.KeyPress -= new KeyPressEventHandler(frame_KeyPress);
                frame.KeyUp -= new KeyEventHandler(frame_KeyUp);

                // bug fix:
                // B110510-1366   释放TextBoxEditorView类型的对象时遇到问题
                // 当通过下拉编辑器控件修改某个单元格的数据，然后通过鼠标点击单元格数据时处于Editing状态
                // 再通过鼠标点击单元格时启动单元格编辑器前的事件调用了编辑器的Editor.Dispose()
                // 然后进入到Editor.Dispose()方法，发现Opacity为true，然后执行FormsNativeMethods.
                // AnimateWindow(this, this.AnimateTime, FormsNativeMethods.AW_ACTIVE|FormsNativeMethods.AW_HIDE|this.AnimateStyles);
                // 利用Spy++测试，窗口已经不存在了，最终造成控件释放失败
                // 需要加上如下代码，经过测试后正常了。
                ((IElementContainer)frame).Keyboard.FocusedElement = null;
                base.OnDestroyFrame(frame);
            }

            protected void Hide()
            {
                // _isClosing is true only while the base hide runs, and the finally block resets
                // it even if hiding throws.
                _isClosing = true;
                try
                {
                    base.Hide();
                }
                finally
                {
                    _isClosing = false;
                }
            }



            private void Frame_GotFocus(object sender, EventArgs e)
            {
            }

            public FrameElementContainer FrameElementContainer
            {
                get
                {
                    // Null until a frame exists. ComboEditorView checks for null in
                    // SyncDataBeforeShowFrame and the IME paths.
                    if (HasFrame)
                        return Frame;
                    return null;
                }
            }

            private bool _isClosing = false;
            internal bool IsClosing
            {
                get { return _isClosing; }
            }
            private bool IsNoneClientTypes(IElement hitElement)
            {
                // Any hit other than an EditorView, including null, counts as non-client.
                return (!(hitElement is EditorView));
            }
            /// <summary>
            /// 测试指定坐标是否位于除内容矩形以外的区域
            /// </summary>
            public bool NcHitTest(Point mousePoint, out IElement hitElement)
            {
                // Unlike IsNcPoint, the point goes to HitTest without conversion, so callers pass
                // frame coordinates. Without a frame it reports false with a null hit element.
                hitElement = null;
                if (HasFrame)
                {
                    hitElement = Visual.HitTest(Frame, mousePoint);
                    return IsNoneClientTypes(hitElement);
                }
                return false;
            }

            protected override void OnOpened(EventArgs e)
            {
                base.OnOpened(e);
                // The frame cursor is set from the subscriber only when a frame exists and a
                // handler is attached.
                if (HasFrame && GetFrameCursor != null)
                {
                    Frame.Cursor = GetFrameCursor.Invoke();
                }

            }
            protected override void UpdateFrameOnOpened()
            {
                // 设置Frame的焦点指向Editor.
                DropDownEditorContainerView editorFactory = Element as DropDownEditorContainerView;
                // Before the base update runs, keyboard focus inside the frame is pointed at the
                // drop-down editor.
                if (editorFactory != null)
                {
                    ((IElementContainer)Frame).Keyboard.FocusedElement = editorFactory.EditorView as EditorView;

                }
                base.UpdateFrameOnOpened();
            }

            protected override void ShowFrame()
            {
                base.ShowFrame();
                DropDownEditorContainerView editorFactory = Element as DropDownEditorContainerView;
                if (editorFactory != null)
                {
                    // After the frame is shown, the drop-down editor scrolls so the caret set by
                    // the selection copy is in view.
                    editorFactory.EditorView.ScrollToCaret();
                }
            }
        }

    }
}
