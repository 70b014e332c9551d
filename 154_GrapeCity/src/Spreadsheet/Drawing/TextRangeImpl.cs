/*
 * Exposes a start and length span of a shape's text body. Reads use only the first shape, while
 * setting Text writes to every shape, recursing into groups and sending cell notes to their
 * comment. TextFrameImpl also uses GetOrCreateTextDocument to create a missing body.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Provides textrange for handling TextDocument
    /// </summary>
    internal class TextRangeImpl : ITextRange
    {
        Shape _shape;
        Shape[] _shapes;
        int _start;
        int _length;

        public TextRangeImpl(Shape shape) :
            this(shape, 0, shape._txBody == null ? 0 : shape._txBody.Length)
        { }

        public TextRangeImpl(Shape shape, int start, int length)
        {
            _shape = shape;
            _start = start;
            _length = length;
            _shapes = new Shape[1];
            _shapes[0] = shape;
        }

        /// <summary>
        /// The chained constructor reads shapes[0], so the array must hold at least one element;
        /// the one-element array it builds is then replaced.
        /// </summary>
        public TextRangeImpl(Shape[] shapes) :
            this(shapes[0], 0, shapes[0]._txBody == null ? 0 : shapes[0]._txBody.Length)
        {
            _shapes = shapes;
            _shape = _shapes[0];
        }

        /// <summary>
        /// Stops at the first null entry, leaving later shapes unchanged, and skips shapes whose
        /// IsSupportedText is not true. Each write sits between NotifyUI calls, with the painting
        /// layout cache cleared in between.
        /// </summary>
        private void SetTextRangeText(string value)
        {
            var shape = _shapes[0];
            int shapesLength = _shapes == null ? 0 : _shapes.Length;
            int i = 0;
            while (true)
            {
                if (shape == null)
                {
                    return;
                }
                if (shape.IsSupportedText() == true)
                {
                    shape.NotifyUI(false, true, true);
                    SetText(shape, value);
                    shape.ClearCachePaintingLayout();
                    shape.NotifyUI(true, true, true);
                }
                if (++i >= shapesLength)
                {
                    break;
                }
                shape = _shapes[i];
                continue;
            }
        }

        private void SetText(Shape shape, string value)
        {
            switch (shape.Type)
            {
                case ShapeType.Comment:
                    var note = (CellNote)shape;
                    note._comment.Text(value, 0, true);
                    break;
                case ShapeType.Group:
                    GroupShape gs = (GroupShape)shape;
                    Shape[] innerArray = gs._childShapes._innerArray;
                    int size = gs._childShapes._size;
                    for (int i = 0; i < size; i++)
                    {
                        SetText(innerArray[i], value);
                    }
                    break;
                default:
                    // Compared before writing so that PerformAutoSize runs only on a real change;
                    // a shape with no body given an empty string counts as unchanged.
                    bool isSameValue = (shape._txBody == null && string.IsNullOrEmpty(value)) || shape._txBody != null && shape._txBody.Text == value;
                    GrapeCity.Spreadsheet.Drawing.Internals.TextEffectFormatImpl.SetText(shape, value);
                    if (!isSameValue)
                    {
                        shape.PerformAutoSize();
                    }
                    break;
            }
        }

        /// <summary>
        /// Without isCreate this returns null for a shape with no body.
        /// </summary>
        internal static TextDocument GetOrCreateTextDocument(Shape shape, bool isCreate = false)
        {
            if (isCreate && shape._txBody == null)
            {
                shape._txBody = new TextDocument();
            }
            return shape._txBody;
        }

        public int Start { get { return _start; } }
        public int Length { get { return _length; } }

        public string Text
        {
            get
            {
                // Cell notes return their whole comment text, ignoring Start and Length.
                if (_shape.Type == ShapeType.Comment)
                {
                    return ((CellNote)_shape)._comment.GetText();
                }
                if (_length == 0)
                {
                    return "";
                }
                var textDoc = GetOrCreateTextDocument(_shape);
                // Null characters become line feeds: with text "ab\0cd", start 2 and length 3 give
                // a line feed followed by "cd".
                string text = textDoc.Text.Substring(_start, _length);
                text = text.Replace('\0', '\n');
                return text;
            }

            set
            {
                SetTextRangeText(value);
                // The old span may not fit the new text, so it is reset to the first shape's full
                // body.
                _start = 0;
                _length = _shape._txBody == null ? 0 : _shape._txBody.Length;
            }
        }

        public ITextFont Font { get { return new TextFontImpl(_shapes); } }

        public ITextRange Characters(int start, int length = 1)
        {
            // Start is relative to this range: from a range at 4, Characters(2, 3) covers
            // positions 6 to 8 of the first shape only.
            return new TextRangeImpl(_shape, _start + start, length);
        }

        /// <summary>
        /// The body is empty, so this class ignores inserted chart fields.
        /// </summary>
        public virtual void InsertChartField(ChartFieldType fieldType, string formula = null, int position = -1)
        {
        }
    }
}
