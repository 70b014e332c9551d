/*
 * Implements a single-line text editing control that measures, paints and edits one string, with a
 * caret, a selection, length limits in characters or bytes, password masking, undo and IME
 * positioning. Every edit, whether from keys, mouse, clipboard or the Text property, goes through
 * UpdateText and SetText. SetText diffs the old and new text, lets a TextChanging handler or
 * GetChangingResult trim the change against the limits, stores the text, records undo and
 * reselects. Select clamps the indices and calls PerformLayout, where OnLayout measures the text
 * rectangle and places the caret, then AutoScroll shifts that rectangle to keep the caret visible.
 * Boolean options and internal state bits share one FlagSet, and _textElementIndexCache lets caret
 * moves step over combining sequences.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
    using GrapeCity.Framework.Spread.InputMan.CellType.Input;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
    using static GrapeCity.Framework.Spread.InputMan.CellType.Input.Ime;
    using ImeSentenceMode = GrapeCity.Framework.Input.ImeSentenceMode;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Documents;
    using Font = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font;
    using Brush = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Brush;
    using SolidBrush = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush;
    using HorizontalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment;
    using CombineMode = System.Drawing.Drawing2D.CombineMode;

    /// <summary>
    /// Single-line plain text editor.
    /// </summary>
    internal class SingleLineTextEditor : Control
    {
        // flag definitions ...............................................

        private const FlagSet.Flags ReadOnlyProperty = FlagSet.Flags.Flag1;
        /// <summary>
        /// Each boolean option declared here takes its own bit of _flags; the last two bits hold
        /// internal state rather than public options.
        /// </summary>
        private const FlagSet.Flags ShowOverflowTipProperty = FlagSet.Flags.Flag2;
        private const FlagSet.Flags AllowSwitchEditModeProperty = FlagSet.Flags.Flag3;
        private const FlagSet.Flags HideSelectionProperty = FlagSet.Flags.Flag4;
        private const FlagSet.Flags AllowTabProperty = FlagSet.Flags.Flag5;
        private const FlagSet.Flags UseSystemPasswordCharProperty = FlagSet.Flags.Flag6;
        /// <summary>
        /// Set while code replaces the text through the Text or SelectionText setter; SetText then
        /// clears undo and Modified instead of recording an undo entry, and clears this bit itself.
        /// </summary>
        private const FlagSet.Flags CodeUpdateTextProperty = FlagSet.Flags.Flag7;
        private const FlagSet.Flags ModifiedProperty = FlagSet.Flags.Flag8;
        private const FlagSet.Flags LengthAsByteProperty = FlagSet.Flags.Flag9;
        private const FlagSet.Flags HighlightTextProperty = FlagSet.Flags.Flag10;
        /// <summary>
        /// Set on a preview mouse-down that will focus an unfocused editor with HighlightText on,
        /// so that the next OnMouseDown returns once and does not collapse the select-all done in
        /// OnGotFocus.
        /// </summary>
        private const FlagSet.Flags CeaseMouseSelectionProperty = FlagSet.Flags.Flag31;
        /// <summary>
        /// True only while OnTextChanging runs its handlers; the edit paths check it so a handler
        /// that changes the text does not raise TextChanging again.
        /// </summary>
        private const FlagSet.Flags InTextChangingEventProperty = FlagSet.Flags.Flag32;

        // constants ......................................................

        private static readonly object EventTextHorizontalAlignmentChanged = new object();
        /// <summary>
        /// Each object is a unique key for one handler list in the inherited Events collection; the
        /// add/remove accessors and On... methods must use the same key.
        /// </summary>
        private static readonly object EventTextVerticalAlignmentChanged = new object();
        private static readonly object EventEditModeChanged = new object();
        private static readonly object EventTextChanging = new object();
        private static readonly object EventModifiedChanged = new object();

        // fields .........................................................

        private HorizontalAlignment _textHorizontalAlignment;
        private VerticalAlignment _textVerticalAlignment = VerticalAlignment.Middle;
        private TextEffect _textEffect;
        /// <summary>
        /// The anchor end of the selection; it may be greater than _selectionEnd, so readers take
        /// the min and max of the two.
        /// </summary>
        private int _selectionStart;
        /// <summary>
        /// The moving end of the selection; GetCaretRectangle draws the caret here, and the Shift
        /// variants of keys and mouse moves change only this end.
        /// </summary>
        private int _selectionEnd;
        /// <summary>
        /// Compared by reference with Font in the FontBuilder getter, so the builder is rebuilt
        /// only when Font returns a different object.
        /// </summary>
        private System.Drawing.Font _font; // internal draw cache for font and builder
        private FontBuilder _fontBuilder;
        private EditMode _editMode;
        private char _passwordChar;
        private ViewCaret _caret;
        /// <summary>
        /// The measured text bounds in client coordinates; X can lie left of the padded client area
        /// when long text is scrolled, and it is written only by OnLayout and AutoScroll.
        /// </summary>
        private Rectangle _textRectangle;
        /// <summary>
        /// The character limit; 0 means no limit. The MaxLength property writes only this field or
        /// _maxByteLength, depending on LengthAsByte.
        /// </summary>
        private int _maxLength;
        /// <summary>
        /// The byte limit, counted as two for a full-width character and one for others in
        /// GetChangingResult; 0 means no limit.
        /// </summary>
        private int _maxByteLength;
        private Undo _undoInfo = new Undo();
        /// <summary>
        /// Start index of each text element, as given by StringInfo.ParseCombiningCharacters. It is
        /// non-null only when some element spans several chars. SetText nulls it before storing new
        /// text and OnTextChanged refills it.
        /// </summary>
        private int[] _textElementIndexCache;

        /// <summary>
        /// AllowSwitchEditMode, HideSelection and AllowTab start switched on; every other flag
        /// starts off.
        /// </summary>
        private FlagSet _flags = new FlagSet(
            FlagSet.Flags.Flag3 |
            FlagSet.Flags.Flag4 |
            FlagSet.Flags.Flag5);

        // assistants .....................................................

        private TipAssistant _overflowTip;
        /// <summary>
        /// Keeps the IME composition window at the caret, through LayoutCaret, and is activated and
        /// deactivated with focus.
        /// </summary>
        private ImeAssistant _imeAssistant;

        /// <summary>
        /// Set by OnMouseDown to a closure that extends the selection while the left button drags,
        /// either by characters or by whole words. It is cleared on focus loss, on mouse capture
        /// change and when Text is set.
        /// </summary>
        private Action<MouseEventArgs> MouseMoveProcessor; // to cache events

        // ctor ...........................................................

        public SingleLineTextEditor()
        {
            _imeAssistant = new ImeAssistant(this);
            this.BackColor = SystemColors.Window;
            this.ForeColor = SystemColors.WindowText;
            // Reading Caret here creates the ViewCaret with a one-pixel face as tall as the font,
            // placed at the origin, before any layout has run.
            this.Caret.CartPosition = Point.Empty;
            // OnLayout, GetCaretRectangle and painting all work inside the client rectangle
            // deflated by this padding.
            this.Padding = new Padding(1);
            this.Cursor = Cursors.IBeam;
        }

        protected override void Dispose(bool disposing)
        {
            // The IME is released whenever a container IME device exists, whether or not disposing
            // is true; only the caret is limited to the disposing case.
            if (this.Container != null && this.Container.Ime != null)
            {
                _imeAssistant.Inactivate();
            }

            // dispose view caret
            if (disposing && _caret != null)
            {
                _caret.Dispose();
            }

            base.Dispose(disposing);
        }

        public HorizontalAlignment TextHorizontalAlignment
        {
            get
            {
                return _textHorizontalAlignment;
            }
            set
            {
                // Assigning the same value returns early, so no change event, relayout or repaint
                // happens.
                if (_textHorizontalAlignment == value)
                {
                    return;
                }
                _textHorizontalAlignment = value;
                // The event is raised before relayout; PerformLayout then recomputes the text
                // rectangle X from the new alignment, which only applies when the text fits the
                // client width.
                OnTextHorizontalAlignmentChanged(EventArgs.Empty);
                this.PerformLayout();
                this.Refresh();
            }
        }

        public VerticalAlignment TextVerticalAlignment
        {
            get
            {
                return _textVerticalAlignment;
            }
            set
            {
                if (_textVerticalAlignment == value)
                {
                    return;
                }
                _textVerticalAlignment = value;
                // Vertical alignment changes the text rectangle Y in OnLayout, which also moves
                // the caret.
                OnTextVerticalAlignmentChanged(EventArgs.Empty);
                this.PerformLayout();
                this.Refresh();
            }
        }

        public TextEffect TextEffect
        {
            get
            {
                return _textEffect;
            }
            set
            {
                if (_textEffect == value)
                {
                    return;
                }
                // A new effect triggers a repaint only, with no relayout.
                _textEffect = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates where selection start.
        /// </summary>
        public virtual int SelectionStart
        {
            get { return _selectionStart; }
            // Delegates to Select and keeps the other end; Select clamps the value into 0 through
            // Text.Length.
            set { this.Select(value, _selectionEnd); }
        }

        /// <summary>
        /// Gets or sets a value that indicates where selection end.
        /// </summary>
        public virtual int SelectionEnd
        {
            get { return _selectionEnd; }
            // Moves only the caret end and keeps the anchor, so setting SelectionEnd extends or
            // shrinks the selection.
            set { this.Select(_selectionStart, value); }
        }

        public virtual string SelectionText
        {
            get
            {
                // Returns the text between the lower and upper ends whatever their order; for
                // example, start 5 and end 2 on "abcdefg" give "cde".
                if (this.SelectionStart == this.SelectionEnd)
                {
                    return string.Empty;
                }
                string text = this.Text;
                int start = this.SelectionStart;
                int end = this.SelectionEnd; // right
                if (start > end)
                {
                    // excute swap
                    int temp = start;
                    start = end;
                    end = temp;
                }
                return text.Substring(start, end - start);
            }
            set
            {
                // Replaces the current selection, or inserts at the caret, as a code update, so
                // SetText clears undo and Modified rather than recording an undo entry.
                this.CodeUpdateText = true;
                this.UpdateText(value);
                // Cleared here too in case the change was cancelled, trimmed away or empty.
                this.CodeUpdateText = false;
            }
        }
        public override System.Drawing.Font Font
        {
            get { return base.Font; }
            set
            {
                // The new Font is a different object, so FontBuilder rebuilds on its next read,
                // and layout measures with the new font.
                base.Font = value;
                this.PerformLayout();
                this.Refresh();
            }
        }

        public bool ReadOnly
        {
            get { return _flags[ReadOnlyProperty]; }
            set { _flags[ReadOnlyProperty] = value; }
        }

        public bool Modified
        {
            get { return _flags[ModifiedProperty]; }
            set
            {
                // ModifiedChanged fires only on a real change, so Input can set Modified on every
                // keystroke without repeating the event.
                if (value != this.Modified)
                {
                    _flags[ModifiedProperty] = value;
                    OnModifiedChanged(EventArgs.Empty);
                }
            }
        }

        protected FontBuilder FontBuilder
        {
            get
            {
                // Rebuilds the cached builder when Font yields another object. Callers create a
                // disposable Font from the builder for each measure or draw.
                if (_font != this.Font)
                {
                    _font = Font;
                    _fontBuilder = new FontBuilder(this.Font);
                }
                return _fontBuilder;
            }
        }

        protected ViewCaret Caret
        {
            get
            {
                if (_caret == null)
                {
                    // Created lazily, one pixel wide and as tall as the font; LayoutCaret later
                    // replaces the face with the measured caret size.
                    _caret = new ViewCaret(this, Point.Empty, new BlockCaretFace(1, this.Font.Height));
                }
                return _caret;
            }
        }

        protected Rectangle TextRectangle
        {
            get { return _textRectangle; }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Null is treated as empty, and an identical string returns early, so undo,
                // Modified and the selection stay as they are.
                if (value == null)
                {
                    value = string.Empty;
                }
                if (base.Text == value)
                {
                    return;
                }
                // Marks the change as code driven; on success SetText clears this bit, undo and
                // Modified, and puts the caret at 0. A rejected change clears the bit here
                // instead.
                this.CodeUpdateText = true;
                if (this.SetText(value, 0, 0))
                {
                    // After a successful set, any visible overflow tip is hidden and a drag in
                    // progress stops extending the selection.
                    this.CancelOverflowTip();
                    this.MouseMoveProcessor = null;
                }
                else
                {
                    this.CodeUpdateText = false;
                }
            }
        }

        protected virtual string DisplayText
        {
            get
            {
                // The mask has exactly Text.Length characters, so character indices are the same
                // in Text and DisplayText for measuring and hit testing.
                if (this.HasPasswordChar)
                {
                    return new string(this.PasswordChar, this.Text.Length);
                }
                return this.Text;
            }
        }

        public bool ShowOverflowTip
        {
            get { return _flags[ShowOverflowTipProperty]; }
            set { _flags[ShowOverflowTipProperty] = value; }
        }

        public EditMode EditMode
        {
            get { return _editMode; }
            // OnEditModeChanged relayouts the caret, because overwrite mode draws it as wide as
            // the character under it.
            set
            {
                if (_editMode == value)
                {
                    return;
                }
                _editMode = value;
                OnEditModeChanged(EventArgs.Empty);
            }
        }

        public bool AllowSwitchEditMode
        {
            get { return _flags[AllowSwitchEditModeProperty]; }
            set { _flags[AllowSwitchEditModeProperty] = value; }
        }

        public bool HideSelection
        {
            get { return _flags[HideSelectionProperty]; }
            set
            {
                if (_flags[HideSelectionProperty] == value)
                {
                    return;
                }
                _flags[HideSelectionProperty] = value;
                // A focused editor always shows its selection, so only an unfocused one needs
                // repainting when this option changes.
                if (!this.Focused)
                {
                    this.Refresh();
                }
            }
        }

        public bool AllowTab
        {
            get { return _flags[AllowTabProperty]; }
            set { _flags[AllowTabProperty] = value; }
        }

        public char PasswordChar
        {
            get
            {
                // The system character takes precedence; the stored _passwordChar is kept and
                // returns when UseSystemPasswordChar is turned off.
                if (this.UseSystemPasswordChar)
                {
                    return ExtendedSystemInformation.SystemPasswordChar;
                }
                return _passwordChar;
            }
            set
            {
                if (_passwordChar != value)
                {
                    _passwordChar = value;
                    // While the system character is in use, the stored character has no visible
                    // effect, so no relayout is needed.
                    if (!this.UseSystemPasswordChar)
                    {
                        this.PerformLayout();
                        this.Refresh();
                    }
                }
            }
        }

        public bool UseSystemPasswordChar
        {
            get
            {
                return _flags[UseSystemPasswordCharProperty];
            }
            set
            {
                if (value != _flags[UseSystemPasswordCharProperty])
                {
                    _flags[UseSystemPasswordCharProperty] = value;
                    this.PerformLayout();
                    this.Refresh();
                }
            }
        }

        public bool HasPasswordChar
        {
            get
            {
                // '\0' means no masking; DisplayText then returns Text unchanged.
                return this.PasswordChar != '\0';
            }
        }

        public ImeMode ImeMode
        {
            get
            {
                // IME settings are kept by the assistant, which applies them when the editor gains
                // focus.
                return _imeAssistant.ImeMode;
            }
            set
            {
                _imeAssistant.ImeMode = value;
            }
        }

        public ImeSentenceMode ImeSentenceMode
        {
            get
            {
                return _imeAssistant.ImeSentenceMode;
            }
            set
            {
                _imeAssistant.ImeSentenceMode = value;
            }
        }

        /// <summary>
        /// Exposes either the character limit or the byte limit, depending on LengthAsByte; the
        /// other one is kept at 0.
        /// </summary>
        public int MaxLength
        {
            get
            {
                if (this.LengthAsByte)
                {
                    return this.MaxByteLength;
                }
                return this.InnerMaxLength;
            }
            set
            {
                if (this.LengthAsByte)
                {
                    this.MaxByteLength = value;
                }
                else
                {
                    this.InnerMaxLength = value;
                }
            }
        }

        public bool LengthAsByte
        {
            get
            {
                return _flags[LengthAsByteProperty];
            }
            set
            {
                if (this.LengthAsByte != value)
                {
                    _flags[LengthAsByteProperty] = value;
                    // The limit moves between the two stores and the old store becomes 0. For
                    // example, a limit of 10 characters becomes a limit of 10 bytes. Setting
                    // MaxByteLength can truncate text whose byte length exceeds it.
                    if (value)
                    {
                        this.MaxByteLength = this.InnerMaxLength;
                        this.InnerMaxLength = 0;
                    }
                    else
                    {
                        this.InnerMaxLength = this.MaxByteLength;
                        this.MaxByteLength = 0;
                    }
                    this.Refresh();
                }
            }
        }

        private int ByteLength
        {
            get
            {
                // Byte count of the whole current text, taken from StringHelper; GetChangingResult
                // starts its running total from it.
                return StringHelper.GetByteLength(this.Text);
            }
        }

        private int InnerMaxLength
        {
            get
            {
                return _maxLength;
            }
            set
            {
                if (_maxLength != value)
                {
                    string text = this.Text;
                    // Lowering the limit below the current length removes the tail. For example,
                    // "abcdef" with a limit of 4 builds a change at index 4 of length 2 with no
                    // replacement text.
                    if (value != 0 && value < text.Length)
                    {
                        TextChanging changingRequest = new TextChanging(value, text.Length - value, string.Empty);
                        string newText = string.Empty;
                        // A subscribed handler outside any TextChanging call gets the proposed
                        // result, and its e.Result is used. Otherwise the text is cut plainly.
                        // GetChangingResult here still sees the previous limit, because _maxLength
                        // is stored only afterwards.
                        if (!InTextChangingEvent && this.IsTextChangingActived)
                        {
                            TextChangingEventArgs e = new TextChangingEventArgs(this.GetChangingResult(ref changingRequest), false);
                            OnTextChanging(e);
                            newText = e.Result;
                        }
                        else
                        {
                            newText = text.Substring(0, value);
                        }
                        // SetPureText stores the text without going through SetText, so no undo
                        // entry is recorded and Modified is untouched. Select then clamps the old
                        // selection to the shorter text, and TextChanged is raised directly.
                        this.SetPureText(newText);
                        this.Select(this.SelectionStart, this.SelectionEnd);
                        OnTextChanged(EventArgs.Empty);
                    }
                    _maxLength = value;
                    this.Refresh();
                }
            }
        }

        private int MaxByteLength
        {
            get
            {
                return _maxByteLength;
            }
            set
            {
                if (_maxByteLength != value)
                {
                    if (value != 0 && value < this.ByteLength)
                    {
                        string text = this.Text;
                        bool exactlyEqual;
                        // Maps the byte limit to a character index. When the mapping is not exact,
                        // the index steps back one character, so the kept prefix does not pass the
                        // limit.
                        int charIndex = StringHelper.IndexByteToChar(text, value, out exactlyEqual);
                        if (!exactlyEqual)
                        {
                            charIndex--;
                        }

                        TextChanging changingRequest = new TextChanging(charIndex, text.Length - charIndex, string.Empty);
                        string newText = string.Empty;
                        if (!InTextChangingEvent && this.IsTextChangingActived)
                        {
                            TextChangingEventArgs e = new TextChangingEventArgs(this.GetChangingResult(ref changingRequest), false);
                            OnTextChanging(e);
                            newText = e.Result;
                        }
                        else
                        {
                            newText = this.Text.Substring(0, charIndex);
                        }

                        this.SetPureText(newText);
                        this.Select(this.SelectionStart, this.SelectionEnd);
                        OnTextChanged(EventArgs.Empty);
                    }
                    _maxByteLength = value;
                    this.Refresh();
                }
            }
        }

        public bool HighlightText
        {
            get { return _flags[HighlightTextProperty]; }
            set { _flags[HighlightTextProperty] = value; }
        }

        protected bool InTextChangingEvent
        {
            get { return _flags[InTextChangingEventProperty]; }
        }

        protected bool IsTextChangingActived
        {
            // True when at least one TextChanging handler is registered; only then do edits build
            // TextChangingEventArgs.
            get { return (this.Events[EventTextChanging] != null); }
        }

        private bool CodeUpdateText
        {
            get { return _flags[CodeUpdateTextProperty]; }
            set { _flags[CodeUpdateTextProperty] = value; }
        }

        private bool CeaseMouseSelection
        {
            get { return _flags[CeaseMouseSelectionProperty]; }
            set { _flags[CeaseMouseSelectionProperty] = value; }
        }

        private bool ExistedCombiningCharaters
        {
            get
            {
                // True only when the cache exists and holds fewer entries than Text has chars,
                // that is, when some text element spans several chars.
                return _textElementIndexCache != null && _textElementIndexCache.Length < this.Text.Length;
            }
        }
        #region Render

        /// <summary>
        /// IMPORTANT: Calls SingleLineTextEditor.PerformLayout to create last layout info.
        /// </summary>
        protected override void OnLayout(EventArgs e)
        {
            // Layout can move the text, so a visible overflow tip no longer matches and is hidden.
            this.CancelOverflowTip();
            Rectangle clientRectangle = this.ClientRectangle;
            clientRectangle = Alignmentor.DeflateRectangle(clientRectangle, this.Padding);
            Rectangle textRectangle = Rectangle.Empty;
            string text = this.DisplayText;
            using (Font font = this.FontBuilder.Create())
            {
                int defaultTabSizeInPixel = TextRender.GetDefaultTabSizeInPixel(font);
                // Empty text measures as zero width but keeps the font line height, so the caret
                // still gets a usable height.
                textRectangle.Size = (text == string.Empty)
                    ? new Size(0, font.Metric.Height)
                    : TextRender.Measure(text, font, defaultTabSizeInPixel, 0);

                // Places the text vertically in the padded area. For example, with client Y 1 and
                // height 20 and text height 14, Middle gives Y = 1 + 3 = 4 and Bottom gives 7.
                switch (this.TextVerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        textRectangle.Y = clientRectangle.Y;
                        break;
                    case VerticalAlignment.Middle:
                        textRectangle.Y = clientRectangle.Y + (clientRectangle.Height - textRectangle.Height) / 2;
                        break;
                    case VerticalAlignment.Bottom:
                        textRectangle.Y = clientRectangle.Y + (clientRectangle.Height - textRectangle.Height);
                        break;
                }

                // Text that fits is aligned. Wider text keeps its previous scroll X, clamped so
                // the left edge is not right of the client left and the right edge is not left of
                // the client right. For example, with client 1..101 and text width 150, an old X
                // of -80 ends at 70 < 101, so X becomes 101 - 150 = -49.
                if (clientRectangle.Width > textRectangle.Width)
                {
                    switch (this.TextHorizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            textRectangle.X = clientRectangle.X;
                            break;
                        case HorizontalAlignment.Center:
                            textRectangle.X = clientRectangle.X + (clientRectangle.Width - textRectangle.Width) / 2;
                            break;
                        case HorizontalAlignment.Right:
                            textRectangle.X = clientRectangle.X + (clientRectangle.Width - textRectangle.Width);
                            break;
                    }
                }
                else
                {
                    textRectangle.X = _textRectangle.X;
                    if (textRectangle.X > clientRectangle.X)
                    {
                        textRectangle.X = clientRectangle.X;
                    }
                    if (textRectangle.Right < clientRectangle.Right)
                    {
                        textRectangle.X = clientRectangle.Right - textRectangle.Width;
                    }
                }
            }
            _textRectangle = textRectangle;
            // The caret is laid out after _textRectangle is stored, because GetCaretRectangle
            // reads TextRectangle.
            this.LayoutCaret();
            base.OnLayout(e);
        }

        protected virtual Rectangle GetCaretRectangle()
        {
            // calculate
            int width = 0;
            int caretWidth = 1;
            int height = this.TextRectangle.Height;
            string text = this.DisplayText;
            // The caret sits at the moving end. If that index falls inside a combining sequence,
            // it moves right by one, capped at the text length.
            int caretIndex = _selectionEnd;
            if (this.ExistedCombiningCharaters)
            {
                if (Array.LastIndexOf(_textElementIndexCache, caretIndex) == -1)
                {
                    // to text element right once
                    caretIndex++;
                    if (caretIndex > text.Length)
                    {
                        caretIndex = text.Length;
                    }
                }
            }
            using (Font font = this.FontBuilder.Create())
            {
                // The caret X offset is the measured width of the display text before the caret
                // index.
                width = TextRender.Measure(text.Substring(0, caretIndex), font, TextRender.GetDefaultTabSizeInPixel(font), 0).Width;
                // In overwrite mode, with no selection and not at the end, the caret is as wide as
                // the character under it; otherwise it is one pixel wide.
                if (this.EditMode == EditMode.Overwrite &&
                    this.SelectionStart == this.SelectionEnd &&
                    this.SelectionEnd < text.Length)
                {
                    caretWidth = TextRender.Measure(text.Substring(caretIndex, 1), font, TextRender.GetDefaultTabSizeInPixel(font), width).Width;
                }
            }

            Rectangle clientRectangle = Alignmentor.DeflateRectangle(this.ClientRectangle, this.Padding);

            // The caret height is cut to the padded client height, or to 0 when there is no room,
            // and LayoutCaret hides a zero-height caret.
            if (clientRectangle.Height < height)
            {
                if (clientRectangle.Height > 0)
                {
                    height = clientRectangle.Height;
                }
                else
                {
                    height = 0;
                }
            }

            // Uses the lower of the client top and the text top, so a caret for text taller than
            // the area does not start above the padded area.
            Rectangle cartRect = new Rectangle(
                this.TextRectangle.X + width,
                clientRectangle.Y > this.TextRectangle.Y ? clientRectangle.Y : this.TextRectangle.Y,
                caretWidth,
                height);

            // With right alignment, a caret after the last character starts one pixel left, on the
            // last column of the text rather than just past it.
            if (this.TextHorizontalAlignment == HorizontalAlignment.Right)
            {
                cartRect.Offset(-1, 0);
            }

            return cartRect;
        }

        /// <summary>
        /// IMPORTANT: This method must be called when these properties was changed :
        /// Font, TextHorizontalAlignment, TextVerticalAlignment, ClientRectangle ,SelectionStart.
        /// </summary>
        protected void LayoutCaret()
        {
            var rect = this.GetCaretRectangle();
            // A zero-height caret, or one outside the padded horizontal span (for example scrolled
            // away), is hidden by dropping its face, and the IME position is then not updated.
            if (rect.Height == 0 || rect.Left < this.Padding.Left || rect.Left > this.Width - this.Padding.Right)
            {
                this.Caret.CaretFace = null;
                this.Caret.CartPosition = Point.Empty;
                return;
            }
            // The caret face is recreated only when its size changes, for example when overwrite
            // mode changes the width.
            if (this.Caret.CaretFace == null || this.Caret.CaretFace.Height != rect.Height || this.Caret.CaretFace.Width != rect.Width)
            {
                this.Caret.CaretFace = new BlockCaretFace(rect.Width, rect.Height);
            }
            this.Caret.CartPosition = rect.Location;

            // Keeps the IME composition window at the caret inside the client area.
            _imeAssistant.WorkArea = this.ClientRectangle;
            _imeAssistant.Position = rect.Location;
        }

        public void ScrollToCaret()
        {
            this.AutoScroll();
            this.Refresh();
        }

        protected void AutoScroll()
        {
            Rectangle clientRectangle = this.ClientRectangle;
            clientRectangle = Alignmentor.DeflateRectangle(clientRectangle, this.Padding);
            Rectangle textRectangle = _textRectangle;
            // Text that fits needs no scrolling; OnLayout positions it by alignment instead.
            if (clientRectangle.Width > textRectangle.Width)
            {
                return;
            }

            Rectangle caretRectangle = this.GetCaretRectangle();
            if (caretRectangle.Left >= clientRectangle.Left && caretRectangle.Right <= clientRectangle.Right)
            {
                return;
            }

            // scroll by a third of the visible width beyond the caret
            int offset = clientRectangle.Width / 3;
            // Shifts the text so the caret lands one third of the width inside the view. For
            // example, with client X 0 and width 90 and caret right at 120, offset = -30 - 30 =
            // -60, so the caret right moves to 60. A caret left at -10 gives 30 + 0 + 10 = 40.
            if (caretRectangle.Right > clientRectangle.Right)
            {
                offset = -offset - (caretRectangle.Right - clientRectangle.Right);
            }
            else
            {
                offset = offset + clientRectangle.Left - caretRectangle.Left;
            }

            textRectangle.X += offset;
            // Same clamping as OnLayout, so the text never scrolls past either end and leaves
            // empty space.
            if (textRectangle.X > clientRectangle.X)
            {
                textRectangle.X = clientRectangle.X;
            }
            if (textRectangle.Right < clientRectangle.Right)
            {
                textRectangle.X = clientRectangle.Right - textRectangle.Width;
            }
            // The new scroll position is stored before LayoutCaret, which reads it to place the
            // caret.
            _textRectangle = textRectangle;
            this.LayoutCaret();
        }
        #endregion

        protected override Size GetPreferredSize(Size proposedSize)
        {
            // The preferred size is the text size plus padding, which lets the AutoSize
            // overflow-tip editor size itself to its whole text.
            return Alignmentor.InflateRectangle(this.TextRectangle, this.Padding).Size;
        }

        /// <summary>
        /// Gets char index of string by specified point.
        /// </summary>
        protected int PointToCharPosition(Point point)
        {
            int charPosition;
            string text = this.DisplayText;
            // Points left or right of the text map to its ends; points inside go to
            // TextRender.XToCharPosition, measured from the text's left edge.
            if (point.X <= this.TextRectangle.X)
            {
                charPosition = 0;
            }
            else if (point.X >= this.TextRectangle.Right)
            {
                charPosition = text.Length;
            }
            else
            {
                using (Font font = this.FontBuilder.Create())
                {
                    charPosition = TextRender.XToCharPosition(text, font, point.X - this.TextRectangle.X, TextRender.GetDefaultTabSizeInPixel(font));
                }
            }
            return charPosition;
        }

        protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            base.OnPaintControl(e);

            System.Drawing.Rectangle clientRectangle = this.ClientRectangle;
            clientRectangle = Alignmentor.DeflateRectangle(clientRectangle, this.Padding);
            // Nothing is drawn when the padding leaves no area; the base painting above still
            // runs.
            if (clientRectangle.Width <= 0 || clientRectangle.Height <= 0)
            {
                return;
            }

            string text = this.DisplayText;
            // The builder is cloned so a quality change for this paint does not alter the cached
            // builder. Any Opacity not equal to 1 (within Double.Epsilon) draws non-antialiased
            // text.
            FontBuilder fontBuilderTemp = this.FontBuilder.Clone();
            if (this.Opacity - 1.0 > Double.Epsilon || this.Opacity - 1.0 < -Double.Epsilon)
            {
                fontBuilderTemp.Quality = FontQuality.Nonantialiased;
            }

            using (Font font = fontBuilderTemp.Create())
            {
                int defaultTabSizeInPixel = TextRender.GetDefaultTabSizeInPixel(font);
                Point location = this.TextRectangle.Location;

                // save current clip region
                IntPtr oldClipRegion = e.Context.GdiGraphics.DeviceContext.ClippingRegion;

                // merge text rectangle with origin clip region of current device context
                e.Context.GdiGraphics.DeviceContext.Clip(clientRectangle, CombineMode.Intersect);

                //set back texmode to transparent
                e.Context.GdiGraphics.DeviceContext.SetBackgroundMode(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.BackgroundMode.Transparent);

                // The first pass draws all text in the normal colour. A selection is then filled
                // and the text drawn again, clipped to the selection, in the highlight text
                // colour.
                TextRender.Draw(e.Context.GdiGraphics, text, font, location, this.TextEffect, defaultTabSizeInPixel, 0, this.GetRenderedForeColor());

                if (this.SelectionStart != this.SelectionEnd)
                {
                    // The selection is painted while focused, or always when HideSelection is off.
                    if (!this.HideSelection || this.Focused)
                    {
                        int start = this.SelectionStart;
                        int end = this.SelectionEnd;

                        if (start > end)
                        {
                            // execute swap
                            int temp = start;
                            start = end;
                            end = temp;
                        }

                        // Widens the painted range to whole text elements, with the start moved
                        // left and the end moved right when inside a sequence, then clamps both
                        // into the text.
                        if (this.ExistedCombiningCharaters)
                        {
                            if (Array.LastIndexOf(_textElementIndexCache, start) == -1)
                            {
                                // to text element left once
                                start--;
                            }
                            if (Array.LastIndexOf(_textElementIndexCache, end) == -1)
                            {
                                // to text element right once
                                end++;
                            }
                            if (start < 0)
                            {
                                start = 0;
                            }
                            if (end > text.Length)
                            {
                                end = text.Length;
                            }
                        }

                        // The selection X is the width of the text before it, and that width is
                        // passed as the last Measure argument for the selection itself, as
                        // GetCaretRectangle does for the overwrite caret.
                        Size offset = start == 0 ? Size.Empty : TextRender.Measure(text.Substring(0, start), font, defaultTabSizeInPixel, 0);
                        string selection = text.Substring(start, end - start);
                        Size size = TextRender.Measure(selection, font, defaultTabSizeInPixel, offset.Width);
                        Rectangle selectionRectangle = new Rectangle(new Point(location.X + offset.Width, location.Y), size);

                        using (Brush bt = new SolidBrush(SystemColors.Highlight))
                        {
                            e.Context.GdiGraphics.FillRectangle(bt, selectionRectangle);
                        }

                        // Intersects the clip with the selection so the second draw recolours only
                        // the selected glyphs.
                        e.Context.GdiGraphics.SetClip(selectionRectangle, CombineMode.Intersect);

                        TextRender.Draw(e.Context.GdiGraphics, text, font, location, this.TextEffect, defaultTabSizeInPixel, 0, SystemColors.HighlightText);
                    }
                }

                // resume
                e.Context.GdiGraphics.DeviceContext.ClippingRegion = oldClipRegion;
                // The saved clip region is reapplied and then its handle is released with
                // DeleteObject.
                GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext.DeleteObject(oldClipRegion);
            }
        }

        public void Select(int selectionStart, int selectionEnd)
        {
            // Each end is clamped separately into 0 through Text.Length and their order is kept;
            // for example, Select(-3, 99) on five chars gives 0 and 5. Ends are not snapped to
            // text elements here.
            int length = this.Text.Length;

            if (selectionStart < 0)
            {
                selectionStart = 0;
            }
            if (selectionStart > length)
            {
                selectionStart = length;
            }

            if (selectionEnd < 0)
            {
                selectionEnd = 0;
            }
            if (selectionEnd > length)
            {
                selectionEnd = length;
            }

            _selectionStart = selectionStart;
            _selectionEnd = selectionEnd;
            // Relayout, scroll and repaint run on every call, even when the indices do not change.
            this.PerformLayout();
            this.AutoScroll();
            this.Refresh();
        }

        protected virtual bool SetText(string text, int newSelectionStart, int newSelectionEnd)
        {
            string oldText = this.Text;
            // Differ gives the minimal change from the old to the new text. An empty change only
            // updates the selection, and the call counts as successful.
            var result = Documents.TextChanging.Differ(oldText, text);

            if (result.IsEmpty)
            {
                if (this.SelectionStart != newSelectionStart ||
                    this.SelectionEnd != newSelectionEnd)
                {
                    this.Select(newSelectionStart, newSelectionEnd);
                }
                return true;
            }

            // With handlers subscribed, GetChangingResult trims the change by ref and proposes a
            // result. The handler may cancel it or set e.Result. A change trimmed to nothing is
            // rejected.
            if (!InTextChangingEvent && this.IsTextChangingActived)
            {
                // Can handle and Cancel
                TextChangingEventArgs e = new TextChangingEventArgs(this.GetChangingResult(ref result), true);
                this.OnTextChanging(e);
                if (e.Cancel)
                {
                    return false;
                }
                if (result.IsEmpty)
                {
                    return false;
                }

                text = e.Result;
            }
            else
            {
                // With no handler, or from inside a handler, the limits are applied directly; a
                // change trimmed to nothing returns false and the text stays.
                text = this.GetChangingResult(ref result);
                if (result.IsEmpty)
                {
                    return false;
                }
            }

            // The cache is dropped before storing the new text; OnTextChanged, raised at the end,
            // rebuilds it only if the new text has combining sequences.
            _textElementIndexCache = null;
            this.SetPureText(text);

            // The reverse diff's Text is the original substring that the change replaced, which
            // undo needs to restore it.
            TextChanging newChanging = Documents.TextChanging.Differ(text, oldText);

            // A code update resets undo and Modified and clears its own flag; a user edit records
            // one undo entry.
            if (this.CodeUpdateText)
            {
                this.ClearUndo();
                this.Modified = false;
                this.CodeUpdateText = false;
            }
            else
            {
                this.BackupUndoInfo(result, newChanging.Text);
            }

            // resume new start & end
            this.Select(newSelectionStart, newSelectionEnd);

            // Select already ran, so TextChanged handlers see the new selection.
            this.OnTextChanged(EventArgs.Empty);
            return true;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            string text = this.Text;
            // ParseCombiningCharacters returns the start index of each text element; for example,
            // 'e' plus a combining accent and then 'x' gives [0, 2], which is shorter than the
            // text, so the cache is kept.
            int[] indexes = System.Globalization.StringInfo.ParseCombiningCharacters(text);
            if (indexes.Length < text.Length)
            {
                _textElementIndexCache = indexes;
            }
            base.OnTextChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Key handling runs before the base so subclasses can change ProcessKeyDown. Keys that
            // return early still reach base.OnKeyDown.
            this.ProcessKeyDown(e);
            base.OnKeyDown(e);
        }

        protected virtual void ProcessKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Left and Up act alike: Shift moves the caret end, Ctrl goes to the start, and
                // otherwise a selection collapses to its left end or the caret moves back one
                // element.
                case Keys.Left:
                case Keys.Up:
                    if (e.Shift)
                    {
                        this.SelectToPrevious();
                    }
                    else if (e.Control)
                    {
                        this.MoveToFirst();
                    }
                    else
                    {
                        if (this.SelectionStart != this.SelectionEnd)
                        {
                            int start = Math.Min(this.SelectionStart, this.SelectionEnd);
                            // The collapsed caret moves left to the start of the text element when
                            // the left end lies inside a combining sequence.
                            if (this.ExistedCombiningCharaters)
                            {
                                if (Array.LastIndexOf(_textElementIndexCache, start) == -1)
                                {
                                    // to text element left once
                                    start--;
                                }
                            }
                            this.Select(start, start);
                        }
                        else
                        {
                            this.MoveToPrevious();
                        }
                    }
                    return;
                // Right and Down mirror Left and Up: Shift extends, Ctrl goes to the end, and
                // otherwise a selection collapses to its right end or the caret moves forward.
                case Keys.Right:
                case Keys.Down:
                    if (e.Shift)
                    {
                        this.SelectToNext();
                    }
                    else if (e.Control)
                    {
                        this.MoveToLast();
                    }
                    else
                    {
                        if (this.SelectionStart != this.SelectionEnd)
                        {
                            int end = Math.Max(this.SelectionStart, this.SelectionEnd);
                            if (this.ExistedCombiningCharaters)
                            {
                                if (Array.LastIndexOf(_textElementIndexCache, end) == -1)
                                {
                                    // to text element right once
                                    end++;
                                }
                            }
                            this.Select(end, end);
                        }
                        else
                        {
                            this.MoveToNext();
                        }
                    }
                    return;
                // Read-only leaves the switch with no edit. With no selection, Shift+Delete
                // deletes backwards, Ctrl+Delete deletes to the end and plain Delete deletes
                // forwards. A selection is deleted as a whole.
                case Keys.Delete:
                    if (this.ReadOnly)
                    {
                        break;
                    }
                    else if (this.SelectionStart == this.SelectionEnd)
                    {
                        if (e.Shift)
                        {
                            this.DeletePrevious();
                        }
                        else if (e.Control)
                        {
                            this.DeleteToLast();
                        }
                        else
                        {
                            this.DeleteNext();
                        }
                    }
                    else
                    {
                        this.Delete();
                    }
                    return;
                // Backspace with no selection deletes one element back, or with Ctrl everything
                // before the caret; with a selection it deletes the selection.
                case Keys.Back:
                    if (this.ReadOnly)
                    {
                        break;
                    }
                    else if (this.SelectionStart == this.SelectionEnd)
                    {
                        if (e.Control)
                        {
                            this.DeleteToFirst();
                        }
                        else
                        {
                            this.DeletePrevious();
                        }
                    }
                    else
                    {
                        this.Delete();
                    }
                    return;
                case Keys.Home:
                    if (e.Shift)
                    {
                        this.SelectToFirst();
                    }
                    else
                    {
                        this.MoveToFirst();
                    }
                    return;
                case Keys.End:
                    if (e.Shift)
                    {
                        this.SelectToLast();
                    }
                    else
                    {
                        this.MoveToLast();
                    }
                    return;
                case Keys.Insert:
                    // Insert toggles overwrite and insert only when switching is allowed;
                    // OnEditModeChanged then resizes the caret.
                    if (this.AllowSwitchEditMode)
                    {
                        this.EditMode = this.EditMode == EditMode.Overwrite
                            ? EditMode.Insert
                            : EditMode.Overwrite;
                    }
                    break;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // The base runs first, so a KeyPress handler that sets Handled stops the editor from
            // acting on the key.
            base.OnKeyPress(e);
            if (e.Handled)
            {
                return;
            }

            // Control characters map to the clipboard, undo and select-all shortcuts, and Tab is
            // typed only when AllowTab is on; other control characters are ignored. Printable
            // characters replace the selection.
            if (char.IsControl(e.KeyChar))
            {
                switch (e.KeyChar)
                {
                    #region Cut, Copy, Paste, Undo, Select All
                    case '\u0018'://^X
                        if (!this.ReadOnly)
                        {
                            this.Cut();
                            return;
                        }
                        break;
                    case '\u0003'://^C
                        this.Copy();
                        return;
                    case '\u0016'://^V
                        if (!this.ReadOnly)
                        {
                            this.Paste();
                            return;
                        }
                        break;
                    case '\u001A'://^Z
                        if (!this.ReadOnly)
                        {
                            this.ProcessUndo();
                            return;
                        }
                        break;
                    case '\u0001'://^A
                        // Ctrl+A selects all only when not everything is already selected.
                        if (this.SelectionText.Length != this.Text.Length)
                        {
                            this.SelectAll();
                            return;
                        }
                        break;
                    #endregion Cut, Copy, Paste, Undo, Select All
                    case '\t':
                        if (!this.ReadOnly && this.AllowTab)
                        {
                            this.Input(e.KeyChar.ToString());
                            return;
                        }
                        break;
                }
            }
            else
            {
                if (!this.ReadOnly)
                {
                    // Input marks the editor as modified before inserting the character.
                    this.Input(e.KeyChar.ToString());
                }
            }
        }

        protected override void OnPreviewMouseDown(MouseEventArgs e, ElementMessageContext context)
        {
            // A click on an unfocused editor with HighlightText on sets a flag, so the mouse-down
            // that follows does not collapse the select-all from OnGotFocus.
            if (context.Destination == this &&
                context.Handled == false &&
                !this.Focused && !this.CeaseMouseSelection &&
                this.HighlightText)
            {
                this.CeaseMouseSelection = true;
            }
            base.OnPreviewMouseDown(e, context);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            //won't select text when this textbox cell is focused
            if (this.CeaseMouseSelection)
            {
                this.CeaseMouseSelection = false;
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                // A press other than a double click places the caret, or with Shift alone moves
                // only the caret end. A double click selects the word under the pointer.
                int index = this.PointToCharPosition(e.Location);
                if (e.Clicks != 2)
                {
                    // A press index inside a combining sequence moves right to the next element
                    // start.
                    if (this.ExistedCombiningCharaters)
                    {
                        if (Array.LastIndexOf(_textElementIndexCache, index) == -1)
                        {
                            index++;
                        }
                    }
                    // The Modifiers value must equal Shift exactly, so Shift with Ctrl or Alt
                    // places the caret instead of extending.
                    if (this.Container.Keyboard.Modifiers == System.Windows.Forms.Keys.Shift)
                    {
                        this.SelectionEnd = index;
                    }
                    else
                    {
                        this.Select(index, index);
                    }
                    // While dragging, the caret end follows the pointer. An index inside a
                    // combining sequence moves away from the anchor, right when at or after it and
                    // left when before it.
                    this.MouseMoveProcessor = delegate(MouseEventArgs args)
                    {
                        if (args.Button == MouseButtons.Left)
                        {
                            int selEnd = PointToCharPosition(args.Location);

                            if (this.ExistedCombiningCharaters)
                            {
                                if (Array.LastIndexOf(_textElementIndexCache, selEnd) == -1)
                                {
                                    if (selEnd >= this.SelectionStart)
                                    {
                                        selEnd++;
                                    }
                                    else
                                    {
                                        selEnd--;
                                    }
                                }
                            }
                            this.SelectionEnd = selEnd;
                        }
                    };
                }
                else
                {
                    // PickUpWord returns the start and length of the word around the index, and a
                    // double click selects that word.
                    int wordStart, wordLength;
                    StringHelper.PickUpWord(this.Text, index, out wordStart, out wordLength);
                    if (this.Container.Keyboard.Modifiers == System.Windows.Forms.Keys.Shift)
                    {
                        if (index > this.SelectionStart)
                        {
                            this.SelectionEnd = wordStart + wordLength;
                        }
                        else
                        {
                            this.SelectionEnd = wordStart;
                        }
                        // With Shift, the word around the anchor is looked up again, so a drag
                        // after this click works in whole words from the anchor's word.
                        StringHelper.PickUpWord(this.Text, this.SelectionStart, out wordStart, out wordLength);
                    }
                    else
                    {
                        this.Select(wordStart, wordStart + wordLength);
                    }
                    // A drag after a double click selects by whole words. Inside the first word it
                    // keeps that word. At its start the word is selected reversed. Left of it, the
                    // selection runs from the word end to the new word start. Right of it, the
                    // selection runs to the new word end.
                    this.MouseMoveProcessor =
                        delegate(MouseEventArgs args)
                        {
                            if (args.Button == MouseButtons.Left)
                            {
                                int mousePos = PointToCharPosition(args.Location);
                                if (mousePos > wordStart && mousePos < wordStart + wordLength)
                                {
                                    this.Select(wordStart, wordStart + wordLength);
                                    return;
                                }
                                else if (mousePos == wordStart)
                                {
                                    this.Select(wordStart + wordLength, wordStart);
                                    return;
                                }

                                int newWordStart, newWordLength;
                                StringHelper.PickUpWord(this.Text, mousePos, out newWordStart, out newWordLength);
                                if (mousePos < wordStart)
                                {
                                    this.Select(wordStart + wordLength, newWordStart);
                                }
                                else
                                {
                                    this.Select(wordStart, newWordStart + newWordLength);
                                }
                            }
                        };
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The processor exists only after a left press in this editor, so plain hovering does
            // not change the selection.
            if (this.MouseMoveProcessor != null)
            {
                this.MouseMoveProcessor(e);
            }
            base.OnMouseMove(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Repaint only when HideSelection would now hide a visible selection.
            if (this.HideSelection && this.SelectionStart != this.SelectionEnd)
            {
                this.Refresh();
            }
            _imeAssistant.Inactivate();
            if (this.MouseMoveProcessor != null)
            {
                this.MouseMoveProcessor = null;
            }
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Occurs when text of edit is changing.
        /// </summary>
        public event TextChangingEventHandler TextChanging
        {
            add { Events.AddHandler(EventTextChanging, value); }
            remove { Events.RemoveHandler(EventTextChanging, value); }
        }

        /// <summary>
        /// Raises the <c>TextChanging</c> event.
        /// </summary>
        /// <param name="e">A <c>TextChangingEventArgs</c> that contains the event data.</param>
        protected virtual void OnTextChanging(TextChangingEventArgs e)
        {
            // The flag is cleared in finally, so an exception from a handler does not leave edits
            // believing they are still inside the event.
            _flags[InTextChangingEventProperty] = true;

            try
            {
                TextChangingEventHandler handler = Events[EventTextChanging] as TextChangingEventHandler;
                if (null != handler)
                {
                    handler(this, e);
                }
            }
            finally
            {
                _flags[InTextChangingEventProperty] = false;
            }
        }

        public event EventHandler ModifiedChanged
        {
            add { Events.AddHandler(EventModifiedChanged, value); }
            remove { Events.RemoveHandler(EventModifiedChanged, value); }
        }

        protected virtual void OnModifiedChanged(EventArgs e)
        {
            EventHandler handler = Events[EventModifiedChanged] as EventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler TextHorizontalAlignmentChanged
        {
            add { Events.AddHandler(EventTextHorizontalAlignmentChanged, value); }
            remove { Events.RemoveHandler(EventTextHorizontalAlignmentChanged, value); }
        }

        protected virtual void OnTextHorizontalAlignmentChanged(EventArgs e)
        {
            EventHandler handler = Events[EventTextHorizontalAlignmentChanged] as EventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler TextVerticalAlignmentChanged
        {
            add { Events.AddHandler(EventTextVerticalAlignmentChanged, value); }
            remove { Events.RemoveHandler(EventTextVerticalAlignmentChanged, value); }
        }

        protected virtual void OnTextVerticalAlignmentChanged(EventArgs e)
        {
            EventHandler handler = Events[EventTextVerticalAlignmentChanged] as EventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler EditModeChanged
        {
            add { Events.AddHandler(EventEditModeChanged, value); }
            remove { Events.RemoveHandler(EventEditModeChanged, value); }
        }

        protected virtual void OnEditModeChanged(EventArgs e)
        {
            // The caret is laid out before the event, so handlers already see the caret width for
            // the new mode.
            this.LayoutCaret();
            EventHandler handler = Events[EventEditModeChanged] as EventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            // The IME composition font follows the editor font.
            _imeAssistant.Font = this.Font;
            base.OnFontChanged(e);//must be called at end because FontBuilder will be cached in this time
        }

        #region Operation

        public virtual void AppendText(string text)
        {
            // The caret moves to the end and the text is inserted there. UpdateText is used rather
            // than Input, so Modified is not set, but an undo entry is recorded.
            this.MoveToLast();
            this.UpdateText(text);
        }

        public void Clear()
        {
            // Goes through the Text setter, so undo and Modified are cleared as for any code
            // update.
            this.Text = string.Empty;
        }

        protected void MoveToNext()
        {
            // Starts from the rightmost end plus one and skips a further char when that lands
            // inside a combining sequence; Select clamps a move past the end.
            int start = this.SelectionStart > this.SelectionEnd
                      ? this.SelectionStart
                      : this.SelectionEnd;
            start++;
            if (this.ExistedCombiningCharaters)
            {
                if (Array.LastIndexOf(_textElementIndexCache, start) == -1)
                {
                    // to text element right once
                    start++;
                }
            }
            this.Select(start, start);
        }

        protected void MoveToPrevious()
        {
            // Starts from the leftmost end minus one and skips a further char inside a sequence;
            // Select clamps negative values to 0.
            int start = this.SelectionStart < this.SelectionEnd
                      ? this.SelectionStart
                      : this.SelectionEnd;
            start--;
            if (this.ExistedCombiningCharaters)
            {
                if (Array.LastIndexOf(_textElementIndexCache, start) == -1)
                {
                    // to text element left once
                    start--;
                }
            }
            this.Select(start, start);
        }

        protected void MoveToFirst()
        {
            this.Select(0, 0);
        }

        protected void MoveToLast()
        {
            this.Select(this.Text.Length, this.Text.Length);
        }

        protected void SelectToNext()
        {
            // Only the caret end moves, so the anchor stays and the selection grows or shrinks by
            // one text element.
            int end = this.SelectionEnd;
            end++;
            if (this.ExistedCombiningCharaters)
            {
                if (Array.LastIndexOf(_textElementIndexCache, end) == -1)
                {
                    // to text element right once
                    end++;
                }
            }
            this.SelectionEnd = end;
        }

        protected void SelectToPrevious()
        {
            int end = this.SelectionEnd;
            end--;
            if (this.ExistedCombiningCharaters)
            {
                if (Array.LastIndexOf(_textElementIndexCache, end) == -1)
                {
                    // to text element left once
                    end--;
                }
            }
            this.SelectionEnd = end;
        }

        protected void SelectToFirst()
        {
            // Extends the selection from the anchor to the start; SelectToLast below extends it to
            // the end.
            this.SelectionEnd = 0;
        }

        protected void SelectToLast()
        {
            this.SelectionEnd = this.Text.Length;
        }

        public virtual void SelectAll()
        {
            this.Select(0, this.Text.Length);
        }

        protected void Input(string text)
        {
            // Every user edit passes here, so the first one raises ModifiedChanged.
            if (!this.Modified)
            {
                this.Modified = true;
            }
            this.UpdateText(text);
        }

        protected void UpdateText(string text)
        {
            string oldString = this.Text;
            // Replaces the range between the two ends. In overwrite mode, with no selection and
            // not at the end, one char is replaced. For example, "abcd" with the caret at 1 and
            // "X" typed gives "aXcd" with the caret at 2.
            int start = this.SelectionStart;
            int end = this.SelectionEnd;   // both
            if (start > end)
            {
                // excute swap
                int temp = start;
                start = end;
                end = temp;
            }
            if (this.EditMode == EditMode.Overwrite && start == end && end < oldString.Length)
            {
                end++;
            }
            string newText = oldString.Substring(0, start) +
                             text +
                             oldString.Substring(end, oldString.Length - end);

            // The caret goes after the inserted text. If SetText trims or changes the text, the
            // caret may no longer match it, and Select only clamps it to the length.
            int newStart = start + text.Length;

            // resume
            this.SetText(newText, newStart, newStart);
        }

        /// <summary>
        /// <para>Returns the final result of input with the respect of supporting combining characters.</para>
        /// <para>For example: ABC => BCEA </para>
        /// <para>InnerMaxLength == 4 and I want to input "CE" to "DA", </para>
        /// <para>(1) because there exists combining characters, I can only input "E" to "DA"; </para>
        /// <para>(2) because there just leftover one empty come, I still can only input "E".</para>
        /// </summary>
        protected virtual string GetChangingResult(ref TextChanging changing)
        {
            //original string
            string oldString = this.Text;

            //intput string length
            int length = changing.Text.Length;

            // The character limit keeps only what fits after the replaced chars are removed. For
            // example, old length 6, limit 8, replacing 1 char with "wxyz" gives 6 - 1 + 4 = 9 >
            // 8, so 3 chars are kept and "wxy" is inserted.
            if (this.MaxByteLength != 0 || this.InnerMaxLength != 0)
            {
                //gets final length of input characters with the control of max length
                if (this.InnerMaxLength != 0)
                {
                    if (oldString.Length - changing.Length + changing.Text.Length > this.InnerMaxLength)
                    {
                        length = this.InnerMaxLength - oldString.Length + changing.Length;
                    }
                }

                //changing.Text may contain leading-control chars [CR(0xd)/LF(0xa)]
                if (this.MaxByteLength != 0)
                {
                    // The byte total starts as the current byte count minus the bytes of the
                    // replaced chars, counting two per full-width char and one otherwise.
                    int i = 0;
                    int totalLength = this.ByteLength;
                    string originChanging = oldString.Substring(changing.Start, changing.Length);
                    for (i = 0; i < changing.Length; i++)
                    {
                        if (CharHelper.IsFullWidth(originChanging[i]))
                        {
                            totalLength -= 2;
                        }
                        else
                        {
                            totalLength--;
                        }
                    }

                    // Chars are added while the total is within the limit, and the loop stops one
                    // char past the crossing. For example, limit 5, total 3 and input "xyz" give
                    // totals 4, 5, 6 with i = 3; since 6 > 5, i drops to 2 and "xy" is kept.
                    for (i = 0; i < length && totalLength <= this.MaxByteLength; i++)
                    {
                        if (CharHelper.IsFullWidth(changing.Text[i]))
                        {
                            totalLength += 2;
                        }
                        else
                        {
                            totalLength++;
                        }
                    }

                    if (totalLength > this.MaxByteLength)
                    {
                        i--;
                    }

                    length = i;
                }
            }

            //according to length of input characters, gets the final input string.
            if (length < 0)
            {
                //special for IME input while this.Text has text element longer than this.MaxLength
                changing = Documents.Undo.MergeChangings(
                    new TextChanging(oldString.Length - this.InnerMaxLength - 1,
                        oldString.Length - this.InnerMaxLength,
                        string.Empty),
                    changing);
            }
            else if (length < changing.Text.Length)
            {
                // The trimmed text is written back through the ref parameter, so SetText can test
                // whether anything of the change is left.
                changing.Text = changing.Text.Substring(0, length);
            }

            // The result is the prefix before the change, the possibly trimmed new text and the
            // suffix after the replaced range.
            return oldString.Substring(0, changing.Start) + changing.Text + oldString.Substring(changing.Start + changing.Length, oldString.Length - changing.Start - changing.Length);
        }

        protected void Delete()
        {
            // Deletes the selection through Input, so it marks Modified and records undo; with no
            // selection nothing changes.
            this.Input(string.Empty);
        }

        protected void DeletePrevious()
        {
            // Nothing is deleted at the start. Otherwise the caret end moves back one element and
            // the range between the anchor and the caret is deleted.
            int first = this.SelectionStart < this.SelectionEnd
                      ? this.SelectionStart
                      : this.SelectionEnd;
            if (first <= 0)
            {
                return;
            }
            int start = this.SelectionEnd;
            start--;
            if (this.ExistedCombiningCharaters)
            {
                if (Array.LastIndexOf(_textElementIndexCache, start) == -1)
                {
                    // to text element left once
                    start--;
                }
            }
            this.SelectionEnd = start;
            this.Input(string.Empty);
        }

        protected void DeleteToFirst()
        {
            // skip
            int first = this.SelectionStart < this.SelectionEnd
                      ? this.SelectionStart
                      : this.SelectionEnd;
            if (first <= 0)
            {
                return;
            }
            // Extends the caret end to 0 and deletes from there to the anchor.
            this.SelectionEnd = 0;
            this.Input(string.Empty);
        }

        protected void DeleteNext()
        {
            // skip
            int last = this.SelectionStart > this.SelectionEnd
                     ? this.SelectionStart
                     : this.SelectionEnd;
            if (last >= this.Text.Length)
            {
                return;
            }
            // The anchor moves forward one element, skipping into a combining sequence if needed,
            // and the range to the caret end is deleted.
            int start = this.SelectionStart;
            start++;
            if (this.ExistedCombiningCharaters)
            {
                if (Array.LastIndexOf(_textElementIndexCache, start) == -1)
                {
                    // to text element right once
                    start++;
                }
            }
            this.SelectionStart = start;
            this.Input(string.Empty);
        }

        protected void DeleteToLast()
        {
            // skip
            int last = this.SelectionStart > this.SelectionEnd
                     ? this.SelectionStart
                     : this.SelectionEnd;
            if (last >= this.Text.Length)
            {
                return;
            }
            // The anchor moves to the end and everything after the caret end is deleted.
            this.SelectionStart = this.Text.Length;
            this.Input(string.Empty);
        }

        public virtual void Copy()
        {
            if (this.SelectionText == string.Empty)
            {
                return;
            }
            try
            {
                // Copies with the data kept after exit, retrying 10 times 100 ms apart; a
                // clipboard failure is ignored.
                Clipboard.SetDataObject(this.SelectionText, true, 10, 100);
            }
            catch
            {
            }
        }

        public virtual void Paste()
        {
            string text = null;
            try
            {
                // A clipboard read failure cancels the paste; otherwise the text replaces the
                // selection like typed input, subject to the length limits.
                text = Clipboard.GetText();
            }
            catch
            {
                return;
            }

            this.Input(text);
        }

        public virtual void Cut()
        {
            if (this.SelectionText == string.Empty)
            {
                return;
            }
            try
            {
                Clipboard.SetDataObject(this.SelectionText, true, 10, 100);
            }
            catch
            {
                return;
            }
            // The selection is deleted only after the copy succeeded, so a failed copy loses no
            // text.
            this.Delete();
        }
        #endregion

        #region Overflow Tip

        protected TipAssistant OverflowTip
        {
            get
            {
                if (_overflowTip == null)
                {
                    // Created on first use; CancelOverflowTip skips hiding while it does not yet
                    // exist.
                    this._overflowTip = new TipAssistant(this, new OverflowTip(this));
                }
                return _overflowTip;
            }
        }

        protected void CancelOverflowTip()
        {
            if (this._overflowTip == null) return;
            _overflowTip.Hide();
        }

        protected override void OnMouseHover(EventArgs e)
        {
            if (!this.Focused && this.ShowOverflowTip)
            {
                Rectangle clientRectangle = this.ClientRectangle;
                clientRectangle = Alignmentor.DeflateRectangle(clientRectangle, this.Padding);
                // Shown only while unfocused and when the text does not fit the padded area, for
                // example when it is scrolled or too tall. A disabled, transparent, top-left
                // aligned AutoSize editor holds the display text at the text's position, so it
                // shows the whole string.
                if (!clientRectangle.Contains(this.TextRectangle))
                {
                    //let the textbox can render overflow text when the focus is not in it.

                    // create a new textbox to show the overflow tip
                    SingleLineTextEditor textbox = new SingleLineTextEditor();
                    textbox.Text = this.DisplayText;
                    textbox.Location = this.TextRectangle.Location;
                    textbox.TextHorizontalAlignment = HorizontalAlignment.Left;
                    textbox.TextVerticalAlignment = VerticalAlignment.Top;
                    textbox.Font = this.Font;
                    textbox.Enabled = false;
                    textbox.BackColor = Color.Transparent;
                    textbox.Padding = Padding.Empty;
                    textbox.AutoSize = true;

                    this.OverflowTip.Show(textbox);
                }
            }
            base.OnMouseHover(e);
        }

        #endregion

        protected override void OnGotFocus(EventArgs e)
        {
            this.CancelOverflowTip();

            bool dirty = false;
            // HighlightText selects everything on focus, and with HideSelection a hidden selection
            // must be repainted now that it shows.
            if (this.HighlightText)
            {
                this.SelectAll();
                dirty = true;
            }

            if (this.HideSelection)
            {
                if (this.SelectionStart != this.SelectionEnd)
                {
                    dirty = true;
                }
            }

            if (dirty)
            {
                this.Refresh();
            }

            // The IME becomes active for this editor; OnLostFocus deactivates it.
            _imeAssistant.Activate();

            base.OnGotFocus(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            this.CancelOverflowTip();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            // Losing mouse capture ends a drag, so later moves no longer change the selection.
            if (this.MouseMoveProcessor != null)
            {
                this.MouseMoveProcessor = null;
            }
            base.OnMouseCaptureChanged(e);
        }

        //============================UNDO==============================
        public virtual bool CanUndo
        {
            get
            {
                // Read-only editors report no undo, so Ctrl+Z and Undo do nothing.
                return !this.ReadOnly && _undoInfo.CanUndo;
            }
        }

        public virtual void ClearUndo()
        {
            _undoInfo.ClearUndoInfo();
        }

        public void Undo()
        {
            this.ProcessUndo();
        }

        protected virtual void ProcessUndo()
        {
            if (this.CanUndo)
            {
                UndoAction action = _undoInfo.Pop();
                // The stored range is clamped to the current text. For example, an action at 8
                // with length 5 on 10 chars becomes 8 with length 2.
                int index = action.Start;
                int length = action.Length;
                int totalLength = this.Text.Length;

                if (index > totalLength)
                {
                    index = totalLength;
                }

                if (index + length > totalLength)
                {
                    length = totalLength - index;
                }
                TextChanging textChanging = new TextChanging();

                // Builds the reverse change: deleted text is put back at its index, an inserted
                // range is removed, and a replaced or overwritten range gets its old text back.
                switch (action.Action)
                {
                    // input the text when action is delete, and input string.empty when action is insert
                    case UndoActionType.Delete:
                        textChanging = new TextChanging(index, 0, action.Text);
                        break;
                    case UndoActionType.Insert:
                        textChanging = new TextChanging(index, length, string.Empty);
                        break;
                    case UndoActionType.Replace:
                    case UndoActionType.Overrite:
                        textChanging = new TextChanging(index, length, action.Text);
                        break;
                }

                if (!textChanging.IsEmpty)
                {
                    // The target range is selected and replaced through Input, which records this
                    // reversal as a new undo entry; the restored text is then selected.
                    this.Select(textChanging.Start, textChanging.Start + textChanging.Length);
                    this.Input(textChanging.Text);
                    this.Select(textChanging.Start, textChanging.Start + textChanging.Text.Length);
                }
            }
        }

        private void BackupUndoInfo(TextChanging changing, string originalChangingString)
        {
            // Nothing is recorded for a null or empty change.
            if (object.Equals(changing, null) || changing.IsEmpty)
            {
                return;
            }
            //first get the Text that changed
            int delLen = originalChangingString.Length;
            int insertLen = changing.Text.Length;

            // Chooses the entry by what the edit removed and inserted. For example, "abc" to "aXc"
            // has start 1, inserted "X" and removed "b", so an overwrite entry at 1 of length 1
            // holding "b" is pushed.
            if (delLen > 0 && insertLen > 0)
            {
                _undoInfo.Push(UndoActionType.Overrite, changing.Start, insertLen, originalChangingString);
            }
            else if (delLen > 0)
            {
                _undoInfo.Push(UndoActionType.Delete, changing.Start, delLen, originalChangingString);
            }
            else if (insertLen > 0)
            {
                _undoInfo.Push(UndoActionType.Insert, changing.Start, insertLen, string.Empty);
            }
        }

        #region context menu
        /// <summary>
        /// Raises the PreviewContextMenuPopup event.
        /// </summary>
        protected override void OnPreviewContextMenuPopup(ContextMenuPopupEventArgs e, ElementMessageContext context)
        {
            // A right click on an enabled, unfocused editor with no ContextMenuStrip of its own
            // focuses it before the menu pops up.
            if (this.ContextMenuStrip == null && this.Enabled && !this.Focused && this.CanSelect)
            {
                this.Focus();
            }
            base.OnPreviewContextMenuPopup(e, context);
        }

        private void OnContextMenuUndo(object sender, EventArgs e)
        {
            this.Undo();
        }

        private void OnContextMenuCut(object sender, EventArgs e)
        {
            this.Cut();
        }

        private void OnContextMenuCopy(object sender, EventArgs e)
        {
            this.Copy();
        }

        private void OnContextMenuPaste(object sender, EventArgs e)
        {
            this.Paste();
        }

        private void OnContextMenuDelete(object sender, EventArgs e)
        {
            this.Delete();
        }

        private void OnContextMenuSelectAll(object sender, System.EventArgs e)
        {
            this.SelectAll();
        }

        private void OnContextMenuCloseIME(object sender, EventArgs e)
        {
            // Turns the IME status window off through the Windows IME device of the container; the
            // open handler below turns it on.
            if (this.Container != null && this.Container.Ime != null)
            {
                (this.Container.Ime as WindowsImeDevice).Ime.StatusWindow.Status = ImeStatus.Off;
            }
        }

        private void OnContextMenuOpenIME(object sender, EventArgs e)
        {
            if (this.Container != null && this.Container.Ime != null)
            {
                (this.Container.Ime as WindowsImeDevice).Ime.StatusWindow.Status = ImeStatus.On;
            }
        }

        private void OnContextMenuReconversion(object sender, EventArgs e)
        {
            if (this.Container != null && this.Container.Ime != null)
            {
                // Asks the container's IME device to reconvert the selected text.
                this.Container.Ime.ReConvert(this.SelectionText);
            }
        }
        #endregion
    }
}
