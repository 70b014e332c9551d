/*
 * Fills a region on the renderer's bitmap, either with a brush or, through the masked path, with
 * one uint colour. The public FillRegion overloads send solid brushes to the colour overload and
 * hatch brushes to FillHatch. Other brushes go to RenderBrushFill or RenderBrushRect, and the
 * region is first intersected with the current clip region when one is set. RenderMaskedRegion
 * checks the target bitmap, the optional background and the bounds, flattens the region, and
 * splits the covered rows into up to four parallel bands. FillSpans handles each band: it scans
 * each row of the region and writes pixels from whole-pixel span edges or from 3x3 or 5x5 subpixel
 * coverage, optionally scaling by a grayscale opacity mask and recording touched pixels in a
 * bilevel coverage mask.
 */
using System;
using System.Numerics;
using System.Threading.Tasks;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace GrapeCity.Documents.Imaging
{
    public partial class BitmapRenderer
    {
        /// <summary>
        /// Picks a fill strategy from the brush's runtime type: solid, hatch, or any other brush.
        /// Clipping is handled by intersecting a copy of the clip region with the region before
        /// filling.
        /// </summary>
        public void FillRegion(Region region, Brush brush)
        {
            // Solid brushes are forwarded before any argument check, so the null-region check
            // below never runs for them.
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush != null)
            {
                this.FillRegion(region, solidBrush.Color);
                return;
            }

            if (region == null)
            {
                throw new ArgumentNullException("region");
            }

            // A null or invisible brush draws nothing, but a null region has already thrown by
            // this point.
            if (brush == null || !brush.Visible)
            {
                return;
            }

            HatchBrush hatchBrush = brush as HatchBrush;
            if (hatchBrush != null)
            {
                // Without a clip region, the untransformed region goes straight to FillHatch
                // together with the current transform.
                if (this.clipRegion == null)
                {
                    this.FillHatch(region, hatchBrush, this.transform);
                    return;
                }

                // The clip region is cloned so the stored clip is left unchanged. The intersection
                // applies this.transform to the region, so the combined result needs no further
                // transform, which is why FillHatch receives the identity matrix.
                Region clippedRegion = this.clipRegion.Clone();
                clippedRegion.CombineWithRegion(region, RegionCombineMode.Intersect, this.transform);
                this.FillHatch(clippedRegion, hatchBrush, Matrix3x2.Identity);
                return;
            }

            if (this.clipRegion == null)
            {
                // The region is passed both as the area to fill and as the brush area, along with
                // the drawing transform and the separate brush transform.
                this.RenderBrushFill(region, null, brush, region, this.transform, this.brushTransform);
                return;
            }

            Region combinedRegion = this.clipRegion.Clone();
            // The clone becomes the area to fill, and the value returned by the combine is passed
            // as the brush area. The fill transform is identity because the transform was applied
            // during the combine, but the brush transform is still passed on unchanged.
            Region brushRegion = combinedRegion.CombineWithRegion(region, RegionCombineMode.Intersect, this.transform);
            this.RenderBrushFill(combinedRegion, null, brush, brushRegion, Matrix3x2.Identity, this.brushTransform);
        }

        /// <summary>
        /// Same dispatch as the overload above, except that non-solid, non-hatch brushes are
        /// painted by RenderBrushRect using the caller's brushBounds.
        /// </summary>
        public void FillRegion(Region region, Brush brush, RectangleF brushBounds)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush != null)
            {
                this.FillRegion(region, solidBrush.Color);
                return;
            }

            if (region == null)
            {
                throw new ArgumentNullException("region");
            }

            if (brush == null || !brush.Visible)
            {
                return;
            }

            HatchBrush hatchBrush = brush as HatchBrush;
            if (hatchBrush != null)
            {
                if (this.clipRegion == null)
                {
                    this.FillHatch(region, hatchBrush, this.transform);
                    return;
                }

                Region clippedRegion = this.clipRegion.Clone();
                clippedRegion.CombineWithRegion(region, RegionCombineMode.Intersect, this.transform);
                this.FillHatch(clippedRegion, hatchBrush, Matrix3x2.Identity);
                return;
            }

            if (this.clipRegion == null)
            {
                // Without a clip region, the caller's region and the current transform go directly
                // to RenderBrushRect.
                this.RenderBrushRect(region, brush, brushBounds, this.transform, this.brushTransform);
                return;
            }

            Region combinedRegion = this.clipRegion.Clone();
            // Only the in-place result in combinedRegion is used. The return value is not read,
            // because brushBounds takes its role.
            combinedRegion.CombineWithRegion(region, RegionCombineMode.Intersect, this.transform);
            this.RenderBrushRect(combinedRegion, brush, brushBounds, Matrix3x2.Identity, this.brushTransform);
        }

        /// <summary>
        /// Paints the region in one uint colour after transforming it by matrix. It honours the
        /// clip bounds, blend mode, background bitmap, opacity mask and coverage mask held in
        /// renderer fields, and splits tall jobs across four tasks.
        /// </summary>
        private void RenderMaskedRegion(Region region, uint color, Matrix3x2 matrix)
        {
            // A null target bitmap makes drawing fail with the discarded-image message.
            GcBitmap destBitmap = this.bitmap;
            if (destBitmap == null)
            {
                throw new Exception(Localization.Strings.ImageDiscarded);
            }

            // Premultiplied targets are rejected unless opaque; at full alpha, premultiplied and
            // straight values are identical.
            if (destBitmap.Premultiplied && !destBitmap.Opaque)
            {
                throw new Exception(Localization.Strings.PremultipliedNotSupported);
            }

            // When maskBitmap is set, it is the backdrop read for every pixel while results go to
            // the target. Otherwise the target serves as its own backdrop, and hasBackground
            // records which case applies.
            GcBitmap background = this.maskBitmap;
            bool hasBackground = true;
            if (background == null)
            {
                // With no background, an invisible colour can change nothing, so the method
                // returns early. As a result, the invisible-colour branches in FillSpans that run
                // without an opacity mask are reached only when a background bitmap exists.
                if (!PixelOps.IsVisible(color))
                {
                    return;
                }

                background = destBitmap;
                hasBackground = false;
            }
            else
            {
                // A supplied background must hold pixel data, match the target's size and not be
                // semi-transparent premultiplied.
                if (!background.HasImage)
                {
                    throw new Exception(Localization.Strings.ImageRequired);
                }

                // Both bitmaps must have the same size because FillSpans walks them with the
                // target's width as stride and identical row offsets.
                if (background.PixelWidth != destBitmap.PixelWidth || background.PixelHeight != destBitmap.PixelHeight)
                {
                    throw new Exception(Localization.Strings.WrongSizeOfBackgroundBitmap);
                }

                if (background.Premultiplied && !background.Opaque)
                {
                    throw new Exception(Localization.Strings.PremultipliedNotSupported);
                }
            }

            // A false result from flattening with matrix ends the fill with nothing drawn.
            if (!region.FlattenFigures(matrix))
            {
                return;
            }

            Rectangle bounds;
            // Without clip bounds, the whole bitmap is the limit.
            if (!this.useClipBounds)
            {
                bounds = new Rectangle(0, 0, destBitmap.PixelWidth, destBitmap.PixelHeight);
            }
            else
            {
                bounds = this.clipBounds;
            }

            // Region edges are widened by just under one pixel, truncated, then clamped to the
            // bounds. For example, MinX 10.3 gives (int)9.305 = 9 and MaxX 20.2 gives (int)21.195
            // = 21, so columns 9 to 20 are examined with right exclusive.
            int left = Math.Max((int)(region.MinX - 0.995f), bounds.X);
            int right = Math.Min((int)(region.MaxX + 0.995f), bounds.Right);
            // No columns left after clamping means there is nothing to draw. Rows get no such
            // check; an empty row range simply makes the loops in FillSpans run zero times.
            if (left >= right)
            {
                return;
            }

            // Either mask field may be null, and FillSpans branches on each of them separately.
            BilevelBitmap coverageMask = this.bilevelMask;
            GrayscaleBitmap opacityMask = this.grayscaleMask;
            int top = Math.Max((int)(region.MinY - 0.995f), bounds.Y);
            int bottom = Math.Min((int)(region.MaxY + 0.995f), bounds.Bottom);
            bool maskNotInverted = !this.maskInverted;
            // aliased comes from UseLightHinting and slowAntialiasing from UseFullHinting.
            // FillSpans uses them to choose whole-pixel spans, then 5x5 sampling, and otherwise
            // 3x3 sampling.
            bool aliased = this.UseLightHinting;
            bool slowAntialiasing = this.UseFullHinting;
            // Bands shorter than 8 rows, or a renderer that disallows parallel rendering, are
            // drawn on the calling thread in one pass.
            if (!this.allowParallelRendering || bottom - top < 8)
            {
                FillSpans(top, bottom, left, right, color, destBitmap, background, opacityMask, coverageMask, hasBackground, maskNotInverted, region, this.blendMode, aliased, slowAntialiasing);
                return;
            }

            // Shift binds looser than subtraction, so split1 is top plus a quarter of the height;
            // the later splits divide what remains by three, then by two. For top 0 and bottom 100
            // the bands are 0-25, 25-50, 50-75 and 75-100, so each task writes its own rows of the
            // target and coverage mask.
            int split1 = (bottom - top >> 2) + top;
            int split2 = (bottom - split1) / 3 + split1;
            int split3 = (bottom - split2 >> 1) + split2;
            Task[] tasks = new Task[]
            {
                Task.Run(() => FillSpans(top, split1, left, right, color, destBitmap, background, opacityMask, coverageMask, hasBackground, maskNotInverted, region, this.blendMode, aliased, slowAntialiasing)),
                Task.Run(() => FillSpans(split1, split2, left, right, color, destBitmap, background, opacityMask, coverageMask, hasBackground, maskNotInverted, region, this.blendMode, aliased, slowAntialiasing)),
                Task.Run(() => FillSpans(split2, split3, left, right, color, destBitmap, background, opacityMask, coverageMask, hasBackground, maskNotInverted, region, this.blendMode, aliased, slowAntialiasing)),
                Task.Run(() => FillSpans(split3, bottom, left, right, color, destBitmap, background, opacityMask, coverageMask, hasBackground, maskNotInverted, region, this.blendMode, aliased, slowAntialiasing))
            };
            // Waiting here keeps the fill synchronous. An exception in any band surfaces from
            // WaitAll as an AggregateException.
            Task.WaitAll(tasks);
        }

        /// <summary>
        /// Draws rows top to bottom (bottom exclusive) between columns left and right. It is static
        /// and receives all state as parameters, so parallel bands run independently of the
        /// renderer instance.
        /// </summary>
        private unsafe static void FillSpans(int top, int bottom, int left, int right, uint color, GcBitmap destBitmap, GcBitmap background, GrayscaleBitmap opacityMask, BilevelBitmap coverageMask, bool hasBackground, bool maskNotInverted, Region region, BlendMode mode, bool aliased, bool slowAntialiasing)
        {
            float leftF = left;
            float rightF = right;
            // Each call obtains its own scanner from the shared region rather than sharing one
            // across bands.
            Region.RegionScanner scanner = region.CreateScanner();
            PixelOps.BlendOperation blend = null;
            // A blend function is looked up only for non-Normal modes. Normal mode always uses the
            // GetOpaque and GetSemiTransparent helpers, so a null blend is never passed on.
            if (mode != BlendMode.Normal)
            {
                blend = PixelOps.GetBlendFunc(mode);
            }

            // Rows are addressed with PixelWidth as stride: one uint per pixel for the target and
            // background, and one byte per pixel for the opacity mask below.
            int stride = destBitmap.PixelWidth;
            uint* destRow = destBitmap.PixelPointer + top * stride;
            // When no background bitmap was supplied, background is the target itself. backRow and
            // destRow then point at the same memory, and each pixel is blended over its current
            // value.
            uint* backRow = background.PixelPointer + top * stride;
            // The backdrop's opacity decides, for every pixel, whether the GetOpaque or the
            // GetSemiTransparent helper is used.
            bool opaque = background.Opaque;
            // Without an opacity mask, every covered pixel uses the same colour; the branches
            // below differ in how coverage is found.
            if (opacityMask == null)
            {
                if (aliased)
                {
                    for (int y = top; y < bottom; y++)
                    {
                        float[] spans;
                        // Sampling at y + 0.5 tests the centre of the row. spans returns count
                        // boundaries as start/end pairs limited to leftF..rightF.
                        int count = scanner.Scan(out spans, y + 0.5f, leftF, rightF);
                        if (coverageMask == null)
                        {
                            for (int s = 0; s < count; s += 2)
                            {
                                // Edges are rounded to the nearest pixel by adding 0.5 and
                                // truncating, so a span from 10.4 to 20.6 fills columns 10 through
                                // 20.
                                int x0 = (int)(spans[s] + 0.5f);
                                int x1 = (int)(spans[s + 1] + 0.5f);
                                if (mode == BlendMode.Normal)
                                {
                                    for (int x = x0; x < x1; x++)
                                    {
                                        // Normal mode uses GetOpaque over an opaque backdrop and
                                        // GetSemiTransparent otherwise. Other modes go through
                                        // BlendPixel with the looked-up function.
                                        destRow[x] = opaque ? PixelOps.GetOpaque(backRow[x], color) : PixelOps.GetSemiTransparent(backRow[x], color);
                                    }
                                }
                                else
                                {
                                    for (int x = x0; x < x1; x++)
                                    {
                                        destRow[x] = BlendPixel(backRow[x], color, opaque, blend);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With a coverage mask, a visible colour paints the span and sets its
                            // bits. An invisible colour writes GetCleared of the backdrop pixel
                            // and clears the bits according to maskNotInverted.
                            byte* bits = coverageMask.Scanline(y);
                            if (PixelOps.IsVisible(color))
                            {
                                for (int s = 0; s < count; s += 2)
                                {
                                    int x0 = (int)(spans[s] + 0.5f);
                                    int x1 = (int)(spans[s + 1] + 0.5f);
                                    if (mode == BlendMode.Normal)
                                    {
                                        for (int x = x0; x < x1; x++)
                                        {
                                            destRow[x] = opaque ? PixelOps.GetOpaque(backRow[x], color) : PixelOps.GetSemiTransparent(backRow[x], color);
                                        }
                                    }
                                    else
                                    {
                                        for (int x = x0; x < x1; x++)
                                        {
                                            destRow[x] = BlendPixel(backRow[x], color, opaque, blend);
                                        }
                                    }
                                    // FillRow runs once per span after its pixels are written,
                                    // marking columns x0 to x1 in this row's bit scanline.
                                    coverageMask.FillRow(bits, x0, x1);
                                }
                            }
                            else
                            {
                                for (int s = 0; s < count; s += 2)
                                {
                                    int x0 = (int)(spans[s] + 0.5f);
                                    int x1 = (int)(spans[s + 1] + 0.5f);
                                    for (int x = x0; x < x1; x++)
                                    {
                                        destRow[x] = PixelOps.GetCleared(backRow[x], opaque);
                                    }
                                    coverageMask.ClrRow(bits, x0, x1, maskNotInverted);
                                }
                            }
                        }
                        // Both row pointers advance by one stride for each scanned row.
                        backRow += stride;
                        destRow += stride;
                    }
                    return;
                }

                // Antialiased path: each pixel is split into 3x3 samples. subLeft and width count
                // sample columns, so left 10 and right 14 give subLeft 30 and width 12.
                if (!slowAntialiasing)
                {
                    int subLeft = left * 3;
                    int width = (right - left) * 3;
                    // The three sample rows are allocated once per call and pinned for the whole
                    // band so they can be reached through pointers.
                    byte[] rowBuffer0 = new byte[width];
                    byte[] rowBuffer1 = new byte[width];
                    byte[] rowBuffer2 = new byte[width];
                    fixed (byte* row0 = rowBuffer0, row1 = rowBuffer1, row2 = rowBuffer2)
                    {
                        for (int y = top; y < bottom; y++)
                        {
                            // New arrays start zeroed, so clearing is skipped for the first row.
                            // Every later row clears the buffers first so samples from the
                            // previous row do not carry over.
                            if (y != top)
                            {
                                PixelOps.FillBytes(row0, width, false);
                                PixelOps.FillBytes(row1, width, false);
                                PixelOps.FillBytes(row2, width, false);
                            }
                            // FillMasks3x3 receives the three sub-rows for pixel row y, indexed
                            // relative to subLeft.
                            FillMasks3x3(scanner, row0, row1, row2, subLeft, y, leftF, rightF);
                            // back and dest start at column left and move one pixel for every
                            // three sample columns.
                            uint* back = backRow + left;
                            uint* dest = destRow + left;
                            if (coverageMask == null)
                            {
                                for (int k = 0; k < width; k += 3)
                                {
                                    // The nine samples of the pixel are summed. The code treats 9
                                    // as full coverage, skips 0, and otherwise scales the colour
                                    // by coverage / 9, so 6 samples give a factor of about 0.667.
                                    int coverage = row0[k] + row0[k + 1] + row0[k + 2] + row1[k] + row1[k + 1] + row1[k + 2] + row2[k] + row2[k + 1] + row2[k + 2];
                                    if (mode == BlendMode.Normal)
                                    {
                                        if (coverage == 9)
                                        {
                                            *dest = opaque ? PixelOps.GetOpaque(*back, color) : PixelOps.GetSemiTransparent(*back, color);
                                        }
                                        else if (coverage != 0)
                                        {
                                            *dest = opaque ? PixelOps.GetOpaque(*back, color, coverage / 9f) : PixelOps.GetSemiTransparent(*back, color, coverage / 9f);
                                        }
                                    }
                                    else if (coverage == 9)
                                    {
                                        *dest = BlendPixel(*back, color, opaque, blend);
                                    }
                                    else if (coverage != 0)
                                    {
                                        *dest = BlendWithAdjuster(*back, color, opaque, blend, coverage / 9f);
                                    }
                                    back++;
                                    dest++;
                                }
                            }
                            else
                            {
                                // x tracks the pixel column so that pixel's bit in the coverage
                                // mask can be set or cleared.
                                byte* bits = coverageMask.Scanline(y);
                                int x = left;
                                if (PixelOps.IsVisible(color))
                                {
                                    for (int k = 0; k < width; k += 3)
                                    {
                                        int coverage = row0[k] + row0[k + 1] + row0[k + 2] + row1[k] + row1[k + 1] + row1[k + 2] + row2[k] + row2[k + 1] + row2[k + 2];
                                        if (mode == BlendMode.Normal)
                                        {
                                            if (coverage == 9)
                                            {
                                                *dest = opaque ? PixelOps.GetOpaque(*back, color) : PixelOps.GetSemiTransparent(*back, color);
                                                // Any pixel with nonzero coverage, partial or full,
                                                // gets its coverage-mask bit set.
                                                coverageMask.Set(bits, x);
                                            }
                                            else if (coverage != 0)
                                            {
                                                *dest = opaque ? PixelOps.GetOpaque(*back, color, coverage / 9f) : PixelOps.GetSemiTransparent(*back, color, coverage / 9f);
                                                coverageMask.Set(bits, x);
                                            }
                                        }
                                        else if (coverage == 9)
                                        {
                                            *dest = BlendPixel(*back, color, opaque, blend);
                                            coverageMask.Set(bits, x);
                                        }
                                        else if (coverage != 0)
                                        {
                                            *dest = BlendWithAdjuster(*back, color, opaque, blend, coverage / 9f);
                                            coverageMask.Set(bits, x);
                                        }
                                        back++;
                                        dest++;
                                        x++;
                                    }
                                }
                                else
                                {
                                    // Invisible colour: every pixel touched by at least one sample
                                    // is written with GetCleared and has its bit cleared. Partial
                                    // coverage is not weighted here.
                                    for (int k = 0; k < width; k += 3)
                                    {
                                        int coverage = row0[k] + row0[k + 1] + row0[k + 2] + row1[k] + row1[k + 1] + row1[k + 2] + row2[k] + row2[k + 1] + row2[k + 2];
                                        if (coverage != 0)
                                        {
                                            *dest = PixelOps.GetCleared(*back, opaque);
                                            coverageMask.Clr(bits, x, maskNotInverted);
                                        }
                                        back++;
                                        dest++;
                                        x++;
                                    }
                                }
                            }
                            backRow += stride;
                            destRow += stride;
                        }
                    }
                    return;
                }

                // Otherwise 5x5 sampling is used, with five sub-rows and five sample columns per
                // pixel. For example, left 10 and right 14 give subLeft5 50 and width5 20.
                int subLeft5 = left * 5;
                int width5 = (right - left) * 5;
                byte[] buffer0 = new byte[width5];
                byte[] buffer1 = new byte[width5];
                byte[] buffer2 = new byte[width5];
                byte[] buffer3 = new byte[width5];
                byte[] buffer4 = new byte[width5];
                fixed (byte* r0 = buffer0, r1 = buffer1, r2 = buffer2, r3 = buffer3, r4 = buffer4)
                {
                    for (int y = top; y < bottom; y++)
                    {
                        // As in the 3x3 path, the five reused sample rows are cleared before every
                        // row except the first.
                        if (y != top)
                        {
                            PixelOps.FillBytes(r0, width5, false);
                            PixelOps.FillBytes(r1, width5, false);
                            PixelOps.FillBytes(r2, width5, false);
                            PixelOps.FillBytes(r3, width5, false);
                            PixelOps.FillBytes(r4, width5, false);
                        }
                        FillMasks5x5(scanner, r0, r1, r2, r3, r4, subLeft5, y, leftF, rightF);
                        uint* back = backRow + left;
                        uint* dest = destRow + left;
                        if (coverageMask == null)
                        {
                            for (int k = 0; k < width5; k += 5)
                            {
                                // Twenty-five samples per pixel: 25 counts as full coverage, and a
                                // partial count scales the colour, so 10 samples give 10 / 25 =
                                // 0.4.
                                int coverage = r0[k] + r0[k + 1] + r0[k + 2] + r0[k + 3] + r0[k + 4] + r1[k] + r1[k + 1] + r1[k + 2] + r1[k + 3] + r1[k + 4] + r2[k] + r2[k + 1] + r2[k + 2] + r2[k + 3] + r2[k + 4] + r3[k] + r3[k + 1] + r3[k + 2] + r3[k + 3] + r3[k + 4] + r4[k] + r4[k + 1] + r4[k + 2] + r4[k + 3] + r4[k + 4];
                                if (mode == BlendMode.Normal)
                                {
                                    if (coverage == 25)
                                    {
                                        *dest = opaque ? PixelOps.GetOpaque(*back, color) : PixelOps.GetSemiTransparent(*back, color);
                                    }
                                    else if (coverage != 0)
                                    {
                                        *dest = opaque ? PixelOps.GetOpaque(*back, color, coverage / 25f) : PixelOps.GetSemiTransparent(*back, color, coverage / 25f);
                                    }
                                }
                                else if (coverage == 25)
                                {
                                    *dest = BlendPixel(*back, color, opaque, blend);
                                }
                                else if (coverage != 0)
                                {
                                    *dest = BlendWithAdjuster(*back, color, opaque, blend, coverage / 25f);
                                }
                                back++;
                                dest++;
                            }
                        }
                        else
                        {
                            // Coverage-mask handling follows the 3x3 path, with 25 in place of 9
                            // and the pixel column tracked in x.
                            byte* bits = coverageMask.Scanline(y);
                            int x = left;
                            if (PixelOps.IsVisible(color))
                            {
                                for (int k = 0; k < width5; k += 5)
                                {
                                    int coverage = r0[k] + r0[k + 1] + r0[k + 2] + r0[k + 3] + r0[k + 4] + r1[k] + r1[k + 1] + r1[k + 2] + r1[k + 3] + r1[k + 4] + r2[k] + r2[k + 1] + r2[k + 2] + r2[k + 3] + r2[k + 4] + r3[k] + r3[k + 1] + r3[k + 2] + r3[k + 3] + r3[k + 4] + r4[k] + r4[k + 1] + r4[k + 2] + r4[k + 3] + r4[k + 4];
                                    if (mode == BlendMode.Normal)
                                    {
                                        if (coverage == 25)
                                        {
                                            *dest = opaque ? PixelOps.GetOpaque(*back, color) : PixelOps.GetSemiTransparent(*back, color);
                                            coverageMask.Set(bits, x);
                                        }
                                        else if (coverage != 0)
                                        {
                                            *dest = opaque ? PixelOps.GetOpaque(*back, color, coverage / 25f) : PixelOps.GetSemiTransparent(*back, color, coverage / 25f);
                                            coverageMask.Set(bits, x);
                                        }
                                    }
                                    else if (coverage == 25)
                                    {
                                        *dest = BlendPixel(*back, color, opaque, blend);
                                        coverageMask.Set(bits, x);
                                    }
                                    else if (coverage != 0)
                                    {
                                        *dest = BlendWithAdjuster(*back, color, opaque, blend, coverage / 25f);
                                        coverageMask.Set(bits, x);
                                    }
                                    back++;
                                    dest++;
                                    x++;
                                }
                            }
                            else
                            {
                                for (int k = 0; k < width5; k += 5)
                                {
                                    int coverage = r0[k] + r0[k + 1] + r0[k + 2] + r0[k + 3] + r0[k + 4] + r1[k] + r1[k + 1] + r1[k + 2] + r1[k + 3] + r1[k + 4] + r2[k] + r2[k + 1] + r2[k + 2] + r2[k + 3] + r2[k + 4] + r3[k] + r3[k + 1] + r3[k + 2] + r3[k + 3] + r3[k + 4] + r4[k] + r4[k + 1] + r4[k + 2] + r4[k + 3] + r4[k + 4];
                                    if (coverage != 0)
                                    {
                                        *dest = PixelOps.GetCleared(*back, opaque);
                                        coverageMask.Clr(bits, x, maskNotInverted);
                                    }
                                    back++;
                                    dest++;
                                    x++;
                                }
                            }
                        }
                        backRow += stride;
                        destRow += stride;
                    }
                }
                return;
            }

            // From here on, each pixel's colour is scaled by the matching byte of the grayscale
            // opacity mask, which is stepped with the same stride as the bitmaps.
            byte* maskRow = opacityMask.PixelPointer + top * stride;
            if (aliased)
            {
                for (int y = top; y < bottom; y++)
                {
                    float[] spans;
                    int count = scanner.Scan(out spans, y + 0.5f, leftF, rightF);
                    if (coverageMask == null)
                    {
                        for (int s = 0; s < count; s += 2)
                        {
                            int x0 = (int)(spans[s] + 0.5f);
                            int x1 = (int)(spans[s + 1] + 0.5f);
                            if (mode == BlendMode.Normal)
                            {
                                for (int x = x0; x < x1; x++)
                                {
                                    // ApplyOpacity combines the colour with this column's mask
                                    // byte before blending.
                                    uint pixelColor = PixelOps.ApplyOpacity(color, maskRow[x]);
                                    destRow[x] = opaque ? PixelOps.GetOpaque(backRow[x], pixelColor) : PixelOps.GetSemiTransparent(backRow[x], pixelColor);
                                }
                            }
                            else
                            {
                                for (int x = x0; x < x1; x++)
                                {
                                    destRow[x] = BlendPixel(backRow[x], PixelOps.ApplyOpacity(color, maskRow[x]), opaque, blend);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With a coverage mask, pixels whose masked colour is invisible are not
                        // painted. They are written with GetCleared and their bit cleared only
                        // when a background bitmap exists; otherwise they are left untouched.
                        byte* bits = coverageMask.Scanline(y);
                        for (int s = 0; s < count; s += 2)
                        {
                            int x0 = (int)(spans[s] + 0.5f);
                            int x1 = (int)(spans[s + 1] + 0.5f);
                            if (mode == BlendMode.Normal)
                            {
                                for (int x = x0; x < x1; x++)
                                {
                                    uint pixelColor = PixelOps.ApplyOpacity(color, maskRow[x]);
                                    if (PixelOps.IsVisible(pixelColor))
                                    {
                                        destRow[x] = opaque ? PixelOps.GetOpaque(backRow[x], pixelColor) : PixelOps.GetSemiTransparent(backRow[x], pixelColor);
                                        coverageMask.Set(bits, x);
                                    }
                                    else if (hasBackground)
                                    {
                                        destRow[x] = PixelOps.GetCleared(backRow[x], opaque);
                                        coverageMask.Clr(bits, x, maskNotInverted);
                                    }
                                }
                            }
                            else
                            {
                                for (int x = x0; x < x1; x++)
                                {
                                    uint pixelColor = PixelOps.ApplyOpacity(color, maskRow[x]);
                                    if (PixelOps.IsVisible(pixelColor))
                                    {
                                        destRow[x] = BlendPixel(backRow[x], pixelColor, opaque, blend);
                                        coverageMask.Set(bits, x);
                                    }
                                    else if (hasBackground)
                                    {
                                        destRow[x] = PixelOps.GetCleared(backRow[x], opaque);
                                        coverageMask.Clr(bits, x, maskNotInverted);
                                    }
                                }
                            }
                        }
                    }
                    // The opacity row advances together with the bitmap rows so mask bytes stay
                    // aligned with pixels.
                    maskRow += stride;
                    backRow += stride;
                    destRow += stride;
                }
                return;
            }

            if (!slowAntialiasing)
            {
                // 3x3 sampling with an opacity mask; buffer sizes and subLeft are counted in
                // sample columns, as in the branch without a mask.
                int subLeft = left * 3;
                int width = (right - left) * 3;
                byte[] rowBuffer0 = new byte[width];
                byte[] rowBuffer1 = new byte[width];
                byte[] rowBuffer2 = new byte[width];
                fixed (byte* row0 = rowBuffer0, row1 = rowBuffer1, row2 = rowBuffer2)
                {
                    for (int y = top; y < bottom; y++)
                    {
                        if (y != top)
                        {
                            PixelOps.FillBytes(row0, width, false);
                            PixelOps.FillBytes(row1, width, false);
                            PixelOps.FillBytes(row2, width, false);
                        }
                        FillMasks3x3(scanner, row0, row1, row2, subLeft, y, leftF, rightF);
                        // opacity moves one byte per pixel alongside back and dest.
                        byte* opacity = maskRow + left;
                        uint* back = backRow + left;
                        uint* dest = destRow + left;
                        if (coverageMask == null)
                        {
                            for (int k = 0; k < width; k += 3)
                            {
                                // This branch makes no visibility test on the masked colour;
                                // coverage alone decides which pixels are written.
                                uint pixelColor = PixelOps.ApplyOpacity(color, *opacity);
                                int coverage = row0[k] + row0[k + 1] + row0[k + 2] + row1[k] + row1[k + 1] + row1[k + 2] + row2[k] + row2[k + 1] + row2[k + 2];
                                if (mode == BlendMode.Normal)
                                {
                                    if (coverage == 9)
                                    {
                                        *dest = opaque ? PixelOps.GetOpaque(*back, pixelColor) : PixelOps.GetSemiTransparent(*back, pixelColor);
                                    }
                                    else if (coverage != 0)
                                    {
                                        *dest = opaque ? PixelOps.GetOpaque(*back, pixelColor, coverage / 9f) : PixelOps.GetSemiTransparent(*back, pixelColor, coverage / 9f);
                                    }
                                }
                                else if (coverage == 9)
                                {
                                    *dest = BlendPixel(*back, pixelColor, opaque, blend);
                                }
                                else if (coverage != 0)
                                {
                                    *dest = BlendWithAdjuster(*back, pixelColor, opaque, blend, coverage / 9f);
                                }
                                opacity++;
                                back++;
                                dest++;
                            }
                        }
                        else
                        {
                            byte* bits = coverageMask.Scanline(y);
                            int x = left;
                            for (int k = 0; k < width; k += 3)
                            {
                                uint pixelColor = PixelOps.ApplyOpacity(color, *opacity);
                                int coverage = row0[k] + row0[k + 1] + row0[k + 2] + row1[k] + row1[k + 1] + row1[k + 2] + row2[k] + row2[k + 1] + row2[k + 2];
                                // Visibility is tested per pixel because the opacity byte can make
                                // an otherwise visible colour invisible. Such pixels are cleared
                                // only when a background exists and at least one sample covers
                                // them.
                                if (!PixelOps.IsVisible(pixelColor))
                                {
                                    if (hasBackground && coverage != 0)
                                    {
                                        *dest = PixelOps.GetCleared(*back, opaque);
                                        coverageMask.Clr(bits, x, maskNotInverted);
                                    }
                                }
                                else if (mode == BlendMode.Normal)
                                {
                                    if (coverage == 9)
                                    {
                                        *dest = opaque ? PixelOps.GetOpaque(*back, pixelColor) : PixelOps.GetSemiTransparent(*back, pixelColor);
                                        coverageMask.Set(bits, x);
                                    }
                                    else if (coverage != 0)
                                    {
                                        *dest = opaque ? PixelOps.GetOpaque(*back, pixelColor, coverage / 9f) : PixelOps.GetSemiTransparent(*back, pixelColor, coverage / 9f);
                                        coverageMask.Set(bits, x);
                                    }
                                }
                                else if (coverage == 9)
                                {
                                    *dest = BlendPixel(*back, pixelColor, opaque, blend);
                                    coverageMask.Set(bits, x);
                                }
                                else if (coverage != 0)
                                {
                                    *dest = BlendWithAdjuster(*back, pixelColor, opaque, blend, coverage / 9f);
                                    coverageMask.Set(bits, x);
                                }
                                opacity++;
                                back++;
                                dest++;
                                x++;
                            }
                        }
                        maskRow += stride;
                        backRow += stride;
                        destRow += stride;
                    }
                }
                return;
            }

            // The 5x5 counterpart of the branch above, with per-pixel opacity scaling and buffers
            // sized in sample columns.
            int maskSubLeft = left * 5;
            int maskWidth = (right - left) * 5;
            byte[] maskBuffer0 = new byte[maskWidth];
            byte[] maskBuffer1 = new byte[maskWidth];
            byte[] maskBuffer2 = new byte[maskWidth];
            byte[] maskBuffer3 = new byte[maskWidth];
            byte[] maskBuffer4 = new byte[maskWidth];
            fixed (byte* m0 = maskBuffer0, m1 = maskBuffer1, m2 = maskBuffer2, m3 = maskBuffer3, m4 = maskBuffer4)
            {
                for (int y = top; y < bottom; y++)
                {
                    if (y != top)
                    {
                        PixelOps.FillBytes(m0, maskWidth, false);
                        PixelOps.FillBytes(m1, maskWidth, false);
                        PixelOps.FillBytes(m2, maskWidth, false);
                        PixelOps.FillBytes(m3, maskWidth, false);
                        PixelOps.FillBytes(m4, maskWidth, false);
                    }
                    // FillMasks5x5 receives the five sub-rows for row y, indexed relative to
                    // maskSubLeft.
                    FillMasks5x5(scanner, m0, m1, m2, m3, m4, maskSubLeft, y, leftF, rightF);
                    byte* opacity = maskRow + left;
                    uint* back = backRow + left;
                    uint* dest = destRow + left;
                    if (coverageMask == null)
                    {
                        for (int k = 0; k < maskWidth; k += 5)
                        {
                            uint pixelColor = PixelOps.ApplyOpacity(color, *opacity);
                            // Full coverage is 25 samples; a partial count becomes the fraction
                            // coverage / 25 that is passed to the blend helpers.
                            int coverage = m0[k] + m0[k + 1] + m0[k + 2] + m0[k + 3] + m0[k + 4] + m1[k] + m1[k + 1] + m1[k + 2] + m1[k + 3] + m1[k + 4] + m2[k] + m2[k + 1] + m2[k + 2] + m2[k + 3] + m2[k + 4] + m3[k] + m3[k + 1] + m3[k + 2] + m3[k + 3] + m3[k + 4] + m4[k] + m4[k + 1] + m4[k + 2] + m4[k + 3] + m4[k + 4];
                            if (mode == BlendMode.Normal)
                            {
                                if (coverage == 25)
                                {
                                    *dest = opaque ? PixelOps.GetOpaque(*back, pixelColor) : PixelOps.GetSemiTransparent(*back, pixelColor);
                                }
                                else if (coverage != 0)
                                {
                                    *dest = opaque ? PixelOps.GetOpaque(*back, pixelColor, coverage / 25f) : PixelOps.GetSemiTransparent(*back, pixelColor, coverage / 25f);
                                }
                            }
                            else if (coverage == 25)
                            {
                                *dest = BlendPixel(*back, pixelColor, opaque, blend);
                            }
                            else if (coverage != 0)
                            {
                                *dest = BlendWithAdjuster(*back, pixelColor, opaque, blend, coverage / 25f);
                            }
                            opacity++;
                            back++;
                            dest++;
                        }
                    }
                    else
                    {
                        byte* bits = coverageMask.Scanline(y);
                        int x = left;
                        for (int k = 0; k < maskWidth; k += 5)
                        {
                            uint pixelColor = PixelOps.ApplyOpacity(color, *opacity);
                            int coverage = m0[k] + m0[k + 1] + m0[k + 2] + m0[k + 3] + m0[k + 4] + m1[k] + m1[k + 1] + m1[k + 2] + m1[k + 3] + m1[k + 4] + m2[k] + m2[k + 1] + m2[k + 2] + m2[k + 3] + m2[k + 4] + m3[k] + m3[k + 1] + m3[k + 2] + m3[k + 3] + m3[k + 4] + m4[k] + m4[k + 1] + m4[k + 2] + m4[k + 3] + m4[k + 4];
                            // Same per-pixel visibility rule as the 3x3 branch: invisible masked
                            // pixels that have coverage are cleared only over a background.
                            if (!PixelOps.IsVisible(pixelColor))
                            {
                                if (hasBackground && coverage != 0)
                                {
                                    *dest = PixelOps.GetCleared(*back, opaque);
                                    coverageMask.Clr(bits, x, maskNotInverted);
                                }
                            }
                            else if (mode == BlendMode.Normal)
                            {
                                if (coverage == 25)
                                {
                                    *dest = opaque ? PixelOps.GetOpaque(*back, pixelColor) : PixelOps.GetSemiTransparent(*back, pixelColor);
                                    coverageMask.Set(bits, x);
                                }
                                else if (coverage != 0)
                                {
                                    *dest = opaque ? PixelOps.GetOpaque(*back, pixelColor, coverage / 25f) : PixelOps.GetSemiTransparent(*back, pixelColor, coverage / 25f);
                                    coverageMask.Set(bits, x);
                                }
                            }
                            else if (coverage == 25)
                            {
                                *dest = BlendPixel(*back, pixelColor, opaque, blend);
                                coverageMask.Set(bits, x);
                            }
                            else if (coverage != 0)
                            {
                                *dest = BlendWithAdjuster(*back, pixelColor, opaque, blend, coverage / 25f);
                                coverageMask.Set(bits, x);
                            }
                            opacity++;
                            back++;
                            dest++;
                            x++;
                        }
                    }
                    // All three row pointers advance together so mask, backdrop and target stay on
                    // the same row for the next pass.
                    maskRow += stride;
                    backRow += stride;
                    destRow += stride;
                }
            }
        }
    }
}
