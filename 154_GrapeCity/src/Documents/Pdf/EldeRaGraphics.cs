/*
 * Turns GcGraphics drawing calls into PDF content-stream operators, written through a
 * ContentWriter that is fetched lazily from a factory. Most drawing calls first run SyncContent.
 * When the transform, clips or soft mask need it, SyncContent restores the previous saved state,
 * saves again, replays the recorded clip paths, and concatenates the device base transform and
 * then the user transform. Brushes become fill colors or shading and tiling patterns;
 * semitransparent gradients become a masked form XObject. Text layouts become glyph strings inside
 * text objects, plus stroked decoration lines. While a transparency layer is pushed, calls go to
 * the layer form's graphics, and that form is composited back when the layer is popped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.MarkedContent;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;
using FillMode = GrapeCity.Documents.Drawing.FillMode;
using Font = GrapeCity.Documents.Text.Font;
using PdfFont = GrapeCity.Documents.Pdf.Text.Font;
using FontStyle = GrapeCity.Documents.Text.FontStyle;
using IPath = GrapeCity.Documents.Drawing.IPath;
using Pen = GrapeCity.Documents.Drawing.Pen;
using BlendMode = GrapeCity.Documents.Drawing.BlendMode;
using PdfSoftMask = GrapeCity.Documents.Pdf.Graphics.SoftMask;
using GlyphRun = GrapeCity.Documents.Text.GlyphRun;
using GlyphInfo = GrapeCity.Documents.Text.GlyphInfo;

namespace GrapeCity.Documents.Pdf
{
    public class EldeRaGraphics : GcGraphics
    {
        /// <summary>
        /// DrawGlyphArray flushes the glyph-code buffer as a finished string once more than this
        /// many bytes have been appended, so one string operand stays bounded even for very long
        /// runs.
        /// </summary>
        private const int MaxStringLength = 32000;

        /// <summary>
        /// Multiplied by the em size to get the outline stroke width for hollow text in
        /// DrawGlyphArray; a 12-unit em gives 12 × 0.016 = 0.192 before any resolution scaling.
        /// </summary>
        private const float HollowStrokeFactor = 0.016f;
        /// <summary>
        /// Used like HollowStrokeFactor, but for simulated bold, where the glyph outline is stroked
        /// to thicken text whose font has no bold face.
        /// </summary>
        private const float BoldStrokeFactor = 0.0286755f;
        /// <summary>
        /// Angle in radians whose tangent, TgA13, becomes the shear entry of the text matrix when
        /// italics are requested from a font that is not italic.
        /// </summary>
        private const float ItalicSlantAngle = 0.17453292f;
        /// <summary>
        /// Tolerance for Equals4, so UpdateMatrix treats text matrices whose entries differ by less
        /// than this as unchanged and writes no new matrix operator.
        /// </summary>
        private const float MatrixTolerance = 0.0005f;
        /// <summary>
        /// In DrawGlyphs and DrawVertGlyphs, differences between font metrics and the requested
        /// advances or origins (both in em units) at or below this are ignored. Larger ones produce
        /// an explicit adjustment, so the threshold is half a thousandth of an em.
        /// </summary>
        private const float AdvanceTolerance = 0.0005f;

        /// <summary>
        /// Pattern type values written into pattern resources: tiling for hatch and image brushes,
        /// shading for gradients.
        /// </summary>
        private const int TilingPatternType = 1;
        private const int ShadingPatternType = 2;
        /// <summary>
        /// Paint types for tiling patterns: colored tiles carry their own colors, while uncolored
        /// tiles are painted with a color given when the pattern is selected for filling.
        /// </summary>
        private const int ColoredPaintType = 1;
        private const int UncoloredPaintType = 2;
        /// <summary>
        /// Tiling type that requests constant spacing of tiles, used for both hatch and image
        /// patterns.
        /// </summary>
        private const int ConstantSpacingTiling = 1;

        /// <summary>
        /// Precomputed shear factor for simulated italics; DrawNativeGlyphs puts it in M21 and the
        /// two vertical-layout drawers put it in M12.
        /// </summary>
        private static readonly float TgA13 = (float)Math.Tan(ItalicSlantAngle);

        /// <summary>
        /// Quarter-turn rotations that DrawVerticalGlyphs multiplies in front of the glyph matrix,
        /// chosen by the run's RotateSidewaysCounterclockwise.
        /// </summary>
        private static readonly Matrix3x2 RotateSidewaysCCM = Matrix3x2.CreateRotation((float)Math.PI / 2);

        private static readonly Matrix3x2 RotateSidewaysCWM = Matrix3x2.CreateRotation((float)-Math.PI / 2);

        private static readonly Matrix3x2 Rotate180M = Matrix3x2.CreateRotation((float)Math.PI);

        /// <summary>
        /// Dash arrays in multiples of pen width. SetPen clones and scales the chosen entry, so
        /// with width 3 Dash becomes [6, 6]. Solid maps to null, meaning a continuous line. Custom
        /// falls back to [2, 2] only when the pen has no DashPattern of its own.
        /// </summary>
        private static Dictionary<DashStyle, float[]> DashStyleToLineDash = new Dictionary<DashStyle, float[]>
        {
            { DashStyle.Solid, null },
            { DashStyle.Dash, new float[] { 2f, 2f } },
            { DashStyle.Dot, new float[] { 0f, 2f } },
            { DashStyle.DashDot, new float[] { 2f, 2f, 0f, 2f } },
            { DashStyle.DashDotDot, new float[] { 2f, 2f, 0f, 2f, 0f, 2f } },
            { DashStyle.Custom, new float[] { 2f, 2f } },
        };

        /// <summary>
        /// Maps pen caps to PDF line caps. SetPen reads it with the indexer, so a PenLineCap value
        /// missing here throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<PenLineCap, LineCapStyle> DrvLineCapTable = new Dictionary<PenLineCap, LineCapStyle>
        {
            [PenLineCap.Flat] = LineCapStyle.Butt,
            [PenLineCap.Round] = LineCapStyle.Round,
            [PenLineCap.Square] = LineCapStyle.ProjectingSquare,
        };

        /// <summary>
        /// Maps pen joins to PDF line joins, read the same way as DrvLineCapTable.
        /// </summary>
        private static Dictionary<PenLineJoin, LineJoinStyle> DrvJoinModeTable = new Dictionary<PenLineJoin, LineJoinStyle>
        {
            [PenLineJoin.Bevel] = LineJoinStyle.Bevel,
            [PenLineJoin.Miter] = LineJoinStyle.Miter,
            [PenLineJoin.Round] = LineJoinStyle.Round,
        };

        /// <summary>
        /// Text-matrix builders indexed by the Horizontal and Vertical bits of GlyphFlags2. Index 0
        /// serves horizontal layouts, 1 serves sideways runs in vertical layouts and 3 serves
        /// vertical glyph runs; the callers in this class never produce index 2.
        /// </summary>
        private GlyphDrawer[] fGcTextRenderTable;
        /// <summary>
        /// Canvas resolution in device units per inch; SyncTransform divides 72 by it to scale
        /// device units to PDF points.
        /// </summary>
        private float fResolution;
        /// <summary>
        /// Canvas rectangle in device units; its edges supply the translation of the base transform
        /// for each rotation.
        /// </summary>
        private RectangleF fCanvasBounds;
        /// <summary>
        /// Rotation in degrees as given. SyncTransform folds it into 0–359, and only 90, 180 and
        /// 270 get their own base matrix.
        /// </summary>
        private int fRotationAngle;
        /// <summary>
        /// User transform exposed through Transform; SyncContent concatenates it after the base
        /// transform.
        /// </summary>
        private Matrix3x2 fTransform;
        /// <summary>
        /// User transform captured when the current soft mask was set, so SyncContent can set the
        /// mask again under the same matrix after a state restore.
        /// </summary>
        private Matrix3x2 fPatternSpace;
        private ITextLayoutHandler fTextLayoutHandler;
        private EldeRaDocument fDoc;
        /// <summary>
        /// Resource dictionary of the page or form being drawn; patterns, XObjects, fonts and
        /// graphics states are registered here and referenced by name.
        /// </summary>
        private PageResources fResourcePool;
        /// <summary>
        /// Created on first need by CreateContentWriterIfNeeded; most members call SyncContent or
        /// that method before using it.
        /// </summary>
        private ContentWriter fContentWriter;
        /// <summary>
        /// fTransform followed by the base transform, mapping user coordinates straight to page
        /// space. It serves as the pattern matrix for shadings and is used to record clip paths.
        /// </summary>
        private Matrix3x2 fFormTransform;
        /// <summary>
        /// Maps device coordinates to PDF points, including the y flip and the page rotation.
        /// </summary>
        private Matrix3x2 fDrvBaseTransform;
        /// <summary>
        /// Clip paths already serialized in page space, kept in the order they were set;
        /// SyncContent replays every entry after each restore.
        /// </summary>
        private List<ClipEntry> fClips = new List<ClipEntry>();
        /// <summary>
        /// Innermost pushed transparency layer. While it is set, drawing members forward to its
        /// Graphics3 instead of writing here.
        /// </summary>
        private TransparencyLayerState fLayers;
        /// <summary>
        /// True while SyncContent has left one save-state open; it must be restored before the next
        /// rebuild or by ReleaseSavedState.
        /// </summary>
        private bool fFormTransformWasSet;
        /// <summary>
        /// Dirty flag set by transform and clip changes; SyncContent rebuilds state only when this
        /// flag is set or a rebuild is forced.
        /// </summary>
        private bool fSyncFormTransform;
        /// <summary>
        /// Raised from Dispose(true) after the open save-state is released.
        /// </summary>
        private EventHandler fDisposed;
        /// <summary>
        /// Supplies the ContentWriter; it is called once, the first time a writer is needed.
        /// </summary>
        private Func<ContentWriter> fGetContentWriter;
        /// <summary>
        /// Snapshot of the writer state taken when the writer is created. After each RestoreState
        /// it is copied back, so the writer's tracked state matches what the restore actually
        /// brought back.
        /// </summary>
        private GraphicsState fInitialState;
        /// <summary>
        /// True between BeginText and EndText, so a text object is never opened twice or closed
        /// twice.
        /// </summary>
        private bool fInText;
        /// <summary>
        /// Last text matrix written in the current text object; UpdateMatrix compares against it.
        /// fMatrixApplied says whether this value is valid and is cleared at each text object
        /// boundary.
        /// </summary>
        private Matrix3x2 fMatrix;
        private bool fMatrixApplied;

        /// <summary>
        /// Transparency group backed by a form XObject; drawing into the group goes to the form's
        /// own graphics, and Clear does nothing.
        /// </summary>
        private class TransparencyGroupLayer : IGcTransparencyGroup
        {
            public FormXObject Form;

            public GcGraphics Graphics => Form.Graphics;

            public void Clear()
            {
            }
        }

        /// <summary>
        /// One entry of the stack of pushed transparency layers, linked through Parent toward the
        /// outermost layer.
        /// </summary>
        private class TransparencyLayerState
        {
            /// <summary>
            /// Graphics of the layer's form, which receives every forwarded drawing call while this
            /// layer is innermost.
            /// </summary>
            public EldeRaGraphics Graphics3;
            public TransparencyLayerState Parent;
            /// <summary>
            /// Content-bounds clip pushed on the layer graphics at push time and popped before
            /// compositing; null when no bounds were given.
            /// </summary>
            public ClipRegion Clip;
            public TransparencyGroupLayer Group;
            /// <summary>
            /// Device-space rectangle covered by the layer form. The form origin corresponds to
            /// (MinX, MinY), so transforms given to Graphics3 are shifted by these values.
            /// </summary>
            public int MinX;
            public int MinY;
            public int MaxX;
            public int MaxY;
            /// <summary>
            /// Alpha passed to Composite when the layer is popped.
            /// </summary>
            public float Opacity;

            public TransparencyLayerState(TransparencyGroupLayer group, TransparencyLayerState parent, float opacity)
            {
                Group = group;
                Parent = parent;
                Graphics3 = group.Form.Graphics;
                Opacity = opacity;
            }
        }

        internal EldeRaGraphics(CanvasState bp, EldeRaDocument doc, PageResources res, EventHandler disposed,
            Func<ContentWriter> getContentWriter)
        {
            fDisposed = disposed;
            fDoc = doc;
            fResourcePool = res;
            fTransform = Matrix3x2.Identity;
            fGetContentWriter = getContentWriter;
            fFormTransformWasSet = false;

            fGcTextRenderTable = new GlyphDrawer[4];
            fGcTextRenderTable[(int)GlyphFlags2.None] = DrawNativeGlyphs;
            fGcTextRenderTable[(int)GlyphFlags2.Horizontal] = DrawVerticalGlyphs;
            fGcTextRenderTable[(int)GlyphFlags2.Both] = DrawSidewaysGlyphs;

            // fResolution, the bounds and the rotation start at zero, so any canvas state with a
            // nonzero value runs SyncTransform here and sets the base and form transforms.
            ApplyCanvasState(bp);
        }

        /// <summary>
        /// Builds a form covering bounds that paints a gradient with per-stop transparency. A gray
        /// form filled with the mask shading becomes a luminosity soft mask, and a second form
        /// fills the same rectangle with the color shading under that mask. Both forms use
        /// coordinates relative to the top-left of bounds; DrawGradientEffect later places the
        /// result there and clips it to the shape.
        /// </summary>
        private FormXObject BuildLinearGradientEffect(GrapeCity.Documents.Drawing.LinearGradientBrush brush,
            RectangleF bounds, RectangleF rBounds, Matrix3x2? sMatrix)
        {
            Matrix3x2 m = Matrix3x2.Identity;

            // Conjugates the brush transform with a translation to bounds, so a transform defined
            // in user space acts on form-local coordinates. With bounds at (100, 50) and a scale
            // of 2, the local point (10, 0) goes to user (110, 50), scales to (220, 100) and comes
            // back as local (120, 50).
            if (sMatrix != null)
            {
                Matrix3x2 m1 = Matrix3x2.CreateTranslation(
                    bounds.X, bounds.Y
                );

                Matrix3x2.Invert(m1, out var m2);

                m = m1 * sMatrix.Value * m2;
            }

            var fo = new FormXObject(fDoc, new RectangleF(0, 0,
                bounds.Width, bounds.Height));

            // Mask form. Its transparency group uses a gray color space, which suffices because
            // only its luminosity is read.
            var fo2 = new FormXObject(fDoc, new RectangleF(0, 0,
                bounds.Width, bounds.Height));
            fo2.GroupAttributes = new TransparencyGroupWrapper()
            {
                ColorSpace = global::GrapeCity.Documents.Core.GroupKind.GrayColorSpace
            };

            // Shifts the gradient geometry into form-local space, so the gradient start and end
            // points line up with the rectangle filled below.
            rBounds.Offset(-bounds.X, -bounds.Y);

            // The four-argument overload builds the mask shading, whose luminosity stands for the
            // colors' alpha.
            var shader2 = LinearGradientPattern(Doc, brush, rBounds, m);

            var r2 = fo2.Resources;
            var pn = r2.AddPattern(shader2);

            // Fills the whole form rectangle; the visible extent is decided later by the clip in
            // DrawGradientEffect.
            var w = fo2.GetContentWriter();

            w.SetFillPattern(pn, shader2, r2);
            w.NewLine();
            w.WriteFloat(0, -1);
            w.WriteFloat(0, -1);
            w.WriteFloat(bounds.Width, -1);
            w.WriteFloat(bounds.Height, -1);
            w.WriteOperator(PdfTokens.Rectangle);
            w.NewLine();
            w.WriteOperator(PdfTokens.FillPath);

            var msk = new PdfSoftMask();
            // With a luminosity mask, the brightness of the mask form becomes the opacity of
            // whatever is painted under it.
            msk.Subtype = PdfName.Std.Luminosity;
            msk.FormXObject = fo2;

            // Color shading with the same geometry and matrix as the mask, so color and alpha stay
            // aligned point by point.
            var shader = LinearGradientPattern(Doc, brush, rBounds,
                null, m);

            var r = fo.Resources;
            pn = r.AddPattern(shader);

            w = fo.GetContentWriter();

            w.SetFillPattern(pn, shader, r);
            // The mask must be set before the fill, so that this fill is painted through it.
            w.SetSoftMask(msk, r);
            w.NewLine();
            w.WriteFloat(0, -1);
            w.WriteFloat(0, -1);
            w.WriteFloat(bounds.Width, -1);
            w.WriteFloat(bounds.Height, -1);
            w.WriteOperator(PdfTokens.Rectangle);
            w.NewLine();
            w.WriteOperator(PdfTokens.FillPath);

            return fo;
        }

        /// <summary>
        /// Radial counterpart of BuildLinearGradientEffect: the same two forms, the same conjugated
        /// transform and the same luminosity mask, built from radial shadings.
        /// </summary>
        private FormXObject BuildRadialGradientEffect(GrapeCity.Documents.Drawing.RadialGradientBrush brush,
            RectangleF bounds, RectangleF rBounds, Matrix3x2? sMatrix)
        {
            Matrix3x2 m = Matrix3x2.Identity;

            if (sMatrix != null)
            {
                Matrix3x2 m1 = Matrix3x2.CreateTranslation(
                    bounds.X, bounds.Y
                );

                Matrix3x2.Invert(m1, out var m2);

                m = m1 * sMatrix.Value * m2;
            }

            var fo = new FormXObject(fDoc, new RectangleF(0, 0,
                bounds.Width, bounds.Height));

            var fo2 = new FormXObject(fDoc, new RectangleF(0, 0,
                bounds.Width, bounds.Height));
            fo2.GroupAttributes = new TransparencyGroupWrapper()
            {
                ColorSpace = global::GrapeCity.Documents.Core.GroupKind.GrayColorSpace
            };

            rBounds.Offset(-bounds.X, -bounds.Y);

            var shader2 = RadialGradientPattern(Doc, brush, rBounds, m);

            var r2 = fo2.Resources;
            var pn = r2.AddPattern(shader2);

            var w = fo2.GetContentWriter();

            w.SetFillPattern(pn, shader2, r2);
            w.NewLine();
            w.WriteFloat(0, -1);
            w.WriteFloat(0, -1);
            w.WriteFloat(bounds.Width, -1);
            w.WriteFloat(bounds.Height, -1);
            w.WriteOperator(PdfTokens.Rectangle);
            w.NewLine();
            w.WriteOperator(PdfTokens.FillPath);

            var msk = new PdfSoftMask();
            msk.Subtype = PdfName.Std.Luminosity;
            msk.FormXObject = fo2;

            var shader = RadialGradientPattern(Doc, brush, rBounds,
                null, m);

            var r = fo.Resources;
            pn = r.AddPattern(shader);

            w = fo.GetContentWriter();

            w.SetFillPattern(pn, shader, r);
            w.SetSoftMask(msk, r);
            w.NewLine();
            w.WriteFloat(0, -1);
            w.WriteFloat(0, -1);
            w.WriteFloat(bounds.Width, -1);
            w.WriteFloat(bounds.Height, -1);
            w.WriteOperator(PdfTokens.Rectangle);
            w.NewLine();
            w.WriteOperator(PdfTokens.FillPath);

            return fo;
        }

        /// <summary>
        /// Shared fill path for brushes. drawPath writes the path operators. getBounds1 gives the
        /// gradient or image geometry: the brush bounds if the caller has them, otherwise the shape
        /// bounds. getBounds2 gives the shape bounds that the transparent-gradient form covers.
        /// Only the branches that need the bounds call these getters. The fill operator is nonzero
        /// winding for FillMode.Winding and even-odd otherwise.
        /// </summary>
        private void InternalFill(GrapeCity.Documents.Drawing.Brush brush, Matrix3x2? brushTransform,
            FillMode intersect,
            Action drawPath, Func<RectangleF> getBounds1, Func<RectangleF> getBounds2)
        {
            // Rebuilds state and closes any open text object before path operators are written, so
            // the current clips and transform apply.
            SyncContent(false);

            if (brush is GrapeCity.Documents.Drawing.SolidBrush sb)
            {
                fContentWriter.SetFillColor(sb.Color, fResourcePool);

                drawPath();

                fContentWriter.NewLine();
                fContentWriter.WriteOperator(intersect == FillMode.Winding
                    ? PdfTokens.FillPath
                    : PdfTokens.FillPathEvenOdd);
            }
            else if (brush is GrapeCity.Documents.Drawing.HatchBrush hb)
            {
                // bc is set only when just one hatch color is visible, and the uncolored pattern
                // is then painted in that color. With both colors visible, the pattern is colored
                // and needs no extra color.
                var p = CreateXObjectHatchBrush(hb, out var bc);
                var v = fResourcePool.AddPattern(p);

                if (ColorVisibilityExtensions.IsVisible(bc))
                {
                    fContentWriter.SetFillPatternColor(v, p, bc, fResourcePool);
                }
                else
                {
                    fContentWriter.SetFillPattern(v, p, fResourcePool);
                }

                drawPath();

                fContentWriter.NewLine();
                fContentWriter.WriteOperator(intersect == FillMode.Winding
                    ? PdfTokens.FillPath
                    : PdfTokens.FillPathEvenOdd);
            }
            else if (brush is GrapeCity.Documents.Drawing.LinearGradientBrush lb)
            {
                // Resets fill alpha so that transparency left by an earlier fill does not fade the
                // shading; transparent gradient stops are handled by the soft-mask branch instead.
                fContentWriter.SetFillAlpha(1f, fResourcePool);

                var rBounds = getBounds1();

                // Gradients with semitransparent colors go through a masked form clipped to the
                // shape; fully opaque ones use a single shading pattern.
                if (lb.AreSemitransparentColorsUsed())
                {
                    var bounds = getBounds2();

                    var o1 = fResourcePool.AddXObject(BuildLinearGradientEffect(lb,
                        bounds, rBounds, brushTransform));

                    DrawGradientEffect(intersect, drawPath, bounds, o1);
                }
                else
                {
                    // The shading matrix is fFormTransform because pattern space is the page's
                    // default space, not the current matrix; the brush transform is applied before
                    // it.
                    var shader = LinearGradientPattern(Doc, lb, rBounds,
                        brushTransform, fFormTransform);
                    var pn = fResourcePool.AddPattern(shader);

                    fContentWriter.SetFillPattern(pn, shader,
                        fResourcePool);

                    drawPath();

                    fContentWriter.NewLine();
                    fContentWriter.WriteOperator(intersect == FillMode.Winding
                        ? PdfTokens.FillPath
                        : PdfTokens.FillPathEvenOdd);
                }
            }
            else if (brush is GrapeCity.Documents.Drawing.RadialGradientBrush rb)
            {
                fContentWriter.SetFillAlpha(1f, fResourcePool);

                var rBounds = getBounds1();

                if (rb.AreSemitransparentColorsUsed())
                {
                    var bounds = getBounds2();

                    var o1 = fResourcePool.AddXObject(BuildRadialGradientEffect(rb,
                        bounds, rBounds, brushTransform));

                    DrawGradientEffect(intersect, drawPath, bounds, o1);
                }
                else
                {
                    var shader = RadialGradientPattern(Doc, rb, rBounds,
                        brushTransform, fFormTransform);
                    var pn = fResourcePool.AddPattern(shader);

                    fContentWriter.SetFillPattern(pn, shader,
                        fResourcePool);

                    drawPath();

                    fContentWriter.NewLine();
                    fContentWriter.WriteOperator(intersect == FillMode.Winding
                        ? PdfTokens.FillPath
                        : PdfTokens.FillPathEvenOdd);
                }
            }
            else if (brush is GrapeCity.Documents.Drawing.ImageBrush ib)
            {
                fContentWriter.SetFillAlpha(1f, fResourcePool);

                var rBounds = getBounds1();

                // Image brushes become a tiling pattern whose matrix also starts from
                // fFormTransform.
                var shader = ImagePattern(ib,
                    brushTransform, fFormTransform, rBounds);
                var pn = fResourcePool.AddPattern(shader);

                fContentWriter.SetFillPattern(pn, shader,
                    fResourcePool);

                drawPath();

                fContentWriter.NewLine();
                fContentWriter.WriteOperator(intersect == FillMode.Winding
                    ? PdfTokens.FillPath
                    : PdfTokens.FillPathEvenOdd);
            }
            else
            {
                // Any other brush type is rejected.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Paints an effect form only inside the path. It saves state, writes the path, clips with
        /// it, ends the path without painting, translates to the bounds origin, invokes the form
        /// and restores state. Without the clip, the whole rectangular form would show.
        /// </summary>
        private void DrawGradientEffect(FillMode intersect, Action drawPath, RectangleF bounds, PdfName effect)
        {
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.SaveState);

            drawPath();

            fContentWriter.NewLine();
            fContentWriter.WriteOperator(intersect == FillMode.Winding
                ? PdfTokens.ClipPath
                : PdfTokens.ClipPathEvenOdd);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.EndPath);
            fContentWriter.NewLine();
            fContentWriter.Write(new Matrix3x2(1, 0, 0, 1, bounds.X, bounds.Y));
            fContentWriter.WriteOperator(PdfTokens.ConcatMatrix);
            fContentWriter.NewLine();
            fContentWriter.WriteName(effect);
            fContentWriter.WriteOperator(PdfTokens.DoXObject);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.RestoreState);
        }

        /// <summary>
        /// Selects the fill paint for a brush without writing any path; DrawGlyphArray uses it to
        /// fill text with a brush. Gradients here always become a plain shading pattern, and image
        /// brushes are not accepted.
        /// </summary>
        private void DrawPath(RectangleF bounds,
            GrapeCity.Documents.Drawing.Brush brush,
            Matrix3x2? brushTransform = null
        )
        {
            var sb = brush as GrapeCity.Documents.Drawing.SolidBrush;

            if (sb != null)
            {
                fContentWriter.SetFillColor(sb.Color, fResourcePool);
                return;
            }

            var b = brush as GrapeCity.Documents.Drawing.HatchBrush;

            if (b != null)
            {
                var p = CreateXObjectHatchBrush(b, out var foreColor);
                var pn = fResourcePool.AddPattern(p);

                if (ColorVisibilityExtensions.IsVisible(foreColor))
                {
                    fContentWriter.SetFillPatternColor(pn, p, foreColor, fResourcePool);
                    return;
                }

                fContentWriter.SetFillPattern(pn, p, fResourcePool);
                return;
            }

            var lgb = brush as GrapeCity.Documents.Drawing.LinearGradientBrush;

            if (lgb != null)
            {
                fContentWriter.SetFillAlpha(1f, fResourcePool);

                var shader = LinearGradientPattern(Doc, lgb, bounds,
                    brushTransform, fFormTransform);
                var pn = fResourcePool.AddPattern(shader);

                fContentWriter.SetFillPattern(pn, shader,
                    fResourcePool);
                return;
            }

            var rgb = brush as GrapeCity.Documents.Drawing.RadialGradientBrush;

            if (rgb != null)
            {
                fContentWriter.SetFillAlpha(1f, fResourcePool);

                var shader = RadialGradientPattern(Doc, rgb, bounds,
                    brushTransform, fFormTransform);
                var pn = fResourcePool.AddPattern(shader);

                fContentWriter.SetFillPattern(pn, shader,
                    fResourcePool);
                return;
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates the writer once and snapshots its state; SyncContent and ReleaseSavedState copy
        /// this snapshot back into the writer's tracking after each restore.
        /// </summary>
        private void CreateContentWriterIfNeeded()
        {
            if (fContentWriter == null)
            {
                fContentWriter = fGetContentWriter();
                fInitialState = fContentWriter.State.Clone();
            }
        }

        /// <summary>
        /// Remembers the user transform current at this point, so SyncContent can set the mask
        /// again under the same matrix after the state is rebuilt.
        /// </summary>
        private void CreateAllocSoftMask(SoftMaskBase mask)
        {
            fPatternSpace = fTransform;
            fContentWriter.SetSoftMask(mask, fResourcePool);
        }

        /// <summary>
        /// Brings the writer's graphics state in line with this object. force rebuilds even when
        /// nothing is dirty. syncSoftMask chooses whether a soft mask dropped by the restore is set
        /// again. endText closes any open text object first, so the state operators written here
        /// land outside text objects.
        /// </summary>
        private void SyncContent(bool force = false, bool syncSoftMask = true, bool endText = true)
        {
            CreateContentWriterIfNeeded();

            if (endText)
                EndText();

            if (fSyncFormTransform | force)
            {
                // Captured before the restore, which resets the writer's tracked blend mode and
                // soft mask to the initial snapshot.
                var blendMode = fContentWriter.State.BlendMode;
                var sm = fContentWriter.State.SoftMask;

                // Undoes the previous rebuild's save, so clips and matrices do not stack up across
                // rebuilds.
                if (fFormTransformWasSet)
                {
                    fContentWriter.RestoreState();
                    fContentWriter.State.CopyFrom(fInitialState);
                }

                // A fresh save lets the next rebuild undo everything written below.
                fContentWriter.SaveState();

                if (fContentWriter.State.BlendMode != blendMode)
                {
                    fContentWriter.SetBlendMode(blendMode, fResourcePool);
                }

                // Clips were recorded already transformed to page space, so they are written
                // before any matrix is concatenated; they are replayed in the order they were
                // pushed.
                foreach (var clip in fClips)
                {
                    fContentWriter.WriteRaw(clip.Data);
                }

                // Device-to-page mapping: resolution scale, rotation and y flip.
                fContentWriter.Concat(fDrvBaseTransform);

                var m = fTransform;

                // Sets the soft mask again only when the restore dropped it. A PdfSoftMask set
                // under a non-identity fPatternSpace is set after concatenating that matrix. Only
                // the remainder, fTransform × inverse(fPatternSpace), is concatenated afterwards,
                // so the final matrix still equals fTransform. With fPatternSpace a translation by
                // (0, 100) and fTransform a translation by (50, 100), the remainder is a
                // translation by (50, 0).
                if (syncSoftMask && !ReferenceEquals(fContentWriter.State.SoftMask, sm))
                {
                    if (sm is PdfSoftMask && fPatternSpace != Matrix3x2.Identity)
                    {
                        fContentWriter.Concat(fPatternSpace);

                        if (fPatternSpace != m)
                        {
                            if (Matrix3x2.Invert(fPatternSpace,
                                out var im))
                            {
                                m = Matrix3x2.Multiply(m, im);
                            }
                        }
                        else
                        {
                            // The mask's matrix already equals the user transform, so nothing is
                            // left to concatenate.
                            m = Matrix3x2.Identity;
                        }
                    }

                    fContentWriter.SetSoftMask(sm, fResourcePool);
                }

                if (m != Matrix3x2.Identity)
                {
                    fContentWriter.Concat(m);
                }

                // State stays clean until the next transform or clip change, and one save is now
                // open.
                fSyncFormTransform = false;
                fFormTransformWasSet = true;
            }
        }

        /// <summary>
        /// Builds the device-to-page base transform. At 96 units per inch, k is 0.75. With bounds
        /// (0, 0, 816, 1056) and no rotation, device (0, 0) maps to (0, 792) and (816, 1056) maps
        /// to (612, 0), turning a top-left, y-down canvas into PDF's bottom-left, y-up space. The
        /// other cases swap or negate axes and take the translation from the corner that becomes
        /// the origin.
        /// </summary>
        void SyncTransform()
        {
            var k = 72f / fResolution;

            // Normalizes the angle to 0–359, so -90 is handled as 270; angles that are not
            // multiples of 90 use the unrotated matrix.
            var rotationAngle = fRotationAngle % 360;
            if (rotationAngle < 0)
                rotationAngle += 360;

            switch (rotationAngle)
            {
                case 90:
                    fDrvBaseTransform =
                        new Matrix3x2(0, k, k, 0,
                            fCanvasBounds.Left * k, fCanvasBounds.Top * k);
                    break;
                case 180:
                    fDrvBaseTransform =
                        new Matrix3x2(-k, 0, 0, k,
                            fCanvasBounds.Right * k, fCanvasBounds.Top * k);
                    break;
                case 270:
                    fDrvBaseTransform =
                        new Matrix3x2(0, -k, -k, 0,
                            fCanvasBounds.Right * k, fCanvasBounds.Bottom * k);
                    break;
                default:
                    fDrvBaseTransform =
                        new Matrix3x2(k, 0, 0, -k,
                            fCanvasBounds.Left * k, fCanvasBounds.Bottom * k);
                    break;
            }

            // Marks state dirty, so the next drawing call concatenates the new matrices.
            fFormTransform = Matrix3x2.Multiply(fTransform, fDrvBaseTransform);
            fSyncFormTransform = true;
        }

        /// <summary>
        /// Sets all stroke parameters together, so a stroke never inherits width, dash, caps or
        /// color from an earlier pen.
        /// </summary>
        void SetPenStyle(Color color, float lineWidth, float[] lineDash, float lineDashPhase, LineCapStyle lineCap, LineJoinStyle lineJoin, float miterLimit)
        {
            fContentWriter.SetLineWidth(lineWidth);
            fContentWriter.SetDash(lineDashPhase, lineDash);
            fContentWriter.SetLineCap(lineCap);
            fContentWriter.SetLineJoin(lineJoin);
            fContentWriter.SetMiterLimit(miterLimit);
            fContentWriter.SetStrokeColor(color, fResourcePool);
        }

        /// <summary>
        /// An explicit DashPattern takes precedence over DashStyle. The array is cloned before
        /// scaling, so neither the pen's array nor the shared table is changed. Dashes and offset
        /// are multiplied by width, so a DashDot pen of width 2 with offset 1 gives [4, 4, 0, 4]
        /// and phase 2.
        /// </summary>
        void SetPen(Pen pen)
        {
            float[] dashPattern = pen.DashPattern;
            if (dashPattern == null)
            {
                dashPattern = DashStyleToLineDash[pen.DashStyle];
            }

            if (dashPattern != null)
            {
                dashPattern = (float[])dashPattern.Clone();
                for (int i = 0; i < dashPattern.Length; i++)
                {
                    dashPattern[i] *= pen.Width;
                }
            }

            SetPenStyle(pen.Color, pen.Width, dashPattern,
                pen.DashOffset * pen.Width, DrvLineCapTable[pen.LineCap], DrvJoinModeTable[pen.LineJoin],
                pen.MiterLimit);
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        private void BuildRectangle(RectangleF rect)
        {
            // Only appends the rectangle subpath in user coordinates; the caller writes the paint
            // or clip operator that consumes it.
            fContentWriter.NewLine();
            fContentWriter.WriteFloat(rect.X, -1);
            fContentWriter.WriteFloat(rect.Y, -1);
            fContentWriter.WriteFloat(rect.Width, -1);
            fContentWriter.WriteFloat(rect.Height, -1);
            fContentWriter.WriteOperator(PdfTokens.Rectangle);
        }

        /// <summary>
        /// Open polyline starting at points[0], so at least one point is required; callers close it
        /// with a close-and-stroke or close-path operator when needed.
        /// </summary>
        void BuildPolyline(PointF[] points)
        {
            fContentWriter.NewLine();
            fContentWriter.WriteFloat(points[0].X, -1);
            fContentWriter.WriteFloat(points[0].Y, -1);
            fContentWriter.WriteOperator(PdfTokens.MoveTo);

            for (int i = 1; i < points.Length; i++)
            {
                fContentWriter.NewLine();
                fContentWriter.WriteFloat(points[i].X, -1);
                fContentWriter.WriteFloat(points[i].Y, -1);
                fContentWriter.WriteOperator(PdfTokens.LineTo);
            }
        }

        /// <summary>
        /// Cubic Bezier segment from the current point, through two control points, to (x3, y3).
        /// </summary>
        private void WriteCurve(float x1, float y1, float x2, float y2, float x3, float y3)
        {
            fContentWriter.NewLine();
            fContentWriter.WriteFloat(x1, -1);
            fContentWriter.WriteFloat(y1, -1);
            fContentWriter.WriteFloat(x2, -1);
            fContentWriter.WriteFloat(y2, -1);
            fContentWriter.WriteFloat(x3, -1);
            fContentWriter.WriteFloat(y3, -1);
            fContentWriter.WriteOperator(PdfTokens.CurveTo);
        }

        /// <summary>
        /// Writes a single coordinate pair followed by a move or line operator.
        /// </summary>
        private void WritePoint(float x, float y, byte[] op)
        {
            fContentWriter.NewLine();
            fContentWriter.WriteFloat(x, -1);
            fContentWriter.WriteFloat(y, -1);
            fContentWriter.WriteOperator(op);
        }

        /// <summary>
        /// Four cubic curves start at the top center and pass through the right, bottom and left
        /// extremes back to the top. The control points sit 0.552 of each half-axis away from the
        /// extremes. For (0, 0, 100, 50), the first curve runs from (50, 0) via (77.6, 0) and (100,
        /// 11.2) to (100, 25).
        /// </summary>
        private void BuildEllipse(RectangleF rect)
        {
            float x = rect.X;
            float y = rect.Y;
            float w = rect.Width;
            float h = rect.Height;
            float maxX = x + w;
            float maxY = y + h;
            w /= 2;
            h /= 2;
            float dx1 = x + w;
            float dy1 = y + h;
            float dx2 = w * 0.552f;
            float dy2 = h * 0.552f;

            WritePoint(dx1, y, PdfTokens.MoveTo);
            WriteCurve(dx1 + dx2, y, maxX, dy1 - dy2, maxX, dy1);
            WriteCurve(maxX, dy1 + dy2, dx1 + dx2, maxY, dx1, maxY);
            WriteCurve(dx1 - dx2, maxY, x, dy1 + dy2, x, dy1);
            WriteCurve(x, dy1 - dy2, dx1 - dx2, y, dx1, y);
        }

        /// <summary>
        /// Zero or negative radii fall back to a plain rectangle. Radii are clamped to half the
        /// width or height, and a clamped axis drops the straight edges that would join its
        /// corners. A 100 × 40 rectangle with radiusY 30 gets radiusY 20 and no straight left or
        /// right sides.
        /// </summary>
        void BuildRoundRect(RectangleF rect, float radiusX, float radiusY)
        {
            if (radiusX <= 0 || radiusY <= 0)
            {
                BuildRectangle(rect);
                return;
            }

            // constants
            var x = rect.X;
            var y = rect.Y;
            var w = rect.Width;
            var h = rect.Height;
            var maxX = x + w;
            var maxY = y + h;
            w /= 2;
            h /= 2;

            // variables
            var c1 = true;

            if (radiusX >= w)
            {
                radiusX = w;
                c1 = false;
            }

            var c2 = true;

            if (radiusY >= h)
            {
                radiusY = h;
                c2 = false;
            }

            float dx1 = radiusX * 0.552f;
            float dy1 = radiusY * 0.552f;

            // Starts on the top edge just left of the top-right corner and goes around through the
            // right, bottom and left sides; it ends with a line back to the start when the top
            // edge is straight.
            WritePoint(maxX - radiusX, y, PdfTokens.MoveTo);
            WriteCurve(maxX - radiusX + dx1, y, maxX, y + radiusY - dy1, maxX, y + radiusY);

            if (c2)
            {
                WritePoint(maxX, maxY - radiusY, PdfTokens.LineTo);
            }

            WriteCurve(maxX, maxY - radiusY + dy1, maxX - radiusX + dx1, maxY, maxX - radiusX, maxY);

            if (c1)
            {
                WritePoint(x + radiusX, maxY, PdfTokens.LineTo);
            }

            WriteCurve(x + radiusX - dx1, maxY, x, maxY - radiusY + dy1, x, maxY - radiusY);

            if (c2)
            {
                WritePoint(x, y + radiusY, PdfTokens.LineTo);
            }

            WriteCurve(x, y + radiusY - dy1, x + radiusX - dx1, y, x + radiusX, y);

            if (c1)
            {
                WritePoint(maxX - radiusX, y, PdfTokens.LineTo);
            }
        }

        /// <summary>
        /// True when the two values differ by less than MatrixTolerance.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static bool Equals4(float f0, float f1)
        {
            return Math.Abs(f0 - f1) < MatrixTolerance;
        }

        /// <summary>
        /// Positions the next glyph string with as little output as possible. If the last matrix in
        /// this text object has the same linear part and translation, nothing is written. If the
        /// new matrix differs only by a translation, a move-text operator is written with matrix ×
        /// inverse(fMatrix), relative to the last matrix set. Otherwise the full text matrix is
        /// written.
        /// </summary>
        void UpdateMatrix(ref Matrix3x2 matrix)
        {
            if (fMatrixApplied && Equals4(fMatrix.M11, matrix.M11) &&
                Equals4(fMatrix.M12, matrix.M12) &&
                Equals4(fMatrix.M21, matrix.M21) &&
                Equals4(fMatrix.M22, matrix.M22)
            )
            {
                if (Equals4(fMatrix.M31, matrix.M31) &&
                    Equals4(fMatrix.M32, matrix.M32))
                {
                    return;
                }

                // From (1, 0, 0, -1, 10, 20) to (1, 0, 0, -1, 30, 20), the relative matrix is a
                // pure translation by (20, 0), so only that offset is written.
                if (Matrix3x2.Invert(fMatrix, out var m))
                {
                    var m1 = Matrix3x2.Multiply(matrix, m);

                    if (Equals4(m1.M11, 1) &&
                        Equals4(m1.M12, 0) &&
                        Equals4(m1.M21, 0) &&
                        Equals4(m1.M22, 1))
                    {
                        fContentWriter.NewLine();
                        fContentWriter.WriteFloat(m1.M31, -1);
                        fContentWriter.WriteFloat(m1.M32, -1);
                        fContentWriter.WriteOperator(PdfTokens.MoveText);

                        // fMatrixApplied stays true, and the move-text result becomes the base for
                        // the next comparison.
                        fMatrix = matrix;
                        return;
                    }
                }
            }

            fContentWriter.NewLine();
            fContentWriter.Write(matrix);
            fContentWriter.WriteOperator(PdfTokens.TextMatrix);

            fMatrix = matrix;
            fMatrixApplied = true;
        }

        /// <summary>
        /// Text matrix for horizontal runs: the origin is at (x, y) and y is negated, so glyphs
        /// stand upright under the y-down page mapping. Simulated italics shear through M21.
        /// Character width scaling is applied before the matrix, stretching glyphs horizontally.
        /// </summary>
        void DrawNativeGlyphs(float x, float y, GlyphRun gr)
        {
            Matrix3x2 m = new Matrix3x2(
                1, 0,
                0, -1,
                x, y
            );

            if ((gr.Format.FontStyle &
                 FontStyle.Italic) != 0 &&
                !gr.Format.Font.FontItalic
            )
            {
                m.M21 = TgA13;
            }

            if (gr.Format.HasCharWidthScaling)
            {
                m = Matrix3x2.Multiply(
                    Matrix3x2.CreateScale(
                        gr.CharWidthFactor,
                        1
                    ),
                    m);
            }

            UpdateMatrix(ref m);
        }

        /// <summary>
        /// Text matrix for vertical glyph runs (flags Both): the origin moves across the column by
        /// VerticalBaselineOffset, italics shear through M12, and width scaling applies to the y
        /// axis.
        /// </summary>
        void DrawSidewaysGlyphs(float x, float y, GlyphRun gr)
        {
            Matrix3x2 m = new Matrix3x2(
                1, 0,
                0, -1,
                x + gr.VerticalBaselineOffset, y
            );

            if ((gr.Format.FontStyle &
                 FontStyle.Italic) != 0 &&
                !gr.Format.Font.FontItalic
            )
            {
                m.M12 = TgA13;
            }

            if (gr.Format.HasCharWidthScaling)
            {
                m = Matrix3x2.Multiply(
                    Matrix3x2.CreateScale(1,
                        gr.CharWidthFactor),
                    m);
            }

            UpdateMatrix(ref m);
        }

        /// <summary>
        /// Text matrix for horizontal runs laid out in a vertical flow (flags Horizontal): the
        /// glyph matrix is turned a quarter turn in the direction given by
        /// RotateSidewaysCounterclockwise.
        /// </summary>
        void DrawVerticalGlyphs(float x, float y, GlyphRun gr)
        {
            Matrix3x2 m = new Matrix3x2(
                1, 0,
                0, -1,
                x, y
            );

            if ((gr.Format.FontStyle &
                 FontStyle.Italic) != 0 &&
                !gr.Format.Font.FontItalic
            )
            {
                m.M12 = TgA13;
            }

            var r = gr.RotateSidewaysCounterclockwise;
            var rm = r ? RotateSidewaysCCM : RotateSidewaysCWM;

            m = Matrix3x2.Multiply(rm, m);

            // DrawGlyphArray emits right-to-left runs from their other end, so the origin is moved
            // by the run length along the rotated direction.
            if (gr.RightToLeft)
            {
                if (r)
                {
                    m.M32 += gr.Length;
                }
                else
                {
                    m.M32 -= gr.Length;
                }
            }

            // Width scaling comes first, along the glyphs' own horizontal axis, before the
            // rotation.
            if (gr.Format.HasCharWidthScaling)
            {
                m = Matrix3x2.Multiply(
                    Matrix3x2.CreateScale(
                        gr.CharWidthFactor,
                        1
                    ),
                    m);
            }

            UpdateMatrix(ref m);
        }

        /// <summary>
        /// Fills array with one entry per glyph of the run by walking the GlyphInfo chain from
        /// FirstGlyph. Each glyph index is looked up in the font writer and added on first use with
        /// the characters it stands for. These are the ellipsis character, the code points of its
        /// cluster for a cluster-start glyph, or none for later glyphs of a cluster. array must
        /// hold at least GlyphCount entries.
        /// </summary>
        void BuildGlyphArray(TextLayout tl, GlyphRun gr, FontWriter2 remapper,
            GlyphEntry[] array, out int count, ref GlyphFlags2 flags)
        {
            int j = 0;
            count = 0;
            var gi = gr.FirstGlyph;
            // p selects vertical metrics; q marks runs drawn in a vertical layout.
            var p = (flags & GlyphFlags2.Vertical) != 0;
            var q = (flags & GlyphFlags2.Horizontal) != 0;

            while (j < gr.GlyphCount)
            {
                var f = remapper.GetGlyph(gi.GlyphIndex, p);

                if (f == null)
                {
                    string chars;

                    if (gi.IsEllipsis)
                    {
                        chars = char.ConvertFromUtf32(tl.EllipsisCharCode);
                    }
                    else if (gi.ClusterStart)
                    {
                        chars = BitFlags.CodePointsToString(tl.CodePoints, gi.CodePointIndex,
                            gi.ExtraCodePointCount + 1);
                    }
                    else
                    {
                        chars = null;
                    }

                    f = remapper.AddGlyph(gi.GlyphIndex, chars, p);
                }

                array[count].Glyph = f;
                array[count].Info = gi;

                // A layout advance that differs from the font's own advance (advance height for
                // vertical glyphs) makes DrawGlyphArray write positioning adjustments.
                if (gi.GlyphAdvance !=
                    (p ? f.Metrics.AdvanceHeight : f.Metrics.AdvanceWidth))
                {
                    flags |= GlyphFlags2.AdvanceChanged;
                }

                // Any glyph offset, or, outside vertical layouts, a right-to-left glyph whose
                // GlyphAdvance differs from its RunIndex, makes DrawGlyphArray position each glyph
                // separately.
                if (gi.XPlacement != 0 || gi.YPlacement != 0 ||
                    !q && gr.RightToLeft && gi.GlyphAdvance != gi.RunIndex)
                {
                    flags |= GlyphFlags2.PlacementChanged;
                }

                j++;
                count++;
                gi = gi.NextGlyph;
            }
        }

        /// <summary>
        /// Opens a text object unless one is already open. The text matrix restarts at identity
        /// there, so fMatrixApplied is cleared to force a full matrix for the first string.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void BeginText()
        {
            if (fInText)
            {
                return;
            }

            fInText = true;
            fMatrixApplied = false;

            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.BeginText);
        }

        /// <summary>
        /// Closes the open text object, if any. SyncContent and the marked-content and layer
        /// members call it, so their operators are written outside text.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void EndText()
        {
            if (!fInText)
            {
                return;
            }

            fInText = false;
            fMatrixApplied = false;

            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.EndText);
        }

        /// <summary>
        /// Writes one glyph run. It chooses stroke and fill paint and the text rendering mode,
        /// computes the em size, then emits glyph codes in one of three ways. These are a
        /// positioned string per glyph when placements changed, arrays with advance adjustments
        /// when advances changed, or plain strings split by font and length.
        /// </summary>
        void DrawGlyphArray(float x, float y, GlyphRun gr, GlyphFlags2 flags, GlyphEntry[] array,
            int count, byte[] buffer, bool isBold, RectangleF clipBounds, RectangleF contentBounds)
        {
            BeginText();

            var strokeText = false;

            // Stroking comes from an explicit pen. For hollow text, and for simulated bold without
            // a fill brush, it is a thin stroke in the foreground color.
            if (gr.Format.StrokePen != null)
            {
                SetPen(gr.Format.StrokePen);
                strokeText = true;
            }
            else if (gr.Format.Hollow ||
                     isBold && gr.Format.FillBrush == null)
            {
                // Stroke width comes from the em size: a 12-point font at scale 1 on a 96-unit
                // canvas with simulated bold gives 12 × 0.0286755 × 96 / 72 ≈ 0.459.
                var lineWidth = gr.Format.FontSize * gr.TextLayout.FontScaleFactor;
                lineWidth *= isBold ? BoldStrokeFactor : HollowStrokeFactor;
                if (!gr.Format.FontSizeInGraphicUnits)
                {
                    lineWidth *= fResolution / 72f;
                }

                SetPenStyle(gr.Format.ForeColor, lineWidth, null, 0, LineCapStyle.Butt, LineJoinStyle.Miter, 10f);
                strokeText = true;
            }

            bool fillText = false;

            // Hollow text is never filled. Otherwise a fill brush sets the paint through DrawPath,
            // using the whole layout's content bounds as the brush area; without a brush, a
            // visible foreground color is used.
            if (!gr.Format.Hollow)
            {
                if (gr.Format.FillBrush != null)
                {
                    DrawPath(contentBounds, gr.Format.FillBrush);
                    fillText = true;
                }
                else if (ColorVisibilityExtensions.IsVisible(gr.Format.ForeColor))
                {
                    fContentWriter.SetFillColor(
                        gr.Format.ForeColor, fResourcePool);
                    fillText = true;
                }
            }

            // Neither stroke nor fill yields invisible text, which still emits the glyphs.
            if (strokeText & fillText)
            {
                fContentWriter.SetTextRenderingMode(TextRenderingMode.FillStroke);
            }
            else if (strokeText)
            {
                fContentWriter.SetTextRenderingMode(TextRenderingMode.Stroke);
            }
            else if (fillText)
            {
                fContentWriter.SetTextRenderingMode(TextRenderingMode.Fill);
            }
            else
            {
                fContentWriter.SetTextRenderingMode(TextRenderingMode.Invisible);
            }

            // Em size in device units: 12 points at scale 1 on a 96-unit canvas gives 16; sizes
            // already in graphic units are used as is.
            var emSize = gr.Format.FontSize * gr.TextLayout.FontScaleFactor;
            if (!gr.Format.FontSizeInGraphicUnits)
            {
                emSize *= fResolution / 72f;
            }

            var ggd = fGcTextRenderTable[(int)(flags & GlyphFlags2.Both)];
            var hti = (flags & GlyphFlags2.Horizontal) != 0;
            var vti = (flags & GlyphFlags2.Vertical) != 0;

            int start, end, dir;

            // Right-to-left runs outside vertical glyph runs are emitted from the last array entry
            // to the first.
            if (gr.RightToLeft && !vti)
            {
                start = count - 1;
                end = 0;
                dir = -1;
            }
            else
            {
                start = 0;
                end = count - 1;
                dir = 1;
            }

            // Each glyph gets its own text matrix and its own show-string operator. factor turns
            // font units into device units, for example 16 / 2048 = 0.0078125. Character width
            // scaling goes to the axis along which glyphs advance.
            if ((flags & GlyphFlags2.PlacementChanged) != 0)
            {
                PdfFont cFont = null;
                var factor = emSize / gr.Format.Font.UnitsPerEm;
                var yf = factor;

                if (hti)
                {
                    yf *= gr.CharWidthFactor;
                }
                else
                {
                    factor *= gr.CharWidthFactor;
                }

                // Placement y offsets point up in font space, so they are negated for the y-down
                // page, except in vertical glyph runs. si reverses the advance for sideways runs
                // rotated counterclockwise.
                var yDir = vti ? 1 : -1;
                var sw = gr.RotateSidewaysCounterclockwise;
                var si = !vti & sw ? -1 : 1;
                var rtl = gr.RightToLeft;

                for (; start != end + dir; start += dir)
                {
                    var v = array[start];

                    // The font writer may spread glyphs over several PDF fonts, so the font is
                    // selected again only when it changes.
                    if (!ReferenceEquals(v.Glyph.Font, cFont))
                    {
                        cFont = v.Glyph.Font;
                        fContentWriter.SetFont(cFont, emSize, fResourcePool);
                    }

                    // Right-to-left runs outside vertical layouts place each glyph at GlyphAdvance
                    // minus RunIndex minus XPlacement. In sideways runs of vertical layouts, the
                    // placement axes are swapped and their signs follow the rotation direction.
                    if (rtl)
                    {
                        if (hti)
                        {
                            ggd(
                                x + v.Info.XPlacement * factor,
                                y + v.Info.YPlacement * yDir * yf,
                                gr
                            );
                        }
                        else
                        {
                            ggd(
                                x + (v.Info.GlyphAdvance -
                                    v.Info.RunIndex -
                                    v.Info.XPlacement) * factor,
                                y + v.Info.YPlacement * yDir * yf,
                                gr
                            );
                        }
                    }
                    else if (hti)
                    {
                        if (vti)
                        {
                            ggd(
                                x + v.Info.XPlacement * factor,
                                y + v.Info.YPlacement * yDir * yf,
                                gr
                            );
                        }
                        else if (sw)
                        {
                            ggd(
                                x + v.Info.YPlacement * yf,
                                y + v.Info.XPlacement * yDir * factor,
                                gr
                            );
                        }
                        else
                        {
                            ggd(
                                x + v.Info.YPlacement * yf,
                                y + -v.Info.XPlacement * yDir * factor,
                                gr
                            );
                        }
                    }
                    else
                    {
                        ggd(
                            x + v.Info.XPlacement * factor,
                            y + v.Info.YPlacement * yDir * yf,
                            gr
                        );
                    }

                    // Codes are appended from index 0, so each iteration shows exactly one glyph.
                    int i = 0;
                    v.Glyph.AppendCode(buffer, ref i);

                    // Moves the pen position along the flow axis by the layout's advance for this
                    // glyph.
                    if (hti)
                    {
                        y += v.Info.GlyphAdvance * si * yf;
                    }
                    else
                    {
                        x += v.Info.GlyphAdvance * factor;
                    }

                    fContentWriter.NewLine();
                    fContentWriter.WriteString(buffer, i);
                    fContentWriter.WriteOperator(PdfTokens.ShowText);
                }

                return;
            }

            // Without changed placements, a single text matrix at (x, y) serves the whole run.
            ggd(x, y, gr);

            // Groups consecutive glyphs of the same font into one array of strings and numbers.
            // After a glyph whose layout advance differs from the font advance, the string so far
            // is closed and the difference is written in thousandths of an em. A font advance of
            // 1000, a layout advance of 900 and 2048 units per em give 48.83, moving the next
            // glyph left by that many thousandths. The sign flips for vertical glyph runs.
            if ((flags & GlyphFlags2.AdvanceChanged) != 0)
            {
                var ac = vti ? -1 : 1;

                while (start != end + dir)
                {
                    var v = array[start];
                    var cFont = v.Glyph.Font;
                    fContentWriter.SetFont(cFont, emSize, fResourcePool);

                    fContentWriter.NewLine();
                    fContentWriter.BeginArray();

                    int i = 0;

                    for (; start != end + dir; start += dir)
                    {
                        var v1 = array[start];

                        if (!ReferenceEquals(v1.Glyph.Font, cFont))
                        {
                            break;
                        }

                        v1.Glyph.AppendCode(buffer, ref i);

                        int w = vti ? v1.Glyph.Metrics.AdvanceHeight : v1.Glyph.Metrics.AdvanceWidth;

                        // A string longer than MaxStringLength is also closed; its adjustment is
                        // then zero when the advances agree.
                        if (v1.Info.GlyphAdvance != w || i > MaxStringLength)
                        {
                            fContentWriter.WriteString(buffer, i);
                            fContentWriter.WriteFloat((w - v1.Info.GlyphAdvance) * ac * 1000f /
                                                      gr.Format.Font.UnitsPerEm, -1);
                            i = 0;
                        }
                    }

                    if (i > 0)
                    {
                        fContentWriter.WriteString(buffer, i);
                    }

                    fContentWriter.EndArray();
                    fContentWriter.WriteOperator(PdfTokens.ShowTextArray);
                }

                return;
            }

            // Plain case: one show-string operator per font segment, split again whenever the
            // buffer passes MaxStringLength.
            while (start != end + dir)
            {
                var v = array[start];
                var cFont = v.Glyph.Font;
                fContentWriter.SetFont(cFont, emSize, fResourcePool);
                int i = 0;

                for (; start != end + dir; start += dir)
                {
                    var v1 = array[start];

                    if (!ReferenceEquals(v1.Glyph.Font, cFont))
                    {
                        break;
                    }

                    v1.Glyph.AppendCode(buffer, ref i);

                    if (i > MaxStringLength)
                    {
                        fContentWriter.NewLine();
                        fContentWriter.WriteString(buffer, i);
                        fContentWriter.WriteOperator(PdfTokens.ShowText);
                        i = 0;
                    }
                }

                fContentWriter.NewLine();
                fContentWriter.WriteString(buffer, i);
                fContentWriter.WriteOperator(PdfTokens.ShowText);
            }
        }

        /// <summary>
        /// Null-safe equality for tags: two nulls are equal, and a null never equals a value.
        /// </summary>
        private bool CompareObjects(object l, object r)
        {
            if (l == null && r == null)
            {
                return true;
            }

            return l != null && r != null && l.Equals(r);
        }

        /// <summary>
        /// Draws one horizontal line of a layout in two passes. The first pass merges adjacent
        /// decorated runs on the same line section, with baselines within 0.5, into shared
        /// strikethrough and underline runs. The second pass fires tag callbacks, fills
        /// backgrounds, draws tab leaders and glyphs, and strokes decoration lines using the merged
        /// position and thickness.
        /// </summary>
        void DrawTextLayout(float x, float y, TextLine ln, GlyphEntry[] glyphs, byte[] buffer,
            ref bool newTag, ref object tag, RectangleF cb, List<DecorationRun> strikethroughs, List<DecorationRun> underlines)
        {
            var tl = ln.TextLayout;
            DecorationRun s = null, u = null;

            strikethroughs.Clear();
            underlines.Clear();

            LineSection ls = null;
            float bl = 0;
            var gruns = ln.GlyphRuns;

            for (var i = 0; i < gruns.Length; i++)
            {
                var gr = gruns[i];

                if (0 >= gr.Length) continue;

                var f = gr.Format;

                // Inline objects and tabs are never decorated and end any merged decoration.
                if ((f.UnderlineOrDoubleUnderline || f.Strikethrough) &&
                    gr.InlineObject == null && !gr.IsTab
                )
                {
                    var font = f.Font;
                    var f2 = gr.FontUnitsToSize;
                    // Set only for runs that are not right-to-left and hold glyphs; only those get
                    // start and end offsets that trim the decoration at its ends.
                    var rtl = !gr.RightToLeft && gr.GlyphCount != 0;

                    if (!f.Strikethrough)
                    {
                        s = null;
                    }
                    else if (s == null ||
                             gr.LineSection != ls ||
                             Math.Abs(gr.BaselineOffset - bl) >= 0.5f
                    )
                    {
                        s = new DecorationRun()
                        {
                            startIndex = i,
                            endIndex = i,
                            position = font.StrikethroughPosition * f2,
                            thickness = font.StrikethroughThickness * f2,
                            length = gr.Length
                        };

                        if (rtl)
                        {
                            // The line starts after the first glyph's XPlacement and stops short
                            // of the run end by the last glyph's GlyphAdvance minus RunIndex, both
                            // scaled to size.
                            s.startOffset = gr.FirstGlyph.XPlacement * f2;
                            s.endOffset = (gr.LastGlyph.GlyphAdvance - gr.LastGlyph.RunIndex) * f2;
                        }

                        strikethroughs.Add(s);
                    }
                    else
                    {
                        // Merging keeps length-weighted averages. A 30-long run at position 2 and
                        // thickness 1, followed by a 10-long run at 4 and 2, gives position (60 +
                        // 40) / 40 = 2.5 and thickness (30 + 20) / 40 = 1.25.
                        var y0 = s.length;
                        var z = gr.Length;
                        var v = 1.0f / (y0 + z);
                        s.position = (s.position * y0 +
                                      font.StrikethroughPosition * f2 * z) * v;
                        s.thickness = (s.thickness * y0 +
                                       font.StrikethroughThickness * f2 * z) * v;
                        s.length = y0 + z;
                        s.endOffset = rtl
                            ? (gr.LastGlyph.GlyphAdvance - gr.LastGlyph.RunIndex) * f2
                            : 0;
                        s.endIndex = i;
                    }

                    if (!f.UnderlineOrDoubleUnderline)
                    {
                        u = null;
                    }
                    else if (u == null ||
                             gr.LineSection != ls ||
                             Math.Abs(gr.BaselineOffset - bl) >= 0.5f
                    )
                    {
                        u = new DecorationRun()
                        {
                            startIndex = i,
                            endIndex = i,
                            position = font.UnderlinePosition * f2,
                            thickness = font.UnderlineThickness * f2,
                            length = gr.Length
                        };

                        if (rtl)
                        {
                            u.startOffset = gr.FirstGlyph.XPlacement * f2;
                            u.endOffset = (gr.LastGlyph.GlyphAdvance - gr.LastGlyph.RunIndex) * f2;
                        }

                        underlines.Add(u);
                    }
                    else
                    {
                        var y0 = u.length;
                        var z = gr.Length;
                        var v = 1.0f / (y0 + z);
                        u.position = (u.position * y0 +
                                      font.UnderlinePosition * f2 * z) * v;
                        u.thickness = (u.thickness * y0 +
                                       font.UnderlineThickness * f2 * z) * v;
                        u.length = y0 + z;
                        u.endOffset = rtl
                            ? (gr.LastGlyph.GlyphAdvance - gr.LastGlyph.RunIndex) * f2
                            : 0;
                        u.endIndex = i;
                    }

                    // The baseline and line section of the last decorated run decide whether the
                    // next one can merge.
                    bl = gr.BaselineOffset;
                    ls = gr.LineSection;

                    continue;
                }

                s = null;
                u = null;
            }

            // Decoration runs were added in increasing run index, so the second pass walks both
            // lists forward in step with i.
            int ui = 0, si = 0;

            s = strikethroughs.Count > 0 ? strikethroughs[0] : null;
            u = underlines.Count > 0 ? underlines[0] : null;

            for (var i = 0; i < gruns.Length; i++)
            {
                var gr = gruns[i];

                if (0 >= gr.Length) continue;

                // The first drawn run opens a tag, and every change of tag closes the old one and
                // opens the new one. newTag and tag are passed by reference, so this continues
                // across lines, and InternalDrawTextLayout closes the last tag.
                if (!ReferenceEquals(fTextLayoutHandler, null))
                {
                    if (newTag)
                    {
                        newTag = false;
                        tag = gr.Format.Tag;
                        fTextLayoutHandler.TextTagBegin(this, tl, tag);
                    }
                    else if (!CompareObjects(tag, gr.Format.Tag))
                    {
                        fTextLayoutHandler.TextTagEnd(this, tl, tag);
                        tag = gr.Format.Tag;
                        fTextLayoutHandler.TextTagBegin(this, tl, tag);
                    }
                }

                var o = gr.Offset;
                var l = gr.Length;
                var d = gr.BaselineOffset;
                var yp = ln.Position; // use line top
                var h = ln.Height;
                var x2 = x + o;
                // Baseline position: the layout origin, plus the line top, plus the run's baseline
                // offset.
                var y2 = y + yp + d;

                var f = gr.Format;
                var fontHandler = fDoc.FontHandlers.GetFontHandler(f.Font);
                var remapper = fontHandler.Writer;

                var rtl = gr.RightToLeft;

                // Right-to-left runs start at their left edge, one run length to the left of the
                // offset.
                if (rtl)
                {
                    x2 -= l;
                }

                // Run box spanning the full line height, used for the background fill and as the
                // text area reported to the handler.
                RectangleF cb2 = new RectangleF(x2, y + yp, l, h);

                // InternalFillRectangle resyncs and closes any open text object before filling, so
                // the background is written below the glyphs that follow.
                if (f.BackColor.A != 0)
                {
                    InternalFillRectangle(cb2, f.BackColor);
                }

                if (!ReferenceEquals(fTextLayoutHandler, null))
                {
                    fTextLayoutHandler.AddTextArea(cb2);
                }

                // Tabs draw only a leader, if any, and no glyphs.
                if (gr.IsTab)
                {
                    var tsl = gr.TabStopLeader;

                    if (tsl != TabStopLeader.None)
                    {
                        DrawTabLeader(f.Font, tsl, f.ForeColor, false,
                            gr.FontUnitsToSize, l, x2, y2);
                    }

                    continue;
                }

                if (gr.InlineObject == null)
                {
                    GlyphFlags2 flags = GlyphFlags2.None;

                    BuildGlyphArray(tl, gr, remapper, glyphs, out var gc, ref flags);

                    // Bold is simulated by stroking when bold is requested but the font is neither
                    // marked bold nor of weight 600 or more.
                    if ((f.FontStyle & FontStyle.Bold) != 0 &&
                        !f.Font.FontBold && f.Font.WeightClass < 600)
                    {
                        DrawGlyphArray(x2, y2, gr, flags, glyphs, gc, buffer, true, cb2, cb);
                    }
                    else
                    {
                        DrawGlyphArray(x2, y2, gr, flags, glyphs, gc, buffer, false, cb2, cb);
                    }

                    if (f.Strikethrough)
                    {
                        // The first pass recorded every strikethrough run that reaches this point,
                        // so advancing to the entry whose range reaches i always finds one.
                        while (s.endIndex < i)
                        {
                            s = strikethroughs[++si];
                        }

                        // Decoration positions are measured up from the baseline, so they are
                        // subtracted in the y-down space.
                        var syp = y2 - s.position;

                        var sx1 = x2;

                        if (s.startIndex == i)
                        {
                            sx1 += s.startOffset;
                        }

                        float sx2 = x2 + l;

                        if (s.endIndex == i)
                        {
                            sx2 -= s.endOffset;
                        }

                        // InternalDrawLine resyncs and ends the text object; the next run opens a
                        // new one with a full text matrix.
                        var pen = new Pen(f.ForeColor, s.thickness);
                        InternalDrawLine(new PointF(sx1, syp), new PointF(sx2, syp), pen);
                    }

                    if (f.UnderlineOrDoubleUnderline)
                    {
                        while (u.endIndex < i)
                        {
                            u = underlines[++ui];
                        }

                        var uyp = y2 - u.position;

                        var ux1 = x2;

                        if (u.startIndex == i)
                        {
                            ux1 += u.startOffset;
                        }

                        float ux2 = x2 + l;

                        if (u.endIndex == i)
                        {
                            ux2 -= u.endOffset;
                        }

                        if (!f.DoubleUnderline)
                        {
                            // draw underline
                            var pen = new Pen(f.ForeColor, u.thickness);
                            InternalDrawLine(new PointF(ux1, uyp), new PointF(ux2, uyp), pen);
                        }
                        else
                        {
                            // draw 2 underlines
                            var th = u.thickness * 0.5f;
                            // Two lines of half thickness, centered 1.5 half-thicknesses on either
                            // side of the single-underline position. A thickness of 2 gives 1-wide
                            // lines at -1.5 and +1.5, leaving a gap of 2.
                            var pen = new Pen(f.ForeColor, th);
                            var uyp1 = uyp - th * 1.5f;
                            var uyp2 = uyp + th * 1.5f;

                            InternalDrawLine(new PointF(ux1, uyp1), new PointF(ux2, uyp1), pen);
                            InternalDrawLine(new PointF(ux1, uyp2), new PointF(ux2, uyp2), pen);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vertical-flow counterpart of DrawTextLayout, with the same two passes. Decoration
        /// positions are x offsets from the column baseline. Sideways runs use the font positions,
        /// negated when rotated counterclockwise. Runs with TextRunAsCluster and EmulatedUpright
        /// also use the font positions. Other vertical glyph runs center the strikethrough on
        /// VerticalBaselineOffset and place the underline half an em beside it.
        /// </summary>
        void DrawVerticalTextLayout(float x, float y, TextLine ln, GlyphEntry[] glyphs, byte[] buffer,
            ref bool newTag, ref object tag, RectangleF cb, List<DecorationRun> strikethroughs, List<DecorationRun> underlines)
        {
            var tl = ln.TextLayout;
            DecorationRun s = null, u = null;
            strikethroughs.Clear();
            underlines.Clear();

            LineSection ls = null;

            float bl = 0;

            var rot = tl.RotateSidewaysCounterclockwise;

            // n remembers that the previous run was a TextRunAsCluster and EmulatedUpright run, so
            // the run after it starts a new decoration instead of merging.
            bool n = false;

            bool isos = false;

            var gruns = ln.GlyphRuns;

            for (var i = 0; i < gruns.Length; i++)
            {
                var gr = gruns[i];

                if (0 >= gr.Length) continue;

                var f = gr.Format;
                // Runs with TextRunAsCluster and EmulatedUpright always get their own decoration
                // run, which is drawn later along a generated path.
                var ios = f.TextRunAsCluster && gr.EmulatedUpright;

                if ((f.UnderlineOrDoubleUnderline || f.Strikethrough) &&
                    gr.InlineObject == null && !gr.IsTab
                )
                {
                    var font = f.Font;
                    var f2 = gr.FontUnitsToSize;

                    if (!f.Strikethrough)
                    {
                        s = null;
                    }
                    else
                    {
                        float p;

                        if (!gr.Vertical)
                        {
                            p = font.StrikethroughPosition * f2;

                            if (rot)
                            {
                                p = -p;
                            }
                        }
                        else if (ios)
                        {
                            p = font.StrikethroughPosition * f2;
                        }
                        else
                        {
                            p = gr.VerticalBaselineOffset;
                        }

                        var t = font.StrikethroughThickness * f2;

                        if (s == null ||
                            gr.LineSection != ls ||
                            Math.Abs(gr.BaselineOffset - bl) >= 0.5f ||
                            ios || n
                        )
                        {
                            s = new DecorationRun()
                            {
                                startIndex = i,
                                endIndex = i,
                                position = p,
                                thickness = t,
                                length = gr.Length
                            };

                            strikethroughs.Add(s);
                        }
                        else
                        {
                            var y0 = s.length;
                            var z = gr.Length;
                            var v = 1.0f / (y0 + z);
                            s.position = (s.position * y0 +
                                          p * z) * v;
                            s.thickness = (s.thickness * y0 +
                                           t * z) * v;
                            s.length = y0 + z;
                            s.endIndex = i;
                        }
                    }

                    if (!f.UnderlineOrDoubleUnderline)
                    {
                        u = null;
                    }
                    else
                    {
                        float p, t;
                        // gic marks underline positions derived from the em box of vertical
                        // glyphs. isos keeps that kind for the current merged underline, so mixing
                        // kinds starts a new one.
                        var gic = false;

                        if (!gr.Vertical)
                        {
                            p = font.UnderlinePosition * f2;

                            if (rot)
                            {
                                p = -p;
                            }
                        }
                        else if (ios)
                        {
                            p = font.UnderlinePosition * f2;
                        }
                        else
                        {
                            var fg = gr.FirstGlyph;
                            // Half an em from the baseline, or farther when the first glyph is
                            // EmulatedUpright and its XPlacement plus half its ClusterIndex
                            // reaches beyond that; the sign follows the rotation direction.
                            p = font.UnitsPerEm * f2 * 0.5f;

                            if (fg.EmulatedUpright)
                            {
                                p = Math.Max(p, (fg.XPlacement + fg.ClusterIndex / 2) * f2);
                            }

                            if (rot)
                            {
                                p = -p;
                            }

                            p += gr.VerticalBaselineOffset;

                            gic = true;
                        }

                        t = font.UnderlineThickness * f2;

                        if (u == null ||
                            gr.LineSection != ls ||
                            Math.Abs(gr.BaselineOffset - bl) >= 0.5f ||
                            !(isos == gic) ||
                            ios || n
                        )
                        {
                            u = new DecorationRun()
                            {
                                startIndex = i,
                                endIndex = i,
                                position = p,
                                thickness = t,
                                length = gr.Length
                            };

                            underlines.Add(u);

                            isos = gic;
                        }
                        else
                        {
                            var y0 = u.length;
                            var z = gr.Length;
                            var v = 1.0f / (y0 + z);
                            u.position = (u.position * y0 +
                                          p * z) * v;
                            u.thickness = (u.thickness * y0 +
                                           t * z) * v;
                            u.length = y0 + z;
                            u.endIndex = i;
                        }
                    }

                    bl = gr.BaselineOffset;
                    ls = gr.LineSection;
                }
                else
                {
                    s = null;
                    u = null;
                }

                n = ios;
            }

            int ui = 0, si = 0;

            s = strikethroughs.Count > 0 ? strikethroughs[0] : null;
            u = underlines.Count > 0 ? underlines[0] : null;

            for (var i = 0; i < gruns.Length; i++)
            {
                var gr = gruns[i];

                // Inline objects are skipped entirely here; tabs still get a background but no
                // glyphs or leader.
                if (0 >= gr.Length || gr.InlineObject != null)
                    continue;

                if (!ReferenceEquals(fTextLayoutHandler, null))
                {
                    if (newTag)
                    {
                        newTag = false;
                        tag = gr.Format.Tag;
                        fTextLayoutHandler.TextTagBegin(this, tl, tag);
                    }
                    else if (!CompareObjects(tag, gr.Format.Tag))
                    {
                        fTextLayoutHandler.TextTagEnd(this, tl, tag);
                        tag = gr.Format.Tag;
                        fTextLayoutHandler.TextTagBegin(this, tl, tag);
                    }
                }

                // Every run here has the Horizontal bit. Vertical glyph runs add Vertical, which
                // selects DrawSidewaysGlyphs instead of DrawVerticalGlyphs.
                var flags = GlyphFlags2.Horizontal;

                if (gr.Vertical)
                {
                    flags |= GlyphFlags2.Vertical;
                }

                var o = gr.Offset;
                var l = gr.Length;
                var d = gr.BaselineOffset;
                var xp = ln.Position; // use line top
                var w = ln.Width;

                // x1 is the column baseline, and y1 is the run's start along the column.
                var x1 = x + xp + d;
                var y1 = y + o;
                var f = gr.Format;
                var fontHandler = fDoc.FontHandlers.GetFontHandler(f.Font);
                var remapper = fontHandler.Writer;

                var rtl = gr.RightToLeft;

                RectangleF cb2 = new RectangleF(x + xp, y1,
                    w, l);

                // When exactly one of right-to-left and counterclockwise rotation holds, the run
                // extends upward from y1, so the box is moved up by its length.
                if (rtl ^ rot)
                {
                    cb2.Y -= cb2.Height;
                }

                if (f.BackColor.A != 0)
                {
                    InternalFillRectangle(cb2, f.BackColor);
                }

                if (!ReferenceEquals(fTextLayoutHandler, null))
                {
                    fTextLayoutHandler.AddTextArea(cb2);
                }

                if (gr.InlineObject == null && !gr.IsTab)
                {
                    BuildGlyphArray(tl, gr, remapper, glyphs, out var gc, ref flags);

                    if ((f.FontStyle & FontStyle.Bold) != 0 &&
                        !f.Font.FontBold && f.Font.WeightClass < 600)
                    {
                        DrawGlyphArray(x1, y1, gr, flags, glyphs, gc, buffer, true, cb2, cb);
                    }
                    else
                    {
                        DrawGlyphArray(x1, y1, gr, flags, glyphs, gc, buffer, false, cb2, cb);
                    }

                    if (f.Strikethrough)
                    {
                        while (s.endIndex < i)
                        {
                            s = strikethroughs[++si];
                        }

                        // For these cluster runs, the strikethrough follows each glyph through a
                        // path of short segments rather than one straight line.
                        if (f.TextRunAsCluster && gr.EmulatedUpright)
                        {
                            var sxp = gr.VerticalBaselineOffset + x1;
                            var syp = y1;
                            var z = 1.0f;
                            if (f.HasCharWidthScaling)
                                z = f.CharWidthFactor;

                            var font = f.Font;
                            var f2 = gr.FontUnitsToSize;

                            IPath path;

                            if (font.PostScript)
                            {
                                path = GeneratePathOnGlyphsT2(gr, font, f2, s.position, sxp, syp, z);
                            }
                            else
                            {
                                path = GeneratePathOnGlyphsTT(gr, font, f2, s.position, sxp, syp, z);
                            }

                            var pen = new Pen(f.ForeColor, s.thickness);
                            InternalDrawPath(path, pen);
                            path.Dispose();
                        }
                        else
                        {
                            // Otherwise a single vertical line at the decoration's x offset,
                            // spanning the run length.
                            var sxp = s.position + x1;
                            var syp = y1;

                            if (rtl ^ rot)
                            {
                                syp -= l;
                            }

                            var pen = new Pen(f.ForeColor, s.thickness);
                            InternalDrawLine(new PointF(sxp, syp), new PointF(sxp, syp + l), pen);
                        }
                    }

                    if (f.UnderlineOrDoubleUnderline)
                    {
                        while (u.endIndex < i)
                        {
                            u = underlines[++ui];
                        }

                        if (f.TextRunAsCluster && gr.EmulatedUpright)
                        {
                            var uxp = gr.VerticalBaselineOffset + x1;
                            var uyp = y1;
                            var z = 1.0f;
                            if (f.HasCharWidthScaling)
                                z = f.CharWidthFactor;

                            var font = f.Font;
                            var f2 = gr.FontUnitsToSize;

                            IPath path;

                            if (!f.DoubleUnderline)
                            {
                                if (font.PostScript)
                                {
                                    path = GeneratePathOnGlyphsT2(gr, font, f2, u.position, uxp, uyp, z);
                                }
                                else
                                {
                                    path = GeneratePathOnGlyphsTT(gr, font, f2, u.position, uxp, uyp, z);
                                }

                                var pen = new Pen(f.ForeColor, u.thickness);
                                InternalDrawPath(path, pen);
                                path.Dispose();
                            }
                            else
                            {
                                // Double underline along glyphs: two half-thickness paths, placed
                                // at the position minus and plus 1.5 half-thicknesses.
                                var th = u.thickness * 0.5f;
                                var pen = new Pen(f.ForeColor, th);
                                var uyp1 = u.position - th * 1.5f;

                                if (font.PostScript)
                                {
                                    path = GeneratePathOnGlyphsT2(gr, font, f2, uyp1, uxp, uyp, z);
                                }
                                else
                                {
                                    path = GeneratePathOnGlyphsTT(gr, font, f2, uyp1, uxp, uyp, z);
                                }

                                InternalDrawPath(path, pen);
                                path.Dispose();

                                uyp1 += th * 3;

                                if (font.PostScript)
                                {
                                    path = GeneratePathOnGlyphsT2(gr, font, f2, uyp1, uxp, uyp, z);
                                }
                                else
                                {
                                    path = GeneratePathOnGlyphsTT(gr, font, f2, uyp1, uxp, uyp, z);
                                }

                                InternalDrawPath(path, pen);
                                path.Dispose();
                            }
                        }
                        else
                        {
                            var uxp = u.position + x1;
                            var uyp = y1;

                            if (rtl ^ rot)
                            {
                                uyp -= l;
                            }

                            if (!f.DoubleUnderline)
                            {
                                // draw underline
                                var pen = new Pen(f.ForeColor, u.thickness);
                                InternalDrawLine(new PointF(uxp, uyp), new PointF(uxp, uyp + l), pen);
                            }
                            else
                            {
                                // draw 2 underlines
                                var th = u.thickness * 0.5f;
                                var pen = new Pen(f.ForeColor, th);
                                var uxp1 = uxp - th * 1.5f;
                                var uxp2 = uxp + th * 1.5f;

                                InternalDrawLine(new PointF(uxp1, uyp), new PointF(uxp1, uyp + l), pen);
                                InternalDrawLine(new PointF(uxp2, uyp), new PointF(uxp2, uyp + l), pen);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an open path of short segments, one per glyph with an outline, for decorations of
        /// cluster runs in TrueType fonts. Each segment is ClusterIndex font units wide, centered
        /// on fx with XPlacement added. Along the column it sits at the glyph top plus YPlacement,
        /// minus s. The glyph top comes from the vertical metrics, or from the typo ascender when
        /// the font has none. Consecutive segments whose y differs by less than 0.01 join into one
        /// figure.
        /// </summary>
        IPath GeneratePathOnGlyphsTT(GlyphRun gr, Font f, float f2, float s,
            float fx, float fy, float fz)
        {
            var p = CreatePath();
            var count = gr.GlyphCount;
            var tables = f.CreateFontTables(new TableTag[]
            {
                TableTag.GlyfDraw,
                TableTag.vmtx
            });
            var glf = tables.GlyfDrawData;
            var vmtx = tables.VmtxData;
            var g = gr.FirstGlyph;
            var tsb = f.TypoAscenderValue;

            var ptX = fy;
            float pX = 0;
            float pY = 0;

            var newFigure = false;

            for (var i = 0; i < count; i++)
            {
                // With ClusterIndex 1000, f2 0.01, fz 1, fx 100 and no XPlacement, the segment
                // runs from x 95 to x 105.
                int w = g.ClusterIndex;
                int ax = -w / 2;

                int idx = g.GlyphIndex;

                var ge = glf.Glyphs[idx];

                // Glyphs without an outline entry add no segment but still advance the position.
                if (ge != null)
                {
                    if (vmtx != null)
                    {
                        tsb = vmtx.GetTopSideBearing(idx) + ge.YMax;
                    }

                    var x1 = (g.XPlacement + ax) * f2 * fz + fx;
                    var y1 = (g.YPlacement + tsb) * f2 + ptX - s;

                    if (newFigure)
                    {
                        if (Math.Abs(y1 - pY) >= 0.01f)
                        {
                            p.AddLine(new PointF(pX, pY));
                            p.EndFigure(FigureEnd.Open);
                            p.BeginFigure(new PointF(x1, y1));
                            pY = y1;
                        }
                    }
                    else
                    {
                        newFigure = true;
                        p.BeginFigure(new PointF(x1, y1));
                        pY = y1;
                    }

                    pX = w * f2 * fz + x1;
                }

                // ptX tracks the glyph origin along the column, starting at fy.
                ptX += f2 * g.GlyphAdvance;
                g = g.NextGlyph;
            }

            if (newFigure)
            {
                p.AddLine(new PointF(pX, pY));
                p.EndFigure(FigureEnd.Open);
            }

            // Close only flags the path as closed; the figures themselves stay open.
            p.Close();

            return p;
        }

        /// <summary>
        /// CFF and CFF2 version of GeneratePathOnGlyphsTT. The glyph top comes from the vertical
        /// origin table when present; otherwise it is the outline top plus the top side bearing, or
        /// failing that the typo ascender. Every glyph adds a segment.
        /// </summary>
        IPath GeneratePathOnGlyphsT2(GlyphRun gr, Font f, float f2, float s,
            float fx, float fy, float fz)
        {
            var p = CreatePath();
            var count = gr.GlyphCount;
            var tables = f.CreateFontTables(new TableTag[]
            {
                TableTag.CFF,
                TableTag.CFF2,
                TableTag.VORG,
                TableTag.vmtx
            });
            var cffTable = tables.CffData;
            var glyphSet = tables.Cff2Data;
            var vOrgTable = tables.VorgData;
            var vmtxTable = tables.VmtxData;
            var g = gr.FirstGlyph;

            var ptX = fy;
            float pX = 0;
            float pY = 0;
            bool newFigure = false;

            for (var i = 0; i < count; i++)
            {
                int w = g.ClusterIndex;
                int ax = -w / 2;

                ushort idx = g.GlyphIndex;

                float vy;

                if (glyphSet != null)
                {
                    var cs = glyphSet.CharStrings2[idx];
                    cs.GetCommands(glyphSet);
                    vy = cs.Top;
                }
                else
                {
                    var cs = cffTable.CharStrings[idx];
                    cs.EnsureParsed(cffTable);
                    vy = cs.YMax;
                }

                if (vOrgTable != null)
                {
                    vy = vOrgTable.GetOriginY(idx);
                }
                else if (vmtxTable != null)
                {
                    vy += vmtxTable.GetTopSideBearing(idx);
                }
                else
                {
                    vy = f.TypoAscenderValue;
                }

                var x1 = (g.XPlacement + ax) * f2 * fz + fx;
                var y1 = (g.YPlacement + vy) * f2 + ptX - s;

                if (newFigure)
                {
                    if (Math.Abs(y1 - pY) >= 0.01f)
                    {
                        p.AddLine(new PointF(pX, pY));
                        p.EndFigure(FigureEnd.Open);
                        p.BeginFigure(new PointF(x1, y1));
                        pY = y1;
                    }
                }
                else
                {
                    newFigure = true;
                    p.BeginFigure(new PointF(x1, y1));
                    pY = y1;
                }

                pX = w * f2 * fz + x1;

                ptX += f2 * g.GlyphAdvance;
                g = g.NextGlyph;
            }

            if (newFigure)
            {
                p.AddLine(new PointF(pX, pY));
                p.EndFigure(FigureEnd.Open);
            }

            p.Close();

            return p;
        }

        /// <summary>
        /// Axis-aligned bounds of the points; needs at least one point.
        /// </summary>
        RectangleF CalcPolygonBound(PointF[] points)
        {
            PointF po1 = points[0];
            PointF po2 = points[0];

            for (var i = 1; i < points.Length; i++)
            {
                po1.X = Math.Min(po1.X, points[i].X);
                po1.Y = Math.Min(po1.Y, points[i].Y);
                po2.X = Math.Max(po2.X, points[i].X);
                po2.Y = Math.Max(po2.Y, points[i].Y);
            }

            return RectangleF.FromLTRB(po1.X, po1.Y, po2.X, po2.Y);
        }

        /// <summary>
        /// Maps a relative point into bounds: (0.5, 1) in (10, 20, 100, 40) gives (60, 60).
        /// </summary>
        static PointF CalcPoint(PointF p, RectangleF bounds)
        {
            return new PointF()
            {
                X = bounds.X + p.X * bounds.Width,
                Y = bounds.Y + p.Y * bounds.Height
            };
        }

        /// <summary>
        /// Color shading pattern for a linear gradient whose end points are relative to bounds; the
        /// brush transform is applied before patternSpace.
        /// </summary>
        static ColorSpaceResource LinearGradientPattern(EldeRaDocument doc, GrapeCity.Documents.Drawing.LinearGradientBrush brush,
            RectangleF bounds, Matrix3x2? noRotateMatrix, Matrix3x2 patternSpace
        )
        {
            if (noRotateMatrix != null)
            {
                patternSpace = noRotateMatrix.Value * patternSpace;
            }

            return new ColorSpaceResource()
            {
                PatternType = ShadingPatternType,
                Matrix = patternSpace,
                Shading = PatternResource.CreateLinear(
                    doc,
                    CalcPoint(brush.StartPoint, bounds),
                    CalcPoint(brush.EndPoint, bounds),
                    brush.StartColor,
                    brush.EndColor,
                    brush.GradientStops
                )
            };
        }

        /// <summary>
        /// Mask variant: the same geometry, but the shading comes from CreateLinearMask. No
        /// separate brush transform is taken, because the caller folds it into patternSpace.
        /// </summary>
        static ColorSpaceResource LinearGradientPattern(EldeRaDocument doc, GrapeCity.Documents.Drawing.LinearGradientBrush brush,
            RectangleF bounds, Matrix3x2 patternSpace
        )
        {
            return new ColorSpaceResource()
            {
                PatternType = ShadingPatternType,
                Matrix = patternSpace,
                Shading = PatternResource.CreateLinearMask(
                    doc,
                    CalcPoint(brush.StartPoint, bounds),
                    CalcPoint(brush.EndPoint, bounds),
                    brush.StartColor,
                    brush.EndColor,
                    brush.GradientStops
                )
            };
        }

        /// <summary>
        /// Single-circle radial geometry centered on bounds. The matrix translates to the center
        /// and, with elliptic gradients, squeezes the shorter axis. The focus point is stretched by
        /// the inverse factor, so the matrix puts it back. The brush transform and patternSpace
        /// follow.
        /// </summary>
        private static void CalcLinearGradientPattern(
            GrapeCity.Documents.Drawing.RadialGradientBrush brush,
            RectangleF bounds, Matrix3x2? noRotateMatrix, Matrix3x2 patternSpace,
            out Matrix3x2 matrix,
            out PointF point, out float radius
        )
        {
            var cx = bounds.X + bounds.Width / 2;
            var cy = bounds.Y + bounds.Height / 2;
            var ellip = !FloatCompare.AreEqual(bounds.Width, bounds.Height);

            var p0 = brush.CenterOfStartCircle ?? brush.CenterOfEndCircle;
            point = CalcPoint(p0, bounds);
            point.X -= cx;
            point.Y -= cy;

            matrix = Matrix3x2.Identity;
            matrix.M31 = cx;
            matrix.M32 = cy;

            if (brush.AllowEllipticGradients)
            {
                if (bounds.Width > bounds.Height)
                {
                    matrix.M22 = bounds.Height / bounds.Width;
                    point.Y /= matrix.M22;
                }
                else
                {
                    matrix.M11 = bounds.Width / bounds.Height;
                    point.X /= matrix.M11;
                }
            }

            // CoverRectangle uses half the diagonal, multiplied by the square root of 2 for
            // non-square elliptic gradients: 200 × 100 gives about 111.8, then about 158.1.
            if (brush.CoverRectangle)
            {
                radius = (float)Math.
                    Sqrt(bounds.Width * bounds.Width + bounds.Height * bounds.Height) / 2.0f;

                if (ellip && brush.AllowEllipticGradients)
                {
                    radius *= (float)Math.Sqrt(2);
                }
            }
            else
            {
                // Otherwise the radius is half the longer side, enlarged just past the focus
                // distance from the center when that distance is longer: 200 × 100 with the focus
                // at (1, 1) gives 111.81 instead of 100.
                radius = Math.Max(bounds.Width, bounds.Height) / 2.0f;
                var p = brush.CenterOfStartCircle ?? brush.CenterOfEndCircle;

                var dx = bounds.Width * (p.X - 0.5f);
                var dy = bounds.Height * (p.Y - 0.5f);

                var r = (float)Math.Sqrt(dx * dx + dy * dy);

                if (r > radius)
                {
                    radius = r + 0.01f;
                }
            }

            if (noRotateMatrix != null)
            {
                matrix = Matrix3x2.Multiply(matrix,
                    noRotateMatrix.Value);
            }

            matrix = Matrix3x2.Multiply(matrix, patternSpace);
        }

        /// <summary>
        /// Two-circle radial geometry: the matrix is patternSpace preceded by the brush transform,
        /// and the circles and extend flags come from the brush in the coordinates of bounds.
        /// </summary>
        private static void CalcLinearGradientPattern(GrapeCity.Documents.Drawing.RadialGradientBrush brush,
            RectangleF bounds, Matrix3x2? noRotateMatrix, Matrix3x2 patternSpace,
            out Matrix3x2 matrix,
            out PointF point1, out float radius1,
            out PointF point2, out float radius2,
            out bool extendCircle1, out bool extendCircle2)
        {
            if (noRotateMatrix != null)
            {
                matrix = noRotateMatrix.Value * patternSpace;
            }
            else
            {
                matrix = patternSpace;
            }

            brush.GetCircles(bounds, out point1, out point2,
                out radius1, out radius2,
                out extendCircle1, out extendCircle2);
        }

        /// <summary>
        /// Color shading pattern for a radial gradient. It uses two explicit circles when the brush
        /// allows them. Otherwise it uses an outer circle of the computed radius at the center and
        /// a zero-radius circle at the focus point.
        /// </summary>
        private static ColorSpaceResource RadialGradientPattern(EldeRaDocument doc,
            GrapeCity.Documents.Drawing.RadialGradientBrush brush,
            RectangleF bounds, Matrix3x2? noRotateMatrix, Matrix3x2 patternSpace
        )
        {
            if (brush.AllowTwoCircleGradients)
            {
                CalcLinearGradientPattern(brush, bounds, noRotateMatrix,
                    patternSpace, out var matrix, out var point1, out var radius1,
                    out var point2, out var radius2,
                    out var c1, out var c2);

                var s = PatternResource.CreateRadial(
                    doc,
                    point1, radius1,
                    point2, radius2,
                    brush.StartColor,
                    brush.EndColor,
                    brush.GradientStops,
                    brush.ExtendStartCircle,
                    brush.ExtendEndCircle,
                    c1, c2
                );

                return new ColorSpaceResource()
                {
                    PatternType = ShadingPatternType,
                    Matrix = matrix,
                    Shading = s
                };
            }
            else
            {
                CalcLinearGradientPattern(brush, bounds,
                    noRotateMatrix, patternSpace,
                    out var matrix, out var point, out var radius
                );

                return new ColorSpaceResource()
                {
                    PatternType = ShadingPatternType,
                    Matrix = matrix,
                    Shading = PatternResource.CreateRadial(
                        doc,
                        new PointF(0, 0), radius,
                        point, 0,
                        brush.StartColor,
                        brush.EndColor,
                        brush.GradientStops,
                        true, true,
                        true, false
                    )
                };
            }
        }

        /// <summary>
        /// Mask variant of RadialGradientPattern, using CreateRadialMask and no separate brush
        /// transform.
        /// </summary>
        private static ColorSpaceResource RadialGradientPattern(EldeRaDocument doc,
            GrapeCity.Documents.Drawing.RadialGradientBrush brush,
            RectangleF bounds, Matrix3x2 patternSpace
        )
        {
            if (brush.AllowTwoCircleGradients)
            {
                CalcLinearGradientPattern(brush, bounds, null,
                    patternSpace, out var matrix, out var point1, out var radius1,
                    out var point2, out var radius2,
                    out var c1, out var c2);

                var s = PatternResource.CreateRadialMask(
                    doc,
                    point1, radius1,
                    point2, radius2,
                    brush.StartColor,
                    brush.EndColor,
                    brush.GradientStops,
                    brush.ExtendStartCircle,
                    brush.ExtendEndCircle,
                    c1, c2
                );

                return new ColorSpaceResource()
                {
                    PatternType = ShadingPatternType,
                    Matrix = matrix,
                    Shading = s
                };
            }
            else
            {
                CalcLinearGradientPattern(brush, bounds,
                    null, patternSpace,
                    out var matrix, out var point, out var radius
                );

                var s = PatternResource.CreateRadialMask(
                    doc,
                    new PointF(0, 0), radius,
                    point, 0,
                    brush.StartColor,
                    brush.EndColor,
                    brush.GradientStops,
                    true, true,
                    true, false
                );

                return new ColorSpaceResource()
                {
                    PatternType = ShadingPatternType,
                    Matrix = matrix,
                    Shading = s
                };
            }
        }

        /// <summary>
        /// Returns a tiling pattern for a hatch brush. With both colors visible, it is a colored
        /// tile filled with the back color and then the hatch in the fore color. With one color
        /// visible, it is an uncolored tile, inverted when only the back color shows, and that
        /// color is returned in bgColor for the fill call. With neither visible, it returns null.
        /// Patterns are cached per document by HatchKey.
        /// </summary>
        private ColorSpaceResource CreateXObjectHatchBrush(GrapeCity.Documents.Drawing.HatchBrush brush, out Color bgColor)
        {
            bgColor = Color.Transparent;

            HatchKey ht;
            bool b = false;

            if (ColorVisibilityExtensions.IsVisible(brush.BackColor) &&
                ColorVisibilityExtensions.IsVisible(brush.ForeColor))
            {
                ht = new HatchKey()
                {
                    Style = brush.Style,
                    ForeColor = brush.ForeColor,
                    BackColor = brush.BackColor,
                    Inverted = false
                };
                b = true;
            }
            else if (ColorVisibilityExtensions.IsVisible(brush.BackColor))
            {
                bgColor = brush.BackColor;
                // Uncolored keys leave both colors transparent, so every color of the same style
                // shares one pattern.
                ht = new HatchKey()
                {
                    Style = brush.Style,
                    ForeColor = Color.Transparent,
                    BackColor = Color.Transparent,
                    Inverted = true
                };
            }
            else if (ColorVisibilityExtensions.IsVisible(brush.ForeColor))
            {
                bgColor = brush.ForeColor;
                ht = new HatchKey()
                {
                    Style = brush.Style,
                    ForeColor = Color.Transparent,
                    BackColor = Color.Transparent,
                    Inverted = false
                };
            }
            else
            {
                return null;
            }

            if (fDoc.ExtraHandlerMap.TryGetValue(ht, out var pattern))
            {
                return pattern;
            }

            byte[] src;

            if (!b && ht.Inverted)
            {
                src = HatchPattern.GetInvertedPattern(brush.Style);
            }
            else
            {
                src = HatchPattern.GetMappedPattern(brush.Style);
            }

            var fo = new HatchPatternForm(Doc, src);
            var r = new PageResources();
            var pn = r.AddXObject(fo);

            // Tile content: draws the hatch form under an 8× scale, matching the 8 × 8 box and
            // step set below.
            var c = BitFlags.ToAsciiBytes("q 8 0 0 8 0 0 cm /" +
                                          pn.AsString() + " Do Q");

            byte[] content;

            if (b)
            {
                using (var ms = new MemoryStream())
                {
                    // A separate writer on a memory stream, with its own fresh state, records the
                    // colored tile; its colors are registered in the tile's resources.
                    var psm = new ContentWriter(fDoc, ms, new GraphicsState(), false);

                    psm.SetFillColor(brush.BackColor, r);
                    psm.NewLine();
                    psm.WriteFloat(0, -1);
                    psm.WriteFloat(0, -1);
                    psm.WriteFloat(8, -1);
                    psm.WriteFloat(8, -1);
                    psm.WriteOperator(PdfTokens.Rectangle);
                    psm.NewLine();
                    psm.WriteOperator(PdfTokens.FillPath);

                    psm.SetFillColor(brush.ForeColor, r);
                    psm.WriteDelim();
                    psm.Write(c);
                    content = ms.ToArray();
                }
            }
            else
            {
                content = c;
            }

            pattern = new ColorSpaceResource();
            pattern.PatternType = TilingPatternType;
            // Colored when both colors are baked into the tile; uncolored otherwise, so the fill
            // call supplies the color.
            pattern.PaintType = b ? ColoredPaintType : UncoloredPaintType;
            pattern.BBox = new RectangleF(0, 0, 8, 8);
            pattern.XStep = 8;
            pattern.YStep = 8;
            pattern.TilingType = ConstantSpacingTiling;
            // The identity matrix places tiles in the page's default space, so the hatch keeps its
            // size regardless of the current transform.
            pattern.Matrix = Matrix3x2.Identity;
            pattern.Resources = r;
            pattern.SetContent(content);

            fDoc.ExtraHandlerMap.Add(ht, pattern);

            return pattern;
        }

        /// <summary>
        /// Resolves an image object that can be registered as an XObject. Image objects of this
        /// document are used directly. Inline images and image objects of another document are
        /// converted to native images and registered through the document's image handlers. Other
        /// non-null images go to those handlers directly, and a null image throws.
        /// </summary>
        private PdfWrapperBase GetImageHandler(IImage image)
        {
            PdfWrapperBase handler;

            if (image is PdfInlineImage inlineImage)
            {
                handler = fDoc.ImageHandlers.GetImageHandler(
                    inlineImage.GetNativeImage(Color.Black, Color.Transparent));
            }
            else if (image is PdfImageObjectBase imageObject)
            {
                if (ReferenceEquals(imageObject.Doc, Doc))
                {
                    handler = imageObject;
                }
                else
                {
                    handler = fDoc.ImageHandlers.GetImageHandler(
                        imageObject.GetNativeImage(Color.Black, Color.Transparent));
                }
            }
            else if (image != null)
            {
                handler = fDoc.ImageHandlers.GetImageHandler(image);
            }
            else
            {
                throw new Exception(string.Format(GrapeCity.Documents.Pdf.Localization.Strings.UnsupportedImageType,
                    image?.GetType().FullName));
            }

            return handler;
        }

        /// <summary>
        /// Tiling pattern for an image brush. The tile size is the image size converted to canvas
        /// units: 300 pixels at 150 per inch on a 96-unit canvas gives (int)(192 + 0.5) = 192. The
        /// tile matrix applies ContentStreamRenderer.FlipMatrix, then the brush transform, then the
        /// translation to bounds, and finally patternSpace.
        /// </summary>
        private ColorSpaceResource ImagePattern(GrapeCity.Documents.Drawing.ImageBrush brush,
            Matrix3x2? noRotateMatrix, Matrix3x2 patternSpace, RectangleF bounds
        )
        {
            var image = brush.Image;
            var resolution = this.Resolution;

            // Falls back to 96 when no resolution is set.
            if (resolution <= 0)
            {
                resolution = 96.0f;
            }

            var w = (int) (image.Width * resolution / image.HorizontalResolution + 0.5f);
            var h = (int) (image.Height * resolution / image.VerticalResolution + 0.5f);

            var img = GetImageHandler(brush.Image);

            var r = new PageResources();
            var pn = r.AddXObject(img);

            var content = BitFlags.ToAsciiBytes(
                string.Format("q {0} 0 0 {1} 0 0 cm /{2} Do Q", w, h, pn.AsString()));

            var m0 = new Matrix3x2(1, 0, 0, 1, bounds.X, bounds.Y);

            Matrix3x2 m;

            if (noRotateMatrix != null)
            {
                m = noRotateMatrix.Value * m0;
            }
            else
            {
                m = m0;
            }

            m *= patternSpace;

            m = Matrix3x2.Multiply(ContentStreamRenderer.FlipMatrix, m);

            var p = new ColorSpaceResource();
            p.PatternType = TilingPatternType;
            p.PaintType = ColoredPaintType;
            p.BBox = new RectangleF(0, 0, w, h);
            p.XStep = w;
            p.YStep = h;
            p.TilingType = ConstantSpacingTiling;
            p.Matrix = m;
            p.Resources = r;
            p.SetContent(content);

            return p;
        }

        /// <inheritdoc />
        public override void DrawGlyphs(Font font, ushort[] glyphs, float[] glyphAdvances,
            string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
        {
            // Draws glyphs with a caller-supplied matrix in one text object at font size 1, so the
            // matrix carries all scaling. The matrix is installed temporarily as Transform and
            // synced, which also closes any open text object. The old transform is restored at the
            // end, which marks state dirty again when the two matrices differ. Glyph advances are
            // in em units and are compared with the font widths to decide on adjustments.
            if (fLayers != null)
            {
                fLayers.Graphics3.DrawGlyphs(font, glyphs, glyphAdvances, glyphUtf16, length, color, matrix);
                return;
            }

            if (DrawTextAsPath)
            {
                base.DrawGlyphs(font, glyphs, glyphAdvances, glyphUtf16, length, color, matrix);
                return;
            }

            SanitizeGlyphs(font, glyphs, length);

            var im = Transform;

            Transform = matrix;

            SyncContent(false);

            var fontHandler = fDoc.FontHandlers.GetFontHandler(font);
            var remapper = fontHandler.Writer;

            fContentWriter.SetTextRenderingMode(TextRenderingMode.Fill);
            fContentWriter.SetFillColor(color, fResourcePool);

            // Reserves two bytes per glyph for the codes of one string.
            byte[] buffer = new byte[length * 2];
            int bi = 0;

            PdfFont ntf = null;
            bool tjo = false;

            // begin text
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.BeginText);

            for (var i = 0; i < length; i++)
            {
                var it = remapper.GetGlyph(glyphs[i], false);

                if (it == null)
                {
                    it = remapper.AddGlyph(glyphs[i], glyphUtf16[i], false);
                }

                // A font change flushes pending codes, either closing an open array or writing a
                // plain string, and then selects the new font.
                if (!ReferenceEquals(ntf, it.Font))
                {
                    if (!ReferenceEquals(ntf, null) && (bi > 0 || tjo))
                    {
                        if (tjo)
                        {
                            fContentWriter.WriteString(buffer, bi);
                            fContentWriter.EndArray();
                            fContentWriter.WriteOperator(PdfTokens.ShowTextArray);
                            tjo = false;
                        }
                        else
                        {
                            fContentWriter.NewLine();
                            fContentWriter.WriteString(buffer, bi);
                            fContentWriter.WriteOperator(PdfTokens.ShowText);
                        }

                        bi = 0;
                    }

                    ntf = it.Font;
                    fContentWriter.SetFont(ntf, 1, fResourcePool);
                }

                it.AppendCode(buffer, ref bi);

                // Difference between font width and requested advance, in em: width 600 and
                // advance 0.55 give 0.05, written as 50 so the next glyph moves 0.05 em left.
                float df = it.Metrics.PdfWidth / 1000f - glyphAdvances[i];

                if (Math.Abs(df) > AdvanceTolerance)
                {
                    if (!tjo)
                    {
                        fContentWriter.NewLine();
                        fContentWriter.BeginArray();
                        tjo = true;
                    }

                    fContentWriter.WriteString(buffer, bi);
                    fContentWriter.WriteFloat(df * 1000f, -1);

                    bi = 0;
                }
            }

            // end text
            if (tjo)
            {
                // When an adjustment array is open, the remaining codes go into it before it is
                // closed; otherwise they are shown as a plain string.
                if (bi > 0)
                {
                    fContentWriter.WriteString(buffer, bi);
                }

                fContentWriter.EndArray();
                fContentWriter.WriteOperator(PdfTokens.ShowTextArray);
            }
            else if (bi > 0)
            {
                fContentWriter.NewLine();
                fContentWriter.WriteString(buffer, bi);
                fContentWriter.WriteOperator(PdfTokens.ShowText);
            }

            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.EndText);

            Transform = im;
        }

        /// <inheritdoc />
        public override void DrawVertGlyphs(Font font, ushort[] glyphs, float[] glyphAdvances,
            float[] glyphVx, float[] glyphVy, string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
        {
            // Vertical counterpart of DrawGlyphs. fya is the distance advanced down the column so
            // far, and fyr is where the pending string starts; strings that start away from the
            // origin get a text matrix (0, -fyr). A glyph whose requested origin (glyphVx,
            // glyphVy) differs from the font's vertical origin is shown alone under its own
            // matrix. Mismatched vertical advances go into an adjustment array.
            if (fLayers != null)
            {
                fLayers.Graphics3.DrawVertGlyphs(font, glyphs, glyphAdvances, glyphVx, glyphVy, glyphUtf16, length,
                    color, matrix);
                return;
            }

            if (DrawTextAsPath)
            {
                base.DrawVertGlyphs(font, glyphs, glyphAdvances, glyphVx, glyphVy, glyphUtf16, length, color, matrix);
                return;
            }

            SanitizeGlyphs(font, glyphs, length);

            var im = Transform;

            Transform = matrix;

            SyncContent(false);

            var fontHandler = fDoc.FontHandlers.GetFontHandler(font);
            var remapper = fontHandler.Writer;

            fContentWriter.SetTextRenderingMode(TextRenderingMode.Fill);
            fContentWriter.SetFillColor(color, fResourcePool);

            byte[] buffer = new byte[length * 2];
            int c = 0;

            PdfFont ntf = null;
            float fya = 0;
            float fyr = 0;
            bool tjo = false;

            // begin text
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.BeginText);

            for (var i = 0; i < length; i++)
            {
                var it = remapper.GetGlyph(glyphs[i], true);

                if (it == null)
                {
                    it = remapper.AddGlyph(glyphs[i], glyphUtf16[i], true);
                }

                // Requested origin minus the font's vertical origin, in em.
                var x = glyphVx[i] - it.Metrics.PdfVX / 1000f;
                var y = glyphVy[i] - it.Metrics.PdfVY / 1000f;

                bool offset = Math.Abs(x) > AdvanceTolerance || Math.Abs(y) > AdvanceTolerance;

                // An offset glyph or a font change first flushes whatever is pending, so the next
                // string starts at the right place.
                if (offset || !ReferenceEquals(ntf, it.Font))
                {
                    if (tjo)
                    {
                        if (c > 0)
                        {
                            fContentWriter.WriteString(buffer, c);
                            c = 0;
                        }

                        fContentWriter.EndArray();
                        fContentWriter.WriteOperator(PdfTokens.ShowTextArray);
                        tjo = false;
                    }
                    else if (c > 0)
                    {
                        if (fyr != 0)
                        {
                            fContentWriter.NewLine();
                            var m = new Matrix3x2(1, 0, 0, 1, 0, -fyr);
                            fContentWriter.Write(m);
                            fContentWriter.WriteOperator(PdfTokens.TextMatrix);
                        }

                        fContentWriter.NewLine();
                        fContentWriter.WriteString(buffer, c);
                        fContentWriter.WriteOperator(PdfTokens.ShowText);

                        c = 0;
                    }

                    fyr = fya;
                }

                if (!ReferenceEquals(ntf, it.Font))
                {
                    ntf = it.Font;

                    fContentWriter.SetFont(ntf, 1, fResourcePool);
                }

                if (offset)
                {
                    fContentWriter.NewLine();
                    var m = new Matrix3x2(1, 0, 0, 1, x, -fyr - y);
                    fContentWriter.Write(m);
                    fContentWriter.WriteOperator(PdfTokens.TextMatrix);

                    fContentWriter.NewLine();

                    it.AppendCode(buffer, ref c);
                    fContentWriter.WriteString(buffer, c);
                    fContentWriter.WriteOperator(PdfTokens.ShowText);

                    c = 0;
                    fya += glyphAdvances[i];
                    fyr = fya;
                }
                else
                {
                    it.AppendCode(buffer, ref c);

                    // Requested advance plus the font's vertical width, in em; anything beyond the
                    // tolerance is written as an adjustment of 1000 times that value.
                    float vx = glyphAdvances[i] - -it.Metrics.PdfVWidth / 1000f;

                    if (Math.Abs(vx) > AdvanceTolerance)
                    {
                        if (!tjo)
                        {
                            if (fyr != 0)
                            {
                                fContentWriter.NewLine();
                                var m = new Matrix3x2(1, 0, 0, 1, 0, -fyr);
                                fContentWriter.Write(m);
                                fContentWriter.WriteOperator(PdfTokens.TextMatrix);
                            }

                            fContentWriter.NewLine();
                            fContentWriter.BeginArray();
                            tjo = true;
                        }

                        fContentWriter.WriteString(buffer, c);
                        fContentWriter.WriteFloat(vx * 1000, -1);

                        c = 0;
                    }

                    fya += glyphAdvances[i];
                }
            }

            // end text
            if (tjo)
            {
                if (c > 0)
                {
                    fContentWriter.WriteString(buffer, c);
                }

                fContentWriter.EndArray();
                fContentWriter.WriteOperator(PdfTokens.ShowTextArray);
            }
            else if (c > 0)
            {
                if (fyr != 0)
                {
                    fContentWriter.NewLine();
                    var m = new Matrix3x2(1, 0, 0, 1, 0, -fyr);
                    fContentWriter.Write(m);
                    fContentWriter.WriteOperator(PdfTokens.TextMatrix);
                }

                fContentWriter.NewLine();
                fContentWriter.WriteString(buffer, c);
                fContentWriter.WriteOperator(PdfTokens.ShowText);
            }

            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.EndText);

            Transform = im;
        }

        /// <summary>
        /// Closes the save left open by SyncContent, resets the writer's tracked state and marks
        /// state dirty, so a later drawing call rebuilds from scratch.
        /// </summary>
        internal void ReleaseSavedState()
        {
            if (fContentWriter != null && fFormTransformWasSet)
            {
                fContentWriter.RestoreState();
                fContentWriter.State.CopyFrom(fInitialState);
                fSyncFormTransform = true;
                fFormTransformWasSet = false;
            }
        }

        /// <summary>
        /// Does nothing when resolution, bounds and rotation are all unchanged; otherwise the base
        /// transform is rebuilt.
        /// </summary>
        internal void ApplyCanvasState(CanvasState bp)
        {
            if (fResolution == bp.Resolution2 &&
                fCanvasBounds == bp.Bounds &&
                fRotationAngle == bp.Rotation)
                return;

            fResolution = bp.Resolution2;
            fCanvasBounds = bp.Bounds;
            fRotationAngle = bp.Rotation;

            SyncTransform();
        }

        /// <summary>
        /// Appearance settings override the passed back color and border. Without a caption, one is
        /// built from the signer name, then the location in parentheses (only after a name), then
        /// the signing time on a new line. The time uses the default format provider when one is
        /// set. For example, name N, location L and a time give N(L), a line break and the
        /// formatted time.
        /// </summary>
        internal void DrawSignatureButton(RectangleF rect, Color backColor, Border border, SignatureProperties sig)
        {
            if (sig.SignatureAppearance.BackColor.HasValue)
            {
                backColor = sig.SignatureAppearance.BackColor.Value;
            }

            if (sig.SignatureAppearance.Border != null)
            {
                border = sig.SignatureAppearance.Border;
            }

            string caption = sig.SignatureAppearance.Caption;

            if (string.IsNullOrEmpty(caption))
            {
                caption = string.Empty;

                if (!string.IsNullOrEmpty(sig.SignerName))
                    caption += sig.SignerName;

                if (!string.IsNullOrEmpty(caption) && !string.IsNullOrEmpty(sig.Location))
                    caption = caption + "(" + sig.Location + ")";

                if (sig.SigningDateTime.HasValue)
                {
                    if (!string.IsNullOrEmpty(caption))
                        caption += "\r\n";

                    if (SignatureAppearance.DefaultFormatProvider != null)
                        caption += sig.SigningDateTime.Value.ToString(
                            SignatureAppearance.DefaultFormat,
                            SignatureAppearance.DefaultFormatProvider);
                    else
                        caption += sig.SigningDateTime.Value.ToString();
                }
            }

            this.DrawPushButton(rect, caption, sig.SignatureAppearance.Image,
                sig.SignatureAppearance.TextFormat.Font,
                sig.SignatureAppearance.TextFormat.FontSize,
                sig.SignatureAppearance.TextFormat.ForeColor,
                backColor, ImageScale.Default, sig.SignatureAppearance.CaptionImageRelation, border);
        }

        /// <summary>
        /// Without a caption, the server URL of a TimeStamp is shown; otherwise the caption may
        /// stay null or empty.
        /// </summary>
        internal void DrawTimeStampButton(RectangleF rect, Color backColor, Border border, TimeStampProperties ts)
        {
            if (ts.SignatureAppearance.BackColor.HasValue)
            {
                backColor = ts.SignatureAppearance.BackColor.Value;
            }

            if (ts.SignatureAppearance.Border != null)
            {
                border = ts.SignatureAppearance.Border;
            }

            string caption = ts.SignatureAppearance.Caption;

            if (string.IsNullOrEmpty(caption))
            {
                if ((ts.TimeStamp as TimeStamp) != null)
                    caption = ((TimeStamp) ts.TimeStamp).ServerUrl;
            }

            this.DrawPushButton(rect, caption, ts.SignatureAppearance.Image,
                ts.SignatureAppearance.TextFormat.Font,
                ts.SignatureAppearance.TextFormat.FontSize,
                ts.SignatureAppearance.TextFormat.ForeColor,
                backColor, ImageScale.Default, ts.SignatureAppearance.CaptionImageRelation, border);
        }

        /// <summary>
        /// An image, when given, is stretched over rect and no text is drawn; otherwise the caption
        /// is centered both ways in rect.
        /// </summary>
        internal void DrawPlaceholder(RectangleF rect, string caption, IImage image, TextFormat textFormat)
        {
            if (image != null)
            {
                this.DrawImage(image, rect, null, ImageAlign.StretchImage, 1f);
                return;
            }

            var tl = CreateTextLayout();

            GcGraphicsExt.ConfigureTextLayout(tl, rect.Width, rect.Height, textFormat, caption, true,
                TextAlignment.Center, ParagraphAlignment.Center, false);

            DrawTextLayout(tl, rect.Location);
        }

        internal ContentWriter ContentWriter => fContentWriter;

        internal PageResources Resources => fResourcePool;

        #region GcGraphics
        /// <inheritdoc />
        protected override BlendMode GetBlendMode()
        {
            // Reads the writer's tracked blend mode, creating the writer if needed; an active
            // layer answers for itself.
            if (fLayers != null)
            {
                return fLayers.Graphics3.GetBlendMode();
            }

            CreateContentWriterIfNeeded();
            return DocumentUtilities.ToDrawingBlendMode(fContentWriter.State.BlendMode);
        }

        /// <inheritdoc />
        protected override void SetBlendMode(BlendMode value)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.SetBlendMode(value);
                return;
            }

            // Syncs first, so the mode is written inside the current saved state; SyncContent
            // carries it across later rebuilds. Modes without a PDF equivalent throw.
            if (DocumentUtilities.TryToPdfBlendMode(value, out PdfBlendMode blendMode))
            {
                SyncContent(false);
                fContentWriter.SetBlendMode(blendMode, fResourcePool);
                return;
            }

            throw new Exception(string.Format(GrapeCity.Documents.Common.Localization.Strings.UnsupportedBlendMode, value));
        }

        /// <inheritdoc />
        protected override IClipRegion InternalCreateClipRegion(IPath graphicsPath)
        {
            // Only GcPath instances from InternalCreatePath are accepted; the cast throws for any
            // other IPath.
            return new ClipRegion((GcPath) graphicsPath);
        }

        /// <inheritdoc />
        protected override IClipRegion InternalCreateClipRegion(RectangleF bounds)
        {
            return new ClipRegion(bounds);
        }

        /// <inheritdoc />
        protected override IPath InternalCreatePath()
        {
            return new GcPath();
        }

        /// <inheritdoc />
        protected override void InternalDrawTextLayout(TextLayout textLayout, PointF location)
        {
            // Draws a whole layout, and draws nothing when Truncate returns false. Horizontal
            // scaling is reset to 100 because width scaling goes into the text matrix. The glyph
            // array and code buffer are sized once for the whole layout and reused for every line.
            // cb, the content box, is the brush area for brush-filled text.
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalDrawTextLayout(textLayout, location);
                return;
            }

            SyncContent();

            if (!textLayout.Truncate(TrimmingGranularity.None))
                return;

            fContentWriter.SetTextRenderingMode(TextRenderingMode.Fill);
            fContentWriter.SetHorizontalScaling(100);

            GlyphEntry[] glyphs = new GlyphEntry[textLayout.GlyphCount];

            byte[] buffer = new byte[textLayout.GlyphCount * 2];

            bool newTag = true;
            object tag = null;

            var cb = new RectangleF(
                textLayout.ContentX + location.X, textLayout.ContentY + location.Y,
                textLayout.ContentWidth, textLayout.ContentHeight);

            var strikethroughs = new List<DecorationRun>();
            var underlines = new List<DecorationRun>();

            if (textLayout.FlowDirection == FlowDirection.HorizontalTopToBottom)
            {
                foreach (var ln in textLayout.Lines)
                {
                    if (ln.GlyphRuns == null)
                        continue;

                    DrawTextLayout(location.X, location.Y, ln, glyphs, buffer, ref newTag, ref tag, cb,
                        strikethroughs, underlines);
                }
            }
            else
            {
                foreach (var ln in textLayout.Lines)
                {
                    if (ln.GlyphRuns == null)
                        continue;

                    DrawVerticalTextLayout(location.X, location.Y, ln, glyphs, buffer, ref newTag, ref tag, cb,
                        strikethroughs, underlines);
                }
            }

            // Closes the text object left open by the last run, and then the last open tag.
            EndText();

            if (fTextLayoutHandler != null && !newTag)
            {
                fTextLayoutHandler.TextTagEnd(this, textLayout, tag);
            }
        }

        /// <inheritdoc />
        protected override void InternalDrawLine(PointF p1, PointF p2, Pen pen)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalDrawLine(p1, p2, pen);
                return;
            }

            // Each stroke member syncs, sets the whole pen, then writes the path and a stroke
            // operator.
            SyncContent();

            SetPen(pen);

            fContentWriter.NewLine();
            fContentWriter.WriteFloat(p1.X, -1);
            fContentWriter.WriteFloat(p1.Y, -1);
            fContentWriter.WriteOperator(PdfTokens.MoveTo);

            fContentWriter.NewLine();
            fContentWriter.WriteFloat(p2.X, -1);
            fContentWriter.WriteFloat(p2.Y, -1);
            fContentWriter.WriteOperator(PdfTokens.LineTo);

            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.StrokePath);
        }

        /// <inheritdoc />
        protected override void InternalDrawLines(PointF[] points, Pen pen)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalDrawLines(points, pen);
                return;
            }

            SyncContent();

            SetPen(pen);

            BuildPolyline(points);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.StrokePath);
        }

        /// <inheritdoc />
        protected override void InternalDrawPolygon(PointF[] points, Pen pen)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalDrawPolygon(points, pen);
                return;
            }

            SyncContent();

            SetPen(pen);

            BuildPolyline(points);
            fContentWriter.NewLine();
            // Polygons are closed by the close-and-stroke operator, which joins the last point
            // back to the first.
            fContentWriter.WriteOperator(PdfTokens.ClosePathStroke);
        }

        /// <inheritdoc />
        protected override void InternalDrawRectangle(RectangleF bounds, Pen pen)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalDrawRectangle(bounds, pen);
                return;
            }

            SyncContent();

            SetPen(pen);

            // Close-and-stroke is also used for rectangles and ellipses, whose subpaths already
            // end at their start point.
            BuildRectangle(bounds);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.ClosePathStroke);
        }

        /// <inheritdoc />
        protected override void InternalDrawEllipse(RectangleF bounds, Pen pen)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalDrawEllipse(bounds, pen);
                return;
            }

            SyncContent();

            SetPen(pen);

            BuildEllipse(bounds);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.ClosePathStroke);
        }

        /// <inheritdoc />
        protected override void InternalDrawRoundRect(RectangleF bounds, float radiusX, float radiusY, Pen pen)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalDrawRoundRect(bounds, radiusX, radiusY, pen);
                return;
            }

            SyncContent();

            SetPen(pen);

            BuildRoundRect(bounds, radiusX, radiusY);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.ClosePathStroke);
        }

        /// <inheritdoc />
        protected override void InternalDrawPath(IPath path, Pen pen)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalDrawPath(path, pen);
                return;
            }

            // Paths are written with the identity matrix because the current matrix already holds
            // the user transform.
            SyncContent();

            SetPen(pen);

            ((GcPath) path).WriteTo(fContentWriter, Matrix3x2.Identity);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.StrokePath);
        }

        /// <inheritdoc />
        protected override void InternalFillEllipse(RectangleF bounds, GrapeCity.Documents.Drawing.Brush brush,
            RectangleF? brushBounds,
            Matrix3x2? brushTransform)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalFillEllipse(bounds, brush, brushBounds, brushTransform);
                return;
            }

            // The lambdas defer path writing until InternalFill has synced and set the paint, and
            // defer bounds evaluation until a brush needs it.
            InternalFill(brush, brushTransform, FillMode.Winding, () => BuildEllipse(bounds),
                () => brushBounds ?? bounds, () => bounds);
        }

        /// <inheritdoc />
        protected override void InternalFillEllipse(RectangleF bounds, Color color)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalFillEllipse(bounds, color);
                return;
            }

            SyncContent();

            fContentWriter.SetFillColor(color, fResourcePool);

            BuildEllipse(bounds);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.FillPath);
        }

        /// <inheritdoc />
        protected override void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY,
            GrapeCity.Documents.Drawing.Brush brush,
            RectangleF? brushBounds, Matrix3x2? brushTransform)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalFillRoundRect(bounds, radiusX, radiusY, brush, brushBounds, brushTransform);
                return;
            }

            InternalFill(brush, brushTransform, FillMode.Winding,
                () => BuildRoundRect(bounds, radiusX, radiusY), () => brushBounds ?? bounds, () => bounds);
        }

        /// <inheritdoc />
        protected override void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY, Color color)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalFillRoundRect(bounds, radiusX, radiusY, color);
                return;
            }

            SyncContent();

            fContentWriter.SetFillColor(color, fResourcePool);

            BuildRoundRect(bounds, radiusX, radiusY);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.FillPath);
        }

        /// <inheritdoc />
        protected override void InternalFillRectangle(RectangleF bounds, GrapeCity.Documents.Drawing.Brush brush,
            RectangleF? brushBounds,
            Matrix3x2? brushTransform)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalFillRectangle(bounds, brush, brushBounds, brushTransform);
                return;
            }

            InternalFill(brush, brushTransform, FillMode.Winding, () => BuildRectangle(bounds),
                () => brushBounds ?? bounds, () => bounds);
        }

        /// <inheritdoc />
        protected override void InternalFillRectangle(RectangleF bounds, Color color)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalFillRectangle(bounds, color);
                return;
            }

            SyncContent();

            fContentWriter.SetFillColor(color, fResourcePool);

            BuildRectangle(bounds);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.FillPath);
        }

        /// <inheritdoc />
        protected override void InternalFillPolygon(PointF[] points,
            GrapeCity.Documents.Drawing.Brush brush, FillMode fillMode,
            RectangleF? brushBounds,
            Matrix3x2? brushTransform)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalFillPolygon(points, brush, fillMode, brushBounds, brushTransform);
                return;
            }

            // Polygon bounds are computed only for brushes that use them.
            var polygonBounds = brush is GrapeCity.Documents.Drawing.SolidBrush
                ? RectangleF.Empty
                : CalcPolygonBound(points);

            InternalFill(brush, brushTransform, fillMode, () => BuildPolyline(points),
                () => brushBounds ?? polygonBounds,
                () => polygonBounds);
        }

        /// <inheritdoc />
        protected override void InternalFillPolygon(PointF[] points, Color color, FillMode fillMode)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalFillPolygon(points, color, fillMode);
                return;
            }

            SyncContent();

            fContentWriter.SetFillColor(color, fResourcePool);

            BuildPolyline(points);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.ClosePath);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(fillMode == FillMode.Winding
                ? PdfTokens.FillPath
                : PdfTokens.FillPathEvenOdd);
        }

        /// <inheritdoc />
        protected override void InternalFillPath(IPath path, GrapeCity.Documents.Drawing.Brush brush,
            RectangleF? brushBounds, Matrix3x2? brushTransform)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalFillPath(path, brush, brushBounds, brushTransform);
                return;
            }

            var p = (GcPath) path;
            var v = brush is GrapeCity.Documents.Drawing.SolidBrush ? RectangleF.Empty : p.GetBounds();

            InternalFill(brush, brushTransform, p.FillMode, () => p.WriteTo(fContentWriter, Matrix3x2.Identity),
                () => brushBounds ?? v,
                () => v);
        }

        /// <inheritdoc />
        protected override void InternalFillPath(IPath path, Color color)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalFillPath(path, color);
                return;
            }

            SyncContent();

            fContentWriter.SetFillColor(color, fResourcePool);

            var f = (GcPath) path;

            f.WriteTo(fContentWriter, Matrix3x2.Identity);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(f.FillMode == FillMode.Winding
                ? PdfTokens.FillPath
                : PdfTokens.FillPathEvenOdd);
        }

        /// <inheritdoc />
        protected override void InternalDrawImage(RectangleF dstRect,
            IImage image, float opacity)
        {
            // Paints the image as an XObject scaled onto dstRect under a saved state, with a
            // vertical flip. For (10, 20, 100, 50) the matrix is (100, 0, 0, -50, 10, 70), so the
            // image's top edge lands at y 20, the top of the rectangle in y-down coordinates.
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalDrawImage(dstRect, image, opacity);
                return;
            }

            SyncContent();

            var img = GetImageHandler(image);
            var name = fResourcePool.AddXObject(img);

            // Fill alpha also governs how the image XObject is painted, so this is where opacity
            // takes effect.
            fContentWriter.SetFillAlpha(opacity, fResourcePool);

            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.SaveState);
            fContentWriter.NewLine();
            fContentWriter.Write(new Matrix3x2(dstRect.Width, 0, 0, -dstRect.Height,
                dstRect.X, dstRect.Height + dstRect.Y));
            fContentWriter.WriteOperator(PdfTokens.ConcatMatrix);
            fContentWriter.NewLine();
            fContentWriter.WriteName(name);
            fContentWriter.WriteOperator(PdfTokens.DoXObject);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.RestoreState);
        }

        /// <inheritdoc />
        protected override void InternalSetClip(IClipRegion clipRegion)
        {
            // Records the clip instead of writing it. The path is serialized with fFormTransform,
            // fixing it in page space at the current transform, and SyncContent replays it on the
            // next rebuild. Later transform changes therefore do not move existing clips.
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalSetClip(clipRegion);
                return;
            }

            var cp = (ClipRegion) clipRegion;

            using (var ms = new MemoryStream())
            {
                var w = new ContentWriter(fDoc, ms, null, false);

                cp.Path.WriteTo(w, fFormTransform);
                w.NewLine();
                w.WriteOperator(cp.Path.FillMode == FillMode.Winding
                    ? PdfTokens.ClipPath
                    : PdfTokens.ClipPathEvenOdd);
                w.NewLine();
                w.WriteOperator(PdfTokens.EndPath);
                w.Flush();

                fClips.Add(new ClipEntry() { Clip = cp, Data = ms.ToArray() });

                fSyncFormTransform = true;
            }
        }

        /// <inheritdoc />
        protected override void InternalRemoveClip(IClipRegion clipRegion)
        {
            // Removes the most recently added entry for this exact region object and marks state
            // dirty; an unknown region changes nothing.
            if (fLayers != null)
            {
                fLayers.Graphics3.InternalRemoveClip(clipRegion);
                return;
            }

            for (var i = fClips.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(fClips[i].Clip, clipRegion))
                {
                    fClips.RemoveAt(i);
                    fSyncFormTransform = true;
                    return;
                }
            }
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Closes the open save and then raises the disposed callback.
            base.Dispose(disposing);

            if (disposing)
            {
                ReleaseSavedState();

                if (fDisposed != null)
                {
                    fDisposed(this, EventArgs.Empty);
                }
            }
        }
        #endregion

        #region ITransparencyGroupGraphics
        /// <inheritdoc />
        public override bool IsBlendModeSupported(BlendMode blendMode)
        {
            // The accepted set is the twelve separable blend modes.
            return blendMode == BlendMode.Normal
                   || blendMode == BlendMode.Darken
                   || blendMode == BlendMode.Multiply
                   || blendMode == BlendMode.ColorBurn
                   || blendMode == BlendMode.Lighten
                   || blendMode == BlendMode.Screen
                   || blendMode == BlendMode.ColorDodge
                   || blendMode == BlendMode.Overlay
                   || blendMode == BlendMode.SoftLight
                   || blendMode == BlendMode.HardLight
                   || blendMode == BlendMode.Difference
                   || blendMode == BlendMode.Exclusion;
        }

        /// <inheritdoc />
        public override bool IsInterpolationModeSupported(InterpolationMode interpolationMode)
        {
            return interpolationMode == InterpolationMode.NearestNeighbor;
        }

        /// <inheritdoc />
        public override IGcTransparencyGroup CreateTransparencyGroup(Rectangle size, bool isolated, bool knockout, bool softMask)
        {
            // Creates an RGB transparency group with the requested isolated and knockout flags,
            // backed by a form of the given size with its origin at (0, 0).
            var group = new TransparencyGroupLayer();
            group.Form = new FormXObject(Doc, new RectangleF(
                0, 0, size.Width, size.Height));
            group.Form.GroupAttributes = new TransparencyGroupWrapper
            {
                Isolated = isolated,
                Knockout = knockout,
                ColorSpace = global::GrapeCity.Documents.Core.GroupKind.RgbColorSpace
            };
            return group;
        }

        /// <inheritdoc />
        public override void Composite(IGcTransparencyGroup srcLayer, Rectangle srcBounds, Point dstPoint, float? alpha)
        {
            // Places the group's form at dstPoint in device space. The transform is set to
            // identity for the sync, and the matrix (1, 0, 0, -1, x, y + height) maps form y 0 to
            // dstPoint.Y + height and form y height to dstPoint.Y. Alpha, if given, is set as fill
            // alpha before drawing.
            var layer = (TransparencyGroupLayer) srcLayer;
            var e = Transform;

            Transform = Matrix3x2.Identity;
            SyncContent(false);

            if (alpha != null)
                fContentWriter.SetFillAlpha(alpha.Value, fResourcePool);

            var name = fResourcePool.AddXObject(layer.Form);

            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.SaveState);
            fContentWriter.NewLine();
            fContentWriter.Write(new Matrix3x2(1, 0, 0, -1, dstPoint.X, dstPoint.Y + srcBounds.Height));
            fContentWriter.WriteOperator(PdfTokens.ConcatMatrix);
            fContentWriter.NewLine();
            fContentWriter.WriteName(name);
            fContentWriter.WriteOperator(PdfTokens.DoXObject);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.RestoreState);

            Transform = e;
        }

        /// <inheritdoc />
        public override void SetTransparencyMask(object nativeMask)
        {
            // A null mask clears the mask. Otherwise the state is rebuilt with an identity
            // transform without setting the old mask again, the new mask is set with identity as
            // its pattern space, and the user transform is restored, marking state dirty.
            if (nativeMask == null)
            {
                SyncContent(false);
                fContentWriter.SetSoftMask(SoftMaskBase.None, fResourcePool);
                return;
            }

            var et = Transform;

            Transform = Matrix3x2.Identity;

            SyncContent(true, false);

            CreateAllocSoftMask((PdfSoftMask) nativeMask);

            Transform = et;
        }

        /// <inheritdoc />
        public override object CreateTransparencyMask(IGcTransparencyGroup layer, TransparencyMaskType maskType,
            Rectangle maskBounds,
            IGcTransparencyMaskFilter filter)
        {
            // Positions the group's form at maskBounds with a vertical flip and wraps it in a soft
            // mask of alpha or luminosity type.
            var pg = (TransparencyGroupLayer) layer;
            var f = pg.Form;

            f.Matrix = new Matrix3x2(
                1, 0,
                0, -1,
                maskBounds.X, maskBounds.Y + maskBounds.Height
            );

            var msk = new PdfSoftMask
            {
                FormXObject = f,
                Subtype = maskType == TransparencyMaskType.Alpha
                    ? PdfName.Std.Alpha
                    : PdfName.Std.Luminosity,
            };

            return msk;
        }

        /// <inheritdoc />
        public override void PushTransparencyLayer(RectangleF? contentBounds, float opacity)
        {
            // Starts a new layer covering the parent's area, which for the first layer is the
            // canvas rounded outward. The area is narrowed to the transformed content bounds when
            // they are given, and an empty intersection falls back to the parent area. The parent
            // graphics creates an isolated group of that size. The layer graphics gets the current
            // transform shifted so (left, top) becomes its origin, and the content bounds are
            // pushed as a clip inside the layer.
            int left, top, right, bottom;
            EldeRaGraphics parent;
            var current = fLayers;

            if (current == null)
            {
                var b = fCanvasBounds;

                left = (int) Math.Floor(b.X);
                top = (int) Math.Floor(b.Y);
                right = (int) Math.Ceiling(b.Right);
                bottom = (int) Math.Ceiling(b.Bottom);

                parent = this;
            }
            else
            {
                left = current.MinX;
                top = current.MinY;
                right = current.MaxX;
                bottom = current.MaxY;

                parent = current.Graphics3;
            }

            var left2 = left;
            var top2 = top;
            var right2 = right;
            var bottom2 = bottom;

            if (contentBounds.HasValue)
            {
                var rect = GrapeCity.Documents.Drawing.Extensions.Transform(fTransform, contentBounds.Value).ToRect();

                left2 = Math.Max(left2, (int) Math.Floor(rect.X));
                top2 = Math.Max(top2, (int) Math.Floor(rect.Y));
                right2 = Math.Min(right2, (int) Math.Ceiling(rect.Right));
                bottom2 = Math.Min(bottom2, (int) Math.Ceiling(rect.Bottom));

                if (left2 >= right2 || top2 >= bottom2)
                {
                    left2 = left;
                    top2 = top;
                    right2 = right;
                    bottom2 = bottom;
                }
            }

            var layer = (TransparencyGroupLayer) parent.CreateTransparencyGroup(new Rectangle(
                    0, 0,
                    right2 - left2, bottom2 - top2),
                true, false, false
            );

            var layer2 = new TransparencyLayerState(layer, current, opacity)
            {
                MinX = left2,
                MinY = top2,
                MaxX = right2,
                MaxY = bottom2
            };

            // Content bounds (100, 50, 200, 100) under identity give a 200 × 100 form with its
            // origin at (100, 50), so device point (100, 50) is drawn at the form's (0, 0).
            var m = fTransform;
            m.M31 -= left2;
            m.M32 -= top2;
            layer2.Graphics3.Transform = m;

            if (contentBounds.HasValue)
            {
                var clip = new ClipRegion(contentBounds.Value);
                layer2.Graphics3.PushClip(clip);
                layer2.Clip = clip;
            }

            fLayers = layer2;
        }

        /// <inheritdoc />
        public override void PopTransparencyLayer()
        {
            // Pops the innermost layer. Its clip is popped first. Its form is then composited into
            // the parent layer, or into this graphics, at its offset from the parent's origin and
            // with the layer's opacity. Compositing is skipped when the form has no content.
            var layer = fLayers;

            if (layer == null) return;

            if (layer.Clip != null)
            {
                layer.Graphics3.PopClip(layer.Clip);
            }

            Point point;
            EldeRaGraphics target;
            var parent = layer.Parent;

            if (parent == null)
            {
                point = new Point(layer.MinX, layer.MinY);
                target = this;
            }
            else
            {
                point = new Point(layer.MinX - parent.MinX, layer.MinY - parent.MinY);
                target = parent.Graphics3;
            }

            if (layer.Group.Form.HasContent())
            {
                target.Composite(layer.Group, new Rectangle(0, 0,
                        layer.MaxX - layer.MinX, layer.MaxY - layer.MinY),
                    point, layer.Opacity);
            }

            fLayers = parent;
        }
        #endregion

        /// <inheritdoc />
        public void BeginMarkedContent(string markedContentTag)
        {
            // Marked-content members only close the text object before writing; they do not resync
            // the transform or clips.
            if (fLayers != null)
            {
                fLayers.Graphics3.BeginMarkedContent(markedContentTag);
                return;
            }

            CreateContentWriterIfNeeded();
            EndText();

            fContentWriter.NewLine();
            fContentWriter.WriteName(markedContentTag);
            fContentWriter.WriteOperator(PdfTokens.BeginMarkedContent);
        }

        /// <inheritdoc />
        public void BeginMarkedContent(TagBase tag)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.BeginMarkedContent(tag);
                return;
            }

            CreateContentWriterIfNeeded();
            EndText();

            fContentWriter.NewLine();
            tag.WriteTag(fContentWriter);
            fContentWriter.WriteOperator(tag.HasProperties
                ? PdfTokens.BeginMarkedContentProps
                : PdfTokens.BeginMarkedContent);
        }

        /// <inheritdoc />
        public void EndMarkedContent()
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.EndMarkedContent();
                return;
            }

            CreateContentWriterIfNeeded();
            EndText();

            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.EndMarkedContent);
        }

        /// <summary>
        /// Writes an invocation of fxo inside a saved state, scaled from its bounds onto destBounds
        /// with a vertical flip. It neither syncs nor creates the writer, so callers must have the
        /// writer ready.
        /// </summary>
        internal void DrawFormXObject(FormXObject fxo, RectangleF destBounds)
        {
            var name = fResourcePool.AddXObject(fxo);
            var bounds = fxo.Bounds;

            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.SaveState);
            fContentWriter.NewLine();
            fContentWriter.Write(new Matrix3x2(destBounds.Width / bounds.Width, 0, 0, -destBounds.Height / bounds.Height,
                destBounds.X, destBounds.Height + destBounds.Y));
            fContentWriter.WriteOperator(PdfTokens.ConcatMatrix);
            fContentWriter.NewLine();
            fContentWriter.WriteName(name);
            fContentWriter.WriteOperator(PdfTokens.DoXObject);
            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.RestoreState);
        }

        /// <summary>
        /// Lays fxo out as one or more tiles in destBounds through ComputeImageLayout, converting
        /// the form size from points to device units (612 points at 96 per inch is 816). The clip
        /// is pushed only when the tiles exceed clipBounds. The state is rebuilt by force, alpha is
        /// reset to opaque, and each tile is drawn flipped and scaled. imageBounds receives every
        /// tile rectangle, column by column.
        /// </summary>
        public void DrawForm(FormXObject fxo, RectangleF destBounds, RectangleF? clipBounds, ImageAlign align,
            out RectangleF[] imageBounds)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.DrawForm(fxo, destBounds, clipBounds, align, out imageBounds);
                return;
            }

            CheckDisposed();

            // A null or empty form draws nothing and yields null bounds.
            if (fxo == null || fxo.Empty)
            {
                imageBounds = null;
                return;
            }

            var bounds = fxo.Bounds;

            var formSize = new SizeF(
                bounds.Width * Resolution / 72,
                bounds.Height * Resolution / 72
            );

            var p = ComputeImageLayout(formSize, align, destBounds);
            var clip = clipBounds.HasValue && TilesExceedBounds(destBounds, clipBounds.Value, p)
                ? clipBounds
                : null;

            using (PushClip(clip))
            {
                SyncContent(true);

                fContentWriter.SetAlpha(1f, 1f, fResourcePool);

                imageBounds = new RectangleF[p.CountX * p.CountY];

                var k = 0;

                for (var i = 0; i < p.CountX; i++)
                {
                    for (var j = 0; j < p.CountY; j++)
                    {
                        var b = new RectangleF(
                            destBounds.X + p.OffsetX + i * p.TileSize.Width,
                            destBounds.Y + p.OffsetY + j * p.TileSize.Height,
                            p.TileSize.Width, p.TileSize.Height
                        );

                        imageBounds[k++] = b;

                        var name = fResourcePool.AddXObject(fxo);

                        fContentWriter.NewLine();
                        fContentWriter.WriteOperator(PdfTokens.SaveState);
                        fContentWriter.NewLine();
                        fContentWriter.Write(new Matrix3x2(b.Width / bounds.Width, 0, 0, -b.Height / bounds.Height,
                            b.X, b.Height + b.Y));
                        fContentWriter.WriteOperator(PdfTokens.ConcatMatrix);
                        fContentWriter.NewLine();
                        fContentWriter.WriteName(name);
                        fContentWriter.WriteOperator(PdfTokens.DoXObject);
                        fContentWriter.NewLine();
                        fContentWriter.WriteOperator(PdfTokens.RestoreState);
                    }
                }
            }
        }

        public void DrawForm(FormXObject fxo, RectangleF destBounds, RectangleF? clipBounds, ImageAlign align)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.DrawForm(fxo, destBounds, clipBounds, align);
                return;
            }

            // Forms from another document are rejected here, before delegating.
            if (fxo != null && !ReferenceEquals(fxo.Doc, fDoc))
            {
                throw new Exception(GrapeCity.Documents.Pdf.Localization.Strings.DrawFormInvalidDoc);
            }

            DrawForm(fxo, destBounds, clipBounds, align, out _);
        }

        public void BeginLayer(string layerName)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.BeginLayer(layerName);
                return;
            }

            // Looks the group up by name and throws when it is absent; the marked-content section
            // is tagged OC with the group's property name.
            var g = Doc.OptionalContent.Groups.FindByName(layerName);

            if (g == null)
            {
                throw new Exception(string.Format(GrapeCity.Documents.Pdf.Localization.Strings.LayerNotFound, layerName));
            }

            CreateContentWriterIfNeeded();
            EndText();

            fContentWriter.NewLine();
            var v = fResourcePool.AddProperties(g);
            fContentWriter.WriteName("OC");
            fContentWriter.WriteName(v);

            fContentWriter.WriteOperator(PdfTokens.BeginMarkedContentProps);
        }

        /// <summary>
        /// Begins a conditional section controlled by an optional content group.
        /// </summary>
        /// <param name="layer"></param>
        public void BeginLayer(OptionalContentGroup layer)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.BeginLayer(layer);
                return;
            }

            CreateContentWriterIfNeeded();

            EndText();

            fContentWriter.NewLine();
            var v = fResourcePool.AddProperties(layer);
            fContentWriter.WriteName("OC");
            fContentWriter.WriteName(v);

            fContentWriter.WriteOperator(PdfTokens.BeginMarkedContentProps);
        }

        /// <summary>
        /// Begins a conditional section controlled by a set of optional content groups.
        /// </summary>
        /// <param name="layer"></param>
        public void BeginLayer(OptionalContentMembership layer)
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.BeginLayer(layer);
                return;
            }

            CreateContentWriterIfNeeded();

            EndText();

            fContentWriter.NewLine();
            var v = fResourcePool.AddProperties(layer);
            fContentWriter.WriteName("OC");
            fContentWriter.WriteName(v);

            fContentWriter.WriteOperator(PdfTokens.BeginMarkedContentProps);
        }

        /// <summary>
        /// Ends the marked-content section opened by BeginLayer.
        /// </summary>
        public void EndLayer()
        {
            if (fLayers != null)
            {
                fLayers.Graphics3.EndLayer();
                return;
            }

            CreateContentWriterIfNeeded();
            EndText();

            fContentWriter.NewLine();
            fContentWriter.WriteOperator(PdfTokens.EndMarkedContent);
        }

        /// <inheritdoc />
        public override GcGraphicsFeatures Features
            => GcGraphicsFeatures.SupportsTransparencyGroups
               | GcGraphicsFeatures.SupportsTransparencyLayers
               | GcGraphicsFeatures.Vector
               | GcGraphicsFeatures.SupportsBlendMode;

        /// <inheritdoc />
        public EldeRaDocument Doc => fDoc;

        /// <inheritdoc />
        public override bool ImageCanBeDisposedAfterDrawing => false;

        public ITextLayoutHandler TextLayoutHandler
        {
            get { return fTextLayoutHandler; }
            set { fTextLayoutHandler = value; }
        }

        /// <inheritdoc />
        public override float Resolution
        {
            // Changing resolution scales the canvas bounds by the same ratio, so the page keeps
            // its size in points: going from 72 to 144 doubles the bounds while k halves.
            get { return fResolution; }
            set
            {
                var state = new CanvasState() { Resolution2 = value };
                float scale = value / fResolution;
                state.Bounds = new RectangleF(fCanvasBounds.Left * scale, fCanvasBounds.Top * scale,
                    fCanvasBounds.Width * scale, fCanvasBounds.Height * scale);
                state.Rotation = fRotationAngle;
                ApplyCanvasState(state);
            }
        }

        public SizeF CanvasSize
        {
            get { return fCanvasBounds.Size; }
            // Keeps the canvas origin, and rebuilds the base transform only when the size changes.
            internal set
            {
                if (fCanvasBounds.Size == value)
                    return;

                fCanvasBounds = new RectangleF(fCanvasBounds.X, fCanvasBounds.Y, value.Width, value.Height);
                SyncTransform();
            }
        }

        /// <inheritdoc />
        public override Matrix3x2 Transform
        {
            // Setting an equal matrix does nothing. Otherwise the base and form transforms are
            // recomputed, and every pushed layer receives the matrix shifted by its MinX and MinY.
            get { return fTransform; }
            set
            {
                if (fTransform == value)
                    return;

                fTransform = value;
                SyncTransform();

                for (var layer = fLayers; layer != null; layer = layer.Parent)
                {
                    var m = value;
                    m.M31 -= layer.MinX;
                    m.M32 -= layer.MinY;
                    layer.Graphics3.Transform = m;
                }
            }
        }

        public SoftMaskBase SoftMask
        {
            get
            {
                if (fLayers != null)
                {
                    return fLayers.Graphics3.SoftMask;
                }

                CreateContentWriterIfNeeded();
                return fContentWriter.State.SoftMask;
            }
            set
            {
                if (fLayers != null)
                {
                    fLayers.Graphics3.SoftMask = value;
                    return;
                }

                // Rebuilds state without setting the old mask again, then sets the new one; null
                // means no mask.
                SyncContent(false, false);

                if (value == null)
                {
                    value = SoftMaskBase.None;
                }

                CreateAllocSoftMask(value);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public TextRenderingMode TextRenderingMode
        {
            get
            {
                if (fLayers != null)
                {
                    return fLayers.Graphics3.TextRenderingMode;
                }

                CreateContentWriterIfNeeded();
                return fContentWriter.State.TextRenderingMode;
            }
            set
            {
                if (fLayers != null)
                {
                    fLayers.Graphics3.TextRenderingMode = value;
                    return;
                }

                // Syncs without ending the text object, so the mode can change between glyph
                // strings.
                SyncContent(false, true, false);
                fContentWriter.SetTextRenderingMode(value);
            }
        }

        /// <summary>
        /// Mutable path: a list of figures, each a list of line and cubic Bezier segments; arcs and
        /// quadratic curves are converted to cubics when added. WriteTo emits the figures through a
        /// transform, and FillMode picks the fill and clip rule.
        /// </summary>
        private class GcPath : List<GcPath.PathFigure>, IPath, IDisposable
        {
            private const double DegToRad = 0.017453292519943295;
            private const double TwoPi = 6.283185307179586;

            public FillMode FillMode;
            private bool fClosed;

            /// <summary>
            /// Angle from u to v, measured counterclockwise, in [0, 2π): u (1, 0) and v (0, -1)
            /// give 3π/2.
            /// </summary>
            private static double AngleBetween(double ux, double uy, double vx, double vy)
            {
                double a1 = Math.Atan2(uy, ux);
                double a2 = Math.Atan2(vy, vx);

                if (a2 >= a1)
                {
                    return a2 - a1;
                }

                return TwoPi - (a1 - a2);
            }

            /// <summary>
            /// Bounds are computed by rebuilding the figures in a PathBuilder; the fill mode used
            /// there does not affect the bounds. An empty path yields an empty rectangle.
            /// </summary>
            public RectangleF GetBounds(Matrix3x2 matrix)
            {
                if (Count <= 0)
                {
                    return RectangleF.Empty;
                }

                var builder = new PathBuilder(16, false);

                foreach (var figure in this)
                {
                    builder.BeginFigure(figure.StartPoint);

                    foreach (var segment in figure)
                    {
                        segment.AddTo(builder);
                    }

                    builder.EndFigure(figure.EndMode == FigureEnd.Closed);
                }

                var path = builder.ToPath(FillMode.Alternate);
                return path.GetBounds(matrix);
            }

            public RectangleF GetBounds()
            {
                return GetBounds(Matrix3x2.Identity);
            }

            public void WriteTo(ContentWriter writer, Matrix3x2 matrix)
            {
                foreach (var figure in this)
                {
                    figure.WriteTo(writer, matrix);
                }
            }

            public void Dispose()
            {
            }

            public bool IsClosed => fClosed;

            /// <summary>
            /// True when the last figure has not been ended.
            /// </summary>
            public bool FigureStarted => Count > 0 && !CurrentFigure.IsEnded;

            public bool FigureHasSegments => CurrentFigure.Count > 0;

            public void SetFillMode(FillMode fillMode)
            {
                FillMode = fillMode;
            }

            public void BeginFigure(PointF point)
            {
                Add(new PathFigure() { StartPoint = point });
            }

            public void EndFigure(FigureEnd figureEnd)
            {
                var figure = CurrentFigure;
                figure.EndMode = figureEnd;
                figure.IsEnded = true;
            }

            /// <summary>
            /// Drops the last figure only if it is still open.
            /// </summary>
            public void CancelFigure()
            {
                int last = Count - 1;

                if (last >= 0 && !this[last].IsEnded)
                {
                    RemoveAt(last);
                }
            }

            /// <summary>
            /// Only sets a flag; figures are closed through EndFigure.
            /// </summary>
            public void Close()
            {
                fClosed = true;
            }

            /// <summary>
            /// Converts an elliptical arc, from the current point to arc.Point, into cubic Beziers
            /// using the endpoint-to-center method. Equal end points add nothing, and a zero or
            /// negative radius becomes a straight line.
            /// </summary>
            public void AddArc(ArcSegment arc)
            {
                var figure = CurrentFigure;
                var start = figure.Count <= 0 ? figure.StartPoint : figure[figure.Count - 1].Point2;
                var end = arc.Point;

                if (start == end)
                {
                    return;
                }

                double rx = arc.Size.Width;
                double ry = arc.Size.Height;

                if (rx <= 0d || ry <= 0d)
                {
                    figure.Add(new LineSegment() { Point2 = end });
                    return;
                }

                double sin = Math.Sin(arc.RotationAngle * DegToRad);
                double cos = Math.Cos(arc.RotationAngle * DegToRad);
                double x1 = cos * (start.X - end.X) / 2d + sin * (start.Y - end.Y) / 2d;
                double y1 = -sin * (start.X - end.X) / 2d + cos * (start.Y - end.Y) / 2d;
                double coef;
                double d = rx * rx * ry * ry - rx * rx * y1 * y1 - ry * ry * x1 * x1;

                // Radii too small to reach the end point are scaled up by the smallest factor that
                // fits, which puts the center at the chord midpoint.
                if (d < 0d)
                {
                    double scale = Math.Sqrt(1d - d / (rx * rx * ry * ry));
                    rx *= scale;
                    ry *= scale;
                    coef = 0d;
                }
                else
                {
                    // Which side of the chord the center lies on follows the arc size and sweep
                    // direction.
                    coef = (arc.ArcSize == ArcSize.Large && arc.SweepDirection == SweepDirection.Clockwise ||
                            arc.ArcSize == ArcSize.Small && arc.SweepDirection == SweepDirection.Counterclockwise
                               ? -1
                               : 1) *
                           Math.Sqrt(d / (rx * rx * y1 * y1 + ry * ry * x1 * x1));
                }

                double cxp = coef * rx * y1 / ry;
                double cyp = -coef * ry * x1 / rx;
                double cx = cos * cxp - sin * cyp + (start.X + end.X) / 2f;
                double cy = sin * cxp + cos * cyp + (start.Y + end.Y) / 2f;
                // theta is the start angle on the unit circle, and delta is the sweep, forced to
                // the sign of the sweep direction.
                double theta = AngleBetween(1d, 0d, (x1 - cxp) / rx, (y1 - cyp) / ry);
                double delta = AngleBetween((x1 - cxp) / rx, (y1 - cyp) / ry, (-x1 - cxp) / rx, (-y1 - cyp) / ry);

                if (arc.SweepDirection == SweepDirection.Counterclockwise && delta > 0d)
                {
                    delta -= TwoPi;
                }
                else if (arc.SweepDirection == SweepDirection.Clockwise && delta < 0d)
                {
                    delta += TwoPi;
                }

                // The sweep is split into pieces of at most a quarter turn. t equals 4/3 ·
                // tan(step/4), the handle length per radius, which is about 0.5523 for a quarter
                // turn.
                int segments = (int)Math.Ceiling(Math.Abs(delta / (Math.PI / 2)));
                double step = delta / segments;
                double t = 8d / 3d * Math.Sin(step / 4d) * Math.Sin(step / 4d) / Math.Sin(step / 2d);
                double px = start.X;
                double py = start.Y;

                for (int i = 0; i < segments; i++)
                {
                    double cosT = Math.Cos(theta);
                    double sinT = Math.Sin(theta);
                    double theta2 = theta + step;
                    double cosT2 = Math.Cos(theta2);
                    double sinT2 = Math.Sin(theta2);
                    double ex = cos * rx * cosT2 - sin * ry * sinT2 + cx;
                    double ey = sin * rx * cosT2 + cos * ry * sinT2 + cy;
                    double dx1 = t * (-cos * rx * sinT - sin * ry * cosT);
                    double dy1 = t * (-sin * rx * sinT + cos * ry * cosT);
                    double dxe = t * (cos * rx * sinT2 + sin * ry * cosT2);
                    double dye = t * (sin * rx * sinT2 - cos * ry * cosT2);
                    var p = new PointF((float)px, (float)py);

                    if (start != p)
                    {
                        figure.Add(new LineSegment() { Point2 = p });
                    }

                    figure.Add(new BezierSegment()
                    {
                        Control1 = new PointF((float)(px + dx1), (float)(py + dy1)),
                        Control2 = new PointF((float)(ex + dxe), (float)(ey + dye)),
                        Point2 = new PointF((float)ex, (float)ey)
                    });

                    theta = theta2;
                    px = ex;
                    py = ey;
                }
            }

            public void AddBezier(PointF control1, PointF control2, PointF end)
            {
                CurrentFigure.Add(new BezierSegment() { Control1 = control1, Control2 = control2, Point2 = end });
            }

            /// <summary>
            /// Degree elevation: each control point lies two thirds of the way from an end point to
            /// the quadratic control. Start (0, 0), control (30, 60) and end (90, 0) give (20, 40)
            /// and (50, 40).
            /// </summary>
            public void AddQuadraticBezier(PointF control, PointF end)
            {
                var figure = CurrentFigure;
                var start = figure.Count <= 0 ? figure.StartPoint : figure[figure.Count - 1].Point2;

                figure.Add(new BezierSegment()
                {
                    Control1 = new PointF((control.X - start.X) * 2f / 3f + start.X, (control.Y - start.Y) * 2f / 3f + start.Y),
                    Control2 = new PointF((control.X - end.X) * 2f / 3f + end.X, (control.Y - end.Y) * 2f / 3f + end.Y),
                    Point2 = end
                });
            }

            public void AddLine(PointF point)
            {
                CurrentFigure.Add(new LineSegment() { Point2 = point });
            }

            /// <summary>
            /// Last figure; throws when no figure was begun, so the segment methods need
            /// BeginFigure first.
            /// </summary>
            public PathFigure CurrentFigure => this[Count - 1];

            public class PathFigure : List<PathSegment>
            {
                public PointF StartPoint;
                public FigureEnd EndMode;
                public bool IsEnded;

                /// <summary>
                /// Writes a move-to, each segment and, for closed figures, a close-path, all
                /// transformed by matrix. Clip recording passes fFormTransform; drawing passes
                /// identity.
                /// </summary>
                public void WriteTo(ContentWriter writer, Matrix3x2 matrix)
                {
                    var p = GrapeCity.Documents.Drawing.Extensions.Transform(matrix, StartPoint);
                    writer.NewLine();
                    writer.WriteFloat(p.X, -1);
                    writer.WriteFloat(p.Y, -1);
                    writer.WriteOperator(PdfTokens.MoveTo);

                    foreach (var segment in this)
                    {
                        segment.WriteTo(writer, matrix);
                    }

                    if (EndMode == FigureEnd.Closed)
                    {
                        writer.NewLine();
                        writer.WriteOperator(PdfTokens.ClosePath);
                    }
                }
            }

            /// <summary>
            /// Segment ending at Point2; its start is the previous segment's end or the figure's
            /// StartPoint.
            /// </summary>
            public abstract class PathSegment
            {
                public PointF Point2;

                public abstract void AddTo(PathBuilder builder);

                public abstract void WriteTo(ContentWriter writer, Matrix3x2 matrix);
            }

            public class LineSegment : PathSegment
            {
                public override void AddTo(PathBuilder builder)
                {
                    builder.AddLine(Point2);
                }

                public override void WriteTo(ContentWriter writer, Matrix3x2 matrix)
                {
                    var p = GrapeCity.Documents.Drawing.Extensions.Transform(matrix, Point2);
                    writer.NewLine();
                    writer.WriteFloat(p.X, -1);
                    writer.WriteFloat(p.Y, -1);
                    writer.WriteOperator(PdfTokens.LineTo);
                }
            }

            public class BezierSegment : PathSegment
            {
                public PointF Control1;
                public PointF Control2;

                public override void AddTo(PathBuilder builder)
                {
                    builder.AddCubicBezier(Control1, Control2, Point2);
                }

                public override void WriteTo(ContentWriter writer, Matrix3x2 matrix)
                {
                    writer.NewLine();
                    var p = GrapeCity.Documents.Drawing.Extensions.Transform(matrix, Control1);
                    writer.WriteFloat(p.X, -1);
                    writer.WriteFloat(p.Y, -1);
                    p = GrapeCity.Documents.Drawing.Extensions.Transform(matrix, Control2);
                    writer.WriteFloat(p.X, -1);
                    writer.WriteFloat(p.Y, -1);
                    p = GrapeCity.Documents.Drawing.Extensions.Transform(matrix, Point2);
                    writer.WriteFloat(p.X, -1);
                    writer.WriteFloat(p.Y, -1);
                    writer.WriteOperator(PdfTokens.CurveTo);
                }
            }
        }

        /// <summary>
        /// Clip backed by a GcPath; the rectangle constructor builds one closed four-corner figure.
        /// </summary>
        private class ClipRegion : IClipRegion, IDisposable
        {
            public GcPath Path;

            public ClipRegion(RectangleF bounds)
            {
                Path = new GcPath();
                Path.BeginFigure(new PointF(bounds.Left, bounds.Top));
                Path.AddLine(new PointF(bounds.Right, bounds.Top));
                Path.AddLine(new PointF(bounds.Right, bounds.Bottom));
                Path.AddLine(new PointF(bounds.Left, bounds.Bottom));
                Path.EndFigure(FigureEnd.Closed);
            }

            public ClipRegion(GcPath path)
            {
                Path = path;
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// A clip region paired with its serialized operators, which SyncContent writes unchanged.
        /// </summary>
        private class ClipEntry
        {
            public ClipRegion Clip;
            public byte[] Data;
        }

        /// <summary>
        /// Signature of the text-matrix builders stored in fGcTextRenderTable.
        /// </summary>
        private delegate void GlyphDrawer(float x, float y, GlyphRun run);

        /// <summary>
        /// The two low bits choose the text-matrix builder, with Both equal to Horizontal |
        /// Vertical. BuildGlyphArray adds AdvanceChanged and PlacementChanged, which steer how
        /// DrawGlyphArray writes codes.
        /// </summary>
        [Flags]
        private enum GlyphFlags2
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            AdvanceChanged = 4,
            PlacementChanged = 8,
            Both = 3,
        }

        /// <summary>
        /// Remapped PDF glyph from the font writer, paired with the layout's glyph info.
        /// </summary>
        private struct GlyphEntry
        {
            public GrapeCity.Documents.OpenType.GlyphRun Glyph;
            public GlyphInfo Info;
        }

        /// <summary>
        /// Canvas description passed to ApplyCanvasState: Resolution2 in units per inch, Bounds in
        /// device units and Rotation in degrees.
        /// </summary>
        internal struct CanvasState
        {
            public float Resolution2;
            public RectangleF Bounds;
            public int Rotation;
        }
    }
}
