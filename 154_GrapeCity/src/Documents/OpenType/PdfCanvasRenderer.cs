/*
 * Draws a parsed PDF content stream onto a GcGraphics target by overriding the callbacks of
 * ContentStreamRenderer for paths, images, form XObjects, shadings, glyphs, soft masks and tiling
 * patterns. Clipping is kept on a private stack of ClipEntry items. Each push creates a clip
 * region on CurrentGraphics and records its device-space bounds, and each OnStateRestored pops
 * one, so pushes and restores must pair up. Clipping text modes are deferred: PaintGlyph records
 * glyph outlines and EndText merges them into one clip. Nested content (forms, soft masks, tiles,
 * Type 3 glyphs) is drawn by swapping the parser, resources, CurrentGraphics and PixelBounds,
 * running ProcessContentStream, and restoring those fields in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Receives the drawing callbacks of ContentStreamRenderer and issues the matching calls on
    /// CurrentGraphics, which may be the root target, a transparency group's graphics or a tile
    /// bitmap's graphics.
    /// </summary>
    internal class PdfCanvasRenderer : ContentStreamRenderer
    {
        /// <summary>
        /// Device-space lower bound for stroke widths on raster targets. For example, OnPathPainted
        /// raises a width of 0.1 under a transform scale of 2 (0.2 device units) to 0.4 / 2 = 0.2
        /// user units.
        /// </summary>
        public const float MinStrokeWidth = 0.4f;

        /// <summary>
        /// Target given to the constructor. Initialize brackets the whole page with its block
        /// operation and composites the page group back onto it.
        /// </summary>
        public readonly GcGraphics RootGraphics;
        public readonly RenderingCache RenderCache;
        /// <summary>
        /// Snapshot of the root target's features taken at construction. The drawing methods read
        /// CurrentGraphics.Features instead, because CurrentGraphics can be swapped for a group or
        /// tile target.
        /// </summary>
        public readonly GcGraphicsFeatures GraphicsFeatures;
        /// <summary>
        /// When true, Initialize skips the TransparencyScanner pass and treats the content as using
        /// no transparency features, so no page-level group is made.
        /// </summary>
        public readonly bool DisableTransparency;

        /// <summary>
        /// Page area in device space as passed in. Initialize rounds it outward into PixelBounds.
        /// </summary>
        protected RectangleF PageBounds;
        /// <summary>
        /// Integer device area currently being painted. While drawing into a transparency group or
        /// tile bitmap, it is replaced by a zero-origin rectangle of that target's size and
        /// restored afterward.
        /// </summary>
        protected Rectangle PixelBounds;

        /// <summary>The area being painted, in device space (the pixel bounds, else the page bounds).</summary>
        internal RectangleF DeviceBounds => PixelBounds.IsEmpty ? PageBounds : PixelBounds;

        /// <summary>
        /// Transform shared by every outline in _clipPaths. It is taken from the first clipping
        /// glyph of a text object and used by EndText when it builds the combined clip region.
        /// </summary>
        private Matrix3x2 _clipTransform;

        /// <summary>
        /// Where drawing currently goes. It starts as RootGraphics, and group or tile rendering
        /// switches it temporarily, always restoring it in a finally block.
        /// </summary>
        public GcGraphics CurrentGraphics;

        /// <summary>
        /// Lower bound on the largest tile bitmap side in ComputeTileSteps. The actual cap is the
        /// larger of this and the pixel size of the painted area.
        /// </summary>
        private const int MaxPathSizeInPoints = 3000;

        /// <summary>
        /// One entry per pushed clip, in push order. Each entry owns its region and path, which are
        /// disposed when OnStateRestored pops it. GetClipBounds intersects the recorded bounds.
        /// </summary>
        private readonly List<ClipEntry> _clipStack = new List<ClipEntry>();

        /// <summary>
        /// Glyph outlines collected by PaintGlyph for clipping text modes, all expressed relative
        /// to _clipTransform. EndText consumes and clears them.
        /// </summary>
        private readonly List<RecordingPath> _clipPaths = new List<RecordingPath>();

        #region ctor

        /// <summary>
        /// PixelBounds stays empty until Initialize runs, so DeviceBounds falls back to PageBounds
        /// before then.
        /// </summary>
        public PdfCanvasRenderer(ContentStreamParser parser, Matrix3x2 initialTransform, PageResources resources,
            GcGraphics graphics, RenderingCache renderingCache, ErrorMode errorMode, RectangleF pageBounds, bool disableTransparency,
            ViewState viewState)
            : base(parser, initialTransform, resources, errorMode, viewState)
        {
            RootGraphics = graphics;
            GraphicsFeatures = graphics.Features;
            CurrentGraphics = graphics;
            RenderCache = renderingCache;
            DisableTransparency = disableTransparency;
            PageBounds = pageBounds;
        }
        #endregion ctor

        /// <summary>
        /// Rounds a rectangle outward to whole pixels and returns the fractional offset of the
        /// original origin inside the result. Example: X = 10.3 and Width = 5.4 (Right 15.7) give X
        /// = 10 and Width = 16 - 10 = 6, with an offset X of 0.3.
        /// </summary>
        private static void SplitClipRect(RectangleF clipRect, out Rectangle expandedClipRect, out PointF clipTransform)
        {
            expandedClipRect = new Rectangle(
                (int)Math.Floor(clipRect.X),
                (int)Math.Floor(clipRect.Y),
                (int)Math.Ceiling(clipRect.Right) - (int)Math.Floor(clipRect.X),
                (int)Math.Ceiling(clipRect.Bottom) - (int)Math.Floor(clipRect.Y));
            clipTransform = new PointF(
                clipRect.X - expandedClipRect.X,
                clipRect.Y - expandedClipRect.Y);
        }

        #region clipping

        /// <summary>
        /// Rebuilds a PathState as an IPath on g. Each figure starts at its start point, its line
        /// and curve segments are appended in order, and it is ended closed or open as recorded.
        /// FillRule.Alternate maps to FillMode.Alternate, and any other rule maps to Winding. The
        /// caller owns and disposes the returned path.
        /// </summary>
        private IPath CreatePath(GcGraphics g, PathState pathState, FillRule fillMode)
        {
            IPath path = GcGraphicsExt.CreatePath(g);
            path.SetFillMode(fillMode == FillRule.Alternate ? FillMode.Alternate : FillMode.Winding);

            foreach (PathFigure figure in pathState.Figures)
            {
                path.BeginFigure(new PointF(figure.StartX, figure.StartY));
                foreach (PathSegment segment in figure.Segments)
                {
                    if (segment is LineSegment line)
                    {
                        path.AddLine(new PointF(line.X, line.Y));
                    }
                    else if (segment is CurveSegment curve)
                    {
                        path.AddBezier(
                            new PointF(curve.Control1X, curve.Control1Y),
                            new PointF(curve.Control2X, curve.Control2Y),
                            new PointF(curve.EndX, curve.EndY));
                    }
                }
                path.EndFigure(figure.IsClosed ? FigureEnd.Closed : FigureEnd.Open);
            }
            path.Close();

            return path;
        }

        /// <summary>
        /// At the end of a text object, merges the glyph outlines gathered for clipping text modes
        /// into a single path and pushes it as one clip. Later drawing is then clipped to the union
        /// of those glyphs until the matching OnStateRestored. When nothing was gathered, it does
        /// nothing.
        /// </summary>
        protected override void EndText()
        {
            if (_clipPaths.Count > 0)
            {
                IPath path = CurrentGraphics.CreatePath();
                foreach (RecordingPath recorded in _clipPaths)
                {
                    foreach (RecordingPath.Figure figure in recorded)
                    {
                        path.BeginFigure(figure.StartPoint);
                        foreach (RecordingPath.Segment2 segment in figure)
                            segment.Emit(path);
                        path.EndFigure(figure.EndStyle);
                    }
                }
                // All recorded outlines take the fill mode of the first one.
                path.SetFillMode(_clipPaths[0].FillRule);
                path.Close();

                // The outlines were recorded relative to _clipTransform, so the region is created
                // under that transform and the previous transform is put back right after.
                Matrix3x2 saveTr = CurrentGraphics.GetTransformInternal();
                CurrentGraphics.SetTransformInternal(_clipTransform);
                IClipRegion newClip = CurrentGraphics.CreateClipRegion(path);
                // Bounds are measured through the same transform, so this entry's device-space
                // bounds can be intersected with the others in GetClipBounds.
                _clipStack.Add(new ClipEntry(newClip, path, path.GetBounds(_clipTransform)));
                CurrentGraphics.PushClip(newClip);
                CurrentGraphics.SetTransformInternal(saveTr);
                // Counts the clip push as one more operation on the current graphics state, as
                // PushFlippedClip also does.
                graphicsState.OpCount++;
                // Clearing lets the next text object start a fresh set and choose its own
                // _clipTransform.
                _clipPaths.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Text arrays reach the current font only when content is visible and a font is set. The
        /// font is given this renderer so that it can draw through it.
        /// </summary>
        protected override void OnTextArray(PdfArray array)
        {
            if (IsVisible() && graphicsState.Font != null)
                graphicsState.Font.ApplyRenderParams(this, array);
        }

        /// <summary>
        /// Resolves a non-solid paint to a pattern resource and fills path with it. A shading
        /// reference fills with no underlying color, while a pattern reference passes its
        /// UnderlyingColor along. Any other paint, a missing resource or a null pattern leaves the
        /// path unfilled. The caller's transform is left untouched, because the pattern code reads
        /// graphicsState itself.
        /// </summary>
        protected void FillWithPattern(IPath path, global::GrapeCity.Documents.Core.GroupKind.PaintSpec color)
        {
            var shadingRef = color as ShadingColorSpace.ShadingResourceRef;
            if (shadingRef != null)
            {
                ColorSpaceResource shading = resources?.GetPatternResource(shadingRef.Name);
                if (shading != null)
                    shading.GetPattern(((ContentStreamProcessor)this).Document)?.Fill(this, path, null);
                // Returns after a shading reference even if it was not found, so the pattern
                // branch is not tried for it.
                return;
            }

            var patternRef = color as ColorSpaceHolder.PatternResourceRef;
            if (patternRef == null)
                return;

            ColorSpaceResource resource = resources?.GetPatternResource(patternRef.Name);
            if (resource != null)
            {
                ColorSpaceResource.Pattern pattern = resource.GetPattern(((ContentStreamProcessor)this).Document);
                if (pattern == null)
                    return;
                pattern.Fill(this, path, patternRef.UnderlyingColor);
            }
        }

        protected void FillWithPatternFallback(IPath path, global::GrapeCity.Documents.Core.GroupKind.PaintSpec color)
        {
        }

        /// <summary>
        /// Paints the pending path for the fill and stroke operators. A non-null fillMode requests
        /// a fill and stroke requests a stroke. Solid colors are drawn under the path's full
        /// transform, and a non-solid fill goes through FillWithPattern. The graphics transform is
        /// restored at the end in every branch.
        /// </summary>
        protected override void OnPathPainted(bool stroke, FillRule? fillMode)
        {
            // Nothing is built or drawn while IsVisible reports false.
            if (!IsVisible())
                return;

            bool filled = false;
            Matrix3x2 saveTr = CurrentGraphics.GetTransformInternal();
            // For stroke-only painting fillMode is null, and the default fill rule is used; this
            // only affects filling.
            using (IPath path = CreatePath(CurrentGraphics, pathState, fillMode.GetValueOrDefault()))
            {
                Matrix3x2 pathTr = graphicsState.Transform;
                // Maps path space to device space: the graphics-state transform first, then the
                // transform already on the graphics object.
                Matrix3x2 pathFinalTr = Matrix3x2.Multiply(pathTr, saveTr);

                if (fillMode.HasValue)
                {
                    if (graphicsState.GetFillColor(out Color fillColor))
                    {
                        CurrentGraphics.SetTransformInternal(pathFinalTr);
                        // Records that the path transform is already set, so the stroke branch
                        // does not set it again.
                        filled = true;
                        CurrentGraphics.FillPath(path, fillColor);
                    }
                    else
                    {
                        FillWithPattern(path, graphicsState.FillColor);
                    }
                }

                if (stroke)
                {
                    if (graphicsState.GetStrokeColor(out Color strokeColor))
                    {
                        if (!filled)
                            CurrentGraphics.SetTransformInternal(pathFinalTr);

                        float strokeWidth = graphicsState.LineWidth;
                        // Only raster targets (those without the Vector feature) get the
                        // minimum-width adjustment, and only when the transform can be decomposed
                        // into scales.
                        if ((CurrentGraphics.Features & GcGraphicsFeatures.Vector) == 0 &&
                            DMatrix.TryCreate(pathFinalTr, out DMatrix pathTrDMatrix))
                        {
                            // The smaller scale magnitude is used so that the thinnest direction
                            // still reaches MinStrokeWidth. Example: width 0.2 with scales 3 and 1
                            // gives 0.2 < 0.4, so the width becomes 0.4 / 1 = 0.4.
                            float scale = Math.Min(Math.Abs(pathTrDMatrix.ScaleX), Math.Abs(pathTrDMatrix.ScaleY));
                            if (strokeWidth * scale < MinStrokeWidth)
                                strokeWidth = MinStrokeWidth / scale;
                        }
                        CurrentGraphics.DrawPath(path, CreatePen(strokeColor, strokeWidth));
                    }
                    else
                    {
                        // A transform set for a solid fill is undone before the non-solid stroke
                        // branch runs under the original transform.
                        if (filled)
                            CurrentGraphics.SetTransformInternal(saveTr);
                        FillWithPatternFallback(path, graphicsState.StrokeColor);
                    }
                }
            }
            CurrentGraphics.SetTransformInternal(saveTr);
        }

        /// <summary>
        /// Pushes pathState as a clip. The path is built and measured under State.Transform
        /// followed by the current graphics transform, so both the region and its recorded bounds
        /// are in device space. Each call adds one stack entry that a later OnStateRestored must
        /// pop. RenderFormContent uses it to clip a form to its bounding box.
        /// </summary>
        protected override void OnPathPaint(PathState pathState, FillRule fillMode)
        {
            Matrix3x2 saveTr = CurrentGraphics.GetTransformInternal();
            Matrix3x2 worldTf = Matrix3x2.Multiply(State.Transform, saveTr);
            CurrentGraphics.SetTransformInternal(worldTf);
            IPath path = CreatePath(CurrentGraphics, pathState, fillMode);
            IClipRegion newClip = CurrentGraphics.CreateClipRegion(path);
            _clipStack.Add(new ClipEntry(newClip, path, path.GetBounds(worldTf)));
            CurrentGraphics.PushClip(newClip);
            CurrentGraphics.SetTransformInternal(saveTr);
        }

        /// <summary>
        /// Pushes path as a clip in glyph space with the y axis mirrored (M22 = -1), the same space
        /// PaintGlyph uses to fill and stroke outlines. The clip entry takes ownership of path and
        /// disposes it when popped.
        /// </summary>
        protected void PushFlippedClip(IPath path)
        {
            Matrix3x2 saveTr = CurrentGraphics.GetTransformInternal();
            Matrix3x2 worldTf = Matrix3x2.Multiply(GetGlyphTransform(), saveTr);
            Matrix3x2 newFlip = Matrix3x2.Identity;
            newFlip.M22 = -1f;
            worldTf = Matrix3x2.Multiply(newFlip, worldTf);
            CurrentGraphics.SetTransformInternal(worldTf);
            IClipRegion newClip = CurrentGraphics.CreateClipRegion(path);
            _clipStack.Add(new ClipEntry(newClip, path, path.GetBounds(worldTf)));
            CurrentGraphics.PushClip(newClip);
            CurrentGraphics.SetTransformInternal(saveTr);
            graphicsState.OpCount++;
        }

        /// <summary>
        /// Pushes a rectangle clip in the current user space. The entry holds no path, and its
        /// bounds are the device-space bounding box of the transformed rectangle.
        /// FillWithRepeatedTiles pushes one per tile and pops it with OnStateRestored.
        /// </summary>
        protected void PushRectClip(RectangleF rect)
        {
            Matrix3x2 saveTr = CurrentGraphics.GetTransformInternal();
            Matrix3x2 worldTf = Matrix3x2.Multiply(State.Transform, saveTr);
            CurrentGraphics.SetTransformInternal(worldTf);
            IClipRegion newClip = CurrentGraphics.CreateClipRegion(rect);
            _clipStack.Add(new ClipEntry(newClip, null,
                GrapeCity.Documents.Drawing.Extensions.Transform(worldTf, rect).ToRect()));
            CurrentGraphics.PushClip(newClip);
            CurrentGraphics.SetTransformInternal(saveTr);
        }

        /// <summary>
        /// Pops the most recent clip entry, removes its region from CurrentGraphics, and disposes
        /// the region and path. It must run once for each pushed clip, and Initialize drains any
        /// left over at the end.
        /// </summary>
        protected override void OnStateRestored()
        {
            ClipEntry lastClip = _clipStack[_clipStack.Count - 1];
            _clipStack.RemoveAt(_clipStack.Count - 1);
            CurrentGraphics.PopClip(lastClip.Region);
            lastClip.Dispose();
        }

        /// <summary>
        /// Paints a shading operator's resource over the current clip with no path of its own. A
        /// null resource draws nothing.
        /// </summary>
        protected override void OnShading(PdfName name, PatternResource shading)
        {
            if (shading != null)
                shading.GetShading(((ContentStreamProcessor)this).Document).Paint(this, null, null);
        }

        /// <summary>
        /// Draws an image XObject as the unit square mapped through the current transform. The
        /// current fill color is passed to decoding, with black used when the fill is not solid.
        /// Bitmaps from RenderCache are never disposed here. A freshly decoded bitmap is disposed
        /// after drawing only when this call owns it and the target allows disposal.
        /// </summary>
        protected override void OnImage(PdfName name, PdfImageBase image)
        {
            if (!IsVisible())
                return;

            GcBitmap bitmap;
            bool ownImage;
            bool svgOwnsImage = false;
            // A null cache key disables caching for this image even when a cache exists.
            object cacheKey = image.GetCacheKey();
            if (!graphicsState.GetFillColor(out Color color))
                color = Color.Black;

            if (RenderCache != null && cacheKey != null)
            {
                // The cache keeps the bitmap, so this call does not own it.
                bitmap = RenderCache.GetBitmap(image, cacheKey, color, errorMode == ErrorMode.Throw);
                ownImage = false;
            }
            else
            {
                bitmap = TryDecodeImage(image, color, errorMode == ErrorMode.Throw, out ownImage);
                // An SVG target gets its OwnImages flag switched on just around DrawImage when
                // this call decoded the bitmap itself, and off again right after.
                if (ownImage && CurrentGraphics is GcSvgGraphics)
                    svgOwnsImage = true;
            }

            if (bitmap != null)
            {
                Matrix3x2 saveTr = CurrentGraphics.GetTransformInternal();
                Matrix3x2 imageTr = Matrix3x2.Multiply(State.Transform, saveTr);
                // FlipMatrix is applied to image space before the current transform.
                imageTr = Matrix3x2.Multiply(FlipMatrix, imageTr);
                CurrentGraphics.SetTransformInternal(imageTr);
                if (svgOwnsImage)
                    ((GcSvgGraphics)CurrentGraphics).OwnImages = true;
                // The destination (0, 0, 1, 1) is stretched, so the transform alone places and
                // sizes the image. It is drawn with the current fill alpha.
                CurrentGraphics.DrawImage(bitmap, new RectangleF(0f, 0f, 1f, 1f), null, ImageAlign.StretchImage, graphicsState.FillAlpha);
                if (svgOwnsImage)
                    ((GcSvgGraphics)CurrentGraphics).OwnImages = false;
                if (CurrentGraphics.ImageCanBeDisposedAfterDrawing && ownImage)
                    bitmap.Dispose();
                CurrentGraphics.SetTransformInternal(saveTr);
            }
        }

        /// <summary>
        /// Renders a form's content into a new transparency group whose area is the form's
        /// device-space bounds clipped to PixelBounds. It outputs the group (null when that area is
        /// empty) and its device rectangle. The caller composites the group and disposes it.
        /// CurrentGraphics, PixelBounds and Mask are swapped during rendering and restored in the
        /// finally block.
        /// </summary>
        private void CreatePdfFormTransparencyGroup(FormXObject form, bool isolated, bool knockout, bool forSoftMask,
            out IGcTransparencyGroup group, out Rectangle groupClipRect)
        {
            // saved data
            var saveG = CurrentGraphics;
            var saveMask = graphicsState.Mask;
            var saveClipRect = PixelBounds;

            group = null;
            groupClipRect = Rectangle.Empty;

            try
            {
                Matrix3x2 saveTr = CurrentGraphics.GetTransformInternal();
                Matrix3x2 formMatrix = Matrix3x2.Multiply(graphicsState.Transform, saveTr);
                // Maps the form's bounding box to device space, where ToRect gives the bounding
                // rectangle of the transformed quadrilateral.
                RectangleF rect = GrapeCity.Documents.Drawing.Extensions.Transform(formMatrix, form.Bounds).ToRect();
                PointF groupRectTranslate;
                SplitClipRect(rect, out groupClipRect, out groupRectTranslate);

                // Clamps the rounded form area to the painted area. Example: form x-range 10..500
                // and PixelBounds 0..400 give 10..400.
                var l = Math.Max(groupClipRect.Left, PixelBounds.Left);
                var t = Math.Max(groupClipRect.Top, PixelBounds.Top);
                var r = Math.Min(groupClipRect.Right, PixelBounds.Right);
                var b = Math.Min(groupClipRect.Bottom, PixelBounds.Bottom);

                groupClipRect = Rectangle.FromLTRB(l, t, r, b);

                // An empty or negative intersection creates no group and renders nothing.
                if (groupClipRect.Width > 0 && groupClipRect.Height > 0)
                {
                    group = CurrentGraphics.CreateTransparencyGroup(groupClipRect, isolated, knockout, forSoftMask);

                    // Shifts the translation so that device point (groupClipRect.X,
                    // groupClipRect.Y) lands at the group's origin. Example: with X = 10, content
                    // at device x = 10 is drawn at group x = 0.
                    saveTr.M31 -= groupClipRect.X;
                    saveTr.M32 -= groupClipRect.Y;
                    group.Graphics.SetTransformInternal(saveTr);

                    PixelBounds = new Rectangle(0, 0, groupClipRect.Width, groupClipRect.Height);
                    // Inside the group, content is drawn with no soft mask and full opacity.
                    // DrawForm applies graphicsState.FillAlpha when it composites the group.
                    graphicsState.Mask = null;
                    CurrentGraphics = group.Graphics;
                    graphicsState.FillAlpha = 1f;
                    graphicsState.StrokeAlpha = 1f;

                    RenderFormContent(form);
                }
            }
            finally
            {
                // A mask created by the form's own content is disposed, unless it is the same
                // object as the saved one.
                if (graphicsState.Mask != saveMask)
                    graphicsState.Mask?.Dispose();
                PixelBounds = saveClipRect;
                CurrentGraphics = saveG;
                graphicsState.Mask = saveMask;
            }
        }

        /// <summary>
        /// Clips to the form's bounding box, runs the form stream through a new parser, pops any
        /// states the stream left pushed, then pops the bounding-box clip. The parser field is
        /// replaced here and restored by RenderForm. A null stream still pushes and pops the clip.
        /// </summary>
        private void RenderFormContent(FormXObject form)
        {
            PathState boundsPath = new PathState();
            boundsPath.AddRectangle(form.Bounds.X, form.Bounds.Y, form.Bounds.Width, form.Bounds.Height);
            OnPathPaint(boundsPath, FillRule.Alternate);

            // The depth is recorded so that unbalanced save operators inside the form are undone
            // before the clip pop.
            int stateDepth = stateStack.Count;
            using (Stream stream = form.GetStream())
            {
                if (stream != null)
                {
                    parser = new ContentStreamParser2(parser.Document, stream, parser.ShouldDecodeImages, resources);
                    ProcessContentStream();
                }
            }
            while (stateStack.Count > stateDepth)
                PopState();

            // Pops the bounding-box clip pushed by OnPathPaint above.
            OnStateRestored();
        }

        /// <summary>
        /// Wraps form rendering in PushState/PopState. It concatenates the form Matrix onto both
        /// matrices and makes the form's resources current, keeping the outer ones on
        /// resourceStack. It then renders directly or through a transparency group. The parser,
        /// resources, resourceStack and savedMatrix are restored in the finally block even if
        /// rendering throws.
        /// </summary>
        private void RenderForm(FormXObject form, bool useGroup, bool isolated, bool knockout, bool forSoftMask,
            out IGcTransparencyGroup group, out Rectangle groupClipRect)
        {
            PushState();
            ContentStreamParser saveParser = parser;
            PageResources saveResources = resources;
            bool resourcesPushed = false;
            Matrix3x2 saveMatrix = savedMatrix;

            group = null;
            groupClipRect = Rectangle.Empty;

            try
            {
                // With System.Numerics row vectors, putting form.Matrix first maps form space
                // through the form matrix and then through the existing transform.
                graphicsState.CurrentMatrix = Matrix3x2.Multiply(form.Matrix, graphicsState.CurrentMatrix);
                graphicsState.Transform = Matrix3x2.Multiply(form.Matrix, graphicsState.Transform);
                // savedMatrix holds the form's transform for the duration of the form and is
                // restored in the finally block.
                savedMatrix = graphicsState.Transform;

                PageResources formResources = form.Resources;
                // A form without its own Resources keeps using the outer resources.
                if (formResources != null)
                {
                    if (resources != null)
                    {
                        resourceStack.Add(resources);
                        resourcesPushed = true;
                    }
                    resources = formResources;
                }

                if (useGroup)
                    CreatePdfFormTransparencyGroup(form, isolated, knockout, forSoftMask, out group, out groupClipRect);
                else
                    RenderFormContent(form);
            }
            finally
            {
                parser = saveParser;
                resources = saveResources;
                if (resourcesPushed)
                    resourceStack.RemoveAt(resourceStack.Count - 1);
                savedMatrix = saveMatrix;
                PopState();
            }
        }

        /// <summary>
        /// Draws a form XObject. It is skipped when content is invisible or the form's layer is
        /// inactive in viewState. A transparency group is used only when the form has group
        /// attributes and CurrentGraphics supports groups; otherwise the content is drawn straight
        /// onto the current target.
        /// </summary>
        protected override void DrawForm(PdfName name, FormXObject form)
        {
            if (!IsVisible())
                return;
            if (viewState != null && form.Layer != null && !viewState.IsLayerActive(form.Layer))
                return;

            bool isTransparencyGroup = false;
            bool isolated = false;
            bool knockout = false;

            GcGraphicsFeatures goFeatures = CurrentGraphics.Features;
            TransparencyGroupWrapper groupAttributes = form.GroupAttributes;
            if (groupAttributes != null && (goFeatures & GcGraphicsFeatures.SupportsTransparencyGroups) != 0)
            {
                isTransparencyGroup = true;
                isolated = groupAttributes.Isolated;
                knockout = groupAttributes.Knockout;
            }

            IGcTransparencyGroup group;
            Rectangle groupClipRect;
            RenderForm(form, isTransparencyGroup, isolated, knockout, false, out group, out groupClipRect);

            if (group != null)
            {
                // Copies the group's pixels from its origin to groupClipRect.Location on the
                // current target, applying the current fill alpha.
                CurrentGraphics.Composite(group, new Rectangle(0, 0, groupClipRect.Width, groupClipRect.Height),
                    groupClipRect.Location,
                    graphicsState.FillAlpha);

                var disposable = group as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }

        /// <summary>
        /// Builds a transparency mask from a soft mask's form by always rendering it into a group
        /// marked for soft-mask use. It returns null when groups are unsupported, the group area is
        /// empty, or no mask is produced. An EldeRaGraphics target gets the TR dictionary copied
        /// onto the created SoftMask. Other targets get TR turned into a per-value mask filter.
        /// </summary>
        protected override SoftMaskHandle CreateSoftMask(SoftMask softMask)
        {
            GcGraphicsFeatures goFeatures = CurrentGraphics.Features;
            if ((goFeatures & GcGraphicsFeatures.SupportsTransparencyGroups) == 0)
                return null;

            bool isolated = false;
            bool knockout = false;
            FormXObject form = softMask.FormXObject;
            TransparencyGroupWrapper groupAttributes = form.GroupAttributes;
            if (groupAttributes != null)
            {
                isolated = groupAttributes.Isolated;
                knockout = groupAttributes.Knockout;
            }

            IGcTransparencyGroup group;
            Rectangle groupClipRect;
            RenderForm(form, true, isolated, knockout, true, out group, out groupClipRect);

            SoftMaskHandle handle = null;
            if (group != null)
            {
                // The Alpha subtype gives an alpha mask, and any other subtype is treated as
                // luminosity.
                TransparencyMaskType maskType = softMask.Subtype == PdfName.Std.Alpha
                    ? TransparencyMaskType.Alpha
                    : TransparencyMaskType.Luminosity;
                EldeRaGraphics pdfGraphics = CurrentGraphics as EldeRaGraphics;
                object mask;
                if (pdfGraphics != null)
                {
                    mask = CurrentGraphics.CreateTransparencyMask(group, maskType, groupClipRect, null);
                    // When the source soft mask has a TR dictionary and the created mask is a
                    // SoftMask, the dictionary is cloned for the target document
                    // (MergeDocumentsData links source and destination) and set on the new mask.
                    if (IPdfDictExt.TryGet<IPdfDict>(softMask, PdfName.Std.TR, out IPdfDict transfer, true))
                    {
                        SoftMask newMask = mask as SoftMask;
                        if (newMask != null)
                        {
                            MergeDocumentsData mergeData = new MergeDocumentsData();
                            mergeData.SourceDoc = ((ContentStreamProcessor)this).Document;
                            mergeData.Doc = pdfGraphics.Doc;
                            IPdfDictExt.Set(newMask, PdfName.Std.TR, transfer.CloneForMerge(mergeData));
                        }
                    }
                }
                else
                {
                    TransferFunction transferFunction = PdfResolveHelpers.GetDictWrapperInline<TransferFunction, IPdfDict>(
                        softMask, PdfName.Std.TR, ((ContentStreamProcessor)this).Document,
                        new Func<EldeRaDocument, IPdfDict, TransferFunction>(TransferFunction.Create));
                    IGcTransparencyMaskFilter filter = null;
                    if (transferFunction != null)
                    {
                        // Without an evaluator, the mask is created with no filter.
                        TransferFunction.Evaluator evaluator = transferFunction.GetEvaluator(1);
                        if (evaluator != null)
                        {
                            // When the function's program bytes equal PdfTokens.FunctionIfElse,
                            // the fixed InvertMaskFilter is used instead of evaluating the
                            // function for each value.
                            if (evaluator is TransferFunction.PostScriptEvaluator)
                            {
                                byte[] program = TransferFunction.GetProgramBytes(transferFunction.PdfDict);
                                if (program != null && BitFlags.BytesEqual(program, PdfTokens.FunctionIfElse))
                                    filter = InvertMaskFilter.Instance;
                            }
                            if (filter == null)
                                filter = new AlphaMaskFilter(evaluator);
                        }
                    }
                    mask = CurrentGraphics.CreateTransparencyMask(group, maskType, groupClipRect, filter);
                }

                if (mask != null)
                    handle = new SoftMaskHandle { Bounds = groupClipRect, Resource = mask };

                // The group is disposed once the mask has been created from it.
                var disposable = group as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            return handle;
        }

        /// <summary>
        /// A null handle clears the target's transparency mask.
        /// </summary>
        protected override void OnSoftMaskChanged(SoftMaskHandle mask)
        {
            CurrentGraphics.SetTransparencyMask(mask != null ? mask.Resource : null);
        }

        /// <summary>
        /// Blend modes are ignored on targets without blend-mode support.
        /// </summary>
        protected override void OnBlendModeChanged(PdfBlendMode blendMode)
        {
            if ((CurrentGraphics.Features & GcGraphicsFeatures.SupportsBlendMode) != 0)
                CurrentGraphics.BlendMode = DocumentUtilities.ToDrawingBlendMode(blendMode);
        }

        /// <summary>
        /// Renders the whole page. Unless transparency is disabled, it first scans the content for
        /// transparency features, then rewinds the parser for the drawing pass. When blend modes
        /// are used and the target supports both blend modes and groups, the page is drawn into an
        /// isolated, non-knockout group covering PixelBounds and composited onto RootGraphics. The
        /// finally block pops leftover clips, disposes the group and ends the block operation.
        /// </summary>
        public override void Initialize()
        {
            IGcTransparencyGroup group = null;
            RootGraphics.BeginBlockOperation();
            try
            {
                TransparencyFeatures features;
                if (DisableTransparency)
                    features = TransparencyFeatures.None;
                else
                    features = TransparencyScanner.Scan(parser, resources, errorMode);

                // The scan read through the parser, so it is rewound before the drawing pass.
                parser.Reset();

                PointF offset;
                // Rounds the page area outward to whole pixels, giving the integer PixelBounds
                // used for groups and tiles.
                SplitClipRect(PageBounds, out PixelBounds, out offset);

                GcGraphicsFeatures goFeatures = CurrentGraphics.Features;
                if ((features & TransparencyFeatures.ContentStreamUsesBlendMode) != 0 &&
                    (goFeatures & GcGraphicsFeatures.SupportsBlendMode) != 0 &&
                    (goFeatures & GcGraphicsFeatures.SupportsTransparencyGroups) != 0)
                {
                    group = RootGraphics.CreateTransparencyGroup(PixelBounds, true, false, false);
                    Matrix3x2 groupTr = RootGraphics.GetTransformInternal();
                    // Shifts the translation so that the PixelBounds origin maps to the group's
                    // origin.
                    groupTr.M31 -= PixelBounds.X;
                    groupTr.M32 -= PixelBounds.Y;
                    group.Graphics.SetTransformInternal(groupTr);

                    Rectangle groupRect = PixelBounds;
                    // Group space starts at zero, so PixelBounds keeps its size but moves to the
                    // origin.
                    PixelBounds.X = 0;
                    PixelBounds.Y = 0;
                    CurrentGraphics = group.Graphics;
                    base.Initialize();
                    // Composites the whole group back at the page's pixel location with no extra
                    // opacity.
                    RootGraphics.Composite(group, new Rectangle(0, 0, groupRect.Width, groupRect.Height),
                        groupRect.Location, default(float?));
                }
                else
                {
                    CurrentGraphics = RootGraphics;
                    base.Initialize();
                }
            }
            finally
            {
                // Pops any clips left by unbalanced content, so the root target is left with none
                // of this renderer's clips.
                while (_clipStack.Count > 0)
                    OnStateRestored();

                var disposable = group as IDisposable;
                if (disposable != null)
                    disposable.Dispose();

                RootGraphics.EndBlockOperation();
            }
        }

        /// <summary>
        /// Asks the image for a bitmap, passing the given color and Color.Transparent. Any
        /// exception is logged to ParserLog when a log exists. It is then rethrown if
        /// throwOnLoadError is set; otherwise the method returns null with ownImage false.
        /// </summary>
        public static GcBitmap TryDecodeImage(PdfImageBase pdfImage, Color color, bool throwOnLoadError, out bool ownImage)
        {
            try
            {
                return pdfImage.RenderBitmap(color, Color.Transparent, out ownImage);
            }
            catch (Exception ex)
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntryException(ex));
                if (throwOnLoadError)
                    throw;
                ownImage = false;
                return null;
            }
        }

        /// <summary>
        /// Draws one glyph according to the text rendering mode. A plain fill with a solid color
        /// goes straight to renderer.DrawGlyph. Every other case builds the outline as a path. Fill
        /// and stroke are applied in glyph space with y mirrored, and clipping modes add a recorded
        /// copy to _clipPaths for EndText. The temporary path is disposed at the end.
        /// </summary>
        public void PaintGlyph(GrapeCity.Documents.Pdf.Text.Font.FontRenderer renderer, int glyph)
        {
            GraphicsState state = State;

            if (state.TextRenderingMode == TextRenderingMode.Fill && state.GetFillColor(out Color glyphColor))
            {
                Matrix3x2 glyphTr = Matrix3x2.Multiply(GetGlyphTransform(), CurrentGraphics.GetTransformInternal());
                renderer.DrawGlyph(CurrentGraphics, glyph, glyphColor, glyphTr);
                return;
            }

            TextRenderingMode mode = state.TextRenderingMode;
            RecordingPath clipPath;
            IPath path;
            if (mode == TextRenderingMode.Clip || mode == TextRenderingMode.FillClip ||
                mode == TextRenderingMode.FillStrokeClip || mode == TextRenderingMode.StrokeClip)
            {
                path = CurrentGraphics.CreatePath();
                // The recorder wraps the path as SourcePath. The outline is appended once into the
                // recorder and once into the real path, and then SourcePath is cleared so the
                // recorder keeps only its own figures.
                clipPath = new RecordingPath(path);
                renderer.AppendPath(clipPath, glyph);
                renderer.AppendPath(path, glyph);
                clipPath.SourcePath = null;
            }
            else
            {
                path = CurrentGraphics.CreatePath();
                clipPath = null;
                renderer.AppendPath(path, glyph);
            }

            if (mode == TextRenderingMode.Fill || mode == TextRenderingMode.FillClip ||
                mode == TextRenderingMode.FillStroke || mode == TextRenderingMode.FillStrokeClip)
            {
                if (state.GetFillColor(out Color fillColor))
                {
                    var fillTr = CurrentGraphics.GetTransformInternal();
                    var newFlip = Matrix3x2.Identity;
                    newFlip.M22 = -1f;
                    var flippedImageTr = Matrix3x2.Multiply(GetGlyphTransform(), fillTr);
                    CurrentGraphics.SetTransformInternal(Matrix3x2.Multiply(newFlip, flippedImageTr));
                    CurrentGraphics.FillPath(path, fillColor);
                    CurrentGraphics.SetTransformInternal(fillTr);
                }
                else
                {
                    // For a non-solid fill, graphicsState.Transform and CurrentMatrix are switched
                    // to the mirrored glyph space, because the pattern code reads them. Both are
                    // restored right after.
                    Matrix3x2 saveTform = graphicsState.Transform;
                    Matrix3x2 saveTm = graphicsState.CurrentMatrix;
                    Matrix3x2 newFlip = Matrix3x2.Identity; newFlip.M22 = -1.0f;

                    graphicsState.Transform = Matrix3x2.Multiply(newFlip, GetGlyphTransform());
                    graphicsState.CurrentMatrix = Matrix3x2.Multiply(newFlip, Matrix3x2.Multiply(GetGlyphMatrix(), graphicsState.CurrentMatrix));

                    FillWithPattern(path, state.FillColor);

                    graphicsState.Transform = saveTform;
                    graphicsState.CurrentMatrix = saveTm;
                }
            }

            if (mode == TextRenderingMode.Stroke || mode == TextRenderingMode.StrokeClip ||
                mode == TextRenderingMode.FillStroke || mode == TextRenderingMode.FillStrokeClip)
            {
                if (state.GetStrokeColor(out Color strokeColor))
                {
                    // Default pen width in glyph space: a quarter of the line width relative to
                    // the font size, capped at 0.04. Example: LineWidth 1 and FontSize 10 give
                    // 0.025.
                    var w = Math.Min(0.04f, graphicsState.LineWidth / graphicsState.FontSize * 0.25f);
                    // On raster targets, the width is recomputed as LineWidth times the user scale
                    // divided by the glyph scale, so the device width matches the line width.
                    // Example: user scale 2 and glyph scale 20 give w = 0.1 glyph units, which is
                    // 2 device units.
                    if ((CurrentGraphics.Features & GcGraphicsFeatures.Vector) == 0)
                    {
                        // avoid super thin lines when drawing to bitmap
                        var tr1 = CurrentGraphics.GetTransformInternal();
                        var newFlip1 = Matrix3x2.Identity;
                        newFlip1.M22 = -1f;
                        var tr2 = Matrix3x2.Multiply(GetGlyphTransform(), tr1);
                        newFlip1 = Matrix3x2.Multiply(newFlip1, tr2);

                        DMatrix trD2;
                        if (DMatrix.TryCreate(newFlip1, out trD2))
                        {
                            float scale2 = Math.Min(Math.Abs(trD2.ScaleX), Math.Abs(trD2.ScaleY));

                            var tr2ar = Matrix3x2.Multiply(graphicsState.Transform, tr1);
                            if (DMatrix.TryCreate(tr2ar, out trD2))
                            {
                                float scale2ar = Math.Min(Math.Abs(trD2.ScaleX), Math.Abs(trD2.ScaleY));
                                w = graphicsState.LineWidth * scale2ar / scale2;
                            }
                        }
                    }

                    GrapeCity.Documents.Drawing.Pen pen = CreatePen(strokeColor, w);
                    // CreatePen may return null, and then no stroke is drawn.
                    if (pen != null)
                    {
                        var strokeTr = CurrentGraphics.GetTransformInternal();
                        var newFlip = Matrix3x2.Identity;
                        newFlip.M22 = -1f;
                        var flippedImageTr = Matrix3x2.Multiply(GetGlyphTransform(), strokeTr);
                        CurrentGraphics.SetTransformInternal(Matrix3x2.Multiply(newFlip, flippedImageTr));
                        CurrentGraphics.DrawPath(path, pen);
                        CurrentGraphics.SetTransformInternal(strokeTr);
                    }
                }
            }

            // The first clipping glyph of a text object fixes _clipTransform. Each later glyph's
            // outline is moved into that space by its own transform times the inverse of
            // _clipTransform, so all recorded outlines share one transform. If _clipTransform
            // cannot be inverted, the outline is added unchanged.
            if (clipPath != null)
            {
                Matrix3x2 glyphTr = Matrix3x2.Multiply(GetGlyphTransform(), CurrentGraphics.GetTransformInternal());
                Matrix3x2 clipTr = Matrix3x2.Identity;
                clipTr.M22 = -1f;
                clipTr = Matrix3x2.Multiply(clipTr, glyphTr);
                if (_clipPaths.Count <= 0)
                {
                    _clipTransform = clipTr;
                }
                else
                {
                    Matrix3x2 inverse;
                    if (Matrix3x2.Invert(_clipTransform, out inverse))
                        clipPath.Transform(Matrix3x2.Multiply(clipTr, inverse));
                }
                _clipPaths.Add(clipPath);
            }
            // The recorded clip outline keeps its own copy of the figures, so the drawing path can
            // be released here.
            path.Dispose();
        }

        /// <summary>
        /// Runs a Type 3 glyph's program as a nested content stream. The transform is the font's
        /// FontMatrix followed by the glyph transform, the font's own resources are used when
        /// present, and the path state starts empty. The parser, resources, path state and graphics
        /// state are restored in the finally block.
        /// </summary>
        public void RenderType3Glyph(FontType3.Type3GlyphSource source, FontType3.Type3GlyphInfo glyph)
        {
            PushState();
            ContentStreamParser saveParser = parser;
            PageResources saveResources = resources;
            // Cloning and clearing the path lets the glyph program start with no pending path,
            // while the outer path survives.
            PathState savePath = pathState.Clone();
            pathState.Clear();
            try
            {
                graphicsState.Transform = Matrix3x2.Multiply(source.FontMatrix, GetGlyphTransform());
                graphicsState.CurrentMatrix = Matrix3x2.Multiply(source.FontMatrix, GetGlyphMatrix());

                PageResources fontResources = ((FontType3)source.OwnerFont).Resources;
                if (fontResources != null)
                    resources = fontResources;

                if (glyph.GlyphProgram != null)
                {
                    using (Stream stream = new MemoryStream(glyph.GlyphProgram))
                    {
                        parser = new ContentStreamParser2(parser.Document, stream, true, resources);
                        ProcessContentStream();
                    }
                }
            }
            finally
            {
                parser = saveParser;
                resources = saveResources;
                pathState = savePath;
                PopState();
            }
        }

        /// <summary>
        /// Targets with the UsePatternInPdfTilling feature get a single tile bitmap used as an
        /// image brush. Other targets replay the pattern content once per tile cell under a clip.
        /// </summary>
        public void FillWithTilingPattern(IPath path, ColorSpaceResource.TilingPattern pattern, global::GrapeCity.Documents.Core.GroupKind.PaintSpec color)
        {
            if ((CurrentGraphics.Features & GcGraphicsFeatures.UsePatternInPdfTilling) != 0)
            {
                FillWithTiledBitmap(path, pattern, color);
                return;
            }
            FillWithRepeatedTiles(path, pattern, color);
        }

        /// <summary>
        /// Renders one tile of the pattern into a transparent bitmap sized from the device scale,
        /// then fills path with an ImageBrush of that bitmap. The device scale is the pattern
        /// matrix's scale times the scale of startMatrix followed by the device transform. The
        /// pattern content runs with identity matrices, the pattern's resources, no soft mask and
        /// the tile graphics as target. All of these are restored before the brush fill.
        /// </summary>
        private void FillWithTiledBitmap(IPath path, ColorSpaceResource.TilingPattern pattern, global::GrapeCity.Documents.Core.GroupKind.PaintSpec color)
        {
            Matrix3x2 pathTr = graphicsState.Transform;
            Matrix3x2 deviceTr = CurrentGraphics.Transform;
            Matrix3x2 worldTr = Matrix3x2.Multiply(pathTr, deviceTr);
            Matrix3x2 inverseWorldTr;
            // A world transform that cannot be inverted leaves the path unfilled.
            if (!Matrix3x2.Invert(worldTr, out inverseWorldTr))
                return;

            Matrix3x2 patternBaseTr = Matrix3x2.Multiply(startMatrix, deviceTr);
            Matrix3x2 patternMatrix = pattern.Matrix.HasValue ? pattern.Matrix.Value : Matrix3x2.Identity;
            float patternScaleX, patternScaleY;
            BitFlags.GetScale(patternMatrix, out patternScaleX, out patternScaleY);
            float baseScaleX, baseScaleY;
            BitFlags.GetScale(patternBaseTr, out baseScaleX, out baseScaleY);
            float scaleX = patternScaleX * baseScaleX;
            float scaleY = patternScaleY * baseScaleY;

            float tileScaleX;
            int tileWidth;
            ComputeTileSteps(pattern.XStep, PixelBounds.Width, scaleX, out tileScaleX, out tileWidth);
            float tileScaleY;
            int tileHeight;
            ComputeTileSteps(pattern.YStep, PixelBounds.Height, scaleY, out tileScaleY, out tileHeight);

            RectangleF bbox = pattern.BBox;
            // A negative bounding-box origin is clamped to zero for both the tile mapping and the
            // brush offset.
            if (bbox.X < 0f)
                bbox.X = 0f;
            if (bbox.Y < 0f)
                bbox.Y = 0f;

            using (GcBitmap tile = DocumentUtilities.CreateSizedGcBitmap(tileWidth, tileHeight, false))
            {
                PushState();
                ContentStreamParser saveParser = parser;
                PageResources saveResources = resources;
                bool resourcesPushed = false;
                Matrix3x2 saveMatrix = savedMatrix;
                GcGraphics saveG = CurrentGraphics;
                SoftMaskHandle saveMask = graphicsState.Mask;
                Rectangle saveClipRect = PixelBounds;
                try
                {
                    graphicsState.CurrentMatrix = Matrix3x2.Identity;
                    graphicsState.Transform = Matrix3x2.Identity;
                    savedMatrix = Matrix3x2.Identity;
                    if (pattern.Resources != null)
                    {
                        if (resources != null)
                        {
                            resourceStack.Add(resources);
                            resourcesPushed = true;
                        }
                        resources = pattern.Resources;
                    }

                    using (GcBitmapGraphics tileGraphics = tile.CreateGraphics(Color.Transparent))
                    {
                        // Maps pattern space to tile pixels, scaling by the tile scales and
                        // shifting so that the bounding-box origin lands at pixel 0.
                        tileGraphics.Transform = new Matrix3x2(tileScaleX, 0f, 0f, tileScaleY, -bbox.X * tileScaleX, -bbox.Y * tileScaleY);
                        PixelBounds = new Rectangle(0, 0, tileWidth, tileHeight);
                        // A given color becomes the fill color for the pattern content.
                        if (color != null)
                            graphicsState.FillColor = color;
                        graphicsState.Mask = null;
                        CurrentGraphics = tileGraphics;

                        // The depth is recorded so that unbalanced save operators in the pattern
                        // content are popped before the tile graphics is disposed.
                        int stateDepth = stateStack.Count;
                        using (Stream stream = pattern.Content.GetPdfStream())
                        {
                            if (stream != null)
                            {
                                parser = new ContentStreamParser2(parser.Document, stream, parser.ShouldDecodeImages, resources);
                                ProcessContentStream();
                            }
                        }
                        while (stateStack.Count > stateDepth)
                            PopState();
                    }
                }
                finally
                {
                    graphicsState.Mask?.Dispose();
                    PixelBounds = saveClipRect;
                    CurrentGraphics = saveG;
                    graphicsState.Mask = saveMask;
                    parser = saveParser;
                    resources = saveResources;
                    if (resourcesPushed)
                        resourceStack.RemoveAt(resourceStack.Count - 1);
                    savedMatrix = saveMatrix;
                    PopState();
                }

                // The brush transform relates tile pixels to the path's space. It combines the
                // pattern base transform with the inverse world transform, prepends the pattern
                // matrix, adds the bounding-box offset, converts pixels back to pattern units with
                // 1 / tileScale, and finally shifts by the negative origin of the path bounds.
                Matrix3x2 brushTr = Matrix3x2.Multiply(patternBaseTr, inverseWorldTr);
                brushTr = Matrix3x2.Multiply(patternMatrix, brushTr);
                brushTr.M31 += bbox.X;
                brushTr.M32 += bbox.Y;
                brushTr = Matrix3x2.Multiply(Matrix3x2.CreateScale(1f / tileScaleX, 1f / tileScaleY), brushTr);

                RectangleF pathBounds = path.GetBounds();
                brushTr *= Matrix3x2.CreateTranslation(-pathBounds.X, -pathBounds.Y);

                // The path is filled under the world transform, and the device transform is put
                // back afterward.
                CurrentGraphics.SetTransformInternal(worldTr);
                ImageBrush imageBrush = new ImageBrush(tile);
                CurrentGraphics.FillPath(path, imageBrush, default(RectangleF?), brushTr);
                CurrentGraphics.SetTransformInternal(deviceTr);
            }
        }

        /// <summary>
        /// Maps the path bounds, measured under CurrentMatrix, into pattern space, and aligns the
        /// tile grid to the bounding-box origin in whole steps. It clips to the path, then replays
        /// the pattern content once per grid cell. Each cell gets its own transform and a clip to
        /// the pattern bounding box, which is popped after the cell. A zero step gives a single
        /// column or row.
        /// </summary>
        private void FillWithRepeatedTiles(IPath path, ColorSpaceResource.TilingPattern pattern, global::GrapeCity.Documents.Core.GroupKind.PaintSpec color)
        {
            RectangleF pathBounds = path.GetBounds(graphicsState.CurrentMatrix);
            Matrix3x2 patternMatrix = pattern.Matrix.HasValue ? pattern.Matrix.Value : Matrix3x2.Identity;
            Matrix3x2 inversePatternMatrix;
            if (!Matrix3x2.Invert(patternMatrix, out inversePatternMatrix))
                return;

            PushState();
            ContentStreamParser saveParser = parser;
            PageResources saveResources = resources;
            if (pattern.Resources != null)
                resources = pattern.Resources;
            try
            {
                if (color != null)
                    graphicsState.FillColor = color;

                Quadrilateral patternArea = GrapeCity.Documents.Drawing.Extensions.Transform(inversePatternMatrix, pathBounds);
                RectangleF area = patternArea.ToRect();
                float stepX = Math.Abs(pattern.XStep);
                float stepY = Math.Abs(pattern.YStep);
                // AlignTileOrigin picks the last grid line at or before the area's left or top
                // edge, so the first tile covers that edge.
                float startX = AlignTileOrigin(area.X, pattern.BBox.X, stepX);
                float startY = AlignTileOrigin(area.Y, pattern.BBox.Y, stepY);

                Matrix3x2 saveTr = CurrentGraphics.GetTransformInternal();
                Matrix3x2 worldTf = Matrix3x2.Multiply(State.Transform, saveTr);
                CurrentGraphics.SetTransformInternal(worldTf);
                // PushClip returns a disposable, so the path clip is removed when the using block
                // ends.
                using (CurrentGraphics.PushClip(path))
                {
                    // The transform is restored right after the clip is created, because each cell
                    // sets its own graphicsState.Transform.
                    CurrentGraphics.SetTransformInternal(saveTr);
                    using (Stream stream = pattern.Content.GetPdfStream())
                    {
                        // One parser is reused for every cell and rewound with Reset before each
                        // replay.
                        parser = new ContentStreamParser2(parser.Document, stream, true, resources);
                        Matrix3x2 cellTr = Matrix3x2.Identity;
                        float right = area.Right;
                        float bottom = area.Bottom;
                        cellTr.M32 = startY;
                        while (cellTr.M32 < bottom)
                        {
                            cellTr.M31 = startX;
                            while (cellTr.M31 < right)
                            {
                                Matrix3x2 tileTr = Matrix3x2.Multiply(cellTr, patternMatrix);
                                // StartMatrix places the cell in page user space, while
                                // CurrentMatrix holds the cell transform alone.
                                graphicsState.Transform = Matrix3x2.Multiply(tileTr, StartMatrix);
                                graphicsState.CurrentMatrix = tileTr;
                                PushRectClip(new RectangleF(0f, 0f, pattern.BBox.Width, pattern.BBox.Height));
                                parser.Reset();
                                ProcessContentStream();
                                OnStateRestored();
                                cellTr.M31 += stepX;
                                // With a zero step the x position would never advance, so the row
                                // ends after one tile; the same applies to rows below.
                                if (FloatCompare.AreEqual(stepX, 0f))
                                    break;
                            }
                            cellTr.M32 += stepY;
                            if (FloatCompare.AreEqual(stepY, 0f))
                                break;
                        }
                    }
                }
            }
            finally
            {
                parser = saveParser;
                resources = saveResources;
                PopState();
            }
        }

        /// <summary>
        /// Returns the intersection of the device bounds of every clip on the stack, or an empty
        /// rectangle when no clip is pushed.
        /// </summary>
        public RectangleF GetClipBounds()
        {
            if (_clipStack.Count <= 0)
                return RectangleF.Empty;

            RectangleF bounds = _clipStack[0].Bounds;
            for (int i = 1; i < _clipStack.Count; i++)
                bounds = RectangleF.Intersect(bounds, _clipStack[i].Bounds);
            return bounds;
        }

        /// <summary>
        /// The tile side in pixels is the ceiling of |step| times scale, capped at the larger of
        /// MaxPathSizeInPoints and pixelSize. Below the cap, tileScale is tileSize / step, so
        /// exactly one step spans whole pixels; at the cap, tileScale keeps scale. Example: step 10
        /// and scale 1.25 give 12.5, rounded up to 13 pixels, with tileScale 1.3.
        /// </summary>
        internal static void ComputeTileSteps(float step, int pixelSize, float scale, out float tileScale, out int tileSize)
        {
            step = Math.Abs(step);
            int maxSize = Math.Max(MaxPathSizeInPoints, pixelSize);
            tileSize = (int)Math.Ceiling(step * scale);
            if (tileSize >= maxSize)
            {
                tileSize = maxSize;
                tileScale = scale;
                return;
            }
            tileScale = tileSize / step;
        }

        /// <summary>
        /// Returns the largest origin + k * step that is not greater than value, for whole k.
        /// Example: value 25, origin 10 and step 10 give 20; value -5, origin 10 and step 10 give
        /// 10 - ceil(1.5) * 10 = -10.
        /// </summary>
        internal static float AlignTileOrigin(float value, float origin, float step)
        {
            if (origin < value)
                return origin + (int)((value - origin) / step) * step;
            return origin - (float)Math.Ceiling((origin - value) / step) * step;
        }

        /// <summary>
        /// Maps each mask byte through a transfer-function evaluator: the byte is scaled to 0..1,
        /// evaluated, and scaled back with clamping to 0..255. Example: 128 becomes about 0.502,
        /// and a result of 0.25 gives 63.75, truncated to 63. The one-element input and output
        /// arrays are reused for every call.
        /// </summary>
        private class AlphaMaskFilter : IGcTransparencyMaskFilter
        {
            public readonly TransferFunction.Evaluator Function;
            private readonly float[] inputs = new float[1];
            private readonly float[] outputs = new float[1];

            public AlphaMaskFilter(TransferFunction.Evaluator function)
            {
                Function = function;
            }

            public byte FilterAlphaValue(byte alpha)
            {
                inputs[0] = alpha / 255f;
                Function.Evaluate(inputs, 1, outputs, 0, 1);
                return (byte)Math.Max(Math.Min(outputs[0] * 255f, 255f), 0f);
            }
        }

        /// <summary>
        /// Returns the bitwise complement of the mask value, which is 255 - alpha. Example: 200
        /// gives 55. The private constructor makes Instance the only object.
        /// </summary>
        private class InvertMaskFilter : IGcTransparencyMaskFilter
        {
            private InvertMaskFilter()
            {
            }

            public byte FilterAlphaValue(byte alpha)
            {
                return (byte)~alpha;
            }

            public static readonly InvertMaskFilter Instance = new InvertMaskFilter();
        }

        /// <summary>
        /// Holds one pushed clip: its region, the path it was built from (null for rectangle clips)
        /// and its device-space bounds. Dispose releases both resources once and nulls the fields,
        /// so a second Dispose does nothing.
        /// </summary>
        private class ClipEntry : IDisposable
        {
            public IClipRegion Region;
            public IPath Path;
            public RectangleF Bounds;

            public ClipEntry(IClipRegion region, IPath path, RectangleF bounds)
            {
                Region = region;
                Path = path;
                Bounds = bounds;
            }

            public void Dispose()
            {
                if (Region != null)
                {
                    Region.Dispose();
                    Region = null;
                }
                if (Path != null)
                {
                    Path.Dispose();
                    Path = null;
                }
            }
        }

        /// <summary>
        /// An IPath that stores figures and segments in memory instead of drawing them. Glyph
        /// outlines can then be transformed in place and later replayed into a real path through
        /// Segment2.Emit, as EndText does. FillRule keeps the mode passed to SetFillMode.
        /// </summary>
        private class RecordingPath : List<RecordingPath.Figure>, IPath, IDisposable
        {
            public IPath SourcePath;
            public FillMode FillRule;
            private bool _isClosed;

            public RecordingPath(IPath sourcePath)
            {
                SourcePath = sourcePath;
            }

            /// <summary>
            /// The last figure in the list, so a figure must be begun before any segment is added.
            /// </summary>
            public Figure CurrentFigure
            {
                get { return this[Count - 1]; }
            }

            public bool IsClosed
            {
                get { return _isClosed; }
            }

            public bool FigureStarted
            {
                // True when a figure exists and EndFigure has not yet been called on it.
                get { return Count > 0 && !CurrentFigure.IsEnded; }
            }

            public bool FigureHasSegments
            {
                get { return CurrentFigure.Count > 0; }
            }

            public void AddArc(ArcSegment arc)
            {
            }

            public void AddBezier(PointF controlPoint1, PointF controlPoint2, PointF endPoint)
            {
                CurrentFigure.Add(new BezierSegment { ControlPoint1 = controlPoint1, ControlPoint2 = controlPoint2, EndPoint = endPoint });
            }

            public void AddLine(PointF endPoint)
            {
                CurrentFigure.Add(new LineSegment { EndPoint = endPoint });
            }

            /// <summary>
            /// Converts a quadratic curve to a cubic one. Each cubic control point lies two thirds
            /// of the way from its end point toward the quadratic control point. The start is the
            /// end of the previous segment, or the figure's start point when the figure has no
            /// segments. Example: start (0,0), control (3,3) and end (6,0) give (2,2) and (4,2).
            /// </summary>
            public void AddQuadraticBezier(PointF controlPoint, PointF endPoint)
            {
                Figure figure = CurrentFigure;
                PointF start = figure.Count <= 0 ? figure.StartPoint : figure[figure.Count - 1].EndPoint;
                figure.Add(new BezierSegment
                {
                    ControlPoint1 = new PointF((controlPoint.X - start.X) * 2f / 3f + start.X, (controlPoint.Y - start.Y) * 2f / 3f + start.Y),
                    ControlPoint2 = new PointF((controlPoint.X - endPoint.X) * 2f / 3f + endPoint.X, (controlPoint.Y - endPoint.Y) * 2f / 3f + endPoint.Y),
                    EndPoint = endPoint
                });
            }

            public void BeginFigure(PointF startPoint)
            {
                Add(new Figure { StartPoint = startPoint });
            }

            public void EndFigure(FigureEnd endStyle)
            {
                Figure figure = CurrentFigure;
                figure.EndStyle = endStyle;
                figure.IsEnded = true;
            }

            /// <summary>
            /// Drops the last figure only if it has not been ended; ended figures and an empty list
            /// are left alone.
            /// </summary>
            public void CancelFigure()
            {
                int last = Count - 1;
                if (last >= 0 && !this[last].IsEnded)
                    RemoveAt(last);
            }

            public void Close()
            {
                _isClosed = true;
            }

            public void Dispose()
            {
            }

            public RectangleF GetBounds()
            {
                return RectangleF.Empty;
            }

            public RectangleF GetBounds(Matrix3x2 transform)
            {
                return RectangleF.Empty;
            }

            public void SetFillMode(FillMode fillMode)
            {
                FillRule = fillMode;
            }

            /// <summary>
            /// Applies matrix to every stored point in place. PaintGlyph uses it to bring a glyph
            /// outline into the shared _clipTransform space.
            /// </summary>
            public void Transform(Matrix3x2 matrix)
            {
                foreach (Figure figure in this)
                    figure.Transform(matrix);
            }

            /// <summary>
            /// One recorded figure: its segments in order, its start point, and how and whether it
            /// was ended.
            /// </summary>
            public class Figure : List<Segment2>
            {
                public PointF StartPoint;
                public FigureEnd EndStyle;
                public bool IsEnded;

                public void Transform(Matrix3x2 matrix)
                {
                    StartPoint = GrapeCity.Documents.Drawing.Extensions.Transform(matrix, StartPoint);
                    foreach (Segment2 segment in this)
                        segment.TransformSegment(matrix);
                }
            }

            /// <summary>
            /// A recorded segment. Emit replays it into a real path, and TransformSegment moves its
            /// end point; BezierSegment also moves its two control points.
            /// </summary>
            public abstract class Segment2
            {
                public PointF EndPoint;

                public abstract void Emit(IPath path);

                public virtual void TransformSegment(Matrix3x2 matrix)
                {
                    EndPoint = GrapeCity.Documents.Drawing.Extensions.Transform(matrix, EndPoint);
                }
            }

            public class LineSegment : Segment2
            {
                public override void Emit(IPath path)
                {
                    path.AddLine(EndPoint);
                }
            }

            public class BezierSegment : Segment2
            {
                public PointF ControlPoint1;
                public PointF ControlPoint2;

                public override void TransformSegment(Matrix3x2 matrix)
                {
                    base.TransformSegment(matrix);
                    ControlPoint1 = GrapeCity.Documents.Drawing.Extensions.Transform(matrix, ControlPoint1);
                    ControlPoint2 = GrapeCity.Documents.Drawing.Extensions.Transform(matrix, ControlPoint2);
                }

                public override void Emit(IPath path)
                {
                    path.AddBezier(ControlPoint1, ControlPoint2, EndPoint);
                }
            }
        }

        [Flags]
        private enum PathFlags
        {
            None = 0, Primary = 1, Secondary = 2
        }
    }
}
