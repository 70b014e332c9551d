/*
 * Renders a barcode layout area onto an RDF page. It fills the background when there is a visible
 * color, shrinks the bounds by the style padding, lets the report item draw itself, then resyncs
 * the render context from the page and draws the border. A separate static routine draws an error
 * message. It snapshots the page with Clone, sets the text state for the caption direction, fills
 * the rectangle, draws the text and then copies the saved text properties back. The color helpers
 * turn HTML-style strings into colors, and one overload falls back to a default and traces the
 * failure instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.BarCodes.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi.Tools;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.SectionReportModel;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;

using Page = GrapeCity.QuaveRen.Document.Section.Page;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
    internal class BarcodeRenderer : ReportItemRenderer
    {
        /// <summary>
        /// Number of twips in one inch, where a twip is one twentieth of a point.
        /// </summary>
        public const float TWIPSPERINCH = 1440;

        public override ControlType GetControlType()
        {
            return ControlType.Barcode;
        }

        /// <summary>
        /// Converts the StringAlignmentEx value to TextAlignment.
        /// </summary>
        private static TextAlignment ToTextAlign(StringAlignmentEx align)
        {
            switch (align)
            {
                case StringAlignmentEx.Near:
                    return TextAlignment.Left;
                case StringAlignmentEx.Far:
                    return TextAlignment.Right;
                // Any value other than Near or Far, including Center itself, maps to centered
                // text.
                default:
                    return TextAlignment.Center;
            }
        }

        public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
        {
            // Items that do not implement IBarcodeRdfRenderer produce no output at all: no
            // background fill and no border.
            if (!(area.ReportItem is IBarcodeRdfRenderer reportItem))
                return;
            // set background color
            var style = area.GetStyle();
            Color backColor = Tools.Utils.GetColor(style.BackgroundColor);
            // The context caches the last background color. The page is only updated when the
            // color differs, which keeps the two in sync.
            if (context.BackColor != backColor)
            {
                context.BackColor = backColor;
                page.BackColor = backColor;
            }
            // Utils.GetColor returns Transparent for a null or empty style color, so a missing
            // background skips the fill here, as does a zero-height box.
            if (backColor != Color.Transparent
                && backColor != System.Drawing.Color.Empty
                && bounds.Height != 0)
            {
                page.FillRect(bounds);
            }
            var innerBounds = bounds;
            // Padding is applied in inches. For example, a 2in-wide box with 0.1in left and right
            // padding is offset by 0.1 and becomes 1.8 wide.
            Tools.Utils.ApplyPadding(style, ref innerBounds);
            // The barcode item draws itself on the page through the renderer interface it
            // implements (IBarcodeRdfRenderer.Render(page, bounds)).
            ((IBarcodeRdfRenderer)reportItem).Render(page, innerBounds);

            // clear the state
            context.Font = null;
            // After the item's own drawing, the context is refreshed from the page's current
            // colors and its font is cleared, so the next renderer sets its font again rather than
            // trusting the cache.
            context.BackColor = page.BackColor;
            context.ForeColor = page.ForeColor;
            // The border uses the original bounds, not the padded ones, so it surrounds the
            // padding.
            RenderBorder(context, area, page, bounds);
        }

        /// <summary>
        /// For 90 or 270 degree directions the text angle is set to 900, and to 0 otherwise.
        /// Vertical captions are centered horizontally, and their caption alignment moves to the
        /// vertical axis: for example, Left becomes Top. The page state is cloned first, and the
        /// twelve text and color properties listed in RestorePageState are written back at the end.
        /// </summary>
        internal static void RenderError(Page page, string message, Color foreColor, Color backColor,
            RectangleF devBgRect, System.Drawing.Font font, Rotation direction, TextAlignment captionAlignment)
        {
            var origin = SavePageState(page);
            var isVertical = direction == Rotation.Rotate90Degrees || direction == Rotation.Rotate270Degrees;
            int scale = isVertical ? 900 : 0;
            // caption alignment
            var hAlign = isVertical ? TextAlignment.Center : captionAlignment;
            var vAlign = isVertical ? ConvertAlignToVAlign(captionAlignment) : VerticalTextAlignment.Middle;
            // set up the page state
            page.CharacterSpacing = 0;
            page.LineSpacing = 0;
            page.TextAngle = scale;
            page.TextRenderHint = TextRenderHint.None;
            page.VerticalTextAlignment = vAlign;
            page.VerticalText = false;
            page.RightToLeft = false;
            page.WrapMode = WrapMode.WordWrap;
            page.TextAlignment = hAlign;
            page.BackColor = backColor;
            // The background is filled before the font and foreground color are set and the text
            // is drawn, so the message sits on top of the fill.
            page.FillRect(devBgRect);
            page.Font = font;
            page.ForeColor = foreColor;
            page.DrawText(message, devBgRect);
            RestorePageState(page, origin);
        }

        /// <summary>
        /// Maps a horizontal caption alignment onto the vertical axis for rotated text. Left goes
        /// to Top and Right to Bottom, and every other value goes to Middle.
        /// </summary>
        private static VerticalTextAlignment ConvertAlignToVAlign(TextAlignment align)
        {
            switch (align)
            {
                case TextAlignment.Left:
                    return VerticalTextAlignment.Top;
                case TextAlignment.Center:
                    return VerticalTextAlignment.Middle;
                case TextAlignment.Right:
                    return VerticalTextAlignment.Bottom;
                default:
                    return VerticalTextAlignment.Middle;
            }
        }

        private static Page SavePageState(Page page)
        {
            return page.Clone() as Page;
        }

        /// <summary>
        /// Only these properties are copied back from the snapshot. Any other page state changed in
        /// between stays as it is.
        /// </summary>
        private static void RestorePageState(Page page, Page originPage)
        {
            page.CharacterSpacing = originPage.CharacterSpacing;
            page.LineSpacing = originPage.LineSpacing;
            page.TextAngle = originPage.TextAngle;
            page.TextRenderHint = originPage.TextRenderHint;
            page.VerticalTextAlignment = originPage.VerticalTextAlignment;
            page.VerticalText = originPage.VerticalText;
            page.RightToLeft = originPage.RightToLeft;
            page.WrapMode = originPage.WrapMode;
            page.TextAlignment = originPage.TextAlignment;
            page.BackColor = originPage.BackColor;
            page.Font = originPage.Font;
            page.ForeColor = originPage.ForeColor;
        }

        /// <summary>
        /// A null or empty string gives Transparent. Otherwise the string goes through
        /// ColorTranslator.FromHtml, and any exception it throws is rewrapped as an
        /// ArgumentException that keeps the original as its inner exception.
        /// </summary>
        private static Color ColorFromString(string color)
        {
            if (string.IsNullOrEmpty(color))
            {
                return Color.Transparent;
            }
            try
            {
                return System.Drawing.ColorTranslator.FromHtml(color);
            }
            catch (Exception e)
            {
                throw new ArgumentException("The value of the color argument is not a valid color.", e);
            }
        }

        /// <summary>
        /// Catches the ArgumentException from the one-argument overload and writes a warning plus
        /// the error message to Trace. It then returns defaultColor instead of propagating.
        /// </summary>
        internal static Color ColorFromString(string color, Color defaultColor)
        {
            try
            {
                return ColorFromString(color);
            }
            catch (ArgumentException e)
            {
                Trace.TraceWarning(string.Format("Conversion of color was failed from string: '{0}', returns default color: {1}", color, defaultColor));
                Trace.TraceError(e.Message);
                return defaultColor;
            }
        }
    }
}
