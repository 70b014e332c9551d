using System;
using System.Drawing;
using System.Drawing.Text;

using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
    /// <summary>
    /// Text renderer that makes its content fit the output box, either by shrinking the font or by
    /// scaling the drawing transform.
    /// </summary>
    class RTextWithAutoFit : RText
    {
        public RTextWithAutoFit(string text, Font font, Color textColor)
            : base(text, font, textColor)
        {
        }

        /// <summary>
        /// Measures the unscaled text block: width is the widest line, height is the sum of line
        /// heights plus line spacing between counted lines.
        /// </summary>
        private SizeF MeasureContent(GraphicsCache cache)
        {
            var w = 0f;
            var h = 0f;

            Graphics graphics = cache.Graphics;
            // An unbounded layout box, so measuring never wraps or clips a line.
            RectangleF layoutRect = new RectangleF(0, 0, float.MaxValue, float.MaxValue);

            // calculate text dimensions
            int lines = 0;
            bool isStarted = false;
            int lineHeight = Font.Height;

            // Works on a clone so that setting measurable ranges does not change the shared format
            // held by the cache.
            using (StringFormat strFormatMeasure = (StringFormat)cache.StringFormat.Clone())
            {
                // Walks from the last line up, so blank lines at the end are skipped until the
                // first non-blank line is met; blank lines between text lines are still counted.
                for (int i = m_lines.Count - 1; i >= 0; --i)
                {
                    string lineText = m_lines[i].GetText().Trim();

                    if (lineText.Length == 0 && !isStarted)
                        continue;

                    isStarted = true;
                    ++lines;

                    CharacterRange[] characterRanges = {
                            new CharacterRange(0, lineText.Length)
                        };
                    strFormatMeasure.SetMeasurableCharacterRanges(characterRanges);

                    Region[] regions = graphics.MeasureCharacterRanges(lineText, Font, layoutRect, strFormatMeasure);
                    // When nothing can be measured, the line still takes up one font line height.
                    if (regions.Length == 0)
                    {
                        h += lineHeight;
                        continue;
                    }

                    RectangleF bounds = regions[0].GetBounds(graphics);

                    // Extra character spacing is not part of the GDI+ measurement, so it is added
                    // to the line width here.
                    if (CharacterSpacing != 0)
                        bounds.Width += MeasureCharacterSpacing(cache, lineText, _characterSpacing);

                    if (bounds.Width > w)
                        w = bounds.Width;

                    h += bounds.Height;
                }
            }   // disposing of cloned stringformat

            // add line spacing size
            if (LineSpacing != 0 && lines > 1)
                h += (lines - 1) * LineSpacing * cache.DpiY;

            return new SizeF(w, h);
        }

        protected override void RenderImpl(GraphicsCache cache, RectangleF outRect)
        {
            // Set before the base render so that render sees the multi-paragraph mode this class
            // uses.
            MultiParagraphProcessing = true;
            base.RenderImpl(cache, outRect);
        }

        /// <summary>
        /// Format text for AutoFit mode
        /// </summary>
        /// <param name="cache">The graphic cache.</param>
        /// <param name="outRect">The out rect.</param>
        /// <param name="outRectDev">The out rect dev.</param>
        public override void FormatText(GraphicsCache cache, RectangleF outRect, ref RectangleF outRectDev)
        {
            MultiParagraphProcessing = true;
            Graphics g = cache.Graphics;
            // Only wrapped, justified text shrinks the font; every other case is scaled through
            // the transform below.
            if (!((_wrapMode == WrapMode.NoWrap || _align != TextAlignment.Justify)))
            {
                Font = FormatTextShrinkToFit(cache, Font, outRect.Width, outRect.Height, false);
                return;
            }

            // Lays the text out with unlimited width, so each paragraph stays on one line before
            // it is measured.
            FormatText(cache, Font, float.MaxValue, false);

            SizeF layoutSize = outRectDev.Size;
            SizeF textSize = MeasureContent(cache);

            float scale = 1;

            // An empty measured size leaves the scale at 1, so nothing is transformed.
            if (!textSize.IsEmpty)
            {

                // There is a bug in GDI+ where doing ScaleTransform less
                // then about 2^-14 causes the drawing to become corrupted.
                if (Font.Size > 2)
                    scale = Math.Min(layoutSize.Width / textSize.Width, layoutSize.Height / textSize.Height);

                // Width or height of text may differ for several pixels against original rectangle due to calculations or quantization errors
                scale = Math.Max(scale, 2 / Font.Size);
            }

            // Scale is less than 1 because text content doesn't fit and we need 
            // to shrink text to field size
            if (scale < 1)
            {
                // This changes the transform on the cache graphics, so it is still in force for
                // the drawing that follows.
                g.ScaleTransform(scale, scale);

                // Scaling also moves the origin. Adding 1/scale - 1 times the position puts the
                // box back in place, e.g. scale 0.5 gives 1, so X 100 becomes 200 in scaled units
                // and lands on 100 again.
                float quantErrFix = 1 / scale - 1;

                // Adding 0.5 rounds to the nearest pixel when the position is quantized.
                float scaledX = outRectDev.X * quantErrFix + 0.5f;
                // Centred and right-aligned text is moved by half or all of the box width freed by
                // the shrink.
                if (Alignment == TextAlignment.Center)
                    scaledX += layoutSize.Width * quantErrFix / 2.0f;
                else if (Alignment == TextAlignment.Right)
                    scaledX += layoutSize.Width * quantErrFix;

                float scaledY = outRectDev.Y * quantErrFix + 0.5f;
                // Top alignment needs no extra vertical shift.
                switch (VertAlignment)
                {
                    case VerticalTextAlignment.Middle:
                        scaledY += layoutSize.Height * quantErrFix / 2.0f;
                        break;
                    case VerticalTextAlignment.Bottom:
                        scaledY += layoutSize.Height * quantErrFix;
                        break;
                }

                // We have to apply transform to make sure that text
                // rendering is properly quantized after scaling.
                g.TranslateTransform(scaledX, scaledY);
            }
        }
    }


}
