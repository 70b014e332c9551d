/*
 * Applies redaction annotations to the pages of a PDF document. ApplyRedactions groups each
 * annotation's quadrilaterals by page in 72 dpi device space, drops quads that are duplicated or
 * caught by the pruning test, and flattens the rest into one span list per page. CollectEdits then
 * walks the page's operator list and records one edit per hit operator, descending into form
 * XObjects. If every hit operator could be given an edit, ApplyEdits runs them in order and the
 * page content is rewritten. Otherwise the whole page is replaced by a rendered bitmap with the
 * spans filled. Overlays are drawn, and page annotations and form widgets that meet a span are
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.Font;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// The redaction utility.
    /// </summary>
    internal class RedactionEngine
    {
        /// <summary>
        /// Pairs one annotation with its quads on one page. ApplyRedactions fills the quads already
        /// moved into the page's 72 dpi device space, and its pruning pass may later remove some of
        /// them.
        /// </summary>
        private class RedactTarget
        {
            /// <summary>
            /// The redaction annotation.
            /// </summary>
            public RedactAnnotation Annotation;

            /// <summary>
            /// The Quadrilaterals to redact defined in a form page coordinate space.
            /// </summary>
            public List<Quadrilateral> Quads = new System.Collections.Generic.List<GrapeCity.Documents.Common.Quadrilateral>();
        }

        /// <summary>
        /// One entry of the flattened per-page span list. Each quad keeps its annotation so the
        /// fill color can be read per quad when pixels are painted.
        /// </summary>
        private class RedactQuad
        {
            /// <summary>
            /// The redaction annotation.
            /// </summary>
            public RedactAnnotation Annotation;

            /// <summary>
            /// The quadrilateral to redact.
            /// </summary>
            public Quadrilateral Quad;
        }

        /// <summary>
        /// Holds the state of one page across every phase of ApplyRedactions: building, pruning,
        /// flattening, collecting and then either applying edits or rendering as an image.
        /// </summary>
        private class PageRedaction
        {
            public Page Page;
            /// <summary>
            /// Built once per page at 72 dpi over the full render size. It is edited in place by
            /// the edits and then written back as the page's only content stream.
            /// </summary>
            public OperatorList Operators;
            /// <summary>
            /// Set from CollectEdits. When true, the page goes through RedactAsImage and Edits is
            /// never applied.
            /// </summary>
            public bool RenderAsImage;
            /// <summary>
            /// One entry per annotation that covers this page. Regions whose quads all get pruned
            /// are removed before spans are built.
            /// </summary>
            public List<RedactTarget> Regions = new System.Collections.Generic.List<RedactionEngine.RedactTarget>();
            /// <summary>
            /// Flattened from Regions after pruning, in region order and then quad order. Every hit
            /// test and every pixel fill on the page uses this list.
            /// </summary>
            public List<RedactQuad> Spans = new System.Collections.Generic.List<RedactionEngine.RedactQuad>();
            /// <summary>
            /// Added in ascending operator order by CollectEdits. ApplyEdits relies on that order
            /// when it shifts indices.
            /// </summary>
            public List<OperatorEdit> Edits = new System.Collections.Generic.List<RedactionEngine.OperatorEdit>();
        }

        /// <summary>
        /// One pending change to a single operator. ApplyTo reports how many operators it added or
        /// removed, so ApplyEdits can keep the indices of later edits valid.
        /// </summary>
        private abstract class OperatorEdit
        {
            /// <summary>
            /// Index into the operator list the edit was collected from: the page list, or a form's
            /// own list for nested edits. ApplyEdits moves it when an earlier edit changes the
            /// count.
            /// </summary>
            public int OperatorIndex;

            /// <summary>
            /// Applies the edit to the operator list.
            /// </summary>
            /// <param name="options">The settings.</param>
            /// <param name="operators">The operators.</param>
            /// <param name="spans">The redaction list.</param>
            /// <returns>The change of the operator count.</returns>
            public abstract int ApplyTo(RedactOptions options, OperatorList operators, IList<RedactQuad> spans);

            public OperatorEdit(int operatorIndex)
            {
                OperatorIndex = operatorIndex;
            }
        }

        /// <summary>
        /// Determines whether the specified rectangle overlaps one of the list.
        /// The list stores the redaction areas.
        /// </summary>
        /// <param name="spans">The redaction rects.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="precision">The precision.</param>
        /// <returns>
        /// 	<c>true</c> if the specified rect overlaps one of the list; otherwise, <c>false</c>.
        /// </returns>
        private static bool RectOverlapsAny(IList<RedactQuad> spans, RectangleF rect, float precision)
        {
            // Shrinks the tested rectangle by precision on every side before comparing. With
            // precision 0.5, the rect (10,10,4,4) becomes (10.5,10.5,3,3).
            rect.X += precision;
            rect.Y += precision;
            // A side no longer than twice the precision collapses to zero instead of going
            // negative. A width of 0.8 with precision 0.5 becomes 0, because 0.8 is not greater
            // than 1.
            if (rect.Width > precision * 2)
            {
                rect.Width -= precision * 2;
            }
            else
            {
                rect.Width = 0;
            }
            if (rect.Height > precision * 2)
            {
                rect.Height -= precision * 2;
            }
            else
            {
                rect.Height = 0;
            }
            // Returns true at the first span for which FloatComparer.q holds. Spans after it are
            // not tested.
            for (int i = 0; i < spans.Count; i++)
            {
                if (FloatComparer.q(spans[i].Quad, rect))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The mirror of RectOverlapsAny: here the rectangle grows by precision on every side. With
        /// precision 0.5, (10,10,4,4) becomes (9.5,9.5,5,5). ApplyRedactions uses it on page
        /// annotation rectangles.
        /// </summary>
        private static bool RectIntersectsAny(IList<RedactQuad> spans, RectangleF rect, float precision)
        {
            rect.Inflate(precision, precision);
            for (int i = 0; i < spans.Count; i++)
            {
                if (FloatComparer.s(spans[i].Quad, rect))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified quadrilateral overlaps one of the list.
        /// </summary>
        /// <param name="spans">The redaction areas.</param>
        /// <param name="quad">The quadrilateral.</param>
        /// <returns>
        /// 	<c>true</c> if the quadrilateral overlaps one of the list; otherwise, <c>false</c>.
        /// </returns>
        private static bool QuadIntersectsAny(IList<RedactQuad> spans, Quadrilateral quad)
        {
            // Stops at the first span for which FloatComparer.u holds with the quad. An empty span
            // list gives false.
            for (int i = 0; i < spans.Count; i++)
            {
               if (FloatComparer.u(spans[i].Quad, quad))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns intersected area of the specified list and quadrilateral.
        /// </summary>
        /// <param name="spans">The redaction areas.</param>
        /// <param name="quad">The quadrilateral.</param>
        /// <returns>
        /// Intersected area.
        /// </returns>
        private static float GetCoveredFraction(IList<RedactQuad> spans, Quadrilateral quad)
        {
            // Adds up BitFlags.z of each non-null FloatComparer.ah result, then divides by the
            // quad's own area. With pieces of 3 and 2 and a quad area of 20, the result is 0.25. A
            // span whose result is null adds nothing.
            var fArea = 0f;

            foreach (var item in spans)
            {
                PointF[] result = FloatComparer.ah(item.Quad, quad);

                if (result != null)
                {
                    fArea += BitFlags.z(result);
                }
            }

            return fArea / quad.GetArea();
        }

        /// <summary>
        /// For each quad, fills the quad with fillColor. When text is given, it also lays the text
        /// out on one unwrapped line, sized to the quad's bounding rectangle and clipped to the
        /// quad's outline. Text is either tiled over the whole rectangle or placed once by
        /// justification.
        /// </summary>
        public static void DrawOverlayText(GcGraphics graphics, IList<Quadrilateral> quads, Color fillColor, string text, Font font, float fontSize, Color textColor, bool repeat, VariableTextJustification justification)
        {
            for (int j = 0; j < quads.Count; j++)
            {
                var quad = quads[j];
                RectangleF rect = quad.ToRect();
                graphics.FillPolygon(quad, fillColor);
                if (!string.IsNullOrEmpty(text))
                {
                    // The clip path traces A, B, C, D and closes. Text that spills past a
                    // non-rectangular quad or past the bounding rect is cut off.
                    using (IPath clipPath = graphics.CreatePath())
                    {
                        clipPath.BeginFigure(quad.A);
                        clipPath.AddLine(quad.B);
                        clipPath.AddLine(quad.C);
                        clipPath.AddLine(quad.D);
                        clipPath.EndFigure(FigureEnd.Closed);

                        using (graphics.PushClip(clipPath))
                        {
                            TextLayout layout = graphics.CreateTextLayout();
                            layout.WrapMode = WrapMode.NoWrap;
                            layout.MaxWidth = rect.Width;
                            layout.MaxHeight = rect.Height;
                            layout.DefaultFormat.Font = font;
                            layout.DefaultFormat.ForeColor = textColor;
                            layout.Append(text);
                            // A size of zero or less starts from size 1 and scale 1, and hands the
                            // layout to TextLayoutHelper.f instead of calling PerformLayout with a
                            // fixed size.
                            if (fontSize <= 0f)
                            {
                                layout.DefaultFormat.FontSize = 1f;
                                layout.FontScaleFactor = 1f;
                                TextLayoutHelper.f(layout);
                            }
                            else
                            {
                                layout.DefaultFormat.FontSize = fontSize;
                                layout.PerformLayout(true);
                            }

                            float x;

                            // Tiling starts at the top-left and always draws at least one copy per
                            // row and one row. A new copy starts only while x is below Right minus
                            // the copy width. With X=0, Right=100 and a width of 30, copies go at
                            // 0, 30 and 60, and the loop stops at 90.
                            if (repeat)
                            {
                                float y = rect.Y;

                                do
                                {
                                    x = rect.X;

                                    do
                                    {
                                        graphics.DrawTextLayout(layout, new PointF(x, y));
                                        x += layout.ContentWidth;
                                    }
                                    while (x < rect.Right - layout.ContentWidth);

                                    // Rows advance by the laid-out content height and follow the
                                    // same rule against Bottom. The clip trims any copy that
                                    // overhangs.
                                    y += layout.ContentHeight;
                                }
                                while (y < rect.Bottom - layout.ContentHeight);
                            }
                            else
                            {
                                // Only the horizontal position depends on justification; the text
                                // always starts at the rect's top. For Centered with X=10,
                                // Width=100 and ContentWidth=40, x is 10 + 30 = 40.
                                switch (justification)
                                {
                                    case VariableTextJustification.Centered:
                                        x = rect.X + ((rect.Width - layout.ContentWidth) / 2);
                                        break;
                                    case VariableTextJustification.RightJustified:
                                        x = rect.Right - layout.ContentWidth;
                                        break;
                                    default:
                                        x = rect.Left;
                                        break;
                                }

                                graphics.DrawTextLayout(layout, new PointF(x, rect.Y));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws one annotation's overlay. A present overlay appearance stream is drawn once over
        /// the annotation rect mapped to device space, and the quads are ignored in that branch.
        /// Otherwise the text overlay is drawn over each quad.
        /// </summary>
        private static void DrawOverlay(Page page, GcGraphics graphics, RedactAnnotation annotation, IList<Quadrilateral> quads)
        {
            GrapeCity.Documents.Pdf.Graphics.FormXObject overlayAppearanceStream = annotation.OverlayAppearanceStream;
            Matrix3x2 matrix;
            RectangleF viewport;

            if (overlayAppearanceStream != null)
            {
                // The matrix and viewport use the target graphics' resolution, so the stream lands
                // in the same place whether it draws onto the page graphics or another surface.
                matrix = page.GetUserToDeviceMatrix(graphics.Resolution, graphics.Resolution, false);
                viewport = DocumentUtils.PageToDeviceRect(annotation.Page, annotation.Rect);
                overlayAppearanceStream.h(graphics, viewport, null, matrix, page.ResourceDictionary, null, ContentDefaults.b);
            }
            else
            {
                GrapeCity.Documents.Pdf.Annotations.DefaultAppearance overlayAppearance = annotation.OverlayAppearance;
                Font da;
                float fontSize;
                Color textColor;
                // Font, size and color come out of overlayAppearance.e, which is passed
                // FontDefaults.q, 0 and black. If the size that comes back is zero or less,
                // DrawOverlayText takes its size-1 path.
                overlayAppearance.e(out da, out fontSize, out textColor, FontDefaults.q, 0f, Color.Black, true);
                DrawOverlayText(graphics, quads, annotation.OverlayFillColor, annotation.OverlayText, da, fontSize, textColor, annotation.OverlayTextRepeat, annotation.Justification);
            }
        }

        /// <summary>
        /// Fallback for pages whose content cannot be edited operator by operator. It renders the
        /// page to a bitmap and paints every span in its fill color. It then throws away the page
        /// content, puts the bitmap back as the only drawing, and draws the overlays on top.
        /// </summary>
        private static void RedactAsImage(PageRedaction redaction, RedactOptions options)
        {
            GrapeCity.Documents.Pdf.RedactOptions.RenderOptionsDef renderOptions = options.RenderOptions;
            GcBitmap bitmap;
            GcBitmapGraphics bitmapGraphics;
            SizeF bitmapSize;
            redaction.Page.RenderBitmap(null, renderOptions.Zoom, renderOptions.BackColor, renderOptions.Resolution, false, false, renderOptions.UseRenderingCache, renderOptions.UseGlyphBitmapCache, renderOptions.EnableFontHinting, renderOptions.AllowFontSbits, true, renderOptions.InterpolationMode, out bitmap, out bitmapGraphics, out bitmapSize);
            // scale corrects for any difference between the bitmap's pixel size and the page's
            // render size at the bitmap resolution.
            SizeF renderSize = redaction.Page.GetRenderSize(bitmapGraphics.Resolution, bitmapGraphics.Resolution);
            Matrix3x2 scale = Matrix3x2.Identity;
            scale.M11 = bitmapSize.Width / renderSize.Width;
            scale.M22 = bitmapSize.Height / renderSize.Height;
            Matrix3x2 transform = scale;
            // The extra Resolution/72 factor maps the spans' 72 dpi coordinates onto bitmap
            // pixels. At 144 dpi with scale 1, M11 becomes 2, so a span corner at x=100 is filled
            // at pixel 200.
            transform.M11 *= bitmapGraphics.Resolution / 72f;
            transform.M22 *= bitmapGraphics.Resolution / 72f;
            bitmapGraphics.Transform = transform;

            for (int i = 0; i < redaction.Spans.Count; i++)
            {
                bitmapGraphics.FillPolygon(redaction.Spans[i].Quad, redaction.Spans[i].Annotation.OverlayFillColor);
            }

            // The bitmap graphics is disposed once the fills are done, before the bitmap is drawn
            // back onto the page.
            bitmapGraphics.Dispose();
            // From here the original operators are gone, so text and vector content under the
            // spans survives only as the filled pixels.
            redaction.Page.ContentStreams.Clear();
            redaction.Page.ResourceDictionary.d();
            GrapeCity.Documents.Pdf.EldeRaGraphics graphics = redaction.Page.Graphics;
            SizeF pageSize = redaction.Page.GetRenderSize(graphics.Resolution, graphics.Resolution);
            // Drawn over the full page size at page resolution with StretchImage, so the bitmap
            // covers the page whatever its pixel size.
            graphics.DrawImage(bitmap, new RectangleF(0f, 0f, pageSize.Width, pageSize.Height), null, ImageAlign.StretchImage, 1f);

            // Overlays are drawn after the image so they sit above the rasterized content.
            foreach (var region in redaction.Regions)
            {
                DrawOverlay(redaction.Page, graphics, region.Annotation, region.Quads);
            }
        }

        /// <summary>
        /// Walks the operators in order and records an edit for each visual operator whose bounds
        /// meet a span. It returns true as soon as one hit operator cannot be handled by an edit,
        /// which tells the caller to rasterize the page. Edits are added in ascending index order,
        /// and a nested form's edits use the form's own indices.
        /// </summary>
        private static bool CollectEdits(OperatorList operators, List<RedactQuad> spans, List<OperatorEdit> edits, PageResources resources, RedactOptions options)
        {
            // Operators that are not IVisualOperator, or whose bounds are null, are never edited.
            for (int i = 0; i < operators.Count; i++)
            {
                var operatorBase = operators[i];

                var visualOperator = operatorBase as IVisualOperator;

                if (visualOperator != null)
                {
                    var bounds = visualOperator.GetBounds();

                    if (bounds.HasValue)
                    {
                        // First tier: bounds that still meet a span after shrinking by the
                        // precision. Images here become placeholder edits; everything else, and
                        // any image whose matrix cannot be inverted, is neutralized.
                        if (RectOverlapsAny(spans, bounds.Value, options.Precision))
                        {
                            if (operatorBase is DoImage coveredImage)
                            {
                                Matrix3x2 imageMatrix = coveredImage.Matrix;
                                // The image matrix is combined with ContentInterpreterBase.p and
                                // inverted. The image edits later carry the 72 dpi span quads
                                // through this inverse and scale by the pixel size, which puts the
                                // spans in image pixel space.
                                imageMatrix = Matrix3x2.Multiply(ContentInterpreterBase.p, imageMatrix);

                                if (Matrix3x2.Invert(imageMatrix, out imageMatrix))
                                {
                                    edits.Add(new ImageXObjectEdit(i, imageMatrix, resources, true));
                                    // Skips the neutralize fallback below. Only when inversion
                                    // fails does a covered image reach NeutralizeOperatorEdit.
                                    continue;
                                }
                            }
                            else if (operatorBase is DoImageWrapper coveredWrapper)
                            {
                                Matrix3x2 wrapperMatrix = coveredWrapper.Matrix;
                                wrapperMatrix = Matrix3x2.Multiply(ContentInterpreterBase.p, wrapperMatrix);

                                if (Matrix3x2.Invert(wrapperMatrix, out wrapperMatrix))
                                {
                                    edits.Add(new ImageWrapperEdit(i, wrapperMatrix, resources, true));
                                    continue;
                                }
                            }

                            edits.Add(new NeutralizeOperatorEdit(i));
                        }
                        else if (QuadIntersectsAny(spans, (Quadrilateral)bounds.Value))
                        {
                            if (operatorBase is ShowTextBase)
                            {
                                edits.Add(new RedactTextOperatorEdit(i));
                            }
                            else if (operatorBase is DoFormXObject doForm)
                            {
                                // The nested edits are collected against the form's own operator
                                // list, so their indices are relative to that list, not the
                                // page's.
                                List<OperatorEdit> nestedEdits = new System.Collections.Generic.List<RedactionEngine.OperatorEdit>();
                                PageResources formResources = doForm.FormXObject.bi_;

                                // A form whose bi_ is null falls back to the resources of its
                                // parent.
                                if (formResources == null)
                                {
                                    formResources = resources;
                                }

                                bool renderAsImage = CollectEdits(doForm.Operators, spans, nestedEdits, formResources, options);

                                // A rasterize request from any depth of nested forms ends
                                // collection for the whole page. Edits collected so far are left
                                // unused.
                                if (renderAsImage)
                                {
                                    return true;
                                }

                                // The form edit keeps the parent resources because the rewritten
                                // form is registered there under a new name.
                                edits.Add(new FormXObjectEdit(i, nestedEdits, resources));
                            }
                            else if (operatorBase is DoImage doImage)
                            {
                                // A 1×1 image gets no pixel painting and is neutralized instead.
                                if (doImage.Image2.Width == 1 && doImage.Image2.Height == 1)
                                {
                                    edits.Add(new NeutralizeOperatorEdit(i));
                                }
                                else
                                {
                                    Matrix3x2 imageMatrix = doImage.Matrix;
                                    imageMatrix = Matrix3x2.Multiply(ContentInterpreterBase.p, imageMatrix);

                                    if (Matrix3x2.Invert(imageMatrix, out imageMatrix))
                                    {
                                        edits.Add(new ImageXObjectEdit(i, imageMatrix, resources, false));
                                    }
                                    else
                                    {
                                        // A partly covered image whose matrix cannot be inverted
                                        // cannot be painted in pixel space, so the page is
                                        // rasterized.
                                        return true;
                                    }
                                }
                            }
                            else if (operatorBase is DoImageWrapper doImageWrapper)
                            {
                                if (doImageWrapper.ImageHandler.Width == 1 && doImageWrapper.ImageHandler.Height == 1)
                                {
                                    edits.Add(new NeutralizeOperatorEdit(i));
                                }
                                else
                                {
                                    Matrix3x2 wrapperMatrix = doImageWrapper.Matrix;
                                    wrapperMatrix = Matrix3x2.Multiply(ContentInterpreterBase.p, wrapperMatrix);

                                    if (Matrix3x2.Invert(wrapperMatrix, out wrapperMatrix))
                                    {
                                        edits.Add(new ImageWrapperEdit(i, wrapperMatrix, resources, false));
                                    }
                                    else
                                    {
                                        return true;
                                    }
                                }
                            }
                            else if (operatorBase is InlineImage inlineImage)
                            {
                                if (inlineImage.ImageData.Width == 1 && inlineImage.ImageData.Height == 1)
                                {
                                    edits.Add(new NeutralizeOperatorEdit(i));
                                }
                                else
                                {
                                    Matrix3x2 inlineMatrix = inlineImage.Matrix;
                                    inlineMatrix = Matrix3x2.Multiply(ContentInterpreterBase.p, inlineMatrix);

                                    if (Matrix3x2.Invert(inlineMatrix, out inlineMatrix))
                                    {
                                        edits.Add(new InlineImageEdit(i, inlineMatrix, resources));
                                    }
                                    else
                                    {
                                        return true;
                                    }
                                }
                            }
                            else if (operatorBase is VisualPathOperator pathOperator && pathOperator.IsTilePatternUsed)
                            {
                                // A path painted with a tiling pattern that meets a span cannot be
                                // edited, so the page is rasterized.
                                return true;
                            }
                        }
                    }
                }
            }

            // Every hit operator on this list received an edit.
            return false;
        }

        /// <summary>
        /// Recalculate offsets and remove failed operators.
        /// </summary>
        /// <param name="operators">The operators.</param>
        /// <param name="edits">The edits.</param>
        /// <param name="spans">The redaction list.</param>
        /// <param name="options">The settings.</param>
        private static void ApplyEdits(OperatorList operators, List<OperatorEdit> edits, IList<RedactQuad> spans, RedactOptions options)
        {
            // Runs the edits one at a time in collection order. Because each edit only inserts
            // after or removes at its own index, shifting the edits that follow by the returned
            // delta keeps their indices right.
            for (int i = 0; i < edits.Count; i++)
            {
                OperatorEdit edit = edits[i];
                int delta = edit.ApplyTo(options, operators, spans);

                if (delta != 0)
                {
                    // With edits at 3 and 7, removing operator 3 (delta -1) moves the second edit
                    // to 6. Inserting after operator 3 (delta +1) moves it to 8.
                    for (int j = i + 1; j < edits.Count; j++)
                    {
                        edits[j].OperatorIndex += delta;
                    }
                }
            }
        }

        /// <summary>
        /// The main function.
        /// </summary>
        /// <param name="annotations">The redact annotations to apply.</param>
        /// <param name="options">The settings.</param>
        public static void ApplyRedactions(IList<RedactAnnotation> annotations, RedactOptions options)
        {
            // The document is read from the first annotation, so the list must not be empty and is
            // treated as belonging to one document.
            GrapeCity.Documents.Pdf.EldeRaDocument doc = annotations[0].Doc;
            // Keyed by page so that every annotation touching a page shares one operator list and
            // one span list for it.
            Dictionary<Page, PageRedaction> redactions = new System.Collections.Generic.Dictionary<GrapeCity.Documents.Pdf.Page, RedactionEngine.PageRedaction>();

            //fill up dictionary
            foreach (RedactAnnotation annotation in annotations)
            {
                foreach (Page page in annotation.Pages)
                {
                    if (!redactions.TryGetValue(page, out PageRedaction redaction))
                    {
                        redaction = new PageRedaction
                        {
                            Page = page
                        };
                        // The operator list is built only the first time a page is seen, at 72 dpi
                        // over the page's full render size. The span quads below are moved into
                        // the same space.
                        SizeF renderSize = page.GetRenderSize(72, 72);
                        redaction.Operators = OperatorList.Build(page, new RectangleF(0f, 0f, renderSize.Width, renderSize.Height), 72, 72, options.IgnoreUnreadableObjects);
                        redactions.Add(page, redaction);
                    }

                    Matrix3x2 matrix = page.GetUserToDeviceMatrix(72f, 72f, false);
                    RedactTarget target = new RedactTarget();
                    target.Annotation = annotation;
                    var area = annotation.PdfArea;

                    // A non-empty PdfArea contributes one quad per entry. Otherwise the whole
                    // PdfRect becomes a single quad.
                    if (area != null && area.Count > 0)
                    {
                        for (int i = 0; i < area.Count; i++)
                        {
                            Quadrilateral quad = area[i];
                            quad = Extensions.Transform(matrix, quad);
                            target.Quads.Add(quad);
                        }
                    }
                    else
                    {
                        Quadrilateral rectQuad = new Quadrilateral(annotation.PdfRect);
                        rectQuad = Extensions.Transform(matrix, rectQuad);
                        target.Quads.Add(rectQuad);
                    }

                    redaction.Regions.Add(target);
                }
            }

            //remove exceeding redaction area
            foreach (PageRedaction redaction in redactions.Values)
            {
                // Removes quads that repeat or are caught by another quad. Each quad is checked
                // against the later quads of its own region and then against every quad of later
                // regions. PruneCoveredQuads may drop entries from those lists, and a false result
                // drops the current quad.
                for (int regionIndex = 0; regionIndex < redaction.Regions.Count; regionIndex++)
                {
                    RedactTarget region = redaction.Regions[regionIndex];

                    for (int quadIndex = 0; quadIndex < region.Quads.Count; quadIndex++)
                    {
                        Quadrilateral quad = region.Quads[quadIndex];
                        // Only indices after quadIndex are searched, so removals inside the call
                        // never shift quads this loop still has to visit.
                        bool remove = !PruneCoveredQuads(quad, region.Quads, quadIndex + 1);

                        if (!remove)
                        {
                            // The scan of later regions stops at the first region that reports the
                            // quad as caught.
                            for (int other = regionIndex + 1; other < redaction.Regions.Count && !remove; other++)
                            {
                                remove = !PruneCoveredQuads(quad, redaction.Regions[other].Quads, 0);
                            }
                        }

                        if (remove)
                        {
                            region.Quads.RemoveAt(quadIndex);
                            // Steps back so the quad that slid into this slot is checked next.
                            quadIndex--;
                        }
                    }
                }

                //delete regions without redaction areas
                for (int regionIndex = redaction.Regions.Count - 1; regionIndex >= 0; regionIndex--)
                {
                    if (redaction.Regions[regionIndex].Quads.Count <= 0)
                    {
                        redaction.Regions.RemoveAt(regionIndex);
                    }
                }
            }

            //regions
            foreach (PageRedaction redaction in redactions.Values)
            {
                foreach (RedactTarget region in redaction.Regions)
                {
                    for (int quadIndex = 0; quadIndex < region.Quads.Count; quadIndex++)
                    {
                        // Each surviving quad becomes a span tagged with its annotation. These
                        // spans are what every later test and fill uses.
                        redaction.Spans.Add(new RedactionEngine.RedactQuad
                        {
                            Annotation = region.Annotation,
                            Quad = region.Quads[quadIndex]
                        });
                    }
                }
            }

            foreach (PageRedaction redaction in redactions.Values)
            {
                // All pages are collected before any page is changed. Each page starts from its
                // own resource dictionary.
                redaction.RenderAsImage = CollectEdits(redaction.Operators, redaction.Spans, redaction.Edits, redaction.Page.ResourceDictionary, options);
            }

            foreach (PageRedaction redaction in redactions.Values)
            {
                if (redaction.RenderAsImage)
                {
                    RedactAsImage(redaction, options);
                }
                else
                {
                    // Edits change the operator list in place. The list is then written operator
                    // by operator, through jb, into a new memory stream.
                    ApplyEdits(redaction.Operators, redaction.Edits, redaction.Spans, options);
                    MemoryStream contentStream = new System.IO.MemoryStream();
                    ContentWriter writer = new ContentWriter(redaction.Page.Doc, contentStream, null, false);
                    for (int i = 0; i < redaction.Operators.Count; i++)
                    {
                        redaction.Operators[i].jb(writer);
                    }

                    // All existing content streams are replaced by one stream holding the edited
                    // operators.
                    redaction.Page.ContentStreams.Clear();
                    PageContentStream pageContentStream = redaction.Page.ContentStreams.Add();
                    pageContentStream.SetContent(contentStream, false);
                    GrapeCity.Documents.Pdf.EldeRaGraphics graphics = redaction.Page.Graphics;

                    // Overlays are drawn through the page's Graphics after the new content is set.
                    foreach (RedactTarget region in redaction.Regions)
                    {
                        DrawOverlay(redaction.Page, graphics, region.Annotation, region.Quads);
                    }
                }
            }

            // Runs only after every page has been rewritten, and empties each annotation's Pages
            // collection.
            foreach (RedactAnnotation annotation in annotations)
            {
                annotation.Pages.Clear();
            }

            //handle redact annotations
            foreach (PageRedaction redaction in redactions.Values)
            {
                // Walks the page's annotations backwards so RemoveAt does not skip entries. Any
                // annotation whose Rect meets a span, after growing by the precision, is removed.
                for (int i = redaction.Page.Annotations.Count - 1; i >= 0; i--)
                {
                    AnnotationBase pageAnnotation = redaction.Page.Annotations[i];

                    if (RectIntersectsAny(redaction.Spans, pageAnnotation.Rect, options.Precision))
                    {
                        redaction.Page.Annotations.RemoveAt(i);
                        var widgetAnnotation = pageAnnotation as GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation;

                        if (widgetAnnotation != null)
                        {
                            Field field = widgetAnnotation.Field;

                            if (field != null)
                            {
                                // A removed widget is also taken off its field. A field left with
                                // no widgets is removed from the document's AcroForm.
                                field.Widgets.Remove(widgetAnnotation);

                                if (field.Widgets.Count <= 0)
                                {
                                    doc.AcroForm.Fields.Remove(field);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prunes the list of quadrilaterals against the specified quadrilateral.
        /// </summary>
        /// <param name="quad">The quadrilateral.</param>
        /// <param name="quads">List of the quadrilaterals.</param>
        /// <param name="startIndex">The first index of the list to check.</param>
        /// <returns>
        /// 	<c>false</c> if the specified quadrilateral lies within one of the list; otherwise, <c>true</c>.
        /// </returns>
        internal static bool PruneCoveredQuads(Quadrilateral quad, List<Quadrilateral> quads, int startIndex)
		{
			// Scans from the end down to startIndex so RemoveAt never shifts an unchecked entry.
			// When FloatComparer.w(quad, other) holds, or the two are equal, other is dropped and
			// the caller's quad is kept. When only FloatComparer.w(other, quad) holds, the scan
			// stops with false, and removals already made stay in effect.
			for (int i = quads.Count - 1; i >= startIndex; i--)
			{
				var other = quads[i];

                if (FloatComparer.w(quad, other) || quad == other)
                {
                    quads.RemoveAt(i);
				}
				else if (FloatComparer.w(other, quad))
				{
					return false;
				}
			}

			return true;
		}

        /// <summary>
        /// Blanks a whole operator. Paths and the two ShowText kinds keep their slot in the list,
        /// so the count is unchanged. Any other operator is removed.
        /// </summary>
        private class NeutralizeOperatorEdit : OperatorEdit
        {
            public NeutralizeOperatorEdit(int operatorIndex) : base(operatorIndex)
            {
            }

            public override int ApplyTo(RedactOptions options, OperatorList operators, IList<RedactQuad> spans)
            {
                OperatorBase operatorBase = operators[OperatorIndex];
                var pathOperator = operatorBase as VisualPathOperator;

                if (pathOperator != null)
                {
                    // The path becomes a ClosePath built from the same operators, bounds
                    // calculator and paint state. Only the painting operator is swapped, and the
                    // index is kept.
                    operators[OperatorIndex] = new ClosePath(pathOperator.Operators, pathOperator.BoundsCalculator, pathOperator.PaintState);
                    return 0;
                }

                var showText1 = operatorBase as ShowText1;

                if (showText1 != null)
                {
                    // The text operator stays in place with its glyph runs cleared and Text.a()
                    // called. Nothing is removed.
                    showText1.Font.Clear();
                    showText1.Text.a();
                    return 0;
                }

                var showText2 = operatorBase as ShowText2;

                if (showText2 != null)
                {
                    showText2.Font.Clear();
                    showText2.Text.a();
                    return 0;
                }

                // The only branch that shrinks the list, reported as -1.
                operators.RemoveAt(OperatorIndex);
                return -1;
            }
        }

        /// <summary>
        /// Rewrites a partly covered text operator. Each stretch of glyph runs covered by at least
        /// MinCoveredFraction collapses into one glyph-less run of the same total width. The
        /// remaining glyphs keep their positions.
        /// </summary>
        private class RedactTextOperatorEdit : OperatorEdit
        {
            /// <summary>
            /// A run whose covered fraction is 0.05 or more is removed. With a run area of 10, a
            /// covered area of 0.4 (0.04) keeps it and 0.6 (0.06) removes it.
            /// </summary>
            private const float MinCoveredFraction = 0.05f;

            /// <summary>
            /// This buffer is shared by all instances on the same thread.
            /// </summary>
            [ThreadStatic]
            private static ByteList ByteBuffer;

            public RedactTextOperatorEdit(int operatorIndex) : base(operatorIndex)
            {
            }

            public override int ApplyTo(RedactOptions options, OperatorList operators, IList<RedactQuad> spans)
            {
                var showText = (ShowTextBase)operators[OperatorIndex];
                GlyphRunSequence runs = showText.Font;
                // newRuns starts from showText.Font.cc(). The uncovered runs and the gap runs are
                // appended to it in original order.
                GlyphRunSequence newRuns = showText.Font.cc();
                int index = 0;
                bool changed = false;

                while (index < runs.Count)
                {
                    // Copies runs until one reaches the threshold. runs.cd gives the quadrilateral
                    // tested for each run.
                    while (index < runs.Count && GetCoveredFraction(spans, runs.cd(index)) < MinCoveredFraction)
                    {
                        newRuns.Add(runs[index]);
                        index++;
                    }

                    int start = index;

                    if (start < runs.Count)
                    {
                        // The do loop always takes the run at start, which is known to be covered,
                        // then extends over the consecutive covered runs.
                        do
                        {
                            index++;
                        }
                        while (index < runs.Count && GetCoveredFraction(spans, runs.cd(index)) >= MinCoveredFraction);

                        // The gap keeps the summed a + b of the runs it replaces. Runs with (a, b)
                        // of (5, 1), (6, 0) and (4, 1) become one run with a = 17, so later glyphs
                        // do not shift.
                        float advance = 0f;

                        for (int i = start; i < index; i++)
                        {
                            advance += runs[i].a + runs[i].b;
                        }

                        // Only a is set, so the gap run's c stays at its default. The code below
                        // treats a run without c as a gap.
                        newRuns.Add(new GlyphRun2
                        {
                            a = advance
                        });
                        changed = true;
                    }
                }

                if (changed)
                {
                    // True when no run in newRuns has a c, so nothing visible would remain.
                    bool noGlyphs = newRuns.FirstOrDefault(_ => _.c != null) == null;

                    switch (noGlyphs)
                    {
                        // With nothing left, the ShowText kinds are emptied in place (0), and
                        // other text operators are removed (-1).
                        case true when showText is ShowText1 clearedText1:
                            clearedText1.Font.Clear();
                            clearedText1.Text.a();
                            return 0;

                        case true when showText is ShowText2 clearedText2:
                            clearedText2.Font.Clear();
                            clearedText2.Text.a();
                            return 0;

                        case true:
                            operators.RemoveAt(OperatorIndex);
                            return -1;

                        default:
                            // Builds a PDF text array. Consecutive glyph codes are packed into one
                            // string. Each gap first flushes the pending bytes, then adds a
                            // number.
                            PdfArray textArray = new GrapeCity.Documents.Pdf.Spec.PdfArray();
                            if (ByteBuffer == null)
                            {
                                ByteBuffer = new ByteList();
                            }
                            ByteBuffer.Clear();

                            foreach (GlyphRun2 run in newRuns)
                            {
                                if (run.c == null)
                                {
                                    if (ByteBuffer.Count > 0)
                                    {
                                        textArray.Add(new PdfString(ByteBuffer.Buffer, 0, ByteBuffer.Count));
                                        ByteBuffer.Clear();
                                    }

                                    // A gap is written as -a × 1000, so a = 0.5 gives -500. In a
                                    // PDF TJ array, a negative number moves the following glyphs
                                    // forward.
                                    textArray.Add(new PdfNumber(-run.a * 1000f));
                                }
                                else
                                {
                                    // The code is written high byte first, run.c.b bytes long. A
                                    // code of 258 with two bytes gives the bytes 1 then 2, with
                                    // the shift going 8 then 0.
                                    uint code = run.c.ark;
                                    int byteCount = run.c.b;
                                    int shift = 8 * (run.c.b - 1);

                                    for (int i = 0; i < byteCount; i++)
                                    {
                                        ByteBuffer.Add((byte)(code >> shift & 255u));
                                        shift -= 8;
                                    }
                                }
                            }

                            // Flushes bytes that follow the last gap.
                            if (ByteBuffer.Count > 0)
                            {
                                textArray.Add(new PdfString(ByteBuffer.Buffer, 0, ByteBuffer.Count));
                            }

                            // An operator that is already ShowTextGlyphPositioning is updated in
                            // place and the count is unchanged.
                            if (showText is ShowTextGlyphPositioning positioning)
                            {
                                positioning.Font = newRuns;
                                positioning.Text = textArray;
                            }
                            else
                            {
                                ShowTextGlyphPositioning newOperator = new ShowTextGlyphPositioning(
                                    newRuns, showText.GraphicsState, textArray);

                                // For the ShowText kinds, the original is emptied but kept and the
                                // new operator goes right after it, reported as +1. Any other text
                                // operator is replaced in its slot.
                                switch (showText)
                                {
                                    case ShowText1 showText1:
                                        showText1.Font.Clear();
                                        showText1.Text.a();
                                        operators.Insert(OperatorIndex + 1, newOperator);
                                        return 1;

                                    case ShowText2 showText2:
                                        showText2.Font.Clear();
                                        showText2.Text.a();
                                        operators.Insert(OperatorIndex + 1, newOperator);
                                        return 1;

                                    default:
                                        operators[OperatorIndex] = newOperator;
                                        break;
                                }
                            }

                            break;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Shared data for edits that paint over or replace image content.
        /// </summary>
        private abstract class ImageEditBase : OperatorEdit
        {
            /// <summary>
            /// The inverted image matrix from CollectEdits. Span quads passed through it are then
            /// scaled by the image's pixel width and height.
            /// </summary>
            public System.Numerics.Matrix3x2 Transform;
            /// <summary>
            /// The resources in which the image or form is named: the page's, or a nested form's
            /// when the image sits inside a form.
            /// </summary>
            public PageResources Resources;
            /// <summary>
            /// True when the image passed the shrunken-bounds test in CollectEdits. The image is
            /// then dropped entirely instead of painted.
            /// </summary>
            public bool UseFormPlaceholder;

            /// <summary>
            /// Initializes a new instance of the <see cref="ImageEditBase" /> class.
            /// </summary>
            /// <param name="operatorIndex">The operator index.</param>
            /// <param name="transform">The coordinate transformation matrix.</param>
            /// <param name="resources">The resources holding the image.</param>
            /// <param name="useFormPlaceholder">Whether the image is replaced with an empty form.</param>
            public ImageEditBase(int operatorIndex, System.Numerics.Matrix3x2 transform, PageResources resources, bool useFormPlaceholder) : base(operatorIndex)
            {
                this.Transform = transform;
                Resources = resources;
                this.UseFormPlaceholder = useFormPlaceholder;
            }
        }

        private class ImageXObjectEdit : ImageEditBase
        {
            public ImageXObjectEdit(int operatorIndex, System.Numerics.Matrix3x2 transform, PageResources resources, bool useFormPlaceholder) : base(operatorIndex, transform, resources, useFormPlaceholder)
            {
            }

            /// <summary>
            /// Either drops the image and hands a placeholder to the resources, or decodes it,
            /// paints every span onto the pixels and swaps in a new image handler. spans is
            /// non-empty here because the edit only exists after a span matched.
            /// </summary>
            public override int ApplyTo(RedactOptions options, OperatorList operators, IList<RedactQuad> spans)
            {
                DoImage doImage = (DoImage)operators[OperatorIndex];
                GrapeCity.Documents.Pdf.EldeRaDocument doc = spans[0].Annotation.Doc;
                PdfImageBase image = doImage.Image2;

                if (this.UseFormPlaceholder)
                {
                    // The placeholder is a one-byte form holding a space, with 1×1 bounds. It is
                    // passed to Resources.k.k under the image's XObject name, and the drawing
                    // operator itself is removed (-1).
                    FormXObject formXObject = new FormXObject(doc);
                    MemoryStream stream = new MemoryStream(new byte[] { (byte)' ' });
                    formXObject.Bounds = new RectangleF(0f, 0f, 1f, 1f);
                    formXObject.SetContent(stream, false);
                    this.Resources.k.k(doImage.XObjectName, formXObject);
                    operators.RemoveAt(OperatorIndex);
                    return -1;
                }

                // fillColor comes out of GraphicsState.d and is passed to GetNativeImage together
                // with Transparent.
                doImage.GraphicsState.d(out Color fillColor);
                GcBitmap fillImage = null;

                try
                {
                    fillImage = image.GetNativeImage(fillColor, Color.Transparent);
                }
                catch
                {
                    // A decode failure is rethrown unless IgnoreUnreadableObjects is set. In that
                    // case fillImage stays null and the operator is removed below.
                    if (!options.IgnoreUnreadableObjects)
                    {
                        throw;
                    }
                }

                if (fillImage == null)
                {
                    operators.RemoveAt(OperatorIndex);
                    return -1;
                }

                using (GcBitmapGraphics bitmapGraphics = fillImage.CreateGraphics())
                {
                    // Every span on the page is painted, not only the ones that hit this image.
                    // After Transform, a point at (0.25, 0.5) in a 200×100 image is filled at
                    // pixel (50, 50).
                    for (int i = 0; i < spans.Count; i++)
                    {
                        RedactQuad span = spans[i];
                        Quadrilateral quad = ((Quadrilateral)Extensions.Transform(Transform, span.Quad));
                        quad.Multiply(fillImage.Width, fillImage.Height);
                        bitmapGraphics.FillPolygon(quad, span.Annotation.OverlayFillColor);
                    }
                }

                // The painted bitmap becomes a new image handler in the document. It is registered
                // under the old XObject name and also set on the operator, so the count stays the
                // same.
                PdfImageHandler imageHandler = new PdfImageHandler(doc.ImageHandlers, fillImage);
                doc.ImageHandlers.Add(imageHandler);
                Resources.k.k(doImage.XObjectName, imageHandler);
                doImage.Image2 = imageHandler;
                return 0;
            }
        }

        private class ImageWrapperEdit : ImageEditBase
        {
            public ImageWrapperEdit(int operatorIndex, System.Numerics.Matrix3x2 transform, PageResources resources, bool useFormPlaceholder) : base(operatorIndex, transform, resources, useFormPlaceholder)
            {
            }

            /// <summary>
            /// Same decision as ImageXObjectEdit, but the painted pixels go back into the existing
            /// handler. Every operator that uses the handler therefore shows the redacted image.
            /// </summary>
            public override int ApplyTo(RedactOptions options, OperatorList operators, IList<RedactQuad> spans)
            {
                DoImageWrapper doImageWrapper = (DoImageWrapper)operators[OperatorIndex];
                GrapeCity.Documents.Pdf.EldeRaDocument doc = spans[0].Annotation.Doc;
                PdfImageHandler handler = doImageWrapper.ImageHandler;

                if (this.UseFormPlaceholder)
                {
                    FormXObject formXObject = new FormXObject(doc);
                    MemoryStream stream = new MemoryStream(new byte[] { (byte)' ' });
                    formXObject.SetContent(stream, false);
                    formXObject.Bounds = new RectangleF(0f, 0f, 1f, 1f);
                    this.Resources.k.k(doImageWrapper.XObjectName, formXObject);
                    operators.RemoveAt(OperatorIndex);
                    return -1;
                }

                // The handler's image is only modified on a copy the code owns. An image that
                // cannot be converted is removed.
                GcBitmap bitmap = handler.Image.ToGcBitmap(out bool isOwnCopy);

                if (bitmap == null)
                {
                    operators.RemoveAt(OperatorIndex);
                    return -1;
                }

                // Paints a clone when the bitmap is not a private copy, so the bitmap the handler
                // still holds is not painted over before it is disposed.
                if (!isOwnCopy)
                {
                    bitmap = bitmap.Clone(false, false);
                }

                using (GcBitmapGraphics bitmapGraphics = bitmap.CreateGraphics())
                {
                    for (int i = 0; i < spans.Count; i++)
                    {
                        RedactQuad span = spans[i];
                        Quadrilateral quad = ((Quadrilateral)Extensions.Transform(Transform, span.Quad));
                        quad.Multiply(bitmap.Width, bitmap.Height);
                        bitmapGraphics.FillPolygon(quad, span.Annotation.OverlayFillColor);
                    }
                }

                // The handler's previous image is disposed before the painted bitmap takes its
                // place.
                handler.Image.Dispose();
                handler.Image = bitmap;
                return 0;
            }
        }

        private class InlineImageEdit : ImageEditBase
        {
            public InlineImageEdit(int operatorIndex, System.Numerics.Matrix3x2 transform, PageResources resources) : base(operatorIndex, transform, resources, false)
            {
            }

            /// <summary>
            /// Decodes the inline image, paints every span over it, and replaces the inline
            /// operator with a DoImage. The DoImage refers to a new named image in the resources,
            /// with the same graphics state, so the operator count is unchanged.
            /// </summary>
            public override int ApplyTo(RedactOptions options, OperatorList operators, IList<RedactQuad> spans)
            {
                InlineImage inlineImage = (InlineImage)operators[OperatorIndex];
                // The fill color comes from TryGetNonstrokeColor. Its return value is not checked.
                inlineImage.TryGetNonstrokeColor(out Color fillColor);
                GcBitmap fillImage = null;

                try
                {
                    fillImage = inlineImage.ImageData.GetNativeImage(fillColor, Color.Transparent);
                }
                catch
                {
                    // As with XObject images, a decode failure is rethrown unless
                    // IgnoreUnreadableObjects is set. Otherwise the operator is removed.
                    if (!options.IgnoreUnreadableObjects)
                    {
                        throw;
                    }
                }

                if (fillImage == null)
                {
                    operators.RemoveAt(OperatorIndex);
                    return -1;
                }

                using (GcBitmapGraphics bitmapGraphics = fillImage.CreateGraphics())
                {
                    for (int i = 0; i < spans.Count; i++)
                    {
                        RedactQuad span = spans[i];
                        Quadrilateral quad = ((Quadrilateral)Extensions.Transform(Transform, span.Quad));
                        quad.Multiply(fillImage.Width, fillImage.Height);
                        bitmapGraphics.FillPolygon(quad, span.Annotation.OverlayFillColor);
                    }
                }

                var doc = spans[0].Annotation.Doc;
                PdfImageHandler imageHandler = new PdfImageHandler(doc.ImageHandlers, fillImage);
                doc.ImageHandlers.Add(imageHandler);
                // Resources.j supplies the name under which the new handler is referenced by the
                // replacement operator.
                GrapeCity.Documents.Pdf.Spec.PdfName imageName = Resources.j(imageHandler);
                DoImage doImage = new DoImage(imageName, inlineImage.GraphicsState, imageHandler);
                operators[OperatorIndex] = doImage;
                return 0;
            }
        }

        /// <summary>
        /// Applies the nested edits to a form XObject's operators. The result is written into a new
        /// form named in the parent resources.
        /// </summary>
        private class FormXObjectEdit : OperatorEdit
        {
            public List<OperatorEdit> NestedEdits;
            public PageResources ParentResources;

            /// <summary>
            /// Initializes a new instance of the <see cref="FormXObjectEdit" /> class.
            /// </summary>
            /// <param name="operatorIndex">The operator index.</param>
            /// <param name="nestedEdits">The edits of the form content.</param>
            /// <param name="parentResources">The resources holding the form.</param>
            public FormXObjectEdit(int operatorIndex, List<OperatorEdit> nestedEdits, PageResources parentResources) : base(operatorIndex)
            {
                this.NestedEdits = nestedEdits;
                this.ParentResources = parentResources;
            }

            /// <summary>
            /// The nested edits run first, against the form's own operator list. Their indices were
            /// collected there, and the new form content is written from the edited list.
            /// </summary>
            public override int ApplyTo(RedactOptions options, OperatorList operators, IList<RedactQuad> spans)
            {
                DoFormXObject doFormXObject = (DoFormXObject)operators[OperatorIndex];
                RedactionEngine.ApplyEdits(doFormXObject.Operators, this.NestedEdits, spans, options);
                var sourceForm = doFormXObject.FormXObject;
                // The form returned by sourceForm.e() receives the rewritten content, serialized
                // operator by operator through jb.
                var formXObject = sourceForm.e();
                MemoryStream pdfStream = new MemoryStream();
                ContentWriter contentWriter = new ContentWriter(formXObject.Doc, pdfStream, null, false);

                for (int i = 0; i < doFormXObject.Operators.Count; i++)
                {
                    doFormXObject.Operators[i].jb(contentWriter);
                }

                formXObject.SetContent(pdfStream, true);
                // ParentResources.j supplies a name for the rewritten form. The drawing operator
                // is replaced by one with that name and the original graphics state, so the count
                // is unchanged.
                GrapeCity.Documents.Pdf.Spec.PdfName formName = this.ParentResources.j(formXObject);
                DoFormXObject newOperator = new DoFormXObject(formName, doFormXObject.GraphicsState, formXObject);
                operators[OperatorIndex] = newOperator;
                return 0;
            }
        }
    }
}
