using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.Documents;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The editor's lines: the line, password and ellipsis settings and the line/char-index queries the text box asks
    /// the editor for are the text editor document's; the document takes the editor's text and font before it is asked.
    /// The editor scrolls over the document's lines (IScrollable: a drag past its edge rolls it, DragRollController).
    /// </summary>
    internal partial class EditorView : IScrollable
    {
        private TextEditorDocument _document;
        private bool _pushingToDocument;
        private Point _viewPortLocation;
        private bool _acceptsTab;
        private bool _acceptsReturn;
        private bool _highlightText;
        private bool _movingFocus;
        private int _maxLength;
        private LengthUnit _lengthUnit = LengthUnit.Char;
        private Encoding _maxLengthEncoding;

        public event EventHandler LogicSizeChanged;
        public event EventHandler LogicViewPortChanged;

        internal TextEditorDocument Document
        {
            get
            {
                if (_document == null)
                {
                    _document = new EditorDocument();
                    _document.TextChanged += Document_TextChanged;
                    _document.SelectionChanged += Document_SelectionChanged;
                }
                if (!Equals(_document.Font, Font))
                    _document.Font = Font;
                if (_document.ViewWidth != ClientSize.Width)
                    _document.ViewWidth = ClientSize.Width;
                if (_document.Text != Text)
                {
                    _pushingToDocument = true;
                    try
                    {
                        _document.SetText(Text, false);
                    }
                    finally
                    {
                        _pushingToDocument = false;
                    }
                    LogicSizeChanged?.Invoke(this, EventArgs.Empty);
                }
                return _document;
            }
        }

        /// <summary>Text set on the document itself (a combo editor sets it there) becomes the editor's.</summary>
        private void Document_TextChanged(object sender, EventArgs e)
        {
            if (_pushingToDocument || _document.Text == base.Text)
                return;
            base.Text = _document.Text;
            Select(Math.Min(_selectionStart, base.Text.Length), 0);
            LogicSizeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A selection made on the document itself becomes the editor's.</summary>
        private void Document_SelectionChanged(object sender, EventArgs e)
        {
            if (_pushingToDocument)
                return;
            int start = Math.Min(_document.SelectionStart, _document.SelectionEnd);
            Select(start, Math.Abs(_document.SelectionEnd - _document.SelectionStart));
        }

        public int LineHeight { get { return Document.LineHeight; } }
        public int LineSpace { get { return Document.LineSpace; } set { Document.LineSpace = value; Invalidate(); } }
        public bool MultiLine { get { return Document.MultiLine; } set { Document.MultiLine = value; Invalidate(); } }
        public WrapMode WrapMode { get { return Document.WrapMode; } set { Document.WrapMode = value; Invalidate(); } }
        public int MaxLineCount { get { return Document.MaxLineCount; } set { Document.MaxLineCount = value; } }
        public bool CountWrappedLine { get { return Document.CountWrappedLine; } set { Document.CountWrappedLine = value; } }
        public EllipsisMode EllipsisMode { get { return Document.EllipsisMode; } set { Document.EllipsisMode = value; Invalidate(); } }
        public string Ellipsis { get { return Document.Ellipsis; } set { Document.Ellipsis = value; Invalidate(); } }
        public DisplayAlignment DisplayHAlign { get { return Document.DisplayHAlign; } set { Document.DisplayHAlign = value; Invalidate(); } }
        public Line GridLine { get { return Document.GridLine; } set { Document.GridLine = value; Invalidate(); } }
        public char PasswordChar { get { return ((EditorDocument)Document).MaskChar; } set { Document.PasswordChar = value; Invalidate(); } }
        public bool UseSystemPasswordChar { get { return Document.UseSystemPasswordChar; } set { Document.UseSystemPasswordChar = value; Invalidate(); } }
        public PasswordRevelationMode PasswordRevelationMode { get { return Document.PasswordRevelationMode; } set { Document.PasswordRevelationMode = value; } }

        /// <summary>Whether Tab is typed into the text rather than leaving the editor (ComboEditorView asks).</summary>
        public bool AcceptsTab { get { return _acceptsTab; } set { _acceptsTab = value; } }

        /// <summary>Whether Enter is typed into a multi-line text rather than taken by the form.</summary>
        public bool AcceptsReturn { get { return _acceptsReturn; } set { _acceptsReturn = value; } }

        /// <summary>The text box's highlight setting, kept as the char mask editor keeps its own.</summary>
        public bool HighlightText { get { return _highlightText; } set { _highlightText = value; } }

        /// <summary>Set while the combo view moves the focus on an exit key, so the text box does not move it again.</summary>
        internal bool MovingFocus { get { return _movingFocus; } set { _movingFocus = value; } }

        /// <summary>Whether the text is shown masked by a password character.</summary>
        public bool UsePassword()
        {
            return ((EditorDocument)Document).MaskChar != '\0';
        }

        /// <summary>Types a line break over the selection.</summary>
        public void InputNewLine()
        {
            SelectedText = "\r\n";
        }

        /// <summary>The most characters (or bytes, by LengthUnit) the text takes; 0 for no limit. A smaller limit cuts the text.</summary>
        public int MaxLength { get { return _maxLength; } set { _maxLength = value; Text = Text; } }

        public LengthUnit LengthUnit { get { return _lengthUnit; } set { _lengthUnit = value; Text = Text; } }

        /// <summary>The encoding bytes are counted in; none counts a full-width character as two bytes.</summary>
        public Encoding MaxLengthEncoding { get { return _maxLengthEncoding; } set { _maxLengthEncoding = value; Text = Text; } }

        private int MeasureLength(string text)
        {
            if (_lengthUnit == LengthUnit.Char)
                return text.Length;
            return _maxLengthEncoding != null ? _maxLengthEncoding.GetByteCount(text) : GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.GetByteLength(text);
        }

        /// <summary>The longest start of a text that fits in MaxLength beside the text kept; a line break is not split.</summary>
        private string LimitLength(string text, string kept)
        {
            if (_maxLength == 0 || MeasureLength(kept + text) <= _maxLength)
                return text;
            int room = _maxLength - MeasureLength(kept);
            int length = 0;
            while (length < text.Length && MeasureLength(text.Substring(0, length + 1)) <= room)
                length++;
            if (length > 0 && text[length - 1] == '\r' && length < text.Length && text[length] == '\n')
                length--;
            return text.Substring(0, length);
        }

        /// <summary>The text's lines, split at its line breaks as a text box's are.</summary>
        public string[] Lines
        {
            get { return Text.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None); }
            set { Text = value == null ? string.Empty : string.Join("\r\n", value); }
        }

        public int GetLineCount()
        {
            return Document.LineCount;
        }

        public int GetLineFromCharIndex(int index)
        {
            return Document.PositionCharToLine(Math.Max(0, Math.Min(index, Text.Length))).LineIndex;
        }

        /// <summary>The index of a line's first character; -1 past the last line.</summary>
        public int GetFirstCharIndexFromLine(int lineNumber)
        {
            if (lineNumber < 0)
                throw new ArgumentOutOfRangeException("lineNumber");
            TextEditorDocument document = Document;
            return lineNumber < document.LineCount ? document.GetLineRange(lineNumber).Start : -1;
        }

        public int GetFirstCharIndexOfCurrentLine()
        {
            return GetFirstCharIndexFromLine(GetLineFromCharIndex(SelectionStart));
        }

        public Point GetPositionFromCharIndex(int index)
        {
            TextEditorDocument document = Document;
            Point point = document.PositionToPixel(document.PositionCharToLine(Math.Max(0, Math.Min(index, Text.Length))));
            point.Offset(-_viewPortLocation.X, -_viewPortLocation.Y);
            return point;
        }

        public int GetCharIndexFromPosition(Point point)
        {
            TextEditorDocument document = Document;
            point.Offset(_viewPortLocation);
            return document.PositionLineToChar(document.PixelToPosition(point));
        }

        /// <summary>The character nearest the point; '\0' when the text is empty.</summary>
        public char GetCharFromPosition(Point point)
        {
            string text = Text;
            if (text.Length == 0)
                return '\0';
            return text[Math.Min(GetCharIndexFromPosition(point), text.Length - 1)];
        }

        /// <summary>The document's size: its widest line by its lines' height.</summary>
        public Size LogicSize
        {
            get
            {
                TextEditorDocument document = Document;
                return new Size(document.Width, document.Height);
            }
        }

        /// <summary>The part of the document shown: the client area scrolled to a point of the document.</summary>
        public Rectangle LogicViewPort
        {
            get { return new Rectangle(_viewPortLocation, ClientSize); }
            set
            {
                if (_viewPortLocation == value.Location)
                    return;
                _viewPortLocation = value.Location;
                Invalidate();
                LogicViewPortChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>One page less one line, at least one line, in whole lines.</summary>
        int IScrollable.VerticalLargeChange
        {
            get
            {
                int lineHeight = LineHeight;
                int change = Math.Max(ClientSize.Height - lineHeight, lineHeight);
                return change - change % lineHeight;
            }
        }

        int IScrollable.VerticalSmallChange
        {
            get { return LineHeight; }
        }

        int IScrollable.HorizonalLargeChange
        {
            get { return Math.Max(ClientSize.Width, 0); }
        }

        int IScrollable.HorizonalSmallChange
        {
            get { return 1; }
        }

        int IScrollable.MouseWheelChange
        {
            get { return LineHeight * SystemInformation.MouseWheelScrollLines; }
        }
    }
}
