/*
 * Exposes a character span of one cell's text, or the same span across every cell of a multi-cell
 * range, through both ICharacters and IFont. For a single cell the constructor loads the cell's
 * rich text, from workbook storage when the cell's string id is negative and otherwise built from
 * the displayed text, then clamps the span to that text. Every edit (Delete, Insert, ApplyFont,
 * Composite and the IFont setters) clones the rich text when needed, changes it, writes it back
 * through UpdateRichTextToCell, and then refreshes the UI. For a multi-cell range the rich text
 * stays null, font edits fan out to one single-cell instance per cell, and the IFont getters
 * return fixed defaults.
 */
using System;
using System.Drawing;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.API
{
    internal sealed class CharactersImpl : ICharacters, IFont
    {
        /// <summary>
        /// Set only for a single-cell range.
        /// </summary>
        private Worksheet _worksheet;
        private IRange _range;
        /// <summary>
        /// False while _richText is the object the cell itself holds, whether loaded from storage
        /// or written back as a RichText value; true while it is a private copy or was built from
        /// plain text. IFont getters read cell-level font when this is true.
        /// </summary>
        private bool _detached;
        /// <summary>
        /// Marks that the characters changed, so UpdateRichTextToCell rewrites the cell value;
        /// cleared at the end of every update.
        /// </summary>
        private bool _isTextChanged;
        /// <summary>
        /// True when the cell holds a formula or a value that is not a char, string or RichText;
        /// text is then never written back.
        /// </summary>
        private bool _immutable;
        /// <summary>
        /// When set, Composite does nothing on a cell whose text is not stored as rich text.
        /// </summary>
        private bool _richTextOnly;

        private RichText _richText;
        /// <summary>
        /// Index into the shared rich-text storage, or -1 when the text did not come from there.
        /// </summary>
        private int _richTextId;
        /// <summary>
        /// For a single cell these are clamped to the text; for a multi-cell range they keep the
        /// caller's values and are passed on to each cell.
        /// </summary>
        private int _start;
        private int _length;

        /// <summary>
        /// A negative length selects everything from start to the end. Only a range with one area
        /// of one row and one column is read as a single cell, and that path casts it to Range.
        /// </summary>
        public CharactersImpl(IRange range, int start, int length, bool richTextOnly = false)
        {
            _richTextOnly = richTextOnly;
            _richTextId = -1;
            if (range.Areas.Count == 1 && range.RowCount == 1 && range.ColumnCount == 1)
            {
                var rng = (Range)range;
                var worksheet = rng._worksheet;
                _worksheet = worksheet;

                // A negative string id marks rich text kept in shared storage; its index is the
                // bitwise complement, so id -1 maps to entry 0.
                if (worksheet.TryGetCellStringId(rng.Row, rng.Column, out var stringId) && stringId < 0)
                {
                    _richText = worksheet._workbook._sharedStrings._richTextStorage.Get(_richTextId = ~stringId);
                }
                else
                {
                    _richText = new RichText(rng.Text);
                    _detached = true;
                }

                var text = _richText.Text;
                // A start past the end leaves an empty span at the end of the text, since _length
                // stays 0. Example with "Hello": start 2, length 10 gives _start 2, _length 3;
                // start -3, length -1 gives _start 0, _length 5.
                if (start >= text.Length)
                {
                    _start = text.Length;
                }
                else
                {
                    _start = Math.Max(0, start);
                    if (length < 0)
                    {
                        _length = text.Length - _start;
                    }
                    else
                    {
                        _length = Math.Min(text.Length - _start, length);
                    }
                }

                _immutable = worksheet.GetExpression(rng.Row, rng.Column) != null;
                if (!_immutable)
                {
                    var value = worksheet.GetValue(rng.Row, rng.Column);
                    if (!(value is char || value is string || value is RichText))
                    {
                        _immutable = true;
                    }
                }
            }
            else
            {
                _start = start;
                _length = length;
            }

            _range = range;
        }

        /// <summary>
        /// Edits must not change the stored rich text in place, so the first edit works on a clone.
        /// The clone counts as changed text, so the next update writes it back.
        /// </summary>
        private void CloneRichTextIfNeeded()
        {
            if (!_detached)
            {
                _richText = _richText.Clone();
                _isTextChanged = true;
                _detached = true;
            }
        }

        /// <summary>
        /// Picks how to store the edited text from its runs. With no runs, plain text is written.
        /// With one run over the whole text, the text is stored plain and the run's font, merged
        /// with the cell's current display font, goes to the whole cell. Otherwise the RichText
        /// itself becomes the cell value.
        /// </summary>
        private void UpdateRichTextToCell()
        {
            if (_richText._runs._size == 0)
            {
                if (!_immutable)
                {
                    if (_isTextChanged)
                    {
                        var text = _richText.Text;
                        // An empty result clears the cell instead of storing an empty string.
                        _range.Value = string.IsNullOrEmpty(text) ? null : text;
                    }

                    _detached = true;
                }
            }
            else if (_richText._runs._size == 1
                && _richText._runs._innerArray[0]._length == _richText.Length)
            {
                var font = _richText._runs._innerArray[0]._font;
                // Merges this run's font with the font of the cell's display format, as held in
                // its conditional-format result, so the font applied below is a complete one.
                font.Merge(ref _range.DisplayFormat._cfExecutedResult.Format._font, true);
                if (_detached)
                {
                    if (!_immutable
                        && _isTextChanged)
                    {
                        var text = _richText.Text;
                        _range.Value = string.IsNullOrEmpty(text) ? null : text;
                    }

                    _range.Font.ApplyFont(font);
                }
                else
                {
                    if (!_immutable)
                    {
                        var text = _richText.Text;
                        _range.Value = string.IsNullOrEmpty(text) ? null : text;
                        _detached = true;
                    }

                    _range.Font.ApplyFont(font);
                    // Stores the merged font back into the run, so the kept rich text matches what
                    // was applied to the cell.
                    _richText._runs._innerArray[0]._font = font;
                }
            }
            else
            {
                if (_detached)
                {
                    // A formula or non-text cell cannot hold rich text, so the edits are dropped
                    // and the text is reloaded from the cell.
                    if (_immutable)
                    {
                        _richText = new RichText(_range.Text);
                    }
                    else
                    {
                        _range.Value = _richText;
                        // The cell now holds this RichText object, so later edits clone it first.
                        _detached = false;
                    }
                }
            }
            _isTextChanged = false;
        }

        public string Text
        {
            get
            {
                if (_richText != null)
                {
                    // Throws nothing for a clamped single-cell span; for a multi-cell range, where
                    // _richText is null, the result is null.
                    return _richText.Text.Substring(_start, _length);
                }
                return null;
            }
        }

        public int Count
        {
            get
            {
                if (_richText != null)
                {
                    return _length;
                }
                return 0;
            }
        }

        private void RefreshUI()
        {
            ((Range)_range).RefreshUI();
        }

        /// <summary>
        /// Deleting the whole text clears the cell outright. A partial delete overwrites the span
        /// with null to remove it. Either way the span collapses to an empty one at _start.
        /// </summary>
        public void Delete()
        {
            if (_richText != null && _length > 0)
            {
                if (_start == 0 && _length == _richText.Length)
                {
                    _range.Value = null;
                    _richText = new RichText("");
                    _detached = true;
                }
                else
                {
                    CloneRichTextIfNeeded();
                    _richText.Overwrite(_start, _length, (string)null);
                    _isTextChanged = true;
                    UpdateRichTextToCell();
                }

                _length = 0;
                RefreshUI();
            }
        }

        /// <summary>
        /// Replaces the current span with the given text; an empty span inserts at _start. _length
        /// is left as it was.
        /// </summary>
        public void Insert(string text)
        {
            if (_richText != null)
            {
                CloneRichTextIfNeeded();
                _richText.Overwrite(_start, _length, text);
                _isTextChanged = true;
                UpdateRichTextToCell();
                RefreshUI();
            }
        }

        /// <summary>
        /// Returns this object, so font reads and writes act on the same span.
        /// </summary>
        public IFont Font
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Unlike Composite, this hands the whole font to RichText.Format for the span. On a
        /// multi-cell range each area is handled cell by cell.
        /// </summary>
        void IFont.ApplyFont(Font font)
        {
            if (_richText != null)
            {
                CloneRichTextIfNeeded();
                _richText.Format(_start, _length, ref font);
                UpdateRichTextToCell();
            }
            else
            {
                switch (_range)
                {
                    case MultiRange multiRange:
                        {
                            foreach (var rng in multiRange._ranges)
                            {
                                ApplyFont(rng, ref font);
                            }
                            break;
                        }
                    case Range range:
                        {
                            ApplyFont(range, ref font);
                            break;
                        }
                }
            }
            RefreshUI();
        }

        /// <summary>
        /// Walks the area column by column and applies the font to the same character span of each
        /// cell. The worksheet comes from _range, not from the area.
        /// </summary>
        private void ApplyFont(Range range, ref Font font)
        {
            var worksheet = (Worksheet)_range.Worksheet;
            for (var col = range.Column; col <= range.Column2; col++)
            {
                for (var row = range.Row; row <= range.Row2; row++)
                {
                    worksheet.Cells[row, col].Characters(_start, _length).Font.ApplyFont(font);
                }
            }
        }

        /// <summary>
        /// Overlays the font on the span through RichText.Composite. On a multi-cell range it
        /// recurses into each area, where only rich-text cells are touched.
        /// </summary>
        public void Composite(ref Font font)
        {
            if (_richText != null)
            {
                // A cell that does not hold stored rich text is left alone in rich-text-only mode.
                if (_richTextOnly
                    && _detached)
                {
                    return;
                }

                CloneRichTextIfNeeded();
                _richText.Composite(_start, _length, ref font);
                UpdateRichTextToCell();
            }
            else
            {
                switch (_range)
                {
                    case MultiRange multiRange:
                        {
                            foreach (var rng in multiRange._ranges)
                            {
                                Composite(rng, ref font);
                            }
                            break;
                        }
                    case Range range:
                        {
                            Composite(range, ref font);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Scans the accessible part of the area column by column with a ColumnDataJumper, visiting
        /// string blocks only. A negative entry in a block's id array marks a rich-text cell; each
        /// one gets its own single-cell instance with the same span and mode and is composited.
        /// </summary>
        private void Composite(Range range, ref Font font)
        {
            var worksheet = (Worksheet)_range.Worksheet;
            var refRange = range.GetAccessibleRangeRef();
            var jumper = new ColumnDataJumper();
            var colData = jumper.Init(worksheet, refRange.Column, refRange.Column2, refRange.Row, refRange.Row2, true, false);

            while (colData != null)
            {
                while (jumper.MoveNextFormulaBlock())
                {
                    if (jumper.DataType == ColumnData.DataType.String)
                    {
                        var ints = jumper.GetInt32Array();
                        var startIndex = jumper.ArrayIndex;
                        var count = startIndex + jumper.Length;
                        for (var n = startIndex; n < count; n++)
                        {
                            var index = ints[n];
                            if (index < 0)
                            {
                                // The row is the block's first row plus the entry's offset within
                                // the block.
                                var chars = new CharactersImpl(worksheet.Cells[jumper.RowIndex + (n - startIndex), colData.ColumnIndex], _start, _length, _richTextOnly);
                                chars.Composite(ref font);
                            }
                        }
                    }
                }

                colData = jumper.MoveNextNonEmptyColumn();
            }
        }

        bool IFont.Bold
        {
            // Like every IFont getter here, this reads the cell's font when detached and the
            // format at the span's first character when attached; it returns a fixed default for a
            // multi-cell range.
            get
            {
                if (_detached)
                {
                    return _range.Font.Bold;
                }
                else if (_richText != null)
                {
                    return _richText.GetFormat(_start).Bold;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // The type is fully qualified because the Font property of this class hides the
                // Font type name here. Each setter starts from an empty font and sets one property
                // before compositing it over the span.
                var font = GrapeCity.Spreadsheet.Font.EmptyInternal;
                font.Bold = value;
                Composite(ref font);
                RefreshUI();
            }
        }

        Color IFont.Color
        {
            get
            {
                if (_detached)
                {
                    return _range.Font.Color;
                }
                else if (_richText != null)
                {
                    return _richText.GetFormat(_start)._color;
                }
                else
                {
                    return Color.EmptyInternal;
                }
            }
            set
            {
                var font = GrapeCity.Spreadsheet.Font.EmptyInternal;
                font.Color = value;
                Composite(ref font);
                RefreshUI();
            }
        }

        int IFont.ColorIndex
        {
            get
            {
                if (_detached)
                {
                    return _range.Font.ColorIndex;
                }
                else if (_richText != null)
                {
                    var color = _richText.GetFormat(_start)._color;
                    // Returns -4105 whenever the run's color is not an indexed color.
                    return color._colorType != ColorType.Index ? -4105 : color._index;
                }
                else
                {
                    return -4142;
                }
            }
            set
            {
                var font = GrapeCity.Spreadsheet.Font.EmptyInternal;
                font.Color = Color.FromIndexedColor(value, 0d);
                Composite(ref font);
                RefreshUI();
            }
        }

        FontStyle IFont.FontStyle
        {
            get
            {
                if (_detached)
                {
                    return _range.Font.FontStyle;
                }
                else if (_richText != null)
                {
                    return _richText.GetFormat(_start)._fontStyle;
                }
                else
                {
                    return FontStyle.Regular;
                }
            }
            set
            {
                var font = GrapeCity.Spreadsheet.Font.EmptyInternal;
                font.Style = value;
                Composite(ref font);
                RefreshUI();
            }
        }

        bool IFont.Italic
        {
            get
            {
                if (_detached)
                {
                    return _range.Font.Italic;
                }
                else if (_richText != null)
                {
                    return _richText.GetFormat(_start).Italic;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                var font = GrapeCity.Spreadsheet.Font.EmptyInternal;
                font.Italic = value;
                Composite(ref font);
                RefreshUI();
            }
        }

        string IFont.Name
        {
            get
            {
                if (_detached)
                {
                    return _range.Font.Name;
                }
                else if (_richText != null)
                {
                    return _richText.GetFormat(_start)._fontName;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                var font = GrapeCity.Spreadsheet.Font.EmptyInternal;
                font.Name = value;
                Composite(ref font);
                RefreshUI();
            }
        }

        double IFont.Size
        {
            get
            {
                if (_detached)
                {
                    return _range.Font.Size;
                }
                else if (_richText != null)
                {
                    return _richText.GetFormat(_start).Size;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                var font = GrapeCity.Spreadsheet.Font.EmptyInternal;
                font.Size = value;
                Composite(ref font);
                RefreshUI();
            }
        }

        double IFont.SizeInPixels
        {
            get
            {
                if (_detached)
                {
                    return _range.Font.SizeInPixels;
                }
                else if (_richText != null)
                {
                    // Converts the run size to pixels at 96 DPI.
                    return _richText.GetFormat(_start).GetFontSizeInPixels(96, false);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                var font = GrapeCity.Spreadsheet.Font.EmptyInternal;
                // Pixels are turned into points at 96 DPI: 16 px gives 16 / 96 * 72 = 12 pt.
                font.Size = (value / 96) * 72;
                Composite(ref font);
                RefreshUI();
            }
        }

        bool IFont.Strikethrough
        {
            get
            {
                if (_detached)
                {
                    return _range.Font.Strikethrough;
                }
                else if (_richText != null)
                {
                    return _richText.GetFormat(_start).Strikethrough;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                var font = GrapeCity.Spreadsheet.Font.EmptyInternal;
                font.Strikethrough = value;
                Composite(ref font);
                RefreshUI();
            }
        }

        bool IFont.Subscript
        {
            get
            {
                if (_detached)
                {
                    return _range.Font.Subscript;
                }
                else if (_richText != null)
                {
                    return _richText.GetFormat(_start).VerticalAlign == VerticalTextAlignment.Subscript;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // Writes only on a real change. Setting false applies Baseline, so on a
                // superscript span Subscript = false does nothing, because the getter already
                // reports false.
                if (((IFont)this).Subscript != value)
                {
                    var font = GrapeCity.Spreadsheet.Font.EmptyInternal;
                    font.VerticalAlign = value ? VerticalTextAlignment.Subscript : VerticalTextAlignment.Baseline;
                    Composite(ref font);
                    RefreshUI();
                }
            }
        }

        bool IFont.Superscript
        {
            get
            {
                if (_detached)
                {
                    return _range.Font.Superscript;
                }
                else if (_richText != null)
                {
                    return _richText.GetFormat(_start).VerticalAlign == VerticalTextAlignment.Superscript;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // As with Subscript, writing false on a subscript span changes nothing, since the
                // getter reads false.
                if (((IFont)this).Superscript != value)
                {
                    var font = GrapeCity.Spreadsheet.Font.EmptyInternal;
                    font.VerticalAlign = value ? VerticalTextAlignment.Superscript : VerticalTextAlignment.Baseline;
                    Composite(ref font);
                    RefreshUI();
                }
            }
        }

        UnderlineStyle IFont.Underline
        {
            get
            {
                if (_detached)
                {
                    return _range.Font.Underline;
                }
                else if (_richText != null)
                {
                    return _richText.GetFormat(_start).Underline;
                }
                else
                {
                    return UnderlineStyle.None;
                }
            }
            set
            {
                var font = GrapeCity.Spreadsheet.Font.EmptyInternal;
                font.Underline = value;
                Composite(ref font);
                RefreshUI();
            }
        }

        ThemeFont IFont.ThemeFont
        {
            get
            {
                if (_detached)
                {
                    return _range.Font.ThemeFont;
                }
                else if (_richText != null)
                {
                    return _richText.GetFormat(_start).ThemeFont;
                }
                else
                {
                    return ThemeFont.None;
                }
            }
            set
            {
                var font = GrapeCity.Spreadsheet.Font.EmptyInternal;
                font.ThemeFont = value;
                Composite(ref font);
                RefreshUI();
            }
        }
    }
}
