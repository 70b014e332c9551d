/*
 * Represents a span of characters inside an owner's text and lets callers read, replace and format
 * that span. The constructor clamps start and length once against the text at that time. Every
 * later read or edit goes through the owner with those fixed offsets. Font returns
 * CharactersFontStyleImpl, which reads the span's TextFormat from the owner. It applies each
 * change by building a new TextFormat with one property set, passing it to the owner and then
 * notifying the UI.
 */
using System;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.API
{
    internal class TextDocumentCharactersImpl : ICharacters
    {
        private int _start;
        private int _length;
        ICharactersOwner _owner;

        Workbook _workbook;

        internal TextDocumentCharactersImpl(Workbook workbook, ICharactersOwner owner, int start, int length)
        {
            _owner = owner;
            _workbook = workbook;
            var text = _owner.Text;

            // A start at or past the end gives an empty span at the end, because _length stays 0.
            if (start >= text.Length)
            {
                _start = text.Length;
            }
            else
            {
                // A negative start is clamped to 0, and a negative length means "to the end". For
                // "Hello" with start 3 and length 10, _start is 3 and _length is min(2, 10) = 2.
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
        }

        public string Text
        {
            get
            {
                return _owner.Text.Substring(_start, _length);
            }
        }

        public int Count
        {
            get
            {
                return Text.Length;
            }
        }

        public IFont Font
        {
            get
            {
                return new CharactersFontStyleImpl(_workbook, _owner, _start, _length);
            }
        }

        public void Delete()
        {
            // Deletion replaces the span with an empty string, through the same owner call that
            // Insert uses.
            Insert(string.Empty);
        }

        public void Insert(string text)
        {
            _owner.Insert(text, _start, _length);
        }
    }

    internal class CharactersFontStyleImpl: IFont
    {
        ICharactersOwner _owner;
        private int _start;
        private int _length;
        Workbook _workbook;
        internal CharactersFontStyleImpl(Workbook workbook, ICharactersOwner owner, int start, int length)
        {
            _owner = owner;
            _start = start;
            _length = length;
            _workbook = workbook;
        }

        /// <summary>
        /// The owner may return null. Only some getters below check for it.
        /// </summary>
        private TextFormat TextFormat
        {
            get
            {
                return _owner.GetTextFormat(_start, _length);
            }
        }

        /// <summary>
        /// The owner applies the partial format to the span first, and the UI is notified after the
        /// text has changed.
        /// </summary>
        private void UpdateTextFormat(TextFormat textFormat)
        {
            _owner.OnUpdatedTextFormat(textFormat, _start, _length);
            _owner.NotifyUI();
        }

        public bool Bold
        {
            get => TextFormat?.Bold ?? false;
            set
            {
                // The new TextFormat carries only the bold setting.
                var textFormat = new TextFormat();
                textFormat.Bold = value;
                UpdateTextFormat(textFormat);
            }
        }

        public Color Color
        {
            get
            {
                var textFormat = TextFormat;
                // The fill colour is converted to an ARGB colour through the workbook's colour
                // manager. With no format, the result is Color.Auto.
                if (textFormat != null) return _workbook.WorkbookSet.ColorManager.ToArgbColor(_workbook, TextFormat.Fill.GetColor());
                return Color.Auto;
            }
            set
            {
                var textFormat = new TextFormat();
                // The colour becomes a scheme colour in the workbook's context before it is stored
                // as a solid fill.
                textFormat.Fill = new SolidColorBrush(value.ToSchemeColor(_workbook, true));
                UpdateTextFormat(textFormat);
            }
        }

        public int ColorIndex
        {
            get
            {
                var color = this.Color;
                // Returns -1 unless the span's colour is an indexed colour.
                if (color.Type != ColorType.Index) return -1;
                return color._index;
            }
            set
            {
                var schemeColor = GrapeCity.Core.SchemeColor.CreateIndexedColor(value);
                // The indexed colour's RGB is resolved against the workbook before it is used as
                // the fill.
                schemeColor.ResolveRgb(_workbook);
                var textFormat = new TextFormat
                {
                    Fill = new SolidColorBrush(schemeColor)
                };
                UpdateTextFormat(textFormat);
            }
        }

        public FontStyle FontStyle
        {
            get
            {
                // Each flag getter below reads the owner's format again, so the three checks do
                // not share a snapshot.
                FontStyle fontStyle = Bold ? FontStyle.Bold : FontStyle.Regular;

                if (Italic)
                    fontStyle |= FontStyle.Italic;

                if (Strikethrough)
                    fontStyle |= FontStyle.Strikethrough;

                return fontStyle;
            }
            set
            {
                // Bold, italic and strikethrough are all written at once, so a style flag that is
                // clear turns that attribute off.
                var textFormat = new TextFormat()
                {
                    Bold = ((value & FontStyle.Bold) != 0),
                    Italic = ((value & FontStyle.Italic) != 0),
                    Strike = ((value & FontStyle.Strikethrough) != 0) ? TextStrike.Single : TextStrike.None
                };
                UpdateTextFormat(textFormat);
            }
        }

        public bool Italic
        {
            get => TextFormat?.Italic ?? false;
            set
            {
                var textFormat = new TextFormat();
                textFormat.Italic = value;
                UpdateTextFormat(textFormat);
            }
        }

        public string Name
        {
            get => TextFormat.FontName;
            set
            {
                var textFormat = new TextFormat();
                textFormat.FontName = value;
                UpdateTextFormat(textFormat);
            }
        }

        public double Size
        {
            get => TextFormat.FontSize;
            set {
                var textFormat = new TextFormat();
                textFormat.FontSize = value;
                UpdateTextFormat(textFormat);
            }
        }

        public double SizeInPixels
        {
            get => GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.PtsToPixels(TextFormat.FontSize);
            set
            {
                var textFormat = new TextFormat();
                // The pixel value is rounded away from zero to an integer before it is converted
                // to points. For example, 14.5 becomes 15 px.
                textFormat.FontSize = GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.PixelsToPts((int)(Math.Round(value, MidpointRounding.AwayFromZero)));
                UpdateTextFormat(textFormat);
            }
        }

        public bool Strikethrough
        {
            // Any strike value other than None counts as struck through.
            get => (int)(TextFormat?.Strike ?? TextStrike.None) != 0;
            set
            {
                var textFormat = new TextFormat();
                if (value)
                {
                    // The flag operations act on a fresh TextFormat, so the result is just Single
                    // or the default strike value.
                    textFormat.Strike |= TextStrike.Single;
                }
                else
                {
                    textFormat.Strike &= ~TextStrike.Single;
                }
                UpdateTextFormat(textFormat);
            }
        }

        public bool Subscript
        {
            // A negative baseline offset counts as subscript.
            get => TextFormat.Baseline < 0;
            set
            {
                var textFormat = new TextFormat();
                if (value)
                {
                    textFormat.SetVerticalAlignment(VerticalTextAlignment.Subscript);
                }
                else
                {
                    // Clearing either subscript or superscript sets the normal baseline, so it
                    // also clears the other one.
                    textFormat.SetVerticalAlignment(VerticalTextAlignment.Baseline);
                }
                UpdateTextFormat(textFormat);
            }
        }

        public bool Superscript
        {
            get => TextFormat.Baseline > 0;
            set
            {
                var textFormat = new TextFormat();
                if (value)
                {
                    textFormat.SetVerticalAlignment(VerticalTextAlignment.Superscript);
                }
                else
                {
                    textFormat.SetVerticalAlignment(VerticalTextAlignment.Baseline);
                }
                UpdateTextFormat(textFormat);
            }
        }

        public UnderlineStyle Underline
        {
            get => TextFormat.m_i();
            set
            {
                var textFormat = new TextFormat();
                switch (value)
                {
                    // The accounting underline styles map to the plain single or double underline.
                    // An unlisted value leaves the underline unset but still sends the update.
                    case UnderlineStyle.None: textFormat.Underline = TextUnderline.None; break;
                    case UnderlineStyle.Single:
                    case UnderlineStyle.SingleAccounting:
                        textFormat.Underline = TextUnderline.Single;
                        break;
                    case UnderlineStyle.Double:
                    case UnderlineStyle.DoubleAccounting:
                        textFormat.Underline = TextUnderline.Double;
                        break;
                    default:
                        break;
                }
                UpdateTextFormat(textFormat);
            }
        }

        public ThemeFont ThemeFont
        {
            get
            {
                var format = TextFormat;
                if (format != null)
                {
                    // The theme font comes back through the out parameter of the render font name
                    // lookup. With no format, the result is ThemeFont.None.
                    format.GetRenderFontName(_workbook, out ThemeFont themeFont);
                    return themeFont;
                }
                return ThemeFont.None;
            }
            set 
            {
                var textFormat = new TextFormat();
                textFormat.m_x(_workbook, value);
                UpdateTextFormat(textFormat);
            }
        }

        public void ApplyFont(Font font)
        {
            var textFormat = new TextFormat();
            // The font's settings are copied into one TextFormat in the workbook's context and
            // applied in a single update.
            textFormat.ApplyFont(_workbook, font);
            UpdateTextFormat(textFormat);
        }
    }
}
