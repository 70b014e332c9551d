using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The base of the input controls (text box, number, date/time, mask, combo box). It hosts one
    /// top-level element that the subclass creates (the editor with its side buttons and drop-down),
    /// draws the control's border around it, forwards the text and selection to the element's text
    /// editor, and decides which keys and characters the editor takes before the form does.
    /// </summary>
    [ToolboxItem(false)]
    public abstract class EditBase : ElementContainerControl, ISupportInitialize
    {
        private static readonly object EventInvalidInput = new object();
        private static readonly object EventKeyExit = new object();
        private static readonly object EventBorderStyleChanged = new object();

        private IElement _topLevelElement;
        private BorderStyle _borderStyle = BorderStyle.Fixed3D;
        private FlatStyleEx _flatStyle = FlatStyleEx.System;
        private Color _singleBorderColor = SystemColors.WindowFrame;
        private Color _disabledBackColor = SystemColors.Control;
        private Color _disabledForeColor = SystemColors.GrayText;
        private int _layoutSuspendCount;
        private bool _showGrippers;
        private TouchToolBarDisplayOptions _showTouchToolBar;
        private float _touchDropDownScale = 1f;
        private CrLfMode _acceptsCrLf = CrLfMode.NoControl;
        private TabCharMode _acceptsTabChar = TabCharMode.NoControl;
        private bool _initializing;
        private Size _cachedSize;

        protected EditBase()
            : this((IContainer)null)
        {
        }

        protected EditBase(IContainer container)
        {
            container?.Add(this);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            InitializeComponents();
            InitializeAdorning();
        }

        #region Events

        /// <summary>Raised after the Validating event, so that a validator sees the value the control settled on.</summary>
        internal event CancelEventHandler InternalAfterValidating;

        /// <summary>True between BeginInit and EndInit, while a designer sets the properties one by one.</summary>
        internal bool Initializing
        {
            get { return _initializing; }
        }

        void ISupportInitialize.BeginInit()
        {
            _initializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            _initializing = false;
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            InternalAfterValidating?.Invoke(this, e);
        }

        /// <summary>Raised when the editor refuses what was typed or pasted.</summary>
        public event EventHandler InvalidInput
        {
            add { Events.AddHandler(EventInvalidInput, value); }
            remove { Events.RemoveHandler(EventInvalidInput, value); }
        }

        /// <summary>Raised when a key (Tab, an arrow past the end, a completed last character) leaves the editor.</summary>
        public event KeyExitEventHandler KeyExit
        {
            add { Events.AddHandler(EventKeyExit, value); }
            remove { Events.RemoveHandler(EventKeyExit, value); }
        }

        public event EventHandler BorderStyleChanged
        {
            add { Events.AddHandler(EventBorderStyleChanged, value); }
            remove { Events.RemoveHandler(EventBorderStyleChanged, value); }
        }

        #endregion

        #region Components

        /// <summary>Creates the subclass's parts; runs once, from the constructor.</summary>
        internal virtual void InitializeComponents()
        {
            _topLevelElement = CreateTopLevelElement();
            if (_topLevelElement != null)
            {
                ((IElement)this).Children.Add(_topLevelElement);
                _topLevelElement.Parent = this;
                LayoutTopLevelElement();
                WireTextEditor();
            }
        }

        /// <summary>Adds decorations (widgets, adorners) after the parts exist; runs once, from the constructor.</summary>
        internal virtual void InitializeAdorning()
        {
        }

        /// <summary>The element that fills the control: the editor and its buttons.</summary>
        internal abstract IElement CreateTopLevelElement();

        internal IElement TopLevelElement
        {
            get { return _topLevelElement; }
        }

        /// <summary>The text editor the control's text and selection are read from and written to.</summary>
        internal abstract ITextEditor TextEditor { get; }

        /// <summary>The editor that the touch grippers and toolbar act on.</summary>
        internal virtual ITouchEditor GetActiveTextEditor()
        {
            return TextEditor as ITouchEditor;
        }

        private void WireTextEditor()
        {
            ITextEditor editor = TextEditor;
            if (editor == null)
                return;
            editor.TextChanged += (s, e) => OnTextChanged(e);
            editor.InvalidInput += (s, e) => OnInvalidInput(e);
            editor.KeyExit += (s, e) => OnKeyExit(e);
        }

        #endregion

        #region Text and selection

        public override string Text
        {
            get { return TextEditor != null ? TextEditor.Text : base.Text; }
            set
            {
                if (TextEditor != null)
                    TextEditor.Text = value ?? string.Empty;
                else
                    base.Text = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string SelectedText
        {
            get { return TextEditor.SelectedText; }
            set { TextEditor.SelectedText = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int SelectionStart
        {
            get { return TextEditor.SelectionStart; }
            set { TextEditor.SelectionStart = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int SelectionLength
        {
            get { return TextEditor.SelectionLength; }
            set { TextEditor.SelectionLength = value; }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return TextEditor.ReadOnly; }
            set { TextEditor.ReadOnly = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Modified
        {
            get { return TextEditor.Modified; }
            set { TextEditor.Modified = value; }
        }

        [DefaultValue(false)]
        public bool ExitOnLastChar
        {
            get { return TextEditor.ExitOnLastChar; }
            set { TextEditor.ExitOnLastChar = value; }
        }

        /// <summary>Whether the editor shows its context menu (the editing controls hide it while the clipboard is refused).</summary>
        [DefaultValue(true)]
        public bool ShowContextMenu
        {
            get { return TextEditor.ShowContextMenu; }
            set { TextEditor.ShowContextMenu = value; }
        }

        [DefaultValue(ExitOnLeftRightKey.None)]
        public ExitOnLeftRightKey ExitOnLeftRightKey
        {
            get { return TextEditor.ExitOnLeftRightKey; }
            set { TextEditor.ExitOnLeftRightKey = value; }
        }

        [DefaultValue(EditMode.Insert)]
        public EditMode EditMode
        {
            get { return TextEditor.EditMode; }
            set { TextEditor.EditMode = value; }
        }

        [DefaultValue(true)]
        public bool HideSelection
        {
            get { return TextEditor.HideSelection; }
            set { TextEditor.HideSelection = value; }
        }

        [Browsable(false)]
        public bool CanUndo
        {
            get { return TextEditor.CanUndo; }
        }

        /// <summary>What the editor does with line breaks in text it is given.</summary>
        [DefaultValue(CrLfMode.NoControl)]
        public CrLfMode AcceptsCrLf
        {
            get { return _acceptsCrLf; }
            set { _acceptsCrLf = value; }
        }

        /// <summary>What the editor does with tab characters in text it is given.</summary>
        [DefaultValue(TabCharMode.NoControl)]
        public TabCharMode AcceptsTabChar
        {
            get { return _acceptsTabChar; }
            set { _acceptsTabChar = value; }
        }

        /// <summary>Scrolls the editor to its caret.</summary>
        public void ScrollToCaret()
        {
            TextEditor.ScrollToCaret();
        }

        public virtual void Clear()
        {
            TextEditor.Clear();
        }

        public void SelectAll()
        {
            TextEditor.SelectAll();
        }

        public void Select(int start, int length)
        {
            TextEditor.Select(start, length);
        }

        public void Copy()
        {
            TextEditor.Copy();
        }

        public void Cut()
        {
            TextEditor.Cut();
        }

        public void Paste()
        {
            TextEditor.Paste();
        }

        public void Undo()
        {
            TextEditor.Undo();
        }

        public void ClearUndo()
        {
            TextEditor.ClearUndo();
        }

        #endregion

        #region Appearance

        [DefaultValue(BorderStyle.Fixed3D)]
        public virtual BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                if (!Enum.IsDefined(typeof(BorderStyle), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(BorderStyle));
                if (_borderStyle == value)
                    return;
                _borderStyle = value;
                LayoutTopLevelElement();
                Invalidate();
                OnBorderStyleChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnBorderStyleChanged(EventArgs e)
        {
            (Events[EventBorderStyleChanged] as EventHandler)?.Invoke(this, e);
        }

        [DefaultValue(FlatStyleEx.System)]
        public virtual FlatStyleEx FlatStyle
        {
            get { return _flatStyle; }
            set
            {
                if (!Enum.IsDefined(typeof(FlatStyleEx), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(FlatStyleEx));
                _flatStyle = value;
                Invalidate();
            }
        }

        /// <summary>The colour of a FixedSingle border.</summary>
        public virtual Color SingleBorderColor
        {
            get { return _singleBorderColor; }
            set
            {
                _singleBorderColor = value;
                Invalidate();
            }
        }

        public virtual Color DisabledBackColor
        {
            get { return _disabledBackColor; }
            set
            {
                _disabledBackColor = value;
                if (TextEditor != null)
                    TextEditor.DisabledBackColor = value;
                Invalidate();
            }
        }

        public virtual Color DisabledForeColor
        {
            get { return _disabledForeColor; }
            set
            {
                _disabledForeColor = value;
                if (TextEditor != null)
                    TextEditor.DisabledForeColor = value;
                Invalidate();
            }
        }

        /// <summary>The width of the border on each side.</summary>
        internal int BorderWidth
        {
            get
            {
                switch (_borderStyle)
                {
                    case BorderStyle.FixedSingle:
                        return 1;
                    case BorderStyle.Fixed3D:
                        return 2;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>The area inside the border that the top-level element fills.</summary>
        internal Rectangle InnerBounds
        {
            get
            {
                Rectangle r = ClientRectangle;
                r.Inflate(-BorderWidth, -BorderWidth);
                return r.Width < 0 || r.Height < 0 ? Rectangle.Empty : r;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush back = new SolidBrush(Enabled ? BackColor : DisabledBackColor))
                e.Graphics.FillRectangle(back, ClientRectangle);
            base.OnPaint(e);
            DrawBorder(e.Graphics);
        }

        private void DrawBorder(Graphics g)
        {
            Rectangle r = ClientRectangle;
            switch (_borderStyle)
            {
                case BorderStyle.FixedSingle:
                    ControlPaint.DrawBorder(g, r, _singleBorderColor, ButtonBorderStyle.Solid);
                    break;
                case BorderStyle.Fixed3D:
                    ControlPaint.DrawBorder3D(g, r, Border3DStyle.Sunken);
                    break;
            }
        }

        #endregion

        #region Layout

        /// <summary>Whether the control's height follows the preferred height of its content.</summary>
        internal virtual bool UsePreferedHeight
        {
            get { return AutoSize; }
        }

        /// <summary>Whether the control's width follows the preferred width of its content.</summary>
        internal virtual bool UsePreferedWitdth
        {
            get { return false; }
        }

        /// <summary>The height that shows one line of the font inside the border and padding.</summary>
        [Browsable(false)]
        public int PreferredHeight
        {
            get { return Font.Height + Padding.Vertical + 2 * BorderWidth + 2; }
        }

        /// <summary>Whether a height change is the user's and is kept in CachedSize; a control turns it off while it sets a computed height.</summary>
        internal bool ShouldCacheSize { get; set; } = true;

        /// <summary>The size the user last asked for (a control that sizes itself returns to its height); the current size until one is asked.</summary>
        internal Size CachedSize
        {
            get { return _cachedSize.IsEmpty ? Size : _cachedSize; }
            set { _cachedSize = value; }
        }

        /// <summary>Fits the control to its content where it sizes itself.</summary>
        internal virtual void AdjustSize()
        {
            if (UsePreferedHeight && Height != PreferredHeight)
                Height = PreferredHeight;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            return new Size(Math.Max(Width, proposedSize.Width), PreferredHeight);
        }

        /// <summary>Stops the inner elements laying out until <see cref="ResumeInnerVisualLayout(bool)"/>.</summary>
        internal void SuspendInnerVisualLayout()
        {
            _layoutSuspendCount++;
        }

        internal void ResumeInnerVisualLayout()
        {
            ResumeInnerVisualLayout(true);
        }

        internal void ResumeInnerVisualLayout(bool performLayout)
        {
            if (_layoutSuspendCount > 0)
                _layoutSuspendCount--;
            if (_layoutSuspendCount == 0)
                OnInnerVisualLayoutResumed(performLayout);
        }

        internal bool IsInnerVisualLayoutSuspended
        {
            get { return _layoutSuspendCount > 0; }
        }

        internal virtual void OnInnerVisualLayoutResumed(bool performLayout)
        {
            if (performLayout)
                LayoutTopLevelElement();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (!IsInnerVisualLayoutSuspended)
                LayoutTopLevelElement();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if (TextEditor != null)
                TextEditor.Font = Font;
            AdjustSize();
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            LayoutTopLevelElement();
        }

        private void LayoutTopLevelElement()
        {
            if (_topLevelElement is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual visual)
            {
                visual.Location = InnerBounds.Location;
                visual.Size = InnerBounds.Size;
            }
        }

        #endregion

        #region Keys

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Tab:
                    return ProcessTabKeyForIsInputKeyMethod(keyData & Keys.Modifiers);
                case Keys.Enter:
                    return (keyData & Keys.Modifiers) == Keys.None && ProcessEnterKeyForIsInputKeyMethod();
                case Keys.Escape:
                    return ProcessEscapeKeyForIsInputKeyMethod();
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                case Keys.PageDown:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override bool IsInputChar(char charCode)
        {
            switch (charCode)
            {
                case '\r':
                    return (ModifierKeys & Keys.Control) == Keys.Control
                        ? ProcessControlEnterCharForIsInputCharMethod()
                        : ProcessEnterCharForIsInputCharMethod();
                case '\t':
                    return ProcessTableCharForIsInputCharMethod();
            }
            return base.IsInputChar(charCode);
        }

        /// <summary>Whether Tab (with the modifiers) goes to the editor instead of moving the focus.</summary>
        internal virtual bool ProcessTabKeyForIsInputKeyMethod(Keys modifierKeys)
        {
            return false;
        }

        internal virtual bool ProcessEnterKeyForIsInputKeyMethod()
        {
            return false;
        }

        internal virtual bool ProcessEscapeKeyForIsInputKeyMethod()
        {
            return false;
        }

        internal virtual bool ProcessEnterCharForIsInputCharMethod()
        {
            return false;
        }

        internal virtual bool ProcessControlEnterCharForIsInputCharMethod()
        {
            return false;
        }

        internal virtual bool ProcessTableCharForIsInputCharMethod()
        {
            return false;
        }

        /// <summary>The control's own shortcut keys and the action each runs.</summary>
        protected internal virtual Dictionary<Keys, string> GetDefaultShortcuts()
        {
            return new Dictionary<Keys, string>();
        }

        /// <summary>Forgets a key that left the editor before the control took the focus again.</summary>
        internal void ClearExitKey()
        {
            EditorView editor = TextEditor as EditorView;
            if (editor != null)
            {
                editor._lostFocusByExitKeys = false;
                editor._exitKey = ExitKeys.None;
            }
        }

        /// <summary>The key about to move the focus away (a shortcut's NextControl/PreviousControl): the text editor raises KeyExit with it as it loses the focus.</summary>
        internal void SetExitKeys(ExitKeys exitKey)
        {
            EditorView editor = TextEditor as EditorView;
            if (editor != null)
            {
                editor._lostFocusByExitKeys = true;
                editor._exitKey = exitKey;
            }
        }

        protected virtual void OnKeyExit(KeyExitEventArgs e)
        {
            (Events[EventKeyExit] as KeyExitEventHandler)?.Invoke(this, e);
            MoveFocusByKeyExit(e);
        }

        /// <summary>Moves the focus for a key that left the editor: forward for Tab and NextControl, back for Shift+Tab and PreviousControl.</summary>
        protected virtual void MoveFocusByKeyExit(KeyExitEventArgs e)
        {
            switch (e.Key)
            {
                case ExitKeys.Tab:
                case ExitKeys.NextControl:
                case ExitKeys.CharInput:
                case ExitKeys.Right:
                case ExitKeys.CtrlRight:
                    SelectNextControl(this, true, true, true, true);
                    break;
                case ExitKeys.ShiftTab:
                case ExitKeys.PreviousControl:
                case ExitKeys.Left:
                case ExitKeys.CtrlLeft:
                    SelectNextControl(this, false, true, true, true);
                    break;
            }
        }

        protected virtual void OnInvalidInput(EventArgs e)
        {
            (Events[EventInvalidInput] as EventHandler)?.Invoke(this, e);
        }

        #endregion

        #region Non-client area, IME and touch

        internal override bool NonclientHitTest(Point point)
        {
            return !InnerBounds.Contains(point) && ClientRectangle.Contains(point);
        }

        /// <summary>Whether a hit element counts as part of the border rather than the editor.</summary>
        internal virtual bool IsNoneClientTypes(IElement hitElement)
        {
            return hitElement == null;
        }

        /// <summary>Turns the IME on or off to match the editor's state.</summary>
        internal virtual void UpdateImeEnabled()
        {
        }

        private bool _imeEnable = true;

        /// <summary>Whether the IME may be used; the editors turn it off for read-only or password text (UpdateImeEnabled).</summary>
        internal bool ImeEnable
        {
            get { return _imeEnable; }
            set { _imeEnable = value; }
        }

        /// <summary>Has Windows Forms check the IME mode again (it reads DefaultImeMode); nothing happens where the check is not there.</summary>
        internal void NotifyImeRestrictedModeChanged()
        {
            System.Reflection.MethodInfo info = typeof(System.Windows.Forms.Control).GetMethod("VerifyImeRestrictedModeChanged",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (info != null)
                info.Invoke(this, new object[0]);
        }

        /// <summary>The IME is off at run time while ImeEnable is off.</summary>
        protected override ImeMode DefaultImeMode
        {
            get { return !DesignMode && !_imeEnable ? ImeMode.Disable : base.DefaultImeMode; }
        }

        /// <summary>The ImeMode the control was given, before the editor changes it.</summary>
        internal ImeMode BaseImeMode
        {
            get { return ImeMode; }
        }

        /// <summary>Selects the text that the IME is about to reconvert.</summary>
        internal virtual void ProcessSelectionForIMEReconversion(int start, int length)
        {
            Select(start, length);
        }

        [DefaultValue(false)]
        public bool ShowGrippers
        {
            get { return _showGrippers; }
            set
            {
                _showGrippers = value;
                SetShowGrippersInternal(value);
            }
        }

        [DefaultValue(TouchToolBarDisplayOptions.None)]
        public TouchToolBarDisplayOptions ShowTouchToolBar
        {
            get { return _showTouchToolBar; }
            set
            {
                _showTouchToolBar = value;
                SetShowTouchToolBarInternal(value);
            }
        }

        internal virtual void SetShowGrippersInternal(bool showGrippers)
        {
            if (GetActiveTextEditor() is ITouchEditor editor)
                editor.ShowGrippers = showGrippers;
        }

        internal virtual void SetShowTouchToolBarInternal(TouchToolBarDisplayOptions showTouchToolBar)
        {
            if (GetActiveTextEditor() is ITouchEditor editor)
                editor.ShowTouchToolBar = showTouchToolBar;
        }

        /// <summary>Whether the control shows selection grippers for touch input.</summary>
        internal virtual bool SupportTouchGrippers
        {
            get { return true; }
        }

        /// <summary>How much larger drop-downs opened by touch are drawn.</summary>
        [DefaultValue(1f)]
        public float TouchDropDownScale
        {
            get { return _touchDropDownScale; }
            set
            {
                if (value < 1f || value > 4f)
                    throw new ArgumentOutOfRangeException(nameof(value));
                _touchDropDownScale = value;
                OnTouchDropDownScalePropertyChanged();
            }
        }

        internal virtual void OnTouchDropDownScalePropertyChanged()
        {
        }

        /// <summary>How much taller the context menu items are when opened by touch (a cell type sets its TouchDropDownScale; 1 adds nothing).</summary>
        internal float TouchContextMenuScale { get; set; } = 1f;

        /// <summary>The device of the last mouse press on the control.</summary>
        internal GrapeCity.Win.MultiTouch.User32.MessageDeviceType DeviceType { get; private set; }

        /// <summary>The device of the press that opened the drop-down.</summary>
        private GrapeCity.Win.MultiTouch.User32.MessageDeviceType _deviceTypeCauseDropDown;

        /// <summary>The device (mouse, pen, touch) whose input opened the drop-down; the drop-down is laid out for it.</summary>
        internal GrapeCity.Win.MultiTouch.User32.MessageDeviceType DeviceTypeCauseDropDown
        {
            get { return _deviceTypeCauseDropDown; }
            set
            {
                if (_deviceTypeCauseDropDown != value)
                {
                    _deviceTypeCauseDropDown = value;
                    OnDeviceTypeCauseDropDownPropertyChanged();
                }
            }
        }

        internal void SetDeviceTypeCauseDropDown(GrapeCity.Win.MultiTouch.User32.MessageDeviceType deviceType)
        {
            DeviceTypeCauseDropDown = deviceType;
        }

        internal virtual void OnDeviceTypeCauseDropDownPropertyChanged()
        {
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            DeviceType = GrapeCity.Win.MultiTouch.User32.GetMessageDevice();
            base.OnMouseDown(e);
        }

        /// <summary>The number of items a drop-down list shows at once, scaled for touch.</summary>
        internal virtual int GetDropDownDisplayLength(int length)
        {
            return length;
        }

        #endregion
    }
}
