using TextPainter = global::GdiTextPainter;
using TextUtility = GrapeCity.Framework.Spread.InputMan.CellType.StringHelper;
using CharWidthUtility = GrapeCity.Framework.Spread.InputMan.CellType.CharHelper;
// The global EditMode is 088's (None/Insert/Overtype...); this editor's is 094 Views.Controls' (Insert/Overwrite...).
using ViewsEditMode = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.EditMode;
using ImeContainerAdapter = global::DefaultImeDevice;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.Framework;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Drawing.Gdi;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Input;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Controls.Documents;
using HorizontalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment;
using VerticalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment;
using ImeMode = System.Windows.Forms.ImeMode;
using ControlBase = GrapeCity.Framework.Views.Controls.ControlBase;

/// <summary>
/// Represents a single-line text editing control.
/// </summary>
internal class SingleLineEditor : ControlBase {

    private static readonly object textHorizontalAlignmentChangedEventKey = new object();
    private static readonly object textVerticalAlignmentChangedEventKey = new object();
    private static readonly object editModeChangedEventKey = new object();
    private static readonly object textChangingEventKey = new object();
    private static readonly object modifiedChangedEventKey = new object();
    private HorizontalAlignment textHorizontalAlignment;
    private VerticalAlignment textVerticalAlignment = VerticalAlignment.Middle;
    private TextEffect textEffect;

    private int selectionStart;
    private int selectionEnd;
    private Font cachedFont;
    private FontBuilder fontBuilder;
    private ViewsEditMode editMode;
    private char passwordChar;
    private CaretSynchronizer caret;
    private Rectangle textRectangle;
    private int maxLengthInChar;
    private int maxLengthInByte;
    private Undo undo = new Undo();
    private int[] textElementIndices;

    private FlagSet flags = new FlagSet(FlagSet.EditorFlag.InLayout | FlagSet.EditorFlag.HideSelection | FlagSet.EditorFlag.AllowTab);

    private OverflowTipPopup overflowTip;
    private ImeHandler imeHandler;
    private Action<MouseEventArgs> mouseMoveHandler;

    /// <summary>
    /// Initializes a new instance of the <see cref="SingleLineEditor"/> class.
    /// </summary>
    public SingleLineEditor() {
        this.imeHandler = new ImeHandler(this);
        this.BackColor = SystemColors.Window;
        this.ForeColor = SystemColors.WindowText;
        this.Caret.CartPosition = Point.Empty;
        this.Padding = new Padding(1);
        this.Cursor = Cursors.IBeam;
    }
    /// <summary>
    /// Releases the unmanaged resources used by the control and optionally releases the managed resources.
    /// </summary>
    protected override void Dispose(bool disposing) {
        // The IME is deactivated before disposal so it does not stay bound to this control.
        if (this.Container != null && this.Container.Ime != null) {
            this.imeHandler.Inactivate();
        }
        if (disposing) {
            if (this.caret != null) {
                this.caret.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Gets or sets the horizontal text alignment of the <see cref="SingleLineEditor"/> control.
    /// </summary>
    public HorizontalAlignment TextHorizontalAlignment {
        get {
            return this.textHorizontalAlignment;
        }
        set {
            if (this.textHorizontalAlignment == value) {
                return;
            }
            this.textHorizontalAlignment = value;
            OnTextHorizontalAlignmentChanged(EventArgs.Empty);
            this.PerformLayout();
            this.Refresh();
        }
    }
    /// <summary>
    /// Occurs when the value of the <see cref="TextHorizontalAlignment"/> property is changed.
    /// </summary>
    public event EventHandler TextHorizontalAlignmentChanged {
        add {
            this.Events.AddHandler(textHorizontalAlignmentChangedEventKey, value);
        }
        remove {
            this.Events.RemoveHandler(textHorizontalAlignmentChangedEventKey, value);
        }
    }
    /// <summary>
    /// Raises the <see cref="TextHorizontalAlignmentChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected virtual void OnTextHorizontalAlignmentChanged(EventArgs e) {
        EventHandler eh = this.Events[textHorizontalAlignmentChangedEventKey] as EventHandler;
        if (eh != null) {
            eh(this, e);
        }
    }
    /// <summary>
    /// Gets or sets the vertical text alignment of the <see cref="SingleLineEditor"/> control.
    /// </summary>
    public VerticalAlignment TextVerticalAlignment {
        get {
            return this.textVerticalAlignment;
        }
        set {
            if (this.textVerticalAlignment == value) {
                return;
            }
            this.textVerticalAlignment = value;
            OnTextVerticalAlignmentChanged(EventArgs.Empty);
            this.PerformLayout();
            this.Refresh();
        }
    }
    /// <summary>
    /// Occurs when the value of the <see cref="TextVerticalAlignment"/> property is changed.
    /// </summary>
    public event EventHandler TextVerticalAlignmentChanged {
        add {
            this.Events.AddHandler(textVerticalAlignmentChangedEventKey, value);
        }
        remove {
            this.Events.RemoveHandler(textVerticalAlignmentChangedEventKey, value);
        }
    }
    /// <summary>
    /// Raises the <see cref="TextVerticalAlignmentChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected virtual void OnTextVerticalAlignmentChanged(EventArgs e) {
        EventHandler eh = this.Events[textVerticalAlignmentChangedEventKey] as EventHandler;
        if (eh != null) {
            eh(this, e);
        }
    }
    /// <summary>
    /// Gets or sets the text effect of the control.
    /// </summary>
    public TextEffect TextEffect {
        get {
            return this.textEffect;
        }
        set {
            if (this.textEffect == value) {
                return;
            }
            this.textEffect = value;
            this.Refresh();
        }
    }

    /// <summary>
    /// Gets or sets the caret position of the control.
    /// </summary>
    public virtual int SelectionStart {
        get {
            return this.selectionStart;
        }
        set {
            this.Select(value, this.selectionEnd);
        }
    }
    /// <summary>
    /// Gets or sets the selection end pointer of the control.
    /// </summary>
    public virtual int SelectionEnd {
        get {
            return this.selectionEnd;
        }
        set {
            this.Select(this.selectionStart, value);
        }
    }
    /// <summary>
    /// Gets or sets a string indicating the current selection.
    /// </summary>
    public virtual string SelectionText {
        get {
            if (this.SelectionStart == this.SelectionEnd) {
                return "";
            }
            string text = this.Text;
            int begin = this.SelectionStart;
            int end = this.SelectionEnd;
            if (begin > end) {
                int t = begin;
                begin = end;
                end = t;
            }
            return text.Substring(begin, end - begin);
        }
        set {
            this.ResetUndo = true;
            this.UpdateText(value);
            this.ResetUndo = false;
        }
    }
    /// <summary>
    /// Gets or sets the font of the text displayed by the control.
    /// </summary>
    public override Font Font {
        get {
            return base.Font;
        }
        set {
            base.Font = value;
            this.PerformLayout();
            this.Refresh();
        }
    }
    /// <summary>
    /// Gets or sets whether the text in the edit control can be changed or not.
    /// </summary>
    public bool ReadOnly {
        get {
            return this.flags[FlagSet.EditorFlag.ReadOnly];
        }
        set {
            this.flags[FlagSet.EditorFlag.ReadOnly] = value;
        }
    }
    /// <summary>
    /// Gets or sets whether a control's contents has been modified or not.
    /// </summary>
    public bool Modified {
        get {
            return this.flags[FlagSet.EditorFlag.Modified];
        }
        set {
            if (value != this.Modified) {
                this.flags[FlagSet.EditorFlag.Modified] = value;
                this.OnModifiedChanged(EventArgs.Empty);
            }
        }
    }
    /// <summary>
    /// Occurs when the value of the <see cref="Modified"/> property is changed.
    /// </summary>
    public event EventHandler ModifiedChanged {
        add {
            this.Events.AddHandler(modifiedChangedEventKey, value);
        }
        remove {
            this.Events.RemoveHandler(modifiedChangedEventKey, value);
        }
    }
    /// <summary>
    /// Raises the <see cref="ModifiedChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected virtual void OnModifiedChanged(EventArgs e) {
        EventHandler eh = this.Events[modifiedChangedEventKey] as EventHandler;
        if (eh != null) {
            eh(this, e);
        }
    }

