using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Linq;

namespace C1.Win.Drawing
{
    /// <summary>
    /// Draws text through GDI+ with parts of it filled by a highlight brush, and measures where
    /// character ranges fall inside a layout rectangle.
    /// </summary>
    internal class StringRendererGDIPlus : StringRendererBase
    {
        #region highlight substring

        /// <summary>
        /// Draws a text string in the specified rectangle with highlighted part of the string using the specified <see cref="Font"/>, <see cref="Brush"/> and <see cref="StringFormat"/> objects. 
        /// </summary>
        /// <param name="graphics">The graph to draw the text.</param>
        /// <param name="font">The font to draw the text.</param>
        /// <param name="stringFormat">The string format used to draw the text.</param>
        /// <param name="foreBrush">The text fore brush.</param>
        /// <param name="bounds">The region to draw the text.</param>
        /// <param name="text">The text.</param>
        /// <param name="highlightBrush">The highlight brush.</param>
        /// <param name="substring">The part of the text string to highlight.</param>
        /// <param name="substringStartIndex">The index of the substring start character in the text string.</param>
        public static void HighlightSubstring(Graphics graphics, Font font, StringFormat stringFormat, Brush foreBrush, Rectangle bounds, string text,
                Brush highlightBrush, string substring, int substringStartIndex)
        {
            // A null or empty substring becomes a zero-length range, so nothing is highlighted but
            // the text is still drawn.
            var substringLength = string.IsNullOrEmpty(substring) ? 0 : substring.Length;
            HighlightSubstring(graphics, font, stringFormat, foreBrush, bounds, text, highlightBrush, new List<CharacterRange>() { new CharacterRange(substringStartIndex, substringLength) });
        }

        /// <summary>
        /// Draws a text string in the specified rectangle with highlighted part of the string using the specified <see cref="Font"/>, <see cref="Brush"/> and <see cref="StringFormat"/> objects. 
        /// </summary>
        /// <param name="graphics">The graph to draw the text.</param>
        /// <param name="font">The font to draw the text.</param>
        /// <param name="stringFormat">The string format used to draw the text.</param>
        /// <param name="foreBrush">The text fore brush.</param>
        /// <param name="bounds">The region to draw the text.</param>
        /// <param name="text">The text.</param>
        /// <param name="highlightBrush">The highlight brush.</param>
        /// <param name="substringRanges">The ranges of the part of the text string to highlight.</param>
        public static void HighlightSubstring(Graphics graphics, Font font, StringFormat stringFormat, Brush foreBrush, Rectangle bounds, string text,
            Brush highlightBrush, IList<CharacterRange> substringRanges)
        {
            // Empty text draws nothing at all, not even the highlight.
            if (string.IsNullOrEmpty(text))
                return;
            // Graphics.Clip returns a copy of the current clip region, so it can be restored after
            // each fill and must be disposed here.
            var saveClip = graphics.Clip;
            var substringBounds = MeasureSubstring(graphics, font, stringFormat, bounds, text, substringRanges);
            for (int i = 0; i < substringBounds.Length; i++)
            {
                // Clipping to each rectangle keeps the fill inside the measured scan; the clip is
                // restored right after so the next rectangle and the text are not cut off.
                graphics.SetClip(substringBounds[i]);
                graphics.FillRectangle(highlightBrush, substringBounds[i]);
                graphics.Clip = saveClip;
            }

            graphics.Clip = saveClip;

            // The text goes on after the highlight so the fill lies behind the glyphs rather than
            // covering them.
            graphics.DrawString(text, font, foreBrush, bounds, stringFormat);

            saveClip?.Dispose();
        }

