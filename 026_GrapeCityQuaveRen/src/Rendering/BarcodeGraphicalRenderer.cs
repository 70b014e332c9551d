/*
 * Draws a barcode report item on a canvas. Render takes the item size from the layout area or the
 * item's own width and height, and derives padded inner bounds. For static content ranges it may
 * shift and clip the canvas, and then it calls RenderBarcode and draws the frame. RenderBarcode
 * clips to the background bounds and fills any visible background color. It then gives
 * BarcodeUtils.RenderImpl a factory for BarcodeDrawingDevice and a callback that paints an error
 * panel. An exception there is traced and replaced by the item's invalid-barcode text, and canvas
 * pushes are undone in finally blocks.
 */
using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Rendering.Properties;
using Diag = System.Diagnostics;
using Rotation = GrapeCity.QuaveRen.SectionReportModel.Rotation;

namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// Renders barcode report items on a drawing canvas.
    /// </summary>
    public sealed class BarcodeGraphicalRenderer : IGraphicsRenderer
    {
        /// <summary>
        /// The single instance of the renderer.
        /// </summary>
        internal static readonly BarcodeGraphicalRenderer Instance = new BarcodeGraphicalRenderer();

        /// <summary>
        /// Prevents a default instance of the <see cref="BarcodeGraphicalRenderer"/> class from being created.
        /// </summary>
        private BarcodeGraphicalRenderer()
        {
        }

        /// <summary>
        /// Renders the barcode of the layout area.
        /// </summary>
        /// <param name="context">It is context of rendering. It is containing canvas on which rendering should be performed</param>
        /// <param name="area">It is layout area of the barcode item.</param>
        public void Render(GraphicsRenderContext context, ILayoutArea area)
        {
            // An item that is not a barcode or has no style evaluator is skipped entirely, frame
            // included.
            var barcode = area.ReportItem as IBarcodeReportItem;
            if (barcode == null)
                return;
            var style = barcode.StyleEvaluator;
            if (style == null)
                return;
            var needReset = false;
            try
            {
                // needReset records whether SetClip pushed a canvas state, so the finally block
                // pops only a state that was pushed.
                needReset = SetClip(area, context);
                var staticContentRange = area.ContentRange as IStaticContentRange;
                // A static content range supplies the full item size; otherwise the area's size is
                // used.
                var w = staticContentRange?.ItemWidth ?? area.Width;
                var h = staticContentRange?.ItemHeight ?? area.Height;

                // A valid, defined width or height on the item overrides the size above.
                var bw = barcode.Width.IsValid && !barcode.Width.IsUndefined ? barcode.Width.ToTwips() : w;
                var bh = barcode.Height.IsValid && !barcode.Height.IsUndefined ? barcode.Height.ToTwips() : h;

                // The background bounds keep the full size, while the barcode bounds below lose
                // the padding.
                var barcodeBounds = new RectangleF(area.Left, area.Top, bw, bh);

                var paddingLeft = style.PaddingLeft.ToTwips();
                var paddingTop = style.PaddingTop.ToTwips();

                var paddingRight = style.PaddingRight.ToTwips();
                var paddingBottom = style.PaddingBottom.ToTwips();

                // E.g. bw 1440 with left and right padding of 72 each gives a width of 1296
                // starting at Left + 72.
                var bounds = new RectangleF(
                    area.Left + paddingLeft,
                    area.Top + paddingTop,
                    bw - (paddingLeft + paddingRight),
                    bh - (paddingTop + paddingBottom));

                // The resource text is the default; a concrete Barcode supplies its own ErrorText
                // instead.
                var errorText = Resources.ErrBarcodeFit;

                if (barcode is Barcode)
                {
                    errorText = ((Barcode)barcode).ErrorText;
                }

                RenderBarcode(barcode, bounds, barcodeBounds, context.Canvas, context.MetricsProvider, errorText);
                // The frame is drawn after the barcode so it lies on top. Borders are requested
                // only when DoBorders is set and the parent is not a CellListArea.
                FrameRenderer.RenderFrame(context.Canvas, area, false, !(area.Parent is CellListArea) && context.DoBorders);
            }
            finally
            {
                if (needReset)
                {
                    ResetClip(context);
                }
            }
        }

        /// <summary>
        /// It is rendering barcode with all exceptions handling
        /// </summary>
        /// <param name="barcode">Barcode item to render</param>
        /// <param name="bounds">It is bounds of the barcode</param>
        /// <param name="bgBounds">It is bounds of background of the barcode</param>
        /// <param name="canvas">Canvas to render barcode</param>
        /// <param name="metricsProvider">Provider of text metrics</param>
        /// <param name="errorText">Text shown when the barcode cannot be drawn</param>
        public static void RenderBarcode(
            IBarcodeReportItem barcode,
            RectangleF bounds,
            RectangleF bgBounds,
            IDrawingCanvas canvas,
            ITextMetricsProvider metricsProvider,
            string errorText)
        {
            // The outer push and pop undo the clip set just below, even when drawing fails.
            canvas.PushState();
            try
            {
                canvas.IntersectClip(bgBounds);
                try
                {
                    string barcodeValue = barcode.FormattedValue;

                    // A color that parses as empty becomes transparent, and alpha 0 skips the
                    // background fill.
                    var backColor = HtmlColorParser.FromHtml(barcode.StyleEvaluator.BackgroundColor);
                    backColor = backColor.IsEmpty ? Color.Transparent : backColor;

                    if (backColor.A != 0)
                    {
                        using var bkBrush = canvas.CreateSolidBrush(backColor);
                        canvas.FillRectangle(bkBrush, bgBounds);
                    }

                    var font = barcode.FontInfo;
                    
                    // RenderImpl gets a factory that builds a device for the bounds it passes, and
                    // an error callback that paints over the padded bounds with the chosen error
                    // text.
                    BarcodeUtils.RenderImpl(
                        deviceBounds => CreateDevice(canvas, metricsProvider, barcode, deviceBounds),
                        () => RenderError(canvas, font, bounds, errorText),
                        barcode,
                        bounds,
                        barcodeValue,
                        metricsProvider);
                }
                catch (System.Exception e)
                {
                    // This fallback draws InvalidBarcodeText, which is separate from the errorText
                    // used by the callback.
                    Diag.Trace.TraceError("Unable to render barcode.  " + e.ToString());
                    DrawErrorMessage(barcode, bounds, canvas);
                }
            }
            finally
            {
                canvas.PopState();
            }
        }

        private static IDrawingDevice CreateDevice(IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, IBarcodeReportItem barcode, RectangleF bounds)
        {
            // An empty foreground color becomes transparent; the item's rotation is passed as the
            // device direction.
            var color = HtmlColorParser.FromHtml(barcode.StyleEvaluator.Color);

            color = color.IsEmpty ? Color.Transparent : color;

            return new BarcodeDrawingDevice(
                canvas,
                metricsProvider,
                barcode.FontInfo,
                (Color)color,
                (Direction)barcode.Rotation,
                bounds);
        }

        /// <summary>
        /// It is rendering error message
        /// </summary>
        /// <param name="canvas">Canvas to render barcode</param>
        /// <param name="font">Font of the message</param>
        /// <param name="bounds">Bounds of the message</param>
        /// <param name="errorText">Message error text</param>
        private static void RenderError(IDrawingCanvas canvas, FontInfo font, RectangleF bounds, string errorText)
        {
            // The error panel is a black filled rectangle with white text, wrapped and trimmed at
            // word boundaries.
            using (var blackBrush = canvas.CreateSolidBrush(Color.Black))
            {
                canvas.FillRectangle(blackBrush, new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));

            }

            using (var foreBrush = canvas.CreateSolidBrush(Color.White))
            {
                var sf = new StringFormatEx()
                {
                    Trimming = StringTrimmingEx.Word,
                    WrapMode = WrapMode.WordWrap
                };
                canvas.DrawString(errorText, font, foreBrush, bounds, sf);
            }
        }

        /// <summary>
        /// It is generation message with error text
        /// </summary>
        /// <param name="barcode">barcode item</param>
        /// <param name="bounds">bounds of barcode item</param>
        /// <param name="canvas">canvas to draw</param>
        private static void DrawErrorMessage(IBarcodeReportItem barcode, RectangleF bounds, IDrawingCanvas canvas)
        {
            // A state of its own is pushed and popped around the message. The text is drawn in
            // black, centered vertically and aligned horizontally from the item's style.
            canvas.PushState();
            try
            {
                using var foreBrush = canvas.CreateSolidBrush(Color.Black);
                var font = barcode.FontInfo; 
                var sf = CreateErrorTextFormat(barcode, barcode.Rotation);

                canvas.DrawString(barcode.InvalidBarcodeText, font, foreBrush, bounds, sf);
            }
            finally
            {
                canvas.PopState();
            }
        }

        private static bool SetClip(ILayoutArea area, GraphicsRenderContext context)
        {
            // Without a static content range no state is pushed, so the caller must not pop.
            if (!(area.ContentRange is IStaticContentRange staticRange))
                return false;

            context.Canvas.PushState();

            var arealoc = new PointF(area.Left, area.Top);

            var needRotate = false;
            var shiftHor = staticRange.StartHorzRange;
            var shiftVert = staticRange.StartVertRange;
            // Start offsets move the content back. E.g. StartHorzRange 500 prepends a translation
            // of -500, so the part of the item starting 500 in is shown at the area.
            if (shiftHor > 0 || shiftVert > 0)
            {
                context.Canvas.Transform = MatrixEx.Translate(context.Canvas.Transform, -shiftHor, -shiftVert, MatrixOrderEx.Prepend);
                needRotate = true;
            }

            // An unshifted item that is complete in both directions needs no clip, but true is
            // still returned because a state was pushed.
            if (!needRotate && staticRange.CompleteItemHorizontally && staticRange.CompleteItemVertically)
                return true;

            // The clip is offset by the same shifts, e.g. a horizontal shift of 500 starts it at
            // Left + 500, and it keeps the area's width and height.
            context.Canvas.IntersectClip(new RectangleF(arealoc.X + shiftHor, arealoc.Y + shiftVert, area.Width, area.Height));

            return true;
        }

        private static void ResetClip(GraphicsRenderContext context)
        {
            context.Canvas.PopState();
        }

        private static StringFormatEx CreateErrorTextFormat(IBarcodeReportItem barcode, Rotation rotation)
        {
            var format = new StringFormatEx();

            // Clearing NoWrap lets the message wrap, and long words are trimmed per character.
            format.FormatFlags &= ~StringFormatFlagsEx.NoWrap;
            format.Trimming = StringTrimmingEx.Character;
            format.LineAlignment = StringLineAlignmentEx.Center;
            format.WrapMode = WrapMode.WordWrap;
            format.Alignment = Tools.StyleExtensions.GetHorizontalAlignment(barcode.StyleEvaluator);
            // "justify" is matched without regard to case.
            format.IsJustified = string.Equals(barcode.StyleEvaluator.TextAlign, "justify", System.StringComparison.OrdinalIgnoreCase);
            // Only 180 and 270 degree rotations set the vertical direction flag.
            if (rotation == Rotation.Rotate180Degrees || rotation == Rotation.Rotate270Degrees)
            {
                format.FormatFlags |= StringFormatFlagsEx.DirectionVertical;
            }
            return format;
        }
    }
}
