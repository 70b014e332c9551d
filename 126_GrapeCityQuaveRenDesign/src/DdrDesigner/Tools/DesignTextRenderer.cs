/*
 * Paints design-time previews of check marks and text onto a GDI+ Graphics. RenderCheck shrinks
 * the bounds by the caller's paddings, then places and draws the box and tick. It then grows those
 * ref paddings so the caller receives paddings that include the check area. RenderText builds a
 * padded rectangle, converts it to twips and draws through a canvas from GcDrawingFactory. For a
 * non-zero angle, it first measures the text, then rotates the Graphics transform about the item's
 * origin and shifts the rectangle for alignment. Both methods save and restore the Graphics state
 * around their smoothing or transform changes.
 */
using System;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gc;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Drawing.Pdf;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Core;
using GDI = System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal static class DesignTextRenderer
    {
        /// <summary>
        /// 180 twips is an eighth of an inch at 1440 twips per inch; it is used whenever
        /// CheckSizeTwips is null.
        /// </summary>
        private const int DefaultCheckSizeTwips = 180;
        /// <summary>
        /// Gap added after the check, only when the extra text padding is computed, not when the
        /// box is drawn.
        /// </summary>
        private const int CheckSpacingTwips = 36;

        #region Check

        public static void RenderCheck(GDI.Graphics graphics, GDI.Rectangle bounds, CheckSettings settings, ConversionService conversionService,
            ref float paddingLeft, ref float paddingTop, ref float paddingRight, ref float paddingBottom)
        {
            // Converted with the horizontal conversion and used for both width and height, so the
            // box is square in display units.
            var checkSize = conversionService.HorizontalTwipsToDisplayUnits(settings.CheckSizeTwips ?? DefaultCheckSizeTwips);

            // Rectangle is a struct, so these changes stay local and the caller's bounds are
            // untouched.
            bounds.X += (int)Math.Round(paddingLeft);
            bounds.Y += (int)Math.Round(paddingTop);
            bounds.Width -= (int)Math.Round(paddingLeft + paddingRight);
            bounds.Height -= (int)Math.Round(paddingTop + paddingBottom);

            // When the padded area cannot hold the check, the method returns before
            // ApplyExtraPaddings, so the paddings also stay unchanged.
            if (bounds.Width < checkSize || bounds.Height < checkSize)
                return;

            var checkLocation = CalculateCheckLocation(settings, bounds, checkSize);

            using (var pen = new GDI.Pen(settings.Color))
            {
                if (settings.NeedBorder)
                    graphics.DrawRectangle(pen, checkLocation.X, checkLocation.Y, checkSize, checkSize);

                if (settings.IsChecked)
                {
                    // The border keeps the 1-unit pen; only the tick is drawn at width 2.
                    pen.Width = 2;

                    // Tick points relative to the box: with checkSize 12, half is 6, third is 4
                    // and fifth is 2.4, giving (2.4, 6), (4, 9.6) and (9.6, 2.4), a short stroke
                    // down and a long one up to the right.
                    float halfCheck = checkSize / 2.0f;
                    float thirdCheck = checkSize / 3.0f;
                    float fifthCheck = checkSize / 5.0f;

                    var firstPoint = new GDI.PointF(checkLocation.X + fifthCheck, checkLocation.Y + checkSize - halfCheck);
                    var secondPoint = new GDI.PointF(checkLocation.X + thirdCheck, checkLocation.Y + checkSize - fifthCheck);
                    var thirdPoint = new GDI.PointF(checkLocation.X + checkSize - fifthCheck, checkLocation.Y + fifthCheck);

                    // Saving the state lets the HighQuality smoothing apply only to the tick and
                    // not to later drawing on the same Graphics.
                    var graphicsState = graphics.Save();
                    try
                    {
                        graphics.SmoothingMode = GDI.Drawing2D.SmoothingMode.HighQuality;
                        graphics.DrawLine(pen, firstPoint, secondPoint);
                        graphics.DrawLine(pen, secondPoint, thirdPoint);
                    }
                    finally
                    {
                        graphics.Restore(graphicsState);
                    }
                }
            }

            ApplyExtraPaddings(settings, conversionService,
                ref paddingLeft, ref paddingTop, ref paddingRight, ref paddingBottom);
        }

        /// <summary>
        /// Each of the nine alignments sets X from its column and Y from its row; left, right, top
        /// and bottom placements also step in by the matching border width. A value outside these
        /// cases leaves that coordinate at 0.
        /// </summary>
        private static GDI.Point CalculateCheckLocation(CheckSettings settings, GDI.Rectangle bounds, int checkSize)
        {
            GDI.Point checkLocation = new GDI.Point();
            switch (settings.CheckAlignment)
            {
                case CheckAlignment.TopLeft:
                case CheckAlignment.MiddleLeft:
                case CheckAlignment.BottomLeft:
                    checkLocation.X = bounds.Left + settings.LeftWidthBorder;
                    break;
                case CheckAlignment.TopCenter:
                case CheckAlignment.MiddleCenter:
                case CheckAlignment.BottomCenter:
                    // Integer division centres the box, for example left 10, width 100, size 12
                    // gives 10 + 50 - 6 = 54.
                    checkLocation.X = (bounds.Left + bounds.Width / 2) - checkSize / 2;
                    break;
                case CheckAlignment.TopRight:
                case CheckAlignment.MiddleRight:
                case CheckAlignment.BottomRight:
                    checkLocation.X = bounds.Right - settings.RightWidthBorder - checkSize;
                    break;
            }

            switch (settings.CheckAlignment)
            {
                case CheckAlignment.BottomLeft:
                case CheckAlignment.BottomCenter:
                case CheckAlignment.BottomRight:
                    checkLocation.Y = bounds.Bottom - settings.BottomWidthBorder - checkSize;
                    break;
                case CheckAlignment.MiddleLeft:
                case CheckAlignment.MiddleCenter:
                case CheckAlignment.MiddleRight:
                    checkLocation.Y = (bounds.Top + bounds.Height / 2) - checkSize / 2;
                    break;
                case CheckAlignment.TopLeft:
                case CheckAlignment.TopCenter:
                case CheckAlignment.TopRight:
                    checkLocation.Y = bounds.Top + settings.TopWidthBorder;
                    break;
            }

            return checkLocation;
        }

        /// <summary>
        /// Grows the paddings on the side where the check sits, by the check size plus spacing plus
        /// that side's border. Centre columns add nothing horizontally and middle rows add nothing
        /// vertically, so a corner alignment grows two paddings.
        /// </summary>
        private static void ApplyExtraPaddings(CheckSettings settings, ConversionService conversionService,
            ref float paddingLeft, ref float paddingTop, ref float paddingRight, ref float paddingBottom)
        {
            // Spacing is added in twips before conversion: the default gives 180 + 36 = 216 twips,
            // which is 0.15 inch.
            int checkSize = conversionService.HorizontalTwipsToDisplayUnits((settings.CheckSizeTwips ?? DefaultCheckSizeTwips) + CheckSpacingTwips);
            switch (settings.CheckAlignment)
            {
                case CheckAlignment.TopLeft:
                case CheckAlignment.MiddleLeft:
                case CheckAlignment.BottomLeft:
                    paddingLeft = paddingLeft + (checkSize + settings.LeftWidthBorder);
                    break;
                case CheckAlignment.TopRight:
                case CheckAlignment.MiddleRight:
                case CheckAlignment.BottomRight:
                    paddingRight = paddingRight + (checkSize + settings.RightWidthBorder);
                    break;
            }

            switch (settings.CheckAlignment)
            {
                case CheckAlignment.TopLeft:
                case CheckAlignment.TopCenter:
                case CheckAlignment.TopRight:
                    paddingTop = paddingTop + (checkSize + settings.TopWidthBorder);
                    break;
                case CheckAlignment.BottomLeft:
                case CheckAlignment.BottomCenter:
                case CheckAlignment.BottomRight:
                    paddingBottom = paddingBottom + (checkSize + settings.BottomWidthBorder);
                    break;
            }
        }

        #endregion

        #region Text

        /// <summary>
        /// Top and any unlisted value map to Near.
        /// </summary>
        private static StringLineAlignmentEx VertAlignToStringAlign(ComponentVerticalAlignment vertAlign)
        {
            switch (vertAlign)
            {
                case ComponentVerticalAlignment.Middle:
                    return StringLineAlignmentEx.Center;
                case ComponentVerticalAlignment.Bottom:
                    return StringLineAlignmentEx.Far;
                default:
                    return StringLineAlignmentEx.Near;
            }
        }

        /// <summary>
        /// Left and any unlisted value map to Near; Justify has its own alignment rather than
        /// falling back to Near.
        /// </summary>
        private static StringAlignmentEx HorizAlignToStringAlign(ComponentAlignment vertAlign)
        {
            switch (vertAlign)
            {
                case ComponentAlignment.Center:
                    return StringAlignmentEx.Center;
                case ComponentAlignment.Right:
                    return StringAlignmentEx.Far;
                case ComponentAlignment.Justify:
                    return StringAlignmentEx.Justify;
                default:
                    return StringAlignmentEx.Near;
            }
        }

        /// <summary>
        /// Draws text inside canvasBounds less the paddings from settings, using alignment,
        /// spacing, wrapping, direction and angle from settings. The Graphics state is restored on
        /// every path, including the early return for angle 0.
        /// </summary>
        public static void RenderText(GDI.Graphics graphics, GDI.Rectangle canvasBounds, TextSettings settings, string text, GcDrawingFactory drawingFactory)
        {
            // Left edge is shifted one extra unit to the right; width is not reduced to match.
            float left = canvasBounds.Left + settings.PaddingLeft + 1;
            float top = canvasBounds.Top + settings.PaddingTop;
            float width = canvasBounds.Width - settings.PaddingLeft - settings.PaddingRight;
            float height = canvasBounds.Height - settings.PaddingBottom - settings.PaddingTop;
            var textRect = new GDI.RectangleF(left, top, width, height);

            // Fix for report item size
            if (Math.Abs(canvasBounds.Width - settings.Width) > 0 && Math.Abs(canvasBounds.Width - settings.Width) < 1)
                textRect.Width = settings.Width - settings.PaddingLeft - settings.PaddingRight;

            // Same rule as for width: a canvas height of 50 against a settings height of 50.6
            // differs by 0.6, so the text height is taken from 50.6 minus paddings. An exact
            // match, or a difference of 1 or more, keeps the canvas-based value.
            if (Math.Abs(canvasBounds.Height - settings.Height) > 0 && Math.Abs(canvasBounds.Height - settings.Height) < 1)
                textRect.Height = settings.Height - settings.PaddingTop - settings.PaddingBottom;

            var strFormat = new StringFormatEx
            {
                Trimming = StringTrimmingEx.Word,
                LineAlignment = VertAlignToStringAlign(settings.VerticalAlignment),
                Alignment = HorizAlignToStringAlign(settings.HorizontalAlignment),
                LineSpacing = settings.LineSpacing,
                CharacterSpacing = settings.CharacterSpacing,
                TextJustify = settings.Justify,
                UprightInVerticalText = settings.UprightInVerticalText,
                LineLimit = false,
                NoClip = false,
                IsRightToLeft = settings.IsRightToLeft,
                IsVertical = settings.IsVertical,
                WrapMode = settings.WrapMode
            };

            // Turns device units into twips using the Graphics DPI: at 96 DPI, 96 units become
            // 1440 twips. This rectangle is what the canvas and the metrics provider receive.
            var charWorldTextRect = new GDI.RectangleF(
                textRect.Left * 1440.0f / graphics.DpiX,
                textRect.Top * 1440.0f / graphics.DpiY,
                textRect.Width * 1440.0f / graphics.DpiX,
                textRect.Height * 1440.0f / graphics.DpiY);

            var graphicsState = graphics.Save();
            try
            {
                // Created inside the try, so the canvas is built on the Graphics before any
                // rotation is applied.
                var canvas = drawingFactory.CreateDrawingCanvas(LineDrawer.TwipsUnit(graphics));
                var textBrush = canvas.CreateSolidBrush(settings.ForeColor);

                if (settings.Angle == 0)
                {
                    canvas.DrawString(text, settings.FontInfo, textBrush, charWorldTextRect, strFormat);
                    return;
                }

                // At 90 and 270 degrees, the text runs along the item's height, so width and
                // height are swapped for measuring. Any other angle measures against the unrotated
                // size.
                GDI.SizeF stringMetricsSize = (settings.Angle == 90 || settings.Angle == 270) ?
                    new GDI.SizeF(charWorldTextRect.Height, charWorldTextRect.Width) :
                    charWorldTextRect.Size;

                var textMetrics = drawingFactory.CreateMetricsProvider().MeasureString(
                    settings.FontInfo,
                    text,
                    strFormat,
                    stringMetricsSize.Width,
                    stringMetricsSize.Height);
                var textBounds = new GDI.SizeF(textMetrics.Width, textMetrics.Height);

                // The angle is negated before the transform is built. Only the measured text size
                // is drawn, and AdjustGraphicsForAngledText returns the shift that aligns it
                // inside the item.
                AdjustGraphicsForAngledText(graphics, -settings.Angle, settings.HorizontalAlignment, settings.VerticalAlignment, charWorldTextRect, textBounds, out var offX, out var offY);
                // Width and height are replaced by the measured size so alignment works on the
                // text itself, not on the whole item area.
                charWorldTextRect.Width = textBounds.Width;
                charWorldTextRect.Height = textBounds.Height;
                charWorldTextRect.Offset(offX, offY);
                canvas.DrawString(text, settings.FontInfo, textBrush, charWorldTextRect, strFormat);
            }
            finally
            {
                graphics.Restore(graphicsState);
            }
        }

        /// <summary>
        /// Appends a rotation to the Graphics transform that pivots around the item's top-left
        /// corner. The rotated text's bounding box is moved back inside the item, and the
        /// horizontal alignment shift is added. The vertical alignment shift is returned in offsetX
        /// and offsetY, already turned into the rotated direction, for the caller to apply to the
        /// rectangle.
        /// </summary>
        private static void AdjustGraphicsForAngledText(GDI.Graphics graphics, float textAngle,
            ComponentAlignment horizontalAlignment, ComponentVerticalAlignment verticalAlignment, GDI.RectangleF reportItemBounds, GDI.SizeF textBounds, out float offsetX, out float offsetY)
        {
            // C# % keeps the sign of the dividend, so -90 gives -90 here and then 270 after the
            // correction below.
            textAngle %= 360;

            if (textAngle < 0)
                textAngle += 360;

            float wReal, hReal;

            // The text size is capped at the item size, with the axes swapped at 90 and 270
            // degrees, so overlong text does not push the alignment offsets negative.
            if (textAngle == 90 || textAngle == 270)
            {
                wReal = Math.Min(textBounds.Width, reportItemBounds.Height);
                hReal = Math.Min(textBounds.Height, reportItemBounds.Width);
            }
            else
            {
                wReal = Math.Min(textBounds.Width, reportItemBounds.Width);
                hReal = Math.Min(textBounds.Height, reportItemBounds.Height);
            }

            // orig_dX and orig_dY are the left and top overhang of the rotated text box;
            // wRealScaled and hRealScaled are its full width and height.
            CalcRectRotation(wReal, hReal, textAngle, out var orig_dX, out var orig_dY, out var wRealScaled, out var hRealScaled);

            var orig_d = new GDI.PointF(orig_dX, orig_dY);

            // Transforming two points and subtracting them turns the overhang into a page-space
            // vector, unaffected by any translation in the current transform.
            var realTextBounds = new[] { reportItemBounds.Location, reportItemBounds.Location - new GDI.SizeF(orig_d) };
            graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, realTextBounds);

            var orig = realTextBounds[0];
            orig_d = orig - new GDI.SizeF(realTextBounds[1]);

            offsetY = 0;
            offsetX = 0;

            // Top alignment needs no shift. Bottom and Middle take the spare height and turn it by
            // the negated angle, so at 90 degrees a downward shift d becomes X = d and Y = about
            // 0.
            if (verticalAlignment != ComponentVerticalAlignment.Top)
            {
                double teta = -textAngle * Math.PI / 180;
                double cosA = Math.Cos(teta);
                double sinA = Math.Sin(teta);
                var bounds = reportItemBounds;
                if (verticalAlignment == ComponentVerticalAlignment.Bottom)
                {
                    offsetY = bounds.Height - hRealScaled;
                }
                else if (verticalAlignment == ComponentVerticalAlignment.Middle)
                {
                    offsetY = (bounds.Height - hRealScaled) / 2;
                }

                offsetX = -(float)(offsetY * sinA);
                offsetY = (float)(offsetY * cosA);
            }

            // Right alignment shifts by the full spare width and Center by half; Left and Justify
            // leave it at 0.
            float newX = 0;
            if (horizontalAlignment == ComponentAlignment.Right)
            {
                newX = reportItemBounds.Width - wRealScaled;
            }
            else if (horizontalAlignment == ComponentAlignment.Center)
            {
                newX = (reportItemBounds.Width - wRealScaled) / 2;
            }

            // Transforming the point and the origin and subtracting them again drops the
            // translation, leaving only the scaled and rotated shift.
            var result = new[] { new GDI.PointF(newX, 0), GDI.PointF.Empty };
            graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, result);
            result[0] -= new GDI.SizeF(result[1]);

            // With Append, these steps run after the existing transform: move the origin to 0,
            // rotate, then move back, less the overhang and plus the horizontal shift.
            graphics.TranslateTransform(-orig.X, -orig.Y, MatrixOrder.Append);
            graphics.RotateTransform(textAngle, MatrixOrder.Append);
            graphics.TranslateTransform(orig.X - orig_d.X + result[0].X, orig.Y - orig_d.Y, MatrixOrder.Append);
        }

        /// <summary>
        /// Returns the axis-aligned bounding box of a width×height rectangle rotated about (0,0).
        /// For example, 100×20 at 90 degrees maps the corners to about (0,100), (-20,0) and
        /// (-20,100), giving leftMostX -20, dx 20, topMostY 0 and dy 100.
        /// </summary>
        private static void CalcRectRotation(float width, float height, float angle, out float leftMostX, out float topMostY, out float dx, out float dy)
        {
            var a = new GDI.PointF(width, 0);
            var b = new GDI.PointF(0, height);
            var c = new GDI.PointF(width, height);
            var A = new GDI.PointF(0, 0);
            var B = new GDI.PointF(0, 0);
            var C = new GDI.PointF(0, 0);

            var teta = angle * Math.PI / 180;
            var cosA = Math.Cos(teta);
            var sinA = Math.Sin(teta);

            A.X = (float)(a.X * cosA - a.Y * sinA);
            A.Y = (float)(a.X * sinA + a.Y * cosA);
            B.X = (float)(b.X * cosA - b.Y * sinA);
            B.Y = (float)(b.X * sinA + b.Y * cosA);
            C.X = (float)(c.X * cosA - c.Y * sinA);
            C.Y = (float)(c.X * sinA + c.Y * cosA);
            // The unrotated corner (0,0) always stays at the origin, so 0 is included in each
            // minimum and maximum.
            leftMostX = (float)Math.Min(0, Math.Min(A.X, Math.Min(B.X, C.X)));
            dx = (float)Math.Max(0, Math.Max(A.X, Math.Max(B.X, C.X))) - leftMostX;
            topMostY = (float)Math.Min(0, Math.Min(A.Y, Math.Min(B.Y, C.Y)));
            dy = (float)Math.Max(0, Math.Max(A.Y, Math.Max(B.Y, C.Y))) - topMostY;
        }

        #endregion

        /// <summary>
        /// Holds the fonts factory, metrics provider and line-breaking setting that RenderText
        /// needs, so one object supplies both measuring and drawing.
        /// </summary>
        internal sealed class GcDrawingFactory
        {
            private readonly ITextMetricsProvider _metricsProvider;
            private readonly IFontsFactory _fontsFactory;
            private readonly LineBreakingAlgorithm _lineBreaking;

            public GcDrawingFactory(IFontsFactory fontsFactory, ITextMetricsProvider metricsProvider, LineBreakingAlgorithm lineBreaking)
            {
                _fontsFactory = fontsFactory;
                _metricsProvider = metricsProvider;
                _lineBreaking = lineBreaking;
            }

            /// <summary>
            /// Returns the instance given to the constructor each time, not a new provider.
            /// </summary>
            public ITextMetricsProvider CreateMetricsProvider() => _metricsProvider;

            /// <summary>
            /// With no graphicsUnit the setting is null, and the canvas settings then decide the
            /// unit; RenderText always passes one explicitly.
            /// </summary>
            public IDrawingCanvas CreateDrawingCanvas(GDI.Graphics g, GDI.GraphicsUnit? graphicsUnit = null)
                => GraphicsCanvasFactory.Create(g, _fontsFactory, new GraphicsCanvasFactory.CanvasSettings { GraphicsUnit = graphicsUnit, LineBreaking = _lineBreaking });
        }
    }
}
