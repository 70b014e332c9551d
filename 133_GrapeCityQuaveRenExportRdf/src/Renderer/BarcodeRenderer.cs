/*
 * Draws a barcode report item onto an RDF page. It fills the item's background, shrinks the bounds
 * by the style padding, and then lets the barcode draw itself through a factory that builds a page
 * drawing device carrying the caption alignment, font, colour and rotation. If the barcode reports
 * an error, the message is drawn in its place. The page's text settings are changed for that
 * message and then copied back from a clone taken beforehand. Afterwards the context's font and
 * colours are realigned with the page, and the border is drawn last.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.BarCodes.Drawing;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.RenriNo;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
    /// <summary>
    /// Renderer chosen for ControlType.Barcode; the drawing itself is delegated to the report item
    /// when it implements IBarcodeRdfRenderer.
    /// </summary>
    internal class BarcodeRenderer : ReportItemRenderer
    {
        /// <summary>
        /// Twips per inch; Utils.FromTwipsToPixels divides by this value.
        /// </summary>
        public const float TWIPSPERINCH = 1440F;

        public override ControlType GetControlType()
        {
            return ControlType.Barcode;
        }

        #region Conversion helpers

        /// <summary>
        /// Near maps to Left and Far maps to Right; Center, and any other value, maps to Center.
        /// </summary>
        private static TextAlignment ToTextAlign(GrapeCity.QuaveRen.Drawing.StringAlignmentEx align)
        {
            switch (align)
            {
                case GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Near:
                    return Document.Section.TextAlignment.Left;
                case GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Far:
                    return Document.Section.TextAlignment.Right;
                default:
                    return Document.Section.TextAlignment.Center;
            }
        }

        #endregion

        public override void RenderContents(Tools.RdfRenderContext context, ILayoutArea area, Document.Section.Page page, System.Drawing.RectangleF bounds)
        {
            // Items that are not IBarcodeRdfRenderer return before anything is drawn, so they get
            // neither background nor border.
            if (!(area.ReportItem is IBarcodeRdfRenderer barcode))
                return;
            var style = area.GetStyle();
            var backColor = Utils.GetColor(style.BackgroundColor);
            // The page colour is assigned only when the context's cached colour differs, which
            // keeps the two in step without redundant page calls.
            if (context.BackColor != backColor)
            {
                context.BackColor = backColor;
                page.BackColor = backColor;
            }
            // FillRect paints with the page's current back colour, so the fill is skipped for
            // transparent or empty colours and for zero-height bounds.
            if (backColor != Color.Transparent && backColor != Color.Empty && bounds.Height != 0L)
            {
                page.FillRect(bounds);
            }
            // Padding shrinks a copy of the bounds for the barcode alone; the background, error
            // message and border keep the full unpadded bounds.
            var mbounds = bounds;
            Utils.ApplyPadding(style, ref mbounds);
            Rotation direction = barcode.Rotation;
            var font = barcode.FontInfo.ToRenriNo();
            var textAlignment = ToTextAlign(barcode.CaptionAlignment);
            var color = ColorExtension.ToColor(barcode.StyleEvaluator.Color);
            // An unset style colour becomes Transparent before it is passed to the drawing device.
            color = color == Color.Empty ? Color.Transparent : color;
            // The barcode calls the first lambda to get a fresh drawing device over this page, and
            // the second when it fails; the error path draws the message in black on a transparent
            // background over the full bounds.
            barcode.Render(
                b => new PageDrawingDevice(page.TextLayoutService, new DrawCanvas(Core.Document.DeviceInfo.Default, page.TextLayoutService,
                                page.ImageConverterService, page), textAlignment, font, color, direction, b),
                mbounds,
                (message, c1, c2, st) =>
                {
                    RenderError(page, message, Color.Black, Color.Transparent, bounds, font,
                        direction, textAlignment);
                });
            // Clearing the font and copying the page colours forces later renderers to re-apply
            // their font and to compare colours against what the page now holds.
            context.Font = null;
            context.BackColor = page.BackColor;
            context.ForeColor = page.ForeColor;
            RenderBorder(context, area, page, bounds);
        }

        /// <summary>
        /// Draws an error message over devBgRect with temporary text settings and leaves the page's
        /// text state as it found it.
        /// </summary>
        internal static void RenderError(Page page, string message, Color foreColor,
                                Color backColor, RectangleF devBgRect,
                                Document.Drawing.Font font, Rotation direction, TextAlignment captionAlignment)
        {
            // The clone serves only as a record of the original values for RestorePageState.
            var originPage = SavePageState(page);

            // Only 90 and 270 degree rotations draw the caption at 90 degrees; there the
            // horizontal caption alignment becomes a vertical one, with the text centred across.
            var needChangeRotation = direction == Rotation.Rotate90 || direction == Rotation.Rotate270;
            var angle = needChangeRotation ? 900 : 0;

            // Example: Rotate90 with a Left caption gives valign Top and halign Center; with no
            // rotation, a Right caption gives halign Right and valign Middle.
            var valign = needChangeRotation
                ? ConvertAlignToVAlign(captionAlignment) : VerticalTextAlignment.Middle;

            var halign = needChangeRotation
                ? TextAlignment.Center
                : captionAlignment;

            // Every text property is set explicitly, so spacing, wrapping or direction left on the
            // page by earlier text cannot alter the message layout.
            page.CharacterSpacing = 0;
            page.LineSpacing = 0;
            page.TextAngle = angle;
            page.TextRenderHint = TextRenderHint.Standard;
            page.VerticalTextAlignment = valign;
            page.VerticalText = false;
            page.RightToLeft = false;
            page.WrapMode = WrapMode.Word;
            page.TextAlignment = halign;

            // The rectangle is filled before the text is drawn; the barcode path passes
            // Transparent here.
            page.BackColor = backColor;
            page.FillRect(devBgRect);
            page.Font = font;
            page.ForeColor = foreColor;
            page.DrawText(message, devBgRect);

            RestorePageState(page, originPage);
        }

        /// <summary>
        /// Left maps to Top, Center to Middle and Right to Bottom; any other alignment, such as
        /// Justify, falls back to Middle.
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
            }
            return VerticalTextAlignment.Middle;
        }

        /// <summary>
        /// Saves clone state of the page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>The page object.</returns>
        private static Page SavePageState(Page page)
        {
            return page.Clone() as Page;
        }

        /// <summary>
        /// Restores page's state from origin page state.
        /// </summary>
        private static void RestorePageState(Page page, Page originPage)
        {
            // Restores exactly the twelve properties RenderError sets, so any property newly set
            // there must also be copied back here.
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
        /// Null or empty input gives Transparent, and a parse failure is rethrown as
        /// ArgumentException with the original exception kept as inner.
        /// </summary>
        private static Color ColorFromString(string color)
        {
            if (string.IsNullOrEmpty(color))
                return Color.Transparent;
            try
            {
                return ColorExtension.ToColor(color);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("The value of the color argument is not a valid color.", ex);
            }
        }

        /// <summary>
        /// Returns defaultColor only when parsing fails; an empty string still yields Transparent,
        /// not defaultColor.
        /// </summary>
        internal static Color ColorFromString(string color, Color defaultColor)
        {
            try
            {
                return ColorFromString(color);
            }
            catch (ArgumentException)
            {
                return defaultColor;
            }
        }
    }
}
