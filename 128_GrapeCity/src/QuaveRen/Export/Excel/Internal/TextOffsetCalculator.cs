/*
 * Works out how far to shift a text horizontally for skip codes, which are text taking up space
 * before or after the visible string. The widths of the codes at positions 0 and text.Length are
 * measured with the layout service. They are then combined with the alignment, the text width and
 * the rectangle width to choose the shift, with a smaller shift used when the codes don't fit.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
    using System.Collections.Generic;
    using ICore = GrapeCity.QuaveRen.Core;
    using ARDoc = GrapeCity.QuaveRen.Document;
    using ARDocSect = GrapeCity.QuaveRen.Document.Section;
    using ARDocDrawing = GrapeCity.QuaveRen.Document.Drawing;

    internal static class TextOffsetCalculator
    {
        public static float GetXOffsetForSkipCode(IDictionary<int, string> skipCodes, string text, ICore.Document.ITextLayoutService textService, GrapeCity.QuaveRen.Drawing.TextAlignment align, System.Drawing.Font font, float charSpaceWidth, float textWidth, float rectWidth)
        {
            var lfont = font;
            var xSkipStartOffset = 0f;
            // Key 0 marks a code before the text and key text.Length one after it; other keys are
            // ignored. Each code is measured left-aligned, with word wrap, in the full rectangle
            // width.
            if(skipCodes.ContainsKey(0))
            {
                var tmpSkip = skipCodes[0];
                if (!string.IsNullOrEmpty(tmpSkip))
                {
                    xSkipStartOffset = textService.Layout(tmpSkip, lfont, rectWidth, new ICore.Document.TextLayoutParams(GrapeCity.QuaveRen.Drawing.TextAlignment.Left, GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top, GrapeCity.QuaveRen.Drawing.TextJustify.Auto, GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap, true, charSpaceWidth, 0f, false, 0f, false, true)).Size.Width;
                }
            }
            var xSkipEndOffset = 0f;
            if (skipCodes.ContainsKey(text.Length))
            {
                var tmpSkip = skipCodes[text.Length];
                if (!string.IsNullOrEmpty(tmpSkip))
                {
                    xSkipEndOffset = textService.Layout(tmpSkip, lfont, rectWidth, new ICore.Document.TextLayoutParams(GrapeCity.QuaveRen.Drawing.TextAlignment.Left, GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top, GrapeCity.QuaveRen.Drawing.TextJustify.Auto, GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap, true, charSpaceWidth, 0f, false, 0f, false, true)).Size.Width;
                }
            }
            // When neither end has a measurable code there is no shift, whatever the alignment.
            if(xSkipStartOffset == 0 && xSkipEndOffset == 0)
            {
                return 0f;
            }
            var xOffset = 0f;
            switch(align)
            {
                case GrapeCity.QuaveRen.Drawing.TextAlignment.Left:
                case GrapeCity.QuaveRen.Drawing.TextAlignment.Justify:
                    // Left and justified text moves right by the leading code when it fits. Start
                    // 0.5, text 2 and rect 3 give 0.5. With text 2.8 it does not fit, and the
                    // result is 3 - 2.8 = 0.2.
                    if(xSkipStartOffset + textWidth <= rectWidth)
                    {
                        xOffset = xSkipStartOffset;
                    }
                    else
                    {
                        xOffset = rectWidth - textWidth;
                    }
                    break;
                case GrapeCity.QuaveRen.Drawing.TextAlignment.Right:
                    // Right text moves left by the trailing code when it fits: end 0.3 gives -0.3.
                    // Otherwise the result is textWidth - rectWidth.
                    if (xSkipEndOffset + textWidth <= rectWidth)
                    {
                        xOffset = -xSkipEndOffset;
                    }
                    else
                    {
                        xOffset = textWidth - rectWidth;
                    }
                    break;
                case GrapeCity.QuaveRen.Drawing.TextAlignment.Center:
                    // When both codes fit, centered text shifts by half their difference: start
                    // 0.4 and end 0.2 give 0.1. When only the leading code fits, or neither does,
                    // the branches below use the spare width instead.
                    if (xSkipStartOffset + textWidth + xSkipEndOffset <= rectWidth)
                    {
                        xOffset = (xSkipStartOffset - xSkipEndOffset) / 2;
                    }
                    else if (xSkipStartOffset + textWidth <= rectWidth)
                    {
                        xOffset = xSkipStartOffset - (rectWidth - textWidth) / 2;
                    }
                    else
                    {
                        xOffset = (rectWidth - textWidth) / 2;
                    }
                    break;
            }
            // Any alignment not listed returns 0, even when codes were measured.
            return xOffset;
        }
    }
}
