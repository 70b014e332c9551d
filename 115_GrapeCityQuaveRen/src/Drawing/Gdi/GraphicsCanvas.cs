/*
 * Implements a drawing canvas on top of a System.Drawing Graphics object. Pens, brushes and images
 * are wrapped in the nested GraphicsPen, GraphicsBrush, GraphicsImage and SvgImage types, and each
 * draw call unwraps them before passing them to the Graphics, so they must come from this canvas's
 * own factory methods. Sizes given in twips are converted to the Graphics page unit through
 * GetTwipsInUnit. Text goes to a printer-specific or screen-specific text canvas chosen once in
 * the constructor. SVG images are drawn directly through GcGdiGraphics on Windows and otherwise
 * rasterised to a double-resolution PNG first. PushState and PopState share a lazily created stack
 * of saved Graphics states and must be called in matching pairs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Documents.Text;
using GraphicsUnit = System.Drawing.GraphicsUnit;
using Image = System.Drawing.Image;
using SmoothingMode = System.Drawing.Drawing2D.SmoothingMode;
using TextRenderingHint = System.Drawing.Text.TextRenderingHint;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
    /// <summary>
    /// Every public member works on the single Graphics passed to the constructor. The text
    /// rendering hint and smoothing mode are cached in fields and written through to that Graphics
    /// only when they change.
    /// </summary>
    internal class GraphicsCanvas : IDrawingCanvas
    {
        private const string LicenseKey = @"YOUR-LICENSE-KEY";
        private const int TwipsPerInch = 1440;
        private const int TwipsPerPoint = 20;
        /// <summary>
        /// 1440 twips per inch divided by 25.4 millimetres per inch gives about 56.69 twips per
        /// millimetre.
        /// </summary>
        private const float TwipsPerMillimetr = 56.692913f;
        private readonly System.Drawing.Graphics _graphics;
        private readonly IFontsFactory _fontsFactory;
        private readonly IImageConverterService _imageConverterService;
        /// <summary>
        /// Cached copy of the Graphics hint, seeded in the constructor, so the getter and the
        /// no-change check in the setter never read the Graphics.
        /// </summary>
        private TextRenderingHintEx _hint;
        private SmoothingModeEx _smoothingMode;
        private readonly ITextDrawingCanvas _textDrawingCanvas;
        /// <summary>
        /// Left null until the first PushState, so canvases that never save state do not allocate a
        /// stack.
        /// </summary>
        private Stack<GraphicsState> _states;

        public GraphicsCanvas(Graphics graphics, IFontsFactory fontsFactory, IImageConverterService imageConverterService, LineBreakingAlgorithm lineBreaking)
        {
            if (graphics == null)
            {
                throw new ArgumentNullException("graphics");
            }
            _graphics = graphics;
            _fontsFactory = fontsFactory;
            _imageConverterService = imageConverterService;
            // The two enum types are mapped by member name. The Graphics value is turned into its
            // name and parsed into the Ex enum, so Enum.Parse throws if a name has no counterpart.
            _hint = (TextRenderingHintEx)Enum.Parse(typeof(TextRenderingHintEx), Convert.ToString(graphics.TextRenderingHint, CultureInfo.InvariantCulture));
            _smoothingMode = (SmoothingModeEx)Enum.Parse(typeof(SmoothingModeEx), Convert.ToString(graphics.SmoothingMode, CultureInfo.InvariantCulture));
            // Printer surfaces get GcTextDrawingCanvas and all other surfaces get
            // GdiTextDrawingCanvas. Both receive the same fonts factory and line-breaking
            // algorithm, and DrawString only ever talks to the chosen one.
            if (graphics.IsPrinter())
            {
                _textDrawingCanvas = new GcTextDrawingCanvas(graphics, fontsFactory, lineBreaking);
            }
            else
            {
                _textDrawingCanvas = new GdiTextDrawingCanvas(graphics, fontsFactory, lineBreaking);
            }
        }

        /// <summary>
        /// Translates pixels to twips based on the PageUnit of this IRenderer.
        /// </summary>
        /// <param name="g">Drawing surface that renders specific element on the page</param>
        private static float GetTwipsInUnit(System.Drawing.Graphics g)
        {
            // Uses the Graphics' current PageUnit, so the result changes whenever the caller
            // changes that unit.
            return GetTwipsInUnit(g, g.PageUnit);
        }

        /// <summary>
        /// Returns how many twips one unit of graphicsUnit covers. For example, Pixel at 96 DPI
        /// gives 1440 / 96 = 15, Document (1/300 inch) gives 4.8, and Point gives 20. Any unit not
        /// listed, such as World, reaches the exception.
        /// </summary>
        internal static float GetTwipsInUnit(System.Drawing.Graphics g, GraphicsUnit graphicsUnit)
        {
            switch (graphicsUnit)
            {
                case GraphicsUnit.Inch: return TwipsPerInch;
                case GraphicsUnit.Point: return TwipsPerPoint;
                case GraphicsUnit.Millimeter: return TwipsPerMillimetr;
                case GraphicsUnit.Document: return TwipsPerInch / 300f;
                // Display units count as 1/100 inch (14.4 twips) for a printer when
                // GraphicsCanvasFactory reports Windows. In every other case they count as one
                // device pixel, the same as Pixel.
                case GraphicsUnit.Display: return TwipsPerInch / (GraphicsCanvasFactory.IsWindows && g.IsPrinter() ? 100f : g.DpiX);
                case GraphicsUnit.Pixel: return TwipsPerInch / g.DpiX;
            }

            throw new Exception("Unrecognized page unit!");
        }

        /// <summary>
        /// Copies the factor and position arrays into a GDI+ Blend without any check. Mismatched or
        /// out-of-range arrays surface when the Blend is assigned to a brush.
        /// </summary>
        private static System.Drawing.Drawing2D.Blend FromBlendEx(BlendEx blendEx)
        {
            return new Blend
            {
                Factors = blendEx.Factors,
                Positions = blendEx.Positions,
            };
        }

        public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, System.Drawing.Color foreColor, System.Drawing.Color backColor)
        {
            return new GraphicsBrush(
                new System.Drawing.Drawing2D.HatchBrush(hatchStyle, foreColor, backColor));
        }

        public BrushEx CreateSolidBrush(System.Drawing.Color color)
        {
            return new GraphicsBrush(
                new SolidBrush(color));
        }

        /// <summary>
        /// If GDI+ rejects the gradient, for example because both points are the same or the blend
        /// arrays are invalid, the catch falls back to a solid brush of color1, so the caller
        /// always gets a usable brush.
        /// </summary>
        public BrushEx CreateLinearGradientBrush(System.Drawing.PointF point1, System.Drawing.PointF point2, System.Drawing.Color color1, System.Drawing.Color color2, BlendEx blend = null)
        {
            Brush brush;
            try
            {
                var linearGradientBrush = new LinearGradientBrush(point1, point2, color1, color2);
                if (blend != null)
                {
                    linearGradientBrush.Blend = FromBlendEx(blend);
                }

                brush = linearGradientBrush;
            }
            catch (Exception)
            {
                brush = new SolidBrush(color1);
            }

            return new GraphicsBrush(brush);
        }

        public BrushEx CreateRadialGradientBrush(System.Drawing.PointF centerPoint, float radiusX, float radiusY, System.Drawing.Color centerColor, System.Drawing.Color surroundingColor)
        {
            // The ellipse's bounding box is the centre minus the radii, sized twice the radii. For
            // example, centre (50,50) with radii (20,10) gives the rectangle (30,40,40,20).
            var path = new PathEx();
            path.AddEllipse(centerPoint.X - radiusX, centerPoint.Y - radiusY, radiusX * 2, radiusY * 2);
            // The GDI+ path is only needed while the PathGradientBrush is built, so it is disposed
            // on leaving the using block.
            using (var gPath = path.ToGdi())
            {
                var brush = new PathGradientBrush(gPath);
                brush.CenterPoint = centerPoint;
                brush.CenterColor = centerColor;
                brush.SurroundColors = new[] { surroundingColor };
                // TileFlipXY makes areas outside the ellipse repeat the gradient mirrored, instead
                // of leaving them unpainted.
                brush.WrapMode = WrapMode.TileFlipXY;
                return new GraphicsBrush(brush);
            }
        }

        public PenEx CreatePen(System.Drawing.Color color)
        {
            // The default width is one device pixel expressed in twips. At 96 DPI that is 1440 /
            // 96 = 15 twips, which GraphicsPen turns back into 1 pixel when PageUnit is Pixel and
            // PageScale is 1.
            return CreatePen(color, TwipsPerInch / _graphics.DpiX);
        }

        public PenEx CreatePen(System.Drawing.Color color, float width)
        {
            // width is in twips. The divisor is the twips per page unit multiplied by PageScale,
            // because PageScale enlarges every page unit. For example, at 20 twips per point and
            // PageScale 2, a width of 40 twips gives a pen width of 1.
            return new GraphicsPen(color, width, GetTwipsInUnit(_graphics) * _graphics.PageScale);
        }

        /// <summary>
        /// The cacheID parameter is not read here, so this overload behaves the same as the one
        /// without it.
        /// </summary>
        public ImageEx CreateImage(ImageInfo image, string cacheID)
        {
            // SVG is recognised only by its MIME type. The SVG receives the font collection when
            // the fonts factory also implements IGlobalFontsProvider, and null otherwise.
            if (image.MimeType == "image/svg+xml")
            {
                return new SvgImage(image, (_fontsFactory as IGlobalFontsProvider)?.GetFonts());
            }

            // Raster and metafile data may be converted first. If no converter exists or the
            // converter returns null, the original ImageInfo is used. The resulting GraphicsImage
            // owns the Image and disposes it.
            image = _imageConverterService?.Convert(image) ?? image;
            return new GraphicsImage(Image.FromStream(image.Stream), disposing: true);
        }

        public ImageEx CreateImage(ImageInfo image)
        {
            if (image.MimeType == "image/svg+xml")
            {
                return new SvgImage(image, (_fontsFactory as IGlobalFontsProvider)?.GetFonts());
            }

            image = _imageConverterService?.Convert(image) ?? image;
            return new GraphicsImage(Image.FromStream(image.Stream), disposing: true);
        }

        // ReSharper disable once FunctionComplexityOverflow
        public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100)
        {
            var svgImage = image as SvgImage;
            if (svgImage != null)
            {
                // An SVG without a parsable document, or with an empty measured size, is skipped
                // silently. The scale factors below would otherwise divide by zero.
                if (svgImage.Document == null || image.Size.IsEmpty)
                {
                    return;
                }
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    float dpiX = _graphics.DpiX;
                    if (_graphics.IsPrinter())
                    {
                        // Printers use 100 as the DPI passed to GcGdiGraphics, the same 1/100-inch
                        // convention GetTwipsInUnit applies to the Display unit on printers.
                        dpiX = 100;
                    }
                    using (var g = new GcGdiGraphics(_graphics, dpiX))
                    {
                        // The original transform is cloned so it can be restored exactly after the
                        // temporary translate and scale steps below.
                        var oldTransform = _graphics.Transform.Clone();
                        // The existing offset is removed before scaling. It is then added back
                        // divided by the scale, so that once the scale is applied it moves the
                        // drawing by the original, unscaled amount. Meanwhile the SVG's own
                        // coordinates, 0 to Size, are stretched to the requested width and height
                        // at (x, y).
                        _graphics.TranslateTransform(-oldTransform.OffsetX, -oldTransform.OffsetY);
                        var xScale = width / image.Size.Width;
                        var yScale = height / image.Size.Height;
                        _graphics.TranslateTransform(x, y);
                        _graphics.ScaleTransform(xScale, yScale);
                        _graphics.TranslateTransform(oldTransform.OffsetX / xScale, oldTransform.OffsetY / yScale);
                        var smoothingMode = _graphics.SmoothingMode;
                        // SVG shapes are always drawn antialiased. The caller's smoothing mode is
                        // put back immediately after the draw.
                        _graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        // Opacity runs from 0 to 100 and is turned into a 0 to 1 fraction. The
                        // absolute value means a negative opacity acts like its positive
                        // counterpart.
                        g.DrawSvg(svgImage.Document, new RectangleF(PointF.Empty, image.Size), Math.Abs(opacity) / 100);
                        _graphics.SmoothingMode = smoothingMode;
                        _graphics.Transform = oldTransform;
                    }
                }
                else
                {
                    // Size is in twips, so twips multiplied by DPI and divided by 1440 gives
                    // pixels, and the factor 2 doubles the resolution. For example, a 1440 by 720
                    // twip SVG at 96 DPI gives a 192 by 96 pixel bitmap. Sizes that round down to
                    // zero pixels are skipped.
                    var w = (int)(svgImage.Size.Width * _graphics.DpiX * 2 / TwipsPerInch);
                    var h = (int)(svgImage.Size.Height * _graphics.DpiY * 2 / TwipsPerInch);
                    if (w < 1 || h < 1)
                    {
                        return;
                    }
                    using (var bitmap = new GrapeCity.Documents.Imaging.GcBitmap(w, h, opacity == 100f, _graphics.DpiX, _graphics.DpiY, false))
                    {
                        bitmap.ApplyLicenseKey(LicenseKey);
                        using (var g = bitmap.CreateGraphics(Color.Transparent))
                        {
                            // A second canvas of a different type, Drawing.Core.GraphicsCanvas,
                            // renders the SVG onto the bitmap's own graphics.
                            var context = new Drawing.Core.GraphicsCanvas(g, _fontsFactory);
                            using (var imageEx = context.CreateImage(svgImage.ImageData))
                            {
                                // The target size is doubled to fill the double-resolution bitmap.
                                // The SVG's opacity is applied once, when the PNG is drawn.
                                context.DrawImage(imageEx, 0, 0, svgImage.Size.Width * 2, svgImage.Size.Height * 2, 100);
                            }

                            // The bitmap goes through PNG in memory so it can be reloaded as a
                            // System.Drawing Image. Opacity is then applied by DrawImageImpl, as
                            // the earlier comment notes.
                            using (var ms = new MemoryStream())
                            {
                                bitmap.SaveAsPng(ms);
                                ms.Position = 0;
                                using (var img = Image.FromStream(ms))
                                {
                                    DrawImageImpl(img, x, y, width, height, opacity);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Non-SVG images must be GraphicsImage instances from this canvas. Any other
                // ImageEx type, including null, throws.
                Validate();

                var graphicsImage = image as GraphicsImage;
                if (graphicsImage == null)
                    throw new ArgumentNullException("image");

                var img = graphicsImage.Image;

                // fast drawing if it is not transparent, and always for WMF, EMF
                if (opacity == 100 || (img.RawFormat.Guid == ImageFormat.Wmf.Guid || img.RawFormat.Guid == ImageFormat.Emf.Guid))
                {
                    // Pixel offset and interpolation are changed only for this one draw and are
                    // then put back, so later drawing is not affected.
                    var oldPixelOffsetMode = _graphics.PixelOffsetMode;
                    var oldSmoothingMode = _graphics.InterpolationMode;

                    _graphics.PixelOffsetMode = PixelOffsetMode.Half;
                    _graphics.InterpolationMode = InterpolationMode.HighQualityBicubic; // The highest quality interpolation mode.
                    _graphics.DrawImage(img, new RectangleF(x, y, width, height));

                    _graphics.PixelOffsetMode = oldPixelOffsetMode;
                    _graphics.InterpolationMode = oldSmoothingMode;
                    return;
                }

                // fall through to the old way:
                DrawImageImpl(img, x, y, width, height, opacity);
            }
        }

        /// <summary>
        /// Draws the whole image into the rectangle through ImageAttributes. Both the
        /// reduced-opacity raster path and the rasterised SVG path use this method.
        /// </summary>
        private void DrawImageImpl(Image img, float x, float y, float width, float height, float opacity)
        {
            using (var m = new ImageAttributes())
            {
                // when the opacity is below 100, simulate drawing the transparent picture on the canvas
                if (Math.Abs(opacity) < 100)
                {
                    // Just set the matrix corresponding to the ImageAttributes class. 
                    var cm = new ColorMatrix { Matrix33 = Math.Abs(opacity) / 100 };
                    m.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                }

                var oldPixelOffsetMode = _graphics.PixelOffsetMode;
                var oldSmoothingMode = _graphics.InterpolationMode;
                _graphics.PixelOffsetMode = PixelOffsetMode.Half;
                _graphics.InterpolationMode = InterpolationMode.HighQualityBicubic; // The highest quality interpolation mode.

                // TileFlipXY mirrors the image at its edges when the resampler reads past them.
                // This keeps bicubic scaling from blending edge pixels with transparent black.
                m.SetWrapMode(WrapMode.TileFlipXY);

                // Draw the original picture. It affects ImageAttributes only.
                _graphics.DrawImage(
                    img,
                    new[]
                    {
                        new PointF(x, y), 
                        new PointF(x + width, y), 
                        new PointF(x, y + height), 
                    },
                    new RectangleF(0, 0, img.Width, img.Height),
                    GraphicsUnit.Pixel,
                    m);

                _graphics.PixelOffsetMode = oldPixelOffsetMode;
                _graphics.InterpolationMode = oldSmoothingMode;
            }
        }

        public void DrawLine(PenEx pen, PointF from, PointF to)
        {
            Validate();
            // Only a GraphicsPen from this canvas is accepted. A null pen or any other PenEx type
            // throws ArgumentNullException.
            var graphicsPen = pen as GraphicsPen;
            if (graphicsPen == null)
                throw new ArgumentNullException("pen");
            _graphics.DrawLine(graphicsPen.Pen, from, to);
        }

        public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
        {
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }
            Brush foreBrush = ToGraphicsBrush(brush);
            Validate();
            // Only a solid brush's colour reaches the text canvas. Gradient and hatch brushes are
            // passed on as Color.Transparent.
            _textDrawingCanvas.DrawString(value, font, (foreBrush as SolidBrush)?.Color ?? Color.Transparent, layoutRectangle, format);
        }

        public TextRenderingHintEx TextRenderingHint
        {
            get
            {
                Validate();
                return _hint;
            }
            set
            {
                Validate();
                if (_hint == value)
                    return;

                _hint = value;
                // The Ex value is mapped back to the System.Drawing enum by member name, the
                // reverse of the mapping done in the constructor.
                _graphics.TextRenderingHint = (TextRenderingHint)Enum.Parse(typeof(TextRenderingHint), Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        public SmoothingModeEx SmoothingMode
        {
            get
            {
                Validate();
                return _smoothingMode;
            }
            set
            {
                Validate();
                if (_smoothingMode == value)
                    return;

                _smoothingMode = value;
                // Assigning the same value again returns early, so the Graphics is written only on
                // a real change.
                _graphics.SmoothingMode = (SmoothingMode)Enum.Parse(typeof(SmoothingMode), Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        public void DrawRectangle(PenEx pen, RectangleF rect)
        {
            Validate();
            var gPen = ToGraphicsPen(pen);
            _graphics.DrawRectangle(gPen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        public void FillRectangle(BrushEx brush, RectangleF rect)
        {
            Validate();
            var gBrush = ToGraphicsBrush(brush);
            _graphics.FillRectangle(gBrush, rect);
        }

        /// <summary>
        /// Always reports an empty rectangle. The current clip region of the Graphics is never read
        /// here.
        /// </summary>
        public RectangleF ClipBounds
        {
            get { return System.Drawing.RectangleF.Empty; }
        }

        public void IntersectClip(RectangleF rect)
        {
            Validate();
            // The new clip is intersected with the current one, so it can only shrink. PopState
            // restores an earlier clip.
            _graphics.SetClip(rect, CombineMode.Intersect);
        }

        public void IntersectClip(PathEx path)
        {
            Validate();
            using (var gPath = path.ToGdi())
            {
                // The GDI+ path is used only for this call and disposed afterwards. The Graphics
                // keeps its own clip region.
                _graphics.SetClip(gPath, CombineMode.Intersect);
            }
        }

        /// <summary>
        /// Saves the full Graphics state, including transform, clip, smoothing and page settings.
        /// Each call must be matched by one PopState, in last-in, first-out order.
        /// </summary>
        public void PushState()
        {
            if (_states == null)
            {
                _states = new Stack<GraphicsState>();
            }
            _states.Push(_graphics.Save());
        }

        public void PopState()
        {
            // Requires an earlier PushState. Calling it with no saved state fails, because the
            // stack is either uncreated or empty.
            _graphics.Restore(_states.Pop());
        }

        public void DrawEllipse(PenEx pen, RectangleF rect)
        {
            Validate();
            var gPen = ToGraphicsPen(pen);
            _graphics.DrawEllipse(gPen, rect);
        }

        public void FillEllipse(BrushEx brush, RectangleF rect)
        {
            Validate();
            var gBrush = ToGraphicsBrush(brush);
            _graphics.FillEllipse(gBrush, rect);
        }

        public void DrawLines(PenEx pen, PointF[] polyLine)
        {
            // A polyline needs at least two points. Shorter arrays are ignored rather than handed
            // to GDI+.
            if (polyLine.Length < 2)
            {
                return;
            }
            Validate();
            var gPen = ToGraphicsPen(pen);
            _graphics.DrawLines(gPen, polyLine);
        }

        public void DrawPolygon(PenEx pen, PointF[] point)
        {
            // Arrays with fewer than two points are skipped. Two points still reach GDI+ and form
            // a degenerate polygon.
            if (point.Length < 2)
            {
                return;
            }
            Validate();
            var gPen = ToGraphicsPen(pen);
            _graphics.DrawPolygon(gPen, point);
        }

        public void FillPolygon(BrushEx brush, PointF[] polygon)
        {
            if (polygon.Length < 2)
            {
                return;
            }
            Validate();
            var gBrush = ToGraphicsBrush(brush);
            _graphics.FillPolygon(gBrush, polygon);
        }

        /// <summary>
        /// The brush and pen may each be null, which skips that part. A non-null object of the
        /// wrong type throws ArgumentOutOfRangeException. An empty path draws nothing.
        /// </summary>
        public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx graphicsPath)
        {
            Validate();

            if (graphicsPath == null)
                throw new ArgumentNullException("graphicsPath");
            if (graphicsPath.IsEmpty)
                return;

            var gBrush = brush as GraphicsBrush;
            if (gBrush == null && brush != null)
                throw new ArgumentOutOfRangeException("brush", "The GraphicsBrush type expected, but was " + brush.GetType().FullName);

            var gPen = pen as GraphicsPen;
            if (gPen == null && pen != null)
                throw new ArgumentOutOfRangeException("pen", "The GraphicsPen type expected, but was " + pen.GetType().FullName);

            using (var path = graphicsPath.ToGdi())
            {
                // The fill is drawn before the outline, so the stroke stays on top of the fill.
                if (gBrush != null)
                    _graphics.FillPath(gBrush.Brush, path);
                if (gPen != null)
                    _graphics.DrawPath(gPen.Pen, path);
            }
        }

        /// <summary>
        /// Works like the Blend-based overload, but uses colour stops. Each stop gives one colour
        /// and offset in a ColorBlend, and when stops exist they replace the simple two-colour
        /// gradient.
        /// </summary>
        BrushEx IDrawingCanvas.CreateLinearGradientBrush(System.Drawing.PointF point1, System.Drawing.PointF point2,
            System.Drawing.Color color1, System.Drawing.Color color2,
            IEnumerable<GradientStopColor> stops)
        {
            Brush brush;
            try
            {
                var linearGradientBrush = new LinearGradientBrush(point1, point2, color1, color2);
                if (stops != null)
                {
                    var stopArr = stops.ToArray();
                    if (stopArr.Length > 0)
                    {
                        var colorBlend = new ColorBlend(stopArr.Length);
                        for (int i = 0; i < colorBlend.Colors.Length; i++)
                        {
                            colorBlend.Colors[i] = stopArr[i].Color;
                            colorBlend.Positions[i] = stopArr[i].Offset;
                        }

                        // GDI+ requires the first position to be 0 and the last to be 1. Stops
                        // that break this throw here and end in the solid color1 fallback below.
                        linearGradientBrush.InterpolationColors = colorBlend;
                    }
                }

                brush = linearGradientBrush;
            }
            catch (Exception)
            {
                brush = new SolidBrush(color1);
            }

            return new GraphicsBrush(brush);
        }

        /// <summary>
        /// Builds an elliptical path gradient. When a transform is supplied, it is first adjusted
        /// by the brush bounds and then applied both to the ellipse and to the focus point. The
        /// focus point, not centerPoint, becomes the brightest point of the brush.
        /// </summary>
        public BrushEx CreateRadialGradientBrush(System.Drawing.PointF centerPoint, System.Drawing.PointF focusPoint, System.Drawing.PointF centerRadius, System.Drawing.Color centerColor, System.Drawing.Color surroundingColor, System.Collections.Generic.IEnumerable<GradientStopColor> stops, RectangleF? brushBounds, Matrix3x2? brushTransform)
        {
            var focusPoints = new[] { new Vector2(focusPoint.X, focusPoint.Y) };
            var path = new PathEx();
            path.AddEllipse(centerPoint.X - centerRadius.X, centerPoint.Y - centerRadius.Y, centerRadius.X * 2, centerRadius.Y * 2);
            // The transform is shifted by the bounds origin, with 0 when no bounds are given. A
            // null transform stays null, so the ellipse and focus are then used untransformed.
            brushTransform = brushTransform?.Translate((brushBounds?.X).GetValueOrDefault(), (brushBounds?.Y).GetValueOrDefault());
            // A radius below 1 is taken to be relative to the bounds, so the transform is also
            // scaled by the bounds width and height, with 1 when no bounds are given.
            if (centerRadius.X < 1)
                brushTransform = brushTransform?.Scale((brushBounds?.Width).GetValueOrDefault(1), (brushBounds?.Height).GetValueOrDefault(1));
            if (brushTransform != null)
            {
                // The rebuilt matrix keeps the linear part. It divides the translation components
                // by the bounds width and height, with 1 when no bounds are given, before
                // transforming the path and the focus point.
                brushTransform = new Matrix3x2(
                    brushTransform.Value.M11, brushTransform.Value.M12, brushTransform.Value.M21,
                    brushTransform.Value.M22, brushTransform.Value.M31 / (brushBounds?.Width).GetValueOrDefault(1), brushTransform.Value.M32 / (brushBounds?.Height).GetValueOrDefault(1));
                path.Transform(brushTransform.Value);
                brushTransform.Value.TransformPoints(focusPoints);
            }
            using (var gPath = path.ToGdi())
            {
                Brush brush;
                try
                {
                    var linearGradientBrush = new PathGradientBrush(gPath);
                    linearGradientBrush.CenterPoint = new PointF(focusPoints[0].X, focusPoints[0].Y);
                    linearGradientBrush.CenterColor = centerColor;
                    linearGradientBrush.SurroundColors = new[] { surroundingColor };
                    // Stops become InterpolationColors exactly as in the linear overload. Invalid
                    // positions throw and lead to the solid centerColor fallback.
                    if (stops != null)
                    {
                        var stopArr = stops.ToArray();
                        if (stopArr.Length > 0)
                        {
                            var colorBlend = new ColorBlend(stopArr.Length);
                            for (int i = 0; i < colorBlend.Colors.Length; i++)
                            {
                                colorBlend.Colors[i] = stopArr[i].Color;
                                colorBlend.Positions[i] = stopArr[i].Offset;
                            }

                            linearGradientBrush.InterpolationColors = colorBlend;
                        }
                    }

                    brush = linearGradientBrush;
                }
                catch (Exception)
                {
                    brush = new SolidBrush(centerColor);
                }

                return new GraphicsBrush(brush);
            }
        }

        public Matrix3x2 Transform
        {
            get
            {
                Validate();
                // Converts the six GDI+ matrix elements (M11, M12, M21, M22, dx, dy) into a
                // Matrix3x2. The setter below maps them back in the same order.
                return MatrixEx.CreateMatrix3x2(_graphics.Transform.Elements);
            }
            set
            {
                Validate();
                var m = MatrixEx.GetElements(value);
                _graphics.Transform = new System.Drawing.Drawing2D.Matrix(m[0], m[1], m[2], m[3], m[4], m[5]);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.InvalidOperationException.#ctor(System.String)")]
        [System.Diagnostics.DebuggerStepThrough]
        private void Validate()
        {
            // _graphics is readonly and set to a non-null value in the constructor, so this check
            // passes on every instance.
            if (_graphics == null)
                throw new System.InvalidOperationException("Invalid Graphics object");
        }

        /// <summary>
        /// Unwraps a GraphicsPen. A null pen and a foreign PenEx type both throw
        /// ArgumentNullException, and the message names the actual type.
        /// </summary>
        private static System.Drawing.Pen ToGraphicsPen(PenEx pen)
        {
           
            if (pen == null)
            {
                throw new ArgumentNullException("pen");
            }
            GraphicsPen graphicsPen = pen as GraphicsPen;
            if (graphicsPen == null)
            {
                throw new ArgumentNullException("pen", "The GraphicsPen type expected, but was " + pen.GetType().FullName);
            }
            return graphicsPen.Pen;
        }

        /// <summary>
        /// Unwraps a GraphicsBrush. A null brush throws ArgumentNullException, while a foreign
        /// BrushEx type throws ArgumentOutOfRangeException.
        /// </summary>
        private static System.Drawing.Brush ToGraphicsBrush(BrushEx brush)
        {
            if (brush == null)
            {
                throw new ArgumentNullException("brush");
            }
            GraphicsBrush graphicsBrush = brush as GraphicsBrush;
            if (graphicsBrush == null)
            {
                throw new ArgumentOutOfRangeException("brush", "The GraphicsBrush type expected, but was " + brush.GetType().FullName);
            }
            return graphicsBrush.Brush;
        }

        /// <summary>
        /// Owns one GDI+ brush. Dispose releases it and sets Brush to null, so a second Dispose
        /// does nothing.
        /// </summary>
        internal sealed class GraphicsBrush : BrushEx
        {
            public Brush Brush
            {
                get;
                private set;
            }

            public GraphicsBrush(Brush brush)
            {
                Brush = brush;
            }

            public override object Clone()
            {
                // The GDI+ brush is cloned, so the copy owns and disposes its own brush
                // independently. A disposed wrapper clones into another empty wrapper.
                return new GraphicsBrush(Brush == null ? null : Brush.Clone() as Brush);
            }

            public override void Dispose()
            {
                if (Brush == null)
                    return;
                Brush.Dispose();
                Brush = null;
            }
        }

        /// <summary>
        /// Stores the GDI+ pen width in page units and exposes Width in twips, converting with the
        /// twips-per-unit factor fixed at creation.
        /// </summary>
        internal sealed class GraphicsPen : PenEx
        {
            private readonly System.Drawing.Pen pen;
            /// <summary>
            /// Twips per page unit, already multiplied by PageScale. It stays fixed even if the
            /// Graphics unit or scale changes later.
            /// </summary>
            private readonly float twipsPerUnit;
            private bool _disposed;

            public System.Drawing.Pen Pen
            {
                get { return pen; }
            }

            /// <summary>
            /// Used by Clone to wrap an existing GDI+ pen without converting its width a second
            /// time.
            /// </summary>
            private GraphicsPen(System.Drawing.Pen pen, float twipsPerUnit)
            {
                this.pen = pen;
                this.twipsPerUnit = twipsPerUnit;
            }

            public GraphicsPen(Color color, float width, float twipsPerUnit)
            {
                // For example, a width of 30 twips with 15 twips per unit becomes a GDI+ pen width
                // of 2.
                pen = new System.Drawing.Pen(color, width / twipsPerUnit);
                this.twipsPerUnit = twipsPerUnit;
            }

            public override object Clone()
            {
                CheckDisposed();
                return new GraphicsPen(pen.Clone() as System.Drawing.Pen, twipsPerUnit);
            }

            public override Color Color
            {
                get
                {
                    CheckDisposed();
                    return pen.Color;
                }
                set
                {
                    CheckDisposed();
                    pen.Color = value;
                }
            }

            public override float Width
            {
                get
                {
                    CheckDisposed();
                    // Converted back to twips. A pen width of 2 at 15 twips per unit reads as 30.
                    return pen.Width * twipsPerUnit;
                }
                set
                {
                    CheckDisposed();
                    pen.Width = value / twipsPerUnit;
                }
            }

            public override float[] DashPattern
            {
                get
                {
                    CheckDisposed();
                    return pen.DashPattern;
                }
                set
                {
                    CheckDisposed();
                    pen.DashPattern = value;
                }
            }

            public override PenStyleEx DashStyle
            {
                get
                {
                    CheckDisposed();
                    return pen.DashStyle;
                }
                set
                {
                    CheckDisposed();
                    pen.DashStyle = value;
                }
            }

            public override PenAlignment Alignment
            {
                get
                {
                    CheckDisposed();
                    return pen.Alignment;
                }
                set
                {
                    CheckDisposed();
                    pen.Alignment = value;
                }
            }

            public override LineCap StartCap
            {
                get
                {
                    CheckDisposed();
                    return pen.StartCap;
                }
                set
                {
                    CheckDisposed();
                    pen.StartCap = value;
                }
            }

            public override LineCap EndCap
            {
                get
                {
                    CheckDisposed();
                    return pen.EndCap;
                }
                set
                {
                    CheckDisposed();
                    pen.EndCap = value;
                }
            }

            public override DashCap DashCap
            {
                get
                {
                    CheckDisposed();
                    return pen.DashCap;
                }
                set
                {
                    CheckDisposed();
                    pen.DashCap = value;
                }
            }

            public override LineJoin LineJoin
            {
                get
                {
                    CheckDisposed();
                    return pen.LineJoin;
                }
                set
                {
                    CheckDisposed();
                    pen.LineJoin = value;
                }
            }

            /// <summary>
            /// Can be called more than once. After the first call, every property access and Clone
            /// throws ObjectDisposedException.
            /// </summary>
            public override void Dispose()
            {
                if (!_disposed && pen != null)
                {
                    pen.Dispose();
                }
                _disposed = true;
            }

            private void CheckDisposed()
            {
                if (_disposed)
                    throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Holds the raw SVG data and parses it into a document lazily. Its Size is in twips, which
        /// matches GraphicsImage and the pixel calculation in DrawImage.
        /// </summary>
        internal sealed class SvgImage : ImageEx
        {
            private readonly FontCollection _fonts;
            private GrapeCity.Documents.Svg.GcSvgDocument _document;

            public SvgImage(ImageInfo imageData, FontCollection fonts)
            {
                ImageData = imageData;
                _fonts = fonts;
                // With no data or stream, Size stays at its default empty value, and DrawImage
                // later skips the image.
                if (imageData == null || imageData.Stream == null)
                {
                    return;
                }
                // Reading Document here parses the SVG immediately. Measuring with TwipsPerInch as
                // the resolution yields a size in twips.
                Size = Document.Measure(new PointF(0, 0), TwipsPerInch).Size;
            }

            public SvgImage(ImageInfo imageData, FontCollection fonts, SizeF size)
            {
                ImageData = imageData;
                _fonts = fonts;
                Size = size;
            }

            public override object Clone()
            {
                // The clone shares the same ImageInfo and reuses the measured size. It does not
                // share the parsed document, so it parses its own copy when needed.
                return new SvgImage(ImageData, _fonts, Size);
            }

            public override void Dispose()
            {
                _document?.Dispose();
            }

            public override SizeF Size
            {
                get;
            }

            public ImageInfo ImageData
            {
                get;
            }

            public GrapeCity.Documents.Svg.GcSvgDocument Document
            {
                get
                {
                    if (ImageData == null || ImageData.Stream == null)
                    {
                        return null;
                    }
                    if (_document != null)
                    {
                        return _document;
                    }

                    // The stream is wrapped so parsing cannot close it, and it is rewound
                    // afterwards. The same ImageInfo can then be read again, as the rasterising
                    // path in DrawImage does through CreateImage.
                    _document = GrapeCity.Documents.Svg.GcSvgDocument.FromStream(ImageData.Stream.MakeUndisposable());
                    ImageData.Stream.Position = 0;
                    // Font restrictions apply only when a non-empty collection was supplied.
                    // Lookup is then limited to those families. Otherwise the document keeps its
                    // default font handling.
                    if (_fonts != null && _fonts.Count > 0)
                    {
                        _document.FontCollection = _fonts;
                        _document.FontFallbackScope = GrapeCity.Documents.Text.FontFallbackScope.FontFamilyOnly;
                        _document.RestrictedFontLookup = true;
                    }
                    return _document;
                }
            }
        }

        /// <summary>
        /// Wraps a System.Drawing Image. When disposing is true the wrapper owns the image and
        /// disposes it, and when false the Image is left for its owner.
        /// </summary>
        internal sealed class GraphicsImage : ImageEx
        {
            private const float DefaultResolution = 96;
            private readonly bool _disposing;

            public Image Image { get; private set; }

            public GraphicsImage(Image image, bool disposing)
            {
                Image = image;
                _disposing = disposing;
            }

            public override object Clone()
            {
                // The clone always owns its cloned Image, whatever the source's ownership flag.
                return new GraphicsImage(Image != null ? (Image)Image.Clone() : null, true);
            }

            public override void Dispose()
            {
                if (!_disposing || Image == null)
                    return;
                Image.Dispose();
                Image = null;
            }

            public override SizeF Size
            {
                get
                {
                    if (Image == null)
                        return SizeF.Empty;
                    // A resolution of 0 would divide by zero, so 96 DPI is assumed instead.
                    var horizontalResolution = Image.HorizontalResolution == 0 ? DefaultResolution : Image.HorizontalResolution;
                    var verticalResolution = Image.VerticalResolution == 0 ? DefaultResolution : Image.VerticalResolution;
                    // Pixels are converted to twips at the image's own resolution. For example,
                    // 200 pixels at 96 DPI gives 200 × 1440 / 96 = 3000 twips.
                    return new SizeF(Image.Width * TwipsPerInch / horizontalResolution, Image.Height * TwipsPerInch / verticalResolution);
                }
            }
        }
    }
}
