/*
 * Renders a PDF content stream onto a GcGraphics target by overriding the interpreter's hooks for
 * paths, clips, images, forms, soft masks, blend modes, text, Type 3 glyphs and tiling patterns.
 * Paths become IPath objects that are drawn under a matrix built from the state's matrix and the
 * target's current transform, and clip regions are tracked on a private stack that mirrors the
 * pushes made on the graphics. Forms, groups, glyph procedures and pattern tiles are drawn by
 * swapping CurrentGraphics, ClipRect, the content reader and the resources to a nested stream,
 * then restoring them in finally blocks bracketed by gd and ge calls. RenderContent is the entry
 * point: it may render everything into an isolated transparency group first, and it always drains
 * the clip stack at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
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

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Each drawing override captures the target transform from h, passes a composed matrix to i,
    /// draws, and passes the saved matrix back to i, so the transform seen by the next operator is
    /// unchanged.
    /// </summary>
    internal class PdfCanvasRenderer : ContentInterpreterBase
    {
        /// <summary>
        /// Final destination given by the caller: RenderContent brackets it with
        /// Begin/EndBlockOperation and composites the top-level group into it when one is used.
        /// </summary>
        public readonly GcGraphics OutputGraphics;
        /// <summary>
        /// May be null; in that case, or when an image has no cache key, inline images are loaded
        /// directly through LoadImageBitmap.
        /// </summary>
        public readonly RenderingCache ImageCache;
        /// <summary>
        /// Smallest stroke width in device units; FillAndStrokePath widens thinner strokes so they
        /// reach this width after the device matrix is applied.
        /// </summary>
        public const float MinStrokeWidth = 0.4f;
        public readonly GcGraphicsFeatures Features;
        /// <summary>
        /// When true, RenderContent skips transparency analysis, so the top-level transparency
        /// group is never created.
        /// </summary>
        public readonly bool SkipTransparency;
        /// <summary>
        /// Caller's clip area in device coordinates; RenderContent snaps it to whole pixels into
        /// ClipRect.
        /// </summary>
        protected RectangleF ClipBounds;
        /// <summary>
        /// Pixel bounds that new transparency groups are intersected with; while drawing into a
        /// group or a tile bitmap it is replaced by a rectangle whose origin is zero, matching that
        /// surface.
        /// </summary>
        protected Rectangle ClipRect;
        private const int MaxTileSize = 3000;

        [Flags]
        enum RenderFlags
        {
            None = 0,
            Inverted = 1 << 0,
            Clipped = 1 << 1
        }

        /// <summary>
        /// One clip-stack element: the region pushed on the graphics, the path it was built from
        /// (null for rectangle clips) and its bounds in device coordinates, which GetClipBounds
        /// intersects.
        /// </summary>
        class ClipEntry : IDisposable
        {
            public IClipRegion Region;
            public IPath Path;
            public RectangleF Bounds;

            public ClipEntry(IClipRegion region, IPath path, RectangleF bounds)
            {
                this.Region = region;
                this.Path = path;
                this.Bounds = bounds;
            }

            /// <summary>
            /// Nulls each field after disposing it, so a second Dispose call does nothing.
            /// </summary>
            public void Dispose()
            {
                if (this.Region != null)
                {
                    ((IDisposable)this.Region).Dispose();
                    this.Region = null;
                }

                if (this.Path != null)
                {
                    this.Path.Dispose();
                    this.Path = null;
                }
            }
        }

        /// <summary>
        /// Entries are appended by PushClipPath, PushFlippedClip and PushClipRect and removed
        /// last-first by PopClip; each pop disposes the entry's region and path.
        /// </summary>
        private List<ClipEntry> clipStack = new List<ClipEntry>();
        /// <summary>
        /// Surface that drawing goes to right now: starts as OutputGraphics and is switched to
        /// group or tile-bitmap graphics during nested renders.
        /// </summary>
        public GcGraphics CurrentGraphics;


        /// <summary>
        /// CurrentGraphics starts equal to OutputGraphics; ClipRect is left unset until
        /// RenderContent computes it from clipBounds.
        /// </summary>
        public PdfCanvasRenderer(
            ContentReaderBase reader,
            Matrix3x2 transform,
            PageResources resources,
            GcGraphics graphics,
            RenderingCache cache,
            ContentDefaults defaults,
            RectangleF clipBounds,
            bool skipTransparency,
            ViewState viewState)
            : base(reader, transform, resources, defaults, viewState)
        {
            this.OutputGraphics = graphics;
            this.Features = graphics.Features;
            this.CurrentGraphics = graphics;
            this.ImageCache = cache;
            this.SkipTransparency = skipTransparency;
            this.ClipBounds = clipBounds;
        }

        /// <summary>
        /// Snaps a float rectangle outward to whole pixels and returns how far the original origin
        /// sits inside it. Example: X = 1.3 and Width = 2.5 give Right = 3.8, so the pixel X is 1,
        /// the pixel width is ceil(3.8) - 1 = 3, and offset.X is 0.3.
        /// </summary>
        private static void ToPixelRect(RectangleF rect, out Rectangle pixelRect, out PointF offset)
        {
            pixelRect = default;
            pixelRect.X = (int)Math.Floor(rect.X);
            pixelRect.Y = (int)Math.Floor(rect.Y);
            pixelRect.Width = (int)Math.Ceiling(rect.Right) - pixelRect.X;
            pixelRect.Height = (int)Math.Ceiling(rect.Bottom) - pixelRect.Y;
            offset = default;
            offset.X = rect.X - pixelRect.X;
            offset.Y = rect.Y - pixelRect.Y;
        }

        /// <summary>
        /// Builds a device-independent IPath from the interpreter's path data: FillRule.a maps to
        /// FillMode.Alternate and any other rule to Winding. Each figure begins at its start point
        /// and adds its line and curve items in order. Item types other than LinePointItem and
        /// CurvePointItem are skipped, and figure.c chooses whether the figure is closed or left
        /// open.
        /// </summary>
        private IPath CreatePath(GcGraphics graphics, PathData pathData, FillRule fillRule)
        {
            IPath path = GcGraphicsExt.CreatePathFor(graphics);
            path.SetFillMode((fillRule == FillRule.a) ? FillMode.Alternate : FillMode.Winding);
            foreach (PathFigure figure in pathData.bew)
            {
                path.BeginFigure(new PointF(figure.bex, figure.b));
                foreach (PathItem item in figure.d)
                {
                    LinePointItem line = item as LinePointItem;
                    if (line != null)
                    {
                        path.AddLine(new PointF(line.a, line.b));
                        continue;
                    }

                    CurvePointItem curve = item as CurvePointItem;
                    if (curve != null)
                    {
                        path.AddBezier(new PointF(curve.c, curve.d), new PointF(curve.e, curve.f), new PointF(curve.g, curve.h));
                    }
                }

                path.EndFigure(figure.c ? FigureEnd.Closed : FigureEnd.Open);
            }

            path.Close();
            return path;
        }

        /// <summary>
        /// Marked content is forwarded to the state's bl handler only when b() is true and that
        /// handler is present; otherwise the operands are ignored.
        /// </summary>
        protected override void ApplyMarkedContent(PdfArray operands)
        {
            if (((ContentStateBase)this).b())
            {
                if (base.s.bl != null)
                {
                    base.s.bl.f(this, operands);
                }
            }
        }

        /// <summary>
        /// Used for paints that are not a plain color. The paint's name is looked up in the current
        /// resources, and the lookup result draws the path. A FontReference is passed no extra
        /// value, while a NamedColorValue also passes its AlternateValue. If the resources are null
        /// or the name is not found, nothing is drawn.
        /// </summary>
        protected virtual void DrawFontGlyph(IPath path, GroupKind.PaintSpec paint)
        {
            if (paint is ir.FontReference fontReference)
            {
                ColorSpaceResource fontProgram = base.ac?.s(fontReference.p);
                if (fontProgram != null)
                {
                    fontProgram.d(((ContentStateBase)this).a)?.jl(this, path, null);
                }
            }
            else if (paint is NamedColorSpace.NamedColorValue namedColor)
            {
                ColorSpaceResource fontProgram = base.ac?.s(namedColor.Name);
                if (fontProgram != null)
                {
                    fontProgram.d(((ContentStateBase)this).a)?.jl(this, path, namedColor.AlternateValue);
                }
            }
        }

        /// <summary>
        /// Empty in this class, so strokes whose paint is not a plain color draw nothing unless a
        /// subclass overrides this hook.
        /// </summary>
        protected virtual void DrawTextOutline(IPath path, GroupKind.PaintSpec paint)
        {
        }

        /// <summary>
        /// A null fillRule means stroke only: the path is still built, using FillRule.a, but the
        /// fill branch is skipped. transformSet records whether i already received the device
        /// matrix so the stroke branch does not set it twice. Before DrawTextOutline the original
        /// transform is put back, because that hook gets the unmodified target.
        /// </summary>
        protected override void FillAndStrokePath(bool stroke, FillRule? fillRule)
        {
            if (!((ContentStateBase)this).b())
            {
                return;
            }

            bool transformSet = false;
            Matrix3x2 transform = CurrentGraphics.h();
            using (IPath path = this.CreatePath(CurrentGraphics, base.u, fillRule ?? FillRule.a))
            {
                Matrix3x2 matrix = base.s.an;
                Matrix3x2 deviceMatrix = Matrix3x2.Multiply(matrix, transform);
                if (fillRule.HasValue)
                {
                    // A solid fill color comes from the state's d; when there is none, the paint
                    // object goes through DrawFontGlyph, which is called without the device matrix
                    // being set.
                    if (base.s.d(out Color fillColor))
                    {
                        CurrentGraphics.i(deviceMatrix);
                        transformSet = true;
                        CurrentGraphics.FillPath(path, fillColor);
                    }
                    else
                    {
                        DrawFontGlyph(path, base.s.ay);
                    }
                }

                if (stroke)
                {
                    if (base.s.e(out Color strokeColor))
                    {
                        if (!transformSet)
                        {
                            CurrentGraphics.i(deviceMatrix);
                        }

                        float lineWidth = base.s.ao;
                        // Hairline guard, skipped when the target strokes with its own scale mode
                        // or the matrix cannot be decomposed. Example: device scales 0.5 and 2
                        // give scale 0.5; width 0.5 yields 0.25 device units, which is below 0.4,
                        // so the width becomes 0.4 / 0.5 = 0.8.
                        if ((CurrentGraphics.Features & GcGraphicsFeatures.StrokeWithDefaultScaleMode) == 0 && DMatrix.TryCreate(deviceMatrix, out DMatrix dmatrix))
                        {
                            float scale = Math.Min(Math.Abs(dmatrix.ScaleX), Math.Abs(dmatrix.ScaleY));
                            if (lineWidth * scale < MinStrokeWidth)
                            {
                                lineWidth = MinStrokeWidth / scale;
                            }
                        }

                        CurrentGraphics.DrawPath(path, e(strokeColor, lineWidth));
                    }
                    else
                    {
                        if (transformSet)
                        {
                            CurrentGraphics.i(transform);
                        }

                        DrawTextOutline(path, base.s.ax);
                    }
                }
            }

            // Runs on every path out of the using block, so the target transform is always the one
            // captured on entry.
            CurrentGraphics.i(transform);
        }

        /// <summary>
        /// The path is built in user space while the graphics holds the composed matrix, and its
        /// bounds are measured through that matrix, so the stored bounds are in device terms. The
        /// path and region now belong to the new ClipEntry and are disposed by PopClip.
        /// </summary>
        protected override void PushClipPath(PathData pathData, FillRule fillRule)
        {
            Matrix3x2 transform = CurrentGraphics.h();
            Matrix3x2 matrix = Matrix3x2.Multiply(base.d.an, transform);
            CurrentGraphics.i(matrix);
            IPath path = this.CreatePath(CurrentGraphics, pathData, fillRule);
            IClipRegion clipRegion = CurrentGraphics.CreateClipRegion(path);
            clipStack.Add(new ClipEntry(clipRegion, path, path.GetBounds(matrix)));
            CurrentGraphics.PushClip(clipRegion);
            CurrentGraphics.i(transform);
        }

        /// <summary>
        /// Used for text clipping: glyph outlines have y pointing up, so a y-mirror is put in front
        /// of the c() matrix and the current transform. Unlike the other push methods, this one
        /// also increments the state's bet counter. The caller must not dispose the path, because
        /// the clip entry owns it.
        /// </summary>
        protected void PushFlippedClip(IPath path)
        {
            Matrix3x2 transform = CurrentGraphics.h();
            Matrix3x2 matrix = Matrix3x2.Multiply(base.c(), transform);
            Matrix3x2 flip = Matrix3x2.Identity;
            flip.M22 = -1f;
            matrix = Matrix3x2.Multiply(flip, matrix);
            CurrentGraphics.i(matrix);
            IClipRegion clipRegion = CurrentGraphics.CreateClipRegion(path);
            clipStack.Add(new ClipEntry(clipRegion, path, path.GetBounds(matrix)));
            CurrentGraphics.PushClip(clipRegion);
            CurrentGraphics.i(transform);
            base.s.bet++;
        }

        /// <summary>
        /// Rectangle variant with no path in the entry. The stored bounds are the bounding box of
        /// the rectangle's four corners after the composed matrix is applied, so a rotated clip
        /// records a larger axis-aligned box.
        /// </summary>
        protected void PushClipRect(RectangleF rect)
        {
            Matrix3x2 transform = CurrentGraphics.h();
            Matrix3x2 matrix = Matrix3x2.Multiply(base.d.an, transform);
            CurrentGraphics.i(matrix);
            IClipRegion clipRegion = CurrentGraphics.CreateClipRegion(rect);
            clipStack.Add(new ClipEntry(clipRegion, null, GrapeCity.Documents.Drawing.Extensions.Transform(matrix, rect).ToRect()));
            CurrentGraphics.PushClip(clipRegion);
            CurrentGraphics.i(transform);
        }

        /// <summary>
        /// Removes the most recent entry, so pushes and pops must nest. Calling it on an empty
        /// stack throws ArgumentOutOfRangeException from the list indexer.
        /// </summary>
        protected override void PopClip()
        {
            ClipEntry entry = clipStack[clipStack.Count - 1];
            clipStack.RemoveAt(clipStack.Count - 1);
            CurrentGraphics.PopClip(entry.Region);
            entry.Dispose();
        }

        /// <summary>
        /// A null pattern list is ignored; otherwise the entry chosen through j for the current
        /// state is applied to this renderer.
        /// </summary>
        protected override void SetPattern(PdfName name, ImageObjectList pattern)
        {
            pattern?.j(((ContentStateBase)this).a).jk(this, null, null);
        }

        /// <summary>
        /// Fore color defaults to black when the state has no solid fill color. Bitmaps returned by
        /// the cache belong to the cache and are never disposed here. When the bitmap is loaded
        /// directly and the target is SVG graphics, OwnImages is set only around this one DrawImage
        /// call. The image is drawn into the unit square, so the composed matrices decide its size
        /// and placement.
        /// </summary>
        protected override void DrawInlineImage(PdfName name, PdfImageBase image)
        {
            if (!((ContentStateBase)this).b())
            {
                return;
            }

            GcBitmap gcBitmap;
            bool ownsBitmap;
            bool svgOwnsImage = false;
            object cacheKey = image.GetCacheKey();
            if (!base.s.d(out Color foreColor))
            {
                foreColor = Color.Black;
            }

            if (ImageCache != null && cacheKey != null)
            {
                // The last argument, which is true when aa equals ContentDefaults.c, is the same
                // flag that LoadImageBitmap uses to choose between rethrowing an error and
                // returning null.
                gcBitmap = ImageCache.a(image, cacheKey, foreColor, base.aa == ContentDefaults.c);
                ownsBitmap = false;
            }
            else
            {
                gcBitmap = LoadImageBitmap(image, foreColor, base.aa == ContentDefaults.c, out ownsBitmap);
                if (ownsBitmap && CurrentGraphics is GcSvgGraphics)
                {
                    svgOwnsImage = true;
                }
            }

            if (gcBitmap != null)
            {
                Matrix3x2 transform = CurrentGraphics.h();
                Matrix3x2 matrix = Matrix3x2.Multiply(base.d.an, transform);
                matrix = Matrix3x2.Multiply(ContentInterpreterBase.p, matrix);
                CurrentGraphics.i(matrix);
                if (svgOwnsImage)
                {
                    ((GcSvgGraphics)CurrentGraphics).OwnImages = true;
                }

                CurrentGraphics.DrawImage(gcBitmap, new RectangleF(0f, 0f, 1f, 1f), null, ImageAlign.StretchImage, base.s.aw);
                if (svgOwnsImage)
                {
                    ((GcSvgGraphics)CurrentGraphics).OwnImages = false;
                }

                // A freshly loaded bitmap is disposed only when the target reports that it no
                // longer needs the bitmap after drawing; otherwise ownership is left with the
                // target.
                if (CurrentGraphics.ImageCanBeDisposedAfterDrawing && ownsBitmap)
                {
                    gcBitmap.Dispose();
                }

                CurrentGraphics.i(transform);
            }
        }

        /// <summary>
        /// Renders a form into an offscreen group sized to the form's device bounds clipped to
        /// ClipRect. If that intersection is empty, group stays null and the caller composites
        /// nothing. Example: bounds (10.5, 20.2)-(110.5, 70) snap to X 10, Y 20, Width 101, Height
        /// 50, and with ClipRect (0, 0, 80, 60) the group becomes 70 by 40 at (10, 20).
        /// </summary>
        private void RenderTransparencyGroup(FormXObject form, bool isolated, bool knockout, bool isMask, out IGcTransparencyGroup group, out Rectangle groupBounds)
        {
            GcGraphics savedGraphics = this.CurrentGraphics;
            TransparencyMask savedMask = base.s.c;
            Rectangle savedClipRect = this.ClipRect;
            group = null;
            groupBounds = Rectangle.Empty;
            try
            {
                Matrix3x2 matrix = CurrentGraphics.h();
                Matrix3x2 transform = Matrix3x2.Multiply(base.s.an, matrix);
                RectangleF bounds = GrapeCity.Documents.Drawing.Extensions.Transform(transform, form.Bounds).ToRect();
                ToPixelRect(bounds, out groupBounds, out _);
                int x = Math.Max(groupBounds.Left, this.ClipRect.Left);
                int y = Math.Max(groupBounds.Top, this.ClipRect.Top);
                int right = Math.Min(groupBounds.Right, this.ClipRect.Right);
                int bottom = Math.Min(groupBounds.Bottom, this.ClipRect.Bottom);
                groupBounds = Rectangle.FromLTRB(x, y, right, bottom);
                if (groupBounds.Width <= 0 || groupBounds.Height <= 0)
                {
                    return;
                }

                group = CurrentGraphics.CreateTransparencyGroup(groupBounds, isolated, knockout, isMask);
                // Shifts the device transform by the group origin so that device pixel (10, 20)
                // lands at group pixel (0, 0).
                matrix.M31 -= groupBounds.X;
                matrix.M32 -= groupBounds.Y;
                group.Graphics.i(matrix);
                this.ClipRect = new Rectangle(0, 0, groupBounds.Width, groupBounds.Height);
                // Content inside the group starts with no mask and with aw and av set to 1; the
                // outer mask and values are applied later, when the group is composited.
                base.s.c = null;
                this.CurrentGraphics = group.Graphics;
                base.s.aw = 1f;
                base.s.av = 1f;
                RenderFormContent(form);
            }
            finally
            {
                // A mask created while rendering the group is disposed here, but the saved outer
                // mask is not; CurrentGraphics, ClipRect and the mask are restored even if
                // rendering throws.
                if (base.s.c != savedMask)
                    base.s.c?.Dispose();
                this.ClipRect = savedClipRect;
                this.CurrentGraphics = savedGraphics;
                base.s.c = savedMask;
            }
        }

        /// <summary>
        /// Clips to the form's bounding box by pushing a rectangle path made from form.Bounds, then
        /// parses the form stream with a new ContentParser. A null stream leaves only the clip push
        /// and pop. The caller is responsible for restoring the reader that this replaces.
        /// </summary>
        private void RenderFormContent(FormXObject form)
        {
            PathData pathData = new PathData();
            pathData.k(form.Bounds.X, form.Bounds.Y, form.Bounds.Width, form.Bounds.Height);
            PushClipPath(pathData, FillRule.a);
            int count = base.t.Count;
            using (Stream stream = form.GetStream())
            {
                if (stream != null)
                {
                    base.z = new ContentParser(base.z.at, stream, base.z.bf, base.ac);
                    ((ContentStateBase)this).d();
                }
            }

            // Content that leaves extra entries in t is trimmed back to the recorded count through
            // ge before the clip is popped, so an unbalanced form cannot disturb the enclosing
            // state.
            if (base.t.Count > count)
            {
                while (base.t.Count > count)
                {
                    this.ge();
                }
            }

            PopClip();
        }

        /// <summary>
        /// Shared by DrawFormXObject and CreateSoftMask. The form's Matrix is premultiplied onto
        /// both of the state's matrices inside a gd/ge pair. The form's own resources replace the
        /// current ones, and the current ones are pushed onto q only if they are non-null. Reader,
        /// resources, q and v are restored in finally.
        /// </summary>
        private void RenderFormXObject(FormXObject form, bool asGroup, bool isolated, bool knockout, bool isMask, out IGcTransparencyGroup group, out Rectangle groupBounds)
        {
            this.gd();
            ContentReaderBase savedReader = base.z;
            PageResources savedResources = base.ac;
            bool resourcesPushed = false;
            Matrix3x2 savedMatrix = base.v;
            group = null;
            groupBounds = Rectangle.Empty;
            try
            {
                base.s.bes = Matrix3x2.Multiply(form.Matrix, base.s.bes);
                base.s.an = Matrix3x2.Multiply(form.Matrix, base.s.an);
                base.v = base.s.an;
                PageResources resources = form.bi_;
                if (resources != null)
                {
                    if (base.ac != null)
                    {
                        base.q.Add(base.ac);
                        resourcesPushed = true;
                    }

                    base.ac = resources;
                }

                if (asGroup)
                {
                    RenderTransparencyGroup(form, isolated, knockout, isMask, out group, out groupBounds);
                }
                else
                {
                    this.RenderFormContent(form);
                }
            }
            finally
            {
                base.z = savedReader;
                base.ac = savedResources;
                if (resourcesPushed)
                {
                    base.q.RemoveAt(base.q.Count - 1);
                }

                base.v = savedMatrix;
                this.ge();
            }
        }

        /// <summary>
        /// Skipped when b() is false or when the form has a layer that ab reports as inactive. A
        /// transparency group is used only if the form has group settings and the target supports
        /// FormXObjectGroupColorSpace; otherwise the content draws straight onto CurrentGraphics.
        /// </summary>
        protected override void DrawFormXObject(PdfName name, FormXObject form)
        {
            if (!((ContentStateBase)this).b())
            {
                return;
            }

            if (this.ab != null && form.Layer != null)
            {
                if (!this.ab.IsLayerActive(form.Layer))
                {
                    return;
                }
            }

            bool transpGroup = false;
            bool isolated = false;
            bool knockout = false;
            GcGraphicsFeatures features = CurrentGraphics.Features;
            GroupSettings groupSettings = form.bl_;
            if (groupSettings != null && (features & GcGraphicsFeatures.FormXObjectGroupColorSpace) != 0)
            {
                transpGroup = true;
                isolated = groupSettings.c;
                knockout = groupSettings.d;
            }
            this.RenderFormXObject(form, transpGroup, isolated, knockout, false, out var transparencyGroup, out var bounds);
            if (transparencyGroup != null)
            {
                // The whole group surface is placed at its device location with the state's aw
                // value, and the group is disposed right after compositing.
                CurrentGraphics.Composite(transparencyGroup, new Rectangle(0, 0, bounds.Width, bounds.Height), bounds.Location,
                    base.s.aw);
                (transparencyGroup as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Returns null when the target cannot render groups. Otherwise the mask form is rendered
        /// as a group with isMask set, and an Alpha subtype gives an alpha mask while any other
        /// subtype gives a luminance mask. A null group or a null mask from the target also gives
        /// null.
        /// </summary>
        protected override TransparencyMask CreateSoftMask(SoftMask softMask)
        {
            GcGraphicsFeatures features = CurrentGraphics.Features;
            if ((features & GcGraphicsFeatures.FormXObjectGroupColorSpace) == 0)
            {
                return null;
            }

            bool isolated = false;
            bool knockout = false;
            FormXObject formObject = softMask.FormXObject;
            GroupSettings groupSettings = formObject.bl_;
            if (groupSettings != null)
            {
                isolated = groupSettings.c;
                knockout = groupSettings.d;
            }
            this.RenderFormXObject(formObject, true, isolated, knockout, true, out var transparencyGroup, out var bounds);
            TransparencyMask maskType = null;
            if (transparencyGroup != null)
            {
                object transparencyMask = CurrentGraphics.CreateTransparencyMask(transparencyGroup,
                    softMask.Subtype == PdfName.Std.Alpha ? TransparencyMaskType.Alpha : TransparencyMaskType.Luminence,
                    bounds);
                if (transparencyMask != null)
                {
                    maskType = new TransparencyMask
                    {
                        bey = bounds,
                        b = transparencyMask
                    };
                }
                (transparencyGroup as IDisposable)?.Dispose();
            }
            return maskType;
        }

        protected override void SetSoftMask(TransparencyMask mask)
        {
            // A null mask passes null, which is what the target receives to turn masking off.
            CurrentGraphics.SetTransparencyMask(mask?.b);
        }

        /// <summary>
        /// Without the BlendModes feature, the requested mode is ignored and the target keeps its
        /// current blend mode.
        /// </summary>
        protected override void SetBlendMode(PdfBlendMode mode)
        {
            if ((CurrentGraphics.Features & GcGraphicsFeatures.BlendModes) != 0)
            {
                CurrentGraphics.BlendMode = DocumentUtils.ToBlendMode(mode);
            }
        }

        /// <summary>
        /// Blend modes need a backdrop, so when the analysis finds them and the target supports
        /// both blend modes and group color spaces, the page is drawn into an isolated group and
        /// composited into OutputGraphics. Example: ClipBounds (12.4, 8.6, 100, 50) gives ClipRect
        /// (12, 8, 101, 51); the group transform is shifted by (-12, -8), ClipRect becomes (0, 0,
        /// 101, 51), and the result is composited at (12, 8).
        /// </summary>
        public override void RenderContent()
        {
            IGcTransparencyGroup gcTransparencyGroup = null;
            OutputGraphics.BeginBlockOperation();
            try
            {
                TransparencyFeatures transparency;
                if (SkipTransparency)
                {
                    transparency = TransparencyFeatures.None;
                }
                else
                {
                    transparency = TransparencyAnalyzer.a(base.z, base.ac, base.aa);
                }

                base.z.iw();
                ToPixelRect(ClipBounds, out ClipRect, out _);
                var features = CurrentGraphics.Features;
                if ((transparency & TransparencyFeatures.ContentStreamUsesBlendMode) != 0 && (features & GcGraphicsFeatures.BlendModes) != 0 && (features & GcGraphicsFeatures.FormXObjectGroupColorSpace) != 0)
                {
                    gcTransparencyGroup = OutputGraphics.CreateTransparencyGroup(ClipRect, true, false, false);
                    Matrix3x2 transform = OutputGraphics.h();
                    transform.M31 -= ClipRect.X;
                    transform.M32 -= ClipRect.Y;
                    gcTransparencyGroup.Graphics.i(transform);
                    Rectangle groupRect = ClipRect;
                    ClipRect.X = 0;
                    ClipRect.Y = 0;
                    CurrentGraphics = gcTransparencyGroup.Graphics;
                    base.RenderContent();
                    OutputGraphics.Composite(gcTransparencyGroup, new Rectangle(0, 0, groupRect.Width, groupRect.Height), groupRect.Location, null);
                }
                else
                {
                    CurrentGraphics = OutputGraphics;
                    base.RenderContent();
                }
            }
            finally
            {
                // Pops any clips left by unbalanced content or by an exception, so every region
                // and path is disposed before the block operation ends.
                while (clipStack.Count > 0)
                {
                    PopClip();
                }

                (gcTransparencyGroup as IDisposable)?.Dispose();
                OutputGraphics.EndBlockOperation();
            }
        }

        /// <summary>
        /// Errors from decoding are logged as exceptions and then rethrown when throwOnError is
        /// true. Otherwise the method returns null with ownsBitmap set to false, so callers skip
        /// drawing.
        /// </summary>
        public static GcBitmap LoadImageBitmap(PdfImageBase image, Color foreColor, bool throwOnError, out bool ownsBitmap)
        {
            try
            {
                return image.jo(foreColor, System.Drawing.Color.Transparent, out ownsBitmap);
            }
            catch (Exception e)
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntryException(e));
                if (throwOnError)
                {
                    throw;
                }

                ownsBitmap = false;
                return null;
            }
        }

        /// <summary>
        /// Three independent switches apply fill, then stroke, then clip, so FillStrokeClip passes
        /// through all three and Invisible passes through none. Glyph outlines have y pointing up,
        /// so each drawing step puts a y-mirror in front of c(). disposePath tells the caller to
        /// dispose the path unless it was handed to the clip stack.
        /// </summary>
        public void PaintTextPath(IPath path, out bool disposePath)
        {
            GraphicsState state = base.d;
            switch (state.bs)
            {
                case TextRenderingMode.Fill:
                case TextRenderingMode.FillClip:
                case TextRenderingMode.FillStroke:
                case TextRenderingMode.FillStrokeClip:
                    if (state.d(out Color foreColor))
                    {
                        Matrix3x2 matrix = CurrentGraphics.h();
                        Matrix3x2 identity = Matrix3x2.Identity;
                        identity.M22 = -1f;
                        Matrix3x2 textMatrix = Matrix3x2.Multiply(c(), matrix);
                        CurrentGraphics.i(Matrix3x2.Multiply(identity, textMatrix));
                        CurrentGraphics.FillPath(path, foreColor);
                        CurrentGraphics.i(matrix);
                    }
                    else
                    {
                        // For a non-solid fill, the state's an and bes matrices are temporarily
                        // replaced with glyph-space versions so that DrawFontGlyph paints in the
                        // glyph's coordinates; both are restored afterwards.
                        Matrix3x2 an = s.an;
                        Matrix3x2 bes = s.bes;
                        Matrix3x2 flip = Matrix3x2.Identity;
                        flip.M22 = -1f;
                        this.s.an = Matrix3x2.Multiply(flip, c());
                        this.s.bes = Matrix3x2.Multiply(flip, Matrix3x2.Multiply(this.d(), s.bes));
                        DrawFontGlyph(path, state.ay);
                        this.s.an = an;
                        this.s.bes = bes;
                    }

                    break;
            }

            switch (state.bs)
            {
                case TextRenderingMode.Stroke:
                case TextRenderingMode.FillStroke:
                case TextRenderingMode.StrokeClip:
                case TextRenderingMode.FillStrokeClip:
                    if (state.e(out Color strokeColor))
                    {
                        // Starting width in glyph units. Example: ao = 1 and bn = 12 give 1 / 12 *
                        // 0.25 ≈ 0.021, which is below the 0.04 cap. When the target does not use
                        // its own stroke scale mode and both matrices decompose, the width is
                        // replaced by ao * deviceScale / textScale; for example, 1 * 2 / 24 ≈
                        // 0.083.
                        float lineWidth = Math.Min(0.04f, this.s.ao / this.s.bn * 0.25f);
                        if ((CurrentGraphics.Features & GcGraphicsFeatures.StrokeWithDefaultScaleMode) == 0)
                        {
                            Matrix3x2 matrix = CurrentGraphics.h();
                            Matrix3x2 flip = Matrix3x2.Identity;
                            flip.M22 = -1f;
                            Matrix3x2 textMatrix = Matrix3x2.Multiply(c(), matrix);
                            flip = Matrix3x2.Multiply(flip, textMatrix);
                            if (DMatrix.TryCreate(flip, out DMatrix dmatrix))
                            {
                                float textScale = Math.Min(Math.Abs(dmatrix.ScaleX), Math.Abs(dmatrix.ScaleY));
                                Matrix3x2 deviceMatrix = Matrix3x2.Multiply(s.an, matrix);
                                if (DMatrix.TryCreate(deviceMatrix, out dmatrix))
                                {
                                    float deviceScale = Math.Min(Math.Abs(dmatrix.ScaleX), Math.Abs(dmatrix.ScaleY));
                                    lineWidth = s.ao * deviceScale / textScale;
                                }
                            }
                        }

                        GrapeCity.Documents.Drawing.Pen pen = e(strokeColor, lineWidth);
                        // When e returns no pen, nothing is stroked, but clip handling below still
                        // runs.
                        if (pen != null)
                        {
                            Matrix3x2 current = CurrentGraphics.h();
                            Matrix3x2 identity = Matrix3x2.Identity;
                            identity.M22 = -1f;
                            Matrix3x2 textMatrix = Matrix3x2.Multiply(c(), current);
                            CurrentGraphics.i(Matrix3x2.Multiply(identity, textMatrix));
                            CurrentGraphics.DrawPath(path, pen);
                            CurrentGraphics.i(current);
                        }
                    }
                    break;
            }

            switch (state.bs)
            {
                case TextRenderingMode.Clip:
                case TextRenderingMode.FillClip:
                case TextRenderingMode.StrokeClip:
                case TextRenderingMode.FillStrokeClip:
                    disposePath = false;
                    this.PushFlippedClip(path);
                    break;
                default:
                    disposePath = true;
                    break;
            }
        }

        /// <summary>
        /// Runs a Type 3 glyph procedure as nested content: the current path data is copied and
        /// then cleared, the glyph's r matrix is premultiplied onto both state matrices, and the
        /// font's resources are used when it has any. A null procedure body draws nothing, but the
        /// gd/ge pair, reader, resources and path are still restored.
        /// </summary>
        public void DrawType3Glyph(FontType3.Type3GlyphInfo glyph, FontType3.Type3Procedure procedure)
        {
            this.gd();
            ContentReaderBase savedReader = base.z;
            PageResources savedResources = base.ac;
            PathData savedPath = base.u.c();
            base.u.d();
            try
            {
                this.s.an = Matrix3x2.Multiply(glyph.r, c());
                this.s.bes = Matrix3x2.Multiply(glyph.r, this.d());
                PageResources resources = ((FontType3)glyph.arm).d;
                if (resources != null)
                {
                    this.ac = resources;
                }

                if (procedure.v != null)
                {
                    using (Stream stream = new MemoryStream(procedure.v))
                    {
                        base.z = new ContentParser(base.z.at, stream, true, this.ac);
                        ((ContentStateBase)this).d();
                    }
                }
            }
            finally
            {
                base.z = savedReader;
                base.ac = savedResources;
                base.u = savedPath;
                this.ge();
            }
        }

        /// <summary>
        /// Targets that require a brush matrix get a rendered tile bitmap used as an image brush;
        /// all other targets get the tile content replayed directly, once per cell under a clip.
        /// </summary>
        public void DrawPatternFill(IPath path, ColorSpaceResource.PatternTile tile, GroupKind.PaintSpec paint)
        {
            if ((CurrentGraphics.Features & GcGraphicsFeatures.TilingPatternEnforceBrushMatrix) != 0)
            {
                FillPatternWithBitmap(path, tile, paint);
            }
            else
            {
                FillPatternTiled(path, tile, paint);
            }
        }

        /// <summary>
        /// Renders one pattern cell into a bitmap and fills the path with an ImageBrush. The fill
        /// is skipped when the device matrix cannot be inverted. The bitmap size comes from the
        /// tile steps g and h scaled by the pattern and base scales, limited by ClipRect. Negative
        /// tile origins are clamped to zero before the bitmap transform is built.
        /// </summary>
        private void FillPatternWithBitmap(IPath path, ColorSpaceResource.PatternTile tile, GroupKind.PaintSpec paint)
        {
            Matrix3x2 an = s.an;
            Matrix3x2 transform = CurrentGraphics.Transform;
            Matrix3x2 matrix = Matrix3x2.Multiply(an, transform);
            if (!Matrix3x2.Invert(matrix, out var inverse))
            {
                return;
            }

            Matrix3x2 baseMatrix = Matrix3x2.Multiply(base.w, transform);
            Matrix3x2 patternMatrix = tile.b.GetValueOrDefault(Matrix3x2.Identity);
            float scaleX;
            float scaleY;
            BitFlags.ab(patternMatrix, out scaleX, out scaleY);
            float baseScaleX;
            float baseScaleY;
            BitFlags.ab(baseMatrix, out baseScaleX, out baseScaleY);
            float totalScaleX = scaleX * baseScaleX;
            float totalScaleY = scaleY * baseScaleY;
            ComputeTileSize(tile.g, ClipRect.Width, totalScaleX, out float tileScaleX, out int bitmapWidth);
            ComputeTileSize(tile.h, ClipRect.Height, totalScaleY, out float tileScaleY, out int bitmapHeight);
            RectangleF tileBounds = tile.f;
            if (tileBounds.X < 0f)
            {
                tileBounds.X = 0f;
            }

            if (tileBounds.Y < 0f)
            {
                tileBounds.Y = 0f;
            }

            using (GcBitmap gcBitmap = DocumentUtils.CreateLicensedRgbBitmap(bitmapWidth, bitmapHeight, false))
            {
                this.gd();
                ContentReaderBase savedReader = base.z;
                PageResources savedResources = base.ac;
                bool resourcesPushed = false;
                Matrix3x2 savedMatrix = base.v;
                GcGraphics savedGraphics = CurrentGraphics;
                TransparencyMask savedMask = base.s.c;
                Rectangle savedClipRect = ClipRect;
                // The tile is drawn with identity matrices, its own resources, no mask and a
                // ClipRect equal to the bitmap, and q is pushed only when both resource sets are
                // non-null. Everything is restored in finally, including trimming t through ge and
                // disposing any mask the tile created.
                try
                {
                    this.s.bes = Matrix3x2.Identity;
                    this.s.an = Matrix3x2.Identity;
                    this.v = Matrix3x2.Identity;
                    if (tile.i != null)
                    {
                        if (this.ac != null)
                        {
                            this.q.Add(this.ac);
                            resourcesPushed = true;
                        }

                        this.ac = tile.i;
                    }

                    using (GcBitmapGraphics gcBitmapGraphics = gcBitmap.CreateGraphics(Color.Transparent))
                    {
                        // Scales pattern units to bitmap pixels and moves the tile origin to pixel
                        // (0, 0).
                        gcBitmapGraphics.Transform = new Matrix3x2(tileScaleX, 0f, 0f, tileScaleY, (0f - tileBounds.X) * tileScaleX,
                            (0f - tileBounds.Y) * tileScaleY);
                        this.ClipRect = new Rectangle(0, 0, bitmapWidth, bitmapHeight);
                        if (paint != null)
                        {
                            this.s.ay = paint;
                        }

                        this.s.c = null;
                        this.CurrentGraphics = gcBitmapGraphics;
                        int count = base.t.Count;
                        using (Stream pdfStream = tile.c.GetPdfStream())
                        {
                            if (pdfStream != null)
                            {
                                base.z = new ContentParser(base.z.at, pdfStream, base.z.bf, this.ac);
                                ((ContentStateBase)this).d();
                            }
                        }

                        if (this.t.Count > count)
                        {
                            while (this.t.Count > count)
                            {
                                this.ge();
                            }
                        }
                    }
                }
                finally
                {
                    this.s.c?.Dispose();
                    this.ClipRect = savedClipRect;
                    this.CurrentGraphics = savedGraphics;
                    this.s.c = savedMask;
                    base.z = savedReader;
                    base.ac = savedResources;
                    if (resourcesPushed)
                    {
                        this.q.RemoveAt(this.q.Count - 1);
                    }

                    this.v = savedMatrix;
                    this.ge();
                }

                // The brush matrix maps bitmap pixels back to device space: base.w times the
                // inverse device matrix, preceded by the pattern matrix and a shift by the tile
                // origin, preceded by 1 / tileScale so that one pixel covers one tile unit. It is
                // then offset by the path's bounds origin and used while the device matrix is set.
                Matrix3x2 brushMatrix = Matrix3x2.Multiply(baseMatrix, inverse);
                brushMatrix = Matrix3x2.Multiply(patternMatrix, brushMatrix);
                brushMatrix.M31 += tileBounds.X;
                brushMatrix.M32 += tileBounds.Y;
                brushMatrix = Matrix3x2.Multiply(Matrix3x2.CreateScale(1f / tileScaleX, 1f / tileScaleY), brushMatrix);
                RectangleF bounds = path.GetBounds();
                brushMatrix *= Matrix3x2.CreateTranslation(0f - bounds.X, 0f - bounds.Y);
                CurrentGraphics.i(matrix);
                ImageBrush brush = new ImageBrush(gcBitmap);
                CurrentGraphics.FillPath(path, brush, null, brushMatrix);
                CurrentGraphics.i(transform);
            }
        }

        /// <summary>
        /// Replays the tile content across every cell that overlaps the path. The path bounds in
        /// bes space are mapped back through the inverse pattern matrix, and the start positions
        /// are aligned to the tile grid by ComputeTileOffset. Nothing is drawn if the pattern
        /// matrix cannot be inverted.
        /// </summary>
        private void FillPatternTiled(IPath path, ColorSpaceResource.PatternTile tile, GroupKind.PaintSpec paint)
        {
            RectangleF bounds = path.GetBounds(s.bes);
            Matrix3x2 matrix = tile.b.GetValueOrDefault(Matrix3x2.Identity);
            if (!Matrix3x2.Invert(matrix, out var inverse))
            {
                return;
            }

            this.gd();
            ContentReaderBase savedReader = base.z;
            PageResources savedResources = base.ac;
            if (tile.i != null)
            {
                base.ac = tile.i;
            }

            try
            {
                if (paint != null)
                {
                    s.ay = paint;
                }

                Quadrilateral quadrilateral = GrapeCity.Documents.Drawing.Extensions.Transform(inverse, bounds);
                RectangleF rect = quadrilateral.ToRect();
                float stepX = Math.Abs(tile.g);
                float stepY = Math.Abs(tile.h);
                float x = ComputeTileOffset(rect.X, tile.f.X, stepX);
                float y = ComputeTileOffset(rect.Y, tile.f.Y, stepY);
                Matrix3x2 transform = CurrentGraphics.h();
                Matrix3x2 deviceMatrix = Matrix3x2.Multiply(base.d.an, transform);
                CurrentGraphics.i(deviceMatrix);
                // The path clip is pushed under the device matrix, and disposing the using result
                // removes it after the last cell; the transform is restored first so that each
                // cell composes its own matrix.
                using (CurrentGraphics.PushClip(path))
                {
                    CurrentGraphics.i(transform);
                    using (Stream stream = tile.c.GetPdfStream())
                    {
                        base.z = new ContentParser(base.z.at, stream, true, base.ac);
                        Matrix3x2 offset = Matrix3x2.Identity;
                        float right = rect.Right;
                        float bottom = rect.Bottom;
                        offset.M32 = y;
                        while (offset.M32 < bottom)
                        {
                            offset.M31 = x;
                            while (offset.M31 < right)
                            {
                                // Each cell offsets the pattern matrix by the grid position, clips
                                // to the tile's bounding box, and rewinds and replays the same
                                // parser through iw and d.
                                Matrix3x2 tileMatrix = Matrix3x2.Multiply(offset, matrix);
                                this.s.an = Matrix3x2.Multiply(tileMatrix, base.c);
                                this.s.bes = tileMatrix;
                                this.PushClipRect(new RectangleF(0f, 0f, tile.f.Width, tile.f.Height));
                                base.z.iw();
                                ((ContentStateBase)this).d();
                                this.PopClip();
                                offset.M31 = offset.M31 + stepX;
                                // A zero step would never reach the right or bottom edge, so a
                                // zero step draws one cell per row or column and stops.
                                if (FloatComparer.e(stepX, 0f))
                                {
                                    break;
                                }
                            }

                            offset.M32 = offset.M32 + stepY;
                            if (FloatComparer.e(stepY, 0f))
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                base.z = savedReader;
                base.ac = savedResources;
                this.ge();
            }
        }

        /// <summary>
        /// Converts a tile step into a bitmap size. Example: step 7 at scale 1.5 is 10.5, which
        /// rounds up to 11 pixels with tileScale 11 / 7 ≈ 1.571, so the tile fills whole pixels
        /// exactly. The cap is the larger of 3000 and limit; with limit 800, step 2000 at scale 2
        /// gives 4000, which is capped to 3000 while the scale stays 2.
        /// </summary>
        internal static void ComputeTileSize(float step, int limit, float scale, out float tileScale, out int pixelSize)
        {
            step = Math.Abs(step);
            int maxSize = Math.Max(3000, limit);
            pixelSize = (int)Math.Ceiling(step * scale);
            if (pixelSize >= maxSize)
            {
                pixelSize = maxSize;
                tileScale = scale;
            }
            else
            {
                tileScale = pixelSize / step;
            }
        }

        /// <summary>
        /// Intersects the device bounds of every clip entry, first to last. An empty stack returns
        /// RectangleF.Empty, and so do entries that do not overlap, because Intersect returns an
        /// empty rectangle.
        /// </summary>
        public RectangleF GetClipBounds()
        {
            if (clipStack.Count <= 0)
            {
                return RectangleF.Empty;
            }

            RectangleF bounds = clipStack[0].Bounds;
            for (int i = 1; i < clipStack.Count; i++)
            {
                bounds = RectangleF.Intersect(bounds, clipStack[i].Bounds);
            }

            return bounds;
        }

        /// <summary>
        /// Returns the largest grid position origin + k * step that does not exceed start, so
        /// tiling starts at or before the visible edge. Example: start 25, origin 10, step 7 gives
        /// 10 + 2 * 7 = 24; start 5, origin 30, step 10 gives 30 - ceil(2.5) * 10 = 0.
        /// </summary>
        internal static float ComputeTileOffset(float start, float origin, float step)
        {
            if (origin < start)
            {
                return origin + (int)((start - origin) / step) * step;
            }
            else
            {
                return origin - (float)Math.Ceiling((origin - start) / step) * step;
            }
        }
    }
}
