/*
 * Fills a transformed region of the target bitmap with a linear, radial or image brush, writing
 * pixels row by row through RenderRows. Both methods run the same pipeline: check the target and
 * optional mask bitmap, flatten the region through the two transforms, pick a ColorSampler for the
 * brush, clamp the region's pixel bounds to the clip rectangle, and render the rows. Large spans
 * are split into four horizontal bands that run as parallel tasks. Reset is called on the sampler
 * only after every band has finished. They differ only in where the sampler and gradient bounds
 * come from: a supplied sampler or content region in RenderBrushFill, an explicit rectangle in
 * RenderBrushRect.
 */
using System.Numerics;
using GrapeCity.Documents.OpenType;
using System;
using System.Threading.Tasks;
using GrapeCity.Documents.Drawing;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

#nullable disable

namespace GrapeCity.Documents.Imaging
{
    public partial class BitmapRenderer
    {
        /// <summary>
        /// Fills region with a caller-supplied sampler, or, when shader is null, with one built
        /// from brush, using contentBounds' transformed extent as the gradient bounds; returns
        /// without drawing when the flattened region is empty, the brush has no sampler, or the
        /// clipped horizontal span is empty.
        /// </summary>
        private void RenderBrushFill(
            Region region,
            ColorSampler shader,
            Brush brush,
            Region contentBounds,
            Matrix3x2 bitmapTransform,
            Matrix3x2 transform)
        {
            // The field is copied to a local so that every check and every parallel task uses the
            // same bitmap instance.
            var bitmap = this.bitmap;

            if (bitmap == null)
            {
                throw new Exception(Localization.Strings.ImageDiscarded);
            }

            var isBitmapOpaque = bitmap.Opaque;

            // A premultiplied target is rejected unless it is opaque.
            if (!isBitmapOpaque && bitmap.Premultiplied)
            {
                throw new Exception(Localization.Strings.PremultipliedNotSupported);
            }

            // With no mask bitmap set, the target itself stands in as the background and
            // hasBackground is false, so RenderRows always receives a non-null background of the
            // target's size.
            var background = this.maskBitmap;
            var hasBackground = true;
            if (background == null)
            {
                background = bitmap;
                hasBackground = false;
            }
            else
            {
                if (!background.HasImage)
                {
                    throw new Exception(Localization.Strings.ImageRequired);
                }

                // A mask bitmap must match the target pixel for pixel, for example 640x480 against
                // 640x480; any other size throws before anything is drawn.
                if (background.PixelWidth != bitmap.PixelWidth ||
                    background.PixelHeight != bitmap.PixelHeight)
                {
                    throw new Exception(Localization.Strings.WrongSizeOfBackgroundBitmap);
                }

                if (background.Premultiplied && !background.Opaque)
                {
                    throw new Exception(Localization.Strings.PremultipliedNotSupported);
                }
            }

            // When FlattenTransformed reports false, the method returns before any sampler is
            // built or any pixel is written.
            if (!region.FlattenTransformed(bitmapTransform, transform))
            {
                return;
            }

            if (shader == null)
            {
                RectangleF p = RectangleF.Empty;
                // An empty content region leaves p as RectangleF.Empty, and that value is what the
                // gradient shaders receive.
                if (!contentBounds.IsEmpty)
                {
                    float left = contentBounds.TransformedMinX;
                    float top = contentBounds.TransformedMinY;
                    p = new RectangleF(left, top, contentBounds.TransformedMaxX - left, contentBounds.TransformedMaxY - top);
                }

                if (brush is LinearGradientBrush linearGradientBrush)
                {
                    shader = new LinearGradientShader(linearGradientBrush, p);
                }
                else if (brush is RadialGradientBrush radialGradientBrush)
                {
                    // The id_ flag chooses between the two radial samplers; both take the same
                    // brush and bounds.
                    if (radialGradientBrush.id_)
                    {
                        shader = new FocalGradientShader(radialGradientBrush, p);
                    }
                    else
                    {
                        shader = new RadialGradientShader(radialGradientBrush, p);
                    }
                }
                else if (brush is ImageBrush imageBrush)
                {
                    shader = new ImageBrushSampler(imageBrush);
                }

                // Brush types other than the three handled above produce no sampler, so nothing is
                // drawn.
                if (shader == null)
                {
                    return;
                }
            }

            // The drawable area is the clip rectangle when useClipBounds is set, and otherwise the
            // whole bitmap.
            Rectangle rectangle;
            if (!useClipBounds)
            {
                rectangle = new Rectangle(0, 0, bitmap.PixelWidth, bitmap.PixelHeight);
            }
            else
            {
                rectangle = clipBounds;
            }

            // The region's float bounds are widened by 0.995 before truncation and then clamped to
            // the drawable area. For example, MinX 10.3 gives (int)9.305 = 9 and MaxX 20.2 gives
            // (int)21.195 = 21, so columns 9 through 20 are processed.
            int xbeg = Math.Max(
                (int)(region.MinX - 0.995f),
                rectangle.X);
            int xend = Math.Min(
                (int)(region.MaxX + 0.995f),
                rectangle.Right);

            // An empty or inverted column range ends the call here, but the sampler is still
            // reset.
            if (xbeg >= xend)
            {
                shader.Reset();
                return;
            }

            // The mask fields are copied to locals so that the serial and parallel paths pass the
            // same instances to RenderRows.
            var fillMask = bilevelMask;
            var outlineMask = grayscaleMask;

            // Rows are clamped the same way as columns. The row range is not checked for
            // emptiness, and a height of zero or less takes the serial path below.
            int ybeg = Math.Max(
                (int)(region.MinY - 0.995f),
                rectangle.Y);
            int yend = Math.Min(
                (int)(region.MaxY + 0.995f),
                rectangle.Bottom);

            // The inverted flag and the hinting options are read once here, so every band renders
            // with the same settings.
            var notInverted = !this.maskInverted;
            var lightHinting = this.UseLightHinting;
            var fullHinting = this.UseFullHinting;

            // Spans shorter than 8 rows, or any span when parallel rendering is off, are rendered
            // on the calling thread in one pass.
            if (!this.allowParallelRendering || yend - ybeg < 8)
            {
                RenderRows(
                    ybeg,
                    yend,
                    xbeg,
                    xend,
                    shader,
                    transform,
                    bitmap,
                    background,
                    outlineMask,
                    fillMask,
                    hasBackground,
                    notInverted,
                    region,
                    this.blendMode,
                    lightHinting,
                    fullHinting);
            }
            else
            {
                // The split points divide the rows into four contiguous bands. For ybeg 0 and yend
                // 100, k0 = 25, k1 = 75/3 + 25 = 50 and k2 = (50 >> 1) + 50 = 75, giving four
                // bands of 25 rows. For 0 to 10 the bands are 2, 2, 3 and 3 rows.
                int k0 = (yend - ybeg >> 2) + ybeg;
                int k1 = (yend - k0) / 3 + k0;
                int k2 = (yend - k1 >> 1) + k1;
                // The four bands share every argument except their row range, including the same
                // sampler instance and the same target bitmap.
                Task[] tasks = new Task[]
                {
                    Task.Run(() => RenderRows(
                        ybeg,
                        k0,
                        xbeg,
                        xend,
                        shader,
                        transform,
                        bitmap,
                        background,
                        outlineMask,
                        fillMask,
                        hasBackground,
                        notInverted,
                        region,
                        this.blendMode,
                        lightHinting,
                        fullHinting)),
                    Task.Run(() => RenderRows(
                        k0,
                        k1,
                        xbeg,
                        xend,
                        shader,
                        transform,
                        bitmap,
                        background,
                        outlineMask,
                        fillMask,
                        hasBackground,
                        notInverted,
                        region,
                        this.blendMode,
                        lightHinting,
                        fullHinting)),
                    Task.Run(() => RenderRows(
                        k1,
                        k2,
                        xbeg,
                        xend,
                        shader,
                        transform,
                        bitmap,
                        background,
                        outlineMask,
                        fillMask,
                        hasBackground,
                        notInverted,
                        region,
                        this.blendMode,
                        lightHinting,
                        fullHinting)),
                    Task.Run(() => RenderRows(
                        k2,
                        yend,
                        xbeg,
                        xend,
                        shader,
                        transform,
                        bitmap,
                        background,
                        outlineMask,
                        fillMask,
                        hasBackground,
                        notInverted,
                        region,
                        this.blendMode,
                        lightHinting,
                        fullHinting))
                };
                // The method blocks until all four bands finish, so Reset below never runs while a
                // band is still sampling.
                Task.WaitAll(tasks);
            }

            // The sampler is reset only after every row has been rendered.
            shader.Reset();
        }

