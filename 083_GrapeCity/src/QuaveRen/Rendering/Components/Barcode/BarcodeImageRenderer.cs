/*
 * Draws a barcode report item with GDI+ and hands the result back either as an encoded image
 * stream or onto a caller's Graphics surface. The public Render overloads fill in defaults (PNG,
 * the default DPI), work out a pixel size from the layout area or the item, and paint onto a
 * transparent bitmap. The internal Render sets a clip for the visible slice of the item, picks the
 * barcode's size in twips, applies padding, and passes drawing to BarcodeUtils.RenderImpl through
 * a GDI drawing device. Each drawing step saves the Graphics state and restores it in a finally
 * block, so transforms, clips and hints never leak to the caller.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.BarCodes.Drawing;
using GrapeCity.QuaveRen.Export.Images.Rendering;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Text;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Barcode
{
    /// <summary>
    /// Holds no per-call state except an optional fixed barcode size, so one instance can render
    /// many items.
    /// </summary>
    internal sealed class BarcodeImageRenderer : IImageRenderer
    {
        /// <summary>
        /// Used by every overload that takes no MIME type; GetImageFormat maps it to PNG.
        /// </summary>
        private const string DefaultMimeType = "image/png";
        /// <summary>
        /// Stays SizeF.Empty when the parameterless constructor is used; the internal Render then
        /// sizes the barcode from the item's own width and height.
        /// </summary>
        private SizeF _barcodeImageSize;

        public BarcodeImageRenderer()
        {

        }

        /// <summary>
        /// A non-empty size overrides the item's defined width and height in the internal Render
        /// and fills in for a zero size when the item has none defined.
        /// </summary>
        public BarcodeImageRenderer(SizeF barcodeImageSize)
        {
            _barcodeImageSize = barcodeImageSize;
        }

        #region IImageRenderer Members

        public ImageInfo Render(IReportItem reportItem)
        {
            return Render(reportItem, DefaultMimeType);
        }

        public ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea)
        {
            return Render(reportItem, layoutArea, DefaultMimeType);
        }

        public ImageInfo Render(IReportItem reportItem, string mimeType)
        {
            return Render(reportItem, null, mimeType);
        }

        public ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType)
        {
            return Render(reportItem, layoutArea, mimeType, SizeF.Empty);
        }

        /// <summary>
        /// When a layout area holds a barcode, its item and size are used in preference to
        /// reportItem; otherwise reportItem must itself be a barcode. Pixel size is twips converted
        /// to inches and multiplied by DPI, e.g. an area 2880 twips wide at 96 dpi gives 2 × 96 =
        /// 192 pixels.
        /// </summary>
        public ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType, SizeF dpi)
        {
            IBarcodeReportItem barcode = null;
            Size size = new Size();

            // An empty DPI means the caller gave none, so the default resolution from Utils is
            // used for both axes.
            if (dpi.IsEmpty)
                dpi = new SizeF(Utils.DefaultDpi.HorizontalResolution, Utils.DefaultDpi.VerticalResolution);
            if (layoutArea != null)
            {
                // Only the area's own item is checked here; if it is not a barcode, the code below
                // falls back to the reportItem argument.
                barcode = layoutArea.ReportItem as IBarcodeReportItem;
                if (barcode != null)
                {
                    size.Width = Convert.ToInt32(Length.FromTwips(layoutArea.Width).ToInches() * dpi.Width);
                    size.Height = Convert.ToInt32(Length.FromTwips(layoutArea.Height).ToInches() * dpi.Height);
                }
            }

            if (barcode == null)
            {
                // A non-barcode item is reported and yields default(ImageInfo) rather than an
                // exception.
                barcode = reportItem as IBarcodeReportItem;
                if (barcode == null)
                {
                    DiagContext.Data.Fail("Invalid report item for barcode rendering");
                    return default(ImageInfo);
                }

                size.Width = Convert.ToInt32(barcode.Width.ToInches() * dpi.Width);
                size.Height = Convert.ToInt32(barcode.Height.ToInches() * dpi.Height);
                //#56525 all above barcode height and width is 0, it need to convert from the twips value to get correct value. 
                if (size.Width <= 0 || size.Height <= 0)
                {
                    var width = Length.FromTwips(barcode.Width.ToTwips());
                    var height = Length.FromTwips(barcode.Height.ToTwips());

                    size.Width = Convert.ToInt32(width.ToInches() * dpi.Width);
                    size.Height = Convert.ToInt32(height.ToInches() * dpi.Height);
                }
            }

            // A zero-sized Bitmap cannot be created, so an empty size ends the call with
            // default(ImageInfo) after a trace.
            if (size.Width <= 0 || size.Height <= 0)
            {
                DiagContext.Data.TraceError("BarcodeImageRenderer unable to render. Barcode size is zero.");
                return default(ImageInfo);
            }

            using (Bitmap barcodeBitmap = new Bitmap(size.Width, size.Height))
            {
                // Setting the resolution on the bitmap keeps the physical size stored in the
                // encoded image matching the pixel size computed above.
                barcodeBitmap.SetResolution(dpi.Width, dpi.Height);
                using (Graphics graphics = Graphics.FromImage(barcodeBitmap))
                {
                    {
                        // Points with a scale of 0.05 make one page unit 1/20 point, which is one
                        // twip, so the internal Render can draw directly in the twip values of the
                        // item and area.
                        graphics.PageScale = 0.05f;
                        graphics.PageUnit = GraphicsUnit.Point;
                        // Transparent clearing keeps regions that the barcode does not paint
                        // see-through in formats that keep alpha.
                        graphics.Clear(Color.Transparent);
                        // Passing true makes drawing failures render the item's invalid-barcode
                        // text instead of throwing out of this method.
                        Render(layoutArea, graphics, barcode, true);
                    }
                }
                // The stream is not disposed here because it goes out inside the returned
                // ImageInfo; it is rewound so readers start at the first byte.
                MemoryStream output = new MemoryStream();
                barcodeBitmap.Save(output, GetImageFormat(mimeType));
                output.Seek(0, SeekOrigin.Begin);
                return new ImageInfo(output, mimeType);
            }
        }

        #endregion

        /// <summary>
        /// Checks for a null barcode, Graphics or style evaluator end the call quietly with a
        /// diagnostic. Otherwise it clips to the visible part of the layout area, resolves width
        /// and height in twips, and draws, and the finally block restores the clip and transform
        /// even if drawing throws.
        /// </summary>
        internal void Render(ILayoutArea layoutArea, Graphics graphics, IBarcodeReportItem barcode, bool handleExceptions)
        {
            if (barcode == null)
            {
                DiagContext.Data.Assert(false, "Invalid barcode item");
                return;
            }

            if (graphics == null)
            {
                DiagContext.Data.Assert(false, "Invalid Graphics object");
                return;
            }

            IStyle style = barcode.StyleEvaluator;

            if (style == null)
            {
                DiagContext.Data.Fail("Failed to get barcode style service");
                return;
            }

            // The state returned here is the snapshot taken before the translate and clip in
            // SetClip, so restoring it in the finally block undoes both.
            GraphicsState state = SetClip(layoutArea, graphics);

            try
            {
                string barcodeData = barcode.FormattedValue;
                float width = 0;
                // Width order: a defined item width uses the fixed size from the constructor if
                // one was given, else the item width; an undefined width uses the layout area;
                // with neither, the item width is used and the fixed size fills in only when that
                // width is zero.
                if (barcode.Width.IsValid && !barcode.Width.IsUndefined)
                {
                    if (_barcodeImageSize != SizeF.Empty)
                        width = _barcodeImageSize.Width;
                    else
                        width = barcode.Width.ToTwips();
                }
                else if (layoutArea != null)
                    width = layoutArea.Width;
                else
                {
                    width = barcode.Width.ToTwips();
                    if (width == 0 && _barcodeImageSize != SizeF.Empty)
                        width = _barcodeImageSize.Width;
                }
                float height;
                // Height follows the same order as width, independently, so one axis can come from
                // the fixed size and the other from the layout area.
                if (barcode.Height.IsValid && !barcode.Height.IsUndefined)
                {
                    if (_barcodeImageSize != SizeF.Empty)
                        height = _barcodeImageSize.Height;
                    else
                        height = barcode.Height.ToTwips();
                }
                else if (layoutArea != null) height = layoutArea.Height;
                else
                {
                    height = barcode.Height.ToTwips();
                    if (height == 0 && _barcodeImageSize != SizeF.Empty)
                        height = _barcodeImageSize.Height;
                }

                // The full rectangle starts at the origin because SetClip already translated the
                // Graphics to the start of the visible slice.
                RectangleF bounds = new RectangleF(0, 0, width, height);
                // Padding shrinks the inner rectangle from each side, e.g. width 2880 with 100
                // twips of left and right padding gives X = 100 and width 2680.
                RectangleF backgroundBounds = new RectangleF(
                    style.PaddingLeft.ToTwips(), style.PaddingTop.ToTwips(), ((width - (style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips()))), ((height - (style.PaddingTop.ToTwips() + style.PaddingBottom.ToTwips()))));

                // The padded rectangle is passed as RenderBarcode's bounds and the full rectangle
                // as its bgBounds, so bars are laid out inside the padding while the background
                // and clip cover the whole item.
                RenderBarcode(barcodeData, barcode, backgroundBounds, bounds, graphics, handleExceptions);

                RenderFrame(graphics, layoutArea, false);

            }
            finally
            {
                ResetClip(state, graphics);
            }
        }

        /// <summary>
        /// Drawing settings are changed only inside a saved Graphics state, which the finally block
        /// restores. With handleExceptions false, a failure is traced and rethrown with its stack
        /// intact; with true it is traced and replaced by the item's invalid-barcode text.
        /// </summary>
        private static void RenderBarcode(string barcodeData, IBarcodeReportItem barcode, RectangleF bounds, RectangleF bgBounds, Graphics graphics, bool handleExceptions)
        {
            GraphicsState state = graphics.Save();
            try
            {
                // No anti-aliasing and single-bit grid-fitted text keep bar edges and caption
                // glyphs sharp, without blended edge pixels.
                graphics.SmoothingMode = SmoothingMode.None;
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                graphics.IntersectClip(bgBounds);
                try
                {
                    // The font is disposed when drawing ends, which covers both the device and the
                    // error callback that use it.
                    using (Font font = MapFont(barcode))
                    {
                        Color backgroundColor = Utils.ColorFromString(barcode.StyleEvaluator.BackgroundColor, Color.Transparent);
                        // A zero alpha, including the transparent default when no color is set,
                        // skips the fill and leaves the cleared bitmap or underlying page visible.
                        if (backgroundColor.A != 0)
                        {
                            using (Brush backgroundBrust = new SolidBrush(backgroundColor))
                            {
                                graphics.FillRectangle(backgroundBrust, bgBounds);
                            }
                        }

                        // RenderImpl receives two callbacks: one builds a drawing device for a
                        // given rectangle, and the other paints the black error box in bounds
                        // using the same font.
                        BarcodeUtils.RenderImpl(b => CreateDevice(graphics, barcode, font, b), () => RenderError(graphics, font, bounds), barcode, bounds, barcodeData);
                    }
                }
                catch (Exception ex)
                {
                    DiagContext.Data.TraceError("Unable to render barcode.  " + ex);

                    if (handleExceptions)
                        DrawErrorMessage(barcode, bounds, graphics);
                    else
                        throw;
                }
            }
            finally
            {
                graphics.Restore(state);
            }
        }




        /// <summary>
        /// A missing or unparsable foreground color turns into Color.Empty. The item's Rotation
        /// value is cast straight to the bar engine's Direction enum, so the two enums must share
        /// the same numeric values.
        /// </summary>
        private static IDrawingDevice CreateDevice(Graphics graphics, IBarcodeReportItem barcode, Font font, RectangleF bounds)
        {
            Color forgroundColor = Utils.ColorFromString(barcode.StyleEvaluator.Color, Color.Empty);
            return new GdiDrawingDevice(graphics, barcode.CaptionAlignment, font, forgroundColor, (BarCodes.BarEngine.Direction)barcode.Rotation, bounds);

        }

        /// <summary>
        /// Fills the area black and writes the resource message in white over it, using the caption
        /// font.
        /// </summary>
        private static void RenderError(Graphics graphics, Font font, RectangleF bounds)
        {
            graphics.FillRectangle(Brushes.Black, bounds);
            graphics.DrawString(Resources.ErrBarcodeFit, font, Brushes.White, bounds);
        }

        /// <summary>
        /// Writes the item's own invalid-barcode text in black. The state is saved first because
        /// MapStringFormat changes the text rendering hint on this Graphics.
        /// </summary>
        private static void DrawErrorMessage(IBarcodeReportItem barcode, RectangleF bounds, Graphics graphics)
        {
            GraphicsState state = graphics.Save();
            try
            {
                using (Font font = MapFont(barcode))
                using (Brush brush = new SolidBrush(Color.Black))
                using (StringFormat sf = MapStringFormat(barcode, graphics, barcode.Rotation))
                    graphics.DrawString(barcode.InvalidBarcodeText, font, brush, bounds, sf);
            }
            finally
            {
                graphics.Restore(state);
            }
        }

        /// <summary>
        /// Returns a state saved before any change, so the caller can restore it whatever happens
        /// here. A null area or a content range that is not static leaves the Graphics unchanged.
        /// </summary>
        private static GraphicsState SetClip(ILayoutArea area, Graphics graphics)
        {
            GraphicsState state = graphics.Save();
            if (area is ILayoutArea)
            {
                IStaticContentRange range = area.ContentRange as IStaticContentRange;
                if (range != null)
                {
                    bool translated = false;
                    // Translating by the negative start offsets moves the visible slice of a split
                    // item to the origin, e.g. a range starting 720 twips down moves drawing up by
                    // 720.
                    if (range.StartVertRange > 0 || range.StartHorzRange > 0)
                    {
                        graphics.TranslateTransform(-range.StartHorzRange, -range.StartVertRange);
                        translated = true;
                    }

                    // The clip is given in pre-translation coordinates starting at the range
                    // offset, so after translation it covers the area's width and height from the
                    // origin. It is applied only when the item is cut off or shifted, because a
                    // complete, untranslated item needs no clip.
                    if (translated || !range.CompleteItemHorizontally || !range.CompleteItemVertically)
                        graphics.IntersectClip(new RectangleF(range.StartHorzRange, range.StartVertRange, area.Width, area.Height));
                }
            }

            return state;
        }

        private static void ResetClip(GraphicsState state, Graphics graphics)
        {
            graphics.Restore(state);
        }

        /// <summary>
        /// Maps the font descriptor to a GDI+ font: weight 700 or more becomes bold, and italic,
        /// strikeout or underline come from the descriptor. Decoration is compared for equality, so
        /// at most one of strikeout or underline is set. The descriptor is disposed here after use,
        /// and the returned Font belongs to the caller.
        /// </summary>
        private static Font MapFont(IBarcodeReportItem barcode)
        {
            var fontDescriptor = barcode.FontDescriptor;
            FontStyle style = FontStyle.Regular;
            if (fontDescriptor.Weight >= FontWeight.W700)
                style |= FontStyle.Bold;

            if (fontDescriptor.Decoration == Extensibility.Rendering.Drawing.FontDecoration.LineThrough)
                style |= FontStyle.Strikeout;
            if (fontDescriptor.Decoration == Extensibility.Rendering.Drawing.FontDecoration.Underline)
                style |= FontStyle.Underline;

            if (fontDescriptor.Style == Extensibility.Rendering.Drawing.FontStyle.Italic)
                style |= FontStyle.Italic;

            Font font = new Font(fontDescriptor.Family, fontDescriptor.Size, style);
            fontDescriptor.Dispose();
            return font;
        }

        private static StringFormat MapStringFormat(IBarcodeReportItem barcode, Graphics graphics, Rotation rotation)
        {
            // Copying GenericTypographic avoids changing the shared static instance; the flags
            // then cleared allow partially visible lines and clip text to the rectangle.
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.FormatFlags &= ~(StringFormatFlags.LineLimit | StringFormatFlags.NoClip);
            format.Trimming = StringTrimming.Character;
            // This changes the Graphics passed in, not the format; the caller's saved state undoes
            // it.
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;

            format.LineAlignment = StringAlignment.Center;
            format.Alignment = barcode.CaptionAlignment;

            // Only 90 and 270 degree rotation switch text to vertical; other values keep
            // horizontal text.
            switch (rotation)
            {
                case Rotation.Rotate90Degrees:
                case Rotation.Rotate270Degrees:
                    format.FormatFlags |= StringFormatFlags.DirectionVertical;
                    break;
            }

            return format;
        }

        /// <summary>
        /// Border widths count only on sides where the area is first or last in its direction, so
        /// inner edges of a split item get no border. The external rectangle grows by half of each
        /// width and the internal one shrinks by half, e.g. a left width of 20 moves the outer edge
        /// 10 left and the inner edge 10 right. Only when doBorders is true are the four sides
        /// drawn, each as its own line.
        /// </summary>
        private static void RenderFrame(Graphics graphics, ILayoutArea area, bool doBorders)
        {
            if (!(area is ILayoutArea))
                return;

            float left = 0;
            float top = 0;
            float right = 0;
            float bottom = 0;

            float width, height;
            // Width and height come from GraphicalUtils rather than the area directly, and the
            // border rectangles are built from them.
            GraphicalUtils.GetAreaRenderingExtents(area, out width, out height);
            IStyle areaStyle = Utils.GetStyle(area);

            BorderStyles borderStyles = BorderStyles.ForArea(area);
            BorderDrawingStyle topStyle = (BorderDrawingStyle)borderStyles.Top;

            if (area.IsFirstVertically && topStyle != BorderDrawingStyle.None)
            {
                top = Utils.GetBorderWidth(areaStyle, Utils.Border.Top);
            }

            BorderDrawingStyle leftStyle = (BorderDrawingStyle)borderStyles.Left;

            if (area.IsFirstHorizontally && leftStyle != BorderDrawingStyle.None)
            {
                left = Utils.GetBorderWidth(areaStyle, Utils.Border.Left);
            }

            BorderDrawingStyle rightStyle = (BorderDrawingStyle)borderStyles.Right;

            if (area.IsLastHorizontally && rightStyle != BorderDrawingStyle.None)
            {
                right = Utils.GetBorderWidth(areaStyle, Utils.Border.Right);
            }

            BorderDrawingStyle bottomStyle = (BorderDrawingStyle)borderStyles.Bottom;

            if (area.IsLastVertically && bottomStyle != BorderDrawingStyle.None)
            {
                bottom = Utils.GetBorderWidth(areaStyle, Utils.Border.Bottom);
            }

            float halfLeft = left / 2;
            float halfTop = top / 2;
            float halfRight = right / 2;
            float halfBottom = bottom / 2;

            RectangleF borderBounds = new RectangleF(area.Left, area.Top, width, height);

            RectangleF externalBorders = borderBounds;
            externalBorders.X -= halfLeft;
            externalBorders.Y -= halfTop;
            externalBorders.Width += (halfLeft + halfRight);
            externalBorders.Height += (halfTop + halfBottom);

            RectangleF internalBorders = borderBounds;
            internalBorders.X += halfLeft;
            internalBorders.Y += halfTop;
            internalBorders.Width -= (halfLeft + halfRight);
            internalBorders.Height -= (halfTop + halfBottom);

            if (!doBorders)
                return;

            // A null style gives a null default color, which is then passed on to GetBorderColor.
            string defaultColor = areaStyle != null ? areaStyle.DefaultBorderColor : null;
            RenderBorder(graphics, Utils.Border.Top, top, topStyle, Utils.GetBorderColor(areaStyle, Utils.Border.Top, defaultColor), borderBounds, externalBorders, internalBorders);
            RenderBorder(graphics, Utils.Border.Bottom, bottom, bottomStyle, Utils.GetBorderColor(areaStyle, Utils.Border.Bottom, defaultColor), borderBounds, externalBorders, internalBorders);
            RenderBorder(graphics, Utils.Border.Left, left, leftStyle, Utils.GetBorderColor(areaStyle, Utils.Border.Left, defaultColor), borderBounds, externalBorders, internalBorders);
            RenderBorder(graphics, Utils.Border.Right, right, rightStyle, Utils.GetBorderColor(areaStyle, Utils.Border.Right, defaultColor), borderBounds, externalBorders, internalBorders);
        }

        /// <summary>
        /// Draws one border side centred on the edge of controlBounds; clientRect is the outer
        /// rectangle and displayRect the inner one. Borders wider than 5 are clipped to a trapezoid
        /// between the outer and inner corners, so neighbouring sides meet on a diagonal; narrower
        /// ones are plain lines the length of the edge.
        /// </summary>
        private static void RenderBorder(Graphics graphics, Utils.Border border, float borderWidth, BorderDrawingStyle borderStyle, Color borderColor, RectangleF controlBounds, RectangleF clientRect, RectangleF displayRect)
        {
            if (borderWidth == 0.0)
            {
                return;
            }

            PointF firstPoint = new Point();
            PointF secondPoint = new Point();
            PointF[] innerFactors = null;
            int xOuterFactor = 0;
            int yOuterFactor = 0;
            // The outer factor is +1 for top and left and -1 for bottom and right, so subtracting
            // it times an offset always moves a line outward.
            switch (border)
            {
                case Utils.Border.Top:
                    yOuterFactor = 1;
                    if (borderWidth > 5)
                    {
                        firstPoint = new PointF(clientRect.Left, controlBounds.Top);
                        secondPoint = new PointF(clientRect.Right, controlBounds.Top);
                        innerFactors = new[] { clientRect.Location, new PointF(clientRect.Right, clientRect.Top), new PointF(displayRect.Right, displayRect.Top), displayRect.Location };
                    }
                    else
                    {
                        firstPoint = new PointF(controlBounds.Left, controlBounds.Top);
                        secondPoint = new PointF(controlBounds.Right, controlBounds.Top);
                    }

                    break;
                case Utils.Border.Left:
                    xOuterFactor = 1;
                    if (borderWidth > 5)
                    {
                        firstPoint = new PointF(controlBounds.Left, clientRect.Top);
                        secondPoint = new PointF(controlBounds.Left, clientRect.Bottom);
                        innerFactors = new[] { clientRect.Location, displayRect.Location, new PointF(displayRect.Left, displayRect.Bottom), new PointF(clientRect.Left, clientRect.Bottom) };
                    }
                    else
                    {
                        firstPoint = new PointF(controlBounds.Left, controlBounds.Top);
                        secondPoint = new PointF(controlBounds.Left, controlBounds.Bottom);
                    }

                    break;
                case Utils.Border.Bottom:
                    yOuterFactor = -1;
                    if (borderWidth > 5)
                    {
                        firstPoint = new PointF(clientRect.Left, controlBounds.Bottom);
                        secondPoint = new PointF(clientRect.Right, controlBounds.Bottom);
                        innerFactors = new[]
                                    {
                                        new PointF(clientRect.Left, clientRect.Bottom),
                                        new PointF(displayRect.Left, displayRect.Bottom),
                                        new PointF(displayRect.Right, displayRect.Bottom),
                                        new PointF(clientRect.Right, clientRect.Bottom)
                                    };
                    }
                    else
                    {
                        firstPoint = new PointF(controlBounds.Left, controlBounds.Bottom);
                        secondPoint = new PointF(controlBounds.Right, controlBounds.Bottom);
                    }

                    break;
                case Utils.Border.Right:
                    xOuterFactor = -1;
                    if (borderWidth > 5)
                    {
                        firstPoint = new PointF(controlBounds.Right, clientRect.Top);
                        secondPoint = new PointF(controlBounds.Right, clientRect.Bottom);
                        innerFactors = new[]
                                    {
                                        new PointF(clientRect.Right, clientRect.Bottom),
                                        new PointF(displayRect.Right, displayRect.Bottom),
                                        new PointF(displayRect.Right, displayRect.Top),
                                        new PointF(clientRect.Right, clientRect.Top)
                                    };
                    }
                    else
                    {
                        firstPoint = new PointF(controlBounds.Right, controlBounds.Top);
                        secondPoint = new PointF(controlBounds.Right, controlBounds.Bottom);
                    }

                    break;
                default:
                    DiagContext.Data.Fail("Invalid border");
                    break;
            }

            Pen pen = CreateBorderPen(borderStyle, borderColor, borderWidth);
            try
            {
                Color borderColor1;
                Color borderColor2;
                GraphicalUtils.CalculatePenColors(borderStyle, border, borderColor, out borderColor1, out borderColor2);

                GraphicsPath path = null;
                GraphicsState origState = null;
                // Dashed and dotted borders skip the trapezoid clip, so their dash pattern is not
                // cut at the corners.
                if (borderWidth > 5 && innerFactors != null)
                {
                    if (borderStyle != BorderDrawingStyle.Dashed && borderStyle != BorderDrawingStyle.Dotted)
                    {
                        origState = graphics.Save();
                        path = new GraphicsPath();
                        path.AddLines(innerFactors);
                        path.CloseAllFigures();
                        graphics.SetClip(path, CombineMode.Intersect);
                    }
                }

                pen.Color = borderColor1;
                // With a pen one third as wide, two lines sit one third outward and one third
                // inward, e.g. width 9 gives 3-wide lines centred at edge −3 and edge +3, with a
                // 3-unit gap between them.
                if (borderWidth > 5 && borderStyle == BorderDrawingStyle.Double)
                {
                    float borderPartSize = borderWidth / 3;
                    firstPoint.X -= (xOuterFactor * borderPartSize);
                    firstPoint.Y -= (yOuterFactor * borderPartSize);
                    secondPoint.X -= (xOuterFactor * borderPartSize);
                    secondPoint.Y -= (yOuterFactor * borderPartSize);
                    graphics.DrawLine(pen, firstPoint, secondPoint);
                    firstPoint.X += (xOuterFactor * borderPartSize * 2);
                    firstPoint.Y += (yOuterFactor * borderPartSize * 2);
                    secondPoint.X += (xOuterFactor * borderPartSize * 2);
                    secondPoint.Y += (yOuterFactor * borderPartSize * 2);
                    graphics.DrawLine(pen, firstPoint, secondPoint);
                }
                else
                {
                    graphics.DrawLine(pen, firstPoint, secondPoint);
                }

                // A second color gets a line half the border width whose centre is a quarter width
                // in from the inner edge, so it covers the inner half of the border.
                if (borderWidth > 5 && borderColor2 != Color.Empty)
                {
                    float dark = borderWidth / 2;
                    float widHalf = dark / 2;
                    switch (border)
                    {
                        case Utils.Border.Top:
                            firstPoint.Y = secondPoint.Y = displayRect.Top - widHalf;
                            break;
                        case Utils.Border.Left:
                            firstPoint.X = secondPoint.X = displayRect.Left - widHalf;
                            break;
                        case Utils.Border.Bottom:
                            firstPoint.Y = secondPoint.Y = displayRect.Bottom + widHalf;
                            break;
                        case Utils.Border.Right:
                            firstPoint.X = secondPoint.X = displayRect.Right + widHalf;
                            break;
                    }

                    pen.Color = borderColor2;
                    pen.Width = dark;

                    graphics.DrawLine(pen, firstPoint, secondPoint);
                }

                if (borderStyle == BorderDrawingStyle.WindowInset)
                {
                    switch (border)
                    {
                        case Utils.Border.Top:
                            firstPoint.Y = secondPoint.Y = clientRect.Top + 5;
                            break;
                        case Utils.Border.Left:
                            firstPoint.X = secondPoint.X = clientRect.Left + 5;
                            break;
                        case Utils.Border.Bottom:
                            firstPoint.Y = secondPoint.Y = clientRect.Bottom - 5;
                            break;
                        case Utils.Border.Right:
                            firstPoint.X = secondPoint.X = clientRect.Right - 5;
                            break;
                    }

                    pen.Color = GraphicalUtils.Dark(borderColor, 0f);
                    pen.Width = 15;
                    graphics.DrawLine(pen, firstPoint, secondPoint);
                }

                // The state is restored only when a trapezoid clip was set, because origState is
                // saved only then.
                if (path != null)
                    graphics.Restore(origState);
            }
            finally
            {
                pen?.Dispose();
            }
        }

        /// <summary>
        /// Double borders get a third of the width because RenderBorder draws two such lines; other
        /// styles keep the full width.
        /// </summary>
        private static Pen CreateBorderPen(BorderDrawingStyle style, Color color, float width)
        {
            Pen pen = new Pen(color, width);
            switch (style)
            {
                case BorderDrawingStyle.Dotted:
                    pen.DashStyle = DashStyle.Dot;
                    break;
                case BorderDrawingStyle.Dashed:
                    pen.DashStyle = DashStyle.Dash;
                    break;
                case BorderDrawingStyle.Double:
                    pen.Width = width / 3;
                    break;
            }
            return pen;
        }

        /// <summary>
        /// The match needs an index above zero, so "image/png" (index 6) matches while a bare "png"
        /// would not. Types with none of these substrings, such as "image/jpeg", fall through to
        /// JPEG, and a null mimeType throws when IndexOf is called.
        /// </summary>
        private static System.Drawing.Imaging.ImageFormat GetImageFormat(string mimeType)
        {
            if (mimeType.IndexOf("bmp") > 0)
                return ImageFormat.Bmp;

            if (mimeType.IndexOf("png") > 0)
                return ImageFormat.Png;

            if (mimeType.IndexOf("gif") > 0)
                return ImageFormat.Gif;

            if (mimeType.IndexOf("tiff") > 0)
                return ImageFormat.Tiff;
            return ImageFormat.Jpeg;
        }

    }
}
