/*
 * Adapts a device-independent drawing interface onto a GcGraphics surface. Each call turns canvas
 * coordinates and sizes into graphics units through Converter and the surface resolution, and
 * turns canvas pens, brushes, hatch styles and paths into their graphics counterparts before
 * drawing. Clipping and transforms live on a save/restore stack: PushState snapshots the
 * transform, clip bounds and the clip regions added so far, and PopState pops and disposes every
 * region added since, so the two calls must be paired. Text is laid out by a TextLayoutBuilder,
 * can shrink to fit, and is clipped to its rectangle when it overflows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Core.Drawing.Gc.Pooling;
using GrapeCity.QuaveRen.Drawing.Core.Canvas;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using Pen = GrapeCity.Documents.Drawing.Pen;
using HatchBrush = GrapeCity.QuaveRen.Core.Drawing.Gc.Pooling.HatchBrush;
using RadialGradientBrush = GrapeCity.QuaveRen.Core.Drawing.Gc.Pooling.RadialGradientBrush;

namespace GrapeCity.QuaveRen.Drawing.Core
{
    /// <summary>
    /// Canvas that renders drawing commands to a <see cref="GcGraphics"/>
    /// </summary>
    public sealed class GraphicsCanvas : IDrawingCanvas, IDisposable
    {
        private const int TwipsPerPoint = 20;

        /// <summary>
        /// Builds text layouts at the surface resolution; layouts it hands out are given back
        /// through Release once drawn.
        /// </summary>
        private readonly TextLayoutBuilder _textLayoutEngine;
        private readonly GcGraphics _graphics;
        private readonly ImageManager _imageManager;
        /// <summary>
        /// Only the rectangle or path bounds most recently passed to IntersectClip, saved and
        /// restored with each state.
        /// </summary>
        private RectangleF _lastClipBounds = RectangleF.Empty;
        /// <summary>
        /// Clip regions pushed onto the graphics since the latest PushState; PopState pops and
        /// disposes exactly these.
        /// </summary>
        private IList<IClipRegion> _clipRegions = new List<IClipRegion>();
        /// <summary>
        /// Saved states, one per PushState; PopState on an empty stack throws
        /// InvalidOperationException.
        /// </summary>
        private readonly Stack<State> _states = new Stack<State>();

        /// <summary>
        /// Creates instance of <see cref="GraphicsCanvas"/>
        /// </summary>
        public GraphicsCanvas(GcGraphics graphics, ImageManager imageManager, IFontsFactory fontsFactory, bool fontStyleEmulation = true)
        {
            _graphics = graphics;
            _imageManager = imageManager;
            _textLayoutEngine = new TextLayoutBuilder(graphics.Resolution, fontsFactory, fontStyleEmulation, false);
        }

        /// <summary>
        /// Solid brushes are the only kind DrawString accepts, since it casts the brush to
        /// SolidBrush2.
        /// </summary>
        BrushEx IDrawingCanvas.CreateSolidBrush(Color color) => new SolidBrush2(color);

        /// <summary>
        /// A null blend gives null stops, otherwise stops are interpolated between the two colors
        /// by GetGradientStops.
        /// </summary>
        BrushEx IDrawingCanvas.CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend)
            => new LinearGradientBrush2(point1, point2, color1, color2, GetGradientStops(color1, color2, blend));

        BrushEx IDrawingCanvas.CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor)
            => new RadialGradientBrush(centerPoint, centerColor, surroundingColor);

        BrushEx IDrawingCanvas.CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
            => new HatchBrush(foreColor, backColor, GetHatchStyle(hatchStyle));

        PenEx IDrawingCanvas.CreatePen(Color color, float width) => new CanvasPen {Color = color, Width = width};

        /// <summary>
        /// Without an explicit width the pen gets a fixed width of 15 canvas units.
        /// </summary>
        PenEx IDrawingCanvas.CreatePen(Color color) => new CanvasPen {Color = color, Width = 15};

        ImageEx IDrawingCanvas.CreateImage(ImageInfo image)
        {
            // The id is passed by reference, so whatever id CacheImage leaves in it is the one the
            // returned image looks up.
            string cacheId = null;
            _imageManager.CacheImage(image, ref cacheId);
            return new CanvasImage(_imageManager, cacheId);
        }

        ImageEx IDrawingCanvas.CreateImage(ImageInfo image, string cacheId)
        {
            _imageManager.CacheImage(image, ref cacheId);
            return new CanvasImage(_imageManager, cacheId);
        }

        void IDrawingCanvas.DrawImage(ImageEx image, float x, float y, float width, float height, float opacity)
        {
            // The image must be a CanvasImage created by this canvas, or the cast throws.
            var img = ((CanvasImage)image).Image;
            if (img == null)
                return;

            // Images narrower or shorter than 20 canvas units are not drawn at all.
            if (width < 20 || height < 20)
                return;

            var rect = new RectangleF(x, y, width, height).ToRect(_graphics.Resolution);
            // Opacity arrives as a percentage, so 50 becomes 0.5 here.
            _graphics.DrawImage(img, rect, rect, ImageAlign.StretchImage, opacity / 100);
        }

        void IDrawingCanvas.DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
        {
            // The brush must be a SolidBrush2; only its color is used to style the text.
            var color = ((SolidBrush2)brush).Color;
            var textLayout = _textLayoutEngine.BuildTextLayout(font, format, value, layoutRectangle.Size, color);
            if (format.ShrinkToFit)
            {
                //shrink font size, start from -0.5pt

                textLayout.PerformLayout();

                // Each pass lowers every run by 0.5 pt and lays out again until the text fits both
                // ways or the size is at most 2; from 10 pt text that first fits at 8.5 pt goes
                // 9.5, 9.0, 8.5 and stops, and from 2.3 pt it stops at 1.8 pt.
                var newFontSize = font.Size;
                while (true)
                {
                    if (textLayout.ContentWidthFitsInBounds && textLayout.ContentHeightFitsInBounds)
                        break;

                    if (newFontSize <= 2)
                        break;

                    newFontSize -= 0.5f;
                    foreach (var run in textLayout.Inlines.OfType<TextRun>())
                        run.Format.FontSize = newFontSize;

                    textLayout.PerformLayout();
                }
            }
            else
            {
                textLayout.PerformLayout();
            }

            // Centered or far-aligned text that overflows in its flow direction would spill past
            // both edges, so it is reset to Near and laid out again to start at the top or left.
            if (textLayout.ParagraphAlignment != ParagraphAlignment.Near)
            {
                if (textLayout.FlowDirection == FlowDirection.HorizontalTopToBottom && !textLayout.ContentHeightFitsInBounds ||
                    textLayout.FlowDirection == FlowDirection.VerticalLeftToRight && !textLayout.ContentWidthFitsInBounds)
                {
                    textLayout.ParagraphAlignment = ParagraphAlignment.Near;
                    textLayout.PerformLayout(false);
                }
            }

            // Overflow in either direction makes the draw temporarily clip to the layout
            // rectangle, inside its own state.
            var clip = !textLayout.ContentWidthFitsInBounds || !textLayout.ContentHeightFitsInBounds;
            if (clip)
            {
                ((IDrawingCanvas)this).PushState();
                ((IDrawingCanvas)this).IntersectClip(layoutRectangle);
            }

            _graphics.DrawTextLayout(textLayout, new PointF(layoutRectangle.X, layoutRectangle.Y).ToPoint(_graphics.Resolution));

            if (clip)
                ((IDrawingCanvas)this).PopState();

            // The layout goes back to the builder and must not be used after this.
            _textLayoutEngine.Release(textLayout);
        }

        TextRenderingHintEx IDrawingCanvas.TextRenderingHint { get; set; }

        SmoothingModeEx IDrawingCanvas.SmoothingMode {
            // WIC surfaces report anti-aliasing from the render target, bitmap surfaces from their
            // renderer, and any other surface reports Default.
            get
            {
                if (_graphics is Documents.Imaging.Windows.GcWicBitmapGraphics wic)
                {
                    if (wic.RenderTarget.GetAntialiasMode() != Documents.DX.Direct2D.AntialiasMode.PerPrimitive)
                        return SmoothingModeEx.None;
                    return SmoothingModeEx.AntiAlias;
                }
                if (_graphics is Documents.Imaging.GcBitmapGraphics bitmap)
                {
                    if (bitmap.Renderer.Aliased)
                        return SmoothingModeEx.None;
                    return SmoothingModeEx.AntiAlias;
                }
                return SmoothingModeEx.Default;
            }
            // On surfaces other than the two known kinds the assignment has no effect.
            set
            {
                if (_graphics is Documents.Imaging.Windows.GcWicBitmapGraphics wic)
                    wic.RenderTarget.SetAntialiasMode(value == SmoothingModeEx.None
                        ? Documents.DX.Direct2D.AntialiasMode.Aliased
                        : Documents.DX.Direct2D.AntialiasMode.PerPrimitive);
                else if (_graphics is Documents.Imaging.GcBitmapGraphics bitmap)
                    bitmap.Renderer.Aliased = value == SmoothingModeEx.None;
            }
        }

        /// <summary>
        /// This is the last rectangle or path bounds given to IntersectClip, not the intersection
        /// of all clips.
        /// </summary>
        RectangleF IDrawingCanvas.ClipBounds => _lastClipBounds;

        void IDrawingCanvas.IntersectClip(RectangleF rect)
        {
            _lastClipBounds = rect;
            // The region is recorded in _clipRegions so the next PopState can pop and dispose it.
            var clip = _graphics.CreateClipRegion(rect.ToRect(_graphics.Resolution));
            _clipRegions.Add(clip);
            _graphics.PushClip(clip);
        }

        void IDrawingCanvas.IntersectClip(PathEx pathEx)
        {
            // Clip bounds are taken from the canvas path, so they stay in canvas units.
            _lastClipBounds = pathEx.GetBounds();
            var path = BuildPath(pathEx);
            var clip = _graphics.CreateClipRegion(path);
            _clipRegions.Add(clip);
            _graphics.PushClip(clip);
            // Only the temporary path is disposed; the clip region built from it stays pushed
            // until PopState.
            path.Dispose();
        }

        Matrix3x2 IDrawingCanvas.Transform
        {
            // Rotation and scale pass through unchanged; only the offsets convert between canvas
            // units and graphics units, FromValue on read and ToValue on write, so reading back a
            // written transform gives the same offsets.
            get
            {
                var matrix = _graphics.Transform;
                var offsetX = Converter.FromValue(matrix.M31, _graphics.Resolution);
                var offsetY = Converter.FromValue(matrix.M32, _graphics.Resolution);
                return new Matrix3x2(matrix.M11, matrix.M12, matrix.M21, matrix.M22, offsetX, offsetY);
            }
            set
            {
                var offsetX = Converter.ToValue(value.M31, _graphics.Resolution);
                var offsetY = Converter.ToValue(value.M32, _graphics.Resolution);
                _graphics.Transform = new Matrix3x2(value.M11, value.M12, value.M21, value.M22, offsetX, offsetY);
            }
        }

        void IDrawingCanvas.PushState()
        {
            // The current clip list is stored by reference and a new empty list replaces it, so
            // clips added after this call are kept apart from earlier ones.
            _states.Push(new State(_graphics.Transform, _lastClipBounds, _clipRegions));
            _clipRegions = new List<IClipRegion>();
        }

        void IDrawingCanvas.PopState()
        {
            var state = _states.Pop();
            _graphics.Transform = state.Transform;
            _lastClipBounds = state.ClipBounds;
            // Clips come off in reverse order of pushing, newest first, and each region is
            // disposed once popped.
            foreach (var clip in _clipRegions.Reverse())
            {
                _graphics.PopClip(clip);
                clip.Dispose();
            }
            _clipRegions = state.ClipRegions;
        }

        void IDrawingCanvas.DrawLine(PenEx pen, PointF from, PointF to)
            => _graphics.DrawLine(from.ToPoint(_graphics.Resolution), to.ToPoint(_graphics.Resolution), MapPen(pen));

        void IDrawingCanvas.DrawRectangle(PenEx pen, RectangleF rect)
        {
            // Inset pens draw inside the shape: the rectangle shrinks by half the pen width on
            // each side so the centered stroke stays within the original, e.g. a 0,0,100,100
            // rectangle with a 20-wide pen becomes 10,10,80,80 and its stroke spans 0 to 20 on the
            // left edge.
            var halfPen = pen.Width / 2;
            if (pen.Alignment == PenAlignment.Inset) rect.Inflate(new SizeF(-halfPen, -halfPen));

                _graphics.DrawRectangle(rect.ToRect(_graphics.Resolution), MapPen(pen));
        }

        /// <summary>
        /// The rectangle is passed to MapBrush so gradient brushes can size themselves to the
        /// filled area.
        /// </summary>
        void IDrawingCanvas.FillRectangle(BrushEx brush, RectangleF rect)
            => _graphics.FillRectangle(rect.ToRect(_graphics.Resolution), ((IBrushMapper) brush).MapBrush(rect));

        void IDrawingCanvas.DrawEllipse(PenEx pen, RectangleF rect)
        {
            // Same inset adjustment as DrawRectangle, shrinking the ellipse bounds by half the pen
            // width on each side.
            var halfPen = pen.Width / 2;
            if (pen.Alignment == PenAlignment.Inset) rect.Inflate(new SizeF(-halfPen, -halfPen));

                _graphics.DrawEllipse(rect.ToRect(_graphics.Resolution), MapPen(pen));
        }

        void IDrawingCanvas.FillEllipse(BrushEx brush, RectangleF rect)
            => _graphics.FillEllipse(rect.ToRect(_graphics.Resolution), ((IBrushMapper) brush).MapBrush(rect));

        void IDrawingCanvas.DrawPolygon(PenEx pen, PointF[] polygon)
        {
            // Fewer than two points are ignored.
            if (polygon.Length < 2) return;
            var p = MapPen(pen);
            IClipRegion clip = null;
            switch (pen.Alignment)
            {
                case PenAlignment.Center: break;
                // Inset strokes are drawn at double width and clipped to the polygon's own
                // interior, so the outer half is cut away and the visible stroke keeps the pen
                // width, all inside the shape.
                case PenAlignment.Inset:
                    p.Width *= 2;
                    var path = _graphics.CreatePath();
                    path.BeginFigure(polygon[0].ToPoint(_graphics.Resolution));
                    for (var i = 1; i < polygon.Length; i++)
                        path.AddLine(polygon[i].ToPoint(_graphics.Resolution));
                    path.Close();
                    _graphics.PushClip(clip = _graphics.CreateClipRegion(path));
                    break;
            }
            _graphics.DrawPolygon(polygon.Select(pt => pt.ToPoint(_graphics.Resolution)).ToArray(), p);
            // The inset clip is popped straight after drawing so later calls are not clipped by
            // it.
            if (pen.Alignment == PenAlignment.Inset)
                _graphics.PopClip(clip);

        }

        void IDrawingCanvas.FillPolygon(BrushEx brush, PointF[] polygon)
        {
            if (polygon.Length < 2)
                return;

            // Solid and hatch brushes get empty bounds; other brushes receive the polygon's
            // bounding box so gradients span the filled shape.
            var bounds = brush is SolidBrush2 || brush is HatchBrush ? RectangleF.Empty : GetBounds(polygon);
            _graphics.FillPolygon(polygon.Select(p => p.ToPoint(_graphics.Resolution)).ToArray(), ((IBrushMapper)brush).MapBrush(bounds));
        }

        /// <summary>
        /// Finds the bounding box from the minimum and maximum coordinates, e.g. points (1,5),
        /// (4,2), (3,7) give X 1, Y 2, width 3, height 5; the array must hold at least one point.
        /// </summary>
        private static RectangleF GetBounds(PointF[] polygon)
        {
            var initial = polygon[0];
            var minX = initial.X;
            var maxX = initial.X;
            var minY = initial.Y;
            var maxY = initial.Y;
            foreach (var point in polygon)
            {
                if (maxX < point.X)
                {
                    maxX = point.X;
                }
                if (minX > point.X)
                {
                    minX = point.X;
                }
                if (maxY < point.Y)
                {
                    maxY = point.Y;
                }
                if (minY > point.Y)
                {
                    minY = point.Y;
                }
            }
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        void IDrawingCanvas.DrawLines(PenEx pen, PointF[] polyLine)
        {
            // A polyline needs at least two points, otherwise nothing is drawn.
            if (polyLine.Length < 2) return;
            _graphics.DrawLines(polyLine.Select(p => p.ToPoint(_graphics.Resolution)).ToArray(), MapPen(pen));
        }

        void IDrawingCanvas.DrawAndFillPath(PenEx pen, BrushEx brush, PathEx pathEx)
        {
            // Empty paths draw nothing, and either the pen or the brush may be null to skip that
            // step.
            if (pathEx.IsEmpty) return;

            using (var path = BuildPath(pathEx))
            {
                // Filling comes before stroking so the outline is painted over the fill.
                if (brush != null)
                {
                    // Bounds follow the same rule as FillPolygon: only brushes other than solid
                    // and hatch brushes receive the path's bounds.
                    var bounds = brush is SolidBrush2 || brush is HatchBrush ? RectangleF.Empty : pathEx.GetBounds();
                    _graphics.FillPath(path, ((IBrushMapper)brush).MapBrush(bounds));
                }
                
                if (pen != null)
                {

                    var p = MapPen(pen);
                    IClipRegion clip = null;
                    switch (pen.Alignment)
                    {
                        case PenAlignment.Center: break; //default
                        // Same inset technique as DrawPolygon: doubled width clipped to the path,
                        // then the clip is popped.
                        case PenAlignment.Inset:
                            p.Width *= 2;
                            _graphics.PushClip(clip = _graphics.CreateClipRegion(path));
                            break;
                    }

                    _graphics.DrawPath(path, p);
                    if (pen.Alignment == PenAlignment.Inset)
                        _graphics.PopClip(clip);
                }
            }
        }

        /// <summary>
        /// Rebuilds a canvas path segment by segment in graphics units and returns it to the
        /// caller, who owns and disposes it.
        /// </summary>
        private IPath BuildPath(PathEx pathEx)
        {
            var path = _graphics.CreatePath();
            path.SetFillMode(pathEx.FillMode == FillModeEx.Winding ? FillMode.Winding : FillMode.Alternate);

            // Tracks whether the latest segment ended a figure, so trailing segments left open are
            // ended before returning.
            var figure = false;
            foreach (var segment in pathEx.Segments)
            {
                switch (segment.Type)
                {
                    case PathEx.SegmentType.MoveTo:
                        path.BeginFigure(segment.Point1.ToPoint(_graphics.Resolution));
                        figure = false;
                        break;
                    case PathEx.SegmentType.LineTo:
                        path.AddLine(segment.Point1.ToPoint(_graphics.Resolution));
                        figure = false;
                        break;
                    case PathEx.SegmentType.BezierTo:
                        path.AddBezier(segment.Point1.ToPoint(_graphics.Resolution), segment.Point2.ToPoint(_graphics.Resolution),
                            segment.Point3.ToPoint(_graphics.Resolution));
                        figure = false;
                        break;
                    case PathEx.SegmentType.FigureEnd:
                        path.EndFigure(segment.Closed ? FigureEnd.Closed : FigureEnd.Open);
                        figure = true;
                        break;
                }
            }

            // A path whose last figure was never ended gets an open end here; an empty segment
            // list adds none.
            if (!figure && pathEx.Segments.Count > 0)
                path.EndFigure(FigureEnd.Open);

            // The returned path is always closed, as the graphics calls above use it right away.
            if (!path.IsClosed)
                path.Close();

            return path;
        }

        /// <summary>
        /// Positions and Factors are read by the same index, so Factors must hold at least as many
        /// entries as Positions.
        /// </summary>
        private static List<GradientStop> GetGradientStops(Color color1, Color color2, BlendEx blend)
        {
            if (blend == null) return null;

            var list = new List<GradientStop>();

            for (int i = 0; i < blend.Positions.Length; i++)
            {
                // Each channel is linearly interpolated and truncated to a byte, e.g. red 0 to 200
                // with factor 0.25 gives 50.
                var factor = blend.Factors[i];
                var color = Color.FromArgb((byte)(color2.A * factor + color1.A * (1 - factor)),
                    (byte)(color2.R * factor + color1.R * (1 - factor)),
                    (byte)(color2.G * factor + color1.G * (1 - factor)),
                    (byte)(color2.B * factor + color1.B * (1 - factor)));

                list.Add(new GradientStop(color, blend.Positions[i]));
            }

            return list;
        }

        /// <summary>
        /// Maps the canvas hatch styles to the closest graphics hatch; any style not listed falls
        /// back to DarkUpwardDiagonalStripes.
        /// </summary>
        private static HatchStyle GetHatchStyle(HatchStyleEx style)
        {
            switch (style)
            {
                //Described Hatch styles
                case HatchStyleEx.Horizontal: return HatchStyle.Horizontal;
                case HatchStyleEx.Vertical: return HatchStyle.Vertical;
                case HatchStyleEx.ForwardDiagonal: return HatchStyle.ForwardDiagonal;
                case HatchStyleEx.BackwardDiagonal: return HatchStyle.BackwardDiagonal;
                case HatchStyleEx.Cross: return HatchStyle.LargeGrid;
                case HatchStyleEx.DiagonalCross: return HatchStyle.OutlinedDiamondGrid;

                //Shades
                case HatchStyleEx.Percent05: return HatchStyle.Dotted05;
                case HatchStyleEx.Percent10: return HatchStyle.Dotted10;
                case HatchStyleEx.Percent20: return HatchStyle.Dotted20;
                case HatchStyleEx.Percent25: return HatchStyle.Percent25;
                case HatchStyleEx.Percent30: return HatchStyle.Dotted30;
                case HatchStyleEx.Percent40: return HatchStyle.Dotted40;
                case HatchStyleEx.Percent50: return HatchStyle.Percent50;
                case HatchStyleEx.Percent60: return HatchStyle.Dotted60;
                case HatchStyleEx.Percent70: return HatchStyle.Dotted70;
                case HatchStyleEx.Percent75: return HatchStyle.Percent75;
                case HatchStyleEx.Percent80: return HatchStyle.Dotted80;
                case HatchStyleEx.Percent90: return HatchStyle.Dotted90;

                //Diagonals
                case HatchStyleEx.LightDownwardDiagonal: return HatchStyle.LightDownwardDiagonalStripes;
                case HatchStyleEx.LightUpwardDiagonal: return HatchStyle.LightUpwardDiagonalStripes;
                case HatchStyleEx.DarkDownwardDiagonal: return HatchStyle.DarkDownwardDiagonalStripes;
                case HatchStyleEx.DarkUpwardDiagonal: return HatchStyle.DarkUpwardDiagonalStripes;
                case HatchStyleEx.WideDownwardDiagonal: return HatchStyle.WideDownwardDiagonalStripes;
                case HatchStyleEx.WideUpwardDiagonal: return HatchStyle.WideUpwardDiagonalStripes;

                //Horizontals and verticals
                case HatchStyleEx.LightVertical: return HatchStyle.LightVertical;
                case HatchStyleEx.LightHorizontal: return HatchStyle.LightHorizontal;
                case HatchStyleEx.NarrowVertical: return HatchStyle.NarrowVerticalStripes;
                case HatchStyleEx.NarrowHorizontal: return HatchStyle.NarrowHorizontalStripes;
                case HatchStyleEx.DarkVertical: return HatchStyle.DarkVerticalStripes;
                case HatchStyleEx.DarkHorizontal: return HatchStyle.DarkHorizontalStripes;

                //Dashed lines
                case HatchStyleEx.DashedDownwardDiagonal: return HatchStyle.Backslashes;
                case HatchStyleEx.DashedUpwardDiagonal: return HatchStyle.Slashes;
                case HatchStyleEx.DashedHorizontal: return HatchStyle.AlternatingHorizontalLines;
                case HatchStyleEx.DashedVertical: return HatchStyle.AlternatingVerticalLines;
                case HatchStyleEx.SmallConfetti: return HatchStyle.SmallConfetti;
                case HatchStyleEx.LargeConfetti: return HatchStyle.LargeConfetti;

                //ZigZag
                case HatchStyleEx.ZigZag: return HatchStyle.ZigZag;

                //Wave
                case HatchStyleEx.Wave: return HatchStyle.Wave;

                //Bricks
                case HatchStyleEx.DiagonalBrick: return HatchStyle.DiagonalBrick;
                case HatchStyleEx.HorizontalBrick: return HatchStyle.HorizontalBrick;

                //Weave
                case HatchStyleEx.Weave: return HatchStyle.Weave;

                //Plaid
                case HatchStyleEx.Plaid: return HatchStyle.Plaid;

                //Divot
                case HatchStyleEx.Divot: return HatchStyle.Divot;

                //Dotted grid and diamond
                case HatchStyleEx.DottedGrid: return HatchStyle.DottedGrid;
                case HatchStyleEx.DottedDiamond: return HatchStyle.DottedDiamondGrid;

                //Shingle
                case HatchStyleEx.Shingle: return HatchStyle.Shingle;

                //Trellis
                case HatchStyleEx.Trellis: return HatchStyle.Trellis;

                //Sphere
                case HatchStyleEx.Sphere: return HatchStyle.Sphere;

                //SmallGrid
                case HatchStyleEx.SmallGrid: return HatchStyle.SmallGrid;

                //SmallCheckerBoard and LargeCheckerBoard
                case HatchStyleEx.SmallCheckerBoard: return HatchStyle.SmallCheckerBoard;
                case HatchStyleEx.LargeCheckerBoard: return HatchStyle.LargeCheckerBoard;

                //SolidDiamond (OutlinedDiamond has DiagonalCross's value and is drawn as it)
                case HatchStyleEx.SolidDiamond: return HatchStyle.SolidDiamondGrid;

                default: return HatchStyle.DarkUpwardDiagonalStripes;
            }
        }

        /// <summary>
        /// Creates a new graphics pen per call, converting the width to graphics units and casting
        /// the dash style by numeric value, so both enums must keep matching values.
        /// </summary>
        private Pen MapPen(PenEx pen)
        {
            var p = new Pen(pen.Color, Converter.ToValue(pen.Width, _graphics.Resolution))
            {
                DashStyle = (DashStyle)pen.DashStyle,
                DashPattern = pen.DashPattern,
                LineJoin = GetPenLineJoin(pen.LineJoin)
            };
            // Dotted pens get round caps and dashed pens square caps regardless of the requested
            // cap; other styles use the pen's start cap.
            switch (p.DashStyle)
            {
                case DashStyle.Dot:
                    p.LineCap = PenLineCap.Round;
                    break;
                case DashStyle.Dash:
                case DashStyle.DashDot:
                case DashStyle.DashDotDot:
                    p.LineCap = PenLineCap.Square;
                    break;
                default:
                    p.LineCap = GetPenLineCap(pen.StartCap);
                    break;
            }
            return p;
        }

        /// <summary>
        /// Round and Square map directly; every other cap becomes Flat.
        /// </summary>
        private static PenLineCap GetPenLineCap(LineCap lineCap)
        {
            switch (lineCap)
            {
                case LineCap.Round:
                    return PenLineCap.Round;
                case LineCap.Square:
                    return PenLineCap.Square;
                default:
                    return PenLineCap.Flat;
            }
        }

        /// <summary>
        /// Any join other than Miter, Bevel or Round falls back to Miter.
        /// </summary>
        private static PenLineJoin GetPenLineJoin(LineJoin lineJoin)
        {
            switch (lineJoin)
            {
                case LineJoin.Miter: return PenLineJoin.Miter;
                case LineJoin.Bevel: return PenLineJoin.Bevel;
                case LineJoin.Round: return PenLineJoin.Round;
            }

            return PenLineJoin.Miter;
        }

        /// <summary>
        /// Dispose runs only this callback; the graphics surface and image manager are not disposed
        /// by the canvas itself.
        /// </summary>
        public Action OnDispose;
        public void Dispose()
        {
            OnDispose?.Invoke();
        }

        /// <summary>
        /// Snapshot saved by PushState: the transform, the clip bounds, and the clip region list
        /// that was current before the push.
        /// </summary>
        private struct State
        {
            public readonly Matrix3x2 Transform;
            public readonly RectangleF ClipBounds;
            public readonly IList<IClipRegion> ClipRegions;
            public State(Matrix3x2 matrix, RectangleF clipBounds, IList<IClipRegion> clipRegions) : this()
            {
                Transform = matrix;
                ClipBounds = clipBounds;
                ClipRegions = clipRegions;
            }
        }
    }
}
