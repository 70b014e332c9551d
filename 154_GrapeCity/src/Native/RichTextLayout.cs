using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Native;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Rich text laid out by WindowsGraphics.LayoutRichText: the measured blocks (horizontal
    /// TextBlock or vertical VerticalTextBlock, in text order) and the lines that group them. Each
    /// text block owns a WindowsFont; DisposeTextBlockFonts hands them back after measuring, and
    /// drawing then makes each run's font again.
    /// </summary>
    public class RichTextLayout : System.IDisposable
    {
        internal RichText Text;
        internal Rect _rect;
        internal WindowsGraphics.TextPaintingData _textPainting;
        internal bool _releasedFonts;
        internal SizeInt Size;
        private DynamicArray<TextBlockLine> _lines;
        private DynamicArray<TextBlock> _textBlocks;
        private DynamicArray<VerticalTextBlock> _verticalTextBlocks;
        private readonly bool _isHorizontal;

        internal RichTextLayout(RichText text, ref Rect rect, ref WindowsGraphics.TextPaintingData textPainting, DynamicArray<TextBlockLine> lines, DynamicArray<TextBlock> textBlocks, SizeInt size)
        {
            Text = text;
            _rect = rect;
            _textPainting = textPainting;
            _lines = lines;
            _textBlocks = textBlocks;
            Size = size;
            _isHorizontal = true;
        }

        internal RichTextLayout(RichText text, ref Rect rect, ref WindowsGraphics.TextPaintingData textPainting, DynamicArray<TextBlockLine> lines, DynamicArray<VerticalTextBlock> textBlocks, SizeInt size)
        {
            Text = text;
            _rect = rect;
            _textPainting = textPainting;
            _lines = lines;
            _verticalTextBlocks = textBlocks;
            Size = size;
        }

        internal int LineCount => _lines._size;

        internal TextBlockLine GetTextBlockLine(int index) => _lines._innerArray[index];

        internal TextBlock this[int index] => _textBlocks._innerArray[index];

        internal VerticalTextBlock GetVerticalTextBlock(int index) => _verticalTextBlocks._innerArray[index];

        internal bool IsHorizontalText() => _isHorizontal;

        /// <summary>
        /// Hands the text blocks' fonts back to their graphics, once for each font BuildTextBlocks
        /// got: the layout's copies share their block's font (the rest of a run split at a line end,
        /// inserted right after it with the same run and font; a trailing line break repeated as an
        /// extra line), so they are not handed back again. Later drawing makes the fonts again from
        /// the runs (_releasedFonts).
        /// </summary>
        internal void DisposeTextBlockFonts()
        {
            if (_releasedFonts)
                return;
            _releasedFonts = true;
            var lineBreaks = new System.Collections.Generic.HashSet<int>();
            WindowsFont previousFont = null;
            int previousRun = 0;
            bool previousIsRun = false;
            int count = _isHorizontal ? _textBlocks._size : _verticalTextBlocks._size;
            for (int i = 0; i < count; i++)
            {
                WindowsFont font;
                RichTextBlockType type;
                int runIndex, start;
                if (_isHorizontal)
                {
                    ref var block = ref _textBlocks._innerArray[i];
                    font = block.Font; type = block.Type; runIndex = block.RunIndex; start = block.Start;
                    block.Font = null;
                }
                else
                {
                    ref var block = ref _verticalTextBlocks._innerArray[i];
                    font = block.Font; type = block.Type; runIndex = block.RunIndex; start = block.Start;
                    block.Font = null;
                }
                bool copy = type == RichTextBlockType.Run
                    ? previousIsRun && ReferenceEquals(font, previousFont) && runIndex == previousRun
                    : type == RichTextBlockType.LineBreak && !lineBreaks.Add(start);
                if (font != null && !copy)
                    font.Dispose();
                previousFont = font;
                previousRun = runIndex;
                previousIsRun = type == RichTextBlockType.Run;
            }
        }

        public void Dispose()
        {
            DisposeTextBlockFonts();
        }

        /// <summary>
        /// A line of blocks Index to Index2 (both included). Baseline is the line's baseline y for
        /// horizontal text; for vertical text it is half the column's width.
        /// </summary>
        internal struct TextBlockLine
        {
            public int Index;
            public int Index2;
            public int Baseline;

            public TextBlockLine(int index, int index2, int baseline)
            {
                Index = index;
                Index2 = index2;
                Baseline = baseline;
            }
        }

        /// <summary>
        /// One measured piece of horizontal rich text: characters Start..End of run RunIndex
        /// (negative: a default-font gap), a line break, or a picture. Bounds is the measured box,
        /// moved in place by the layout. The script values are the regular (unscaled) font's:
        /// BaselineOffset shifts a superscript up (negative) or a subscript down.
        /// </summary>
        internal struct TextBlock
        {
            public RichTextBlockType Type;
            public int RunIndex;
            public int Start;
            public int Length;
            public Rect Bounds;
            public WindowsFont Font;
            public VerticalTextAlignment VerticalAlignment;
            public int BaselineOffset;
            public int RegularAscent;
            public int RegularDecent;
            public int RegularExternalLeading;
            public UnderlineStyle Underline;
            public int ArgbColor;
            public int BreakCount;
            public int Justification;
            public int ItalicOverhang;
            public Graphic Picture;

            public TextBlock(int runIndex, int start, int length, Rect bounds, WindowsFont font, VerticalTextAlignment verticalAlignment,
                int baselineOffset, int regularAscent, int regularDecent, int regularExternalLeading, UnderlineStyle underline, int argbColor, int type)
            {
                Type = (RichTextBlockType)type;
                RunIndex = runIndex;
                Start = start;
                Length = length;
                Bounds = bounds;
                Font = font;
                VerticalAlignment = verticalAlignment;
                BaselineOffset = baselineOffset;
                RegularAscent = regularAscent;
                RegularDecent = regularDecent;
                RegularExternalLeading = regularExternalLeading;
                Underline = underline;
                ArgbColor = argbColor;
                BreakCount = 0;
                Justification = 0;
                ItalicOverhang = 0;
                Picture = null;
            }

            /// <summary>An inline picture at text position start, sized by its pixel size times scale.</summary>
            public TextBlock(Graphic picture, int start, double scale)
                : this(-1, start, 1, new Rect(0, 0, (int)System.Math.Round(picture.Width * scale, System.MidpointRounding.AwayFromZero),
                    (int)System.Math.Round(picture.Height * scale, System.MidpointRounding.AwayFromZero)), null, VerticalTextAlignment.Baseline,
                    0, 0, 0, 0, UnderlineStyle.None, 0, (int)RichTextBlockType.Picture)
            {
                Picture = picture;
            }

            /// <summary>The last character's index.</summary>
            public int End => Start + Length - 1;

            /// <summary>
            /// The block's height above its baseline: its own font's ascent, raised by a
            /// superscript offset (negative) or lowered by a subscript one.
            /// </summary>
            public int TopHeight => Font.GetAscent() - BaselineOffset;
        }

        /// <summary>
        /// One piece of vertical (stacked) rich text: the characters Start..End drawn one under
        /// another, CharHeight apart, from (X, Y). The other fields are as in TextBlock.
        /// </summary>
        internal struct VerticalTextBlock
        {
            public RichTextBlockType Type;
            public int RunIndex;
            public int Start;
            public int Length;
            public int X;
            public int Y;
            public int CharHeight;
            public WindowsFont Font;
            public VerticalTextAlignment VerticalAlignment;
            public int BaselineOffset;
            public int RegularAscent;
            public int RegularDecent;
            public int RegularExternalLeading;
            public UnderlineStyle Underline;
            public int ArgbColor;
            public int BreakCount;
            public int Justification;

            public VerticalTextBlock(int runIndex, int start, int length, int charHeight, WindowsFont font, VerticalTextAlignment verticalAlignment,
                int baselineOffset, int regularAscent, int regularDecent, int regularExternalLeading, UnderlineStyle underline, int argbColor, int type)
            {
                Type = (RichTextBlockType)type;
                RunIndex = runIndex;
                Start = start;
                Length = length;
                X = 0;
                Y = 0;
                CharHeight = charHeight;
                Font = font;
                VerticalAlignment = verticalAlignment;
                BaselineOffset = baselineOffset;
                RegularAscent = regularAscent;
                RegularDecent = regularDecent;
                RegularExternalLeading = regularExternalLeading;
                Underline = underline;
                ArgbColor = argbColor;
                BreakCount = 0;
                Justification = 0;
            }

            /// <summary>The last character's index.</summary>
            public int End => Start + Length - 1;

            /// <summary>The step from one character to the next down the column.</summary>
            public int PaintCharHeight => CharHeight;

            /// <summary>The column length of the block's characters.</summary>
            public int PaintHeight => PaintCharHeight * Length;
        }
    }
}
