/*
 * Provides a device-independent drawing surface. Public drawing, clipping, image, SVG and text
 * methods check that the object is not disposed, skip invisible fills, build pens from colours and
 * dash settings, and pass the work to abstract Internal* members that a concrete backend
 * implements. Text is either handed whole to the backend or, when DrawTextAsPath is set, turned
 * into glyph outlines, backgrounds, underlines and strikethroughs drawn through the same path and
 * fill calls. Rotated and slanted text is made by splitting a TextLayout into pieces that each
 * start with one fitted line, computing a rotated origin for each piece, and drawing every piece
 * under a temporary rotation-plus-translation transform that is restored afterwards. Borders with
 * mixed pens are drawn by walking a shared ring of four edge objects that merge neighbouring sides
 * with equivalent pens into one path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Svg;
using GrapeCity.Documents.Text;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using PointF = System.Drawing.PointF;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using SizeF = System.Drawing.SizeF;
using GlyphRun = GrapeCity.Documents.Text.GlyphRun;
using GlyphInfo = GrapeCity.Documents.Text.GlyphInfo;

namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Represents methods for drawing and text measurement.
    /// </summary>
    public abstract class GcGraphics : IDisposable
    {
        /// <summary>
        /// Static, so its value is shared by every instance; the code shown only reads and writes
        /// it through the GlyphScale property.
        /// </summary>
        private static float glyphScale = 1f;
        /// <summary>
        /// Dash pattern for dotted tab leaders: a zero-length dash followed by a gap, which
        /// DrawTabLeader combines with round line caps so each dash shows as a dot.
        /// </summary>
        private static readonly float[] dotPattern = new float[] { 0f, 2.5f };
        /// <summary>
        /// Dash pattern for hyphen tab leaders: dashes four times as long as the gaps between them.
        /// </summary>
        private static readonly float[] hyphenPattern = new float[] { 4f, 1f };

        /// <summary>
        /// The four edge objects are created once per instance and reused by every DrawRoundRect
        /// call that takes per-side pens; SetPen resets their per-call state before each use.
        /// </summary>
        private readonly LeftEdge leftEdge;
        private readonly TopEdge topEdge;
        private readonly RightEdge rightEdge;
        private readonly BottomEdge bottomEdge;
        /// <summary>
        /// Set only by the public Dispose, after Dispose(true) has returned; CheckDisposed throws
        /// once it is true.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Nesting depth of BeginBlockOperation/EndBlockOperation; only the step from 0 to 1 and
        /// the step back to 0 reach the backend hooks.
        /// </summary>
        private int blockOperationLevel;
        /// <summary>
        /// Read by DrawTextLayout to choose between outline rendering in this class and the
        /// backend's InternalDrawTextLayout.
        /// </summary>
        private bool drawTextAsPath;
        /// <summary>
        /// Copied into every TextLayout made by CreateTextLayout, so all measuring and drawing
        /// helpers here resolve fonts through it.
        /// </summary>
        private FontCollection fontCollection;

        /// <summary>
        /// Backend text renderer; DrawTextLayout calls it only when DrawTextAsPath is false.
        /// </summary>
        protected abstract void InternalDrawTextLayout(TextLayout layout, PointF location);
        /// <summary>
        /// Backend factories for clip regions and paths; the public CreateClipRegion and CreatePath
        /// wrappers add the disposal check, and the caller owns what they return.
        /// </summary>
        protected abstract IClipRegion InternalCreateClipRegion(IPath graphicsPath);
        protected abstract IClipRegion InternalCreateClipRegion(RectangleF bounds);
        protected abstract IPath InternalCreatePath();
        protected abstract void InternalDrawLine(PointF p1, PointF p2, Pen pen);
        protected abstract void InternalDrawLines(PointF[] points, Pen pen);
        protected abstract void InternalDrawPolygon(PointF[] points, Pen pen);
        /// <summary>
        /// Brush fill hook: the public wrappers call it only with a non-null visible brush, and
        /// pass brushBounds and brushTransform through unchanged.
        /// </summary>
        protected abstract void InternalFillPolygon(PointF[] points, Brush brush, FillMode fillMode, RectangleF? brushBounds, Matrix3x2? brushTransform);
        /// <summary>
        /// Solid-colour fill hook: the public wrappers skip it when the colour's alpha is zero.
        /// </summary>
        protected abstract void InternalFillPolygon(PointF[] points, Color color, FillMode fillMode);
        protected abstract void InternalDrawRectangle(RectangleF bounds, Pen pen);
        protected abstract void InternalFillRectangle(RectangleF bounds, Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform);
        protected abstract void InternalFillRectangle(RectangleF bounds, Color color);
        protected abstract void InternalDrawEllipse(RectangleF bounds, Pen pen);
        protected abstract void InternalFillEllipse(RectangleF bounds, Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform);
        protected abstract void InternalFillEllipse(RectangleF bounds, Color color);
        protected abstract void InternalDrawRoundRect(RectangleF bounds, float radiusX, float radiusY, Pen pen);
        protected abstract void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY, Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform);
        protected abstract void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY, Color color);
        protected abstract void InternalDrawPath(IPath path, Pen pen);
        protected abstract void InternalFillPath(IPath path, Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform);
        protected abstract void InternalFillPath(IPath path, Color color);
        /// <summary>
        /// Clip hooks: PushClip installs a region through InternalSetClip, and Clip.Dispose or
        /// PopClip remove the same region through InternalRemoveClip.
        /// </summary>
        protected abstract void InternalSetClip(IClipRegion clipRegion);
        protected abstract void InternalRemoveClip(IClipRegion clipRegion);
        /// <summary>
        /// Called once per tile by DrawImage, with opacity already clamped to the range 0 to 1.
        /// </summary>
        protected abstract void InternalDrawImage(RectangleF dstRect, IImage image, float opacity);

        /// <summary>
        /// Drawing units per inch of this surface; used to size images, to build text layouts, and
        /// to derive the layout-to-surface factor k when text is drawn as paths.
        /// </summary>
        public abstract float Resolution { get; set; }

        /// <summary>
        /// Current world transform; rotated-text and glyph-outline code replaces it temporarily and
        /// restores the saved value when done.
        /// </summary>
        public abstract Matrix3x2 Transform { get; set; }

        public GcGraphics()
        {
            // The edges are linked into a closed ring in drawing order left, top, right, bottom
            // and back to left; FindEdgeRun walks this ring in both directions.
            leftEdge = new LeftEdge();
            topEdge = new TopEdge();
            rightEdge = new RightEdge();
            bottomEdge = new BottomEdge();
            leftEdge.previousEdge = bottomEdge;
            leftEdge.nextEdge = topEdge;
            topEdge.previousEdge = leftEdge;
            topEdge.nextEdge = rightEdge;
            rightEdge.previousEdge = topEdge;
            rightEdge.nextEdge = bottomEdge;
            bottomEdge.previousEdge = rightEdge;
            bottomEdge.nextEdge = leftEdge;
            // Takes the default from the virtual TextAsPathByDefault property, which returns false
            // in this base class.
            DrawTextAsPath = TextAsPathByDefault;
        }

        /// <summary>
        /// Finalizer path: calls Dispose(false), so overrides release only unmanaged state there;
        /// the public Dispose suppresses this call.
        /// </summary>
        ~GcGraphics()
        {
            Dispose(false);
        }

        /// <summary>
        /// Given an undrawn edge, finds the longest chain around it of edges that are still undrawn
        /// and whose pens are equivalent, returning the chain's first and last edge in ring order.
        /// </summary>
        private void FindEdgeRun(BorderEdge edge, out BorderEdge first, out BorderEdge last)
        {
            // Walks forward; the loop stops before returning to the starting edge, so at most the
            // three other edges can join the chain.
            last = edge;
            while (last.nextEdge != edge)
            {
                if (last.nextEdge.isDrawn || !Pen.AreEquivalent(last.pen, last.nextEdge.pen))
                    break;
                last = last.nextEdge;
            }
            // Walks backward but stops on reaching last, so a chain never covers an edge twice.
            // Example: with all four pens equal and starting at top, the forward walk ends at
            // left, and the backward walk stops at once because top.previousEdge is left, giving
            // the chain top, right, bottom, left.
            first = edge;
            while (first.previousEdge != last)
            {
                if (first.previousEdge.isDrawn || !Pen.AreEquivalent(first.pen, first.previousEdge.pen))
                    break;
                first = first.previousEdge;
            }
        }

        /// <summary>
        /// Draws one chain of edges as a single open figure stroked with their shared pen, and
        /// marks each edge drawn so the later NeedsDrawing checks in DrawRoundRect skip it.
        /// </summary>
        private void DrawEdgeRun(BorderEdge edge, ref RoundedRectGeometry geometry)
        {
            BorderEdge first, last;
            FindEdgeRun(edge, out first, out last);
            using (IPath path = CreatePath())
            {
                // The first edge of the chain chooses where the figure starts, which depends on
                // whether its leading corner is rounded and whether the previous edge's pen
                // matches.
                path.BeginFigure(first.GetStartPoint(ref geometry));
                edge = first;
                while (true)
                {
                    // Each edge appends its own straight part plus the corner arcs it is
                    // responsible for; the geometry is passed by reference so no copy of the
                    // corner data is made per edge.
                    edge.AddEdgeSegment(path, ref geometry);
                    edge.isDrawn = true;
                    if (edge == last)
                        break;
                    edge = edge.nextEdge;
                }
                // The figure stays open, so even a full ring of matching pens is stroked as one
                // continuous line from its start around to its end, without a closing segment.
                path.EndFigure(FigureEnd.Open);
                path.Close();
                // When the loop ends, edge is the chain's last edge; all edges in the chain have
                // equivalent pens, so its pen stands for the whole chain.
                DrawPath(path, edge.pen);
            }
        }

        /// <summary>
        /// Works out tile size, first-tile offset and tile count per axis for placing an image of
        /// imageSize inside bounds according to align. Example: a 200×100 image stretched both ways
        /// with KeepAspectRatio into 100×100 bounds uses ratio min(0.5, 1) = 0.5 and gives a 100×50
        /// tile.
        /// </summary>
        private protected static ImageLayout ComputeImageLayout(SizeF imageSize, ImageAlign align, RectangleF bounds)
        {
            ImageLayout layout = default(ImageLayout);
            // Without stretching the tile keeps the image's own size, which may be larger than
            // bounds.
            layout.TileSize.Width = imageSize.Width;
            layout.TileSize.Height = imageSize.Height;
            if (align.StretchHorz && align.StretchVert)
            {
                if (align.KeepAspectRatio)
                {
                    // Taking the smaller ratio keeps the whole image inside bounds, leaving space
                    // on the other axis for alignment.
                    float ratio = Math.Min(bounds.Width / imageSize.Width, bounds.Height / imageSize.Height);
                    layout.TileSize.Width = imageSize.Width * ratio;
                    layout.TileSize.Height = imageSize.Height * ratio;
                }
                else
                {
                    // Stretching both axes without keeping the aspect ratio makes the tile exactly
                    // the size of bounds.
                    layout.TileSize.Width = bounds.Width;
                    layout.TileSize.Height = bounds.Height;
                }
            }
            else if (align.StretchVert)
            {
                // Stretching one axis only leaves the other at its natural size, so the image's
                // aspect ratio can change.
                layout.TileSize.Height = bounds.Height;
            }
            else if (align.StretchHorz)
            {
                layout.TileSize.Width = bounds.Width;
            }
            // The cast maps AlignHorz and AlignVert numerically onto ImageAlignMode, so values 0,
            // 1 and 2 mean start, center and end; any other value falls into the start branch of
            // ComputeAxisLayout.
            ComputeAxisLayout(layout.TileSize.Width, bounds.Width, (ImageAlignMode)align.AlignHorz, align.TileHorz, out layout.OffsetX, out layout.CountX);
            ComputeAxisLayout(layout.TileSize.Height, bounds.Height, (ImageAlignMode)align.AlignVert, align.TileVert, out layout.OffsetY, out layout.CountY);
            return layout;
        }

        /// <summary>
        /// Computes offset and count along one axis. With tiling, tiles start at 0 and enough of
        /// them are counted to cover the whole span, adding one partial tile when the span does not
        /// divide evenly: available 250 with size 100 gives 2 + 1 = 3 tiles, while available 200
        /// gives exactly 2.
        /// </summary>
        private static void ComputeAxisLayout(float size, float available, ImageAlignMode align, bool tile, out float offset, out int count)
        {
            if (tile)
            {
                offset = 0f;
                count = (int)(available / size);
                // IEEERemainder can be negative (260 and 100 give -40), but only whether it is
                // zero matters here.
                count += Math.IEEERemainder(available, size) != 0d ? 1 : 0;
                return;
            }
            // Without tiling there is always exactly one tile, placed by the alignment below.
            count = 1;
            switch (align)
            {
                case ImageAlignMode.Center:
                    // Center splits the leftover space equally. Example: available 100 and size 60
                    // give offset 20; a tile larger than available gets a negative offset and
                    // overhangs both sides equally.
                    offset = (available - size) / 2f;
                    return;
                case ImageAlignMode.End:
                    // End places the tile's far edge on the far end of the available span.
                    offset = available - size;
                    return;
                default:
                    offset = 0f;
                    return;
            }
        }

        /// <summary>
        /// Reports whether any tile leaves clipBounds. Each tile is tested as a rectangle moved one
        /// unit up and left and grown by one unit in width and height, so its right and bottom
        /// edges stay where they were while its top-left corner moves outward by one unit.
        /// </summary>
        private protected static bool TilesExceedBounds(RectangleF destBounds, RectangleF clipBounds, ImageLayout layout)
        {
            for (int ix = 0; ix < layout.CountX; ix++)
            {
                for (int iy = 0; iy < layout.CountY; iy++)
                {
                    RectangleF tile = new RectangleF(
                        destBounds.Left + layout.OffsetX + ix * layout.TileSize.Width - 1f,
                        destBounds.Top + layout.OffsetY + iy * layout.TileSize.Height - 1f,
                        layout.TileSize.Width + 1f,
                        layout.TileSize.Height + 1f);
                    // One tile outside is enough; DrawImage then installs the clip, and when every
                    // tile fits it draws without one.
                    if (!clipBounds.Contains(tile))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the destination rectangle of every tile, column by column (x in the outer loop,
        /// y in the inner loop), the same order in which DrawImage draws them and hands them back
        /// through imageBounds.
        /// </summary>
        private static RectangleF[] GetTileBounds(RectangleF destBounds, ImageLayout layout)
        {
            // A count of zero on either axis gives an empty array, and DrawImage then draws
            // nothing.
            RectangleF[] tiles = new RectangleF[layout.CountX * layout.CountY];
            int index = 0;
            for (int ix = 0; ix < layout.CountX; ix++)
            {
                for (int iy = 0; iy < layout.CountY; iy++)
                {
                    tiles[index++] = new RectangleF(
                        destBounds.X + layout.OffsetX + ix * layout.TileSize.Width,
                        destBounds.Y + layout.OffsetY + iy * layout.TileSize.Height,
                        layout.TileSize.Width,
                        layout.TileSize.Height);
                }
            }
            return tiles;
        }

        /// <summary>
        /// Builds a pen from a colour, width and dash style; every non-solid style gets square line
        /// caps.
        /// </summary>
        private static Pen CreatePen(Color color, float width, DashStyle dashStyle)
        {
            Pen pen = new Pen(color, width) { DashStyle = dashStyle };
            if (dashStyle != DashStyle.Solid)
                pen.LineCap = PenLineCap.Square;
            return pen;
        }

        /// <summary>
        /// Builds a pen from an explicit dash array; only arrays with at least two entries switch
        /// to square caps, and a null or shorter array keeps the pen's default cap.
        /// </summary>
        internal static Pen CreatePatternPen(Color color, float width, float[] dashPattern)
        {
            Pen pen = new Pen(color, width) { DashPattern = dashPattern };
            if (dashPattern != null && dashPattern.Length >= 2)
                pen.LineCap = PenLineCap.Square;
            return pen;
        }

        /// <summary>
        /// Paints the back colour of each glyph run in one line, converting layout coordinates by k
        /// and offsetting them by (x, y). Runs of zero length and runs whose back colour is fully
        /// transparent are skipped.
        /// </summary>
        protected virtual void InternalDrawTextLineBackground(TextLayout layout, float k, TextLine line, float x, float y)
        {
            // Only horizontal top-to-bottom flow takes the horizontal branch; every other flow
            // direction is handled as vertical.
            bool horizontal = layout.FlowDirection == FlowDirection.HorizontalTopToBottom;
            // The counterclockwise flag matters only for vertical text, where it reverses the
            // direction in which run offsets grow.
            bool counterclockwise = !horizontal && layout.RotateSidewaysCounterclockwise;
            foreach (GlyphRun run in line.GlyphRuns)
            {
                if (run.Length == 0f)
                    continue;
                Color backColor = run.Format.BackColor;
                if (backColor.A == 0)
                    continue;
                RectangleF bounds;
                InlineObject inlineObject = run.InlineObject;
                if (inlineObject == null)
                {
                    if (horizontal)
                    {
                        // For horizontal text the rectangle spans the run along x and the full
                        // line height along y.
                        bounds = new RectangleF(run.Offset * k + x, line.Position * k + y, run.Length * k, line.Height * k);
                        // Right-to-left runs measure their offset from their right end, so the
                        // rectangle is moved left by its own width.
                        if (run.RightToLeft)
                            bounds.X -= bounds.Width;
                    }
                    else
                    {
                        // For vertical text the roles of x and y swap: the rectangle spans the
                        // line's width across the column and the run's length down it.
                        bounds = new RectangleF(line.Position * k + x, run.Offset * k + y, line.Width * k, run.Length * k);
                        // Right-to-left order and counterclockwise rotation each reverse the run
                        // direction; XOR makes them cancel when both apply.
                        if (run.RightToLeft ^ counterclockwise)
                            bounds.Y -= bounds.Height;
                    }
                }
                else
                {
                    // Inline objects get their background behind their own object rectangle rather
                    // than behind the line box.
                    ObjectRect rect = inlineObject.ObjectRect;
                    bounds = new RectangleF(rect.X * k + x, rect.Y * k + y, rect.Width * k, rect.Height * k);
                }
                // Goes through the public FillRectangle, which also skips empty rectangles.
                FillRectangle(bounds, backColor);
            }
        }

        /// <summary>
        /// The base class keeps no glyph-path cache and returns null; subclasses may supply one.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual IGlyphPathCache GetGlyphPathCache()
        {
            return null;
        }

        /// <summary>
        /// Guard called at the start of most public members; throws ObjectDisposedException naming
        /// the concrete type once Dispose has run.
        /// </summary>
        protected void CheckDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        /// <summary>
        /// Override point for releasing resources; disposing is true when called from Dispose and
        /// false when called from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Backend hooks for the outermost Begin/EndBlockOperation pair; the base class does
        /// nothing in them.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void InternalBeginBlockOperation()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void InternalEndBlockOperation()
        {
        }

        /// <summary>
        /// The base class reports Normal blending and cannot switch away from it, as SetBlendMode
        /// shows.
        /// </summary>
        protected virtual BlendMode GetBlendMode()
        {
            return BlendMode.Normal;
        }

        /// <summary>
        /// Throws for every value; the BlendMode setter calls this only when the new value differs
        /// from GetBlendMode, so assigning Normal on the base class never throws.
        /// </summary>
        protected virtual void SetBlendMode(BlendMode value)
        {
            throw new NotSupportedException(string.Format(Strings.BlendModeNotSupported, value, GetType()));
        }

        /// <summary>
        /// The base class reports NearestNeighbor interpolation; SetInterpolationMode follows the
        /// same pattern as SetBlendMode.
        /// </summary>
        protected virtual InterpolationMode GetInterpolationMode()
        {
            return InterpolationMode.NearestNeighbor;
        }

        protected virtual void SetInterpolationMode(InterpolationMode value)
        {
            throw new NotSupportedException(string.Format(Strings.InterpolationModeNotSupported, value, GetType()));
        }

        /// <summary>
        /// Reference-counted: nested pairs reach the backend only at the outermost level. Example:
        /// Begin, Begin, End, End calls InternalBeginBlockOperation once, on the first Begin, and
        /// InternalEndBlockOperation once, on the last End.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void BeginBlockOperation()
        {
            blockOperationLevel++;
            if (blockOperationLevel == 1)
                InternalBeginBlockOperation();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void EndBlockOperation()
        {
            // Each call must follow a matching BeginBlockOperation; the hook runs only when the
            // level returns to exactly zero.
            blockOperationLevel--;
            if (blockOperationLevel == 0)
                InternalEndBlockOperation();
        }

        /// <summary>
        /// The base class reports false for every mode; subclasses that override SetBlendMode or
        /// SetInterpolationMode also override these checks.
        /// </summary>
        public virtual bool IsBlendModeSupported(BlendMode blendMode)
        {
            return false;
        }

        public virtual bool IsInterpolationModeSupported(InterpolationMode interpolationMode)
        {
            return false;
        }

        /// <summary>
        /// Runs disposal only once; later calls do nothing. The flag is set after Dispose(true)
        /// returns, so if that call throws the object is not marked disposed.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                disposed = true;
            }
        }

        /// <summary>
        /// Converts the image's pixel size into drawing units as pixels × Resolution ÷ image DPI,
        /// treating a missing or non-positive DPI as equal to Resolution, that is one pixel per
        /// unit. Example: a 300-pixel-wide image at 150 DPI on a surface with Resolution 72 is 144
        /// units wide.
        /// </summary>
        public SizeF GetImageSize(IImage image)
        {
            CheckDisposed();
            float dpiX = image.HorizontalResolution <= 0f ? Resolution : image.HorizontalResolution;
            float dpiY = image.VerticalResolution <= 0f ? Resolution : image.VerticalResolution;
            return new SizeF(image.Width * Resolution / dpiX, image.Height * Resolution / dpiY);
        }

        /// <summary>
        /// Each factory below checks disposal and delegates to the backend; the caller owns and
        /// disposes the returned object.
        /// </summary>
        public IClipRegion CreateClipRegion(IPath graphicsPath)
        {
            CheckDisposed();
            return InternalCreateClipRegion(graphicsPath);
        }

        public IClipRegion CreateClipRegion(RectangleF bounds)
        {
            CheckDisposed();
            return InternalCreateClipRegion(bounds);
        }

        public IPath CreatePath()
        {
            CheckDisposed();
            return InternalCreatePath();
        }

        /// <summary>
        /// The layout carries this surface's resolution and font collection, so measurements match
        /// what the Draw methods later render.
        /// </summary>
        public TextLayout CreateTextLayout()
        {
            CheckDisposed();
            return new TextLayout(Resolution) { FontCollection = FontCollection };
        }

        /// <summary>
        /// The DrawLine overloads differ only in how the pen is obtained: CreatePen for a
        /// DashStyle, CreatePatternPen for a dash array, or the caller's pen as given. Unlike the
        /// fills, none of them checks the colour or pen for visibility.
        /// </summary>
        public void DrawLine(float x1, float y1, float x2, float y2, Color lineColor, float lineWidth, DashStyle lineStyle = DashStyle.Solid)
        {
            CheckDisposed();
            InternalDrawLine(new PointF(x1, y1), new PointF(x2, y2), CreatePen(lineColor, lineWidth, lineStyle));
        }

        public void DrawLine(float x1, float y1, float x2, float y2, Color lineColor, float lineWidth, float[] dashPattern)
        {
            CheckDisposed();
            InternalDrawLine(new PointF(x1, y1), new PointF(x2, y2), CreatePatternPen(lineColor, lineWidth, dashPattern));
        }

        public void DrawLine(PointF p1, PointF p2, Color lineColor, float lineWidth, DashStyle lineStyle = DashStyle.Solid)
        {
            CheckDisposed();
            InternalDrawLine(p1, p2, CreatePen(lineColor, lineWidth, lineStyle));
        }

        public void DrawLine(PointF p1, PointF p2, Color lineColor, float lineWidth, float[] dashPattern)
        {
            CheckDisposed();
            InternalDrawLine(p1, p2, CreatePatternPen(lineColor, lineWidth, dashPattern));
        }

        public void DrawLine(PointF p1, PointF p2, Pen pen)
        {
            CheckDisposed();
            InternalDrawLine(p1, p2, pen);
        }

        public void DrawLine(float x1, float y1, float x2, float y2, Pen pen)
        {
            CheckDisposed();
            InternalDrawLine(new PointF(x1, y1), new PointF(x2, y2), pen);
        }

        /// <summary>
        /// The points go to the backend unchanged, drawn as one connected polyline with the built
        /// pen.
        /// </summary>
        public void DrawLines(PointF[] points, Color lineColor, float lineWidth, DashStyle lineStyle = DashStyle.Solid)
        {
            CheckDisposed();
            InternalDrawLines(points, CreatePen(lineColor, lineWidth, lineStyle));
        }

        public void DrawLines(PointF[] points, Color lineColor, float lineWidth, float[] dashPattern)
        {
            CheckDisposed();
            InternalDrawLines(points, CreatePatternPen(lineColor, lineWidth, dashPattern));
        }

        public void DrawLines(PointF[] points, Pen pen)
        {
            CheckDisposed();
            InternalDrawLines(points, pen);
        }

        /// <summary>
        /// The outline is passed to the backend as given; whether the shape is closed is up to
        /// InternalDrawPolygon.
        /// </summary>
        public void DrawPolygon(PointF[] points, Color lineColor, float lineWidth, DashStyle lineStyle = DashStyle.Solid)
        {
            CheckDisposed();
            InternalDrawPolygon(points, CreatePen(lineColor, lineWidth, lineStyle));
        }

        public void DrawPolygon(PointF[] points, Color lineColor, float lineWidth, float[] dashPattern)
        {
            CheckDisposed();
            InternalDrawPolygon(points, CreatePatternPen(lineColor, lineWidth, dashPattern));
        }

        public void DrawPolygon(PointF[] points, Pen pen)
        {
            CheckDisposed();
            InternalDrawPolygon(points, pen);
        }

        /// <summary>
        /// Nothing is drawn when the colour is fully transparent; the default fill mode is
        /// Alternate.
        /// </summary>
        public void FillPolygon(PointF[] points, Color color, FillMode fillMode = FillMode.Alternate)
        {
            CheckDisposed();
            if (color.A != 0)
                InternalFillPolygon(points, color, fillMode);
        }

        /// <summary>
        /// Nothing is drawn for a null or invisible brush; brushBounds and brushTransform reach the
        /// backend unchanged.
        /// </summary>
        public void FillPolygon(PointF[] points, Brush brush, FillMode fillMode = FillMode.Alternate, RectangleF? brushBounds = null, Matrix3x2? brushTransform = null)
        {
            CheckDisposed();
            if (brush != null && brush.Visible)
                InternalFillPolygon(points, brush, fillMode, brushBounds, brushTransform);
        }

        /// <summary>
        /// Turns a quadrilateral into the vertex order B, C, D, A; every Quadrilateral overload
        /// uses it, and the quadrilateral fills always use Alternate fill mode.
        /// </summary>
        private static PointF[] ToPoints(Quadrilateral quadrilateral)
        {
            return new PointF[] { quadrilateral.B, quadrilateral.C, quadrilateral.D, quadrilateral.A };
        }

        public void DrawPolygon(Quadrilateral quadrilateral, Color lineColor, float lineWidth, DashStyle lineStyle = DashStyle.Solid)
        {
            CheckDisposed();
            InternalDrawPolygon(ToPoints(quadrilateral), CreatePen(lineColor, lineWidth, lineStyle));
        }

        public void DrawPolygon(Quadrilateral quadrilateral, Color lineColor, float lineWidth, float[] dashPattern)
        {
            CheckDisposed();
            InternalDrawPolygon(ToPoints(quadrilateral), CreatePatternPen(lineColor, lineWidth, dashPattern));
        }

        public void DrawPolygon(Quadrilateral quadrilateral, Pen pen)
        {
            CheckDisposed();
            InternalDrawPolygon(ToPoints(quadrilateral), pen);
        }

        public void FillPolygon(Quadrilateral quadrilateral, Color color)
        {
            CheckDisposed();
            if (color.A != 0)
                InternalFillPolygon(ToPoints(quadrilateral), color, FillMode.Alternate);
        }

        public void FillPolygon(Quadrilateral quadrilateral, Brush brush, RectangleF? brushBounds = null, Matrix3x2? brushTransform = null)
        {
            CheckDisposed();
            if (brush != null && brush.Visible)
                InternalFillPolygon(ToPoints(quadrilateral), brush, FillMode.Alternate, brushBounds, brushTransform);
        }

        public void DrawRectangle(RectangleF bounds, Color lineColor, float lineWidth, DashStyle lineStyle = DashStyle.Solid)
        {
            CheckDisposed();
            InternalDrawRectangle(bounds, CreatePen(lineColor, lineWidth, lineStyle));
        }

        public void DrawRectangle(RectangleF bounds, Color lineColor, float lineWidth, float[] dashPattern)
        {
            CheckDisposed();
            InternalDrawRectangle(bounds, CreatePatternPen(lineColor, lineWidth, dashPattern));
        }

        public void DrawRectangle(RectangleF bounds, Pen pen)
        {
            CheckDisposed();
            InternalDrawRectangle(bounds, pen);
        }

        /// <summary>
        /// Rectangle fills also skip empty bounds, as do the ellipse and rounded-rectangle fills
        /// below.
        /// </summary>
        public void FillRectangle(RectangleF bounds, Brush brush, RectangleF? brushBounds = null, Matrix3x2? brushTransform = null)
        {
            CheckDisposed();
            if (brush != null && brush.Visible && !bounds.IsEmpty)
                InternalFillRectangle(bounds, brush, brushBounds, brushTransform);
        }

        public void FillRectangle(RectangleF bounds, Color color)
        {
            CheckDisposed();
            if (color.A != 0 && !bounds.IsEmpty)
                InternalFillRectangle(bounds, color);
        }

        public void DrawEllipse(RectangleF bounds, Color lineColor, float lineWidth, DashStyle lineStyle = DashStyle.Solid)
        {
            CheckDisposed();
            InternalDrawEllipse(bounds, CreatePen(lineColor, lineWidth, lineStyle));
        }

        public void DrawEllipse(RectangleF bounds, Color lineColor, float lineWidth, float[] dashPattern)
        {
            CheckDisposed();
            InternalDrawEllipse(bounds, CreatePatternPen(lineColor, lineWidth, dashPattern));
        }

        public void DrawEllipse(RectangleF bounds, Pen pen)
        {
            CheckDisposed();
            InternalDrawEllipse(bounds, pen);
        }

        public void FillEllipse(RectangleF bounds, Brush brush, RectangleF? brushBounds = null, Matrix3x2? brushTransform = null)
        {
            CheckDisposed();
            if (brush != null && brush.Visible && !bounds.IsEmpty)
                InternalFillEllipse(bounds, brush, brushBounds, brushTransform);
        }

        public void FillEllipse(RectangleF bounds, Color color)
        {
            CheckDisposed();
            if (color.A != 0 && !bounds.IsEmpty)
                InternalFillEllipse(bounds, color);
        }

        /// <summary>
        /// Builds a closed outline of bounds with optionally rounded corners, going clockwise from
        /// the top-left corner's start point; corners that are not rounded are joined by straight
        /// lines through the geometry's corner points. No disposal check is made here other than
        /// the one in CreatePath, and the caller owns the returned path.
        /// </summary>
        public IPath CreateRoundBordersPath(RectangleF bounds, CornerRadius cornerRadius)
        {
            RoundedRectGeometry geometry = RoundedRectGeometry.Create(bounds, cornerRadius);
            IPath path = CreatePath();
            // One arc description is reused for all four corners; only its end point and radii
            // change between them.
            ArcSegment arc = new ArcSegment() { ArcSize = ArcSize.Small, RotationAngle = 0f, SweepDirection = SweepDirection.Clockwise };
            path.SetFillMode(FillMode.Alternate);
            path.BeginFigure(geometry.TopLeftStart);
            if (cornerRadius.RoundTopLeft)
            {
                arc.Point = geometry.TopLeftEnd;
                arc.Size.Width = cornerRadius.TopLeftX;
                arc.Size.Height = cornerRadius.TopLeftY;
                path.AddArc(arc);
            }
            path.AddLine(geometry.TopRightStart);
            if (cornerRadius.RoundTopRight)
            {
                arc.Point = geometry.TopRightEnd;
                arc.Size.Width = cornerRadius.TopRightX;
                arc.Size.Height = cornerRadius.TopRightY;
                path.AddArc(arc);
            }
            path.AddLine(geometry.BottomRightStart);
            if (cornerRadius.RoundBottomRight)
            {
                arc.Point = geometry.BottomRightEnd;
                arc.Size.Width = cornerRadius.BottomRightX;
                arc.Size.Height = cornerRadius.BottomRightY;
                path.AddArc(arc);
            }
            path.AddLine(geometry.BottomLeftStart);
            if (cornerRadius.RoundBottomLeft)
            {
                arc.Point = geometry.BottomLeftEnd;
                arc.Size.Width = cornerRadius.BottomLeftX;
                arc.Size.Height = cornerRadius.BottomLeftY;
                path.AddArc(arc);
            }
            // The final line returns to the start point before the figure is closed.
            path.AddLine(geometry.TopLeftStart);
            path.EndFigure(FigureEnd.Closed);
            return path;
        }

        /// <summary>
        /// Draws a border whose four sides may use different pens and rounded corners. A null or
        /// invisible pen leaves its side undrawn, and four null pens draw nothing at all.
        /// </summary>
        public void DrawRoundRect(RectangleF bounds, Pen left, Pen top, Pen right, Pen bottom, CornerRadius cornerRadius)
        {
            CheckDisposed();
            if (top == null && left == null && right == null && bottom == null)
                return;
            // Fast path: when every pen is equivalent to top, top is visible and no corner is
            // rounded, the border is an ordinary rectangle stroked with one pen.
            if (top != null && top.Visible && Pen.AreEquivalent(left, top) && Pen.AreEquivalent(left, right) && Pen.AreEquivalent(left, bottom)
                && !cornerRadius.RoundTopLeft && !cornerRadius.RoundTopRight && !cornerRadius.RoundBottomRight && !cornerRadius.RoundBottomLeft)
            {
                DrawRectangle(bounds, top);
                return;
            }
            // Corner geometry is computed once and passed by reference to every edge segment.
            RoundedRectGeometry geometry = RoundedRectGeometry.Create(bounds, cornerRadius);
            // SetPen also clears each edge's drawn flag, so no state from an earlier call carries
            // over.
            leftEdge.SetPen(left);
            topEdge.SetPen(top);
            rightEdge.SetPen(right);
            bottomEdge.SetPen(bottom);
            // Sides are tried in the order top, right, bottom, left; a side already covered by an
            // earlier chain is marked drawn and skipped. Example: top and right red, bottom and
            // left blue gives one red path from top through right, then one blue path from bottom
            // through left.
            if (topEdge.NeedsDrawing())
                DrawEdgeRun(topEdge, ref geometry);
            if (rightEdge.NeedsDrawing())
                DrawEdgeRun(rightEdge, ref geometry);
            if (bottomEdge.NeedsDrawing())
                DrawEdgeRun(bottomEdge, ref geometry);
            if (leftEdge.NeedsDrawing())
                DrawEdgeRun(leftEdge, ref geometry);
        }

        /// <summary>
        /// Rounded rectangles with one pen go straight to the backend; the single-radius overloads
        /// pass the same radius for x and y.
        /// </summary>
        public void DrawRoundRect(RectangleF bounds, float radius, Color lineColor, float lineWidth, DashStyle lineStyle = DashStyle.Solid)
        {
            CheckDisposed();
            InternalDrawRoundRect(bounds, radius, radius, CreatePen(lineColor, lineWidth, lineStyle));
        }

        public void DrawRoundRect(RectangleF bounds, float radiusX, float radiusY, Color lineColor, float lineWidth, DashStyle lineStyle = DashStyle.Solid)
        {
            CheckDisposed();
            InternalDrawRoundRect(bounds, radiusX, radiusY, CreatePen(lineColor, lineWidth, lineStyle));
        }

        public void DrawRoundRect(RectangleF bounds, float radius, Color lineColor, float lineWidth, float[] dashPattern)
        {
            CheckDisposed();
            InternalDrawRoundRect(bounds, radius, radius, CreatePatternPen(lineColor, lineWidth, dashPattern));
        }

        public void DrawRoundRect(RectangleF bounds, float radiusX, float radiusY, Color lineColor, float lineWidth, float[] dashPattern)
        {
            CheckDisposed();
            InternalDrawRoundRect(bounds, radiusX, radiusY, CreatePatternPen(lineColor, lineWidth, dashPattern));
        }

        public void DrawRoundRect(RectangleF bounds, float radius, Pen pen)
        {
            CheckDisposed();
            InternalDrawRoundRect(bounds, radius, radius, pen);
        }

        public void DrawRoundRect(RectangleF bounds, float radiusX, float radiusY, Pen pen)
        {
            CheckDisposed();
            InternalDrawRoundRect(bounds, radiusX, radiusY, pen);
        }

        /// <summary>
        /// The rounded-rectangle fills skip null or invisible brushes, transparent colours and
        /// empty bounds, like the other fills.
        /// </summary>
        public void FillRoundRect(RectangleF bounds, float radius, Brush brush, RectangleF? brushBounds = null, Matrix3x2? brushTransform = null)
        {
            CheckDisposed();
            if (brush != null && brush.Visible && !bounds.IsEmpty)
                InternalFillRoundRect(bounds, radius, radius, brush, brushBounds, brushTransform);
        }

        public void FillRoundRect(RectangleF bounds, float radiusX, float radiusY, Brush brush, RectangleF? brushBounds = null, Matrix3x2? brushTransform = null)
        {
            CheckDisposed();
            if (brush != null && brush.Visible && !bounds.IsEmpty)
                InternalFillRoundRect(bounds, radiusX, radiusY, brush, brushBounds, brushTransform);
        }

        public void FillRoundRect(RectangleF bounds, float radius, Color color)
        {
            CheckDisposed();
            if (color.A != 0 && !bounds.IsEmpty)
                InternalFillRoundRect(bounds, radius, radius, color);
        }

        public void FillRoundRect(RectangleF bounds, float radiusX, float radiusY, Color color)
        {
            CheckDisposed();
            if (color.A != 0 && !bounds.IsEmpty)
                InternalFillRoundRect(bounds, radiusX, radiusY, color);
        }

        /// <summary>
        /// Path strokes and fills use the same pen building and visibility checks as the shape
        /// methods.
        /// </summary>
        public void DrawPath(IPath path, Color lineColor, float lineWidth, DashStyle lineStyle = DashStyle.Solid)
        {
            CheckDisposed();
            InternalDrawPath(path, CreatePen(lineColor, lineWidth, lineStyle));
        }

        public void DrawPath(IPath path, Color lineColor, float lineWidth, float[] dashPattern)
        {
            CheckDisposed();
            InternalDrawPath(path, CreatePatternPen(lineColor, lineWidth, dashPattern));
        }

        public void DrawPath(IPath path, Pen pen)
        {
            CheckDisposed();
            InternalDrawPath(path, pen);
        }

        public void FillPath(IPath path, Brush brush, RectangleF? brushBounds = null, Matrix3x2? brushTransform = null)
        {
            CheckDisposed();
            if (brush != null && brush.Visible)
                InternalFillPath(path, brush, brushBounds, brushTransform);
        }

        public void FillPath(IPath path, Color color)
        {
            CheckDisposed();
            if (color.A != 0)
                InternalFillPath(path, color);
        }

        /// <summary>
        /// Returns null and installs no clip when GeometryUtils.RectContains reports that
        /// containerRect contains clipRect; otherwise clips to clipRect. Callers dispose the
        /// result, and a using statement accepts the null.
        /// </summary>
        public Clip PushClip(RectangleF clipRect, RectangleF containerRect)
        {
            CheckDisposed();
            if (GeometryUtils.RectContains(containerRect, clipRect))
                return null;
            return PushClip(clipRect);
        }

        /// <summary>
        /// A missing rectangle gives a null Clip; DrawImage relies on this to clip only when tiles
        /// overflow.
        /// </summary>
        public Clip PushClip(RectangleF? clipRect)
        {
            CheckDisposed();
            if (clipRect.HasValue)
                return PushClip(clipRect.Value);
            return null;
        }

        /// <summary>
        /// Creates a region, installs it and returns a Clip whose Dispose removes the region from
        /// this surface and disposes it.
        /// </summary>
        public Clip PushClip(RectangleF clipRect)
        {
            CheckDisposed();
            IClipRegion region = CreateClipRegion(clipRect);
            InternalSetClip(region);
            return new Clip(this, region);
        }

        public Clip PushClip(IPath clipPath)
        {
            CheckDisposed();
            IClipRegion region = CreateClipRegion(clipPath);
            InternalSetClip(region);
            return new Clip(this, region);
        }

        /// <summary>
        /// Installs a region the caller already owns, without wrapping it in a Clip; the caller
        /// undoes it with PopClip and keeps ownership of the region. A null region is ignored.
        /// </summary>
        public void PushClip(IClipRegion clipRegion)
        {
            CheckDisposed();
            if (clipRegion != null)
                InternalSetClip(clipRegion);
        }

        /// <summary>
        /// Does not check disposal, so it can still be called after Dispose; a null region is
        /// ignored.
        /// </summary>
        public void PopClip(IClipRegion clipRegion)
        {
            if (clipRegion != null)
                InternalRemoveClip(clipRegion);
        }

        /// <summary>
        /// The transparency-group and mask members do nothing in the base class and return null
        /// where a value is expected; backends that support them override these members.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual IGcTransparencyGroup CreateTransparencyGroup(Rectangle size, bool isolated, bool knockout, bool pdfSoftMask)
        {
            return null;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Composite(IGcTransparencyGroup srcLayer, Rectangle srcBounds, Point dstPoint, float? alpha)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual object CreateTransparencyMask(IGcTransparencyGroup layer, TransparencyMaskType maskType, Rectangle maskBounds, IGcTransparencyMaskFilter filter)
        {
            return null;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void SetTransparencyMask(object mask)
        {
        }

        /// <summary>
        /// No-op in the base class; the SVG drawing methods call PushTransparencyLayer and
        /// PopTransparencyLayer in pairs when opacity is below 1.
        /// </summary>
        public virtual void PushTransparencyLayer(RectangleF? contentBounds, float opacity)
        {
        }

        public virtual void PopTransparencyLayer()
        {
        }

        /// <summary>
        /// Convenience overload that discards the tile rectangles.
        /// </summary>
        public void DrawImage(IImage image, RectangleF destBounds, RectangleF? clipBounds, ImageAlign align, float opacity = 1f)
        {
            CheckDisposed();
            RectangleF[] imageBounds;
            DrawImage(image, destBounds, clipBounds, align, out imageBounds, opacity);
        }

        /// <summary>
        /// Lays the image out with ComputeImageLayout, clamps opacity into 0..1, clips to
        /// clipBounds only when some tile would fall outside it, draws each tile through
        /// InternalDrawImage and returns the tile rectangles. A null image draws nothing and
        /// returns null bounds.
        /// </summary>
        public void DrawImage(IImage image, RectangleF destBounds, RectangleF? clipBounds, ImageAlign align, out RectangleF[] imageBounds, float opacity = 1f)
        {
            CheckDisposed();
            if (image == null)
            {
                imageBounds = null;
                return;
            }
            SizeF imageSize = GetImageSize(image);
            ImageLayout layout = ComputeImageLayout(imageSize, align, destBounds);
            opacity = Math.Max(0f, Math.Min(1f, opacity));
            // Without clipBounds, or when every tile fits inside it, no clip is installed.
            bool needClip = clipBounds.HasValue && TilesExceedBounds(destBounds, clipBounds.Value, layout);
            // PushClip(null) returns null, which the using statement skips on disposal; otherwise
            // the clip is removed again after the last tile is drawn.
            using (Clip clip = PushClip(needClip ? clipBounds : null))
            {
                imageBounds = GetTileBounds(destBounds, layout);
                foreach (RectangleF tile in imageBounds)
                    InternalDrawImage(tile, image, opacity);
            }
        }

        /// <summary>
        /// Same layout as DrawImage without any drawing: returns the tile rectangles, or null for a
        /// null image.
        /// </summary>
        public RectangleF[] MeasureImage(IImage image, RectangleF destBounds, ImageAlign align)
        {
            CheckDisposed();
            if (image == null)
                return null;
            SizeF imageSize = GetImageSize(image);
            ImageLayout layout = ComputeImageLayout(imageSize, align, destBounds);
            return GetTileBounds(destBounds, layout);
        }

        /// <summary>
        /// Renders an SVG document with its viewport at viewportPosition. Opacity below 0.0001
        /// draws nothing; below 1 the rendering is wrapped in a transparency layer sized by the
        /// measured bounds, and empty bounds then skip drawing entirely.
        /// </summary>
        public void DrawSvg(GcSvgDocument svgDocument, PointF viewportPosition, float opacity = 1f)
        {
            // The null check comes before the disposal check, so a null document throws
            // ArgumentNullException even on a disposed surface.
            if (svgDocument == null)
                throw new ArgumentNullException("svgDocument");
            CheckDisposed();
            if (opacity >= 0.0001f)
            {
                bool layerPushed = false;
                if (opacity < 1f)
                {
                    // Bounds are measured only when a layer is needed; at full opacity even a
                    // document with empty bounds is passed to RenderToGraphics.
                    RectangleF bounds = svgDocument.Measure(viewportPosition, Resolution);
                    if (bounds.IsEmpty)
                        return;
                    PushTransparencyLayer(bounds, opacity);
                    layerPushed = true;
                }
                svgDocument.RenderToGraphics(this, viewportPosition);
                if (layerPushed)
                    PopTransparencyLayer();
            }
        }

        /// <summary>
        /// Same as the point overload, but the viewport is mapped onto viewportRect and measured
        /// there.
        /// </summary>
        public void DrawSvg(GcSvgDocument svgDocument, RectangleF viewportRect, float opacity = 1f)
        {
            if (svgDocument == null)
                throw new ArgumentNullException("svgDocument");
            CheckDisposed();
            if (opacity >= 0.0001f)
            {
                bool layerPushed = false;
                if (opacity < 1f)
                {
                    RectangleF bounds = svgDocument.Measure(viewportRect);
                    if (bounds.IsEmpty)
                        return;
                    PushTransparencyLayer(bounds, opacity);
                    layerPushed = true;
                }
                svgDocument.RenderToGraphicsRect(this, viewportRect);
                if (layerPushed)
                    PopTransparencyLayer();
            }
        }

        /// <summary>
        /// Draws the SVG so that its measured content, rather than its viewport origin, begins at
        /// contentPosition; empty content draws nothing.
        /// </summary>
        public void DrawSvgContent(GcSvgDocument svgDocument, PointF contentPosition, float opacity = 1f)
        {
            if (svgDocument == null)
                throw new ArgumentNullException("svgDocument");
            CheckDisposed();
            if (opacity >= 0.0001f)
            {
                // Measuring at the origin makes bounds.X and bounds.Y the content's offset from
                // the viewport origin.
                RectangleF bounds = svgDocument.Measure(PointF.Empty, Resolution);
                if (!bounds.IsEmpty)
                {
                    bool layerPushed = false;
                    if (opacity < 1f)
                    {
                        // The layer covers the content at its final position with its measured
                        // size.
                        PushTransparencyLayer(new RectangleF(contentPosition.X, contentPosition.Y, bounds.Width, bounds.Height), opacity);
                        layerPushed = true;
                    }
                    // Subtracting the offset puts the content's top-left corner on
                    // contentPosition. Example: bounds.X of 10 and contentPosition.X of 100 render
                    // with the viewport at x = 90.
                    svgDocument.RenderToGraphics(this, new PointF(contentPosition.X - bounds.X, contentPosition.Y - bounds.Y));
                    if (layerPushed)
                        PopTransparencyLayer();
                }
            }
        }

        /// <summary>
        /// Scales and moves the SVG so that its measured content box fills contentRect. Nothing is
        /// drawn for opacity below 0.0001, for empty content, or when contentRect is narrower or
        /// shorter than 0.0001.
        /// </summary>
        public void DrawSvgContent(GcSvgDocument svgDocument, RectangleF contentRect, float opacity = 1f)
        {
            if (svgDocument == null)
                throw new ArgumentNullException("svgDocument");
            CheckDisposed();
            if (opacity >= 0.0001f)
            {
                float resolution = Resolution;
                RectangleF bounds = svgDocument.Measure(PointF.Empty, resolution);
                if (!bounds.IsEmpty && contentRect.Width >= 0.0001f && contentRect.Height >= 0.0001f)
                {
                    SizeF intrinsicSize = svgDocument.GetIntrinsicSize(SvgLengthUnits.Pixels);
                    // A fixed 384×384 pixel size stands in when the document reports no intrinsic
                    // size.
                    if (intrinsicSize.IsEmpty)
                        intrinsicSize = new SizeF(384f, 384f);
                    // Separate x and y scales stretch the content to contentRect without keeping
                    // its aspect ratio.
                    float scaleX = contentRect.Width / bounds.Width;
                    float scaleY = contentRect.Height / bounds.Height;
                    // Moving the viewport back by the scaled content offset places the content's
                    // top-left corner at contentRect's top-left corner.
                    float viewportX = contentRect.X - bounds.X * scaleX;
                    float viewportY = contentRect.Y - bounds.Y * scaleY;
                    // The intrinsic size is in CSS pixels at 96 per inch; multiplying by
                    // resolution / 96 converts it to drawing units before the content scale is
                    // applied. Example: bounds (10, 20, 50, 40), contentRect (0, 0, 100, 80), an
                    // intrinsic size of 100×100 px and resolution 72 give scales 2 and 2, a
                    // viewport at (-20, -40) and a viewport size of 150×150.
                    float viewportWidth = intrinsicSize.Width * resolution * scaleX / 96f;
                    float viewportHeight = intrinsicSize.Height * resolution * scaleY / 96f;
                    bool layerPushed = false;
                    if (opacity < 1f)
                    {
                        PushTransparencyLayer(contentRect, opacity);
                        layerPushed = true;
                    }
                    svgDocument.RenderToGraphicsRect(this, new RectangleF(viewportX, viewportY, viewportWidth, viewportHeight));
                    if (layerPushed)
                        PopTransparencyLayer();
                }
            }
        }

        /// <summary>
        /// Returns the document's bounds for a viewport at viewportPosition, at this surface's
        /// resolution.
        /// </summary>
        public RectangleF MeasureSvg(GcSvgDocument svgDocument, PointF viewportPosition)
        {
            if (svgDocument == null)
                throw new ArgumentNullException("svgDocument");
            CheckDisposed();
            return svgDocument.Measure(viewportPosition, Resolution);
        }

        /// <summary>
        /// Single entry point for drawing a laid-out text, used by DrawString and by the
        /// rotated-text helpers; DrawTextAsPath picks outline rendering in this class or the
        /// backend's own text rendering.
        /// </summary>
        public void DrawTextLayout(TextLayout layout, PointF location)
        {
            CheckDisposed();
            if (DrawTextAsPath)
            {
                InternalDrawTextLayoutAsPath(layout, location);
                return;
            }
            InternalDrawTextLayout(layout, location);
        }

        #region Measuring text

        /// <summary>
        /// Measures how much of text fits into layoutSize with word wrap. With Split only part
        /// fits: fitCharCount is the code-point count of the part that stays and the size is that
        /// part's content size. FitAll returns text.Length and the full content size; any other
        /// result gives 0 and an empty size.
        /// </summary>
        public SizeF MeasureString(string text, TextFormat textFormat, SizeF layoutSize, TextSplitOptions splitOptions, out int fitCharCount)
        {
            TextLayout textLayout = CreateTextLayout();
            textLayout.WrapMode = WrapMode.WordWrap;
            textLayout.MaxWidth = layoutSize.Width;
            textLayout.MaxHeight = layoutSize.Height;
            // The format is copied into the layout's default format, so the caller's TextFormat
            // object itself is not changed.
            textFormat.CopyTo(textLayout.DefaultFormat);
            textLayout.Append(text);
            textLayout.RecalculateGlyphs();
            // Every measuring and drawing helper here follows the same order: configure the
            // layout, Append, RecalculateGlyphs, then PerformLayout.
            textLayout.PerformLayout(false);
            TextLayout rest;
            switch (textLayout.Split(splitOptions, out rest))
            {
                case SplitResult.Split:
                    fitCharCount = textLayout.CodePointCount;
                    return new SizeF(textLayout.ContentWidth, textLayout.ContentHeight);
                case SplitResult.FitAll:
                    fitCharCount = text.Length;
                    return new SizeF(textLayout.ContentWidth, textLayout.ContentHeight);
                default:
                    fitCharCount = 0;
                    return SizeF.Empty;
            }
        }

        /// <summary>
        /// The split's continuation area gets the same size as layoutSize.
        /// </summary>
        public SizeF MeasureString(string text, TextFormat textFormat, SizeF layoutSize, out int fitCharCount)
        {
            TextSplitOptions splitOptions = new TextSplitOptions() { RestMaxHeight = layoutSize.Height, RestMaxWidth = layoutSize.Width };
            return MeasureString(text, textFormat, layoutSize, splitOptions, out fitCharCount);
        }

        /// <summary>
        /// With no width the text is laid out on one unwrapped line; with a width it wraps at word
        /// boundaries.
        /// </summary>
        public SizeF MeasureString(string text, Font font, float fontSize, float? width = null)
        {
            TextLayout textLayout = CreateTextLayout();
            textLayout.WrapMode = width.HasValue ? WrapMode.WordWrap : WrapMode.NoWrap;
            textLayout.MaxWidth = width;
            textLayout.DefaultFormat.Font = font;
            textLayout.DefaultFormat.FontSize = fontSize;
            textLayout.Append(text);
            textLayout.RecalculateGlyphs();
            textLayout.PerformLayout(false);
            return new SizeF(textLayout.ContentWidth, textLayout.ContentHeight);
        }

        public SizeF MeasureString(string text, TextFormat textFormat, float? width = null)
        {
            TextLayout textLayout = CreateTextLayout();
            textLayout.WrapMode = width.HasValue ? WrapMode.WordWrap : WrapMode.NoWrap;
            textLayout.MaxWidth = width;
            textFormat.CopyTo(textLayout.DefaultFormat);
            textLayout.Append(text);
            textLayout.RecalculateGlyphs();
            textLayout.PerformLayout(false);
            return new SizeF(textLayout.ContentWidth, textLayout.ContentHeight);
        }

        /// <summary>
        /// Same as MeasureString but the returned size includes trailing whitespace, which the
        /// plain content size leaves out.
        /// </summary>
        public SizeF MeasureStringWithTrailingWhitespace(string text, Font font, float fontSize, float? width = null)
        {
            TextLayout textLayout = CreateTextLayout();
            textLayout.WrapMode = width.HasValue ? WrapMode.WordWrap : WrapMode.NoWrap;
            textLayout.MaxWidth = width;
            textLayout.DefaultFormat.Font = font;
            textLayout.DefaultFormat.FontSize = fontSize;
            textLayout.Append(text);
            textLayout.RecalculateGlyphs();
            textLayout.PerformLayout(false);
            return new SizeF(textLayout.ContentWidthIncludingTrailingWhitespace, textLayout.ContentHeightIncludingTrailingWhitespace);
        }

        public SizeF MeasureStringWithTrailingWhitespace(string text, TextFormat textFormat, float? width = null)
        {
            TextLayout textLayout = CreateTextLayout();
            textLayout.WrapMode = width.HasValue ? WrapMode.WordWrap : WrapMode.NoWrap;
            textLayout.MaxWidth = width;
            textFormat.CopyTo(textLayout.DefaultFormat);
            textLayout.Append(text);
            textLayout.RecalculateGlyphs();
            textLayout.PerformLayout(false);
            return new SizeF(textLayout.ContentWidthIncludingTrailingWhitespace, textLayout.ContentHeightIncludingTrailingWhitespace);
        }

        #endregion // Measuring Text

        #region Drawing Text

        /// <summary>
        /// Draws text on a single unwrapped line with the layout origin at location.
        /// </summary>
        public void DrawString(string text, TextFormat textFormat, PointF location)
        {
            TextLayout textLayout = CreateTextLayout();
            textLayout.WrapMode = WrapMode.NoWrap;
            textFormat.CopyTo(textLayout.DefaultFormat);
            textLayout.Append(text);
            textLayout.RecalculateGlyphs();
            textLayout.PerformLayout(false);
            DrawTextLayout(textLayout, location);
        }

        public void DrawString(string text, Font font, float fontSize, Color foreColor, PointF location)
        {
            TextLayout textLayout = CreateTextLayout();
            textLayout.WrapMode = WrapMode.NoWrap;
            textLayout.DefaultFormat.Font = font;
            textLayout.DefaultFormat.FontSize = fontSize;
            textLayout.DefaultFormat.ForeColor = foreColor;
            textLayout.Append(text);
            textLayout.RecalculateGlyphs();
            textLayout.PerformLayout(false);
            DrawTextLayout(textLayout, location);
        }

        /// <summary>
        /// Wraps (unless wordWrap is false) and aligns the text inside rect, drawing from rect's
        /// top-left corner; MaxHeight limits the layout to rect's height.
        /// </summary>
        public void DrawString(string text, TextFormat textFormat, RectangleF rect, TextAlignment textAlignment = TextAlignment.Leading, ParagraphAlignment paragraphAlignment = ParagraphAlignment.Near, bool wordWrap = true)
        {
            TextLayout textLayout = CreateTextLayout();
            textLayout.WrapMode = wordWrap ? WrapMode.WordWrap : WrapMode.NoWrap;
            textLayout.TextAlignment = textAlignment;
            textLayout.ParagraphAlignment = paragraphAlignment;
            textLayout.MaxWidth = rect.Width;
            textLayout.MaxHeight = rect.Height;
            textFormat.CopyTo(textLayout.DefaultFormat);
            textLayout.Append(text);
            textLayout.RecalculateGlyphs();
            textLayout.PerformLayout(false);
            DrawTextLayout(textLayout, rect.Location);
        }

        #endregion // Drawing Text

        /// <summary>
        /// Draws a layout turned by angle degrees and placed in rect by alignment. Negative angles
        /// are handed to the Negative helpers as their magnitude; -90 and below give
        /// counterclockwise vertical text, 90 and above clockwise vertical text, 0 plain horizontal
        /// text, and any other angle rotated text that is either stacked downward
        /// (verticalStacking) or spread sideways. ResetLayout runs first, so the caller's size
        /// limits, margins and flow settings on the layout are overwritten.
        /// </summary>
        public void DrawRotatedText(TextLayout textLayout, int angle, bool verticalStacking, RectangleF rect, RotatedTextAlignment alignment)
        {
            ResetLayout(textLayout);
            (HorizontalPlacement horizontal, VerticalPlacement vertical) = GetPlacement(alignment);
            if (angle < 0)
            {
                if (angle < -89)
                {
                    DrawVerticalTextCounterclockwise(textLayout, horizontal, vertical, rect);
                    return;
                }
                if (!verticalStacking)
                {
                    DrawRotatedNegative(textLayout, -angle, horizontal, vertical, rect);
                    return;
                }
                DrawRotatedStackedNegative(textLayout, -angle, horizontal, vertical, rect);
                return;
            }
            if (angle == 0)
            {
                DrawHorizontalText(textLayout, horizontal, vertical, rect);
                return;
            }
            if (angle >= 90)
            {
                DrawVerticalTextClockwise(textLayout, horizontal, vertical, rect);
                return;
            }
            if (!verticalStacking)
            {
                DrawRotatedPositive(textLayout, angle, horizontal, vertical, rect);
                return;
            }
            DrawRotatedStackedPositive(textLayout, angle, horizontal, vertical, rect);
        }

        /// <summary>
        /// Same dispatch as DrawRotatedText but returns the aligned bounds instead of drawing; the
        /// layout is still reset and laid out again.
        /// </summary>
        public RectangleF MeasureRotatedText(TextLayout textLayout, int angle, bool verticalStacking, RectangleF rect, RotatedTextAlignment alignment)
        {
            ResetLayout(textLayout);
            (HorizontalPlacement horizontal, VerticalPlacement vertical) = GetPlacement(alignment);
            if (angle < 0)
            {
                if (angle < -89)
                    return MeasureVerticalTextCounterclockwise(textLayout, horizontal, vertical, rect);
                if (!verticalStacking)
                    return MeasureRotatedNegative(textLayout, -angle, horizontal, vertical, rect);
                return MeasureRotatedStackedNegative(textLayout, -angle, horizontal, vertical, rect);
            }
            if (angle == 0)
                return MeasureHorizontalText(textLayout, horizontal, vertical, rect);
            if (angle >= 90)
                return MeasureVerticalTextClockwise(textLayout, horizontal, vertical, rect);
            if (!verticalStacking)
                return MeasureRotatedPositive(textLayout, angle, horizontal, vertical, rect);
            return MeasureRotatedStackedPositive(textLayout, angle, horizontal, vertical, rect);
        }

        /// <summary>
        /// Below and Above each cover an Inside and an Outside variant; these helpers let the
        /// slanted code treat each pair together.
        /// </summary>
        private static bool IsBelowAlignment(SlantedTextAlignment alignment)
        {
            return alignment == SlantedTextAlignment.BelowRotatedInside || alignment == SlantedTextAlignment.BelowRotatedOutside;
        }

        private static bool IsAboveAlignment(SlantedTextAlignment alignment)
        {
            return alignment == SlantedTextAlignment.AboveRotatedInside || alignment == SlantedTextAlignment.AboveRotatedOutside;
        }

        /// <summary>
        /// Like DrawRotatedText, but placement follows a slanted-cell alignment and the side the
        /// text lines are flush with. At the vertical and horizontal limits the Below/Above
        /// alignment and the text side are translated into ordinary horizontal and vertical
        /// placements.
        /// </summary>
        public void DrawSlantedText(TextLayout textLayout, int angle, bool verticalStacking, RectangleF rect, SlantedTextAlignment alignment)
        {
            ResetLayout(textLayout);
            (bool alignedLeft, bool alignedRight) = GetTextSides(textLayout);
            if (angle < 0)
            {
                if (angle < -89)
                {
                    // At -90 or beyond, Below maps to Left, Above to Right and everything else to
                    // Center; the text side decides the vertical placement, with left-flush text
                    // going to the bottom and right-flush text to the top.
                    HorizontalPlacement horizontal = IsBelowAlignment(alignment) ? HorizontalPlacement.Left
                        : IsAboveAlignment(alignment) ? HorizontalPlacement.Right : HorizontalPlacement.Center;
                    VerticalPlacement vertical = alignedLeft ? VerticalPlacement.Bottom
                        : alignedRight ? VerticalPlacement.Top : VerticalPlacement.Middle;
                    DrawVerticalTextCounterclockwise(textLayout, horizontal, vertical, rect);
                    return;
                }
                if (!verticalStacking)
                {
                    DrawSlantedNegative(textLayout, -angle, alignment, alignedLeft, alignedRight, rect);
                    return;
                }
                DrawSlantedStackedNegative(textLayout, -angle, alignment, alignedLeft, alignedRight, rect);
                return;
            }
            if (angle == 0)
            {
                // At 0 the text side gives the horizontal placement, while Below puts the text at
                // the top of rect and Above at its bottom.
                HorizontalPlacement horizontal = alignedLeft ? HorizontalPlacement.Left
                    : alignedRight ? HorizontalPlacement.Right : HorizontalPlacement.Center;
                VerticalPlacement vertical = IsBelowAlignment(alignment) ? VerticalPlacement.Top
                    : IsAboveAlignment(alignment) ? VerticalPlacement.Bottom : VerticalPlacement.Middle;
                DrawHorizontalText(textLayout, horizontal, vertical, rect);
                return;
            }
            if (angle >= 90)
            {
                // At 90 or beyond the mapping mirrors the counterclockwise case: Below goes Right,
                // Above goes Left, and left-flush text goes to the top.
                HorizontalPlacement horizontal = IsBelowAlignment(alignment) ? HorizontalPlacement.Right
                    : IsAboveAlignment(alignment) ? HorizontalPlacement.Left : HorizontalPlacement.Center;
                VerticalPlacement vertical = alignedLeft ? VerticalPlacement.Top
                    : alignedRight ? VerticalPlacement.Bottom : VerticalPlacement.Middle;
                DrawVerticalTextClockwise(textLayout, horizontal, vertical, rect);
                return;
            }
            if (!verticalStacking)
            {
                DrawSlantedPositive(textLayout, angle, alignment, alignedLeft, alignedRight, rect);
                return;
            }
            DrawSlantedStackedPositive(textLayout, angle, alignment, alignedLeft, alignedRight, rect);
        }

        /// <summary>
        /// Glyph-drawing entry points; the base class delegates them to GlyphsRenderer with this
        /// surface, and backends may override them.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void DrawGlyphs(Font font, ushort[] glyphs, float[] glyphAdvances, string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
        {
            GlyphsRenderer.DrawGlyphs(this, font, glyphs, glyphAdvances, glyphUtf16, length, color, matrix);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void DrawGlyphs(CffTable font, ushort[] glyphs, float[] glyphAdvances, string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
        {
            GlyphsRenderer.DrawGlyphs(this, font, glyphs, glyphAdvances, glyphUtf16, length, color, matrix);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void DrawGlyphs(Type1Font font, ushort[] glyphs, float[] glyphAdvances, string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
        {
            GlyphsRenderer.DrawGlyphs(this, font, glyphs, glyphAdvances, glyphUtf16, length, color, matrix);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void DrawVertGlyphs(Font font, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[] glyphVy, string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
        {
            GlyphsRenderer.DrawVertGlyphs(this, font, glyphs, glyphAdvances, glyphVx, glyphVy, glyphUtf16, length, color, matrix);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void DrawVertGlyphs(CffTable font, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[] glyphVy, string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
        {
            GlyphsRenderer.DrawVertGlyphs(this, font, glyphs, glyphAdvances, glyphVx, glyphVy, glyphUtf16, length, color, matrix);
        }

        /// <summary>
        /// Sanitizes the caller's glyph array in place, then builds a path from the glyph outlines;
        /// the caller owns the returned path.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IPath CreateGlyphsPath(Font font, ushort[] glyphs, float[] glyphAdvances, int length)
        {
            SanitizeGlyphs(font, glyphs, length);
            IPath path = CreatePath();
            GlyphsRenderer.BuildGlyphsPath(path, font, glyphs, glyphAdvances, length);
            return path;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IPath CreateGlyphsPath(CffTable font, ushort[] glyphs, float[] glyphAdvances, int length)
        {
            SanitizeGlyphs(font, glyphs, length);
            IPath path = CreatePath();
            GlyphsRenderer.BuildGlyphsPath(path, font, glyphs, glyphAdvances, length);
            return path;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IPath CreateGlyphsPath(Type1Font font, ushort[] glyphs, float[] glyphAdvances, int length)
        {
            SanitizeGlyphs(font, glyphs, length);
            IPath path = CreatePath();
            GlyphsRenderer.BuildGlyphsPath(path, font, glyphs, glyphAdvances, length);
            return path;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IPath CreateVertGlyphsPath(Font font, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[] glyphVy, int length)
        {
            SanitizeGlyphs(font, glyphs, length);
            IPath path = CreatePath();
            GlyphsRenderer.BuildVertGlyphsPath(path, font, glyphs, glyphAdvances, glyphVx, glyphVy, length);
            return path;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IPath CreateVertGlyphsPath(CffTable font, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[] glyphVy, int length)
        {
            SanitizeGlyphs(font, glyphs, length);
            IPath path = CreatePath();
            GlyphsRenderer.BuildVertGlyphsPath(path, font, glyphs, glyphAdvances, glyphVx, glyphVy, length);
            return path;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IPath CreateVertGlyphsPath(Type1Font font, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[] glyphVy, int length)
        {
            SanitizeGlyphs(font, glyphs, length);
            IPath path = CreatePath();
            GlyphsRenderer.BuildVertGlyphsPath(path, font, glyphs, glyphAdvances, glyphVx, glyphVy, length);
            return path;
        }

        /// <summary>
        /// Replaces, in place, every id among the first length entries that is not below the font's
        /// glyph count with glyph 0. Example: with 100 glyphs, id 100 becomes 0 while id 99 stays.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void SanitizeGlyphs(Font font, ushort[] glyphs, int length)
        {
            int glyphCount = font.NumGlyphs;
            for (int i = 0; i < length; i++)
            {
                if (glyphs[i] >= glyphCount)
                    glyphs[i] = 0;
            }
        }

        /// <summary>
        /// Same check, against the number of CharStrings, substituting the notdef id found below
        /// instead of 0.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void SanitizeGlyphs(CffTable font, ushort[] glyphs, int length)
        {
            ushort notdef;
            // Fallback order: the glyph named .notdef, then the glyph for code 0, then whatever
            // GetRenrevo(0) returns.
            if (!font.TryGetRENREVO(".notdef", out notdef) && !font.TryGetRENREVO((ushort)0, out notdef))
                notdef = font.GetRenrevo(0);
            int glyphCount = font.CharStrings.Length;
            for (int i = 0; i < length; i++)
            {
                if (glyphs[i] >= glyphCount)
                    glyphs[i] = notdef;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void SanitizeGlyphs(Type1Font font, ushort[] glyphs, int length)
        {
            ushort notdef;
            // If the font has no .notdef entry, TryGetValue leaves notdef at 0.
            font.GlyphIds.TryGetValue(".notdef", out notdef);
            int glyphCount = font.CharStrings.Length;
            for (int i = 0; i < length; i++)
            {
                if (glyphs[i] >= glyphCount)
                    glyphs[i] = notdef;
            }
        }

        /// <summary>
        /// The base class reports no optional features.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual GcGraphicsFeatures Features
        {
            get { return GcGraphicsFeatures.None; }
        }

        /// <summary>
        /// Assigning the current mode is ignored, so only real changes reach SetBlendMode.
        /// </summary>
        public BlendMode BlendMode
        {
            get { return GetBlendMode(); }
            set
            {
                if (GetBlendMode() == value)
                    return;
                SetBlendMode(value);
            }
        }

        public InterpolationMode InterpolationMode
        {
            get { return GetInterpolationMode(); }
            // Assigning the current interpolation mode is ignored in the same way, so only real
            // changes reach SetInterpolationMode.
            set
            {
                if (GetInterpolationMode() == value)
                    return;
                SetInterpolationMode(value);
            }
        }

        /// <summary>
        /// The base class reports true; backends override it with false when an image must stay
        /// alive after the draw call.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool ImageCanBeDisposedAfterDrawing
        {
            get { return true; }
        }

        public bool Disposed
        {
            get { return disposed; }
        }

        /// <summary>
        /// The base class reports no surface resolution.
        /// </summary>
        public virtual float? SurfaceResolution
        {
            get { return null; }
        }

        public bool DrawTextAsPath
        {
            get { return drawTextAsPath; }
            set { drawTextAsPath = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool TextAsPathByDefault
        {
            get { return false; }
        }

        public FontCollection FontCollection
        {
            get { return fontCollection; }
            set { fontCollection = value; }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal Matrix3x2 GetTransformInternal()
        {
            return Transform;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetTransformInternal(Matrix3x2 transform)
        {
            Transform = transform;
        }

        /// <summary>
        /// Static: setting it changes the value for every instance.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static float GlyphScale
        {
            get { return glyphScale; }
            set { glyphScale = value; }
        }

        /// <summary>
        /// Splits a nine-way alignment into a horizontal and a vertical placement; any value not
        /// listed, which includes middle-center, gives Center and Middle.
        /// </summary>
        private static (HorizontalPlacement, VerticalPlacement) GetPlacement(RotatedTextAlignment alignment)
        {
            switch (alignment)
            {
                case RotatedTextAlignment.TopLeft:
                    return (HorizontalPlacement.Left, VerticalPlacement.Top);
                case RotatedTextAlignment.TopRight:
                    return (HorizontalPlacement.Right, VerticalPlacement.Top);
                case RotatedTextAlignment.TopCenter:
                    return (HorizontalPlacement.Center, VerticalPlacement.Top);
                case RotatedTextAlignment.BottomLeft:
                    return (HorizontalPlacement.Left, VerticalPlacement.Bottom);
                case RotatedTextAlignment.BottomRight:
                    return (HorizontalPlacement.Right, VerticalPlacement.Bottom);
                case RotatedTextAlignment.BottomCenter:
                    return (HorizontalPlacement.Center, VerticalPlacement.Bottom);
                case RotatedTextAlignment.MiddleLeft:
                    return (HorizontalPlacement.Left, VerticalPlacement.Middle);
                case RotatedTextAlignment.MiddleRight:
                    return (HorizontalPlacement.Right, VerticalPlacement.Middle);
                default:
                    return (HorizontalPlacement.Center, VerticalPlacement.Middle);
            }
        }

        /// <summary>
        /// Reports which side the lines are flush with. Center and Distributed give neither;
        /// otherwise left-to-right text is flush right only for Trailing and flush left for every
        /// other alignment, and right-to-left text is the mirror image. Example: right-to-left text
        /// with Leading gives (false, true).
        /// </summary>
        private static (bool, bool) GetTextSides(TextLayout layout)
        {
            bool left = false;
            bool right = false;
            TextAlignment alignment = layout.TextAlignment;
            if (alignment != TextAlignment.Center && alignment != TextAlignment.Distributed)
            {
                if (!layout.RightToLeft)
                {
                    if (alignment == TextAlignment.Trailing)
                        right = true;
                    else
                        left = true;
                }
                else if (alignment == TextAlignment.Trailing)
                {
                    left = true;
                }
                else
                {
                    right = true;
                }
            }
            return (left, right);
        }

        /// <summary>
        /// Clears constraints so the rotation code can set width, height and flow itself; this
        /// overwrites the caller's layout settings.
        /// </summary>
        private static void ResetLayout(TextLayout layout)
        {
            layout.MaxWidth = null;
            layout.MaxHeight = null;
            layout.FlowDirection = FlowDirection.HorizontalTopToBottom;
            layout.CanSkipFirstLineWithIndentation = false;
            layout.ObjectRects = null;
            layout.ParagraphAlignment = ParagraphAlignment.Near;
            layout.MarginLeft = 0f;
            layout.MarginRight = 0f;
            layout.MarginTop = 0f;
            layout.MarginBottom = 0f;
            layout.ColumnWidth = null;
            layout.RowHeight = null;
        }

        /// <summary>
        /// Finds the first and last lines that carry glyph runs; returns false when no line has
        /// any, in which case callers draw nothing or return an empty rectangle.
        /// </summary>
        private static bool TryGetGlyphLines(IReadOnlyList<TextLine> lines, out TextLine first, out TextLine last)
        {
            int count = lines.Count;
            int start = 0;
            while (start < count && lines[start].GlyphRuns == null)
                start++;
            if (start == count)
            {
                first = null;
                last = null;
                return false;
            }
            int end = count - 1;
            // The backward scan cannot run past start, because the forward scan already found a
            // line with glyph runs there.
            while (lines[end].GlyphRuns == null)
                end--;
            first = lines[start];
            last = lines[end];
            return true;
        }

        /// <summary>
        /// Lays the text out in columns as tall as rect: counterclockwise uses left-to-right column
        /// order with sideways text turned counterclockwise, clockwise uses right-to-left order.
        /// </summary>
        private static void LayoutVertical(TextLayout layout, RectangleF rect, bool counterclockwise)
        {
            layout.MaxHeight = rect.Height;
            layout.FlowDirection = counterclockwise ? FlowDirection.VerticalLeftToRight : FlowDirection.VerticalRightToLeft;
            layout.RotateSidewaysCounterclockwise = counterclockwise;
            layout.PerformLayout(false);
        }

        /// <summary>
        /// Wraps at rect's width, then aligns a box running from the first glyph line's top to the
        /// last glyph line's bottom, with the layout's content x and content width.
        /// </summary>
        private void DrawHorizontalText(TextLayout layout, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            layout.MaxWidth = rect.Width;
            layout.PerformLayout(false);
            TextLine first, last;
            if (!TryGetGlyphLines(layout.Lines, out first, out last))
                return;
            float top = first.Position;
            float bottom = last.BottomEdge;
            DrawLayoutAligned(layout, horizontal, vertical, layout.ContentX, top, layout.ContentWidth, bottom - top, rect);
        }

        /// <summary>
        /// With right-to-left columns the first line is the rightmost, so the box runs from the
        /// last line's position to the first line's right edge.
        /// </summary>
        private void DrawVerticalTextClockwise(TextLayout layout, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            LayoutVertical(layout, rect, false);
            TextLine first, last;
            if (!TryGetGlyphLines(layout.Lines, out first, out last))
                return;
            float right = first.RightEdge;
            float left = last.Position;
            DrawLayoutAligned(layout, horizontal, vertical, left, layout.ContentY, right - left, layout.ContentHeight, rect);
        }

        /// <summary>
        /// With left-to-right columns the first line is the leftmost, so the box runs from its
        /// position to the last line's right edge.
        /// </summary>
        private void DrawVerticalTextCounterclockwise(TextLayout layout, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            LayoutVertical(layout, rect, true);
            TextLine first, last;
            if (!TryGetGlyphLines(layout.Lines, out first, out last))
                return;
            float left = first.Position;
            float right = last.RightEdge;
            DrawLayoutAligned(layout, horizontal, vertical, left, layout.ContentY, right - left, layout.ContentHeight, rect);
        }

        /// <summary>
        /// Finds where the content box goes, then subtracts the content's offset within the layout
        /// so the layout origin is placed where the content box must start.
        /// </summary>
        private void DrawLayoutAligned(TextLayout layout, HorizontalPlacement horizontal, VerticalPlacement vertical, float contentX, float contentY, float contentWidth, float contentHeight, RectangleF rect)
        {
            RectangleF bounds = AlignBounds(horizontal, vertical, contentWidth, contentHeight, rect);
            DrawTextLayout(layout, new PointF(bounds.X - contentX, bounds.Y - contentY));
        }

        /// <summary>
        /// The Measure helpers repeat the layout and box computation of the matching Draw helper
        /// and return the aligned rectangle instead of drawing.
        /// </summary>
        private static RectangleF MeasureHorizontalText(TextLayout layout, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            layout.MaxWidth = rect.Width;
            layout.PerformLayout(false);
            TextLine first, last;
            if (!TryGetGlyphLines(layout.Lines, out first, out last))
                return RectangleF.Empty;
            float top = first.Position;
            float bottom = last.BottomEdge;
            return AlignBounds(horizontal, vertical, layout.ContentWidth, bottom - top, rect);
        }

        private static RectangleF MeasureVerticalTextClockwise(TextLayout layout, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            LayoutVertical(layout, rect, false);
            TextLine first, last;
            if (!TryGetGlyphLines(layout.Lines, out first, out last))
                return RectangleF.Empty;
            float right = first.RightEdge;
            float left = last.Position;
            return AlignBounds(horizontal, vertical, right - left, layout.ContentHeight, rect);
        }

        private static RectangleF MeasureVerticalTextCounterclockwise(TextLayout layout, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            LayoutVertical(layout, rect, true);
            TextLine first, last;
            if (!TryGetGlyphLines(layout.Lines, out first, out last))
                return RectangleF.Empty;
            float left = first.Position;
            float right = last.RightEdge;
            return AlignBounds(horizontal, vertical, right - left, layout.ContentHeight, rect);
        }

        /// <summary>
        /// Places a width × height box inside rect. Example: rect (0, 0, 100, 50) with width 40,
        /// height 10 and Center/Middle gives (30, 20, 40, 10); a box larger than rect gets a
        /// negative offset and overhangs it.
        /// </summary>
        private static RectangleF AlignBounds(HorizontalPlacement horizontal, VerticalPlacement vertical, float width, float height, RectangleF rect)
        {
            float x = rect.X;
            if (horizontal == HorizontalPlacement.Right)
                x += rect.Width - width;
            else if (horizontal == HorizontalPlacement.Center)
                x += (rect.Width - width) * 0.5f;
            float y = rect.Y;
            if (vertical == VerticalPlacement.Bottom)
                y += rect.Height - height;
            else if (vertical == VerticalPlacement.Middle)
                y += (rect.Height - height) * 0.5f;
            return new RectangleF(x, y, width, height);
        }

        /// <summary>
        /// Rotated text at negative angles without stacking (angle is the magnitude). The text is
        /// split into pieces each starting with one fitted line; each line is turned so it rises
        /// from rect's bottom-left corner, with successive lines moving right. The bounding box of
        /// all turned lines is then aligned in rect.
        /// </summary>
        private void DrawRotatedNegative(TextLayout layout, int angle, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            double radians = Math.PI * angle / 180d;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);
            List<TextLayout> layouts = new List<TextLayout>();
            // Each line must fit rect's height: a line of length L and height h turned by the
            // angle spans L·sin + h·cos vertically. Nothing is drawn when the text cannot be split
            // this way.
            if (!SplitForRotation(layouts, layout, rect.Height, sin, cos))
                return;
            int count = layouts.Count;
            PointF[] origins = new PointF[count];
            layout = layouts[0];
            TextLine line = GetFirstSectionLine(layout);
            LineSection section = line.Sections[0];
            // start and end bound the content along the line; height is the line's thickness
            // across it.
            float start = section.ContentOffset;
            float end = section.ContentLength + start;
            float height = line.Height;
            // offset runs from the piece's layout origin to the bottom of its first line; moving
            // the origin back by it along the turned y-axis puts that line's bottom edge through
            // the anchor.
            float offset = line.Position + height;
            float originX = rect.X;
            float originY = rect.Bottom;
            // The first anchor is rect's bottom-left corner; under a rotation by minus the angle
            // the layout's y-axis points along (sin, cos).
            origins[0] = new PointF(originX - offset * sin, originY - offset * cos);
            // The box collects the four corners of each turned line box, from start to end along
            // the line and over its height, in page coordinates.
            float minX = originX - height * sin + start * cos;
            float minY = originY - height * cos - end * sin;
            float maxX = originX + end * cos;
            float maxY = originY - start * sin;
            for (int i = 1; i < count; i++)
            {
                // gap is what remains of the previous piece's height after its first line bottom,
                // up to the cut that SplitForRotation made at the next line's position.
                float gap = layout.MaxHeight.Value - offset;
                layout = layouts[i];
                line = GetFirstSectionLine(layout);
                section = line.Sections[0];
                start = section.ContentOffset;
                end = section.ContentLength + start;
                height = line.Height;
                offset = line.Position + height;
                originX += (offset + gap) / sin;
                origins[i] = new PointF(originX - offset * sin, originY - offset * cos);
                minX = Math.Min(minX, originX - height * sin + start * cos);
                minY = Math.Min(minY, originY - height * cos - end * sin);
                maxX = Math.Max(maxX, originX + end * cos);
                maxY = Math.Max(maxY, originY - start * sin);
            }
            // Negative angles draw under a rotation by minus the radians.
            DrawRotatedLayouts(layouts, origins, horizontal, vertical, -(float)radians, minX, minY, maxX, maxY, rect);
        }

        /// <summary>
        /// Rotated text at positive angles without stacking: lines hang from rect's top-right
        /// corner and successive lines move left. Here offset is the first line's top, not its
        /// bottom, because under a positive rotation the layout's y-axis points along (-sin, cos).
        /// </summary>
        private void DrawRotatedPositive(TextLayout layout, int angle, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            double radians = Math.PI * angle / 180d;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);
            List<TextLayout> layouts = new List<TextLayout>();
            if (!SplitForRotation(layouts, layout, rect.Height, sin, cos))
                return;
            int count = layouts.Count;
            PointF[] origins = new PointF[count];
            layout = layouts[0];
            TextLine line = GetFirstSectionLine(layout);
            LineSection section = line.Sections[0];
            float start = section.ContentOffset;
            float end = section.ContentLength + start;
            float height = line.Height;
            float offset = line.Position;
            float originX = rect.Right;
            float originY = rect.Y;
            // Moving back by offset along the turned y-axis puts the first line's top edge through
            // rect's top-right corner.
            origins[0] = new PointF(originX + offset * sin, originY - offset * cos);
            float minX = originX - height * sin + start * cos;
            float minY = originY + start * sin;
            float maxX = originX + end * cos;
            float maxY = originY + end * sin + height * cos;
            for (int i = 1; i < count; i++)
            {
                float gap = layout.MaxHeight.Value - offset;
                layout = layouts[i];
                line = GetFirstSectionLine(layout);
                section = line.Sections[0];
                start = section.ContentOffset;
                end = section.ContentLength + start;
                height = line.Height;
                offset = line.Position;
                // Each further piece moves left by its spacing divided by sin, the mirror of the
                // negative case.
                originX -= (offset + gap) / sin;
                origins[i] = new PointF(originX + offset * sin, originY - offset * cos);
                minX = Math.Min(minX, originX - height * sin + start * cos);
                minY = Math.Min(minY, originY + start * sin);
                maxX = Math.Max(maxX, originX + end * cos);
                maxY = Math.Max(maxY, originY + end * sin + height * cos);
            }
            DrawRotatedLayouts(layouts, origins, horizontal, vertical, (float)radians, minX, minY, maxX, maxY, rect);
        }

        /// <summary>
        /// Stacked rotated text at negative angles: each line must fit rect's width, spanning L·cos
        /// + h·sin horizontally; lines start at rect's top-left corner and stack downward.
        /// </summary>
        private void DrawRotatedStackedNegative(TextLayout layout, int angle, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            double radians = Math.PI * angle / 180d;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);
            List<TextLayout> layouts = new List<TextLayout>();
            if (!SplitForRotation(layouts, layout, rect.Width, cos, sin))
                return;
            int count = layouts.Count;
            PointF[] origins = new PointF[count];
            layout = layouts[0];
            TextLine line = GetFirstSectionLine(layout);
            LineSection section = line.Sections[0];
            float start = section.ContentOffset;
            float end = section.ContentLength + start;
            float height = line.Height;
            float offset = line.Position;
            float originX = rect.X;
            float originY = rect.Y;
            origins[0] = new PointF(originX - offset * sin, originY - offset * cos);
            float minX = originX + start * cos;
            float minY = originY - end * sin;
            float maxX = originX + end * cos + height * sin;
            float maxY = originY - start * sin + height * cos;
            for (int i = 1; i < count; i++)
            {
                float gap = layout.MaxHeight.Value - offset;
                layout = layouts[i];
                line = GetFirstSectionLine(layout);
                section = line.Sections[0];
                start = section.ContentOffset;
                end = section.ContentLength + start;
                height = line.Height;
                offset = line.Position;
                // Stacked lines move down the left side: a perpendicular spacing d becomes d / cos
                // along y.
                originY += (offset + gap) / cos;
                origins[i] = new PointF(originX - offset * sin, originY - offset * cos);
                minX = Math.Min(minX, originX + start * cos);
                minY = Math.Min(minY, originY - end * sin);
                maxX = Math.Max(maxX, originX + end * cos + height * sin);
                maxY = Math.Max(maxY, originY - start * sin + height * cos);
            }
            DrawRotatedLayouts(layouts, origins, horizontal, vertical, -(float)radians, minX, minY, maxX, maxY, rect);
        }

        /// <summary>
        /// Stacked rotated text at positive angles: same width fit and downward stacking, with the
        /// first line's bottom used as offset because of the positive rotation's direction.
        /// </summary>
        private void DrawRotatedStackedPositive(TextLayout layout, int angle, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            double radians = Math.PI * angle / 180d;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);
            List<TextLayout> layouts = new List<TextLayout>();
            if (!SplitForRotation(layouts, layout, rect.Width, cos, sin))
                return;
            int count = layouts.Count;
            PointF[] origins = new PointF[count];
            layout = layouts[0];
            TextLine line = GetFirstSectionLine(layout);
            LineSection section = line.Sections[0];
            float start = section.ContentOffset;
            float end = section.ContentLength + start;
            float height = line.Height;
            float offset = line.Position + height;
            float originX = rect.X;
            float originY = rect.Y;
            origins[0] = new PointF(originX + offset * sin, originY - offset * cos);
            float minX = originX + start * cos;
            float minY = originY - height * cos + start * sin;
            float maxX = originX + end * cos + height * sin;
            float maxY = originY + end * sin;
            for (int i = 1; i < count; i++)
            {
                float gap = layout.MaxHeight.Value - offset;
                layout = layouts[i];
                line = GetFirstSectionLine(layout);
                section = line.Sections[0];
                start = section.ContentOffset;
                end = section.ContentLength + start;
                height = line.Height;
                offset = line.Position + height;
                originY += (offset + gap) / cos;
                origins[i] = new PointF(originX + offset * sin, originY - offset * cos);
                minX = Math.Min(minX, originX + start * cos);
                minY = Math.Min(minY, originY - height * cos + start * sin);
                maxX = Math.Max(maxX, originX + end * cos + height * sin);
                maxY = Math.Max(maxY, originY + end * sin);
            }
            DrawRotatedLayouts(layouts, origins, horizontal, vertical, (float)radians, minX, minY, maxX, maxY, rect);
        }

        /// <summary>
        /// Shifts the bounding box, already in page coordinates, to the requested placement: Left
        /// puts minX on rect.X, Right puts maxX on rect.Right, Center puts the box midpoint on
        /// rect's midpoint, and the same rules apply vertically. Then every piece is drawn with
        /// that shift.
        /// </summary>
        private void DrawRotatedLayouts(List<TextLayout> layouts, PointF[] origins, HorizontalPlacement horizontal, VerticalPlacement vertical, float angle, float minX, float minY, float maxX, float maxY, RectangleF rect)
        {
            float dx = rect.X;
            if (horizontal == HorizontalPlacement.Left)
                dx -= minX;
            else if (horizontal == HorizontalPlacement.Right)
                dx += rect.Width - maxX;
            else
                dx += (rect.Width - maxX - minX) * 0.5f;
            float dy = rect.Y;
            if (vertical == VerticalPlacement.Top)
                dy -= minY;
            else if (vertical == VerticalPlacement.Bottom)
                dy += rect.Height - maxY;
            else
                dy += (rect.Height - maxY - minY) * 0.5f;
            DrawLayoutsRotated(layouts, origins, angle, dx, dy);
        }

        /// <summary>
        /// Measuring counterpart of DrawRotatedNegative: same geometry without origins, returning
        /// the box size aligned in rect. The method is static, yet SplitForRotation still changes
        /// the layout passed in.
        /// </summary>
        private static RectangleF MeasureRotatedNegative(TextLayout layout, int angle, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            double radians = Math.PI * angle / 180d;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);
            List<TextLayout> layouts = new List<TextLayout>();
            if (!SplitForRotation(layouts, layout, rect.Height, sin, cos))
                return RectangleF.Empty;
            layout = layouts[0];
            TextLine line = GetFirstSectionLine(layout);
            LineSection section = line.Sections[0];
            float start = section.ContentOffset;
            float end = section.ContentLength + start;
            float height = line.Height;
            float offset = line.Position + height;
            float originX = rect.X;
            float originY = rect.Bottom;
            float minX = originX - height * sin + start * cos;
            float minY = originY - height * cos - end * sin;
            float maxX = originX + end * cos;
            float maxY = originY - start * sin;
            for (int count = layouts.Count, i = 1; i < count; i++)
            {
                float gap = layout.MaxHeight.Value - offset;
                layout = layouts[i];
                line = GetFirstSectionLine(layout);
                section = line.Sections[0];
                start = section.ContentOffset;
                end = section.ContentLength + start;
                height = line.Height;
                offset = line.Position + height;
                originX += (offset + gap) / sin;
                minX = Math.Min(minX, originX - height * sin + start * cos);
                minY = Math.Min(minY, originY - height * cos - end * sin);
                maxX = Math.Max(maxX, originX + end * cos);
                maxY = Math.Max(maxY, originY - start * sin);
            }
            return AlignBounds(horizontal, vertical, maxX - minX, maxY - minY, rect);
        }

        /// <summary>
        /// Measuring counterpart of DrawRotatedPositive, with the same anchor at rect's top-right
        /// corner.
        /// </summary>
        private static RectangleF MeasureRotatedPositive(TextLayout layout, int angle, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            double radians = Math.PI * angle / 180d;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);
            List<TextLayout> layouts = new List<TextLayout>();
            if (!SplitForRotation(layouts, layout, rect.Height, sin, cos))
                return RectangleF.Empty;
            layout = layouts[0];
            TextLine line = GetFirstSectionLine(layout);
            LineSection section = line.Sections[0];
            float start = section.ContentOffset;
            float end = section.ContentLength + start;
            float height = line.Height;
            float offset = line.Position;
            float originX = rect.Right;
            float originY = rect.Y;
            float minX = originX - height * sin + start * cos;
            float minY = originY + start * sin;
            float maxX = originX + end * cos;
            float maxY = originY + end * sin + height * cos;
            for (int count = layouts.Count, i = 1; i < count; i++)
            {
                float gap = layout.MaxHeight.Value - offset;
                layout = layouts[i];
                line = GetFirstSectionLine(layout);
                section = line.Sections[0];
                start = section.ContentOffset;
                end = section.ContentLength + start;
                height = line.Height;
                offset = line.Position;
                originX -= (offset + gap) / sin;
                minX = Math.Min(minX, originX - height * sin + start * cos);
                minY = Math.Min(minY, originY + start * sin);
                maxX = Math.Max(maxX, originX + end * cos);
                maxY = Math.Max(maxY, originY + end * sin + height * cos);
            }
            return AlignBounds(horizontal, vertical, maxX - minX, maxY - minY, rect);
        }

        /// <summary>
        /// Measuring counterpart of DrawRotatedStackedNegative, fitting lines to rect's width.
        /// </summary>
        private static RectangleF MeasureRotatedStackedNegative(TextLayout layout, int angle, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            double radians = Math.PI * angle / 180d;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);
            List<TextLayout> layouts = new List<TextLayout>();
            if (!SplitForRotation(layouts, layout, rect.Width, cos, sin))
                return RectangleF.Empty;
            layout = layouts[0];
            TextLine line = GetFirstSectionLine(layout);
            LineSection section = line.Sections[0];
            float start = section.ContentOffset;
            float end = section.ContentLength + start;
            float height = line.Height;
            float offset = line.Position;
            float originX = rect.X;
            float originY = rect.Y;
            float minX = originX + start * cos;
            float minY = originY - end * sin;
            float maxX = originX + end * cos + height * sin;
            float maxY = originY - start * sin + height * cos;
            for (int count = layouts.Count, i = 1; i < count; i++)
            {
                float gap = layout.MaxHeight.Value - offset;
                layout = layouts[i];
                line = GetFirstSectionLine(layout);
                section = line.Sections[0];
                start = section.ContentOffset;
                end = section.ContentLength + start;
                height = line.Height;
                offset = line.Position;
                originY += (offset + gap) / cos;
                minX = Math.Min(minX, originX + start * cos);
                minY = Math.Min(minY, originY - end * sin);
                maxX = Math.Max(maxX, originX + end * cos + height * sin);
                maxY = Math.Max(maxY, originY - start * sin + height * cos);
            }
            return AlignBounds(horizontal, vertical, maxX - minX, maxY - minY, rect);
        }

        /// <summary>
        /// Measuring counterpart of DrawRotatedStackedPositive.
        /// </summary>
        private static RectangleF MeasureRotatedStackedPositive(TextLayout layout, int angle, HorizontalPlacement horizontal, VerticalPlacement vertical, RectangleF rect)
        {
            double radians = Math.PI * angle / 180d;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);
            List<TextLayout> layouts = new List<TextLayout>();
            if (!SplitForRotation(layouts, layout, rect.Width, cos, sin))
                return RectangleF.Empty;
            layout = layouts[0];
            TextLine line = GetFirstSectionLine(layout);
            LineSection section = line.Sections[0];
            float start = section.ContentOffset;
            float end = section.ContentLength + start;
            float height = line.Height;
            float offset = line.Position + height;
            float originX = rect.X;
            float originY = rect.Y;
            float minX = originX + start * cos;
            float minY = originY - height * cos + start * sin;
            float maxX = originX + end * cos + height * sin;
            float maxY = originY + end * sin;
            for (int count = layouts.Count, i = 1; i < count; i++)
            {
                float gap = layout.MaxHeight.Value - offset;
                layout = layouts[i];
                line = GetFirstSectionLine(layout);
                section = line.Sections[0];
                start = section.ContentOffset;
                end = section.ContentLength + start;
                height = line.Height;
                offset = line.Position + height;
                originY += (offset + gap) / cos;
                minX = Math.Min(minX, originX + start * cos);
                minY = Math.Min(minY, originY - height * cos + start * sin);
                maxX = Math.Max(maxX, originX + end * cos + height * sin);
                maxY = Math.Max(maxY, originY + end * sin);
            }
            return AlignBounds(horizontal, vertical, maxX - minX, maxY - minY, rect);
        }

        /// <summary>
        /// Turns a slanted alignment into a shift along the axis the lines are laid along. Edge
        /// values are where the first and last lines' slanted boundaries meet one side of rect,
        /// Shifted values where they meet the opposite side. Below aligns the first line with
        /// nearEdge, Above the last line with farEdge, and the center cases return a
        /// half-difference to which callers add rect's origin. Example: span 100, firstShifted 10
        /// and lastShifted 50 give 20 for CenterInsideOutside. Unknown values give 0.
        /// </summary>
        private static float GetSlantedOffset(SlantedTextAlignment alignment, float nearEdge, float farEdge, float span, float firstEdge, float firstShifted, float lastEdge, float lastShifted)
        {
            switch (alignment)
            {
                case SlantedTextAlignment.BelowRotatedInside:
                    return nearEdge - firstShifted;
                case SlantedTextAlignment.BelowRotatedOutside:
                    return nearEdge - firstEdge;
                case SlantedTextAlignment.AboveRotatedInside:
                    return farEdge - lastEdge;
                case SlantedTextAlignment.AboveRotatedOutside:
                    return farEdge - lastShifted;
                case SlantedTextAlignment.CenterInsideOutside:
                    return (span - firstShifted - lastShifted) * 0.5f;
                case SlantedTextAlignment.CenterOutsideInside:
                    return (span - firstEdge - lastEdge) * 0.5f;
                default:
                    return 0f;
            }
        }

        private static bool IsCenterSlanted(SlantedTextAlignment alignment)
        {
            return alignment == SlantedTextAlignment.CenterInsideOutside || alignment == SlantedTextAlignment.CenterOutsideInside;
        }

        /// <summary>
        /// Slanted text at negative angles without stacking: each line leans across the full height
        /// of rect and lines sit side by side along x. firstEdge, firstShifted, lastEdge and
        /// lastShifted record where the group of lines begins and ends at rect's top and at its
        /// bottom, and GetSlantedOffset turns the alignment into an x shift.
        /// </summary>
        private void DrawSlantedNegative(TextLayout layout, int angle, SlantedTextAlignment alignment, bool alignedLeft, bool alignedRight, RectangleF rect)
        {
            double radians = Math.PI * angle / 180d;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);
            List<TextLayout> layouts = new List<TextLayout>();
            if (!SplitForRotation(layouts, layout, rect.Height, sin, cos))
                return;
            int count = layouts.Count;
            PointF[] origins = new PointF[count];
            layout = layouts[0];
            TextLine line = GetFirstSectionLine(layout);
            float height = line.Height;
            float position = line.Position;
            float lineBottom = position + height;
            // cot turns a height into horizontal run at this angle, so shift is how far a slanted
            // line moves in x from rect's top to its bottom. Example: at 45° with rect height 50,
            // shift is 50.
            float cot = cos / sin;
            float shift = rect.Height * cot;
            float x = rect.X;
            float y = rect.Y;
            float bottomX = x - shift;
            float bottomY = rect.Bottom;
            float firstEdge = x;
            float firstShifted = bottomX;
            float lastEdge, lastShifted;
            if (alignedLeft)
            {
                // Left-flush lines start at rect's bottom. Moving right by height / sin steps over
                // the first line's thickness so its top side meets the bottom at firstShifted, and
                // the origin puts the line's bottom at its layout x origin onto (bottomX,
                // bottomY).
                bottomX += height / sin;
                origins[0] = new PointF(bottomX - lineBottom * sin, bottomY - lineBottom * cos);
                for (int i = 1; i < count; i++)
                {
                    float gap = layout.MaxHeight.Value - lineBottom;
                    layout = layouts[i];
                    line = GetFirstSectionLine(layout);
                    lineBottom = line.Position + line.Height;
                    bottomX += (lineBottom + gap) / sin;
                    origins[i] = new PointF(bottomX - lineBottom * sin, bottomY - lineBottom * cos);
                }
                // bottomX now holds the last line's bottom-side position at rect's bottom; adding
                // shift gives the same side's position at rect's top.
                lastShifted = bottomX;
                lastEdge = bottomX + shift;
            }
            else if (alignedRight)
            {
                // Right-flush lines end at rect's top: the origin is chosen so the point at the
                // content's end on the line's top edge lands on (x, y).
                LineSection section = line.Sections[0];
                float extent = section.ContentLength + section.ContentOffset;
                origins[0] = new PointF(x - extent * cos - position * sin, y + extent * sin - position * cos);
                for (int i = 1; i < count; i++)
                {
                    float gap = layout.MaxHeight.Value - position;
                    layout = layouts[i];
                    line = GetFirstSectionLine(layout);
                    position = line.Position;
                    section = line.Sections[0];
                    extent = section.ContentLength + section.ContentOffset;
                    x += (position + gap) / sin;
                    origins[i] = new PointF(x - extent * cos - position * sin, y + extent * sin - position * cos);
                }
                // The last line's far side lies one line thickness, measured as height / sin in x,
                // beyond its anchor.
                lastEdge = x + line.Height / sin;
                lastShifted = lastEdge - shift;
            }
            else
            {
                // Centred lines: slantLength is the length of a slanted line across rect's height;
                // the part left after the line's thickness (height · cot) is halved and added to
                // half the content, so the content midpoint sits halfway along the usable slant.
                float slantLength = rect.Height / sin;
                LineSection section = line.Sections[0];
                float extent = section.ContentLength * 0.5f + section.ContentOffset;
                extent += (slantLength - height * cot) * 0.5f;
                origins[0] = new PointF(x - extent * cos - position * sin, y + extent * sin - position * cos);
                for (int i = 1; i < count; i++)
                {
                    float gap = layout.MaxHeight.Value - position;
                    layout = layouts[i];
                    line = GetFirstSectionLine(layout);
                    height = line.Height;
                    position = line.Position;
                    section = line.Sections[0];
                    extent = section.ContentLength * 0.5f + section.ContentOffset;
                    extent += (slantLength - height * cot) * 0.5f;
                    x += (position + gap) / sin;
                    origins[i] = new PointF(x - extent * cos - position * sin, y + extent * sin - position * cos);
                }
                lastEdge = x + height / sin;
                lastShifted = lastEdge - shift;
            }
            // For negative slants the near side is rect.X and the far side rect.Right.
            float offset = GetSlantedOffset(alignment, rect.X, rect.Right, rect.Width, firstEdge, firstShifted, lastEdge, lastShifted);
            if (IsCenterSlanted(alignment))
                offset += rect.X;
            // Only x is shifted; the vertical placement is fixed by the anchors.
            DrawLayoutsRotated(layouts, origins, -(float)radians, offset, 0f);
        }

        /// <summary>
        /// Slanted text at positive angles mirrors the negative case: lines start from rect's
        /// top-right corner and successive lines move left, and the near side is rect.Right.
        /// </summary>
        private void DrawSlantedPositive(TextLayout layout, int angle, SlantedTextAlignment alignment, bool alignedLeft, bool alignedRight, RectangleF rect)
        {
            double radians = Math.PI * angle / 180d;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);
            List<TextLayout> layouts = new List<TextLayout>();
            if (!SplitForRotation(layouts, layout, rect.Height, sin, cos))
                return;
            int count = layouts.Count;
            PointF[] origins = new PointF[count];
            layout = layouts[0];
            TextLine line = GetFirstSectionLine(layout);
            float height = line.Height;
            float position = line.Position;
            float lineBottom = position + height;
            float cot = cos / sin;
            float shift = rect.Height * cot;
            float x = rect.Right;
            float y = rect.Y;
            float bottomX = x + shift;
            float bottomY = rect.Bottom;
            float firstEdge = x;
            float firstShifted = bottomX;
            float lastEdge, lastShifted;
            if (alignedLeft)
            {
                // Left-flush lines start at the top: the origin puts the start of the line's top
                // edge on (x, y).
                origins[0] = new PointF(x + position * sin, y - position * cos);
                for (int i = 1; i < count; i++)
                {
                    float gap = layout.MaxHeight.Value - position;
                    layout = layouts[i];
                    line = GetFirstSectionLine(layout);
                    position = line.Position;
                    x -= (position + gap) / sin;
                    origins[i] = new PointF(x + position * sin, y - position * cos);
                }
                lastEdge = x - line.Height / sin;
                lastShifted = lastEdge + shift;
            }
            else if (alignedRight)
            {
                LineSection section = line.Sections[0];
                float extent = section.ContentLength + section.ContentOffset;
                // Right-flush lines end at rect's bottom: after stepping over the first line's
                // thickness, the origin puts the content's end on the line's bottom edge at
                // (bottomX, bottomY).
                bottomX -= height / sin;
                origins[0] = new PointF(bottomX - extent * cos + lineBottom * sin, bottomY - extent * sin - lineBottom * cos);
                for (int i = 1; i < count; i++)
                {
                    float gap = layout.MaxHeight.Value - lineBottom;
                    layout = layouts[i];
                    line = GetFirstSectionLine(layout);
                    lineBottom = line.Position + line.Height;
                    section = line.Sections[0];
                    extent = section.ContentLength + section.ContentOffset;
                    bottomX -= (lineBottom + gap) / sin;
                    origins[i] = new PointF(bottomX - extent * cos + lineBottom * sin, bottomY - extent * sin - lineBottom * cos);
                }
                lastShifted = bottomX;
                lastEdge = bottomX - shift;
            }
            else
            {
                // Centred lines use the same half-slant placement as the negative case, anchored
                // along rect's bottom.
                float slantLength = rect.Height / sin;
                LineSection section = line.Sections[0];
                float extent = section.ContentLength * 0.5f + section.ContentOffset;
                extent += (slantLength - height * cot) * 0.5f;
                bottomX -= height / sin;
                origins[0] = new PointF(bottomX - extent * cos + lineBottom * sin, bottomY - extent * sin - lineBottom * cos);
                for (int i = 1; i < count; i++)
                {
                    float gap = layout.MaxHeight.Value - lineBottom;
                    layout = layouts[i];
                    line = GetFirstSectionLine(layout);
                    height = line.Height;
                    lineBottom = line.Position + height;
                    section = line.Sections[0];
                    extent = section.ContentLength * 0.5f + section.ContentOffset;
                    extent += (slantLength - height * cot) * 0.5f;
                    bottomX -= (lineBottom + gap) / sin;
                    origins[i] = new PointF(bottomX - extent * cos + lineBottom * sin, bottomY - extent * sin - lineBottom * cos);
                }
                lastShifted = bottomX;
                lastEdge = bottomX - shift;
            }
            // For positive slants the near side is rect.Right and the far side rect.X.
            float offset = GetSlantedOffset(alignment, rect.Right, rect.X, rect.Width, firstEdge, firstShifted, lastEdge, lastShifted);
            if (IsCenterSlanted(alignment))
                offset += rect.X;
            DrawLayoutsRotated(layouts, origins, (float)radians, offset, 0f);
        }

        /// <summary>
        /// Stacked slanted text at negative angles: each line leans across rect's full width and
        /// lines stack downward; tan replaces cot, the shift is in y, and only y is moved at the
        /// end.
        /// </summary>
        private void DrawSlantedStackedNegative(TextLayout layout, int angle, SlantedTextAlignment alignment, bool alignedLeft, bool alignedRight, RectangleF rect)
        {
            double radians = Math.PI * angle / 180d;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);
            List<TextLayout> layouts = new List<TextLayout>();
            if (!SplitForRotation(layouts, layout, rect.Width, cos, sin))
                return;
            int count = layouts.Count;
            PointF[] origins = new PointF[count];
            layout = layouts[0];
            TextLine line = GetFirstSectionLine(layout);
            float height = line.Height;
            float position = line.Position;
            float lineBottom = position + height;
            float tan = sin / cos;
            // shift is how far a slanted line moves in y from rect's left side to its right side.
            // Example: at 30° and width 100, about 57.7.
            float shift = rect.Width * tan;
            float x = rect.X;
            float y = rect.Y;
            float rightX = rect.Right;
            float rightY = y - shift;
            float firstEdge = y;
            float firstShifted = rightY;
            float lastEdge, lastShifted;
            if (alignedLeft)
            {
                // Left-flush lines start on the left side: the origin puts the start of the line's
                // top edge on (x, y), and each next line moves down by its spacing divided by cos.
                origins[0] = new PointF(x - position * sin, y - position * cos);
                for (int i = 1; i < count; i++)
                {
                    float gap = layout.MaxHeight.Value - position;
                    layout = layouts[i];
                    line = GetFirstSectionLine(layout);
                    position = line.Position;
                    y += (position + gap) / cos;
                    origins[i] = new PointF(x - position * sin, y - position * cos);
                }
                lastEdge = y + line.Height / cos;
                lastShifted = lastEdge - shift;
            }
            else if (alignedRight)
            {
                LineSection section = line.Sections[0];
                float extent = section.ContentLength + section.ContentOffset;
                // Right-flush lines end on the right side: after stepping down by the first line's
                // thickness, the origin puts the content's end on the line's bottom edge at
                // (rightX, rightY).
                rightY += height / cos;
                origins[0] = new PointF(rightX - extent * cos - lineBottom * sin, rightY + extent * sin - lineBottom * cos);
                for (int i = 1; i < count; i++)
                {
                    float gap = layout.MaxHeight.Value - lineBottom;
                    layout = layouts[i];
                    line = GetFirstSectionLine(layout);
                    lineBottom = line.Position + line.Height;
                    section = line.Sections[0];
                    extent = section.ContentLength + section.ContentOffset;
                    rightY += (lineBottom + gap) / cos;
                    origins[i] = new PointF(rightX - extent * cos - lineBottom * sin, rightY + extent * sin - lineBottom * cos);
                }
                lastShifted = rightY;
                lastEdge = rightY + shift;
            }
            else
            {
                // Centred lines: slantLength is the length of a slanted line across rect's width,
                // and the content midpoint is placed halfway along what remains after the line's
                // thickness.
                float slantLength = rect.Width / cos;
                LineSection section = line.Sections[0];
                float extent = section.ContentLength * 0.5f + section.ContentOffset;
                extent += (slantLength - height * tan) * 0.5f;
                rightY += height / cos;
                origins[0] = new PointF(rightX - extent * cos - lineBottom * sin, rightY + extent * sin - lineBottom * cos);
                for (int i = 1; i < count; i++)
                {
                    float gap = layout.MaxHeight.Value - lineBottom;
                    layout = layouts[i];
                    line = GetFirstSectionLine(layout);
                    height = line.Height;
                    lineBottom = line.Position + height;
                    section = line.Sections[0];
                    extent = section.ContentLength * 0.5f + section.ContentOffset;
                    extent += (slantLength - height * tan) * 0.5f;
                    rightY += (lineBottom + gap) / cos;
                    origins[i] = new PointF(rightX - extent * cos - lineBottom * sin, rightY + extent * sin - lineBottom * cos);
                }
                lastShifted = rightY;
                lastEdge = rightY + shift;
            }
            // For stacked text the near side is rect.Y and the far side rect.Bottom.
            float offset = GetSlantedOffset(alignment, rect.Y, rect.Bottom, rect.Height, firstEdge, firstShifted, lastEdge, lastShifted);
            if (IsCenterSlanted(alignment))
                offset += rect.Y;
            DrawLayoutsRotated(layouts, origins, -(float)radians, 0f, offset);
        }

        /// <summary>
        /// Stacked slanted text at positive angles: same downward stacking, with the slant rising
        /// the other way, so the left-side anchor starts shift above rect.Y.
        /// </summary>
        private void DrawSlantedStackedPositive(TextLayout layout, int angle, SlantedTextAlignment alignment, bool alignedLeft, bool alignedRight, RectangleF rect)
        {
            double radians = Math.PI * angle / 180d;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);
            List<TextLayout> layouts = new List<TextLayout>();
            if (!SplitForRotation(layouts, layout, rect.Width, cos, sin))
                return;
            int count = layouts.Count;
            PointF[] origins = new PointF[count];
            layout = layouts[0];
            TextLine line = GetFirstSectionLine(layout);
            float height = line.Height;
            float position = line.Position;
            float lineBottom = position + height;
            float tan = sin / cos;
            float shift = rect.Width * tan;
            float x = rect.X;
            float rightX = rect.Right;
            float y = rect.Y;
            float leftY = y - shift;
            float firstShifted = leftY;
            float firstEdge = y;
            float lastShifted, lastEdge;
            if (alignedLeft)
            {
                // Left-flush lines: after stepping over the first line's thickness, the origin
                // puts the start of the line's bottom edge on (x, leftY).
                leftY += height / cos;
                origins[0] = new PointF(x + lineBottom * sin, leftY - lineBottom * cos);
                for (int i = 1; i < count; i++)
                {
                    float gap = layout.MaxHeight.Value - lineBottom;
                    layout = layouts[i];
                    line = GetFirstSectionLine(layout);
                    lineBottom = line.Position + line.Height;
                    leftY += (lineBottom + gap) / cos;
                    origins[i] = new PointF(x + lineBottom * sin, leftY - lineBottom * cos);
                }
                lastShifted = leftY;
                lastEdge = leftY + shift;
            }
            else if (alignedRight)
            {
                LineSection section = line.Sections[0];
                float extent = section.ContentLength + section.ContentOffset;
                // Right-flush lines: the origin puts the content's end on the line's top edge at
                // (rightX, y).
                origins[0] = new PointF(rightX - extent * cos + position * sin, y - extent * sin - position * cos);
                for (int i = 1; i < count; i++)
                {
                    float gap = layout.MaxHeight.Value - position;
                    layout = layouts[i];
                    line = GetFirstSectionLine(layout);
                    position = line.Position;
                    section = line.Sections[0];
                    extent = section.ContentLength + section.ContentOffset;
                    y += (position + gap) / cos;
                    origins[i] = new PointF(rightX - extent * cos + position * sin, y - extent * sin - position * cos);
                }
                lastEdge = y + line.Height / cos;
                lastShifted = lastEdge - shift;
            }
            else
            {
                float slantLength = rect.Width / cos;
                LineSection section = line.Sections[0];
                float extent = section.ContentLength * 0.5f + section.ContentOffset;
                extent += (slantLength - height * tan) * 0.5f;
                origins[0] = new PointF(rightX - extent * cos + position * sin, y - extent * sin - position * cos);
                for (int i = 1; i < count; i++)
                {
                    float gap = layout.MaxHeight.Value - position;
                    layout = layouts[i];
                    line = GetFirstSectionLine(layout);
                    height = line.Height;
                    position = line.Position;
                    section = line.Sections[0];
                    extent = section.ContentLength * 0.5f + section.ContentOffset;
                    extent += (slantLength - height * tan) * 0.5f;
                    y += (position + gap) / cos;
                    origins[i] = new PointF(rightX - extent * cos + position * sin, y - extent * sin - position * cos);
                }
                lastEdge = y + line.Height / cos;
                lastShifted = lastEdge - shift;
            }
            float offset = GetSlantedOffset(alignment, rect.Y, rect.Bottom, rect.Height, firstEdge, firstShifted, lastEdge, lastShifted);
            if (IsCenterSlanted(alignment))
                offset += rect.Y;
            DrawLayoutsRotated(layouts, origins, (float)radians, 0f, offset);
        }

        /// <summary>
        /// Draws each piece under its rotation, then a translation to its origin plus (dx, dy),
        /// then the transform that was current before the call; System.Numerics matrices multiply
        /// row vectors, so the leftmost factor applies first. The saved transform is put back at
        /// the end.
        /// </summary>
        private void DrawLayoutsRotated(List<TextLayout> layouts, PointF[] origins, float angle, float dx, float dy)
        {
            Matrix3x2 savedTransform = Transform;
            Matrix3x2 rotation = Matrix3x2.CreateRotation(angle);
            PointF zero = new PointF(0f, 0f);
            for (int count = layouts.Count, i = 0; i < count; i++)
            {
                PointF origin = origins[i];
                Transform = rotation * Matrix3x2.CreateTranslation(origin.X + dx, origin.Y + dy) * savedTransform;
                // Each piece is drawn at (0, 0) because its origin is already in the transform.
                DrawTextLayout(layouts[i], zero);
            }
            Transform = savedTransform;
        }

        /// <summary>
        /// Returns the first line that has sections. Callers use it only on layouts accepted by
        /// SplitForRotation, which hold such a line.
        /// </summary>
        private static TextLine GetFirstSectionLine(TextLayout layout)
        {
            TextLine line = layout.Lines[0];
            if (line.Sections != null)
                return line;
            line = layout.Lines[1];
            int index = 2;
            while (line.Sections == null)
            {
                line = layout.Lines[index];
                index++;
            }
            return line;
        }

        /// <summary>
        /// Index of the first line that has sections, or -1 when no line has any.
        /// </summary>
        private static int IndexOfFirstSectionLine(IReadOnlyList<TextLine> lines)
        {
            int count = lines.Count;
            for (int i = 0; i < count; i++)
            {
                if (lines[i].Sections != null)
                    return i;
            }
            return -1;
        }

        // Narrows the layout so that its first line fits the slanted band; returns the line count, or -1 if it cannot fit.
        private static int FitFirstLine(TextLayout layout, int lineIndex, bool centered, float extent, float along, float across)
        {
            IReadOnlyList<TextLine> lines = layout.Lines;
            int count = lines.Count;
            TextLine line = lines[lineIndex];
            LineSection section = line.Sections[0];
            float contentEnd = section.ContentOffset + section.ContentLength;
            // A first line of content length L and height h, turned, spans L·along + h·across of
            // extent; available is the height that still fits given L. Example: extent 100, along
            // 0.5, across 0.866 and L 120 give available (100 − 60) / 0.866 ≈ 46.2.
            float available = (extent - contentEnd * along) / across;
            float height = line.Height;
            // Centred text is always narrowed to the width computed from the height, even when it
            // already fits.
            if (available < height || centered)
            {
                // Solving the same inequality for length gives the widest line that fits with
                // height h. Example: extent 100, along 0.5, across 0.866 and h 20 give (100 −
                // 17.32) / 0.5 ≈ 165.4.
                float width = (extent - height * across) / along;
                // A width of zero or less means even an empty line is too thick for the extent, so
                // the text cannot be placed.
                if (0f >= width)
                    return -1;
                layout.MaxWidth = width;
                layout.PerformLayout(false);
                lines = layout.Lines;
                count = lines.Count;
                // The new wrap may remove the line or leave it without sections; then the text
                // cannot be placed either.
                if (lineIndex >= count || lines[lineIndex].Sections == null)
                    return -1;
                line = layout.Lines[lineIndex];
                section = line.Sections[0];
                contentEnd = section.ContentOffset + section.ContentLength;
                float newHeight = line.Height;
                available = (extent - contentEnd * along) / across;
                // If the narrower wrap fits and the line became less tall, a wider width may also
                // fit; RefineMaxWidth searches for it.
                if (available >= newHeight && newHeight < height)
                {
                    RefineMaxWidth(layout, lineIndex, width, newHeight, extent, along, across);
                    count = layout.Lines.Count;
                }
            }
            // Returns the line count of the layout as it now stands, which the caller uses to
            // decide whether more pieces follow.
            return count;
        }

        /// <summary>
        /// Breaks layout into pieces whose first line fits the turned extent and appends them to
        /// result in order. It returns false, leaving nothing to draw, when the text has no section
        /// lines, when a first line cannot fit, or when a split fails.
        /// </summary>
        private static bool SplitForRotation(List<TextLayout> result, TextLayout layout, float extent, float along, float across)
        {
            // The longest line that could fit if its height were ignored.
            float maxWidth = extent / along;
            layout.MaxWidth = maxWidth;
            // A height a hundred times the extent, so all of the text is laid out at once before
            // the splitting starts.
            layout.MaxHeight = extent * 100f;
            // Replaces any object rectangles with an empty list before layout.
            layout.ObjectRects = new List<ObjectRect>();
            layout.PerformLayout(false);
            int lineIndex = IndexOfFirstSectionLine(layout.Lines);
            if (lineIndex < 0)
                return false;
            // Centred and distributed text is always refitted by FitFirstLine, even when it
            // already fits.
            bool centered = layout.TextAlignment == TextAlignment.Center || layout.TextAlignment == TextAlignment.Distributed;
            int lineCount = FitFirstLine(layout, lineIndex, centered, extent, along, across);
            if (lineCount < 0)
                return false;
            // Each piece keeps its lines up to and including its first section line; the remaining
            // text continues in the next piece.
            while (lineIndex + 1 < lineCount)
            {
                // The remainder starts again at the full width, so each piece is fitted afresh by
                // FitFirstLine.
                TextSplitOptions splitOptions = new TextSplitOptions(layout) { RestMaxWidth = maxWidth };
                // Cutting the height at the next line's position keeps exactly the lines before it
                // in this piece.
                layout.MaxHeight = layout.Lines[lineIndex + 1].Position;
                layout.PerformLayout(false);
                TextLayout rest;
                if (layout.Split(splitOptions, out rest) != SplitResult.Split)
                    return false;
                result.Add(layout);
                layout = rest;
                lineIndex = IndexOfFirstSectionLine(layout.Lines);
                // A remainder that has no section lines is dropped and not added to result.
                if (lineIndex < 0)
                {
                    layout = null;
                    break;
                }
                lineCount = FitFirstLine(layout, lineIndex, centered, extent, along, across);
                if (lineCount < 0)
                    return false;
            }
            if (layout != null)
                result.Add(layout);
            return true;
        }

        /// <summary>
        /// Widens MaxWidth from the width known to fit back toward the width implied by the smaller
        /// line height. It first tries that width; if the line then no longer fits, three bisection
        /// steps between minWidth and that width narrow the range. Example: minWidth 100 and an
        /// upper width of 140 probe 120, then 110 or 130, then one more midpoint.
        /// </summary>
        private static void RefineMaxWidth(TextLayout layout, int lineIndex, float minWidth, float height, float extent, float along, float across)
        {
            float width = (extent - height * across) / along;
            layout.MaxWidth = width;
            layout.PerformLayout(false);
            TextLine line = layout.Lines[lineIndex];
            LineSection section = line.Sections[0];
            float contentEnd = section.ContentOffset + section.ContentLength;
            float available = (extent - contentEnd * along) / across;
            // The full width already fits, so no search is needed and the layout stays at it.
            if (available >= line.Height)
                return;
            float maxWidth = width;
            bool tooWide = true;
            for (int i = 0; i < 3; i++)
            {
                width = (minWidth + maxWidth) * 0.5f;
                layout.MaxWidth = width;
                layout.PerformLayout(false);
                line = layout.Lines[lineIndex];
                section = line.Sections[0];
                contentEnd = section.ContentOffset + section.ContentLength;
                available = (extent - contentEnd * along) / across;
                if (available >= line.Height)
                {
                    minWidth = width;
                    tooWide = false;
                }
                else
                {
                    maxWidth = width;
                    tooWide = true;
                }
            }
            // If the last probe did not fit, the layout is laid out again at the best width known
            // to fit.
            if (tooWide)
            {
                layout.MaxWidth = minWidth;
                layout.PerformLayout(false);
            }
        }

        /// <summary>
        /// Draws a layout as filled glyph outlines. When Truncate(TrimmingGranularity.None) returns
        /// false nothing is drawn. k converts layout units to this surface's units: a layout at 72
        /// drawn on a surface at 96 gives k ≈ 1.333.
        /// </summary>
        protected virtual void InternalDrawTextLayoutAsPath(TextLayout layout, PointF location)
        {
            if (!layout.Truncate(TrimmingGranularity.None))
                return;
            float x = location.X;
            float y = location.Y;
            float k = Resolution / layout.Resolution;
            // brushBounds is the content box in page units; it is passed to every brush fill so
            // brushes are laid out over the whole content box rather than over each run.
            RectangleF brushBounds = new RectangleF(layout.ContentX * k + x, layout.ContentY * k + y, layout.ContentWidth * k, layout.ContentHeight * k);
            // All backgrounds are painted before any glyphs, so no line's background covers glyphs
            // from a neighbouring line.
            foreach (TextLine line in layout.Lines)
            {
                if (line.GlyphRuns != null)
                    InternalDrawTextLineBackground(layout, k, line, x, y);
            }
            // The decoration lists are allocated once per layout and cleared for each line.
            List<DecorationRun> strikethroughRuns = new List<DecorationRun>();
            List<DecorationRun> underlineRuns = new List<DecorationRun>();
            foreach (TextLine line in layout.Lines)
            {
                if (line.GlyphRuns != null)
                    InternalDrawTextLineAsPath(layout, k, line, x, y, brushBounds, strikethroughRuns, underlineRuns);
            }
        }

        /// <summary>
        /// Clears the decoration lists and picks the horizontal or vertical line renderer from the
        /// flow direction; only horizontal top-to-bottom flow counts as horizontal.
        /// </summary>
        protected virtual void InternalDrawTextLineAsPath(TextLayout layout, float k, TextLine line, float x, float y, RectangleF brushBounds, List<DecorationRun> listStrikethrough, List<DecorationRun> listUnderline)
        {
            listStrikethrough.Clear();
            listUnderline.Clear();
            if (layout.FlowDirection == FlowDirection.HorizontalTopToBottom)
                DrawHorizontalLineAsPath(layout, k, line, x, y, brushBounds, listStrikethrough, listUnderline);
            else
                DrawVerticalLineAsPath(layout, k, line, x, y, brushBounds, listStrikethrough, listUnderline);
        }

        /// <summary>
        /// Merges one more run into a decoration group using length-weighted averages. Example: a
        /// group of length 10 at position 2 extended by a run of length 30 at position 4 gets
        /// position (2·10 + 4·30) / 40 = 3.5 and length 40.
        /// </summary>
        private static void ExtendDecorationRun(DecorationRun run, int index, float position, float thickness, float length)
        {
            float oldLength = run.length;
            float factor = 1f / (oldLength + length);
            run.position = (run.position * oldLength + position * length) * factor;
            run.thickness = (run.thickness * oldLength + thickness * length) * factor;
            run.length = oldLength + length;
            run.endIndex = index;
        }

        /// <summary>
        /// Decides how a run's glyphs are painted. Returns false when nothing would show: no fill,
        /// no opaque colour, no colour font and no stroke, or hollow text with no stroke and a
        /// transparent fore colour. foreArgb stays nonzero only when the fore colour's alpha is not
        /// zero, and callers use it to decide whether decorations are drawn.
        /// </summary>
        private static bool ResolveGlyphPaint(TextFormat format, Font font, TextLayout layout, out Brush fill, out Pen stroke, out Color color, out uint foreArgb, out bool hasColor, out bool useColorFont)
        {
            fill = format.FillBrush;
            stroke = format.StrokePen;
            // A fully transparent stroke pen is treated as no stroke.
            if (stroke != null && stroke.Color.A == 0)
                stroke = null;
            color = format.ForeColor;
            foreArgb = (uint)color.ToArgb();
            hasColor = false;
            // Only the alpha byte is tested; a fore colour with zero alpha leaves hasColor false
            // and foreArgb zero.
            if ((foreArgb & 0xFF000000u) != 0u)
                hasColor = true;
            else
                foreArgb = 0u;
            // Colour-font layers are used only when a palette is set and the font is a colour
            // font.
            useColorFont = format.Palette != null && font.IsColorFont;
            // A SolidBrush fill is reduced to a plain colour fill: its colour replaces the fore
            // colour when its alpha is not zero, and the brush itself is dropped, which also
            // disables colour-font rendering.
            SolidBrush solidBrush = fill as SolidBrush;
            if (solidBrush != null)
            {
                if (((uint)solidBrush.Color.ToArgb() & 0xFF000000u) != 0u)
                {
                    color = solidBrush.Color;
                    hasColor = true;
                }
                useColorFont = false;
                fill = null;
            }
            // Hollow text is stroked only. Without a visible stroke pen, one is built in the fore
            // colour, with its width taken from StrokePen when one was set (even if it was dropped
            // for transparency), otherwise from PixelOps.GetHollowStrokeWidth.
            if (format.Hollow)
            {
                useColorFont = false;
                if (stroke == null)
                {
                    if (foreArgb == 0u)
                        return false;
                    stroke = new Pen(format.ForeColor, format.StrokePen != null ? format.StrokePen.Width : PixelOps.GetHollowStrokeWidth(format, layout));
                }
            }
            else if (fill != null)
            {
                // Any remaining brush fill takes precedence over colour-font layers.
                useColorFont = false;
            }
            else if (!hasColor && !useColorFont && stroke == null)
            {
                // Nothing to fill and no stroke, so the run is skipped.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Paints one glyph run: sets Transform to the glyph transform on top of the base
        /// transform, fills and/or strokes the outlines, and restores baseTransform.
        /// </summary>
        private void DrawGlyphRunOutlines(TextLayout layout, GlyphRun run, TextFormat format, Font font, float scale, Matrix3x2 glyphTransform, Matrix3x2 baseTransform, RectangleF brushBounds,
            Brush fill, Pen stroke, Color color, bool hasColor, bool useColorFont, bool syntheticBold, bool vertical)
        {
            Transform = glyphTransform * baseTransform;
            Matrix3x2 inverse;
            // Brush fills get the inverse glyph transform, so brushBounds, given in page space,
            // maps correctly into the glyph space being filled.
            Matrix3x2.Invert(glyphTransform, out inverse);
            Pen boldPen = null;
            if (syntheticBold)
            {
                // Synthetic bold outlines the filled glyphs with a pen 2% of the font size in
                // graphic units; point sizes are converted by resolution / 72. Example: 12 pt at
                // 96 gives 16 units and a pen 0.32 wide.
                float fontSize = format.FontSize * layout.FontScaleFactor;
                if (!format.FontSizeInGraphicUnits)
                    fontSize *= layout.Resolution / 72f;
                boldPen = new Pen(color, fontSize * 0.02f);
            }
            IPath path = null;
            // Hollow text skips all fills; only the stroke below applies.
            if (!format.Hollow)
            {
                if (!useColorFont)
                {
                    // Without a colour or a fill the run is not filled.
                    if (hasColor || fill != null)
                    {
                        path = vertical ? CreateVerticalGlyphPath(run, font, scale) : CreateGlyphPath(run, font, scale);
                        if (fill != null)
                            FillPath(path, fill, brushBounds, inverse);
                        else
                            FillPath(path, color);
                        // The synthetic bold pen is used only when there is no stroke pen.
                        if (syntheticBold && stroke == null)
                            DrawPath(path, boldPen);
                    }
                }
                else if (!font.PostScript)
                {
                    // COLR colour glyphs: TrueType outlines for non-PostScript fonts and CFF
                    // outlines for PostScript ones, each with a vertical variant.
                    if (vertical)
                        DrawTrueTypeColorGlyphsVertical(run, font, scale, color, format.Palette, boldPen);
                    else
                        DrawTrueTypeColorGlyphs(run, font, scale, color, format.Palette, boldPen);
                }
                else
                {
                    if (vertical)
                        DrawCffColorGlyphsVertical(run, font, scale, color, format.Palette, boldPen);
                    else
                        DrawCffColorGlyphs(run, font, scale, color, format.Palette, boldPen);
                }
            }
            // The stroke reuses the path built for the fill when there is one; the path is
            // disposed once both are done.
            if (stroke != null)
            {
                if (path == null)
                    path = vertical ? CreateVerticalGlyphPath(run, font, scale) : CreateGlyphPath(run, font, scale);
                DrawPath(path, stroke);
            }
            if (path != null)
                path.Dispose();
            Transform = baseTransform;
        }

        /// <summary>
        /// Strokes one straight decoration segment with a solid line.
        /// </summary>
        private void DrawDecorationLine(PointF start, PointF end, Color color, float width)
        {
            using (IPath path = CreateLinePath(start, end))
            {
                DrawPath(path, color, width, DashStyle.Solid);
            }
        }

        /// <summary>
        /// Draws one horizontal line as outlines with underline and strikethrough. The first pass
        /// groups adjacent runs into DecorationRun entries sharing one position and thickness; the
        /// second pass draws the glyphs and, for each run, its share of its group's line, so a
        /// decoration stays straight across runs in different fonts.
        /// </summary>
        private void DrawHorizontalLineAsPath(TextLayout layout, float k, TextLine line, float x, float y, RectangleF brushBounds, List<DecorationRun> listStrikethrough, List<DecorationRun> listUnderline)
        {
            Matrix3x2 baseTransform = Transform;
            DecorationRun strike = null;
            DecorationRun underline = null;
            LineSection previousSection = null;
            float previousBaseline = 0f;
            GlyphRun[] runs = line.GlyphRuns;

            for (int i = 0; i < runs.Length; i++)
            {
                GlyphRun run = runs[i];
                if (0f >= run.Length)
                    continue;
                TextFormat format = run.Format;
                // A run without any decoration ends both open groups.
                if (!format.UnderlineOrDoubleUnderline && !format.Strikethrough)
                {
                    strike = null;
                    underline = null;
                    continue;
                }
                Font font = format.Font;
                float scale = run.FontUnitsToSize * k;
                // Only left-to-right runs that have glyphs get their decorations trimmed at the
                // group's ends.
                bool trimEnds = !run.RightToLeft && run.GlyphCount != 0;
                if (!format.Strikethrough)
                {
                    strike = null;
                }
                else if (strike == null || run.LineSection != previousSection || Math.Abs(run.BaselineOffset - previousBaseline) >= 0.5f)
                {
                    // A new group starts when none is open, when the run lies in a different line
                    // section, or when the baseline moved by 0.5 or more.
                    strike = new DecorationRun() { startIndex = i, endIndex = i, position = font.StrikethroughPosition * scale, thickness = font.StrikethroughThickness * scale, length = run.Length };
                    if (trimEnds)
                    {
                        strike.startOffset = run.FirstGlyph.XPlacement * scale;
                        // The end trim is the last glyph's advance minus its RunIndex value,
                        // scaled.
                        strike.endOffset = (run.LastGlyph.GlyphAdvance - run.LastGlyph.RunIndex) * scale;
                    }
                    listStrikethrough.Add(strike);
                }
                else
                {
                    // Extending keeps the group's start trim and replaces its end trim with this
                    // run's, so only the group's outer ends are trimmed.
                    ExtendDecorationRun(strike, i, font.StrikethroughPosition * scale, font.StrikethroughThickness * scale, run.Length);
                    strike.endOffset = trimEnds ? (run.LastGlyph.GlyphAdvance - run.LastGlyph.RunIndex) * scale : 0f;
                }
                if (!format.UnderlineOrDoubleUnderline)
                {
                    underline = null;
                }
                else if (underline == null || run.LineSection != previousSection || Math.Abs(run.BaselineOffset - previousBaseline) >= 0.5f)
                {
                    // Underline groups follow the same start, trim and extension rules as
                    // strikethrough groups, using the font's underline metrics.
                    underline = new DecorationRun() { startIndex = i, endIndex = i, position = font.UnderlinePosition * scale, thickness = font.UnderlineThickness * scale, length = run.Length };
                    if (trimEnds)
                    {
                        underline.startOffset = run.FirstGlyph.XPlacement * scale;
                        underline.endOffset = (run.LastGlyph.GlyphAdvance - run.LastGlyph.RunIndex) * scale;
                    }
                    listUnderline.Add(underline);
                }
                else
                {
                    ExtendDecorationRun(underline, i, font.UnderlinePosition * scale, font.UnderlineThickness * scale, run.Length);
                    underline.endOffset = trimEnds ? (run.LastGlyph.GlyphAdvance - run.LastGlyph.RunIndex) * scale : 0f;
                }
                // Only decorated runs update these, so the comparisons above look back to the
                // previous decorated run.
                previousBaseline = run.BaselineOffset;
                previousSection = run.LineSection;
            }

            int strikeIndex = 0;
            int underlineIndex = 0;
            // Second pass: cursors into the group lists start at their first entries.
            strike = listStrikethrough.Count > 0 ? listStrikethrough[0] : null;
            underline = listUnderline.Count > 0 ? listUnderline[0] : null;
            for (int i = 0; i < runs.Length; i++)
            {
                GlyphRun run = runs[i];
                if (0f >= run.Length)
                    continue;
                TextFormat format = run.Format;
                Font font = format.Font;
                Brush fill;
                Pen stroke;
                Color color;
                uint foreArgb;
                bool hasColor, useColorFont;
                if (!ResolveGlyphPaint(format, font, layout, out fill, out stroke, out color, out foreArgb, out hasColor, out useColorFont))
                    continue;
                InlineObject inlineObject = run.InlineObject;
                float length = run.Length * k;
                float scale = run.FontUnitsToSize * k;
                // currX and currY are the run's start and baseline in page units.
                float currX = run.Offset * k + x;
                float currY = (line.Position + run.BaselineOffset) * k + y;
                bool syntheticItalic = format.FontItalic && !font.IsItalicOrOblique;
                // Synthetic bold applies only when there is no stroke pen, the font is not bold
                // and its weight class is below 600.
                bool syntheticBold = stroke == null && format.FontBold && !font.FontBold && font.WeightClass < 600;
                bool rtl = run.RightToLeft;
                // Tabs draw only their leader, and only when the fore colour is visible.
                if (run.IsTab)
                {
                    TabStopLeader leader = run.TabStopLeader;
                    if (leader != TabStopLeader.None && foreArgb != 0u)
                        DrawTabLeader(font, leader, format.ForeColor, rtl, scale, length, currX, currY);
                }
                else if (inlineObject == null)
                {
                    Matrix3x2 glyphTransform = Matrix3x2.CreateTranslation(currX, currY);
                    // Width scaling and italic skew are prepended so they act in the glyph's own
                    // space before the move to the run's position.
                    if (format.HasCharWidthScaling)
                        glyphTransform = Matrix3x2.CreateScale(format.CharWidthFactor, 1f) * glyphTransform;
                    // 0.017453292 is π / 180, converting the italic angle from degrees to radians.
                    if (syntheticItalic)
                        glyphTransform = Matrix3x2.CreateSkew(font.ItalicAngle * 0.017453292f, 0f) * glyphTransform;
                    DrawGlyphRunOutlines(layout, run, format, font, scale, glyphTransform, baseTransform, brushBounds, fill, stroke, color, hasColor, useColorFont, syntheticBold, false);
                }
                // With a transparent fore colour no decorations are drawn.
                if (foreArgb == 0u)
                    continue;
                // A right-to-left run's currX was its right end, so the decoration span starts
                // length further left.
                if (rtl)
                    currX -= length;
                if (format.Strikethrough)
                {
                    // Skips groups that ended before this run; groups are listed in run order, so
                    // the cursor only moves forward.
                    while (strike.endIndex < i)
                        strike = listStrikethrough[++strikeIndex];
                    // Decoration positions are measured upward from the baseline, so they are
                    // subtracted in y-down page space.
                    float lineY = currY - strike.position;
                    float startX = currX;
                    // Trims apply only at the group's first and last run.
                    if (strike.startIndex == i)
                        startX += strike.startOffset;
                    float endX = currX + length;
                    if (strike.endIndex == i)
                        endX -= strike.endOffset;
                    DrawDecorationLine(new PointF(startX, lineY), new PointF(endX, lineY), format.ForeColor, strike.thickness);
                }
                if (format.UnderlineOrDoubleUnderline)
                {
                    while (underline.endIndex < i)
                        underline = listUnderline[++underlineIndex];
                    float lineY = currY - underline.position;
                    float startX = currX;
                    if (underline.startIndex == i)
                        startX += underline.startOffset;
                    float endX = currX + length;
                    if (underline.endIndex == i)
                        endX -= underline.endOffset;
                    if (!format.DoubleUnderline)
                    {
                        DrawDecorationLine(new PointF(startX, lineY), new PointF(endX, lineY), format.ForeColor, underline.thickness);
                    }
                    else
                    {
                        float halfThickness = underline.thickness * 0.5f;
                        float upperY = lineY - halfThickness * 1.5f;
                        float lowerY = lineY + halfThickness * 1.5f;
                        DrawDecorationLine(new PointF(startX, upperY), new PointF(endX, upperY), format.ForeColor, halfThickness);
                        DrawDecorationLine(new PointF(startX, lowerY), new PointF(endX, lowerY), format.ForeColor, halfThickness);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a decoration for an upright cluster run following each glyph's own metrics, using
        /// a path that the CFF or TrueType decoration builder makes in glyph space, then restores
        /// baseTransform.
        /// </summary>
        private void DrawClusterDecoration(GlyphRun run, TextFormat format, Font font, float scale, float k, float currX, float currY, Matrix3x2 baseTransform, float position, Pen pen)
        {
            // The vertical baseline offset moves the decoration across the column, matching the
            // shift applied to the glyphs.
            float baselineShift = run.VerticalBaselineOffset * k;
            Matrix3x2 decorationTransform = Matrix3x2.CreateTranslation(currX + baselineShift, currY);
            if (format.HasCharWidthScaling)
                decorationTransform = Matrix3x2.CreateScale(format.CharWidthFactor, 1f) * decorationTransform;
            Transform = decorationTransform * baseTransform;
            IPath path = font.PostScript
                ? CreateCffDecorationPath(run, font, scale, position)
                : CreateTrueTypeDecorationPath(run, font, scale, position);
            InternalDrawPath(path, pen);
            path.Dispose();
            Transform = baseTransform;
        }

        /// <summary>
        /// Vertical-line counterpart of DrawHorizontalLineAsPath. Decoration positions here are x
        /// offsets from the run's column position. Sideways runs use the font's metrics, negated
        /// when turned counterclockwise; upright clusters use the font's metrics in glyph space;
        /// other vertical runs put strikethrough on the vertical baseline and underline about half
        /// an em beside it.
        /// </summary>
        private void DrawVerticalLineAsPath(TextLayout layout, float k, TextLine line, float x, float y, RectangleF brushBounds, List<DecorationRun> listStrikethrough, List<DecorationRun> listUnderline)
        {
            Matrix3x2 baseTransform = Transform;
            DecorationRun strike = null;
            DecorationRun underline = null;
            LineSection previousSection = null;
            float previousBaseline = 0f;
            GlyphRun[] runs = line.GlyphRuns;
            bool counterclockwise = layout.RotateSidewaysCounterclockwise;
            bool previousCluster = false;
            bool previousUnderlineCentered = false;

            for (int i = 0; i < runs.Length; i++)
            {
                GlyphRun run = runs[i];
                if (0f >= run.Length)
                    continue;
                TextFormat format = run.Format;
                // Cluster runs always start their own groups, and the run after a cluster starts
                // new groups too.
                bool cluster = format.TextRunAsCluster && run.EmulatedUpright;
                if (format.UnderlineOrDoubleUnderline || format.Strikethrough)
                {
                    Font font = format.Font;
                    float scale = run.FontUnitsToSize * k;
                    if (!format.Strikethrough)
                    {
                        strike = null;
                    }
                    else
                    {
                        float position;
                        // Sideways text is turned a quarter turn, so font-relative positions
                        // change sign when it turns counterclockwise.
                        if (!run.Vertical)
                        {
                            position = font.StrikethroughPosition * scale;
                            if (counterclockwise)
                                position = -position;
                        }
                        else if (cluster)
                        {
                            position = font.StrikethroughPosition * scale;
                        }
                        else
                        {
                            // Strikethrough through upright glyphs runs along the vertical
                            // baseline.
                            position = run.VerticalBaselineOffset * k;
                        }
                        float thickness = font.StrikethroughThickness * scale;
                        if (strike == null || run.LineSection != previousSection || Math.Abs(run.BaselineOffset - previousBaseline) >= 0.5f || cluster || previousCluster)
                        {
                            strike = new DecorationRun() { startIndex = i, endIndex = i, position = position, thickness = thickness, length = run.Length };
                            listStrikethrough.Add(strike);
                        }
                        else
                        {
                            ExtendDecorationRun(strike, i, position, thickness, run.Length);
                        }
                    }
                    if (!format.UnderlineOrDoubleUnderline)
                    {
                        underline = null;
                    }
                    else
                    {
                        float position;
                        bool centered = false;
                        if (!run.Vertical)
                        {
                            position = font.UnderlinePosition * scale;
                            if (counterclockwise)
                                position = -position;
                        }
                        else if (cluster)
                        {
                            position = font.UnderlinePosition * scale;
                        }
                        else
                        {
                            GlyphInfo firstGlyph = run.FirstGlyph;
                            // Upright glyphs are underlined at least half an em beside the
                            // baseline, or further for an emulated-upright first glyph, using half
                            // its ClusterIndex value (integer division) added to its x placement.
                            position = font.UnitsPerEm * scale * 0.5f;
                            if (firstGlyph.EmulatedUpright)
                                position = Math.Max(position, (firstGlyph.XPlacement + firstGlyph.ClusterIndex / 2) * scale);
                            if (counterclockwise)
                                position = -position;
                            position += run.VerticalBaselineOffset * k;
                            // Centred underlines never join a group of non-centred ones, as the
                            // condition below checks.
                            centered = true;
                        }
                        float thickness = font.UnderlineThickness * scale;
                        if (underline == null || run.LineSection != previousSection || Math.Abs(run.BaselineOffset - previousBaseline) >= 0.5f || previousUnderlineCentered != centered || cluster || previousCluster)
                        {
                            underline = new DecorationRun() { startIndex = i, endIndex = i, position = position, thickness = thickness, length = run.Length };
                            listUnderline.Add(underline);
                            previousUnderlineCentered = centered;
                        }
                        else
                        {
                            ExtendDecorationRun(underline, i, position, thickness, run.Length);
                        }
                    }
                    previousBaseline = run.BaselineOffset;
                    previousSection = run.LineSection;
                }
                else
                {
                    strike = null;
                    underline = null;
                }
                // Updated for every run, decorated or not, so a cluster also breaks the groups of
                // the run after it.
                previousCluster = cluster;
            }

            int strikeIndex = 0;
            int underlineIndex = 0;
            strike = listStrikethrough.Count > 0 ? listStrikethrough[0] : null;
            underline = listUnderline.Count > 0 ? listUnderline[0] : null;
            for (int i = 0; i < runs.Length; i++)
            {
                GlyphRun run = runs[i];
                if (0f >= run.Length)
                    continue;
                TextFormat format = run.Format;
                Font font = format.Font;
                Brush fill;
                Pen stroke;
                Color color;
                uint foreArgb;
                bool hasColor, useColorFont;
                if (!ResolveGlyphPaint(format, font, layout, out fill, out stroke, out color, out foreArgb, out hasColor, out useColorFont))
                    continue;
                InlineObject inlineObject = run.InlineObject;
                float scale = run.FontUnitsToSize * k;
                float length = run.Length * k;
                // In vertical lines x comes from the line and baseline, y from the run's offset.
                float currX = (line.Position + run.BaselineOffset) * k + x;
                float currY = run.Offset * k + y;
                bool vertical = run.Vertical;
                bool syntheticItalic = format.FontItalic && !font.IsItalicOrOblique;
                bool syntheticBold = stroke == null && format.FontBold && !font.FontBold && font.WeightClass < 600;
                bool rtl = run.RightToLeft;
                if (inlineObject == null && !run.IsTab)
                {
                    if (!vertical)
                    {
                        // Sideways runs are turned a quarter turn (1.5707964 is π / 2), clockwise
                        // or counterclockwise, about their start point.
                        Matrix3x2 glyphTransform = Matrix3x2.CreateRotation(counterclockwise ? -1.5707964f : 1.5707964f);
                        glyphTransform *= Matrix3x2.CreateTranslation(currX, currY);
                        if (format.HasCharWidthScaling)
                            glyphTransform = Matrix3x2.CreateScale(format.CharWidthFactor, 1f) * glyphTransform;
                        if (syntheticItalic)
                            glyphTransform = Matrix3x2.CreateSkew(font.ItalicAngle * 0.017453292f, 0f) * glyphTransform;
                        DrawGlyphRunOutlines(layout, run, format, font, scale, glyphTransform, baseTransform, brushBounds, fill, stroke, color, hasColor, useColorFont, syntheticBold, false);
                        // When the run's direction is reversed, currY moves to the run's top so
                        // its decorations cover the same span.
                        if (rtl ^ counterclockwise)
                            currY -= length;
                    }
                    else
                    {
                        float baselineShift = run.VerticalBaselineOffset * k;
                        // Upright glyphs that are not emulated are shifted by half an em against
                        // the baseline offset.
                        if (!run.EmulatedUpright)
                            baselineShift -= font.UnitsPerEm * scale * 0.5f;
                        Matrix3x2 glyphTransform = Matrix3x2.CreateTranslation(currX + baselineShift, currY);
                        // Width scaling acts across the column for emulated-upright runs and along
                        // it for the others.
                        if (format.HasCharWidthScaling)
                        {
                            if (run.EmulatedUpright)
                                glyphTransform = Matrix3x2.CreateScale(format.CharWidthFactor, 1f) * glyphTransform;
                            else
                                glyphTransform = Matrix3x2.CreateScale(1f, format.CharWidthFactor) * glyphTransform;
                        }
                        if (syntheticItalic)
                            glyphTransform = Matrix3x2.CreateSkew(0f, -font.ItalicAngle * 0.017453292f, new Vector2(-baselineShift, 0f)) * glyphTransform;
                        DrawGlyphRunOutlines(layout, run, format, font, scale, glyphTransform, baseTransform, brushBounds, fill, stroke, color, hasColor, useColorFont, syntheticBold, true);
                    }
                }
                else if (!vertical && (rtl ^ counterclockwise))
                {
                    // Tabs and inline objects draw no glyphs here but still move to their top when
                    // the direction is reversed.
                    currY -= length;
                }
                if (foreArgb == 0u)
                    continue;
                // Cluster decorations follow the glyph metrics; all others are straight vertical
                // segments placed at their group's position from currX and covering the run's
                // length.
                bool clusterDecoration = format.TextRunAsCluster && run.EmulatedUpright;
                if (format.Strikethrough)
                {
                    while (strike.endIndex < i)
                        strike = listStrikethrough[++strikeIndex];
                    if (clusterDecoration)
                    {
                        DrawClusterDecoration(run, format, font, scale, k, currX, currY, baseTransform, strike.position, new Pen(format.ForeColor, strike.thickness));
                    }
                    else
                    {
                        float lineX = strike.position + currX;
                        DrawDecorationLine(new PointF(lineX, currY), new PointF(lineX, currY + length), format.ForeColor, strike.thickness);
                    }
                }
                if (format.UnderlineOrDoubleUnderline)
                {
                    while (underline.endIndex < i)
                        underline = listUnderline[++underlineIndex];
                    if (clusterDecoration)
                    {
                        if (!format.DoubleUnderline)
                        {
                            DrawClusterDecoration(run, format, font, scale, k, currX, currY, baseTransform, underline.position, new Pen(format.ForeColor, underline.thickness));
                        }
                        else
                        {
                            // Same double-underline spacing as horizontal text: two half-thickness
                            // pens placed 1.5 half-thicknesses either side of the single position.
                            float halfThickness = underline.thickness * 0.5f;
                            Pen pen = new Pen(format.ForeColor, halfThickness);
                            float position = underline.position - halfThickness * 1.5f;
                            DrawClusterDecoration(run, format, font, scale, k, currX, currY, baseTransform, position, pen);
                            position += halfThickness * 3f;
                            DrawClusterDecoration(run, format, font, scale, k, currX, currY, baseTransform, position, pen);
                        }
                    }
                    else
                    {
                        float lineX = underline.position + currX;
                        if (!format.DoubleUnderline)
                        {
                            DrawDecorationLine(new PointF(lineX, currY), new PointF(lineX, currY + length), format.ForeColor, underline.thickness);
                        }
                        else
                        {
                            float halfThickness = underline.thickness * 0.5f;
                            float leftX = lineX - halfThickness * 1.5f;
                            float rightX = lineX + halfThickness * 1.5f;
                            DrawDecorationLine(new PointF(leftX, currY), new PointF(leftX, currY + length), format.ForeColor, halfThickness);
                            DrawDecorationLine(new PointF(rightX, currY), new PointF(rightX, currY + length), format.ForeColor, halfThickness);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a tab's leader as a line across the tab at a height chosen by the leader type,
        /// with dotted, hyphen or solid pens. Nothing is drawn when the chosen thickness is zero.
        /// </summary>
        protected void DrawTabLeader(Font font, TabStopLeader leader, Color color, bool rtl, float scale, float length, float currX, float currY)
        {
            Pen pen;
            float thickness, lineY;
            switch (leader)
            {
                // Dot: round-capped dots twice the underline thickness wide, raised by one
                // thickness above the baseline.
                case TabStopLeader.Dot:
                    thickness = font.UnderlineThickness * scale;
                    pen = new Pen(color, thickness * 2f) { LineCap = PenLineCap.Round, DashPattern = dotPattern };
                    lineY = currY - thickness;
                    break;
                // Hyphen: dashes as thick as the strikethrough, at strikethrough height.
                case TabStopLeader.Hyphen:
                    thickness = font.StrikethroughThickness * scale;
                    pen = new Pen(color, thickness) { DashPattern = hyphenPattern };
                    lineY = currY - font.StrikethroughPosition * scale;
                    break;
                // Underline: a solid line with the underline thickness and position.
                case TabStopLeader.Underline:
                    thickness = font.UnderlineThickness * scale;
                    pen = new Pen(color, thickness);
                    lineY = currY - font.UnderlinePosition * scale;
                    break;
                // Any other leader value draws dots raised to strikethrough height.
                default:
                    thickness = font.UnderlineThickness * scale;
                    pen = new Pen(color, thickness * 2f) { LineCap = PenLineCap.Round, DashPattern = dotPattern };
                    lineY = currY - font.StrikethroughPosition * scale - thickness;
                    break;
            }
            if (thickness == 0f)
                return;
            // Ends are inset by three thicknesses; for non-negative values the start is rounded up
            // and the end down to multiples of five thicknesses, so the pattern is placed by
            // absolute x rather than by where the tab begins. Example: thickness 1, currX 10 and
            // length 40 give raw ends 13 and 47, snapped to 15 and 45.
            float margin = thickness * 3f;
            float startX = currX + margin;
            float endX = currX + length - margin;
            float step = thickness * 5f;
            // Right-to-left tabs extend to the left of currX.
            if (rtl)
            {
                startX -= length;
                endX -= length;
            }
            if (startX >= 0f)
                startX += step * 0.999f;
            if (endX < 0f)
                endX -= step * 0.999f;
            startX = (float)Math.Floor(startX / step) * step;
            endX = (float)Math.Floor(endX / step) * step;
            // If snapping leaves less than one thickness, no leader is drawn.
            if (endX - startX >= thickness)
                DrawLine(new PointF(startX, lineY), new PointF(endX, lineY), pen);
        }

        /// <summary>
        /// Builds an open one-segment path; the caller disposes it.
        /// </summary>
        private IPath CreateLinePath(PointF start, PointF end)
        {
            IPath path = CreatePath();
            path.BeginFigure(start);
            path.AddLine(end);
            path.EndFigure(FigureEnd.Open);
            path.Close();
            return path;
        }

        /// <summary>
        /// Returns a grid-fitted outline path from the TrueType hinting interpreter, or null when
        /// hinting is off for the font or the format or when the interpreter is invalid; callers
        /// then fall back to unhinted outlines.
        /// </summary>
        private IPath TryCreateHintedPath(GlyphRun run, Font font, float scale, bool vertical)
        {
            IPath path = null;
            if (font.EnableHinting && run.Format.EnableFontHinting)
            {
                FontTables tables = font.CreateFontTables(Array.Empty<TableTag>());
                // The interpreter size is ten times the em size in output units, rounded;
                // AppendContours scales the resulting points back by 0.1. Example: scale 0.01 and
                // 2048 units per em give 205.
                int size = (int)(scale * font.UnitsPerEm * 10f + 0.5f);
                // A cached interpreter for this font and size is reused when there is one;
                // otherwise a new one is built and initialised.
                HintingInterpreter interpreter = HintingInterpreter.Acquire(font, size);
                if (interpreter == null)
                {
                    try
                    {
                        interpreter = new HintingInterpreter(tables);
                        interpreter.Initialize(size);
                    }
                    catch (Exception)
                    {
                        // A failed initialisation leaves the interpreter invalidated, so no hinted
                        // path is built with it; if the constructor itself threw, interpreter is
                        // still null.
                        interpreter?.Invalidate();
                    }
                }
                if (interpreter != null)
                {
                    try
                    {
                        // EnsureFontTables loads the metric tables the contour code reads before
                        // any outline is built.
                        if (!interpreter.IsInvalidated)
                        {
                            EnsureFontTables(tables);
                            path = vertical
                                ? CreateHintedVerticalGlyphPath(run, interpreter, tables, scale)
                                : CreateHintedGlyphPath(run, interpreter, tables, scale);
                        }
                    }
                    finally
                    {
                        // The interpreter goes back to the cache whether or not building the
                        // outline succeeded.
                        interpreter.CacheInstance(font);
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// Hinted outlines when available; otherwise CFF outlines for PostScript fonts and TrueType
        /// outlines for the rest.
        /// </summary>
        internal IPath CreateGlyphPath(GlyphRun run, Font font, float scale)
        {
            IPath path = TryCreateHintedPath(run, font, scale, false);
            if (path == null)
                path = font.PostScript ? CreateCffGlyphPath(run, font, scale) : CreateTrueTypeGlyphPath(run, font, scale);
            return path;
        }

        /// <summary>
        /// Builds one hinted path for the run. Glyphs advance to the right, or for right-to-left
        /// runs to the left, with x placement mirrored and the origin moved back by the glyph's
        /// scaled RunIndex value. Glyphs without contours add nothing but still advance.
        /// </summary>
        private IPath CreateHintedGlyphPath(GlyphRun run, HintingInterpreter interpreter, FontTables tables, float scale)
        {
            IPath path = CreatePath();
            path.SetFillMode(FillMode.Winding);
            int glyphCount = run.GlyphCount;
            float advance = 0f;
            GlyphInfo glyph = run.FirstGlyph;
            bool rtl = run.RightToLeft;
            for (int i = 0; i < glyphCount; i++)
            {
                float originX = advance;
                float placement = scale * glyph.XPlacement;
                if (!rtl)
                {
                    advance += scale * glyph.GlyphAdvance;
                }
                else
                {
                    advance -= scale * glyph.GlyphAdvance;
                    originX -= scale * glyph.RunIndex;
                    placement = -placement;
                }
                GlyphLoader.ContourRange[] contours = GetGlyphContours(tables, glyph.GlyphIndex, interpreter);
                // y placement is negated because font y points up while page y points down.
                if (contours != null)
                    AppendContours(interpreter, path, contours, originX + placement, 0f - scale * glyph.YPlacement);
                glyph = glyph.NextGlyph;
            }
            return path;
        }

        internal IPath CreateVerticalGlyphPath(GlyphRun run, Font font, float scale)
        {
            IPath path = TryCreateHintedPath(run, font, scale, true);
            if (path == null)
                path = font.PostScript ? CreateCffVerticalGlyphPath(run, font, scale) : CreateTrueTypeVerticalGlyphPath(run, font, scale);
            return path;
        }

        /// <summary>
        /// Vertical hinted path: glyphs advance downward, and each glyph's top comes from its yMax
        /// plus its top side bearing when vmtx exists, otherwise from the font's typographic
        /// ascender.
        /// </summary>
        private IPath CreateHintedVerticalGlyphPath(GlyphRun run, HintingInterpreter interpreter, FontTables tables, float scale)
        {
            IPath path = CreatePath();
            path.SetFillMode(FillMode.Winding);
            int glyphCount = run.GlyphCount;
            float advance = 0f;
            GlyphLoader loader = tables.GlyfDrawData;
            VerticalMetricsTable vmtx = tables.VmtxData;
            int uprightShift = 0;
            int originY = tables.Font.TypoAscenderValue;
            GlyphInfo glyph = run.FirstGlyph;
            for (int i = 0; i < glyphCount; i++)
            {
                int glyphIndex = glyph.GlyphIndex;
                GlyphLoader.ContourRange[] contours = GetGlyphContours(tables, glyphIndex, interpreter);
                if (contours != null)
                {
                    // Emulated-upright glyphs are moved left by half their ClusterIndex value,
                    // using integer division.
                    if ((glyph.Flags & GlyphFlags.EmulatedUpright) != 0)
                        uprightShift = -glyph.ClusterIndex / 2;
                    if (vmtx != null)
                        originY = loader.Glyphs[glyphIndex].YMax + vmtx.GetTopSideBearing(glyphIndex);
                    AppendContours(interpreter, path, contours, 0f + (glyph.XPlacement + uprightShift) * scale, advance + (glyph.YPlacement + originY) * scale);
                }
                // The advance grows for every glyph, including glyphs that have no contours.
                advance += scale * glyph.GlyphAdvance;
                glyph = glyph.NextGlyph;
            }
            return path;
        }

        /// <summary>
        /// Loads the tables that hinted outlines need, starting from the first one missing: missing
        /// glyph data brings hmtx, vmtx and hhea along; missing hmtx brings vmtx and hhea; missing
        /// vmtx loads vmtx only when the font has a vhea table, and otherwise loads hhea if it is
        /// absent.
        /// </summary>
        internal static void EnsureFontTables(FontTables tables)
        {
            if (tables.GlyfDrawData == null)
            {
                tables.LoadTables(new TableTag[] { TableTag.GlyfDraw, TableTag.hmtx, TableTag.vmtx, TableTag.hhea });
                return;
            }
            if (tables.HmtxData == null)
            {
                tables.LoadTables(new TableTag[] { TableTag.hmtx, TableTag.vmtx, TableTag.hhea });
                return;
            }
            if (tables.VmtxData == null)
            {
                if (tables.Font.HasVheaTable)
                {
                    tables.LoadTables(new TableTag[] { TableTag.vmtx });
                    return;
                }
                if (tables.HheaData == null)
                    tables.LoadTables(new TableTag[] { TableTag.hhea });
            }
        }

        /// <summary>
        /// Prepares one glyph for the interpreter: copies its on-curve flags into TouchFlags,
        /// writes its points scaled and rounded into zone 1, and runs its instructions if it has
        /// any. Returns its contours, or null for a missing glyph or one without contours.
        /// </summary>
        internal static unsafe GlyphLoader.ContourRange[] GetGlyphContours(FontTables tables, int glyphIndex, HintingInterpreter interpreter)
        {
            GlyphLoader loader = tables.GlyfDrawData;
            GlyphLoader.GlyphBase glyph = loader.Glyphs[glyphIndex];
            if (glyph == null)
                return null;
            glyph.EnsureLoaded();
            GlyphLoader.ContourRange[] contours = glyph.Contours;
            if (contours.Length == 0)
                return null;
            HorizontalMetricsTable hmtx = tables.HmtxData;
            VerticalMetricsTable vmtx = tables.VmtxData;
            int ascender = 0;
            int descender = 0;
            // Without vmtx, the vertical phantom points use the horizontal ascender and descender
            // when the font has a kern table, otherwise the hhea values.
            if (vmtx == null)
            {
                Font font = tables.Font;
                if (font.HasKernTable)
                {
                    ascender = font.HorizontalAscender;
                    descender = -font.HorizontalDescender;
                }
                else
                {
                    ascender = tables.HheaData.Ascender;
                    descender = tables.HheaData.Descender;
                }
            }
            // The flag copy covers four points more than the outline, one for each phantom point
            // set below.
            int wordCount = CoreUtilities.GetWordCount(glyph.PointCount + 4);
            fixed (uint* source = glyph.OnCurveBits, target = interpreter.TouchFlags)
            {
                PixelOps.CopyWords(source, target, wordCount);
            }
            PointF[] points = interpreter.Zone1OriginalPoints;
            float pointScale = interpreter.Scale;
            // Simple glyphs: every contour point is scaled by the interpreter's scale and rounded.
            if (glyph is GlyphLoader.SimpleGlyph)
            {
                foreach (GlyphLoader.ContourRange contour in contours)
                {
                    for (int end = contour.endPoint + 1, p = contour.startPoint; p < end; p++)
                        points[p] = new PointF(PixelOps.Round(glyph.GetX(p) * pointScale), PixelOps.Round(glyph.GetY(p) * pointScale));
                }
            }
            else
            {
                // Composite glyphs: contours are visited component by component, skipping missing
                // components, while the points still come from the composite glyph itself.
                GlyphLoader.CompositeGlyph composite = glyph as GlyphLoader.CompositeGlyph;
                if (composite != null)
                {
                    List<GlyphLoader.CompositeGlyph.ComponentRecord> components = composite.Components;
                    int contourBase = 0;
                    for (int c = 0; c < components.Count; c++)
                    {
                        GlyphLoader.GlyphBase component = loader.Glyphs[components[c].GlyphIndex];
                        if (component == null)
                            continue;
                        int componentContours = component.Contours.Length;
                        for (int j = 0; j < componentContours; j++)
                        {
                            GlyphLoader.ContourRange contour = contours[j + contourBase];
                            for (int end = contour.endPoint + 1, p = contour.startPoint; p < end; p++)
                                points[p] = new PointF(PixelOps.Round(glyph.GetX(p) * pointScale), PixelOps.Round(glyph.GetY(p) * pointScale));
                        }
                        contourBase += componentContours;
                    }
                }
            }
            // Phantom points follow the outline points: left and right side-bearing positions on
            // x, then top and bottom positions on y, as TrueType instructions expect.
            if (glyph.Instructions.Length != 0)
            {
                int pointCount = glyph.PointCount;
                int left = glyph.XMin - hmtx.GetLeftSideBearing(glyphIndex);
                int right = left + hmtx.GetAdvanceWidth(glyphIndex);
                int top, bottom;
                if (vmtx != null)
                {
                    top = glyph.YMax + vmtx.GetTopSideBearing(glyphIndex);
                    bottom = top - vmtx.GetAdvanceHeight(glyphIndex);
                }
                else
                {
                    top = ascender;
                    bottom = descender;
                }
                points[pointCount] = new PointF(PixelOps.Round(pointScale * left), 0f);
                points[pointCount + 1] = new PointF(PixelOps.Round(pointScale * right), 0f);
                points[pointCount + 2] = new PointF(0f, PixelOps.Round(pointScale * top));
                points[pointCount + 3] = new PointF(0f, PixelOps.Round(pointScale * bottom));
                // Runs the glyph's instructions; the fitted points stay in Zone1OriginalPoints,
                // where AppendContours reads them.
                interpreter.ExecuteGlyph(glyph, 0, false, false);
            }
            return contours;
        }

        /// <summary>
        /// Converts hinted TrueType contours into path figures at (x, y). Points are multiplied by
        /// 0.1, undoing the tenfold interpreter size, and y is flipped. Each contour starts at its
        /// first on-curve point, else its last on-curve point, else the midpoint of its first and
        /// last points; two off-curve points in a row imply an on-curve point halfway between them.
        /// </summary>
        internal static void AppendContours(HintingInterpreter interpreter, IPath path, GlyphLoader.ContourRange[] contours, float x, float y)
        {
            uint[] onCurve = interpreter.TouchFlags;
            PointF[] points = interpreter.Zone1OriginalPoints;
            foreach (GlyphLoader.ContourRange contour in contours)
            {
                int first = contour.startPoint;
                int last = contour.endPoint;
                float startX, startY;
                // The start point is consumed here, so the loop below begins after it.
                if (CoreUtilities.GetBit(onCurve, first))
                {
                    PointF p = points[first];
                    startX = x + p.X * 0.1f;
                    startY = y - p.Y * 0.1f;
                    first++;
                }
                else if (CoreUtilities.GetBit(onCurve, last))
                {
                    // Starting from the last point means the loop stops before it, since the
                    // figure already begins there.
                    PointF p = points[last];
                    startX = x + p.X * 0.1f;
                    startY = y - p.Y * 0.1f;
                    last--;
                }
                else
                {
                    // With both ends off-curve, the implied on-curve midpoint between them is the
                    // start, and both points stay in the loop as control points.
                    PointF p1 = points[first];
                    PointF p2 = points[last];
                    startX = x + (p1.X + p2.X) * 0.1f * 0.5f;
                    startY = y - (p1.Y + p2.Y) * 0.1f * 0.5f;
                }
                path.BeginFigure(new PointF(startX, startY));
                for (int i = first; i <= last; i++)
                {
                    PointF p = points[i];
                    float px = x + p.X * 0.1f;
                    float py = y - p.Y * 0.1f;
                    // On-curve points are straight line ends.
                    if (CoreUtilities.GetBit(onCurve, i))
                    {
                        path.AddLine(new PointF(px, py));
                    }
                    else if (i < last)
                    {
                        PointF next = points[i + 1];
                        float nx = x + next.X * 0.1f;
                        float ny = y - next.Y * 0.1f;
                        if (CoreUtilities.GetBit(onCurve, i + 1))
                        {
                            path.AddQuadraticBezier(new PointF(px, py), new PointF(nx, ny));
                            // The next point was on-curve and has been used as this curve's end,
                            // so it is skipped.
                            i++;
                        }
                        else
                        {
                            // Two off-curve points in a row: the curve ends at their midpoint, the
                            // implied on-curve point.
                            path.AddQuadraticBezier(new PointF(px, py), new PointF((px + nx) / 2f, (py + ny) / 2f));
                        }
                    }
                    else
                    {
                        // An off-curve last point curves back to the start point, closing the
                        // contour.
                        path.AddQuadraticBezier(new PointF(px, py), new PointF(startX, startY));
                    }
                }
                path.EndFigure(FigureEnd.Closed);
            }
        }

        /// <summary>
        /// Unhinted TrueType path: same placement rules as CreateHintedGlyphPath, but outlines come
        /// straight from the glyph data, scaled by scale.
        /// </summary>
        private IPath CreateTrueTypeGlyphPath(GlyphRun run, Font font, float scale)
        {
            IPath path = CreatePath();
            path.SetFillMode(FillMode.Winding);
            int glyphCount = run.GlyphCount;
            // Only the glyph-drawing table is requested here.
            GlyphLoader loader = font.CreateFontTables(new TableTag[] { TableTag.GlyfDraw }).GlyfDrawData;
            GlyphInfo glyph = run.FirstGlyph;
            float advance = 0f;
            bool rtl = run.RightToLeft;
            for (int i = 0; i < glyphCount; i++)
            {
                float originX = advance;
                float placement = scale * glyph.XPlacement;
                if (!rtl)
                {
                    advance += scale * glyph.GlyphAdvance;
                }
                else
                {
                    advance -= scale * glyph.GlyphAdvance;
                    originX -= scale * glyph.RunIndex;
                    placement = -placement;
                }
                GlyphLoader.GlyphBase outline = loader.Glyphs[glyph.GlyphIndex];
                if (outline != null)
                    AppendGlyphOutline(outline, path, scale, originX + placement, -scale * glyph.YPlacement);
                glyph = glyph.NextGlyph;
            }
            path.Close();
            return path;
        }

        /// <summary>
        /// Unhinted vertical TrueType path: same top and upright rules as the hinted vertical
        /// builder, with the typographic ascender as top when vmtx is absent.
        /// </summary>
        private IPath CreateTrueTypeVerticalGlyphPath(GlyphRun run, Font font, float scale)
        {
            IPath path = CreatePath();
            path.SetFillMode(FillMode.Winding);
            int glyphCount = run.GlyphCount;
            FontTables tables = font.CreateFontTables(new TableTag[] { TableTag.GlyfDraw, TableTag.vmtx });
            GlyphLoader loader = tables.GlyfDrawData;
            VerticalMetricsTable vmtx = tables.VmtxData;
            GlyphInfo glyph = run.FirstGlyph;
            int uprightShift = 0;
            int originY = font.TypoAscenderValue;
            float advance = 0f;
            for (int i = 0; i < glyphCount; i++)
            {
                if ((glyph.Flags & GlyphFlags.EmulatedUpright) != 0)
                    uprightShift = -glyph.ClusterIndex / 2;
                int glyphIndex = glyph.GlyphIndex;
                GlyphLoader.GlyphBase outline = loader.Glyphs[glyphIndex];
                if (outline != null)
                {
                    if (vmtx != null)
                        originY = vmtx.GetTopSideBearing(glyphIndex) + outline.YMax;
                    AppendGlyphOutline(outline, path, scale, (glyph.XPlacement + uprightShift) * scale, (glyph.YPlacement + originY) * scale + advance);
                }
                advance += scale * glyph.GlyphAdvance;
                glyph = glyph.NextGlyph;
            }
            path.Close();
            return path;
        }

        /// <summary>
        /// CFF path: CFF2 charstrings are used when the font has them, otherwise CFF charstrings;
        /// right-to-left placement follows the TrueType rules.
        /// </summary>
        private IPath CreateCffGlyphPath(GlyphRun run, Font font, float scale)
        {
            IPath path = CreatePath();
            path.SetFillMode(FillMode.Winding);
            int glyphCount = run.GlyphCount;
            FontTables tables = font.CreateFontTables(new TableTag[] { TableTag.CFF, TableTag.CFF2 });
            CffTable cff = tables.CffData;
            CffFont cff2 = tables.Cff2Data;
            GlyphInfo glyph = run.FirstGlyph;
            float advance = 0f;
            bool rtl = run.RightToLeft;
            for (int i = 0; i < glyphCount; i++)
            {
                FloatPair[] commands;
                if (cff2 != null)
                    commands = cff2.CharStrings2[glyph.GlyphIndex].GetCommands(cff2);
                else
                    commands = cff.CharStrings[glyph.GlyphIndex].GetCommands(cff);
                float originX = advance;
                float placement = scale * glyph.XPlacement;
                if (!rtl)
                {
                    advance += scale * glyph.GlyphAdvance;
                }
                else
                {
                    advance -= scale * glyph.GlyphAdvance;
                    originX -= scale * glyph.RunIndex;
                    placement = -placement;
                }
                AppendCffOutline(commands, path, scale, originX + placement, -scale * glyph.YPlacement);
                glyph = glyph.NextGlyph;
            }
            path.Close();
            return path;
        }

        /// <summary>
        /// Returns a glyph's top in font units for vertical layout, along with its outline
        /// commands. A VORG table wins; otherwise the vmtx top side bearing is added to the
        /// charstring's top, and with neither table the typographic ascender is used.
        /// </summary>
        private static float GetCffVerticalOrigin(Font font, CffTable cff, CffFont cff2, VerticalOriginTable vorg, VerticalMetricsTable vmtx, ushort glyphIndex, out FloatPair[] commands)
        {
            float originY;
            if (cff2 != null)
            {
                CffFont.CharString2 charString = cff2.CharStrings2[glyphIndex];
                commands = charString.GetCommands(cff2);
                originY = charString.Top;
            }
            else
            {
                CffTable.CharString charString = cff.CharStrings[glyphIndex];
                commands = charString.GetCommands(cff);
                originY = charString.YMax;
            }
            if (vorg != null)
                originY = vorg.GetOriginY(glyphIndex);
            else if (vmtx != null)
                originY += vmtx.GetTopSideBearing(glyphIndex);
            else
                originY = font.TypoAscenderValue;
            return originY;
        }

        /// <summary>
        /// Unhinted vertical CFF path: glyphs advance downward with tops from GetCffVerticalOrigin.
        /// </summary>
        private IPath CreateCffVerticalGlyphPath(GlyphRun run, Font font, float scale)
        {
            IPath path = CreatePath();
            path.SetFillMode(FillMode.Winding);
            int glyphCount = run.GlyphCount;
            FontTables tables = font.CreateFontTables(new TableTag[] { TableTag.CFF, TableTag.CFF2, TableTag.VORG, TableTag.vmtx });
            CffTable cff = tables.CffData;
            CffFont cff2 = tables.Cff2Data;
            VerticalOriginTable vorg = tables.VorgData;
            VerticalMetricsTable vmtx = tables.VmtxData;
            GlyphInfo glyph = run.FirstGlyph;
            int uprightShift = 0;
            float advance = 0f;
            for (int i = 0; i < glyphCount; i++)
            {
                if ((glyph.Flags & GlyphFlags.EmulatedUpright) != 0)
                    uprightShift = -glyph.ClusterIndex / 2;
                FloatPair[] commands;
                float originY = GetCffVerticalOrigin(font, cff, cff2, vorg, vmtx, glyph.GlyphIndex, out commands);
                AppendCffOutline(commands, path, scale, (glyph.XPlacement + uprightShift) * scale, (glyph.YPlacement + originY) * scale + advance);
                advance += scale * glyph.GlyphAdvance;
                glyph = glyph.NextGlyph;
            }
            path.Close();
            return path;
        }

        /// <summary>
        /// Builds horizontal decoration segments for an emulated-upright run, one per glyph, each
        /// ClusterIndex units wide and offset by position from the glyph's vertical origin.
        /// Neighbouring glyphs at the same y (within 0.01) continue one figure, and a different y
        /// starts a new one.
        /// </summary>
        internal IPath CreateTrueTypeDecorationPath(GlyphRun run, Font font, float scale, float position)
        {
            IPath path = CreatePath();
            int glyphCount = run.GlyphCount;
            FontTables tables = font.CreateFontTables(new TableTag[] { TableTag.GlyfDraw, TableTag.vmtx });
            GlyphLoader loader = tables.GlyfDrawData;
            VerticalMetricsTable vmtx = tables.VmtxData;
            GlyphInfo glyph = run.FirstGlyph;
            int originY = font.TypoAscenderValue;
            float advance = 0f;
            float endX = 0f;
            float lineY = 0f;
            bool started = false;
            for (int i = 0; i < glyphCount; i++)
            {
                int width = glyph.ClusterIndex;
                int uprightShift = -width / 2;
                int glyphIndex = glyph.GlyphIndex;
                GlyphLoader.GlyphBase outline = loader.Glyphs[glyphIndex];
                if (outline != null)
                {
                    if (vmtx != null)
                        originY = vmtx.GetTopSideBearing(glyphIndex) + outline.YMax;
                    float startX = (glyph.XPlacement + uprightShift) * scale;
                    float startY = (glyph.YPlacement + originY) * scale + advance - position;
                    if (started)
                    {
                        // A y change ends the current segment at the previous glyph's right end
                        // and starts a new figure.
                        if (Math.Abs(startY - lineY) >= 0.01f)
                        {
                            path.AddLine(new PointF(endX, lineY));
                            path.EndFigure(FigureEnd.Open);
                            path.BeginFigure(new PointF(startX, startY));
                            lineY = startY;
                        }
                    }
                    else
                    {
                        started = true;
                        path.BeginFigure(new PointF(startX, startY));
                        lineY = startY;
                    }
                    // Glyphs without outlines neither start nor extend a segment, but still
                    // advance.
                    endX = width * scale + startX;
                }
                advance += scale * glyph.GlyphAdvance;
                glyph = glyph.NextGlyph;
            }
            if (started)
            {
                path.AddLine(new PointF(endX, lineY));
                path.EndFigure(FigureEnd.Open);
            }
            path.Close();
            return path;
        }

        /// <summary>
        /// CFF counterpart of CreateTrueTypeDecorationPath, with glyph tops from
        /// GetCffVerticalOrigin; here every glyph contributes to a segment.
        /// </summary>
        internal IPath CreateCffDecorationPath(GlyphRun run, Font font, float scale, float position)
        {
            IPath path = CreatePath();
            int glyphCount = run.GlyphCount;
            FontTables tables = font.CreateFontTables(new TableTag[] { TableTag.CFF, TableTag.CFF2, TableTag.VORG, TableTag.vmtx });
            CffTable cff = tables.CffData;
            CffFont cff2 = tables.Cff2Data;
            VerticalOriginTable vorg = tables.VorgData;
            VerticalMetricsTable vmtx = tables.VmtxData;
            GlyphInfo glyph = run.FirstGlyph;
            float advance = 0f;
            float endX = 0f;
            float lineY = 0f;
            bool started = false;
            for (int i = 0; i < glyphCount; i++)
            {
                int width = glyph.ClusterIndex;
                int uprightShift = -width / 2;
                FloatPair[] commands;
                float originY = GetCffVerticalOrigin(font, cff, cff2, vorg, vmtx, glyph.GlyphIndex, out commands);
                float startX = (glyph.XPlacement + uprightShift) * scale;
                float startY = (glyph.YPlacement + originY) * scale + advance - position;
                if (started)
                {
                    if (Math.Abs(startY - lineY) >= 0.01f)
                    {
                        path.AddLine(new PointF(endX, lineY));
                        path.EndFigure(FigureEnd.Open);
                        path.BeginFigure(new PointF(startX, startY));
                        lineY = startY;
                    }
                }
                else
                {
                    started = true;
                    path.BeginFigure(new PointF(startX, startY));
                    lineY = startY;
                }
                endX = width * scale + startX;
                advance += scale * glyph.GlyphAdvance;
                glyph = glyph.NextGlyph;
            }
            if (started)
            {
                path.AddLine(new PointF(endX, lineY));
                path.EndFigure(FigureEnd.Open);
            }
            path.Close();
            return path;
        }

        /// <summary>
        /// Palette index 65535 (0xFFFF) means the text colour in COLR; other indexes are read from
        /// the palette, and an index past its end throws.
        /// </summary>
        private static Color GetLayerColor(int paletteIndex, Color textColor, uint[] colors)
        {
            if (paletteIndex == 65535)
                return textColor;
            if (paletteIndex < colors.Length)
                return Color.FromArgb((int)colors[paletteIndex]);
            throw new Exception(string.Format(Strings.ColorIndexOutOfBounds, paletteIndex, colors.Length));
        }

        /// <summary>
        /// Draws COLR colour glyphs. Glyphs without a base record are filled in the text colour and
        /// outlined with the bold pen; layered glyphs fill each layer in record order with its
        /// palette colour and no pen, so later layers paint over earlier ones.
        /// </summary>
        internal void DrawTrueTypeColorGlyphs(GlyphRun run, Font font, float scale, Color color, CpalPalette palette, Pen pen)
        {
            FontTables tables = font.CreateFontTables(new TableTag[] { TableTag.GlyfDraw, TableTag.COLR });
            GlyphLoader loader = tables.GlyfDrawData;
            ColrTable colr = tables.ColrData;
            ColrTable.LayerRecord[] layers = colr.LayerRecords;
            uint[] colors = palette.Colors;
            GlyphInfo glyph = run.FirstGlyph;
            float advance = 0f;
            int glyphCount = run.GlyphCount;
            bool rtl = run.RightToLeft;
            for (int i = 0; i < glyphCount; i++)
            {
                float originX = advance;
                float glyphX = scale * glyph.XPlacement;
                if (!rtl)
                {
                    advance += scale * glyph.GlyphAdvance;
                }
                else
                {
                    advance -= scale * glyph.GlyphAdvance;
                    originX -= scale * glyph.RunIndex;
                    glyphX = -glyphX;
                }
                glyphX += originX;
                float glyphY = -scale * glyph.YPlacement;
                int baseIndex = colr.FindBaseGlyphIndex(glyph.GlyphIndex);
                if (baseIndex < 0)
                {
                    FillGlyph(loader.Glyphs[glyph.GlyphIndex], scale, glyphX, glyphY, color, pen);
                }
                else
                {
                    ColrTable.BaseGlyphRecord record = colr.BaseGlyphRecords[baseIndex];
                    int firstLayer = record.FirstLayerIndex;
                    for (int end = firstLayer + record.LayerCount, l = firstLayer; l < end; l++)
                    {
                        ColrTable.LayerRecord layer = layers[l];
                        Color layerColor = GetLayerColor(layer.PaletteIndex, color, colors);
                        FillGlyph(loader.Glyphs[layer.GlyphId], scale, glyphX, glyphY, layerColor, null);
                    }
                }
                glyph = glyph.NextGlyph;
            }
        }

        /// <summary>
        /// Vertical counterpart of DrawTrueTypeColorGlyphs; glyphs without an outline are skipped
        /// but still advance.
        /// </summary>
        internal void DrawTrueTypeColorGlyphsVertical(GlyphRun run, Font font, float scale, Color color, CpalPalette palette, Pen pen)
        {
            FontTables tables = font.CreateFontTables(new TableTag[] { TableTag.GlyfDraw, TableTag.vmtx, TableTag.COLR });
            GlyphLoader loader = tables.GlyfDrawData;
            VerticalMetricsTable vmtx = tables.VmtxData;
            ColrTable colr = tables.ColrData;
            ColrTable.LayerRecord[] layers = colr.LayerRecords;
            uint[] colors = palette.Colors;
            GlyphInfo glyph = run.FirstGlyph;
            int uprightShift = 0;
            int originY = font.TypoAscenderValue;
            float advance = 0f;
            for (int glyphCount = run.GlyphCount, i = 0; i < glyphCount; i++)
            {
                if ((glyph.Flags & GlyphFlags.EmulatedUpright) != 0)
                    uprightShift = -glyph.ClusterIndex / 2;
                int glyphIndex = glyph.GlyphIndex;
                GlyphLoader.GlyphBase outline = loader.Glyphs[glyphIndex];
                if (outline != null)
                {
                    if (vmtx != null)
                        originY = vmtx.GetTopSideBearing(glyphIndex) + outline.YMax;
                    float glyphX = (glyph.XPlacement + uprightShift) * scale;
                    float glyphY = (glyph.YPlacement + originY) * scale + advance;
                    int baseIndex = colr.FindBaseGlyphIndex(glyphIndex);
                    if (baseIndex < 0)
                    {
                        FillGlyph(outline, scale, glyphX, glyphY, color, pen);
                    }
                    else
                    {
                        ColrTable.BaseGlyphRecord record = colr.BaseGlyphRecords[baseIndex];
                        int firstLayer = record.FirstLayerIndex;
                        for (int end = firstLayer + record.LayerCount, l = firstLayer; l < end; l++)
                        {
                            ColrTable.LayerRecord layer = layers[l];
                            Color layerColor = GetLayerColor(layer.PaletteIndex, color, colors);
                            FillGlyph(loader.Glyphs[layer.GlyphId], scale, glyphX, glyphY, layerColor, null);
                        }
                    }
                }
                advance += scale * glyph.GlyphAdvance;
                glyph = glyph.NextGlyph;
            }
        }

        /// <summary>
        /// Fills one glyph outline in its own path and outlines it when a pen is given; a null
        /// glyph draws nothing.
        /// </summary>
        private void FillGlyph(GlyphLoader.GlyphBase glyph, float scale, float x, float y, Color color, Pen pen)
        {
            if (glyph == null)
                return;
            using (IPath path = CreatePath())
            {
                path.SetFillMode(FillMode.Winding);
                AppendGlyphOutline(glyph, path, scale, x, y);
                path.Close();
                FillPath(path, color);
                if (pen != null)
                    DrawPath(path, pen);
            }
        }

        /// <summary>
        /// Unhinted TrueType contour conversion: same rules as AppendContours, but using font units
        /// multiplied by scale.
        /// </summary>
        private static void AppendGlyphOutline(GlyphLoader.GlyphBase glyph, IPath path, float scale, float x, float y)
        {
            glyph.EnsureLoaded();
            GlyphLoader.ContourRange[] contours = glyph.Contours;
            uint[] onCurve = glyph.OnCurveBits;
            foreach (GlyphLoader.ContourRange contour in contours)
            {
                int first = contour.startPoint;
                int last = contour.endPoint;
                float startX, startY;
                if (CoreUtilities.GetBit(onCurve, first))
                {
                    startX = x + glyph.GetX(first) * scale;
                    startY = y - glyph.GetY(first) * scale;
                    first++;
                }
                else if (CoreUtilities.GetBit(onCurve, last))
                {
                    startX = x + glyph.GetX(last) * scale;
                    startY = y - glyph.GetY(last) * scale;
                    last--;
                }
                else
                {
                    startX = x + (glyph.GetX(first) + glyph.GetX(last)) * scale / 2f;
                    startY = y - (glyph.GetY(first) + glyph.GetY(last)) * scale / 2f;
                }
                path.BeginFigure(new PointF(startX, startY));
                for (int i = first; i <= last; i++)
                {
                    float px = x + glyph.GetX(i) * scale;
                    float py = y - glyph.GetY(i) * scale;
                    if (CoreUtilities.GetBit(onCurve, i))
                    {
                        path.AddLine(new PointF(px, py));
                    }
                    else if (i < last)
                    {
                        float nx = x + glyph.GetX(i + 1) * scale;
                        float ny = y - glyph.GetY(i + 1) * scale;
                        if (CoreUtilities.GetBit(onCurve, i + 1))
                        {
                            path.AddQuadraticBezier(new PointF(px, py), new PointF(nx, ny));
                            i++;
                        }
                        else
                        {
                            path.AddQuadraticBezier(new PointF(px, py), new PointF((px + nx) / 2f, (py + ny) / 2f));
                        }
                    }
                    else
                    {
                        path.AddQuadraticBezier(new PointF(px, py), new PointF(startX, startY));
                    }
                }
                path.EndFigure(FigureEnd.Closed);
            }
        }

        /// <summary>
        /// CFF counterpart of DrawTrueTypeColorGlyphs, filling glyphs and layers through
        /// FillCffGlyph.
        /// </summary>
        internal void DrawCffColorGlyphs(GlyphRun run, Font font, float scale, Color color, CpalPalette palette, Pen pen)
        {
            FontTables tables = font.CreateFontTables(new TableTag[] { TableTag.CFF, TableTag.CFF2, TableTag.COLR });
            ColrTable colr = tables.ColrData;
            ColrTable.LayerRecord[] layers = colr.LayerRecords;
            uint[] colors = palette.Colors;
            GlyphInfo glyph = run.FirstGlyph;
            float advance = 0f;
            int glyphCount = run.GlyphCount;
            bool rtl = run.RightToLeft;
            for (int i = 0; i < glyphCount; i++)
            {
                float originX = advance;
                float glyphX = scale * glyph.XPlacement;
                if (!rtl)
                {
                    advance += scale * glyph.GlyphAdvance;
                }
                else
                {
                    advance -= scale * glyph.GlyphAdvance;
                    originX -= scale * glyph.RunIndex;
                    glyphX = -glyphX;
                }
                glyphX += originX;
                float glyphY = -scale * glyph.YPlacement;
                int baseIndex = colr.FindBaseGlyphIndex(glyph.GlyphIndex);
                if (baseIndex < 0)
                {
                    FillCffGlyph(tables, glyph.GlyphIndex, scale, glyphX, glyphY, color, pen);
                }
                else
                {
                    ColrTable.BaseGlyphRecord record = colr.BaseGlyphRecords[baseIndex];
                    int firstLayer = record.FirstLayerIndex;
                    for (int end = firstLayer + record.LayerCount, l = firstLayer; l < end; l++)
                    {
                        ColrTable.LayerRecord layer = layers[l];
                        Color layerColor = GetLayerColor(layer.PaletteIndex, color, colors);
                        FillCffGlyph(tables, layer.GlyphId, scale, glyphX, glyphY, layerColor, null);
                    }
                }
                glyph = glyph.NextGlyph;
            }
        }

        /// <summary>
        /// Vertical CFF colour glyphs, placed with GetCffVerticalOrigin.
        /// </summary>
        internal void DrawCffColorGlyphsVertical(GlyphRun run, Font font, float scale, Color color, CpalPalette palette, Pen pen)
        {
            FontTables tables = font.CreateFontTables(new TableTag[] { TableTag.CFF, TableTag.CFF2, TableTag.VORG, TableTag.vmtx, TableTag.COLR });
            CffTable cff = tables.CffData;
            CffFont cff2 = tables.Cff2Data;
            VerticalOriginTable vorg = tables.VorgData;
            VerticalMetricsTable vmtx = tables.VmtxData;
            ColrTable colr = tables.ColrData;
            ColrTable.LayerRecord[] layers = colr.LayerRecords;
            uint[] colors = palette.Colors;
            GlyphInfo glyph = run.FirstGlyph;
            int uprightShift = 0;
            float advance = 0f;
            for (int glyphCount = run.GlyphCount, i = 0; i < glyphCount; i++)
            {
                if ((glyph.Flags & GlyphFlags.EmulatedUpright) != 0)
                    uprightShift = -glyph.ClusterIndex / 2;
                FloatPair[] commands;
                float originY = GetCffVerticalOrigin(font, cff, cff2, vorg, vmtx, glyph.GlyphIndex, out commands);
                float glyphX = (glyph.XPlacement + uprightShift) * scale;
                float glyphY = (glyph.YPlacement + originY) * scale + advance;
                int baseIndex = colr.FindBaseGlyphIndex(glyph.GlyphIndex);
                if (baseIndex < 0)
                {
                    FillCffGlyph(tables, glyph.GlyphIndex, scale, glyphX, glyphY, color, pen);
                }
                else
                {
                    ColrTable.BaseGlyphRecord record = colr.BaseGlyphRecords[baseIndex];
                    int firstLayer = record.FirstLayerIndex;
                    for (int end = firstLayer + record.LayerCount, l = firstLayer; l < end; l++)
                    {
                        ColrTable.LayerRecord layer = layers[l];
                        Color layerColor = GetLayerColor(layer.PaletteIndex, color, colors);
                        FillCffGlyph(tables, layer.GlyphId, scale, glyphX, glyphY, layerColor, null);
                    }
                }
                advance += scale * glyph.GlyphAdvance;
                glyph = glyph.NextGlyph;
            }
        }

        /// <summary>
        /// Fills one CFF or CFF2 glyph in its own path and outlines it when a pen is given.
        /// </summary>
        private void FillCffGlyph(FontTables tables, int glyphIndex, float scale, float x, float y, Color color, Pen pen)
        {
            using (IPath path = CreatePath())
            {
                path.SetFillMode(FillMode.Winding);
                FloatPair[] commands;
                CffFont cff2 = tables.Cff2Data;
                if (cff2 != null)
                    commands = cff2.CharStrings2[glyphIndex].GetCommands(cff2);
                else
                    commands = tables.CffData.CharStrings[glyphIndex].GetCommands(tables.CffData);
                AppendCffOutline(commands, path, scale, x, y);
                path.Close();
                FillPath(path, color);
                if (pen != null)
                    DrawPath(path, pen);
            }
        }

        /// <summary>
        /// Ends the current figure closed when it has segments, or drops a figure that only has a
        /// start point.
        /// </summary>
        private static void CloseCffFigure(IPath path)
        {
            if (path.FigureStarted)
            {
                if (path.FigureHasSegments)
                    path.EndFigure(FigureEnd.Closed);
                else
                    path.CancelFigure();
            }
        }

        /// <summary>
        /// Converts CFF outline commands into path calls. FloatRect is a cubic Bézier with control
        /// points (Width, Height) and (X, Y) and end point (First, Second); Extent is a line;
        /// Offset2 closes the previous figure and starts a new one. y is flipped into page space.
        /// </summary>
        private static void AppendCffOutline(FloatPair[] commands, IPath path, float scale, float x, float y)
        {
            foreach (FloatPair command in commands)
            {
                FloatRect curve = command as FloatRect;
                if (curve != null)
                {
                    path.AddBezier(
                        new PointF(curve.Width * scale + x, y - curve.Height * scale),
                        new PointF(curve.X * scale + x, y - curve.Y * scale),
                        new PointF(curve.First * scale + x, y - curve.Second * scale));
                }
                else if (command is Extent)
                {
                    path.AddLine(new PointF(command.First * scale + x, y - command.Second * scale));
                }
                else if (command is Offset2)
                {
                    CloseCffFigure(path);
                    path.BeginFigure(new PointF(command.First * scale + x, y - command.Second * scale));
                }
            }
            // Closes the last figure, which no later Offset2 command will close.
            CloseCffFigure(path);
        }

        /// <summary>
        /// One decoration group over runs startIndex to endIndex of a line; position and thickness
        /// are length-weighted averages, and startOffset and endOffset trim the group's outer ends.
        /// </summary>
        protected internal class DecorationRun
        {
            internal int startIndex;
            internal int endIndex;
            internal float position;
            internal float thickness;
            internal float startOffset;
            internal float endOffset;
            internal float length;
        }

        /// <summary>
        /// Returned by PushClip: disposing removes the clip from its surface and disposes the
        /// region. Disposing again does nothing.
        /// </summary>
        public class Clip : IDisposable
        {
            private GcGraphics graphics;
            private IClipRegion clipRegion;

            internal Clip(GcGraphics graphics, IClipRegion clipRegion)
            {
                this.graphics = graphics;
                this.clipRegion = clipRegion;
            }

            public void Dispose()
            {
                if (clipRegion != null)
                {
                    if (graphics != null)
                        graphics.InternalRemoveClip(clipRegion);
                    clipRegion.Dispose();
                    clipRegion = null;
                }
                graphics = null;
            }
        }

        /// <summary>
        /// One side of the border ring. Each subclass knows where its side starts and which arcs
        /// and lines it adds: a corner shared with a neighbour whose pen is equivalent is drawn
        /// whole by one side, and one between different pens is split at the corner's control
        /// point.
        /// </summary>
        private abstract class BorderEdge
        {
            protected ArcSegment arcSegment;
            public BorderEdge nextEdge;
            public BorderEdge previousEdge;
            public bool isDrawn;
            public Pen pen;

            public abstract PointF GetStartPoint(ref RoundedRectGeometry geometry);

            public abstract void AddEdgeSegment(IPath path, ref RoundedRectGeometry geometry);

            /// <summary>
            /// Resets per-call state; the arc settings are reset too, because the subclasses only
            /// change the arc's end point and size.
            /// </summary>
            public void SetPen(Pen value)
            {
                isDrawn = false;
                pen = value;
                arcSegment.ArcSize = ArcSize.Small;
                arcSegment.RotationAngle = 0f;
                arcSegment.SweepDirection = SweepDirection.Clockwise;
            }

            /// <summary>
            /// A side needs drawing when no earlier chain covered it and its pen exists and is
            /// visible.
            /// </summary>
            public bool NeedsDrawing()
            {
                return !isDrawn && pen != null && pen.Visible;
            }

            /// <summary>
            /// Half a pen's width, or 0 for no pen; square corners are adjusted by this amount.
            /// </summary>
            protected static float HalfWidth(Pen value)
            {
                return value == null ? 0f : value.Width / 2f;
            }
        }

        /// <summary>
        /// Left side, drawn bottom to top. A rounded bottom-left corner starts at its control
        /// point; a square one starts half the bottom pen's width above the corner.
        /// </summary>
        private class LeftEdge : BorderEdge
        {
            public override PointF GetStartPoint(ref RoundedRectGeometry geometry)
            {
                if (geometry.IsBottomLeftRounded)
                    return geometry.BottomLeftControlPoint();
                return new PointF(geometry.BottomLeftEnd.X, geometry.BottomLeftEnd.Y - HalfWidth(previousEdge.pen));
            }

            public override void AddEdgeSegment(IPath path, ref RoundedRectGeometry geometry)
            {
                // The lower half of the bottom-left arc belongs to the bottom side, so this side
                // draws its own half only when the pens differ.
                if (!Pen.AreEquivalent(pen, previousEdge.pen) && geometry.IsBottomLeftRounded)
                {
                    arcSegment.Size.Width = geometry.BottomLeftRadiusX;
                    arcSegment.Size.Height = geometry.BottomLeftRadiusY;
                    arcSegment.Point = geometry.BottomLeftEnd;
                    path.AddArc(arcSegment);
                }
                // With an equivalent top pen this side stops where the top-left arc begins; the
                // top side draws that arc whole.
                if (Pen.AreEquivalent(pen, nextEdge.pen))
                {
                    path.AddLine(geometry.TopLeftStart);
                    return;
                }
                // With a different pen, this side draws the top-left arc only as far as its
                // control point.
                if (geometry.IsTopLeftRounded)
                {
                    path.AddLine(geometry.TopLeftStart);
                    arcSegment.Size.Width = geometry.TopLeftRadiusX;
                    arcSegment.Size.Height = geometry.TopLeftRadiusY;
                    arcSegment.Point = geometry.TopLeftControlPoint();
                    path.AddArc(arcSegment);
                    return;
                }
                // At a square corner the vertical sides stop short by half the horizontal pen's
                // width, while the horizontal sides extend by half the vertical pen's width, so
                // the corner square is painted once, by the horizontal side.
                path.AddLine(new PointF(geometry.TopLeftStart.X, geometry.TopLeftStart.Y + HalfWidth(nextEdge.pen)));
            }
        }

        /// <summary>
        /// Top side, drawn left to right; it starts at the arc start when the left pen is
        /// equivalent, else at the corner's control point or half the left pen's width beyond a
        /// square corner.
        /// </summary>
        private class TopEdge : BorderEdge
        {
            public override PointF GetStartPoint(ref RoundedRectGeometry geometry)
            {
                if (Pen.AreEquivalent(pen, previousEdge.pen))
                    return geometry.TopLeftStart;
                if (geometry.IsTopLeftRounded)
                    return geometry.TopLeftControlPoint();
                return new PointF(geometry.TopLeftStart.X - HalfWidth(previousEdge.pen), geometry.TopLeftStart.Y);
            }

            public override void AddEdgeSegment(IPath path, ref RoundedRectGeometry geometry)
            {
                // The top side always draws the top-left arc from wherever its start point left
                // off.
                if (geometry.IsTopLeftRounded)
                {
                    arcSegment.Point = geometry.TopLeftEnd;
                    arcSegment.Size.Width = geometry.TopLeftRadiusX;
                    arcSegment.Size.Height = geometry.TopLeftRadiusY;
                    path.AddArc(arcSegment);
                }
                if (geometry.IsTopRightRounded || Pen.AreEquivalent(pen, nextEdge.pen))
                {
                    path.AddLine(geometry.TopRightStart);
                    if (geometry.IsTopRightRounded)
                    {
                        arcSegment.Size.Width = geometry.TopRightRadiusX;
                        arcSegment.Size.Height = geometry.TopRightRadiusY;
                        // With an equivalent right pen the whole top-right arc is drawn here;
                        // otherwise only up to the control point.
                        arcSegment.Point = Pen.AreEquivalent(pen, nextEdge.pen) ? geometry.TopRightEnd : geometry.TopRightControlPoint();
                        path.AddArc(arcSegment);
                    }
                }
                else
                {
                    // A square corner with a different right pen is covered by extending half that
                    // pen's width.
                    path.AddLine(new PointF(geometry.TopRightStart.X + HalfWidth(nextEdge.pen), geometry.TopRightStart.Y));
                }
            }
        }

        /// <summary>
        /// Right side, drawn top to bottom, following the same rules as the left side with the
        /// top-right and bottom-right corners.
        /// </summary>
        private class RightEdge : BorderEdge
        {
            public override PointF GetStartPoint(ref RoundedRectGeometry geometry)
            {
                if (geometry.IsTopRightRounded)
                    return geometry.TopRightControlPoint();
                return new PointF(geometry.TopRightEnd.X, geometry.TopRightEnd.Y + HalfWidth(previousEdge.pen));
            }

            public override void AddEdgeSegment(IPath path, ref RoundedRectGeometry geometry)
            {
                if (!Pen.AreEquivalent(pen, previousEdge.pen) && geometry.IsTopRightRounded)
                {
                    arcSegment.Point = geometry.TopRightEnd;
                    arcSegment.Size.Width = geometry.TopRightRadiusX;
                    arcSegment.Size.Height = geometry.TopRightRadiusY;
                    path.AddArc(arcSegment);
                }
                if (Pen.AreEquivalent(pen, nextEdge.pen))
                {
                    path.AddLine(geometry.BottomRightStart);
                    return;
                }
                if (geometry.IsBottomRightRounded)
                {
                    path.AddLine(geometry.BottomRightStart);
                    arcSegment.Point = geometry.BottomRightControlPoint();
                    arcSegment.Size.Width = geometry.BottomRightRadiusX;
                    arcSegment.Size.Height = geometry.BottomRightRadiusY;
                    path.AddArc(arcSegment);
                    return;
                }
                path.AddLine(new PointF(geometry.BottomRightStart.X, geometry.BottomRightStart.Y - HalfWidth(nextEdge.pen)));
            }
        }

        /// <summary>
        /// Bottom side, drawn right to left, following the same rules as the top side with the
        /// bottom-right and bottom-left corners.
        /// </summary>
        private class BottomEdge : BorderEdge
        {
            public override PointF GetStartPoint(ref RoundedRectGeometry geometry)
            {
                if (Pen.AreEquivalent(pen, previousEdge.pen))
                    return geometry.BottomRightStart;
                if (geometry.IsBottomRightRounded)
                    return geometry.BottomRightControlPoint();
                return new PointF(geometry.BottomRightEnd.X + HalfWidth(previousEdge.pen), geometry.BottomRightEnd.Y);
            }

            public override void AddEdgeSegment(IPath path, ref RoundedRectGeometry geometry)
            {
                if (geometry.IsBottomRightRounded)
                {
                    arcSegment.Point = geometry.BottomRightEnd;
                    arcSegment.Size.Width = geometry.BottomRightRadiusX;
                    arcSegment.Size.Height = geometry.BottomRightRadiusY;
                    path.AddArc(arcSegment);
                }
                if (geometry.IsBottomLeftRounded || Pen.AreEquivalent(pen, nextEdge.pen))
                {
                    path.AddLine(geometry.BottomLeftStart);
                    if (geometry.IsBottomLeftRounded)
                    {
                        arcSegment.Size.Width = geometry.BottomLeftRadiusX;
                        arcSegment.Size.Height = geometry.BottomLeftRadiusY;
                        arcSegment.Point = Pen.AreEquivalent(pen, nextEdge.pen) ? geometry.BottomLeftEnd : geometry.BottomLeftControlPoint();
                        path.AddArc(arcSegment);
                    }
                }
                else
                {
                    path.AddLine(new PointF(geometry.BottomLeftStart.X - HalfWidth(nextEdge.pen), geometry.BottomLeftStart.Y));
                }
            }
        }

        /// <summary>
        /// Result of ComputeImageLayout: tile size, first-tile offset and tile count for each axis.
        /// </summary>
        private protected struct ImageLayout
        {
            public SizeF TileSize;
            public float OffsetX;
            public int CountX;
            public float OffsetY;
            public int CountY;
        }

        /// <summary>
        /// The values match the numeric AlignHorz and AlignVert values cast in ComputeImageLayout.
        /// </summary>
        private enum ImageAlignMode
        {
            Start = 0,
            Center = 1,
            End = 2,
        }

        /// <summary>
        /// Placement of a box within a rectangle on each axis, used by AlignBounds and
        /// DrawRotatedLayouts.
        /// </summary>
        private enum HorizontalPlacement
        {
            Left = 0,
            Right = 1,
            Center = 2,
        }

        private enum VerticalPlacement
        {
            Top = 0,
            Bottom = 1,
            Middle = 2,
        }
    }
}