        /// <summary>
        /// Measure the specified substring range in the text using the specified <see cref="Font"/>, <see cref="Brush"/> and <see cref="StringFormat"/> objects. 
        /// </summary>
        /// <param name="graphics">The graph to draw the text.</param>
        /// <param name="font">The font to draw the text.</param>
        /// <param name="stringFormat">The string format used to draw the text.</param>
        /// <param name="bounds">The region to limit the text.</param>
        /// <param name="text">The text to measure.</param>
        /// <param name="substring">The part of the text string to highlight.</param>
        /// <param name="substringStartIndex">The index of the substring start character in the text string.</param>
        /// <returns>
        /// The bounding box of the substring in the text.
        /// </returns>
        public static Rectangle[] MeasureSubstring(Graphics graphics, Font font, StringFormat stringFormat,
                Rectangle bounds, string text, string substring, int substringStartIndex)
        {
            // An empty text or substring yields an empty array rather than one zero-length range.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(substring))
                return new Rectangle[0];

            return MeasureSubstring(graphics, font, stringFormat, bounds, text, new List<CharacterRange>() { new CharacterRange(substringStartIndex, substring.Length) });
        }

        /// <summary>
        /// Measure the specified substring range in the text using the specified <see cref="Font"/>, <see cref="Brush"/> and <see cref="StringFormat"/> objects. 
        /// </summary>
        /// <param name="graphics">The graph to draw the text.</param>
        /// <param name="font">The font to draw the text.</param>
        /// <param name="stringFormat">The string format used to draw the text.</param>
        /// <param name="bounds">The region to limit the text.</param>
        /// <param name="text">The text to measure.</param>
        /// <param name="substringStartIndex">The index of the substring start character in the text string.</param>
        /// <param name="substringLength">The substring length.</param>
        /// <returns>
        /// The bounding box of the substring in the text.
        /// </returns>
        public static Rectangle[] MeasureSubstring(Graphics graphics, Font font, StringFormat stringFormat,
            Rectangle bounds, string text, int substringStartIndex, int substringLength)
        {
            return MeasureSubstring(graphics, font, stringFormat, bounds, text, new List<CharacterRange>() { new CharacterRange(substringStartIndex, substringLength) });
        }

        /// <summary>
        /// Measure the specified substring range in the text using the specified <see cref="Font"/>, <see cref="Brush"/> and <see cref="StringFormat"/> objects. 
        /// </summary>
        /// <param name="graphics">The graph to draw the text.</param>
        /// <param name="font">The font to draw the text.</param>
        /// <param name="stringFormat">The string format used to draw the text.</param>
        /// <param name="bounds">The region to limit the text.</param>
        /// <param name="text">The text to measure.</param>
        /// <param name="substringRanges">The ranges of the part of the text string to highlight.</param>
        /// <returns>
        /// The bounding box of the substring in the text.
        /// </returns>
        public static Rectangle[] MeasureSubstring(Graphics graphics, Font font, StringFormat stringFormat,
            Rectangle bounds, string text, IList<CharacterRange> substringRanges)
        {
            // Any range running past the end of the text, or with a negative start or length,
            // makes the whole call return an empty array. For example, text "abc" with range (2,
            // 2) ends at 4 > 3 and is rejected.
            if (string.IsNullOrEmpty(text) || substringRanges == null || substringRanges.Count == 0 ||
                substringRanges.Any(s => s.First + s.Length > text.Length || s.First < 0 || s.Length < 0))
                return new Rectangle[0];

            // This overwrites the measurable ranges on the caller's StringFormat, so the format
            // keeps them after the call. GDI+ limits how many ranges one format may hold.
            stringFormat.SetMeasurableCharacterRanges(substringRanges.ToArray());

            // One Region comes back per range, in the same order as the ranges.
            var characterRegions = graphics.MeasureCharacterRanges(text, font, bounds, stringFormat);

            Rectangle[] rs;
            using (Matrix m = new Matrix())
            {
                // A range that wraps over lines yields several scan rectangles, so the result can
                // hold more rectangles than ranges. Truncate drops the fractions: 10.7 becomes 10.
                rs = characterRegions.SelectMany(x => x.GetRegionScans(m)).Select(r => Rectangle.Truncate(r)).ToArray();
            }

            // Each Region holds a GDI+ handle and is disposed once its scans are read.
            characterRegions.ToList().ForEach(r => r.Dispose());

            return rs;
        }
        #endregion
    }
}