    /// <summary>
    /// Gets an instance of the <see cref="FontBuilder"/> class that represents the font of the text displayed by the control.
    /// </summary>
    protected FontBuilder FontBuilder {
        get {
            // The builder is rebuilt only when a different Font instance is assigned; the
            // reference compare keeps each paint from creating a new one.
            if (!object.ReferenceEquals(this.cachedFont, this.Font)) {
                this.cachedFont = this.Font;
                this.fontBuilder = new FontBuilder(this.Font);
            }
            return this.fontBuilder;
        }
    }
    /// <summary>
    /// Gets the <see cref="CaretSynchronizer"/> object.
    /// </summary>
    protected CaretSynchronizer Caret {
        get {
            if (this.caret == null) {
                this.caret = new CaretSynchronizer(this, Point.Empty, new CaretShape(1, this.Font.Height));
            }
            return this.caret;
        }
    }
    /// <summary>
    /// Gets a <see cref="Rectangle"/> object that represents the rectangle for the text area.
    /// </summary>
    protected Rectangle TextRectangle {
        get {
            return this.textRectangle;
        }
    }

    /// <summary>
    /// Gets or sets the text fo the control.
    /// </summary>
    public override string Text {
        get {
            return base.Text;
        }
        set {
            if (value == null) {
                value = "";
            }
            if (base.Text == value) {
                return;
            }
            this.ResetUndo = true;
            if (this.SetText(value, 0, 0)) {
                this.CancelOverflowTip();
                this.mouseMoveHandler = null;
            } else {
                this.ResetUndo = false;
            }
        }
    }
    /// <summary>
    /// Gets the text that is displayed by the control.
    /// </summary>
    protected virtual string DisplayText {
        get {
            if (this.HasPasswordChar) {
                // The mask has one character per UTF-16 unit, so a surrogate pair shows as two
                // mask characters.
                return new string(this.PasswordChar, this.Text.Length);
            }
            return this.Text;
        }
    }

    /// <summary>
    /// Gets or sets whether to show an overflow tip or not when mouse hovering if part of the text is hidden.
    /// </summary>
    public bool ShowOverflowTip {
        get {
            return this.flags[FlagSet.EditorFlag.Visible2];
        }
        set {
            this.flags[FlagSet.EditorFlag.Visible2] = value;
        }
    }