        /// <summary>
        /// Fills region with a sampler always built from brush, using bounds as given as the
        /// gradient rectangle. Validation, flattening, clipping and the serial or four-band
        /// rendering follow the same rules as in RenderBrushFill.
        /// </summary>
        private void RenderBrushRect(
            Region region,
            Brush brush,
            RectangleF bounds,
            Matrix3x2 bitmapTransform,
            Matrix3x2 transform)
        {
            var bitmap = this.bitmap;

            if (bitmap == null)
            {
                throw new Exception(Localization.Strings.ImageDiscarded);
            }

            var isBitmapOpaque = bitmap.Opaque;

            if (!isBitmapOpaque && bitmap.Premultiplied)
            {
                throw new Exception(Localization.Strings.PremultipliedNotSupported);
            }

            var background = this.maskBitmap;
            var hasBackground = true;
            if (background == null)
            {
                background = bitmap;
                hasBackground = false;
            }
            else
            {
                if (!background.HasImage)
                {
                    throw new Exception(Localization.Strings.ImageRequired);
                }

                if (background.PixelWidth != bitmap.PixelWidth ||
                    background.PixelHeight != bitmap.PixelHeight)
                {
                    throw new Exception(Localization.Strings.WrongSizeOfBackgroundBitmap);
                }

                if (background.Premultiplied && !background.Opaque)
                {
                    throw new Exception(Localization.Strings.PremultipliedNotSupported);
                }
            }

            if (!region.FlattenTransformed(bitmapTransform, transform))
            {
                return;
            }

            // Unlike RenderBrushFill, this method accepts no ready-made sampler, so only the three
            // brush types below can draw anything.
            ColorSampler shader = null;

            if (brush is LinearGradientBrush linearGradientBrush)
            {
                shader = new LinearGradientShader(linearGradientBrush, bounds);
            }
            else if (brush is RadialGradientBrush radialGradientBrush)
            {
                if (radialGradientBrush.id_)
                {
                    shader = new FocalGradientShader(radialGradientBrush, bounds);
                }
                else
                {
                    shader = new RadialGradientShader(radialGradientBrush, bounds);
                }
            }
            else if (brush is ImageBrush imageBrush)
            {
                shader = new ImageBrushSampler(imageBrush);
            }

            // Any other brush type returns here without touching the bitmap.
            if (shader == null)
            {
                return;
            }

            Rectangle rectangle;
            if (!useClipBounds)
            {
                rectangle = new Rectangle(0, 0, bitmap.PixelWidth, bitmap.PixelHeight);
            }
            else
            {
                rectangle = clipBounds;
            }

            // The 0.995 widening and truncation work as in RenderBrushFill, clamped to the clip
            // rectangle or the whole bitmap.
            int xbeg = Math.Max(
                (int)(region.MinX - 0.995f),
                rectangle.X);
            int xend = Math.Min(
                (int)(region.MaxX + 0.995f),
                rectangle.Right);

            // An empty column range still resets the freshly built sampler before returning.
            if (xbeg >= xend)
            {
                shader.Reset();
                return;
            }

            var fillMask = bilevelMask;
            var outlineMask = grayscaleMask;

            // Rows are widened and clamped like columns, with no separate emptiness check.
            int ybeg = Math.Max(
                (int)(region.MinY - 0.995f),
                rectangle.Y);
            int yend = Math.Min(
                (int)(region.MaxY + 0.995f),
                rectangle.Bottom);

            var notInverted = !this.maskInverted;
            var lightHinting = this.UseLightHinting;
            var fullHinting = this.UseFullHinting;

            // The serial path is taken below 8 rows or when parallel rendering is disabled.
            if (!this.allowParallelRendering || yend - ybeg < 8)
            {
                RenderRows(
                    ybeg,
                    yend,
                    xbeg,
                    xend,
                    shader,
                    transform,
                    bitmap,
                    background,
                    outlineMask,
                    fillMask,
                    hasBackground,
                    notInverted,
                    region,
                    this.blendMode,
                    lightHinting,
                    fullHinting);
            }
            else
            {
                // These are the same split points as in RenderBrushFill; for rows 0 to 8 they give
                // k0 = 2, k1 = 4 and k2 = 6, so all four bands hold two rows each.
                int k0 = (yend - ybeg >> 2) + ybeg;
                int k1 = (yend - k0) / 3 + k0;
                int k2 = (yend - k1 >> 1) + k1;
                Task[] tasks = new Task[]
                {
                    Task.Run(() => RenderRows(
                        ybeg,
                        k0,
                        xbeg,
                        xend,
                        shader,
                        transform,
                        bitmap,
                        background,
                        outlineMask,
                        fillMask,
                        hasBackground,
                        notInverted,
                        region,
                        this.blendMode,
                        lightHinting,
                        fullHinting)),
                    Task.Run(() => RenderRows(
                        k0,
                        k1,
                        xbeg,
                        xend,
                        shader,
                        transform,
                        bitmap,
                        background,
                        outlineMask,
                        fillMask,
                        hasBackground,
                        notInverted,
                        region,
                        this.blendMode,
                        lightHinting,
                        fullHinting)),
                    Task.Run(() => RenderRows(
                        k1,
                        k2,
                        xbeg,
                        xend,
                        shader,
                        transform,
                        bitmap,
                        background,
                        outlineMask,
                        fillMask,
                        hasBackground,
                        notInverted,
                        region,
                        this.blendMode,
                        lightHinting,
                        fullHinting)),
                    Task.Run(() => RenderRows(
                        k2,
                        yend,
                        xbeg,
                        xend,
                        shader,
                        transform,
                        bitmap,
                        background,
                        outlineMask,
                        fillMask,
                        hasBackground,
                        notInverted,
                        region,
                        this.blendMode,
                        lightHinting,
                        fullHinting))
                };
                // Waiting for every band keeps the Reset below from overlapping any rendering.
                Task.WaitAll(tasks);
            }

            // The sampler is reset once after all rows have been rendered.
            shader.Reset();
        }
    }
}
