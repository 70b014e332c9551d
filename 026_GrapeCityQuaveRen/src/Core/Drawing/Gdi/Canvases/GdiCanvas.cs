/*
 * Draws onto a System.Drawing Graphics for the renderer's canvas interface, with pen widths and
 * image sizes given in twips and converted through the page unit and page scale. Brushes, pens and
 * images are wrapped in the nested types, which own the native GDI+ objects and are checked by
 * type before each draw. Text is drawn by switching the Graphics to pixel or point units,
 * rescaling the layout, and then choosing either native DrawString or the rich-text layout helper.
 * Page settings are restored afterwards. PushState and PopState must be called in pairs. Dispose
 * releases only the font cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Drawing.Gdi.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using SmoothingMode = GrapeCity.QuaveRen.Drawing.SmoothingModeEx;
using WrapMode = System.Drawing.Drawing2D.WrapMode;

namespace GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases
{
    internal class GdiCanvas : IDrawingCanvas, IDisposable
    {
        private readonly Graphics _graphics;
        /// <summary>
        /// Turns FontInfo descriptions into native fonts for DrawString and is disposed with the
        /// canvas.
        /// </summary>
        private readonly FontCache2 _fontCache = new FontCache2();
        private const int _twipsPerInch = 1440;
        private const int _twipsPerPoint = 20;
        /// <summary>
        /// 1440 / 25.4, about 56.69 twips in a millimetre.
        /// </summary>
        private const float _twipsPerMillimeter = _twipsPerInch / 25.4F;
        /// <summary>
        /// Cached copies of the Graphics settings, so the getters do not read the Graphics back.
        /// The cache and the Graphics stay in step only while every change goes through the
        /// properties below.
        /// </summary>
        private TextRenderingHintEx _renderingHint;
        private SmoothingMode _smoothingMode;
        /// <summary>
        /// Created on the first PushState; it holds GDI+ saved states in LIFO order.
        /// </summary>
        private Stack<GraphicsState> _states;

        public GdiCanvas(Graphics graphics)
        {
            if (graphics == null)
                throw new ArgumentNullException(nameof(graphics));

            _graphics = graphics;
            // Both settings are mapped by enum member name rather than by numeric value.
            // Enum.Parse throws if the GDI+ name has no member of the same name in the renderer
            // enum.
            _renderingHint = (TextRenderingHintEx)Enum.Parse(typeof(TextRenderingHintEx),
                Convert.ToString(graphics.TextRenderingHint, CultureInfo.InvariantCulture));
            _smoothingMode = (SmoothingMode)Enum.Parse(typeof(SmoothingMode),
                Convert.ToString(graphics.SmoothingMode, CultureInfo.InvariantCulture));
        }

        private static float TwipsPerUnit(Graphics g)
        {
            return GetTwipsPerUnit(g, g.PageUnit);
        }

        /// <summary>
        /// Returns how many twips one unit of the given page unit covers. For example, Point gives
        /// 20, and Pixel on a 96 DPI screen gives 1440 / 96 = 15.
        /// </summary>
        internal static float GetTwipsPerUnit(Graphics g, GraphicsUnit graphicsUnit)
        {
            switch (graphicsUnit)
            {
                case GraphicsUnit.Inch:
                    return _twipsPerInch;

                case GraphicsUnit.Point:
                    return _twipsPerPoint;

                case GraphicsUnit.Millimeter:
                    return _twipsPerMillimeter;

                case GraphicsUnit.Document:
                    // A Document unit is 1/300 inch, so 1440 / 300 = 4.8 twips.
                    return 4.8F;

                // printer or screen dependent
                case GraphicsUnit.Display:
                    // Display is taken as 1/100 inch on a printer and as one device pixel
                    // elsewhere, so on a 120 DPI screen the result is 12.
                    return _twipsPerInch /
                           (g.IsPrinter() ? 100 : g.DpiX);

                // screen dependent
                case GraphicsUnit.Pixel:
                    return _twipsPerInch / g.DpiX;

                // everything else is unrecognized
                default:
                    // Any other unit, including World, is rejected.
                    throw new Exception("Unrecognized page unit!");
            }
        }

        private static Blend ConvertBlend(BlendEx blendEx)
        {
            // Maps the renderer's blend factors and positions onto a GDI+ Blend for the linear
            // gradient brush.
            return new Blend
            {
                Factors = blendEx.Factors,
                Positions = blendEx.Positions
            };
        }

        public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
        {
            return new GdiBrush(new HatchBrush((HatchStyle)hatchStyle, foreColor, backColor));
        }

        public BrushEx CreateSolidBrush(Color color)
        {
            return new GdiBrush(new SolidBrush(color));
        }

        public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null)
        {
            Brush result;
            // If building the gradient or assigning its blend throws, the error is traced as a
            // warning and a solid brush in the first colour is returned instead. Callers therefore
            // always get a usable brush.
            try
            {
                var brush = new LinearGradientBrush(point1, point2, color1, color2);
                if (blend != null)
                    brush.Blend = ConvertBlend(blend);
                result = brush;
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(ex.Message);
                result = new SolidBrush(color1);
            }

            return new GdiBrush(result);
        }

        public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor)
        {
            var path = new PathEx();
            // The ellipse's bounding box is the centre minus the radii, with twice the radii as
            // its size. A centre of (100,50) with radii 40 and 20 gives the box (60,30,80,40).
            path.AddEllipse(centerPoint.X - radiusX, centerPoint.Y - radiusY, radiusX * 2, radiusY * 2);

            // The temporary GDI+ path is disposed when the block ends, while the brush built from
            // it lives on inside the returned GdiBrush.
            using (var gdiPath = path.ToGdi())
            {
                var brush = new PathGradientBrush(gdiPath);
                brush.CenterPoint = centerPoint;
                brush.CenterColor = centerColor;
                brush.SurroundColors = new[] { surroundingColor };
                // TileFlipXY mirrors the gradient outside the ellipse rather than leaving it
                // unpainted.
                brush.WrapMode = WrapMode.TileFlipXY;
                return new GdiBrush(brush);
            }
        }

        public PenEx CreatePen(Color color)
        {
            // The default width is one device pixel expressed in twips. At 96 DPI that is 15
            // twips, which in Pixel units at scale 1 becomes a native pen of width 1.
            return CreatePen(color, _twipsPerInch / _graphics.DpiX);
        }

        public PenEx CreatePen(Color color, float width)
        {
            // The width is in twips. It is divided by twips-per-unit times page scale: in Point
            // units at scale 1, 40 twips becomes a 2-point pen.
            return new GdiPen(color, width, TwipsPerUnit(_graphics) * _graphics.PageScale);
        }

        public ImageEx CreateImage(ImageInfo image, string cacheID)
        {
            // The cache ID is not used. Both overloads decode the stream directly and hand the
            // image to a GdiImage that disposes it.
            return new GdiImage(Image.FromStream(image.Stream), true);
        }

        public ImageEx CreateImage(ImageInfo image)
        {
            return new GdiImage(Image.FromStream(image.Stream), true);
        }

        /// <summary>
        /// Opacity is a percentage. Any image that is not a GdiImage, null included, raises
        /// ArgumentNullException.
        /// </summary>
        public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100)
        {
            ThrowIfDisposed();
            if (!(image is GdiImage nativeImage))
                throw new ArgumentNullException(nameof(image));

            using (var p = new ImageAttributes())
            {
                // The sign of the opacity is ignored. Values of 100 or more draw the bitmap
                // unchanged, and smaller ones scale alpha: an opacity of 40 multiplies each
                // pixel's alpha by 0.4.
                if (Math.Abs(opacity) < 100)
                {
                    var cm = new ColorMatrix
                    {
                        Matrix33 = Math.Abs(opacity) / 100f
                    };
                    p.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                }
                // The Graphics' pixel offset and interpolation modes are switched for high-quality
                // scaling and put back after the draw.
                var originalPixelMode = _graphics.PixelOffsetMode;
                var originalInterpolationMode = _graphics.InterpolationMode;
                _graphics.PixelOffsetMode = PixelOffsetMode.Half;
                _graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

                // Mirrored wrapping makes bicubic sampling at the image edges read mirrored pixels
                // instead of blending with empty space.
                p.SetWrapMode(WrapMode.TileFlipXY);

                var img = nativeImage.Image;
                // The three points give the destination's upper-left, upper-right and lower-left
                // corners. The whole source bitmap, in pixels, is mapped onto them.
                _graphics.DrawImage(img,
                    new[]
                    {
                        new PointF(x, y),
                        new PointF(x + width, y),
                        new PointF(x, y + height)
                    },
                    new RectangleF(0, 0, img.Width, img.Height),
                    GraphicsUnit.Pixel, p);

                _graphics.PixelOffsetMode = originalPixelMode;
                _graphics.InterpolationMode = originalInterpolationMode;
            }
        }

        public void DrawLine(PenEx pen, PointF from, PointF to)
        {
            ThrowIfDisposed();
            if (!(pen is GdiPen nativePen))
                throw new ArgumentNullException(nameof(pen));

            _graphics.DrawLine(nativePen.Pen, from, to);
        }

        /// <summary>
        /// Resolves the native font and brush, then delegates to DrawText. A brush that is not a
        /// GdiBrush raises ArgumentNullException.
        /// </summary>
        public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
        {
            if (font == null)
                throw new ArgumentNullException(nameof(font));

            if (!(brush is GdiBrush nativeBrush))
                throw new ArgumentNullException(nameof(brush));

            ThrowIfDisposed();
            var nativeFont = _fontCache.GetFont(font);
            Graphics g = this._graphics;
            string text = value;
            RectangleF bounds = layoutRectangle;
            Font font1 = nativeFont;
            Brush nativeBrush1 = nativeBrush.Brush;
            StringFormatEx format1 = format;
            // Font fallback is forced on by clearing the flag on the caller's own format object,
            // so it stays cleared after the call.
            format.FormatFlags &= ~StringFormatFlagsEx.NoFontFallback;

            DrawText(g, text, bounds, font1, nativeBrush1, format1);
        }

        /// <summary>
        /// Draws in device units and restores the page unit, page scale and transform at the end.
        /// Simple text goes through native DrawString. Text with tabs, line or character spacing,
        /// justification, or a GDI preference goes through rich-text layout on Windows.
        /// </summary>
        private static void DrawText(Graphics graphics, string text, RectangleF bounds, Font font, Brush brush, StringFormatEx format)
        {
            var state = new TextState();
            state.Graphics = graphics;
            state.Font = font;

            var originalPageUnit = state.Graphics.PageUnit;
            var originalPageScale = state.Graphics.PageScale;
            var originalTransform = state.Graphics.Transform;
            var scaleX = 1f;
            var scaleY = 1f;
            // The number of page units in an inch, for example 72 for Point and 300 for Document.
            var unitsPerInch = _twipsPerInch / TwipsPerUnit(state.Graphics);
            // Off Windows a printer's graphics (libgdiplus on a PostScript surface) place text given
            // in pixels as if in points: there the text is drawn in points.
            var points = !GraphicsCanvasFactory.IsWindows && state.Graphics.IsPrinter();
            state.Graphics.PageUnit = points ? GraphicsUnit.Point : GraphicsUnit.Pixel;
            state.Graphics.PageScale = 1f;
            if (originalPageUnit != GraphicsUnit.Pixel || originalPageScale != 1f)
            {
                // Converts page units to device units: Point units at scale 1 on a 96 DPI device
                // give 96 / 72 ≈ 1.333. Only the transform's translation is rescaled; its rotation
                // and scale parts are kept as they are.
                scaleX = (points ? 72f : state.Graphics.DpiX) * originalPageScale / unitsPerInch;
                scaleY = (points ? 72f : state.Graphics.DpiY) * originalPageScale / unitsPerInch;
                var elements = originalTransform.Elements;
                state.Graphics.Transform = new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4] * scaleX, elements[5] * scaleY);
            }

            var hasTabs = text.Contains("\t");
            var isVertical = (format.FormatFlags & StringFormatFlagsEx.DirectionVertical) != 0;

            // Outside Windows every string takes the native branch, whatever its tabs, spacing or
            // justification.
            if (!GrapeCity.QuaveRen.Drawing.Gdi.GraphicsExtensions.PreferGdiRendering(text) && !hasTabs && format.LineSpacing == 0f && format.CharacterSpacing == 0f && !format.IsJustified
                || !GraphicsCanvasFactory.IsWindows)
            {
                // The bounds are rescaled only when both factors differ from 1. The left and top
                // edges are rounded to whole device units, and the width and height are not
                // rounded.
                if (scaleX != 1f && scaleY != 1f)
                {
                    bounds = new RectangleF((float)Math.Round(bounds.Left * scaleX), (float)Math.Round(bounds.Top * scaleY),
                        bounds.Width * scaleX, bounds.Height * scaleY);
                }

                state.StringFormat = StringFormatExtensions.ToNative(format);
                try
                {
                    // Without wrapping, lines are forced onto one line and trimmed by character.
                    // Word wrap trims by word. In both cases an ellipsis trimming already chosen
                    // is kept.
                    switch (format.WrapMode)
                    {
                        case GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap:
                        case GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap:
                            if (state.StringFormat.Trimming != System.Drawing.StringTrimming.EllipsisCharacter)
                                state.StringFormat.Trimming = System.Drawing.StringTrimming.Character;
                            state.StringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;
                            break;
                        case GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap:
                            if (state.StringFormat.Trimming != System.Drawing.StringTrimming.EllipsisWord)
                                state.StringFormat.Trimming = System.Drawing.StringTrimming.Word;
                            break;
                    }

                    // Because NoWrap is set, character wrapping is done here by inserting CRLF
                    // breaks between the pieces that ApplyCharWrap returns. The vertical flag is
                    // cleared only while measuring, so the measure delegate sees horizontal text.
                    // The limit is the height for vertical text and the width otherwise.
                    if (format.WrapMode == GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap && !string.IsNullOrEmpty(text))
                    {
                        var originalFlags = state.StringFormat.FormatFlags;
                        state.StringFormat.FormatFlags &= ~System.Drawing.StringFormatFlags.DirectionVertical;
                        var maxExtent = isVertical ? bounds.Height : bounds.Width;
                        Func<string, SizeF, int> measure = state.MeasureFittedLength;
                        var fontHeight = state.Font.GetHeight(state.Graphics);
                        var designLineSpacing = state.Font.FontFamily.GetLineSpacing(state.Font.Style);
                        // The font height is scaled by cell height over line spacing, both in
                        // design units. A 20-unit font with ascent plus descent of 2000 and line
                        // spacing of 2300 gives a line height of about 17.39.
                        var lineHeight = fontHeight / designLineSpacing *
                                         (state.Font.FontFamily.GetCellAscent(state.Font.Style) + state.Font.FontFamily.GetCellDescent(state.Font.Style));
                        text = string.Join("\r\n", TextLayoutHelper.ApplyCharWrap(text, measure, maxExtent, lineHeight));
                        state.StringFormat.FormatFlags = originalFlags;
                    }

                    // Shrinks the font in steps of 0.5 until every character fits and the measured
                    // height is strictly less than the bounds' height. It stops once the size is 1
                    // or less even if the text still does not fit, so 10 goes to 9.5, then 9, and
                    // so on.
                    if (format.ShrinkToFit && !string.IsNullOrEmpty(text))
                    {
                        var fits = false;
                        while (!fits && state.Font.Size > 1f)
                        {
                            var measured = state.Graphics.MeasureString(text, state.Font, new SizeF(bounds.Width, bounds.Height), state.StringFormat,
                                out var charactersFitted, out var linesFilled);
                            var measuredHeight = measured.Height;
                            fits = charactersFitted >= text.Length && measuredHeight < bounds.Height;
                            if (!fits)
                            {
                                state.Font = new Font(state.Font.FontFamily, state.Font.Size - 0.5f, state.Font.Style, state.Font.Unit,
                                    state.Font.GdiCharSet, state.Font.GdiVerticalFont);
                            }
                        }
                    }

                    state.Graphics.DrawString(text, state.Font, brush, bounds, state.StringFormat);
                }
                finally
                {
                    // The native StringFormat is created per call and released even if drawing
                    // throws.
                    if (state.StringFormat != null)
                        state.StringFormat.Dispose();
                }
            }
            else
            {
                // The rich-text path draws in a single colour, so a brush that is not solid
                // contributes its main colour.
                var color = GetBrushColor(brush);
                // The rich-text branch uses the unscaled bounds and treats them as twips,
                // converting them to inches: a width of 2880 becomes 2 inches.
                var richText = TextLayoutHelper.CreateRText(text, state.Font, color, format);
                using (var nativeFormat = StringFormatExtensions.ToNative(format))
                {
                    // Line breaking is computed against the reference Graphics, and the resulting
                    // layout is then rendered on the target. Each cache receives the same native
                    // format settings first.
                    using (var referenceCache = new GraphicsCache(SafeGraphics.ReferenceGraphics))
                    {
                        TextLayoutHelper.CopyStringFormatSettings(nativeFormat, referenceCache.StringFormat);
                        richText.FormatText(referenceCache, TwipsToInches(bounds.Width));
                    }

                    using (var cache = new GraphicsCache(state.Graphics))
                    {
                        TextLayoutHelper.CopyStringFormatSettings(nativeFormat, cache.StringFormat);
                        richText.Render(cache, new RectangleF(TwipsToInches(bounds.X), TwipsToInches(bounds.Y),
                            TwipsToInches(bounds.Width), TwipsToInches(bounds.Height)));
                    }
                }
            }

            // Runs after either branch to undo the unit, scale and transform changes made at the
            // start.
            state.Graphics.PageUnit = originalPageUnit;
            state.Graphics.PageScale = originalPageScale;
            state.Graphics.Transform = originalTransform;
        }

        /// <summary>
        /// Picks one representative colour: a hatch gives its foreground, a linear gradient its
        /// first colour, and a path gradient its centre. Unknown brushes give black.
        /// </summary>
        private static Color GetBrushColor(Brush brush)
        {
            switch (brush)
            {
                case SolidBrush solid: return solid.Color;
                case HatchBrush hatch: return hatch.ForegroundColor;
                case LinearGradientBrush linear: return linear.LinearColors[0];
                case PathGradientBrush path: return path.CenterColor;
                default: return Color.Black;
            }
        }

        private static float TwipsToInches(float twips)
        {
            return twips / _twipsPerInch;
        }

        public TextRenderingHintEx TextRenderingHint
        {
            get
            {
                ThrowIfDisposed();
                return _renderingHint;
            }
            // Writes through to the Graphics only on a real change, converting by enum member
            // name.
            set
            {
                ThrowIfDisposed();
                if (_renderingHint == value)
                    return;
                _renderingHint = value;
                _graphics.TextRenderingHint = (System.Drawing.Text.TextRenderingHint)Enum.Parse(typeof(System.Drawing.Text.TextRenderingHint), Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        public SmoothingMode SmoothingMode
        {
            get
            {
                ThrowIfDisposed();
                return _smoothingMode;
            }
            // Like TextRenderingHint, this converts by member name and skips writes when the value
            // is unchanged.
            set
            {
                ThrowIfDisposed();
                if (_smoothingMode == value)
                    return;
                _smoothingMode = value;
                _graphics.SmoothingMode = (System.Drawing.Drawing2D.SmoothingMode)Enum.Parse(typeof(System.Drawing.Drawing2D.SmoothingMode), Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        public void DrawRectangle(PenEx pen, RectangleF rect)
        {
            ThrowIfDisposed();
            if (!(pen is GdiPen nativePen))
                throw new ArgumentNullException(nameof(pen));

            _graphics.DrawRectangle(nativePen.Pen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        public void FillRectangle(BrushEx brush, RectangleF rect)
        {
            ThrowIfDisposed();
            if (!(brush is GdiBrush nativeBrush))
                throw new ArgumentNullException(nameof(brush));

            _graphics.FillRectangle(nativeBrush.Brush, rect);
        }

        /// <summary>
        /// The clip rectangle is in the current page units and transform of the Graphics.
        /// </summary>
        public RectangleF ClipBounds
        {
            get
            {
                ThrowIfDisposed();
                var clipBounds = _graphics.ClipBounds;
                return new RectangleF(clipBounds.X, clipBounds.Y, clipBounds.Width, clipBounds.Height);
            }
        }

        /// <summary>
        /// Both overloads narrow the existing clip rather than replacing it.
        /// </summary>
        public void IntersectClip(RectangleF rect)
        {
            ThrowIfDisposed();
            _graphics.SetClip(rect, CombineMode.Intersect);
        }

        public void IntersectClip(PathEx path)
        {
            ThrowIfDisposed();
            // The converted GDI+ path is disposed as soon as the clip has been set.
            using (var gdiPath = path.ToGdi())
            {
                _graphics.SetClip(gdiPath, CombineMode.Intersect);
            }
        }

        /// <summary>
        /// Each call saves the full Graphics state, including transform, clip and modes. The
        /// matching PopState must follow in LIFO order.
        /// </summary>
        public void PushState()
        {
            if (_states == null)
                _states = new Stack<GraphicsState>();
            _states.Push(_graphics.Save());
        }

        public void PopState()
        {
            // Popping without a prior push fails: with no stack this is a NullReferenceException,
            // and with an empty stack an InvalidOperationException.
            _graphics.Restore(_states.Pop());
        }

        public void DrawEllipse(PenEx pen, RectangleF rect)
        {
            ThrowIfDisposed();
            if (!(pen is GdiPen nativePen))
                throw new ArgumentNullException(nameof(pen));

            _graphics.DrawEllipse(nativePen.Pen, rect);
        }

        public void FillEllipse(BrushEx brush, RectangleF rect)
        {
            ThrowIfDisposed();
            if (!(brush is GdiBrush nativeBrush))
                throw new ArgumentNullException(nameof(brush));

            _graphics.FillEllipse(nativeBrush.Brush, rect);
        }

        public void DrawLines(PenEx pen, PointF[] polyLine)
        {
            // Arrays with fewer than two points are ignored without drawing. The same rule applies
            // to the polygon methods below.
            if (polyLine.Length < 2)
                return;

            ThrowIfDisposed();
            if (!(pen is GdiPen nativePen))
                throw new ArgumentNullException(nameof(pen));

            _graphics.DrawLines(nativePen.Pen, polyLine);
        }

        public void DrawPolygon(PenEx pen, PointF[] point)
        {
            if (point.Length < 2)
                return;

            ThrowIfDisposed();
            if (!(pen is GdiPen nativePen))
                throw new ArgumentNullException(nameof(pen));

            _graphics.DrawPolygon(nativePen.Pen, point);
        }

        public void FillPolygon(BrushEx brush, PointF[] polygon)
        {
            if (polygon.Length < 2)
                return;

            ThrowIfDisposed();
            if (!(brush is GdiBrush nativeBrush))
                throw new ArgumentNullException(nameof(brush));

            _graphics.FillPolygon(nativeBrush.Brush, polygon);
        }

        /// <summary>
        /// A null pen or brush skips that half of the work. A non-null one of the wrong type raises
        /// ArgumentNullException, and an empty path returns without drawing.
        /// </summary>
        public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx graphicsPath)
        {
            ThrowIfDisposed();
            if (graphicsPath == null)
                throw new ArgumentNullException(nameof(graphicsPath));

            if (graphicsPath.IsEmpty)
                return;

            var nativeBrush = brush as GdiBrush;
            if (nativeBrush == null && brush != null)
                throw new ArgumentNullException(nameof(brush));

            var nativePen = pen as GdiPen;
            if (nativePen == null && pen != null)
                throw new ArgumentNullException(nameof(pen));

            using (var path = graphicsPath.ToGdi())
            {
                // The fill is drawn first so the outline lies on top of it.
                if (nativeBrush != null)
                    _graphics.FillPath(nativeBrush.Brush, path);

                if (nativePen != null)
                    _graphics.DrawPath(nativePen.Pen, path);
            }
        }

        /// <summary>
        /// Converts between the six GDI+ matrix elements and a Matrix3x2 through the
        /// CreateMatrix3x2 and GetElements helpers.
        /// </summary>
        public System.Numerics.Matrix3x2 Transform
        {
            get
            {
                ThrowIfDisposed();
                return _graphics.Transform.Elements.CreateMatrix3x2();
            }
            set
            {
                ThrowIfDisposed();
                float[] elements = value.GetElements();
                _graphics.Transform = new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
            }
        }

        [DebuggerStepThrough]
        private void ThrowIfDisposed()
        {
            if (_graphics == null)
                throw new InvalidOperationException("Invalid Graphics object");
        }

        /// <summary>
        /// Releases the cached fonts. The Graphics handed to the constructor is not disposed here.
        /// </summary>
        public void Dispose()
        {
            _fontCache.Dispose();
        }

        /// <summary>
        /// Owns a native brush. Clone copies the native brush, and Dispose releases it once and
        /// then clears the reference, so repeated calls do nothing.
        /// </summary>
        internal sealed class GdiBrush : BrushEx
        {
            public Brush Brush { get; private set; }

            public GdiBrush(Brush brush)
            {
                Brush = brush;
            }

            public override object Clone()
            {
                return new GdiBrush(Brush == null ? null : Brush.Clone() as Brush);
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
        /// Holds a native pen whose width is kept in page units while the public Width is in twips.
        /// The _twipsPerUnit factor, which already includes page scale, converts between the two.
        /// </summary>
        internal sealed class GdiPen : PenEx
        {
            private readonly Pen _pen;
            private readonly float _twipsPerUnit;
            private bool _disposed;

            public Pen Pen
            {
                get { return _pen; }
            }

            /// <summary>
            /// Used by Clone to wrap an already cloned native pen without converting its width
            /// again.
            /// </summary>
            private GdiPen(Pen pen, float twipsPerUnit)
            {
                _pen = pen;
                _twipsPerUnit = twipsPerUnit;
            }

            public GdiPen(Color color, float width, float twipsPerUnit)
            {
                _pen = new Pen(color, width / twipsPerUnit);
                _twipsPerUnit = twipsPerUnit;
            }

            public override object Clone()
            {
                ThrowIfDisposed();
                return new GdiPen(_pen.Clone() as Pen, _twipsPerUnit);
            }

            public override Color Color
            {
                get
                {
                    ThrowIfDisposed();
                    return _pen.Color;
                }
                set
                {
                    ThrowIfDisposed();
                    _pen.Color = value;
                }
            }

            public override float Width
            {
                get
                {
                    ThrowIfDisposed();
                    // Converts back to twips: a 2-unit pen with 20 twips per unit reports 40.
                    return _pen.Width * _twipsPerUnit;
                }
                set
                {
                    ThrowIfDisposed();
                    _pen.Width = value / _twipsPerUnit;
                }
            }

            public override float[] DashPattern
            {
                get
                {
                    ThrowIfDisposed();
                    return _pen.DashPattern;
                }
                set
                {
                    ThrowIfDisposed();
                    _pen.DashPattern = value;
                }
            }

            public override PenStyleEx DashStyle
            {
                get
                {
                    ThrowIfDisposed();
                    return (PenStyleEx)_pen.DashStyle;
                }
                set
                {
                    ThrowIfDisposed();
                    _pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)value;
                }
            }

            public override GrapeCity.QuaveRen.Drawing.PenAlignment Alignment
            {
                get
                {
                    ThrowIfDisposed();
                    return (GrapeCity.QuaveRen.Drawing.PenAlignment)_pen.Alignment;
                }
                set
                {
                    ThrowIfDisposed();
                    _pen.Alignment = (System.Drawing.Drawing2D.PenAlignment)value;
                }
            }

            public override GrapeCity.QuaveRen.Drawing.LineCap StartCap
            {
                get
                {
                    ThrowIfDisposed();
                    return (GrapeCity.QuaveRen.Drawing.LineCap)_pen.StartCap;
                }
                set
                {
                    ThrowIfDisposed();
                    _pen.StartCap = (System.Drawing.Drawing2D.LineCap)value;
                }
            }

            public override GrapeCity.QuaveRen.Drawing.LineCap EndCap
            {
                get
                {
                    ThrowIfDisposed();
                    return (GrapeCity.QuaveRen.Drawing.LineCap)_pen.EndCap;
                }
                set
                {
                    ThrowIfDisposed();
                    _pen.EndCap = (System.Drawing.Drawing2D.LineCap)value;
                }
            }

            public override GrapeCity.QuaveRen.Drawing.DashCap DashCap
            {
                get
                {
                    ThrowIfDisposed();
                    return (GrapeCity.QuaveRen.Drawing.DashCap)_pen.DashCap;
                }
                set
                {
                    ThrowIfDisposed();
                    _pen.DashCap = (System.Drawing.Drawing2D.DashCap)value;
                }
            }

            public override GrapeCity.QuaveRen.Drawing.LineJoin LineJoin
            {
                get
                {
                    ThrowIfDisposed();
                    return (GrapeCity.QuaveRen.Drawing.LineJoin)_pen.LineJoin;
                }
                set
                {
                    ThrowIfDisposed();
                    _pen.LineJoin = (System.Drawing.Drawing2D.LineJoin)value;
                }
            }

            /// <summary>
            /// Idempotent. After the first call, every accessor throws ObjectDisposedException.
            /// </summary>
            public override void Dispose()
            {
                if (!_disposed && _pen != null)
                    _pen.Dispose();
                _disposed = true;
            }

            private void ThrowIfDisposed()
            {
                if (_disposed)
                    throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Wraps a native image. The disposing flag decides whether Dispose releases it, and clones
        /// always own their copy.
        /// </summary>
        internal sealed class GdiImage : ImageEx
        {
            private readonly bool _disposing;

            public Image Image { get; private set; }

            public GdiImage(Image image, bool disposing)
            {
                Image = image;
                _disposing = disposing;
            }

            public override object Clone()
            {
                return new GdiImage(Image != null ? (Image)Image.Clone() : null, true);
            }

            public override void Dispose()
            {
                if (!_disposing)
                    return;
                if (Image == null)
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
                    // The size is reported in twips from pixel count and resolution: 300 pixels at
                    // 96 DPI gives 300 × 1440 / 96 = 4500 twips.
                    return new SizeF(Image.Width * _twipsPerInch / Image.HorizontalResolution,
                        Image.Height * _twipsPerInch / Image.VerticalResolution);
                }
            }
        }

        /// <summary>
        /// Carries the Graphics, current font and format through DrawText, so MeasureFittedLength
        /// can be passed as the measure delegate and shrink-to-fit can swap the font.
        /// </summary>
        private sealed class TextState
        {
            public Graphics Graphics;
            public Font Font;
            public StringFormat StringFormat;

            /// <summary>
            /// Returns how many characters of the string fit in the given size, using the current
            /// font and format.
            /// </summary>
            internal int MeasureFittedLength(string s, SizeF size)
            {
                Graphics.MeasureString(s, Font, size, StringFormat, out var charactersFitted, out var linesFilled);
                return charactersFitted;
            }
        }
    }
}