    /// <summary>
    /// Gets or sets the edit mode.
    /// </summary>
    public ViewsEditMode EditMode {
        get {
            return this.editMode;
        }
        set {
            if (this.editMode == value) {
                return;
            }
            this.editMode = value;
            this.OnEditModeChanged(EventArgs.Empty);
        }
    }
    /// <summary>
    /// Occurs when the value of the <see cref="EditMode"/> property is changed.
    /// </summary>
    public event EventHandler EditModeChanged {
        add {
            this.Events.AddHandler(editModeChangedEventKey, value);
        }
        remove {
            this.Events.RemoveHandler(editModeChangedEventKey, value);
        }
    }
    /// <summary>
    /// Raises the <see cref="EditModeChanged"/> event after updating the caret.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected virtual void OnEditModeChanged(EventArgs e) {
        this.LayoutCaret();
        EventHandler eh = this.Events[editModeChangedEventKey] as EventHandler;
        if (eh != null) {
            eh(this, e);
        }
    }
    /// <summary>
    /// Gets or sets whether you can switch the edit mode using the INSERT key or not.
    /// </summary>
    public bool AllowSwitchEditMode {
        get {
            return this.flags[FlagSet.EditorFlag.InLayout];
        }
        set {
            this.flags[FlagSet.EditorFlag.InLayout] = value;
        }
    }
    /// <summary>
    /// Gets or sets whether highlights the selection in the editing control when it is not focused.
    /// </summary>
    public bool HideSelection {
        get {
            return this.flags[FlagSet.EditorFlag.HideSelection];
        }
        set {
            if (this.flags[FlagSet.EditorFlag.HideSelection] == value) {
                return;
            }
            this.flags[FlagSet.EditorFlag.HideSelection] = value;
            if (!this.Focused) {
                this.Refresh();
            }
        }
    }
    /// <summary>
    /// Gets or sets whether you can input the TAB into the text box as a input or not.
    /// </summary>
    public bool AllowTab {
        get {
            return this.flags[FlagSet.EditorFlag.AllowTab];
        }
        set {
            this.flags[FlagSet.EditorFlag.AllowTab] = value;
        }
    }
    /// <summary>
    /// Gets or sets the password mask character.
    /// </summary>
    public char PasswordChar {
        get {
            if (this.UseSystemPasswordChar) {
                return AppFonts.SystemPasswordChar;
            }
            return this.passwordChar;
        }
        set {
            if (this.passwordChar != value) {
                this.passwordChar = value;
                if (!this.UseSystemPasswordChar) {
                    this.PerformLayout();
                    this.Refresh();
                }
            }
        }
    }
    /// <summary>
    /// Gets or sets whether to use the system password character or not.
    /// </summary>
    public bool UseSystemPasswordChar {
        get {
            return this.flags[FlagSet.EditorFlag.UseSystemPasswordChar];
        }
        set {
            if (value != this.flags[FlagSet.EditorFlag.UseSystemPasswordChar]) {
                this.flags[FlagSet.EditorFlag.UseSystemPasswordChar] = value;
                this.PerformLayout();
                this.Refresh();
            }
        }
    }
    /// <summary>
    /// Gets whether the text box has the password mask character or not.
    /// </summary>
    public bool HasPasswordChar {
        get {
            return this.PasswordChar != '\0';
        }
    }

    /// <summary>
    /// Gets or sets how this control assigns the <see cref="System.Windows.Forms.ImeMode"/> enumeration property to the input.
    /// </summary>
    public ImeMode ImeMode {
        get {
            return this.imeHandler.ImeMode;
        }
        set {
            this.imeHandler.ImeMode = value;
        }
    }
    /// <summary>
    /// Gets or sets how this control assigns the <see cref="GrapeCity.Framework.Input.ImeSentenceMode"/> enumeration property to the input.
    /// </summary>
    public ImeSentenceMode ImeSentenceMode {
        get {
            return this.imeHandler.ImeSentenceMode;
        }
        set {
            this.imeHandler.ImeSentenceMode = value;
        }
    }

    /// <summary>
    /// Gets or sets the maximum number of characters as entered into the text box.
    /// <para/>
    /// Note that it is possible to enter an unlimited amount of text if this property is set to zero.
    /// </summary>
    public int MaxLength {
        get {
            if (!this.LengthAsByte) {
                return this.maxLengthInChar;
            }
            return this.maxLengthInByte;
        }
        set {
            if (this.LengthAsByte) {
                this.MaxLengthInByte = value;
            } else {
                this.MaxLengthInChar = value;
            }
        }
    }
    /// <summary>
    /// Gets or sets whether the text box uses the max length as character or byte.
    /// </summary>
    public bool LengthAsByte {
        get {
            return this.flags[FlagSet.EditorFlag.LengthAsByte];
        }
        set {
            if (this.LengthAsByte != value) {
                this.flags[FlagSet.EditorFlag.LengthAsByte] = value;
                // Switching units moves the current limit number across unchanged, so 10
                // characters becomes 10 bytes, which can cut the text in the other unit's setter.
                if (value) {
                    this.MaxLengthInByte = this.MaxLengthInChar;
                    this.MaxLengthInChar = 0;
                } else {
                    this.MaxLengthInChar = this.MaxLengthInByte;
                    this.MaxLengthInByte = 0;
                }
                this.Refresh();
            }
        }
    }
    /// <summary>
    /// Gets the byte count of the text.
    /// </summary>
    private int ByteLength {
        get {
            return TextUtility.GetByteLength(this.Text);
        }
    }
    /// <summary>
    /// Gets or sets the max length in character.
    /// </summary>
    private int MaxLengthInChar {
        get {
            return this.maxLengthInChar;
        }
        set {
            if (this.maxLengthInChar != value) {
                string text = this.Text;
                // Shrinking the limit below the current length cuts the text at once, without an
                // undo entry and without changing the Modified state.
                if ((value != 0) && value < text.Length) {
                    TextChanging changing = new TextChanging(value, text.Length - value, "");
                    string newText = "";
                    // When no TextChanging listener exists, or one is already running, the text is
                    // simply truncated; otherwise the handler decides the result.
                    if (!this.InTextChangingEvent && this.IsTextChangingActived) {
                        TextChangingEventArgs e = new TextChangingEventArgs(this.GetChangingResult(ref changing), false);
                        this.OnTextChanging(e);
                        newText = e.Result;
                    } else {
                        newText = text.Substring(0, value);
                    }
                    this.SetPureText(newText);
                    this.Select(this.SelectionStart, this.SelectionEnd);
                    this.OnTextChanged(EventArgs.Empty);
                }
                this.maxLengthInChar = value;
                this.Refresh();
            }
        }
    }
    /// <summary>
    /// Gets or sets the max length in byte.
    /// </summary>
    private int MaxLengthInByte {
        get {
            return this.maxLengthInByte;
        }
        set {
            if (this.maxLengthInByte != value) {
                if ((value != 0) && value < this.ByteLength) {
                    string text = this.Text;
                    bool isCharacter;
                    // A byte limit may end in the middle of a full-width character; that character
                    // is then dropped as well.
                    int len = TextUtility.IndexByteToChar(text, value, out isCharacter);
                    if (!isCharacter) {
                        len--;
                    }
                    TextChanging changing = new TextChanging(len, text.Length - len, "");
                    string newText = "";
                    if (!this.InTextChangingEvent && this.IsTextChangingActived) {
                        TextChangingEventArgs e = new TextChangingEventArgs(this.GetChangingResult(ref changing), false);
                        this.OnTextChanging(e);
                        newText = e.Result;
                    } else {
                        newText = this.Text.Substring(0, len);
                    }
                    this.SetPureText(newText);
                    this.Select(this.SelectionStart, this.SelectionEnd);
                    this.OnTextChanged(EventArgs.Empty);
                }
                this.maxLengthInByte = value;
                this.Refresh();
            }
        }
    }

    /// <summary>
    /// Gets or sets whether all text in the text box is selected when entering the text box or not.
    /// </summary>
    public bool HighlightText {
        get {
            return this.flags[FlagSet.EditorFlag.HighlightText];
        }
        set {
            this.flags[FlagSet.EditorFlag.HighlightText] = value;
        }
    }

    /// <summary>
    /// Occurs when the text in the control changing.
    /// </summary>
    public event TextChangingEventHandler TextChanging {
        add {
            this.Events.AddHandler(textChangingEventKey, value);
        }
        remove {
            this.Events.RemoveHandler(textChangingEventKey, value);
        }
    }
    /// <summary>
    /// Raises the TextChanging event.
    /// </summary>
    /// <param name="e">An <see cref="TextChangingEventArgs"/> that contains the event data.</param>
    protected virtual void OnTextChanging(TextChangingEventArgs e) {
        this.flags[FlagSet.EditorFlag.InTextChanging] = true;
        try {
            TextChangingEventHandler eh = this.Events[textChangingEventKey] as TextChangingEventHandler;
            if (eh != null) {
                eh(this, e);
            }
        } finally {
            this.flags[FlagSet.EditorFlag.InTextChanging] = false;
        }
    }
    /// <summary>
    /// Gets whether the <see cref="TextChanging"/> event is being progressed or not.
    /// </summary>
    protected bool InTextChangingEvent {
        get {
            return this.flags[FlagSet.EditorFlag.InTextChanging];
        }
    }
    /// <summary>
    /// Gets whether the <see cref="TextChanging"/> event has any listener.
    /// </summary>
    protected bool IsTextChangingActived {
        get {
            return this.Events[textChangingEventKey] != null;
        }
    }
    /// <summary>
    /// Gets or sets whether the undo information is cleared and the modified state is reset on the next text change.
    /// </summary>
    private bool ResetUndo {
        get {
            return this.flags[FlagSet.EditorFlag.ResetUndo];
        }
        set {
            this.flags[FlagSet.EditorFlag.ResetUndo] = value;
        }
    }
    /// <summary>
    /// Gets or sets whether the next mouse down is skipped because all text is selected on entering.
    /// </summary>
    private bool SkipNextMouseDown {
        get {
            return this.flags[FlagSet.EditorFlag.SkipMouseDown];
        }
        set {
            this.flags[FlagSet.EditorFlag.SkipMouseDown] = value;
        }
    }
    /// <summary>
    /// Gets whether the text contains surrogates or combining characters or not.
    /// </summary>
    private bool HasCombiningCharacters {
        get {
            // Fewer text elements than characters means at least one element spans several code
            // units, such as a surrogate pair or a base character with combining marks.
            return this.textElementIndices != null && this.textElementIndices.Length < this.Text.Length;
        }
    }

    /// <summary>
    /// Raises the <see cref="OnLayout"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnLayout(EventArgs e) {
        // Layout measures the display text, so password masking, font and alignment changes all go
        // through here.
        this.CancelOverflowTip();
        Rectangle clientRect = ClientRectangle;
        clientRect = AlignmentHelper.DeflateRectangle(clientRect, this.Padding);
        Rectangle textRect = Rectangle.Empty;
        string displayText = this.DisplayText;
        using (GdiFont font = this.FontBuilder.Create()) {
            int tabSize = TextPainter.GetDefaultTabSizeInPixel(font);
            textRect.Size = (displayText == "") ? new Size(0, font.Metric.Height) : TextPainter.Measure(displayText, font, tabSize, 0);
            switch (this.TextVerticalAlignment) {
            case VerticalAlignment.Top:
                textRect.Y = clientRect.Y;
                break;
            case VerticalAlignment.Middle:
                textRect.Y = clientRect.Y + (clientRect.Height - textRect.Height) / 2;
                break;
            case VerticalAlignment.Bottom:
                textRect.Y = clientRect.Y + (clientRect.Height - textRect.Height);
                break;
            }
            // Alignment applies only when the text fits. Longer text keeps its scroll offset,
            // clamped so no gap is left on either side.
            if (clientRect.Width > textRect.Width) {
                switch (this.TextHorizontalAlignment) {
                case HorizontalAlignment.Left:
                    textRect.X = clientRect.X;
                    break;
                case HorizontalAlignment.Center:
                    textRect.X = clientRect.X + (clientRect.Width - textRect.Width) / 2;
                    break;
                case HorizontalAlignment.Right:
                    textRect.X = clientRect.X + (clientRect.Width - textRect.Width);
                    break;
                }
            } else {
                // Keeping the previous X preserves the scroll position that AutoScroll set.
                textRect.X = this.textRectangle.X;
                if (textRect.X > clientRect.X) {
                    textRect.X = clientRect.X;
                }
                if (textRect.Right < clientRect.Right) {
                    textRect.X = clientRect.Right - textRect.Width;
                }
            }
        }
        this.textRectangle = textRect;
        this.LayoutCaret();
        base.OnLayout(e);
    }
    /// <summary>
    /// Gets the caret bounds for the specified <see cref="SelectionEnd"/> value.
    /// </summary>
    /// <returns></returns>
    protected virtual Rectangle GetCaretRectangle() {
        string text = this.DisplayText;
        int position = this.selectionEnd;
        if (this.HasCombiningCharacters) {
            // A caret inside a text element is moved forward one unit so it is not drawn between
            // the halves of that element.
            if (Array.LastIndexOf<int>(this.textElementIndices, position) == -1) {
                position++;
                if (position > text.Length) {
                    position = text.Length;
                }
            }
        }
        int offsetX = 0;
        int charWidth = 1;
        int height = this.TextRectangle.Height;
        using (GdiFont font = this.FontBuilder.Create()) {
            offsetX = TextPainter.Measure(text.Substring(0, position), font, TextPainter.GetDefaultTabSizeInPixel(font), 0).Width;
            if (this.EditMode == ViewsEditMode.Overwrite) {
                if (this.SelectionStart == this.SelectionEnd) {
                    if (this.SelectionEnd < text.Length) {
                        charWidth = TextPainter.Measure(text.Substring(position, 1), font, TextPainter.GetDefaultTabSizeInPixel(font), offsetX).Width;
                    }
                }
            }
        }
        Rectangle client = AlignmentHelper.DeflateRectangle(this.ClientRectangle, this.Padding);
        // The caret height is capped to the padded client height, and to zero when that height is
        // not positive.
        if (client.Height < height) {
            if (client.Height > 0) {
                height = client.Height;
            } else {
                height = 0;
            }
        }
        Rectangle caret = new Rectangle(this.TextRectangle.X + offsetX, (client.Y > this.TextRectangle.Y) ? client.Y : this.TextRectangle.Y, charWidth, height);
        // Moved one pixel left with right alignment so a caret at the end of the text stays inside
        // the client area.
        if (this.TextHorizontalAlignment == HorizontalAlignment.Right) {
            caret.Offset(-1, 0);
        }
        return caret;
    }
    /// <summary>
    /// Layouts the caret object.
    /// </summary>
    protected void LayoutCaret() {
        Rectangle bounds = this.GetCaretRectangle();
        // The caret is hidden when it has no height or its left edge falls outside the padded
        // width, such as when it is scrolled out of view.
        if ((bounds.Height == 0) || bounds.Left < this.Padding.Left || bounds.Left > this.Width - this.Padding.Right) {
            this.Caret.CaretFace = null;
            this.Caret.CartPosition = Point.Empty;
            return;
        }
        // A new caret shape is built only when the size changes; overwrite mode widens it to the
        // width of the next character.
        if ((this.Caret.CaretFace == null) || (this.Caret.CaretFace.Height != bounds.Height) || (this.Caret.CaretFace.Width != bounds.Width)) {
            this.Caret.CaretFace = new CaretShape(bounds.Width, bounds.Height);
        }
        this.Caret.CartPosition = bounds.Location;
        this.imeHandler.WorkArea = this.ClientRectangle;
        this.imeHandler.Position = bounds.Location;
    }
    /// <summary>
    /// Scrolls the content of the text box to display the text in the current selection.
    /// </summary>
    public void ScrollToCaret() {
        this.AutoScroll();
        this.Refresh();
    }
    /// <summary>
    /// Automatically scrolls the controls to the caret position.
    /// </summary>
    protected void AutoScroll() {
        Rectangle clientRect = this.ClientRectangle;
        clientRect = AlignmentHelper.DeflateRectangle(clientRect, this.Padding);
        Rectangle textRect = this.textRectangle;
        if (clientRect.Width > textRect.Width) {
            return;
        }
        Rectangle caretRect = this.GetCaretRectangle();
        if ((caretRect.Left >= clientRect.Left) && (caretRect.Right <= clientRect.Right)) {
            return;
        }
        // Scrolls by a third of the visible width past the caret, so typing does not scroll again
        // on every character.
        int offsetX = clientRect.Width / 3;
        if (caretRect.Right > clientRect.Right) {
            offsetX = -offsetX - (caretRect.Right - clientRect.Right);
        } else {
            offsetX = offsetX + clientRect.Left - caretRect.Left;
        }
        textRect.X += offsetX;
        if (textRect.X > clientRect.X) {
            textRect.X = clientRect.X;
        }
        if (textRect.Right < clientRect.Right) {
            textRect.X = clientRect.Right - textRect.Width;
        }
        this.textRectangle = textRect;
        this.LayoutCaret();
    }
    /// <summary>
    ///   Calculates and returns the size of this control.
    /// </summary>
    /// <param name="constrainingSize">
    ///   The size to constrain the calculations to.
    /// </param>
    /// <returns>
    ///   A <see cref="Size"/> representing the calculated size of the control.
    /// </returns>
    protected override Size GetPreferredSize(Size constrainingSize) {
        return AlignmentHelper.InflateRectangle(this.TextRectangle, this.Padding).Size;
    }
    /// <summary>
    /// Converts the specified coordinate to a character position.
    /// </summary>
    protected int PointToCharPosition(Point location) {
        int position;
        string text = this.DisplayText;
        if (location.X <= this.TextRectangle.X) {
            position = 0;
        } else if (location.X >= this.TextRectangle.Right) {
            position = text.Length;
        } else {
            using (GdiFont font = this.FontBuilder.Create()) {
                position = TextPainter.XToCharPosition(text, font, location.X - this.TextRectangle.X, TextPainter.GetDefaultTabSizeInPixel(font));
            }
        }
        return position;
    }
    // painting

    /// <summary>
    /// Paints the text and the selection of the control.
    /// </summary>
    /// <param name="e">An <see cref="ClipPaintEventArgs"/> that contains the event data.</param>
    protected override void OnPaintControl(ClipPaintEventArgs e) {
        base.OnPaintControl(e);
        Rectangle clientRect = this.ClientRectangle;
        clientRect = AlignmentHelper.DeflateRectangle(clientRect, this.Padding);
        if (clientRect.Width <= 0 || clientRect.Height <= 0) {
            return;
        }
        string displayText = this.DisplayText;
        FontBuilder fontBuilder = this.FontBuilder.Clone();
        // Any opacity other than one switches the font to non-antialiased, because antialiased GDI
        // text does not blend well with transparency.
        if (Math.Abs(this.Opacity - 1.0) > double.Epsilon) {
            fontBuilder.Quality = FontQuality.Nonantialiased;
        }
        using (GdiFont font = fontBuilder.Create()) {
            int tabSize = TextPainter.GetDefaultTabSizeInPixel(font);
            Point location = this.TextRectangle.Location;
            // The original clipping region is saved here, restored after painting, and then
            // deleted.
            IntPtr clipping = e.Context.GdiGraphics.DeviceContext.ClippingRegion;
            e.Context.GdiGraphics.DeviceContext.Clip(clientRect, CombineMode.Intersect);
            e.Context.GdiGraphics.DeviceContext.SetBackgroundMode(TextBackgroundMode.Transparent);
            TextPainter.Draw(e.Context.GdiGraphics, displayText, font, location, this.TextEffect, tabSize, 0, this.GetRenderedForeColor());
            if (this.SelectionStart != this.SelectionEnd) {
                if (!this.HideSelection || this.Focused) {
                    int begin = this.SelectionStart;
                    int end = this.SelectionEnd;
                    if (begin > end) {
                        int t = begin;
                        begin = end;
                        end = t;
                    }
                    // The selection is widened to whole text elements before it is measured, then
                    // clamped to the text bounds.
                    if (this.HasCombiningCharacters) {
                        if (Array.LastIndexOf<int>(this.textElementIndices, begin) == -1) {
                            begin--;
                        }
                        if (Array.LastIndexOf<int>(this.textElementIndices, end) == -1) {
                            end++;
                        }
                        if (begin < 0) {
                            begin = 0;
                        }
                        if (end > displayText.Length) {
                            end = displayText.Length;
                        }
                    }
                    Size head = (begin == 0) ? Size.Empty : TextPainter.Measure(displayText.Substring(0, begin), font, tabSize, 0);
                    Size body = TextPainter.Measure(displayText.Substring(begin, end - begin), font, tabSize, head.Width);
                    Rectangle selectionRect = new Rectangle(new Point(location.X + head.Width, location.Y), body);
                    using (BrushBase brush = new FrameBrush(SystemColors.Highlight)) {
                        e.Context.GdiGraphics.FillRectangle(brush, selectionRect);
                    }
                    // The text is drawn again clipped to the selection rectangle in the highlight
                    // text color, so only the selected glyphs change color.
                    e.Context.GdiGraphics.SetClip(selectionRect, CombineMode.Intersect);
                    TextPainter.Draw(e.Context.GdiGraphics, displayText, font, location, this.TextEffect, tabSize, 0, SystemColors.HighlightText);
                }
            }
            e.Context.GdiGraphics.DeviceContext.ClippingRegion = clipping;
            DrawTarget.DeleteObject(clipping);
        }
    }
    // selection
    /// <summary>
    /// Selects a range of text in the control.
    /// </summary>
    public void Select(int start, int end) {
        // The bounds are clamped to the text length but the order is kept; start may be greater
        // than end, which marks a backward selection.
        string text = this.Text;
        if (start < 0) {
            start = 0;
        }
        if (start > text.Length) {
            start = text.Length;
        }
        if (end < 0) {
            end = 0;
        }
        if (end > text.Length) {
            end = text.Length;
        }
        this.selectionStart = start;
        this.selectionEnd = end;
        this.PerformLayout();
        this.AutoScroll();
        this.Refresh();
    }

    /// <summary>
    /// Sets the text of the control.
    /// </summary>
    /// <returns>True if the text is successfully set; false if is something is wrong.</returns>
    protected virtual bool SetText(string newText, int caretStart, int caretEnd) {
        string oldText = this.Text;
        // Differ reduces the edit to one contiguous range, and that range is what the limit, the
        // TextChanging event and undo all act on.
        TextChanging changing = GrapeCity.Framework.Views.Controls.Documents.TextChanging.Differ(oldText, newText);
        if (changing.IsEmpty) {
            if ((this.SelectionStart != caretStart) || (this.SelectionEnd != caretEnd)) {
                this.Select(caretStart, caretEnd);
            }
            return true;
        } else {
            // The TextChanging event is raised only outside a running TextChanging handler and
            // only when it has listeners; otherwise the length limit is applied directly.
            if (!this.InTextChangingEvent && this.IsTextChangingActived) {
                TextChangingEventArgs e = new TextChangingEventArgs(this.GetChangingResult(ref changing), true);
                this.OnTextChanging(e);
                if (e.Cancel) {
                    return false;
                }
                // The limits may trim the change to nothing, and then the edit is rejected even if
                // the handler did not cancel it.
                if (changing.IsEmpty) {
                    return false;
                }
                newText = e.Result;
            } else {
                newText = this.GetChangingResult(ref changing);
                if (changing.IsEmpty) {
                    return false;
                }
            }
            // Combining indices are cleared before the new text is stored because OnTextChanged
            // sets them only when the new text has combining characters.
            this.textElementIndices = null;
            this.SetPureText(newText);
            // A programmatic set through Text or SelectionText drops undo history and clears
            // Modified instead of recording an undo step.
            if (this.ResetUndo) {
                this.ClearUndo();
                this.Modified = false;
                this.ResetUndo = false;
            } else {
                // The reverse diff gives the text that was removed, so undo can put it back.
                this.PushUndoInfo(changing, GrapeCity.Framework.Views.Controls.Documents.TextChanging.Differ(newText, oldText).Text);
            }
            // Select clamps the caret to the new length, lays out and scrolls, and this must
            // happen before TextChanged so handlers see a valid selection.
            this.Select(caretStart, caretEnd);
            this.OnTextChanged(EventArgs.Empty);
        }
        return true;
    }
    /// <summary>
    /// Raises the <see cref="OnTextChanged"/> event.
    /// <para/>
    /// Update the <see cref="HasCombiningCharacters"/> property.
    /// </summary>
    protected override void OnTextChanged(EventArgs e) {
        // ParseCombiningCharacters gives the start index of each text element; the array is kept
        // only when there are fewer elements than UTF-16 units, which is what
        // HasCombiningCharacters tests.
        string text = this.Text;
        int[] indices = StringInfo.ParseCombiningCharacters(text);
        if (indices.Length < text.Length) {
            this.textElementIndices = indices;
        }
        base.OnTextChanged(e);
    }

    // keydown
    /// <summary>
    /// Raises the <see cref="OnKeyDown"/> event.
    /// </summary>
    /// <param name="e">An <see cref="KeyEventArgs"/> that contains the event data.</param>
    protected override void OnKeyDown(KeyEventArgs e) {
        this.ProcessKeyDown(e);
        base.OnKeyDown(e);
    }
    /// <summary>
    /// Processes the pressed key for overriding.
    /// </summary>
    protected virtual void ProcessKeyDown(KeyEventArgs e) {
        switch (e.KeyCode) {
        case Keys.Left:
        case Keys.Up:
            if (e.Shift) {
                this.SelectToPrevious();
            } else if (e.Control) {
                this.MoveToFirst();
            } else {
                if (this.SelectionStart != this.SelectionEnd) {
                    int begin = Math.Min(this.SelectionStart, this.SelectionEnd);
                    // Collapsing a selection to its left edge steps back one unit if that edge
                    // lies inside a text element.
                    if (this.HasCombiningCharacters) {
                        if (Array.LastIndexOf<int>(this.textElementIndices, begin) == -1) {
                            begin--;
                        }
                    }
                    this.Select(begin, begin);
                } else {
                    this.MoveToPrevious();
                }
            }
            break;
        case Keys.Right:
        case Keys.Down:
            if (e.Shift) {
                this.SelectToNext();
            } else if (e.Control) {
                this.MoveToLast();
            } else {
                if (this.SelectionStart != this.SelectionEnd) {
                    int end = Math.Max(this.SelectionStart, this.SelectionEnd);
                    if (this.HasCombiningCharacters) {
                        if (Array.LastIndexOf<int>(this.textElementIndices, end) == -1) {
                            end++;
                        }
                    }
                    this.Select(end, end);
                } else {
                    this.MoveToNext();
                }
            }
            break;
        case Keys.Delete:
            if (!this.ReadOnly) {
                if (this.SelectionStart == this.SelectionEnd) {
                    if (e.Shift) {
                        this.DeletePrevious();
                    } else if (e.Control) {
                        this.DeleteToLast();
                    } else {
                        this.DeleteNext();
                    }
                } else {
                    this.Delete();
                }
            }
            break;
        case Keys.Back:
            if (!this.ReadOnly) {
                if (this.SelectionStart == this.SelectionEnd) {
                    if (e.Control) {
                        this.DeleteToFirst();
                    } else {
                        this.DeletePrevious();
                    }
                } else {
                    this.Delete();
                }
            }
            break;
        case Keys.Home:
            if (e.Shift) {
                this.SelectToFirst();
            } else {
                this.MoveToFirst();
            }
            break;
        case Keys.End:
            if (e.Shift) {
                this.SelectToLast();
            } else {
                this.MoveToLast();
            }
            break;
        case Keys.Insert:
            if (this.AllowSwitchEditMode) {
                if (this.EditMode == ViewsEditMode.Insert) {
                    this.EditMode = ViewsEditMode.Overwrite;
                } else {
                    this.EditMode = ViewsEditMode.Insert;
                }
            }
            break;
        }
    }
    /// <summary>
    /// Raises the KeyPress event.
    /// </summary>
    /// <param name="e">An <see cref="KeyPressEventArgs"/> that contains the event data.</param>
    protected override void OnKeyPress(KeyPressEventArgs e) {
        base.OnKeyPress(e);
        if (!e.Handled) {
            if (char.IsControl(e.KeyChar)) {
                switch (e.KeyChar) {
                // Control characters arrive as Ctrl+letter codes, found by subtracting 'A' and
                // adding 1.
                case (char)('C' - 'A' + 1)://copy key
                    this.Copy();
                    break;
                case (char)('X' - 'A' + 1)://cut key
                    if (!this.ReadOnly) {
                        this.Cut();
                    }
                    break;
                case (char)('V' - 'A' + 1)://paste key
                    if (!this.ReadOnly) {
                        this.Paste();
                    }
                    break;
                case (char)('Z' - 'A' + 1)://undo key
                    if (!this.ReadOnly) {
                        this.ProcessUndo();
                    }
                    break;
                case (char)('A' - 'A' + 1)://select all key
                    if (this.SelectionText.Length != this.Text.Length) {
                        this.SelectAll();
                    }
                    break;
                case (char)('I' - 'A' + 1)://tab key
                    if (!this.ReadOnly && this.AllowTab) {
                        this.Input(e.KeyChar.ToString());
                    }
                    break;
                }
            } else {
                if (!this.ReadOnly) {
                    this.Input(e.KeyChar.ToString());
                }
            }
        }
    }

    // mousedown/move
    /// <inheritdoc/>
    protected override void OnPreviewMouseDown(MouseEventArgs e, RoutingContext preview) {
        // With HighlightText, the click that focuses the control is marked to be skipped so it
        // does not replace the select-all done on focus.
        if (ReferenceEquals(preview.Destination, this) && !preview.Handled && !this.Focused && !this.SkipNextMouseDown && this.HighlightText) {
            this.SkipNextMouseDown = true;
        }
        base.OnPreviewMouseDown(e, preview);
    }
    /// <inheritdoc/>
    protected override void OnMouseDown(MouseEventArgs e) {
        // The skipped click returns before base handling and sets no drag handler.
        if (this.SkipNextMouseDown) {
            this.SkipNextMouseDown = false;
            return;
        } else if (e.Button == MouseButtons.Left) {
            int position = this.PointToCharPosition(e.Location);
            // A double click selects a word, and dragging afterwards extends the selection a word
            // at a time.
            if (e.Clicks != 2) {
                if (this.HasCombiningCharacters) {
                    if (Array.LastIndexOf<int>(this.textElementIndices, position) == -1) {
                        position++;
                    }
                }
                if (this.Container.Keyboard.Modifiers == Keys.Shift) {
                    this.SelectionEnd = position;
                } else {
                    this.Select(position, position);
                }
                this.mouseMoveHandler = (MouseEventArgs args) => {
                    if (args.Button == MouseButtons.Left) {
                        int position1 = this.PointToCharPosition(args.Location);
                        if (this.HasCombiningCharacters) {
                            if (Array.LastIndexOf<int>(this.textElementIndices, position1) == -1) {
                                // While dragging, a position inside a text element is pushed away
                                // from the anchor so the whole element stays in or out of the
                                // selection.
                                if (position1 >= this.SelectionStart) {
                                    position1++;
                                } else {
                                    position1--;
                                }
                            }
                        }
                        this.SelectionEnd = position1;
                    }
                };
            } else {
                int wordStart;
                int wordLength;

                TextUtility.PickUpWord(this.Text, position, out wordStart, out wordLength);
                if (this.Container.Keyboard.Modifiers == Keys.Shift) {
                    if (position > this.SelectionStart) {
                        this.SelectionEnd = wordStart + wordLength;
                    } else {
                        this.SelectionEnd = wordStart;
                    }
                    TextUtility.PickUpWord(this.Text, this.SelectionStart, out wordStart, out wordLength);
                } else {
                    this.Select(wordStart, wordStart + wordLength);
                }
                this.mouseMoveHandler = (MouseEventArgs args) => {
                    if (args.Button == MouseButtons.Left) {
                        int position1 = this.PointToCharPosition(args.Location);
                        // Dragging back inside the original word keeps exactly that word selected;
                        // landing on its start reverses the direction.
                        if (position1 > wordStart && position1 < wordStart + wordLength) {
                            this.Select(wordStart, wordStart + wordLength);
                            return;
                        } else if (position1 == wordStart) {
                            this.Select(wordStart + wordLength, wordStart);
                            return;
                        }

                        int otherWordStart;
                        int otherWordLength;

                        TextUtility.PickUpWord(this.Text, position1, out otherWordStart, out otherWordLength);
                        if (position1 < wordStart) {
                            this.Select(wordStart + wordLength, otherWordStart);
                        } else {
                            this.Select(wordStart, otherWordStart + otherWordLength);
                        }
                    }
                };
            }
        }
        base.OnMouseDown(e);
    }
    /// <summary>
    /// Raises the MouseMove event.
    /// </summary>
    /// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data.</param>
    protected override void OnMouseMove(MouseEventArgs e) {
        if (this.mouseMoveHandler != null) {
            this.mouseMoveHandler(e);
        }
        base.OnMouseMove(e);
    }
    /// <summary>
    /// Raises the LostFocus event.
    /// <para/>
    /// Redraws the selection if it should be highlight when losing focus.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnLostFocus(EventArgs e) {
        if (this.HideSelection) {
            if (this.SelectionStart != this.SelectionEnd) {
                this.Refresh();
            }
        }
        this.imeHandler.Inactivate();
        if (this.mouseMoveHandler != null) {
            this.mouseMoveHandler = null;
        }
        base.OnLostFocus(e);
    }

    //override
    /// <summary>
    /// Raises the FontChanged event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnFontChanged(EventArgs e) {
        this.imeHandler.Font = this.Font;
        base.OnFontChanged(e);
    }

    /// <summary>
    /// Appends the string given to the end of the edit box
    /// </summary>
    public virtual void AppendText(string text) {
        this.MoveToLast();
        this.UpdateText(text);
    }
    /// <summary>
    /// Clear the text content of the edit control.
    /// </summary>
    public void Clear() {
        this.Text = "";
    }
    /// <summary>
    /// Move to the next character.
    /// </summary>
    protected void MoveToNext() {
        int position = (this.SelectionStart > this.SelectionEnd) ? this.SelectionStart : this.SelectionEnd;
        position++;
        if (this.HasCombiningCharacters) {
            // Steps once more when the new position falls inside a text element. This skips only
            // one extra unit, which is enough for a surrogate pair.
            if (Array.LastIndexOf<int>(this.textElementIndices, position) == -1) {
                position++;
            }
        }
        this.Select(position, position);
    }
    /// <summary>
    /// Move to the previous character.
    /// </summary>
    protected void MoveToPrevious() {
        int position = (this.SelectionStart < this.SelectionEnd) ? this.SelectionStart : this.SelectionEnd;
        position--;
        if (this.HasCombiningCharacters) {
            if (Array.LastIndexOf<int>(this.textElementIndices, position) == -1) {
                position--;
            }
        }
        this.Select(position, position);
    }
    /// <summary>
    /// Move to the first character.
    /// </summary>
    protected void MoveToFirst() {
        this.Select(0, 0);
    }
    /// <summary>
    /// Move to the last character.
    /// </summary>
    protected void MoveToLast() {
        this.Select(this.Text.Length, this.Text.Length);
    }
    /// <summary>
    /// Selects the next character.
    /// </summary>
    protected void SelectToNext() {
        int position = this.SelectionEnd;
        position++;
        if (this.HasCombiningCharacters) {
            if (Array.LastIndexOf<int>(this.textElementIndices, position) == -1) {
                position++;
            }
        }
        this.SelectionEnd = position;
    }
    /// <summary>
    /// Selects the previous character.
    /// </summary>
    protected void SelectToPrevious() {
        int position = this.SelectionEnd;
        position--;
        if (this.HasCombiningCharacters) {
            if (Array.LastIndexOf<int>(this.textElementIndices, position) == -1) {
                position--;
            }
        }
        this.SelectionEnd = position;
    }
    /// <summary>
    /// Selects the first character.
    /// </summary>
    protected void SelectToFirst() {
        this.SelectionEnd = 0;
    }
    /// <summary>
    /// Selects the last character.
    /// </summary>
    protected void SelectToLast() {
        this.SelectionEnd = this.Text.Length;
    }
    /// <summary>
    /// Selects all characters in the edit control.
    /// </summary>
    public virtual void SelectAll() {
        this.Select(0, this.Text.Length);
    }
    /// <summary>
    /// Enters the text of the string into the current text out of the state of the edit control.
    /// </summary>
    protected void Input(string text) {
        // Keyboard, clipboard and undo edits all go through here and set Modified, unlike
        // programmatic text changes.
        if (!this.Modified) {
            this.Modified = true;
        }
        this.UpdateText(text);
    }
    /// <summary>
    /// Inserts text into the text box at the current insertion position.
    /// </summary>
    /// <param name="text"></param>
    protected void UpdateText(string text) {
        string oldText = this.Text;
        int begin = this.SelectionStart;
        int end = this.SelectionEnd;
        if (begin > end) {
            int t = begin;
            begin = end;
            end = t;
        }
        // Overwrite mode with no selection replaces the next character; at the end of the text it
        // inserts instead.
        if (this.EditMode == ViewsEditMode.Overwrite) {
            if (begin == end) {
                if (end < oldText.Length) {
                    end++;
                }
            }
        }
        string newText = oldText.Substring(0, begin) + text + oldText.Substring(end, oldText.Length - end);
        int position = begin + text.Length;
        this.SetText(newText, position, position);
    }
    /// <summary>
    /// Gets the new text when the text will be changed.
    /// </summary>
    protected virtual string GetChangingResult(ref TextChanging changing) {
        string oldText = this.Text;
        int length = changing.Text.Length;
        // Zero in either field means that kind of limit is off; both can be zero, and then the
        // change passes through unchanged.
        if ((this.maxLengthInByte != 0) || (this.maxLengthInChar != 0)) {
            if (this.maxLengthInChar != 0) {
                // Keeps only as many inserted characters as fit. Example: limit 10, old length 9,
                // replacing 1 character leaves room for 2.
                if ((oldText.Length - changing.Length + changing.Text.Length) > this.maxLengthInChar) {
                    length = this.maxLengthInChar - oldText.Length + changing.Length;
                }
            }
            if (this.maxLengthInByte != 0) {
                int i = 0;
                int byteLength = this.ByteLength;
                string replacedString = oldText.Substring(changing.Start, changing.Length);
                // Subtracts the bytes of the replaced range first, so the limit applies to the
                // text after the change, not before it.
                for (i = 0; i < changing.Length; i++) {
                    if (CharWidthUtility.IsFullWidth(replacedString[i])) {
                        byteLength -= 2;
                    } else {
                        byteLength -= 1;
                    }
                }
                // Adds inserted characters until the byte budget is passed; full-width characters
                // count two bytes and all others one, so the limit is checked before each
                // addition.
                for (i = 0; i < length && byteLength <= this.maxLengthInByte; i++) {
                    if (CharWidthUtility.IsFullWidth(changing.Text[i])) {
                        byteLength += 2;
                    } else {
                        byteLength += 1;
                    }
                }
                // The loop stops one character past the limit, so the last counted character is
                // dropped. Example: limit 5, 4 bytes used, inserting one full-width character
                // gives 6 bytes, so i drops from 1 to 0 and nothing is inserted.
                if (byteLength > this.maxLengthInByte) {
                    i--;
                }
                length = i;
            }
        }
        if (length < 0) {
            // A negative length means the text is already longer than the character limit with
            // nothing inserted; the replaced range is widened by merging a removal near the end
            // into the change.
            changing = GrapeCity.Framework.Views.Controls.Documents.Undo.MergeChangings(new TextChanging[] {
                    new TextChanging(oldText.Length - this.maxLengthInChar - 1, oldText.Length - this.maxLengthInChar, ""),
                    changing
                });
        } else if (length < changing.Text.Length) {
            changing.Text = changing.Text.Substring(0, length);
        }
        // The result is always rebuilt from the possibly trimmed change, so callers must use the
        // updated changing as well as the returned string.
        return oldText.Substring(0, changing.Start) + changing.Text + oldText.Substring(changing.Start + changing.Length, oldText.Length - changing.Start - changing.Length);
    }
    /// <summary>
    /// Delete selected characters.
    /// </summary>
    protected void Delete() {
        this.Input("");
    }
    /// <summary>
    /// Delete the previous character.
    /// </summary>
    protected void DeletePrevious() {
        // Backspace extends the selection one element back from the caret and then deletes it.
        // Nothing happens at the start of the text.
        int position = (this.SelectionStart < this.SelectionEnd) ? this.SelectionStart : this.SelectionEnd;
        if (position > 0) {
            position = this.SelectionEnd;
            position--;
            if (this.HasCombiningCharacters) {
                if (Array.LastIndexOf<int>(this.textElementIndices, position) == -1) {
                    position--;
                }
            }
            this.SelectionEnd = position;
            this.Input("");
        }
    }
    /// <summary>
    /// Remove and delete the characters before the caret position.
    /// </summary>
    protected void DeleteToFirst() {
        int position = (this.SelectionStart < this.SelectionEnd) ? this.SelectionStart : this.SelectionEnd;
        if (position > 0) {
            this.SelectionEnd = 0;
            this.Input("");
        }
    }
    /// <summary>
    /// Deletes the character after the caret position.
    /// </summary>
    protected void DeleteNext() {
        int position = (this.SelectionStart > this.SelectionEnd) ? this.SelectionStart : this.SelectionEnd;
        if (position < this.Text.Length) {
            // Forward delete moves SelectionStart one element forward and deletes from the caret
            // to there.
            position = this.SelectionStart;
            position++;
            if (this.HasCombiningCharacters) {
                if (Array.LastIndexOf<int>(this.textElementIndices, position) == -1) {
                    position++;
                }
            }
            this.SelectionStart = position;
            this.Input("");
        }
    }
    /// <summary>
    /// Remove and delete the characters after the caret position.
    /// </summary>
    protected void DeleteToLast() {
        int position = (this.SelectionStart > this.SelectionEnd) ? this.SelectionStart : this.SelectionEnd;
        if (position < this.Text.Length) {
            this.SelectionStart = this.Text.Length;
            this.Input("");
        }
    }

    /// <summary>
    /// Copies the current selection in the text box to the Clipboard.
    /// </summary>
    public virtual void Copy() {
        if (this.SelectionText == string.Empty) {
            return;
        }
        try {
            // The copy is retried up to 10 times at 100 ms intervals, because another process may
            // hold the clipboard open; failures are ignored.
            Clipboard.SetDataObject(this.SelectionText, true, 10, 100);
        } catch {
        }
    }
    /// <summary>
    /// Replaces the current selection in the text box with the contents of the Clipboard.
    /// </summary>
    public virtual void Paste() {
        string clipboardStr = "";
        try {
            clipboardStr = Clipboard.GetText();
        } catch {
            return;
        }
        this.Input(clipboardStr);
    }
    /// <summary>
    /// Moves the current selection in the text box to the Clipboard.
    /// </summary>
    public virtual void Cut() {
        if (this.SelectionText == string.Empty) {
            return;
        }
        try {
            Clipboard.SetDataObject(this.SelectionText, true, 10, 100);
        } catch {
            // If the clipboard write fails, the selection is not deleted, so no text is lost.
            return;
        }
        this.Delete();
    }

    // property
    /// <summary>
    /// Gets the <see cref="OverflowTipPopup"/> object.
    /// </summary>
    protected OverflowTipPopup OverflowTip {
        get {
            if (this.overflowTip == null) {
                this.overflowTip = new OverflowTipPopup(this, new ToolTipPopup(this));
            }
            return this.overflowTip;
        }
    }
    /// <summary>
    /// Hide the <see cref="OverflowTip"/>.
    /// </summary>
    protected void CancelOverflowTip() {
        if (this.overflowTip == null) {
            return;
        }
        this.overflowTip.Hide();
    }

    /// <summary>
    /// Raises the MouseHover event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnMouseHover(EventArgs e) {
        if (!this.Focused && this.ShowOverflowTip) {
            Rectangle clientRect = this.ClientRectangle;
            clientRect = AlignmentHelper.DeflateRectangle(clientRect, this.Padding);
            if (!clientRect.Contains(this.TextRectangle)) {
                // The tooltip shows a borderless, disabled, auto-sized copy of the display text,
                // so password masking still applies.
                SingleLineEditor overflow = new SingleLineEditor();
                overflow.Text = this.DisplayText;
                overflow.Location = this.TextRectangle.Location;
                overflow.TextHorizontalAlignment = HorizontalAlignment.Left;
                overflow.TextVerticalAlignment = VerticalAlignment.Top;
                overflow.Font = this.Font;
                overflow.Enabled = false;
                overflow.BackColor = Color.Transparent;
                overflow.Padding = Padding.Empty;
                overflow.AutoSize = true;
                this.OverflowTip.Show(overflow);
            }
        }
        base.OnMouseHover(e);
    }
    /// <summary>
    /// Occurs when the control receives focus, indicating a focus change.
    /// <para/>
    /// Invokes the <see cref="SelectAll"/> method when the <see cref="HighlightText"/> property is <see langword="true"/>.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains event data.</param>
    protected override void OnGotFocus(EventArgs e) {
        this.CancelOverflowTip();
        bool needRedraw = false;
        if (this.HighlightText) {
            this.SelectAll();
            needRedraw = true;
        }
        if (this.HideSelection) {
            if (this.SelectionStart != this.SelectionEnd) {
                needRedraw = true;
            }
        }
        if (needRedraw) {
            this.Refresh();
        }
        this.imeHandler.Activate();
        base.OnGotFocus(e);
    }
    /// <summary>
    /// Raises the MouseLeave event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnMouseLeave(EventArgs e) {
        this.CancelOverflowTip();
        base.OnMouseLeave(e);
    }
    /// <summary>
    /// Raises the MouseCaptureChanged event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnMouseCaptureChanged(EventArgs e) {
        if (this.mouseMoveHandler != null) {
            this.mouseMoveHandler = null;
        }
        base.OnMouseCaptureChanged(e);
    }

    /// <summary>
    /// Gets a value indicating whether there are any actions what could be undone.
    /// </summary>
    public virtual bool CanUndo {
        get {
            return !this.ReadOnly && this.undo.CanUndo;
        }
    }

    /// <summary>
    /// Cleares the information stored for undos.
    /// </summary>
    public virtual void ClearUndo() {
        this.undo.ClearUndoInfo();
    }
    /// <summary>
    /// Undo the last text changing.
    /// </summary>
    public void Undo() {
        this.ProcessUndo();
    }
    /// <summary>
    /// Undo the last text changing for overriding.
    /// </summary>
    protected virtual void ProcessUndo() {
        if (this.CanUndo) {
            UndoAction info = this.undo.Pop();
            int start = info.Start;
            int length = info.Length;
            int oldTextLength = this.Text.Length;
            if (start > oldTextLength) {
                start = oldTextLength;
            }
            // Start and length are clamped to the current text, since the text may have changed in
            // ways this entry does not account for.
            if ((start + length) > oldTextLength) {
                length = oldTextLength - start;
            }
            TextChanging changing = new TextChanging();
            switch (info.Action) {
            case ChangeKind.Insert:
                changing = new TextChanging(start, 0, info.Text);
                break;
            case ChangeKind.Delete:
                changing = new TextChanging(start, length, "");
                break;
            case ChangeKind.FormulaReference:
            case ChangeKind.Modify:
                changing = new TextChanging(start, length, info.Text);
                break;
            }
            if (!changing.IsEmpty) {
                // The affected range is selected, Input replaces it, and the restored text is
                // selected afterwards. Input also pushes its own undo entry.
                this.Select(changing.Start, changing.Start + changing.Length);
                this.Input(changing.Text);
                this.Select(changing.Start, changing.Start + changing.Text.Length);
            }
        }
    }
    /// <summary>
    /// Pushes the info to the undo stack.
    /// </summary>
    /// <param name="changing">The text changing.</param>
    /// <param name="deletingText">The deleting text.</param>
    private void PushUndoInfo(TextChanging changing, string deletingText) {
        if (ReferenceEquals(changing, null)) {
            return;
        }
        if (changing.IsEmpty) {
            return;
        }
        int deleteLength = deletingText.Length;
        int insertLength = changing.Text.Length;
        // The undo entry records the inverse operation: text that was only removed is stored as an
        // Insert, and text that was only added is stored as a Delete of that length.
        if (deleteLength > 0 && insertLength > 0) {
            this.undo.Push(ChangeKind.Modify, changing.Start, insertLength, deletingText);
        } else if (deleteLength > 0) {
            this.undo.Push(ChangeKind.Insert, changing.Start, deleteLength, deletingText);
        } else if (insertLength > 0) {
            this.undo.Push(ChangeKind.Delete, changing.Start, insertLength, "");
        }
    }

    // system menu

    /// <summary>
    /// Creates the <see cref="ContextMenuStrip"/> used as the system context menu.
    /// </summary>
    protected override ContextMenuStrip CreateSystemContextMenuStrip {
        get {
            var menu = new ContextMenuStrip();
            menu.RightToLeft = RightToLeft.No;
            return menu;
        }
    }
    /// <summary>
    /// Gets the <see cref="ContextMenuStrip"/> associated with this control.
    /// </summary>
    protected override ContextMenuStrip SystemContextMenuStrip {
        get {
            // The menu is rebuilt every time it is opened so that the item states match the
            // current selection, clipboard and IME state.
            base.SystemContextMenuStrip.Items.Clear();
            ToolStripMenuItem undoItem = new ToolStripMenuItem(C1.Framework.SR<GrapeCity.Framework.Resources.SR>.GetString("ContextMenu.Undo"), null, this.__OnUndoClick);
            base.SystemContextMenuStrip.Items.Add(undoItem);
            base.SystemContextMenuStrip.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem cutItem = new ToolStripMenuItem(C1.Framework.SR<GrapeCity.Framework.Resources.SR>.GetString("ContextMenu.Cut"), null, this.__OnCutClick);
            base.SystemContextMenuStrip.Items.Add(cutItem);
            ToolStripMenuItem copyItem = new ToolStripMenuItem(C1.Framework.SR<GrapeCity.Framework.Resources.SR>.GetString("ContextMenu.Copy"), null, this.__OnCopyClick);
            base.SystemContextMenuStrip.Items.Add(copyItem);
            ToolStripMenuItem pasteItem = new ToolStripMenuItem(C1.Framework.SR<GrapeCity.Framework.Resources.SR>.GetString("ContextMenu.Paste"), null, this.__OnPasteClick);
            base.SystemContextMenuStrip.Items.Add(pasteItem);
            ToolStripMenuItem deleteItem = new ToolStripMenuItem(C1.Framework.SR<GrapeCity.Framework.Resources.SR>.GetString("ContextMenu.Delete"), null, this.__OnDeleteClick);
            base.SystemContextMenuStrip.Items.Add(deleteItem);
            base.SystemContextMenuStrip.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem selectAllItem = new ToolStripMenuItem(C1.Framework.SR<GrapeCity.Framework.Resources.SR>.GetString("ContextMenu.SelectAll"), null, this.__OnSelectAllClick);
            base.SystemContextMenuStrip.Items.Add(selectAllItem);

            if (this.Container != null) {
                if (this.Container.Ime != null && this.Container.Ime.Enable) {
                    string currentInputLanguageName = System.Windows.Forms.InputLanguage.CurrentInputLanguage.Culture.Name;
                    if (!this.ReadOnly) {
                        // The IME open, close and reconversion items are added only for the zh-CN
                        // and ja-JP input languages, and only when the text is editable.
                        if ((currentInputLanguageName == "zh-CN") || (currentInputLanguageName == "ja-JP")) {
                            base.SystemContextMenuStrip.Items.Add(new ToolStripSeparator());
                            if (this.Container.Ime.Opened) {
                                ToolStripMenuItem imeCloseItem = new ToolStripMenuItem(C1.Framework.SR<GrapeCity.Framework.Resources.SR>.GetString("ContextMenu.CloseIME"), null, this.__OnImeCloseClick);
                                base.SystemContextMenuStrip.Items.Add(imeCloseItem);
                            } else {
                                ToolStripMenuItem imeOpenItem = new ToolStripMenuItem(C1.Framework.SR<GrapeCity.Framework.Resources.SR>.GetString("ContextMenu.OpenIME"), null, this.__OnImeOpenClick);
                                base.SystemContextMenuStrip.Items.Add(imeOpenItem);
                            }

                            ToolStripMenuItem reConvertItem = new ToolStripMenuItem(C1.Framework.SR<GrapeCity.Framework.Resources.SR>.GetString("ContextMenu.Reconversion"), null, this.__OnReConvertClick);
                            base.SystemContextMenuStrip.Items.Add(reConvertItem);
                        }
                    }
                }
            }

            undoItem.Enabled = !this.ReadOnly && this.CanUndo;
            int textLen = this.Text.Length;
            int textSelectedLen = this.SelectionText.Length;
            cutItem.Enabled = !this.ReadOnly && textSelectedLen != 0;
            copyItem.Enabled = textSelectedLen != 0;
            string clipboardStr = null;
            try {
                clipboardStr = Clipboard.GetText();
            } catch { }
            pasteItem.Enabled = !this.ReadOnly && !string.IsNullOrEmpty(clipboardStr);
            deleteItem.Enabled = !this.ReadOnly && textSelectedLen != 0;
            selectAllItem.Enabled = textLen != 0 && !(textSelectedLen == textLen);
            // Index 10 is the reconversion item, which exists only when the IME items were added;
            // it needs a selection to be enabled.
            if (base.SystemContextMenuStrip.Items.Count >= 11) {
                base.SystemContextMenuStrip.Items[10].Enabled = textSelectedLen != 0;
            }
            return base.SystemContextMenuStrip;
        }
    }
    /// <summary>
    /// Raises the PreviewContextMenuPopup event.
    /// <para/>
    /// Focus the control when the context menu popouts if it's not focused.
    /// </summary>
    /// <param name="e">An <see cref="ContextMenuEventArgs"/> that contains the event data.</param>
    protected override void OnPreviewContextMenuPopup(ContextMenuEventArgs e, RoutingContext preview) {
        // Focus is taken only for the built-in menu, so its commands act on this control.
        if (ReferenceEquals(this.ContextMenuStrip, null)) {
            if (this.Enabled && !this.Focused) {
                if (this.CanSelect) {
                    this.Focus();
                }
            }
        }
        base.OnPreviewContextMenuPopup(e, preview);
    }
    /// <summary>
    /// Undo
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void __OnUndoClick(object sender, EventArgs e) {
        this.Undo();
    }

    /// <summary>
    /// Cut
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void __OnCutClick(object sender, EventArgs e) {
        this.Cut();
    }

    /// <summary>
    /// Copy
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void __OnCopyClick(object sender, EventArgs e) {
        this.Copy();
    }

    /// <summary>
    /// Paste
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void __OnPasteClick(object sender, EventArgs e) {
        this.Paste();
    }

    /// <summary>
    /// Delete
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void __OnDeleteClick(object sender, EventArgs e) {
        this.Delete();
    }

    /// <summary>
    /// Select All
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void __OnSelectAllClick(object sender, EventArgs e) {
        this.SelectAll();
    }
    /// <summary>
    /// Close IME
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void __OnImeCloseClick(object sender, EventArgs e) {
        if (this.Container != null) {
            if (this.Container.Ime != null) {
                (this.Container.Ime as ImeContainerAdapter).Ime.StatusWindow.Status = ImeController.ImeOpenStatus.Closed;
            }
        }
    }
    /// <summary>
    /// Open IME
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void __OnImeOpenClick(object sender, EventArgs e) {
        if (this.Container != null) {
            if (this.Container.Ime != null) {
                (this.Container.Ime as ImeContainerAdapter).Ime.StatusWindow.Status = ImeController.ImeOpenStatus.Open;
            }
        }
    }
    /// <summary>
    /// Re convert
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void __OnReConvertClick(object sender, EventArgs e) {
        if (this.Container != null) {
            if (this.Container.Ime != null) {
                this.Container.Ime.ReConvert(this.SelectionText);
            }
        }
    }
}
