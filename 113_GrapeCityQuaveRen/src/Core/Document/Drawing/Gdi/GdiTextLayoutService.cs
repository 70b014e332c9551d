/*
 * Measures and wraps text with RText on a Graphics over a 1×1 bitmap, one Graphics per thread.
 * Layout, LayoutShrinkToFit and TrimTextLines each copy the same TextLayoutParams settings onto a
 * new RText, then call a different formatting step: wrapping at a width, shrinking the font to fit
 * a box, or trimming lines to a height. Each returns the lines and the paragraph size, and Layout
 * and LayoutShrinkToFit add logical lines for justified text. GetLineHeight computes a line height
 * from font family metrics.
 */
using GdiDrawing = System.Drawing;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Adapters;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text;
using GrapeCity.QuaveRen.Document.Section;
using System;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi
{
    public sealed class GdiTextLayoutService : ITextLayoutService, ITextLineHeightService
    {
        private GdiTextLayoutService()
        {
        }

        /// <summary>
        /// Points per inch; GetLineHeight divides by it to turn points into inches.
        /// </summary>
        internal const float INCHTOPOINT = 72.0f;

        public static readonly ITextLayoutService Instance = new GdiTextLayoutService();

        /// <summary>
        /// Shared zero-length result for null or empty text.
        /// </summary>
        private static readonly string[] EmptyLines = new string[0];

        /// <summary>
        /// ThreadStatic gives each thread its own Graphics, created lazily by G on that thread's
        /// first use.
        /// </summary>
        [ThreadStatic]
        private static GdiDrawing.Graphics _g;
        /// <summary>
        /// One bitmap backs every thread's Graphics; the lock in G serializes the
        /// Graphics.FromImage calls on it.
        /// </summary>
        private static GdiDrawing.Bitmap _b = new GdiDrawing.Bitmap(1, 1);
        private static GdiDrawing.Graphics G
        {
            get
            {
                if (ReferenceEquals(_g, null))
                {
                    // _g is per thread, so only creating it over the shared bitmap needs the lock.
                    lock (_b)
                    {
                        _g = GdiDrawing.Graphics.FromImage(_b);
                    }
                }
                return _g;
            }
        }

        public TextLayoutResult Layout(string text, GrapeCity.QuaveRen.Document.Drawing.Font font, float width, TextLayoutParams descriptor)
        {
            if (string.IsNullOrEmpty(text))
            {
                // Null or empty text skips layout entirely: no lines, an empty size and no logical
                // lines.
                return new TextLayoutResult(EmptyLines, GdiDrawing.SizeF.Empty, null);
            }
            var layout = new RText(text, font.ToGdi(), GdiDrawing.Color.Black);
            // The cache lives only for this call, on top of the thread's Graphics.
            using var gcache = new GraphicsCache(G);
            layout.Alignment = descriptor.HorizontalAlignment;
            layout.VertAlignment = descriptor.VerticalAlignment;
            layout.Kinsoku = descriptor.EnableKinsoku;
            layout.Padding = descriptor.Padding.ToGdiPadding();
            layout.MultiLine = descriptor.MultiLine;
            layout.TextJustify = descriptor.TextJustify;
            layout.VerticalText = descriptor.IsVertical;
            layout.CharacterSpacing = descriptor.CharacterSpacing;
            layout.LineSpacing = descriptor.LineSpacing;
            layout.RightToLeft = descriptor.IsRtl;
            layout.WrapMode = descriptor.WrapMode;
            layout.TextAngle = descriptor.TextAngle;

            // Lines and size are read only after formatting at this width.
            layout.FormatText(gcache, width);

            // Logical lines are computed only for justified text and passed as null otherwise.
            return new TextLayoutResult(layout.GetLines(), layout.GetParagraphSize(gcache, width),
                descriptor.HorizontalAlignment == TextAlignment.Justify ? layout.GetLogicalLines(0) : null);
        }

        public TextLayoutResult LayoutShrinkToFit(string text, GrapeCity.QuaveRen.Document.Drawing.Font font, float width, float height, TextLayoutParams descriptor, out float fontSize)
        {
            // Set before the empty check so that empty text reports the original size.
            fontSize = font.Size;

            if (string.IsNullOrEmpty(text))
            {
                return new TextLayoutResult(EmptyLines, GdiDrawing.SizeF.Empty, null);
            }
            var gdiFont = font.ToGdi();
            var layout = new RText(text, gdiFont, GdiDrawing.Color.Black);
            using var gcache = new GraphicsCache(G);
            layout.Alignment = descriptor.HorizontalAlignment;
            layout.VertAlignment = descriptor.VerticalAlignment;
            layout.Kinsoku = descriptor.EnableKinsoku;
            layout.Padding = descriptor.Padding.ToGdiPadding();
            layout.MultiLine = descriptor.MultiLine;
            layout.TextJustify = descriptor.TextJustify;
            layout.VerticalText = descriptor.IsVertical;
            layout.CharacterSpacing = descriptor.CharacterSpacing;
            layout.LineSpacing = descriptor.LineSpacing;
            layout.RightToLeft = descriptor.IsRtl;
            layout.WrapMode = descriptor.WrapMode;
            layout.TextAngle = descriptor.TextAngle;

            // The returned font is the one the text was finally formatted with; its size goes out
            // through fontSize.
            var outputFont = layout.FormatTextShrinkToFit(gcache, gdiFont, width, height);
            fontSize = outputFont.Size;

            return new TextLayoutResult(layout.GetLines(), layout.GetParagraphSize(gcache, width),
                descriptor.HorizontalAlignment == TextAlignment.Justify ? layout.GetLogicalLines(0) : null);
        }

        public TextLayoutResult TrimTextLines(string text, GrapeCity.QuaveRen.Document.Drawing.Font font, float width, float height, TextLayoutParams descriptor)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new TextLayoutResult(EmptyLines, GdiDrawing.SizeF.Empty, null);
            }
            var layout = new RText(text, font.ToGdi(), GdiDrawing.Color.Black);
            // For 90 and 270 degrees the box is turned, so width and height swap before layout.
            // E.g. width 200 and height 50 at 90 degrees lay out at width 50 with height 200.
            var rotated = descriptor.TextAngle == 90 || descriptor.TextAngle == 270;
            if (rotated)
            {
                var temp = width;
                width = height;
                height = temp;
            }
            // ClipHeight caps the height only for unrotated text and only when it is positive:
            // height 100 with ClipHeight 40 gives 40, and with ClipHeight 0 gives 100.
            var availableHeight = rotated ? height : descriptor.ClipHeight > 0 ? Math.Min(height, descriptor.ClipHeight) : height;
            using var gcache = new GraphicsCache(G);
            // Any alignment other than Justify is laid out as Left for trimming.
            layout.Alignment = descriptor.HorizontalAlignment == TextAlignment.Justify
                ? descriptor.HorizontalAlignment
                : TextAlignment.Left;
            layout.VertAlignment = descriptor.VerticalAlignment;
            layout.Kinsoku = descriptor.EnableKinsoku;
            layout.Padding = descriptor.Padding.ToGdiPadding();
            layout.MultiLine = descriptor.MultiLine;
            layout.TextJustify = descriptor.TextJustify;
            layout.VerticalText = descriptor.IsVertical;
            layout.CharacterSpacing = descriptor.CharacterSpacing;
            layout.LineSpacing = descriptor.LineSpacing;
            layout.RightToLeft = descriptor.IsRtl;
            layout.WrapMode = descriptor.WrapMode;
            layout.TextAngle = descriptor.TextAngle;
            layout.FormatTextAndTrim(gcache, width, descriptor.ClipStart, availableHeight);
            // No logical lines are returned here, even for justified text.
            return new TextLayoutResult(layout.GetLines(), layout.GetParagraphSize(gcache, width),
                logical: null);
        }
        public float GetLineHeight(GrapeCity.QuaveRen.Document.Drawing.Font font)
        {
            var gdiFont = font.ToGdi();
            var family = gdiFont.FontFamily;
            //GetLineSpacing() and GetEmHeight() use the same design units of the family, so their ratio scales the size in points.
            var gdiEmHeight = family.GetLineSpacing(gdiFont.Style);
            var royalEmHeight = font.SizeInPoints;
            // The result is in inches: line spacing 2400 and em height 2000 design units at 12 pt
            // give 1.2 × 12 = 14.4 pt, or 0.2 inch.
            return ((float)gdiEmHeight / (float)family.GetEmHeight(gdiFont.Style) * royalEmHeight) / INCHTOPOINT;
        }
    }
}
