/*
 * Implements a character-box masked editor. Entered characters live in _characters, while Text is
 * read back through GetCharBoxesText over every box, so boxes that are not Inputable contribute
 * literals. Incoming strings pass through FilterSpecialChar, which drops CR, LF and tab, then
 * FilterTextByAllowSpace, then FilterTextByFormat, before SetValue, SetCharBoxesText or
 * UpdateTextCommand stores them. Positions exist on four scales: selection positions between
 * boxes, box indices, character indices and input positions. The mapping methods at the end
 * convert between these scales, using Int32.MinValue and Int32.MaxValue for "before the start" and
 * "past the end". Setters that change text raise TextChanging, TextChanged, ValueChanged or
 * PropertyChanged as each one requires.
 */
namespace GrapeCity.Win.Views
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using GrapeCity.Framework.Spread.InputMan.CellType.Views;
	using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
	using GrapeCity.Framework.Spread.InputMan.CellType;
    using System.Windows.Forms.Design;
	using System.Drawing.Design;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;


    using GrapeCity.Win.Views.Documents;
	using GrapeCity.Win.Text.Filters;
	using GrapeCity.Win.Spread.InputMan.CellType;

	using EditMode = GrapeCity.Win.Spread.InputMan.CellType.EditMode;
	using TextChangingEventArgs = GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs;
	internal partial class CharMaskEditor : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control, ITextEditor, IElement, IChaos, ITouchEditor
	{
		#region Fields -------------------------
        private char _passwordChar;
        private bool _useSystemPassword;
        /// <summary>
        /// Upper bound used by ValueIsFull and InputPositionToCharIndex; it is only read in this
        /// code.
        /// </summary>
        private int _inputCapacity;
        /// <summary>
        /// Created lazily by the CharBoxes getter, which also wires the CollectionChanged handler
        /// exactly once.
        /// </summary>
        private CharBoxCollection _charBoxes;
        /// <summary>
        /// Selection positions are gaps between boxes, so the range is 0 to CharBoxes.Count,
        /// matching what PointToSelectionPosition returns.
        /// </summary>
        private int _selectionStart;
        private int _selectionEnd;
        private CharMaskTextFilter _filter;
        private ClipContent _clipContent;
        private Color _readOnlyBackColor;
        private Color _readOnlyForeColor;
        private Color _activeBackColor;
        private Color _activeForeColor;
        private bool _readOnly;

        private AllowSpace _allowSpace = AllowSpace.Both;
        /// <summary>
        /// Entered characters only, without literal boxes; CharacterCount is its length, and Value
        /// reads it through GetChars.
        /// </summary>
        private string _characters = string.Empty;
        /// <summary>
        /// Snapshot that the Text getter returns while _inTextChangingEvent is set; the AllowSpace
        /// and InputDirection setters fill it with the pre-change text.
        /// </summary>
        private string _textCache = string.Empty;
        private bool _exitOnLastChar;
        private ExitOnLeftRightKey _exitOnLeftRightKey;
        private EditMode _editMode;
        private bool _highlightText;
        private bool _ignoreNextChar;

        internal ExitKeys _exitKey = ExitKeys.Tab;

        private Color _disabledForeColor = SystemColors.GrayText;
        private Color _disabledBackColor = SystemColors.Control;

        private CharMaskInputDirection _inputDirection;
        private bool _hideSelection = true;

        private ContentAlignment _charBoxAlign = ContentAlignment.TopLeft;
        /// <summary>
        /// -1 is pushed into LayoutEngine.SetVerticalSpace by the constructor, just like any later
        /// value set through CharBoxSpacing.
        /// </summary>
        private int _charBoxSpacing = -1;

        private bool _insertMode = true;
        private bool _showContextMenu = true;

		internal const char SBCS_SPACE = ' ';
		internal const char DBCS_SPACE = '\u3000';

		/// <summary>
		/// One above Int32.MinValue, so a literal box can be told apart from the "before the start"
		/// sentinel that CharBoxIndexToCharIndex also returns.
		/// </summary>
		internal const int InvalidCharIndex = Int32.MinValue + 1;

		bool _modified;
		Undo _undoInfo;

		internal bool _lostFocusByExitKeys;

		ViewCaret _viewCaret;

		/// <summary>
		/// Tick only stops the timer, so each start opens a single window one double-click interval
		/// long.
		/// </summary>
		System.Windows.Forms.Timer _tripleClickTimer = new System.Windows.Forms.Timer();
		Point _doubleClickPoint = new Point(0, 0);

		bool _isDoubleClick;
		bool _isTripleClick;
		bool _isCtrlClick;

		bool _isLeftButtonClicked;

		bool _ceaseMouseSelection;

		internal bool __leftButtonDown;
		internal bool __gotFocusByLeftButtonClick;

		bool _inTextChangingEvent;
		bool _needRaiseTextChangingEvent;

		ImeAssistant _imeAssistant;

		bool _showRecommendedValue;
		bool _inSetRecommendedValue;

		Font _font = System.Windows.Forms.Control.DefaultFont;

		bool _charBoxesChanging;

		bool _isEditing;

		CrLfMode _acceptsCrLf;
        TouchSelectionGripperPackage _touchSelectionGripperPackage;

        string _recommendedValue = string.Empty;

        TouchToolBarDisplayOptions _showTouchToolBar = TouchToolBarDisplayOptions.TapGripper;
        TouchToolBar _touchToolBar;

        // The selection saved at gripper pointer-down; -1: no gripper drag in progress.
        bool __isSelectionChanged;
        int __selectionStart = -1;
        int __selectionEnd = -1;

        #endregion Fields ---------------------

        #region Constructors ------------------

        public CharMaskEditor()
        {
            _imeAssistant = new ImeAssistant(this);
            // Falls back to 500 ms when the system reports a non-positive double-click time.
            _tripleClickTimer.Interval = SystemInformation.DoubleClickTime > 0 ? SystemInformation.DoubleClickTime : 500;
            _tripleClickTimer.Tick += (sender, e) =>
            {
                _tripleClickTimer.Stop();
            };
            LayoutEngine.SetVerticalSpace(this, CharBoxSpacing);
        }

        /// <summary>
        /// The timer and caret are released only on an explicit dispose; the IME is inactivated
        /// whenever the container exposes one.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_tripleClickTimer != null)
                {
                    _tripleClickTimer.Dispose();
                }
                if (_viewCaret != null)
                {
                    _viewCaret.Dispose();
                }
            }
            if (Container.Ime != null)
            {
                _imeAssistant.Inactivate();
            }
            base.Dispose(disposing);
        }

        #endregion Constructors ---------------

        #region Properties --------------------

        [DefaultValue(false)]
        public bool UseSystemPassword
        {
            get { return _useSystemPassword; }
            set
            {
                if (_useSystemPassword != value)
                {
                    _useSystemPassword = value;
                    Refresh();
                }
            }
        }
        public char PasswordChar
        {
            get { return _passwordChar; }
            set
            {
                if (value != _passwordChar)
                {
                    _passwordChar = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Get returns the selected part, with or without literals depending on ClipContent; set
        /// replaces the selection with filtered text.
        /// </summary>
        public string SelectionText
        {
            get
            {
                if (ClipContent == GrapeCity.Win.Spread.InputMan.CellType.ClipContent.IncludeLiterals)
                {
                    return this.GetCharBoxesText(SelectionStart, SelectionEnd);
                }
                else
                {
                    // Without literals, both ends are mapped to input positions, snapping left for
                    // right-to-left input and right otherwise, so a selection edge lying on a
                    // literal box lands on the nearest input character in the typing direction.
                    int start = NavigateCommand.SelectionPositionToInputPosition(this, this.SelectionStart,
                        this.InputDirection == Spread.InputMan.CellType.CharMaskInputDirection.RightToLeft ? MappingOption.Left : MappingOption.Right);
                    int end = NavigateCommand.SelectionPositionToInputPosition(this, this.SelectionEnd,
                        this.InputDirection == Spread.InputMan.CellType.CharMaskInputDirection.RightToLeft ? MappingOption.Left : MappingOption.Right);

                    return this.GetChars(start, end);
                }
            }
            set
            {
                string filterValue = string.Empty;

                // The incoming text gets the same cleanup as in the Text setter: control
                // characters are stripped, then the space rule and the format filter are applied.
                filterValue = FilterSpecialChar(value, new char[] { '\r', '\n', '\t' });
                filterValue = FilterTextByFormat(FilterTextByAllowSpace(filterValue));

                // An UpdateTextCommand is built only when the filtered text differs, so assigning
                // the current selection creates no command.
                if (this.SelectionText != filterValue)
                {
                    UpdateTextCommand cmd = new UpdateTextCommand(SelectionStart, SelectionEnd, filterValue);
                    cmd.Execute(this);
                }
            }
        }

        /// <summary>
        /// Created on first access, with a block face sized to the caret rectangle clipped to the
        /// padded layout bounds.
        /// </summary>
        private ViewCaret ViewCaret
        {
            get
            {
                if (_viewCaret == null)
                {
                    Rectangle caretRectangle = GetCaretRectangle();
                    caretRectangle.Intersect(GetLayoutBounds());
                    _viewCaret = new ViewCaret(this, caretRectangle.Location, new BlockCaretFace(caretRectangle.Width, caretRectangle.Height));
                }
                return _viewCaret;
            }
        }

		public CharBoxCollection CharBoxes
		{
			get
			{
				if (_charBoxes == null)
				{
					_charBoxes = new CharBoxCollection();
					_charBoxes.Owner = this;
                    _charBoxes.CollectionChanged += new CollectionChangeEventHandler(CharBoxes_CollectionChanged);
                }
				return _charBoxes;
			}
		}
        public bool AutoConvert
        {
            get
            {
                return Filter.AutoConvert;
            }
            set
            {
                if (this.AutoConvert != value)
                {
                    Filter.AutoConvert = value;
                }
            }
        }
        public ClipContent ClipContent
        {
            get { return _clipContent; }
            set
            {
                if (_clipContent != value)
                {
                    _clipContent = value;
                }
            }
        }

        public virtual Color DisabledBackColor
        {
            get { return _disabledBackColor; }
            set
            {
                if (_disabledBackColor != value)
                {
                    _disabledBackColor = value;
                    if (!Enabled)
                        Refresh();
                }
            }
        }
        public EditMode EditMode
        {
            get { return _editMode; }
            set
            {
                // Undefined numeric values are rejected before any state changes.
                if (!System.Enum.IsDefined(typeof(EditMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (Int32)value, typeof(EditMode));
                }
                if (_editMode != value)
                {
                    _editMode = value;
                    // Only FixedInsert and ForceInsert turn InsertMode on; every other defined
                    // mode turns it off, which raises InsertMode's own PropertyChanged when the
                    // value flips.
                    if ((_editMode == EditMode.FixedInsert) || (_editMode == EditMode.ForceInsert))
                    {
                        this.InsertMode = true;
                    }
                    else
                    {
                        this.InsertMode = false;
                    }
                }
            }
        }

        /// <summary>
        /// The font is kept in its own field; null falls back to the Windows Forms default font,
        /// and only PropertyChanged is raised.
        /// </summary>
        public override Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                if (value != this.Font)
                {
                    _font = value ?? System.Windows.Forms.Control.DefaultFont;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Font)));
                }
            }
        }

        public virtual Color DisabledForeColor
        {
            get { return _disabledForeColor; }
            set
            {
                if (_disabledForeColor != value)
                {
                    _disabledForeColor = value;
                    if (!Enabled)
                        Refresh();
                }
            }

        }

        public Color ReadOnlyBackColor
        {
            get { return _readOnlyBackColor; }
            set
            {
                if (_readOnlyBackColor != value)
                {
                    _readOnlyBackColor = value;
                    Refresh();
                }
            }
        }

        public Color ReadOnlyForeColor
        {
            get { return _readOnlyForeColor; }
            set
            {
                if (_readOnlyForeColor != value)
                {
                    _readOnlyForeColor = value;
                    Refresh();
                }
            }
        }

        public Color ActiveBackColor
        {
            get { return _activeBackColor; }
            set
            {
                if (_activeBackColor != value)
                {
                    _activeBackColor = value;
                    Refresh();
                }
            }
        }

        public Color ActiveForeColor
        {
            get { return _activeForeColor; }
            set
            {
                if (_activeForeColor != value)
                {
                    _activeForeColor = value;
                    Refresh();
                }
            }
        }

        public bool HideSelection
        {
            get { return _hideSelection; }
            set
            {
                if (_hideSelection != value)
                {
                    _hideSelection = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(HideSelection)));
                }
            }

        }
        public virtual bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    this.Refresh();
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(ReadOnly)));
                }
            }
        }

        public bool ShowContextMenu
        {
            get
            {
                return _showContextMenu;
            }

            set
            {
                _showContextMenu = value;
            }
        }

        // Touchのときの標準右クリックメニューは表示しない
        protected override System.Windows.Forms.ContextMenuStrip SystemTouchContextMenuStrip
        {
            get { return null; }
        }

        public ContentAlignment CharBoxAlign
        {
            get { return _charBoxAlign; }
            set
            {
                if (_charBoxAlign != value)
                {
                    _charBoxAlign = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(CharBoxAlign)));
                }
            }
        }

        public string Value
        {
            get
            {
                // Value holds input characters only, from index 0 to CharacterCount, so literal
                // boxes never appear in it.
                return this.GetChars(0, CharacterCount);
            }
            set
            {
                if (this.SetValue(value, true, false))
                {
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Value)));
                }
            }
        }
        public bool ValueIsFull
        {
            get
            {
                // True once the count of entered characters reaches InputCapacity, for example 4
                // of 4.
                return CharacterCount >= InputCapacity;
            }
        }

        internal int InputCapacity
        {
            get
            {
                return _inputCapacity;
            }
        }

        public int SelectionStart
        {
            get
            {
                return _selectionStart;
            }
            internal set
            {
                _selectionStart = value;
            }
        }

        public int SelectionEnd
        {
            get
            {
                return _selectionEnd;
            }
            internal set
            {
                _selectionEnd = value;
            }
        }

        public int CharacterCount
        {
            get
            {
                return _characters.Length;
            }
        }

        /// <summary>
        /// False while SetRecommendedValue runs, while a TextChanging handler is already executing
        /// (preventing re-entry), and when nobody is subscribed.
        /// </summary>
        internal bool NeedRaiseTextChanging
        {
            get
            {
                if (_inSetRecommendedValue)
                {
                    return false;
                }
                return this._needRaiseTextChangingEvent && !_inTextChangingEvent && TextChanging != null;
            }
        }

        public override string Text
        {
            get
            {
                // Handlers running inside TextChanging see the cached pre-change text rather than
                // text composed from the boxes.
                if (_inTextChangingEvent)
                {
                    return _textCache;
                }
                else
                {
                    return this.GetCharBoxesText(0, this.CharBoxes.Count);
                }
            }
            set
            {
                bool result = false;
                string oldText = this.Text;

                // Null or empty clears _characters directly, without SetCharBoxesText;
                // TextChanging fires only if there was text to clear.
                if (string.IsNullOrEmpty(value))
                {
                    if (!string.IsNullOrEmpty(oldText))
                    {
                        if (NeedRaiseTextChanging)
                        {
                            var eventArgs = new TextChangingEventArgs(false, string.Empty);
                            OnTextChanging(eventArgs);
                            if (eventArgs.Cancel)
                            {
                                return;
                            }
                        }
                    }
                    _characters = string.Empty;
                    result = true;
                }
                else
                {
                    string filterValue = string.Empty;

                    filterValue = FilterSpecialChar(value, new char[] { '\r', '\n', '\t' });

                    string afterChangeText = filterValue;
                    // afterChangeText is used only to detect a no-op: if the space- and
                    // format-filtered value already equals Text, the setter returns with no
                    // events.
                    afterChangeText = FilterTextByFormat(FilterTextByAllowSpace(filterValue));

                    if (afterChangeText != this.Text)
                    {
                        if (NeedRaiseTextChanging)
                        {
                            string outNewValue;
                            // PreviewSetCharBoxesText computes what the boxes would show, so
                            // handlers receive the resulting text; the event is skipped if the
                            // preview is invalid or unchanged.
                            bool isValid = PreviewSetCharBoxesText(0, this.Text.Length, filterValue, out outNewValue);
                            if (isValid && outNewValue != oldText)
                            {
                                var eventArgs = new TextChangingEventArgs(false, outNewValue);
                                OnTextChanging(eventArgs);
                                if (eventArgs.Cancel)
                                {
                                    return;
                                }
                            }
                        }
                        // The string passed here has only its control characters removed;
                        // SetCharBoxesText receives it as is.
                        result = this.SetCharBoxesText(0, this.CharBoxes.Count, filterValue);
                    }
                    else
                    {
                        return; // nothing to do
                    }
                }

                // now, this value is succeeded or failed.
                if (result && oldText != this.Text)
                {
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Text)));
                }
                else if (!result)
                {
                    // Reached only when SetCharBoxesText reports failure; a successful store that
                    // leaves Text unchanged raises nothing.
                    throw new ArgumentException("No text is accpeted.");
                }
            }
        }
        public AllowSpace AllowSpace
        {
            get { return _allowSpace; }
            set
            {
                if (_allowSpace != value)
                {
                    // The old Value and Text are captured before the rule changes, so SetValue can
                    // re-apply the old characters under the new space rule, and TextChanging
                    // handlers can still read the old text.
                    string oldValue = this.Value;
                    _textCache = this.Text;
                    _allowSpace = value;
                    if (SetValue(oldValue, false, true))
                    {
                        // TextChanged and ValueChanged fire only when SetValue accepts the
                        // re-filtered value; PropertyChanged for AllowSpace and the
                        // recommended-value refresh always follow.
                        RaiseTextChanged(EventArgs.Empty);
                        RaiseValueChanged(EventArgs.Empty);
                    }
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(AllowSpace)));

                    this.UpdateRecommendedValue();
                }
            }
        }

        public string Format
        {
            get
            {
                return Filter.Format;
            }
            set
            {
                if (this.Format != value)
                {
                    // Undo history is cleared before the filter changes, so no undo record made
                    // under the old format survives.
                    ClearUndo();
                    Filter.Format = value;

                    string oldValue = _characters;
                    string filterValue = string.Empty;
                    int index = 0;
                    // Each entered character is re-run through the new format: spaces go through
                    // the space rule, and everything else goes through Filter.Check.
                    for (int i = 0; i < oldValue.Length; i++)
                    {
                        char ch = oldValue[i];
                        if (IsSpace(ref ch))
                        {
                            if (CheckCharByAllowSpace(ch))
                            {
                                filterValue += ch;
                            }
                        }
                        else
                        {
                            // Check takes i by reference; the i-- cancels the loop's own
                            // increment, so the next pass starts wherever Check left i.
                            string filter = Filter.Check(oldValue, ref i, out index);
                            if (!string.IsNullOrEmpty(filter))
                            {
                                filterValue += filter;
                            }
                            i--;
                        }
                    }

                    // SetValue is called only if re-filtering changed the characters, and
                    // PropertyChanged for Format is raised only when SetValue succeeds.
                    if (oldValue.Length != filterValue.Length || !oldValue.Equals(filterValue))
                    {
                        if (SetValue(filterValue, false, false))
                        {
                            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Format)));
                        }
                    }

                    UpdateRecommendedValue();
                }
            }
        }

        public bool InsertMode
        {
            get { return _insertMode; }
            set
            {
                if (_insertMode != value)
                {
                    _insertMode = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(InsertMode)));
                }
            }
        }
        public bool ExitOnLastChar
        {
            get { return _exitOnLastChar; }
            set { _exitOnLastChar = value; }
        }
        public ExitOnLeftRightKey ExitOnLeftRightKey
        {
            get { return _exitOnLeftRightKey; }
            set { _exitOnLeftRightKey = value; }
        }

        internal bool IgnoreNextChar
        {
            get { return _ignoreNextChar; }
            set { _ignoreNextChar = value; }
        }

        public bool HighlightText
        {
            get { return _highlightText; }
            set { _highlightText = value; }
        }
        public CharMaskInputDirection InputDirection
        {
            get { return _inputDirection; }
            set
            {
                if (_inputDirection != value)
                {
                    // Switching direction can move entered characters between boxes. The text is
                    // read before and after, and TextChanging plus TextChanged fire only if the
                    // composed text differs.
                    string oldValue = this.Text;
                    _textCache = this.Text;

                    _inputDirection = value;

                    string newValue = this.GetCharBoxesText(0, this.CharBoxes.Count);
                    if (newValue != oldValue)
                    {
                        OnTextChanging(new TextChangingEventArgs(false, newValue));
                        RaiseTextChanged(EventArgs.Empty);
                    }

                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(InputDirection)));
                }
            }
        }

        public int CharBoxSpacing
        {
            get { return _charBoxSpacing; }
            set
            {
                if (_charBoxSpacing != value)
                {
                    _charBoxSpacing = value;
                    // Spacing is applied to the layout engine immediately, before listeners hear
                    // about the change.
                    LayoutEngine.SetVerticalSpace(this, value);
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(CharBoxSpacing)));
                }
            }
        }

        /// <summary>
        /// Created on first use; Format and AutoConvert are both stored on this filter, not on the
        /// editor.
        /// </summary>
        internal CharMaskTextFilter Filter
        {
            get
            {
                if (_filter == null)
                {
                    _filter = new CharMaskTextFilter();
                }
                return _filter;
            }
        }

        public virtual bool Modified
        {
            get { return _modified; }
            set
            {
                if (_modified != value)
                {
                    _modified = value;
                    RaiseModifiedChanged(EventArgs.Empty);
                }
            }
        }

        internal Undo UndoInfo
        {
            get
            {
                if (_undoInfo == null)
                {
                    _undoInfo = new Undo();
                }
                return _undoInfo;
            }
        }

        [NonSerialized]
		Size _logicalSize = Size.Empty;
		/// <summary>
		/// Holds both the scroll offset (Location) and the visible size (Size) over content of size
		/// _logicalSize.
		/// </summary>
		Rectangle _viewPort = Rectangle.Empty;
		public Size LogicalSize
		{
			get { return _logicalSize; }
		}

		public Point ViewPortOffset
		{
			get { return _viewPort.Location; }
			set
			{
				if (ViewPortOffset != value)
				{
					// Only X is clamped; a negative Y is stored as given.
					if (value.X < 0)
						// Do not allow negative ViewPortOffset.X if possible.
						value.X = 0;

					_viewPort.Location = value;
					PerformLayout();
                    RefreshCaret();
                }
			}
		}

		public Size ViewPortSize
		{
			get { return _viewPort.Size; }
			// When the view grows, the offset is pulled back so the view does not run past the end
			// of the content. The width used is GetLayoutBounds, the client area minus padding,
			// not the new viewport size.
			set
			{
				if (ViewPortSize != value)
				{
					_viewPort.Size = value;

					Rectangle layoutBounds = GetLayoutBounds();
					Point offset = ViewPortOffset;

					if (_logicalSize.Width > layoutBounds.Width)
					{
						// Example: logical width 300, layout width 100, offset X 250. Since 250 +
						// 100 > 300, the offset moves by 300 - 250 - 100 = -50, giving 200.
						if (ViewPortOffset.X + layoutBounds.Width > _logicalSize.Width)
							offset.Offset(_logicalSize.Width - offset.X - layoutBounds.Width, 0);
					}
					if (_logicalSize.Height > layoutBounds.Height)
					{
						if (ViewPortOffset.Y + layoutBounds.Height > _logicalSize.Height)
							offset.Offset(0, _logicalSize.Height - offset.Y - layoutBounds.Height);
					}

					// If the whole content fits, for example a logical width of 80 in a layout
					// width of 100, any positive offset is reset to 0.
					if (_logicalSize.Width <= layoutBounds.Width && offset.X > 0)
						offset.X = 0;
					if (_logicalSize.Height <= layoutBounds.Height && offset.Y > 0)
						offset.Y = 0;
					ViewPortOffset = offset;

					PerformLayout();
                    RefreshCaret();
                }
			}
		}

		private Rectangle GetLayoutBounds()
		{
			return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.DeflateRectangle(ClientRectangle, Padding);
		}

		public override System.Windows.Forms.Padding Padding
		{
			get
			{
				return base.Padding;
			}

			set
			{
				// Negative padding values are passed through ClampNegativePaddingToZero before
				// reaching the base control, which keeps GetLayoutBounds from inflating past the
				// client area.
				value = ClampNegativePaddingToZero(value);
				base.Padding = value;
			}
		}

		#region DoubleClicked Properties ------

		protected bool IsDoubleClick
		{
			get { return _isDoubleClick; }
			set { _isDoubleClick = value; }
		}

		protected bool IsTripleClick
		{
			get { return _isTripleClick; }
			set { _isTripleClick = value; }
		}

		protected bool IsCtrlClick
		{
			get { return _isCtrlClick; }
			set { _isCtrlClick = value; }
		}

		#endregion DoubleClicked Properties ---

        #endregion Properties -----------------

        #region Methods -----------------------

        public virtual void OnContextMenuUndo(object sender, EventArgs e)
        {
            PerformUndo();
        }
        public virtual void OnContextMenuCut(object sender, EventArgs e)
        {
            Cut();
        }
        public virtual void OnContextMenuCopy(object sender, EventArgs e)
        {
            Copy();
        }
        public virtual void OnContextMenuPaste(object sender, EventArgs e)
        {
            Paste();
        }
        public virtual void OnContextMenuDelete(object sender, EventArgs e)
        {
            new DeleteKeyCommand().Execute(this);
        }
        public virtual void OnContextMenuSelectAll(object sender, EventArgs e)
        {
            SelectAll();
        }

        public virtual void OnContextMenuOpenIME(object sender, EventArgs e)
        {
            // The open, close and reconversion handlers do nothing when there is no container or
            // no IME.
            if (this.Container != null && this.Container.Ime != null)
            {
                (this.Container.Ime as WindowsImeDevice).Ime.StatusWindow.Status = GrapeCity.Framework.Spread.InputMan.CellType.Input.Ime.ImeStatus.On;
            }
        }
        public virtual void OnContextMenuCloseIME(object sender, EventArgs e)
        {
            if (this.Container != null && this.Container.Ime != null)
            {
                (this.Container.Ime as WindowsImeDevice).Ime.StatusWindow.Status = GrapeCity.Framework.Spread.InputMan.CellType.Input.Ime.ImeStatus.Off;
            }
        }
        public virtual void OnContextMenuReconversion(object sender, EventArgs e)
        {
            if (this.Container != null && this.Container.Ime != null)
            {
                // Reconversion receives SelectionText, so literals are included or omitted
                // according to ClipContent.
                this.Container.Ime.ReConvert(this.SelectionText);
            }
        }
        protected override void OnPreviewContextMenuPopup(ContextMenuPopupEventArgs e, ElementMessageContext context)
        {
            // With the menu disabled, both the context and the event are marked handled, and base
            // processing is skipped entirely.
            if (!ShowContextMenu)
            {
                context.Handled = true;
                e.Handled = true;
                return;
            }

            if (context.Destination == this || this.Children.Contains(context.Destination))
            {
                if (!context.Handled && !e.Handled)
                {
                    // Focus is taken first when no ContextMenuStrip is attached and the editor is
                    // enabled, unfocused and selectable, so the built-in menu operates on this
                    // editor.
                    if (ContextMenuStrip == null && this.Enabled && !Focused && CanSelect)
                    {
                        Focus();
                    }
                    bool baseInvocationContinuable = CanProcessPreviewContextMenuPopupInBase(e, context);

                    // If the base check refuses, the method returns before OnContextMenuPopup and
                    // before the base call.
                    if (!baseInvocationContinuable)
                    {
                        return;
                    }
                    OnContextMenuPopup(e);
                    context.Handled = true;
                }
            }

            // basecall
            base.OnPreviewContextMenuPopup(e, context);
        }
        protected override void OnContextMenuPopup(ContextMenuPopupEventArgs e)
        {
            if (ShowContextMenu)
            {
                base.OnContextMenuPopup(e);
            }
        }

        public bool ShowRecommendedValue
        {
            get
            {
                return _showRecommendedValue;
            }
            set
            {
                if (_showRecommendedValue != value)
                {
                    _showRecommendedValue = value;
                    Refresh();
                }
            }
        }

        internal virtual bool CanShowRecommendedValue
        {
            get
            {
                // A password display or an empty box collection suppresses the hint even when
                // ShowRecommendedValue is true.
                return ShowRecommendedValue && !UsePassword() && this.CharBoxes.Count > 0;
            }
        }

        public string RecommendedValue
        {
            get
            {
                return _recommendedValue;
            }
            set
            {
                // Refresh happens only when the hint is visible, since a hidden value needs no
                // repaint.
                SetRecommendedValue(value);
                if (ShowRecommendedValue)
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Merges entered characters with the recommended value for display. Entered characters
        /// win, and the hint fills the remaining input boxes from the end opposite to typing.
        /// </summary>
        internal string RecommendedText
        {
            get
            {
                if (string.IsNullOrEmpty(_recommendedValue))
                {
                    return _characters;
                }
                if (string.IsNullOrEmpty(_characters))
                {
                    return _recommendedValue;
                }

                int inputBoxCount = GetInputBoxCount();
                // Nothing to fill if the entered characters already cover the hint or every input
                // box.
                if (_characters.Length >= _recommendedValue.Length
                    || _characters.Length >= inputBoxCount)
                {
                    return _characters;
                }
                if (InputDirection == Spread.InputMan.CellType.CharMaskInputDirection.LeftToRight)
                {
                    // Example, left-to-right: with "AB" entered, hint "WXYZ" and 3 input boxes,
                    // the hint is cut to "WXY" and the result is "AB" + "Y" = "ABY".
                    var s = _recommendedValue;
                    if (s.Length > inputBoxCount)
                    {
                        s = s.Substring(0, inputBoxCount);
                    }
                    return _characters + s.Substring(_characters.Length);
                }
                else
                {
                    // Example, right-to-left with the same inputs: the hint keeps its last 3
                    // characters, "XYZ", and the result is "X" + "AB" = "XAB".
                    var s = _recommendedValue;
                    if (s.Length > inputBoxCount)
                    {
                        s = s.Substring(s.Length - inputBoxCount);
                    }
                    return s.Substring(0, s.Length - _characters.Length) + _characters;
                }
            }
        }

        #endregion

        #region Static methods -------------------------------------------------
        /// <summary>
        /// Applies the single-character overload for each listed character in turn. For example,
        /// "a\r\nb" with CR and LF becomes "ab".
        /// </summary>
        internal static string FilterSpecialChar(string sourceString, params char[] specialChars)
        {
            foreach (char ch in specialChars)
            {
                sourceString = FilterSpecialChar(sourceString, ch);
            }
            return sourceString;
        }
        /// <summary>
        /// Removes the first occurrence, then recurses until none remain, so recursion depth equals
        /// the number of occurrences; null becomes the empty string.
        /// </summary>
        private static string FilterSpecialChar(string sourceString, char specialChar)
        {
            if (sourceString == null)
            {
                return string.Empty;
            }
            if (sourceString.IndexOf(specialChar) != -1)
            {
                return FilterSpecialChar(sourceString.Remove(sourceString.IndexOf(specialChar), 1), specialChar);
            }
            return sourceString;
        }
        #endregion
        
        /// <summary>
        /// Returns true for either space character, whatever the AllowSpace rule. With AutoConvert
        /// on, it also rewrites the character to the width the rule requires, so that
        /// CheckCharByAllowSpace then accepts it.
        /// </summary>
        internal bool IsSpace(ref char character)
        {
            if (character == SBCS_SPACE)
            {
                if (this.AllowSpace == Spread.InputMan.CellType.AllowSpace.Narrow)
                {
                    return true;
                }
                else if (this.AllowSpace == Spread.InputMan.CellType.AllowSpace.Wide && AutoConvert)
                {
                    character = DBCS_SPACE;
                    return true;
                }
                return true;
            }
            else if (character == DBCS_SPACE)
            {
                if (this.AllowSpace == Spread.InputMan.CellType.AllowSpace.Wide)
                {
                    return true;
                }
                else if (this.AllowSpace == Spread.InputMan.CellType.AllowSpace.Narrow && AutoConvert)
                {
                    character = SBCS_SPACE;
                    return true;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Both accepts either space, Wide only DBCS_SPACE, and Narrow only SBCS_SPACE; any other
        /// AllowSpace value rejects everything.
        /// </summary>
        internal bool CheckCharByAllowSpace(char character)
        {
            if (this.AllowSpace == Spread.InputMan.CellType.AllowSpace.Both)
            {
                if (character == SBCS_SPACE || character == DBCS_SPACE)
                {
                    return true;
                }
                else { return false; }
            }
            else if (this.AllowSpace == Spread.InputMan.CellType.AllowSpace.Wide)
            {
                if (character == DBCS_SPACE)
                {
                    return true;
                }
                else { return false; }
            }
            else if (this.AllowSpace == Spread.InputMan.CellType.AllowSpace.Narrow)
            {
                if (character == SBCS_SPACE)
                {
                    return true;
                }
                else { return false; }
            }
            return false;
        }

        /// <summary>
        /// Under Both the input is returned untouched. Otherwise each space is converted by IsSpace
        /// where AutoConvert allows, kept if the rule accepts it and dropped if not, while
        /// non-space characters pass through.
        /// </summary>
        internal string FilterTextByAllowSpace(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            var s = new System.Text.StringBuilder();

            int valueLength = value.Length;

            if (this.AllowSpace == Spread.InputMan.CellType.AllowSpace.Both)
            {
                return value;
            }
            else
            {
                for (int i = 0; i < valueLength; i++)
                {
                    char ch = value[i];

                    if (IsSpace(ref ch))
                    {
                        if (CheckCharByAllowSpace(ch))
                        {
                            s.Append(ch);
                        }
                    }
                    else
                    {
                        s.Append(ch);
                    }
                }

                return s.ToString();
            }
        }
        /// <summary>
        /// Applies the space rule like FilterTextByAllowSpace and also runs every non-space
        /// character through the format filter, so characters the format rejects disappear from the
        /// result.
        /// </summary>
        internal string FilterTextByFormat(string value)
        {
            if (value == null)
            {
                return "";
            }
            var result = new System.Text.StringBuilder();

            int valueLength = value.Length;

            TextCompositeFilter filter = this.Filter;

            string strChar = string.Empty;

            for (int i = 0; i < valueLength; i++)
            {
                char ch = value[i];

                if (IsSpace(ref ch))
                {
                    if (CheckCharByAllowSpace(ch))
                    {
                        result.Append(ch);
                    }
                }
                else
                {
                    int index;
                    // Check may consume one or more characters by advancing i, and the i-- offsets
                    // the loop increment. An empty result drops the characters that were consumed.
                    strChar = filter.Check(value, ref i, out index);
                    if (!string.IsNullOrEmpty(strChar))
                    {
                        result.Append(strChar);
                    }
                    i--;
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Returns the first box whose horizontal midpoint lies right of the point. Example: boxes
        /// of width 20 at left 0, 20 and 40 with X = 25 give 1, because 25 &lt; 30. A point past
        /// every midpoint gives CharBoxes.Count.
        /// </summary>
        public int PointToSelectionPosition(Point point)
        {
            for (int i = 0; i < CharBoxes.Count; i++)
            {
                Rectangle rect = GetCharBoxBounds(i);
                if (point.X < rect.Left + rect.Width / 2)
                {
                    return i;
                }
            }
            return CharBoxes.Count;
        }
        /// <summary>
        /// Starts at box 1 and returns the box before the first one whose left edge is right of the
        /// point. A point beyond every edge maps to the last box, and an empty collection gives -1.
        /// </summary>
        public int PointToCharBoxIndex(Point point)
        {
            for (int i = 1; i < CharBoxes.Count; i++)
            {
                Rectangle rect = GetCharBoxBounds(i);
                if (point.X < rect.Left)
                {
                    return i - 1;
                }
            }
            return CharBoxes.Count - 1;
        }
        public int SelectionPositionToCharBoxIndex(int selectionPosition, MappingOption option)
        {
            // Left means the box just before the gap, so position 3 maps to box 2. The sentinels
            // are left unchanged because decrementing Int32.MinValue would wrap to Int32.MaxValue.
            if (selectionPosition != Int32.MinValue
                && selectionPosition != Int32.MaxValue
                && option == MappingOption.Left)
            {
                selectionPosition -= 1;
            }
            // Example: position 0 with Left becomes -1 and returns Int32.MinValue; a position at
            // or beyond Count returns Int32.MaxValue.
            if (selectionPosition < 0)
            {
                return Int32.MinValue;
            }
            else if (selectionPosition >= CharBoxes.Count)
            {
                return Int32.MaxValue;
            }
            else
            {
                return selectionPosition;
            }
        }
        /// <summary>
        /// Counts the Inputable boxes between the given box and the start (left-to-right) or the
        /// end (right-to-left); literal boxes return InvalidCharIndex.
        /// </summary>
        public int CharBoxIndexToCharIndex(int charBoxIndex)
        {
            if (charBoxIndex < 0)
            {
                return Int32.MinValue;
            }
            else if (charBoxIndex >= CharBoxes.Count)
            {
                return Int32.MaxValue;
            }
            else if (!CharBoxes[charBoxIndex].Inputable)
            {
                return InvalidCharIndex;
            }

            // For right-to-left, counting runs from this box to the last one, because characters
            // fill from the right end.
            int startIndex = (InputDirection == Spread.InputMan.CellType.CharMaskInputDirection.LeftToRight) ? 0 : charBoxIndex;
            int endIndex = (InputDirection == Spread.InputMan.CellType.CharMaskInputDirection.LeftToRight) ? charBoxIndex : CharBoxes.Count - 1;

            if (startIndex < 0)
            {
                startIndex = 0;
            }
            if (endIndex >= CharBoxes.Count)
            {
                endIndex = CharBoxes.Count - 1;
            }

            int charIndex = 0;

            for (int i = startIndex; i <= endIndex; i++)
            {
                if (CharBoxes[i].Inputable)
                {
                    charIndex++;
                }
            }

            if (InputDirection != Spread.InputMan.CellType.CharMaskInputDirection.LeftToRight)
            {
                // Example: boxes [input, literal, input, input] with 2 entered characters,
                // right-to-left, box 2: two Inputable boxes are counted, so the result is 2 - 2 =
                // 0. Left-to-right, box 3 counts 3, so the result is 2.
                return CharacterCount - charIndex;
            }
            else
            {
                return charIndex - 1;
            }
        }
        /// <summary>
        /// Left means the gap after the character, so index 1 maps to position 2. Position
        /// CharacterCount is valid, marking the end, and anything beyond it is Int32.MaxValue.
        /// </summary>
        public int CharIndexToInputPosition(int charIndex, MappingOption option)
        {
            if (option == MappingOption.Left)
            {
                charIndex += 1;
            }

            if (charIndex < 0)
            {
                return Int32.MinValue;
            }
            else if (charIndex > CharacterCount)
            {
                return Int32.MaxValue;
            }
            else
            {
                return charIndex;
            }
        }
        /// <summary>
        /// Valid positions run from 0 to CharacterCount; Left then takes the character before the
        /// gap.
        /// </summary>
        public int InputPositionToCharIndex(int inputPosition, MappingOption option)
        {
            if (inputPosition < 0)
            {
                return Int32.MinValue;
            }
            else if (inputPosition > CharacterCount)
            {
                return Int32.MaxValue;
            }
            if (option == MappingOption.Left)
            {
                inputPosition -= 1;
            }
            // A position equal to InputCapacity, the end of a full value, is pulled back to the
            // last character. For example, capacity 4 and position 4 with Right give 3.
            if (inputPosition == InputCapacity)
            {
                return InputCapacity - 1;
            }
            return inputPosition;
        }
    }
}
