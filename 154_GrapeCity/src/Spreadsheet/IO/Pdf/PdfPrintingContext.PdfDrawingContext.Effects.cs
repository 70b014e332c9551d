/*
 * Renders shape and text effects (inner shadow, soft edge, glow, outer shadow and reflection) into
 * off-screen GcBitmap images for PDF output, and also carries a few direct drawing calls.
 * CreateTextEffectBitmap rasterizes a text layout, uses HasEffects to pick one effect of each
 * kind, and then runs the effect builders in a fixed order. Each builder takes the composite built
 * so far and returns a new one. Two values are threaded through the builders by reference.
 * effectOffset is where the composite's top-left lies relative to the shape bitmap's origin, as
 * MergeBitmap reports through its out parameter. The shouldPaintOrigin flag tells the caller
 * whether the original text or shape must still be painted over the result. OuterShadowTransform
 * and OuterShadowMatrix build the affine transform that places, skews and scales an outer shadow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Numerics;
using GrapeCity.CalcEngine;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Spreadsheet.Imaging.Filters;
using GrapeCity.Drawing.Effects;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    using Color = System.Drawing.Color;
    using Drawing = GrapeCity.Drawing;
    using IDrawingContext = GrapeCity.Drawing.IDrawingContext;
    using IDrawingVisual = GrapeCity.Drawing.IDrawingVisual;
    using RectAlignment = GrapeCity.Drawing.RectAlignment;
    using GradientStop = GrapeCity.Documents.Drawing.GradientStop;

    partial class PdfPrintingContext
    {
        internal sealed partial class PdfDrawingContext : IDrawingContext
        {
            /// <summary>
            /// Works in 96-DPI bitmap units. Returns null with a zero offset when the element has
            /// no effects. Otherwise it returns the composite effect bitmap, and offset is where
            /// that bitmap goes relative to the shape's top-left: the text rectangle location, plus
            /// the layout margins, plus whatever offset the effects accumulated.
            /// </summary>
            private GcBitmap CreateTextEffectBitmap(PdfTextVisualElement pdfTextVisualElement, out Drawing.Point offset, out bool shouldPaintOriginText)
            {
                // Works on a clone, so zeroing the margins and redoing the layout below leave the
                // element's own layout untouched.
                var textLayout = pdfTextVisualElement.TextLayout.Clone(true, true);
                var shape = pdfTextVisualElement.PdfVisualShape.Shape;
                var bound = pdfTextVisualElement.PdfVisualShape.Bounds;
                // The bounds are moved to the origin so the evaluated text rectangle comes out
                // relative to the shape rather than to the page.
                bound.Location = new Drawing.Point();
                var textRect = shape.ShapeProperties._textRect.Evaluate(shape, ref bound);
                var loc = textRect.Location;
                // Margins are in device pixels and are converted to 96-DPI units. For example,
                // MarginLeft 20 at DpiX 192 adds 10 to the x position.
                loc.Offset(textLayout.MarginLeft * 96 / DpiX, textLayout.MarginTop * 96 / DpiY);
                // The margins now live in loc, so they are cleared to keep the rendered bitmap
                // tight around the text content.
                textLayout.MarginAll = 0;
                textLayout.PerformLayout(true);
                shouldPaintOriginText = true;
                if (HasEffects(pdfTextVisualElement.Effects, out var glowEffect, out var reflectionEffect, out var outerShadowEffect,
                    out var blurEffect, out var softEdgeEffect, out var innerShadowEffect, out var _))
                {
                    // Bitmap size uses the same DPI conversion as the margins and is truncated to
                    // whole pixels.
                    var shapeBitmapWidth = (int)(textLayout.ContentWidth * 96 / DpiX);
                    var shapeBitmapHeight = (int)(textLayout.ContentHeight * 96 / DpiY);
                    GcBitmap shapeBitmap = new GcBitmap(shapeBitmapWidth, shapeBitmapHeight, false);
                    shapeBitmap.Clear(Color.Transparent);
                    shapeBitmap.EnsureRendererCreated().DrawTextLayout(textLayout, 0, 0);
                    // The width and height are read back from the bitmap itself, so later steps
                    // use its real size.
                    shapeBitmapWidth = (int)shapeBitmap.Width;
                    shapeBitmapHeight = (int)shapeBitmap.Height;
                    GcBitmap effectBitmap = null;
                    // The offset starts at the text location, and the effect offsets are added to
                    // it at the end.
                    offset = loc;
                    var effectOffset = new Drawing.Point();
                    // The order matters. Inner shadow and soft edge replace the text body, glow
                    // and outer shadow are built around the composite, and reflection comes last
                    // so that it mirrors everything drawn before it.
                    if (innerShadowEffect != null)
                    {
                        effectBitmap = CreateInnerShadowBitmap(innerShadowEffect, shapeBitmap, 0, ref effectOffset, ref shouldPaintOriginText);
                    }
                    if (softEdgeEffect != null)
                    {
                        effectBitmap = CreateSoftEdgeBitmap(softEdgeEffect, effectBitmap, shapeBitmap, shapeBitmapWidth, shapeBitmapHeight, ref shouldPaintOriginText);
                    }
                    if (glowEffect != null)
                    {
                        effectBitmap = CreateGlowBitmap(glowEffect, shapeBitmap, effectBitmap, shapeBitmapWidth, shapeBitmapHeight, ref effectOffset, ref shouldPaintOriginText);
                    }
                    if (outerShadowEffect != null)
                    {
                        // isTextBlock is true and no shape is passed, so the outer shadow builder
                        // does not try to add text from a containing shape.
                        effectBitmap = CreateOuterShadowBitmap(outerShadowEffect, null, effectBitmap, shapeBitmap, shapeBitmapWidth, shapeBitmapHeight, true, ref effectOffset);
                    }
                    if (reflectionEffect != null)
                    {
                        effectBitmap = CreateRefectionBitmap(reflectionEffect, null, effectBitmap, shapeBitmap, shapeBitmapWidth, shapeBitmapHeight, new Drawing.Point(), ref effectOffset, ref shouldPaintOriginText);
                    }
                    // The effect offset is usually negative when effects spread above or to the
                    // left of the text, which moves the returned position up and left.
                    offset.Offset(effectOffset);
                    return effectBitmap;
                }
                offset = new Drawing.Point();
                return null;
            }
            
            /// <summary>
            /// Builds an inner shadow and always clears shouldPaintOriginShape, because the result
            /// already contains the shape body with the shadow inside it. The rotation argument, in
            /// degrees, is added to the effect's direction.
            /// </summary>
            private GcBitmap CreateInnerShadowBitmap(InnerShadowEffect innerShadowEffect, GcBitmap shapeBitmap, double rotation, ref Drawing.Point effectOffset, ref bool shouldPaintOriginShape)
            {
                int radius = (int)innerShadowEffect.Radius;

                #region Blur

                // Blurs the alpha channel of a copy and tints it with the shadow color to get a
                // soft colored silhouette.
                GcBitmap blurBitmap = shapeBitmap.Clone(false);
                var alpha = blurBitmap.ToGrayscaleBitmap(ColorChannel.Alpha, false);
                alpha.ApplyGaussianBlur(radius, GaussianBlurBorderMode.Default);
                Color color = _context.ConvertToGdiPlus(innerShadowEffect.Color);
                alpha.ToShadowBitmap(blurBitmap, color, 1, false);
                alpha.Dispose();
                #endregion

                #region Tiling
                // Both bitmaps sit at the origin, and effectOffset is overwritten with the offset
                // that MergeBitmap reports.
                var effectBitmap = MergeBitmap(shapeBitmap, blurBitmap, new Drawing.Point(0, 0), new Drawing.Point(0, 0), out effectOffset);
                blurBitmap = shapeBitmap.Clone(false);
                blurBitmap.ApplyEffect(GaussianBlurEffect.Get(radius, GaussianBlurBorderMode.Default));
                // The shadow is shifted against the effect direction. For example, Distance 4
                // (after zoom and DPI scaling) at Direction 45 with no rotation gives offx and
                // offy of about -2.83 each.
                var distance = innerShadowEffect.Distance * Utils.ZoomScaleIncludeDpi(this);
                var angle = (innerShadowEffect.Direction + rotation) * Math.PI / 180d;
                var offx = -distance * Math.Cos(angle);
                var offy = -distance * Math.Sin(angle);
                GcBitmap tilingBitmap = shapeBitmap.Clone(false);
                // The second argument is false, as for every other alpha extraction in this
                // file. The mask below keeps only what lies inside the shape.
                var tilingAlpha = tilingBitmap.ToGrayscaleBitmap(ColorChannel.Alpha, false);
                // The blurred shape copy is drawn shifted by that offset over the merged bitmap.
                effectBitmap.EnsureRendererCreated().DrawBitmap(blurBitmap, new RectangleF((float)offx, (float)offy, blurBitmap.Width, blurBitmap.Height), 1);
                // The alpha mask of the unblurred shape clips everything outside the shape, so the
                // shadow shows only inside its edges.
                effectBitmap.ApplyTransparencyMask(tilingAlpha);
                shouldPaintOriginShape = false;
                blurBitmap.Dispose();
                tilingBitmap.Dispose();
                #endregion
                return effectBitmap;
            }
            /// <summary>
            /// Builds a soft-edge version of the current composite, or of the plain shape if there
            /// is no composite yet. The mask comes from the shape's alpha after ApplyGlow is called
            /// with the negated radius and the radius. The output is always shapeWidth by
            /// shapeHeight at the origin and clears shouldPaintOriginShape. effectOffset is not
            /// changed.
            /// </summary>
            private GcBitmap CreateSoftEdgeBitmap(SoftEdgeEffect softEdgeEffect, GcBitmap effectBitmap, GcBitmap shapeBitmap, int shapeWidth, int shapeHeight, ref bool shouldPaintOriginShape)
            {
                int radius = (int)softEdgeEffect.Radius;
                // A copy of the shape on a transparent canvas of the given size is the source for
                // the alpha mask.
                GcBitmap radiusBitmap = new GcBitmap(shapeWidth, shapeHeight, false);
                radiusBitmap.Clear(Color.Transparent);
                BitmapRenderer radiusBitmapRenderer = radiusBitmap.EnsureRendererCreated();
                radiusBitmapRenderer.DrawBitmap(shapeBitmap, new RectangleF(0, 0, shapeWidth, shapeHeight), 1);
                var grayScaleBitmap = radiusBitmap.ToGrayscaleBitmap(ColorChannel.Alpha, false);
                grayScaleBitmap.ApplyGlow(-radius, radius);
                radiusBitmap.Dispose();
                // The canvas is recreated empty to hold the content that the mask will be applied
                // to.
                radiusBitmap = new GcBitmap(shapeWidth, shapeHeight, false);
                radiusBitmap.Clear(Color.Transparent);
                if (effectBitmap != null)
                {
                    // The previous composite is drawn into the shapeWidth by shapeHeight rectangle
                    // at the origin.
                    radiusBitmap.EnsureRendererCreated().DrawBitmap(effectBitmap, new RectangleF(0, 0, shapeWidth, shapeHeight), 1f);
                }
                else
                {
                    radiusBitmap.EnsureRendererCreated().DrawBitmap(shapeBitmap, new RectangleF(0, 0, shapeWidth, shapeHeight), 1f);
                }
                radiusBitmap.ApplyTransparencyMask(grayScaleBitmap);
                shouldPaintOriginShape = false;
                grayScaleBitmap.Dispose();
                return radiusBitmap;
            }
            /// <summary>
            /// Builds a glow around the shape on a canvas enlarged by radius on every side. For
            /// example, a 100x40 shape with radius 8 gets a 116x56 canvas.
            /// </summary>
            private GcBitmap CreateGlowBitmap(GlowEffect glowEffect, GcBitmap shapeBitmap, GcBitmap effectBitmap, int shapeWidth, int shapeHeight, ref Drawing.Point effectOffset, ref bool shouldPaintOriginShape)
            {
                int radius = (int)glowEffect.Radius;
                // The shape is passed as PNG data in a memory stream because this DrawImage
                // overload takes a stream.
                MemoryStream stream = new MemoryStream();
                shapeBitmap.SaveAsPng(stream);
                stream.Seek(0, SeekOrigin.Begin);
                GcBitmap glowBitmap = new GcBitmap(shapeWidth + (2 * radius), shapeHeight + (2 * radius), false);
                using (GcBitmapGraphics graphics = glowBitmap.CreateGraphics(Color.Transparent))
                {
                    var bounds = new Drawing.Rectangle(radius, radius, shapeWidth + radius, shapeHeight + radius);
                    graphics.DrawImage(stream, bounds, SizingMode.Fit);
                }
                GcBitmap radiusBitmap = glowBitmap;
                var grayScaleBitmap = radiusBitmap.ToGrayscaleBitmap(ColorChannel.Alpha, false);
                // Half the radius is passed for both ApplyGlow arguments.
                grayScaleBitmap.ApplyGlow(radius / 2, radius / 2);
                Color color = _context.ConvertToGdiPlus(glowEffect.Color);
                // Writes the glow-colored silhouette into radiusBitmap.
                grayScaleBitmap.ToShadowBitmap(radiusBitmap, color, 1, false);
                // The glow canvas starts radius pixels above and to the left of the shape, so the
                // offset moves by -radius on each axis.
                effectOffset.Offset(-radius, -radius);
                // When the original is still painted on top, the glow alone is enough. Otherwise
                // the body built by the inner shadow or soft edge step is merged onto the glow at
                // the current offset.
                if (shouldPaintOriginShape)
                {
                    effectBitmap = radiusBitmap;
                }
                else
                {
                    effectBitmap = MergeBitmap(radiusBitmap, effectBitmap, effectOffset, new Drawing.Point(), out effectOffset);
                }
                grayScaleBitmap.Dispose();
                return effectBitmap;
            }
            /// <summary>
            /// Builds an outer shadow. The composite's bounds are transformed, the composite is
            /// rasterized under that transform, its alpha is blurred and tinted, and the result is
            /// merged with the composite. Three preset shadows add a second, lighter copy.
            /// effectOffset is updated with every merge.
            /// </summary>
            private GcBitmap CreateOuterShadowBitmap(OuterShadowEffect outerShadowEffect, PdfVisualShape pdfGeometryDrawing, GcBitmap effectBitmap, GcBitmap shapeBitmap, int shapeWidth, int shapeHeight, bool isTextBlock, ref Drawing.Point effectOffset)
            {
                float radius = (float)outerShadowEffect.Radius;
                var effectRect = Drawing.Rectangle.Empty;
                var shapeBounds = Drawing.Rectangle.Empty;
                if (effectBitmap != null)
                {
                    shapeBounds.Width = effectBitmap.Width;
                    shapeBounds.Height = effectBitmap.Height;
                }
                else
                {
                    shapeBounds.Width = shapeBitmap.Width;
                    shapeBounds.Height = shapeBitmap.Height;
                }
                // For a non-text shape that carries text, the text content rectangle is unioned
                // into the bounds so the shadow also covers the text.
                if (pdfGeometryDrawing != null && !isTextBlock && pdfGeometryDrawing.PdfTextVisualElement != null)
                {
                    var rc = pdfGeometryDrawing.PdfTextVisualElement.TextLayout.ContentRectangle;
                    effectRect = new Drawing.Rectangle(rc.X, rc.Y, rc.Right, rc.Bottom);
                }
                if (!effectRect.IsEmpty)
                {
                    shapeBounds.Union(effectRect);
                }

                // When no shape is given, a default Rotation is passed.
                var translateMatrix = OuterShadowTransform(outerShadowEffect, shapeBounds, ZoomScale, pdfGeometryDrawing?.ThreeDRotation ?? new GrapeCity.Spreadsheet.Drawing.Rotation());
                // The bounds rectangle is pushed through the shadow transform to find how big the
                // shadow canvas must be after skew and scale.
                GraphicsPath path = new GraphicsPath(new IFigure[] { new RectangularFigure(ConvertToGdiPlus(shapeBounds)) });
                path = path.TransformPath(translateMatrix);
                var rcpath = path.GetBounds(Matrix3x2.Identity);
                var pts = path.Figures[0].TransformedPoints;
                GcBitmap shadowBaseBitmap = new GcBitmap((int)rcpath.Width, (int)rcpath.Height, false);
                shadowBaseBitmap.Clear(Color.Transparent);
                using (var graphics = shadowBaseBitmap.CreateGraphics())
                {
                    // The extra translation moves the transformed content so that its top-left,
                    // the smaller of the first corner and the bounds origin, lands at 0,0 in the
                    // canvas.
                    graphics.Transform = Matrix3x2.Multiply(translateMatrix, Matrix3x2.CreateTranslation(-Math.Min(pts[0].X, rcpath.X), -Math.Min(pts[0].Y, rcpath.Y)));
                    if (effectBitmap != null)
                    {
                        graphics.DrawImage(effectBitmap, new RectangleF(0, 0, effectBitmap.Width, effectBitmap.Height), null, ImageAlign.StretchImage);
                    }
                    else
                    {
                        graphics.DrawImage(shapeBitmap, new RectangleF(0, 0, shapeBitmap.Width, shapeBitmap.Height), null, ImageAlign.StretchImage);
                    }
                    if (pdfGeometryDrawing != null && !isTextBlock && pdfGeometryDrawing.PdfTextVisualElement != null)
                    {
                        // Text effects of the shape's text are drawn into the shadow base at their
                        // own offset, so the shadow includes them.
                        var textBitmap = CreateTextEffectBitmap(pdfGeometryDrawing.PdfTextVisualElement, out Drawing.Point offset, out _);
                        if (textBitmap != null)
                        {
                            shadowBaseBitmap.EnsureRendererCreated().DrawBitmap(textBitmap,
                                new RectangleF((float)offset.X, (float)offset.Y, textBitmap.Width, textBitmap.Height), 1);
                        }
                    }
                }
                // x and y are where the shadow canvas sits in shape coordinates, and they are
                // passed to MergeBitmap as its position.
                float x = (float)Math.Min(pts[0].X, rcpath.X);
                float y = (float)Math.Min(pts[0].Y, rcpath.Y);
                float blur = radius;

                #region Tiling
                var presetEffect = outerShadowEffect as PresetShadowEffect;
                // The clone is taken before blurring and tinting, so the second preset copy uses
                // the sharp silhouette.
                var tilingBitmap = presetEffect == null ? null : shadowBaseBitmap.Clone(false);
                var alpha = shadowBaseBitmap.ToGrayscaleBitmap(ColorChannel.Alpha, false);
                alpha.ApplyGaussianBlur((int)blur, GaussianBlurBorderMode.Default);
                Color color = _context.ConvertToGdiPlus(outerShadowEffect.Color);
                alpha.ToShadowBitmap(shadowBaseBitmap, color, 1, false);
                alpha.Dispose();
                effectBitmap = MergeBitmap(shadowBaseBitmap, effectBitmap, new Drawing.Point(x, y), effectOffset, out effectOffset);

                if (presetEffect != null)
                {
                    if (presetEffect.PresetShadow == PresetShadow.TopLeftDouble ||
                        presetEffect.PresetShadow == PresetShadow.InnerBox3D ||
                        presetEffect.PresetShadow == PresetShadow.OuterBox3D)
                    {
                        // The second copy is lighter: each channel gets 102 added, clamped at 255.
                        // R 50 becomes 152, and R 200 becomes 255.
                        var color1 = Color.FromArgb(color.A, Math.Min(color.R + 102, 255), Math.Min(color.G + 102, 255), Math.Min(color.B + 102, 255));
                        alpha = tilingBitmap.ToGrayscaleBitmap(ColorChannel.Alpha, false);
                        // A blur radius of 0 keeps this copy's edges hard.
                        alpha.ApplyGaussianBlur(0, GaussianBlurBorderMode.Default);
                        alpha.ToShadowBitmap(tilingBitmap, color1, 1, false);
                        alpha.Dispose();

                        // This offset uses the raw Distance without zoom scaling. Distance 10 at
                        // Direction 0 gives x = 10 and y = 0.
                        double distance = outerShadowEffect.Distance;
                        var angle1 = outerShadowEffect.Direction * Math.PI / 180.0;
                        x = (float)(distance * Math.Cos(angle1));
                        y = (float)(distance * Math.Sin(angle1));
                        double xx;
                        double yy;
                        // TopLeftDouble places the copy at (x, y). The 3D box presets place it at
                        // (-2x, -2y), for example (-20, 0) for the values above.
                        if (presetEffect.PresetShadow == PresetShadow.TopLeftDouble)
                        {
                            xx = x; yy = y;
                        }
                        else
                        {
                            xx = -2 * x; yy = -2 * y;
                        }
                        Drawing.Point offset;
                        effectBitmap = MergeBitmap(tilingBitmap, effectBitmap, new Drawing.Point(xx, yy), new Drawing.Point(), out offset);
                        // The offset from this merge is added to effectOffset.
                        effectOffset.Offset(offset.X, offset.Y);
                        tilingBitmap.Dispose();
                    }
                }
                #endregion
                shadowBaseBitmap.Dispose();
                return effectBitmap;
            }

            /// <summary>
            /// Builds a reflection. The composite is flipped vertically, faded with a gradient mask
            /// padded by radius, and merged below the shape at the given distance. For shapes, the
            /// text and its effects are drawn into the copy before flipping. bitmapOffset is the
            /// translation undone before the shape transform is applied.
            /// </summary>
            private GcBitmap CreateRefectionBitmap(ReflectionEffect reflectionEffect, PdfVisualShape pdfGeometryDrawing, GcBitmap effectBitmap, GcBitmap shapeBitmap, int shapeWidth, int shapeHeight, Drawing.Point bitmapOffset, ref Drawing.Point effectOffset, ref bool shouldPaintOriginShape)
            {
                double distance = reflectionEffect.Distance;
                var radius = (int)Math.Round(reflectionEffect.Radius, MidpointRounding.AwayFromZero);
                double startAlpha = reflectionEffect.StartAlpha;
                double startAlphaPosition = reflectionEffect.StartAlphaPosition;
                double endAlpha = reflectionEffect.EndAlpha;
                double endAlphaPosition = reflectionEffect.EndAlphaPosition;
                // The gradient runs from white, with StartAlpha opacity, at the top to black at
                // the bottom. Its stop list is then replaced by a single black stop at
                // EndAlphaPosition.
                Color color1 = Color.FromArgb((int)(255 * startAlpha), 255, 255, 255), color2 = Color.Black;
                LinearGradientBrush linearGradientBrush = new LinearGradientBrush(color1, new PointF(0.5f, 0), color2, new PointF(0.5f, 1));

                linearGradientBrush.GradientStops = new List<GradientStop>();
                linearGradientBrush.GradientStops.Add(new GradientStop(Color.Black, (float)endAlphaPosition));

                GcBitmap shapeFlipBitmap;
                double reflectTop = 0;
                if (effectBitmap != null)
                {
                    // If the caller would still paint the original shape, it is merged into the
                    // composite first, so the reflection mirrors the body together with its
                    // effects.
                    if (shouldPaintOriginShape)
                    {
                        effectBitmap = MergeBitmap(effectBitmap, shapeBitmap, effectOffset, new Drawing.Point(), out effectOffset);
                    }
                    shapeFlipBitmap = effectBitmap.Clone(false);
                    // reflectTop is how far the composite reaches below the shape's bottom. For
                    // example, a composite 120 high with a shape 100 high at effectOffset.Y -10
                    // gives 120 - 110 = 10.
                    reflectTop = effectBitmap.Height - (shapeBitmap.Height - effectOffset.Y); //get shadow or glow height
                }
                else
                {
                    shapeFlipBitmap = shapeBitmap.Clone(false);
                }
                if (pdfGeometryDrawing != null)
                {
                    var graphics = shapeFlipBitmap.CreateGraphics();
                    try
                    {
                        var width = (int)(pdfGeometryDrawing.Bounds.Width * 96 / DpiX);
                        var height = (int)(pdfGeometryDrawing.Bounds.Height * 96 / DpiY);

                        // Undoes bitmapOffset before applying the shape's rotation and flips, so
                        // the text lines up with the shape drawn in the copy.
                        graphics.Translate(-bitmapOffset.X, -bitmapOffset.Y);
                        TransformGraphics(graphics, new Drawing.Size(width, height), pdfGeometryDrawing.Rotation, pdfGeometryDrawing.FlipV, pdfGeometryDrawing.FlipH);
                        if (pdfGeometryDrawing.PdfTextVisualElement != null)
                        {
                            var textBitmap = CreateTextEffectBitmap(pdfGeometryDrawing.PdfTextVisualElement, out Drawing.Point offset, out _);
                            if (textBitmap != null)
                            {
                                // Positions are shifted by -effectOffset to turn shape coordinates
                                // into composite-bitmap coordinates.
                                graphics.DrawImage(textBitmap, new RectangleF((float)(offset.X - effectOffset.X), (float)(offset.Y - effectOffset.Y), textBitmap.Width, textBitmap.Height),
                                    null, ImageAlign.StretchImage, 1);
                            }
                            graphics.DrawTextLayout(pdfGeometryDrawing.PdfTextVisualElement.TextLayout, new PointF((float)-effectOffset.X, (float)-effectOffset.Y));
                        }
                    }
                    finally
                    {
                        if (graphics != null) ((IDisposable)graphics).Dispose();
                    }
                }
                // FlipRotate returns a new bitmap, and the variable is reassigned to the flipped
                // copy.
                shapeFlipBitmap = shapeFlipBitmap.FlipRotate(FlipRotateAction.FlipVertical);

                var reflectionBaseBitmap = new GcBitmap((int)(shapeFlipBitmap.Width + (radius * 2)), (int)(shapeFlipBitmap.Height + (radius * 2)), false);
                using (GcBitmapGraphics gcBitmapGraphics = reflectionBaseBitmap.CreateGraphics(Color.Transparent))
                {
                    gcBitmapGraphics.FillRectangle(new RectangleF(0, 0, reflectionBaseBitmap.Width, reflectionBaseBitmap.Height), linearGradientBrush);
                }
                // The mask is the gradient's blue channel, so bright areas keep the reflection and
                // black areas hide it.
                var grayScaleBitmap = reflectionBaseBitmap.ToGrayscaleBitmap(ColorChannel.Blue, false);
                var baseBitmap = new GcBitmap((int)(shapeFlipBitmap.Width + (radius * 2)), (int)(shapeFlipBitmap.Height + (radius * 2)), false);
                baseBitmap.Clear(Color.Transparent);
                // The flipped image is drawn inset by radius, matching the padding of the mask
                // canvas.
                baseBitmap.EnsureRendererCreated().DrawBitmap(shapeFlipBitmap, new RectangleF(radius, radius, shapeFlipBitmap.Width, shapeFlipBitmap.Height), 1);
                baseBitmap.ApplyTransparencyMask(grayScaleBitmap);
                shapeFlipBitmap.Dispose();
                // Y places the reflection's top at the shape bottom plus distance, raised by
                // reflectTop because the flipped image begins with the part that reached below the
                // shape. For example, shapeHeight 100, distance 5, reflectTop 10 and radius 0 give
                // 95.
                effectBitmap = MergeBitmap(baseBitmap, effectBitmap, new Drawing.Point(effectOffset.X - radius, shapeHeight + distance - reflectTop - radius), effectOffset, out effectOffset);
                baseBitmap.Dispose();
                return effectBitmap;
            }

            /// <summary>
            /// Clears every out parameter, then keeps the last effect of each type found in the
            /// array. It returns false only for a null or empty array, so a non-empty array returns
            /// true even if none of its entries matches a case. An inner shadow is taken only when
            /// it is Visible. A PresetShadowEffect is also an OuterShadowEffect, and the outer
            /// shadow builder casts for it.
            /// </summary>
            private bool HasEffects(GrapeCity.Drawing.Effects.Effect[] effects, out GlowEffect glowEffect, out ReflectionEffect reflectionEffect, out OuterShadowEffect outerShadowEffect,
                out BlurEffect blurEffect, out SoftEdgeEffect softEdgeEffect, out InnerShadowEffect innerShadowEffect, out FillOverlayEffect fillOverlayEffect)
            {
                glowEffect = null;
                reflectionEffect = null;
                outerShadowEffect = null;
                blurEffect = null;
                softEdgeEffect = null;
                innerShadowEffect = null;
                fillOverlayEffect = null;
                if (effects == null || effects.Length == 0)
                {
                    return false;
                }
                var count = effects.Length;
                for (var i = 0; i < count; i++)
                {
                    var effect = effects[i];
                    switch (effect)
                    {
                        case ReflectionEffect reflectEffect:
                            reflectionEffect = reflectEffect;
                            break;
                        case OuterShadowEffect shadowEffect:
                            outerShadowEffect = shadowEffect;
                            break;
                        case InnerShadowEffect innerShadow:
                            if (innerShadow.Visible)
                            {
                                innerShadowEffect = innerShadow;
                            }
                            break;
                        case FillOverlayEffect fillOverlay:
                            fillOverlayEffect = fillOverlay;
                            break;
                        case SoftEdgeEffect softEdge:
                            softEdgeEffect = softEdge;
                            break;
                        case BlurEffect blur:
                            blurEffect = blur;
                            break;
                        case GlowEffect glow:
                            glowEffect = glow;
                            break;
                    }
                }
                return true;
            }
            #region Effect

            /// <summary>
            /// Computes the shadow transform anchored at the point chosen by Alignment. Left, right
            /// or top, bottom alignments pick that edge, and any other value picks the centre. For
            /// example, bounds (0,0,100,50) with BottomRight use (100,50), and a centred alignment
            /// uses (50,25). Distance is scaled by zoomScale, and Direction in degrees becomes an
            /// x, y offset, so Distance 10 at 90 degrees moves the shadow 10 down.
            /// </summary>
            internal static Matrix3x2 OuterShadowTransform(OuterShadowEffect outerShadowEffect, Drawing.Rectangle applyShadowBounds, double zoomScale, GrapeCity.Spreadsheet.Drawing.Rotation threeDRotation)
            {
                float axisX;
                if (outerShadowEffect.Alignment == RectAlignment.TopLeft ||
                    outerShadowEffect.Alignment == RectAlignment.BottomLeft ||
                    outerShadowEffect.Alignment == RectAlignment.Left)
                {
                    axisX = (float)applyShadowBounds.Left;
                }
                else if (
                    outerShadowEffect.Alignment == RectAlignment.TopRight ||
                    outerShadowEffect.Alignment == RectAlignment.BottomRight ||
                    outerShadowEffect.Alignment == RectAlignment.Right)
                {
                    axisX = (float)applyShadowBounds.Right;
                }
                else
                {
                    axisX = (float)(applyShadowBounds.X + applyShadowBounds.Width / 2);
                }
                float axisY;
                if (outerShadowEffect.Alignment == RectAlignment.TopLeft ||
                    outerShadowEffect.Alignment == RectAlignment.Top ||
                    outerShadowEffect.Alignment == RectAlignment.TopRight)
                {
                    axisY = (float)applyShadowBounds.Top;
                }
                else if (
                    outerShadowEffect.Alignment == RectAlignment.BottomLeft ||
                    outerShadowEffect.Alignment == RectAlignment.Bottom ||
                    outerShadowEffect.Alignment == RectAlignment.BottomRight)
                {
                    axisY = (float)applyShadowBounds.Bottom;
                }
                else
                {
                    axisY = (float)(applyShadowBounds.Y + applyShadowBounds.Height / 2);
                }
                float skewHorizontalAngle = (float)outerShadowEffect.HorizontalSkew;
                float skewVerticalAngle = (float)outerShadowEffect.VerticalSkew;
                float scaleX1 = (float)outerShadowEffect.HorizontalScalingFactor;
                float scaleY1 = (float)outerShadowEffect.VerticalScalingFactor;
                double distance = outerShadowEffect.Distance * zoomScale;
                double dirRadian = outerShadowEffect.Direction * Math.PI / 180.0;
                float x = (float)(distance * Math.Cos(dirRadian));
                float y = (float)(distance * Math.Sin(dirRadian));
                var translateMatrix = OuterShadowMatrix(axisX, axisY, skewHorizontalAngle, skewVerticalAngle, scaleX1, scaleY1, x, y);
                return translateMatrix;
            }
            /// <summary>
            /// With System.Numerics row vectors, Multiply(a, b) applies a first. So the points are
            /// moved so that the anchor is at the origin, skewed (degrees converted to radians),
            /// scaled, and then moved back to the anchor plus the shadow translation.
            /// </summary>
            private static Matrix3x2 OuterShadowMatrix(float axisX, float axisY, float skewAngleX, float skewAngleY, float scaleX, float scaleY, float translateX, float translateY)
            {
                var matrix = Matrix3x2.CreateTranslation(-axisX, -axisY);
                matrix = Matrix3x2.Multiply(matrix, Matrix3x2.CreateSkew((float)(skewAngleX * Math.PI / 180d), (float)(skewAngleY * Math.PI / 180d)));
                matrix = Matrix3x2.Multiply(matrix, Matrix3x2.CreateScale(scaleX, scaleY));
                matrix = Matrix3x2.Multiply(matrix, Matrix3x2.CreateTranslation(axisX + translateX, axisY + translateY));
                return matrix;
            }
            #endregion
            public void DrawIcon(GrapeCity.Spreadsheet.Drawing.BuiltInIcons builtInIcon, Drawing.Rectangle rect, RectAlignment alignment, GrapeCity.Spreadsheet.Imaging.Filters.Filter[] filters)
            {
            }

            /// <summary>
            /// The visual is turned into a brush, and its image data is drawn fitted into rect.
            /// </summary>
            public void DrawImage(IDrawingVisual imageDrawing, Drawing.Rectangle rect)
            {
                var imageData = imageDrawing.ToBrush();
                _graphics.DrawImage(imageData.Data, rect, SizingMode.Fit);
            }

            /// <summary>
            /// The points and the pen are converted to the PDF graphics types before drawing.
            /// </summary>
            public void DrawLine(Drawing.Pen pen, Drawing.Point point1, Drawing.Point point2)
            {
                _graphics.DrawLine(
                    ConvertToGdiPlus(point1),
                    ConvertToGdiPlus(point2),
                    _context.ConvertToPdf(pen)
                    );
            }
        }
    }
}
