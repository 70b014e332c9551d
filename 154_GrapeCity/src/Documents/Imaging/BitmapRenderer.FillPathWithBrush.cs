/*
 * Fills a GraphicsPath into a GcBitmap with a solid color or with a gradient or image brush,
 * working row by row over the path's device-space bounding box. FillPath validates the target and
 * the optional background bitmap, flattens each figure with the current transform, and gathers two
 * sets of extents: device extents and brush-space extents. It builds a color sampler for the brush
 * and hands the flattened polygons to RenderScanlines, splitting the rows across four tasks when
 * parallel rendering is allowed and the box spans at least eight rows. The RenderScanlines shown
 * here takes one packed color and picks single-sample, 3x3 or 5x5 coverage, each with or without a
 * grayscale alpha mask, plus an optional bilevel mask. Every destination pixel it writes is
 * computed from the matching background pixel, so target and background must share a row width.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.OpenType;
using System.Numerics;
using PointF = System.Drawing.PointF;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace GrapeCity.Documents.Imaging
{
    public partial class BitmapRenderer
    {
        /// <summary>
        /// Rasterizes rows startY up to but not including endY, within columns startX to endX,
        /// writing into bitmap from background. polys are the flattened figures in device space,
        /// and maxIntersections sizes the crossing buffer handed to the intersection routines.
        /// aliased is tested first and wins over slowAntialiasing; otherwise slowAntialiasing picks
        /// 5x5 over 3x3 supersampling. With a non-null mask, the mask is also called for each
        /// painted span or pixel. All scratch arrays are locals, so calls on disjoint row ranges do
        /// not share buffers.
        /// </summary>
        private static unsafe void RenderScanlines(int startY, int endY, int startX, int endX,
            PointF[][] polys, uint color, bool windingFill, GcBitmap bitmap,
            GcBitmap background, GrayscaleBitmap alphaMask, BilevelBitmap mask, bool hasBackground,
            bool maskValue, int maxIntersections, BlendMode blendMode, bool aliased, bool slowAntialiasing)
        {
            // The column limits as floats; they are given to PixelOps.i and to the mask builders
            // as the horizontal bounds.
            float left = startX;
            float right = endX;
            // Only the winding routine takes this parallel buffer, so for even-odd fill it stays
            // null and is passed as null to the mask builders.
            bool[] oblique_temp = null;
            if (windingFill)
                oblique_temp = new bool[maxIntersections];
            // One slot per possible crossing on a row, reused for every row of this call.
            float[] x_temp = new float[maxIntersections];

            // blender stays null in Normal mode. Every Normal-mode loop below calls the PixelOps
            // helpers directly and never BlendPixel, so the null is never passed on.
            PixelOps.BlendOperation blender = null;
            if (blendMode != BlendMode.Normal)
                blender = PixelOps.ak(blendMode);

            int pixelWidth = bitmap.PixelWidth;
            uint* data = bitmap.PixelPointer;
            // Both pointers are moved to the first row of the band using the target's width. The
            // background is indexed the same way, so it must share the target's PixelWidth.
            data += startY * pixelWidth;
            uint* d2 = background.PixelPointer;
            d2 += startY * pixelWidth;

            // Read once per call; every blend below picks its helper from this flag.
            bool isOverlayOpaque = background.Opaque;

            // The code inside this block handles the plain color. Each of its three variants ends
            // with return, so the alpha-mask code further down runs only when alphaMask is set.
            if (alphaMask == null)
            {
                // Single-sample mode: each row is sampled once, and pixels are either painted or
                // left alone, with no partial coverage.
                if (aliased)
                {
                    for (int yScanLine = startY; yScanLine < endY; ++yScanLine)
                    {
                        // Crossings are computed at y + 0.5, the pixel's vertical center, so row 7
                        // is scanned at 7.5. Only the winding routine takes the extra buffer.
                        int cross_num = windingFill ?
                            PixelOps.r(polys, x_temp, oblique_temp, yScanLine + 0.5f) :
                            PixelOps.n(polys, x_temp, yScanLine + 0.5f);
                        // The count is replaced by what PixelOps.i returns once given the column
                        // limits. The loop below reads the crossings strictly in pairs from index
                        // 0.
                        cross_num = PixelOps.i(x_temp, cross_num, left, right);
                        if (mask == null)
                        {
                            for (int i = 0; i < cross_num; i += 2)
                            {
                                // Crossings round to the nearest whole x, and the span is
                                // half-open. Crossings at 3.4 and 8.6 give start 3 and end 9,
                                // painting pixels 3 through 8. A pair that rounds to the same
                                // value paints nothing.
                                int start = (int)(x_temp[i] + 0.5f);
                                int end = (int)(x_temp[i + 1] + 0.5f);

                                // In Normal mode the background's Opaque flag chooses between by
                                // and bw per pixel. Other modes go through BlendPixel with the
                                // blender chosen above.
                                if (blendMode == BlendMode.Normal)
                                {
                                    for (int l2 = start; l2 < end; l2++)
                                        data[l2] = isOverlayOpaque ?
                                            PixelOps.by(d2[l2], color) : PixelOps.bw(d2[l2], color);
                                }
                                else
                                {
                                    for (int l2 = start; l2 < end; l2++)
                                        data[l2] = BlendPixel(d2[l2], color, isOverlayOpaque, blender);
                                }
                            }
                        }
                        else
                        {
                            // The mask row pointer for this scan line is fetched once and reused
                            // for every span of the row.
                            byte* mData = mask.c(yScanLine);
                            // PixelOps.cb on the packed color splits this branch. When it is true,
                            // the span is painted with the color and then passed to mask.i. When
                            // it is false, the span is written from the background through
                            // PixelOps.cc and mask.h receives maskValue.
                            if (PixelOps.cb(color))
                            {
                                for (int i = 0; i < cross_num; i += 2)
                                {
                                    int start = (int)(x_temp[i] + 0.5f);
                                    int end = (int)(x_temp[i + 1] + 0.5f);

                                    if (blendMode == BlendMode.Normal)
                                    {
                                        for (int l2 = start; l2 < end; l2++)
                                            data[l2] = isOverlayOpaque ?
                                                PixelOps.by(d2[l2], color) : PixelOps.bw(d2[l2], color);
                                    }
                                    else
                                    {
                                        for (int l2 = start; l2 < end; l2++)
                                            data[l2] = BlendPixel(d2[l2], color, isOverlayOpaque, blender);
                                    }

                                    // The mask call gets the same half-open span that was just
                                    // painted.
                                    mask.i(mData, start, end);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < cross_num; i += 2)
                                {
                                    int start = (int)(x_temp[i] + 0.5f);
                                    int end = (int)(x_temp[i + 1] + 0.5f);

                                    // The fill color is not used on this branch; each pixel is
                                    // derived from the background pixel and the opaque flag alone.
                                    for (int l2 = start; l2 < end; l2++)
                                        data[l2] = PixelOps.cc(d2[l2], isOverlayOpaque);

                                    mask.h(mData, start, end, maskValue);
                                }
                            }
                        }

                        // Advance to the next row; both buffers step by the same width.
                        d2 += pixelWidth;
                        data += pixelWidth;
                    }

                    return;
                }

                // Antialiased paths: each pixel is split into sub-samples, and the number of
                // covered sub-samples weights the blend.
                if (!slowAntialiasing)
                {
                    #region 3x3 supersampling
                    // Each pixel owns three bytes per sub-row, so buffer index 0 maps to
                    // sub-column startX * 3. For startX 10 and endX 20, each buffer holds 30 bytes
                    // starting at sub-column 30.
                    int start_x = startX * 3;
                    int len = (endX - startX) * 3;
                    int n = len;
                    // One buffer per sub-row of the pixel row, allocated once for the whole band.
                    byte[] temp0 = new byte[n];
                    byte[] temp1 = new byte[n];
                    byte[] temp2 = new byte[n];

                    // The arrays are pinned so the raw pointers stay valid while FillPathMasks3x3
                    // and the coverage loops use them.
                    fixed (byte* temp0f = temp0, temp1f = temp1, temp2f = temp2)
                    {
                        byte* temp0p = temp0f, temp1p = temp1f, temp2p = temp2f;
                        for (int i = startY; i < endY; ++i)
                        {
                            // The first row uses the freshly allocated buffers. On every later
                            // row, each buffer passes through PixelOps.fp before FillPathMasks3x3
                            // runs again.
                            if (i != startY)
                            {
                                PixelOps.fp(temp0p, n, false);
                                PixelOps.fp(temp1p, n, false);
                                PixelOps.fp(temp2p, n, false);
                            }
                            // FillPathMasks3x3 receives the three buffers for pixel row i,
                            // together with the polygons, the crossing scratch and the column
                            // limits. The bytes it leaves are read below as coverage.
                            FillPathMasks3x3(x_temp, temp0p, temp1p, temp2p, start_x, polys, oblique_temp, windingFill, i, left, right);

                            // These pointers start at column startX of the current row and advance
                            // one pixel for every three sub-columns.
                            uint* bp = d2 + startX;
                            uint* p = data + startX;

                            if (mask == null)
                            {
                                for (int n2 = 0; n2 < n; n2 += 3)
                                {
                                    // Sums the 3x3 block of this pixel as a count out of 9. A
                                    // count of 9 takes the full-strength blend, 0 leaves the pixel
                                    // untouched, and anything between blends with weight cover /
                                    // 9, so 6 covered sub-samples give about 0.667.
                                    int cover = (temp0p[n2] + temp0p[n2 + 1] + temp0p[n2 + 2]) +
                                    (temp1p[n2] + temp1p[n2 + 1] + temp1p[n2 + 2]) +
                                    (temp2p[n2] + temp2p[n2 + 1] + temp2p[n2 + 2]);

                                    if (blendMode == BlendMode.Normal)
                                    {
                                        if (cover == 9)
                                        {
                                            *p = isOverlayOpaque ? PixelOps.by(*bp, color) : PixelOps.bw(*bp, color);
                                        }
                                        else if (cover != 0)
                                        {
                                            *p = isOverlayOpaque ?
                                                PixelOps.bx(*bp, color, (float)cover / 9f) :
                                                PixelOps.bv(*bp, color, (float)cover / 9f);
                                        }
                                    }
                                    else
                                    {
                                        // In the other blend modes, full coverage uses BlendPixel
                                        // and partial coverage uses BlendWithAdjuster with the
                                        // same cover / 9 weight.
                                        if (cover == 9)
                                        {
                                            *p = BlendPixel(*bp, color, isOverlayOpaque, blender);
                                        }
                                        else if (cover != 0)
                                        {
                                            *p = BlendWithAdjuster(*bp, color, isOverlayOpaque, blender, (float)cover / 9f);
                                        }
                                    }

                                    bp++;
                                    p++;
                                }
                            }
                            else
                            {
                                // mp follows p as an absolute column, so the mask is addressed by
                                // x rather than by buffer offset.
                                byte* mData = mask.c(i);
                                int mp = startX;
                                // As in the aliased path, PixelOps.cb on the color splits the
                                // masked branch. In the true case, every pixel with any coverage
                                // also gets mask.f at its column.
                                if (PixelOps.cb(color))
                                {
                                    for (int n2 = 0; n2 < n; n2 += 3)
                                    {
                                        int cover = (temp0p[n2] + temp0p[n2 + 1] + temp0p[n2 + 2]) +
                                        (temp1p[n2] + temp1p[n2 + 1] + temp1p[n2 + 2]) +
                                        (temp2p[n2] + temp2p[n2 + 1] + temp2p[n2 + 2]);

                                        if (blendMode == BlendMode.Normal)
                                        {
                                            if (cover == 9)
                                            {
                                                *p = isOverlayOpaque ? PixelOps.by(*bp, color) : PixelOps.bw(*bp, color);
                                                // The mask call happens for full and partial
                                                // coverage alike; only zero coverage skips it.
                                                mask.f(mData, mp);
                                            }
                                            else if (cover != 0)
                                            {
                                                *p = isOverlayOpaque ?
                                                    PixelOps.bx(*bp, color, (float)cover / 9f) :
                                                    PixelOps.bv(*bp, color, (float)cover / 9f);
                                                mask.f(mData, mp);
                                            }
                                        }
                                        else
                                        {
                                            if (cover == 9)
                                            {
                                                *p = BlendPixel(*bp, color, isOverlayOpaque, blender);
                                                mask.f(mData, mp);
                                            }
                                            else if (cover != 0)
                                            {
                                                *p = BlendWithAdjuster(*bp, color, isOverlayOpaque, blender, (float)cover / 9f);
                                                mask.f(mData, mp);
                                            }
                                        }

                                        bp++;
                                        p++;
                                        mp++;
                                    }
                                }
                                else
                                {
                                    // In the false case the amount of coverage does not matter.
                                    // Any covered sub-sample replaces the pixel with PixelOps.cc
                                    // of the background and hands maskValue to mask.e.
                                    for (int n2 = 0; n2 < n; n2 += 3)
                                    {
                                        int cover = (temp0p[n2] + temp0p[n2 + 1] + temp0p[n2 + 2]) +
                                        (temp1p[n2] + temp1p[n2 + 1] + temp1p[n2 + 2]) +
                                        (temp2p[n2] + temp2p[n2 + 1] + temp2p[n2 + 2]);

                                        if (cover != 0)
                                        {
                                            *p = PixelOps.cc(*bp, isOverlayOpaque);
                                            mask.e(mData, mp, maskValue);
                                        }

                                        bp++;
                                        p++;
                                        mp++;
                                    }
                                }
                            }

                            // Next row for target and background; the sub-sample buffers are
                            // handled at the top of the loop.
                            d2 += pixelWidth;
                            data += pixelWidth;
                        }
                    }

                    return;
                    #endregion
                }
                else
                {
                    #region 5x5 supersampling
                    // The 5x5 variant uses five bytes per pixel per sub-row and five sub-rows. For
                    // startX 4 and endX 6, each buffer holds 10 bytes starting at sub-column 20.
                    int start_x = startX * 5;
                    int len = (endX - startX) * 5;
                    int n = len;
                    {
                        // Five sub-row buffers, allocated once per call and pinned together below.
                        byte[] temp0 = new byte[n];
                        byte[] temp1 = new byte[n];
                        byte[] temp2 = new byte[n];
                        byte[] temp3 = new byte[n];
                        byte[] temp4 = new byte[n];

                        fixed (byte* temp0f = temp0, temp1f = temp1, temp2f = temp2, temp3f = temp3, temp4f = temp4)
                        {
                            byte* temp0p = temp0f, temp1p = temp1f, temp2p = temp2f, temp3p = temp3f, temp4p = temp4f;
                            for (int i = startY; i < endY; ++i)
                            {
                                // As in the 3x3 path, rows after the first send their buffers
                                // through PixelOps.fp before refilling.
                                if (i != startY)
                                {
                                    PixelOps.fp(temp0p, n, false);
                                    PixelOps.fp(temp1p, n, false);
                                    PixelOps.fp(temp2p, n, false);
                                    PixelOps.fp(temp3p, n, false);
                                    PixelOps.fp(temp4p, n, false);
                                }
                                // FillPathMasks5x5 takes the five buffers for row i, and their
                                // bytes are then summed per 5x5 block.
                                FillPathMasks5x5(x_temp, temp0p, temp1p, temp2p, temp3p, temp4p, start_x, polys,
                                    oblique_temp, windingFill, i, left, right);

                                uint* bp = d2 + startX;
                                uint* p = data + startX;

                                if (mask == null)
                                {
                                    for (int n2 = 0; n2 < n; n2 += 5)
                                    {
                                        // Coverage is counted out of 25. A count of 25 takes the
                                        // full blend, 0 skips the pixel, and otherwise the weight
                                        // is cover / 25, so 10 covered sub-samples give 0.4.
                                        int cover = (temp0p[n2] + temp0p[n2 + 1] + temp0p[n2 + 2] + temp0p[n2 + 3] + temp0p[n2 + 4]) +
                                        (temp1p[n2] + temp1p[n2 + 1] + temp1p[n2 + 2] + temp1p[n2 + 3] + temp1p[n2 + 4]) +
                                        (temp2p[n2] + temp2p[n2 + 1] + temp2p[n2 + 2] + temp2p[n2 + 3] + temp2p[n2 + 4]) +
                                        (temp3p[n2] + temp3p[n2 + 1] + temp3p[n2 + 2] + temp3p[n2 + 3] + temp3p[n2 + 4]) +
                                        (temp4p[n2] + temp4p[n2 + 1] + temp4p[n2 + 2] + temp4p[n2 + 3] + temp4p[n2 + 4]);

                                        if (blendMode == BlendMode.Normal)
                                        {
                                            if (cover == 25)
                                            {
                                                *p = isOverlayOpaque ? PixelOps.by(*bp, color) : PixelOps.bw(*bp, color);
                                            }
                                            else if (cover != 0)
                                            {
                                                *p = isOverlayOpaque ?
                                                    PixelOps.bx(*bp, color, (float)cover / 25f) :
                                                    PixelOps.bv(*bp, color, (float)cover / 25f);
                                            }
                                        }
                                        else
                                        {
                                            // The other blend modes mirror the 3x3 logic with the
                                            // 25-sample denominator.
                                            if (cover == 25)
                                            {
                                                *p = BlendPixel(*bp, color, isOverlayOpaque, blender);
                                            }
                                            else if (cover != 0)
                                            {
                                                *p = BlendWithAdjuster(*bp, color, isOverlayOpaque, blender, (float)cover / 25f);
                                            }
                                        }

                                        bp++;
                                        p++;
                                    }
                                }
                                else
                                {
                                    // Absolute column for the mask calls, stepped once per pixel.
                                    byte* mData = mask.c(i);
                                    int mp = startX;
                                    // The color-based split is the same as in the 3x3 masked path.
                                    if (PixelOps.cb(color))
                                    {
                                        for (int n2 = 0; n2 < n; n2 += 5)
                                        {
                                            int cover = (temp0p[n2] + temp0p[n2 + 1] + temp0p[n2 + 2] + temp0p[n2 + 3] + temp0p[n2 + 4]) +
                                            (temp1p[n2] + temp1p[n2 + 1] + temp1p[n2 + 2] + temp1p[n2 + 3] + temp1p[n2 + 4]) +
                                            (temp2p[n2] + temp2p[n2 + 1] + temp2p[n2 + 2] + temp2p[n2 + 3] + temp2p[n2 + 4]) +
                                            (temp3p[n2] + temp3p[n2 + 1] + temp3p[n2 + 2] + temp3p[n2 + 3] + temp3p[n2 + 4]) +
                                            (temp4p[n2] + temp4p[n2 + 1] + temp4p[n2 + 2] + temp4p[n2 + 3] + temp4p[n2 + 4]);

                                            if (blendMode == BlendMode.Normal)
                                            {
                                                if (cover == 25)
                                                {
                                                    *p = isOverlayOpaque ? PixelOps.by(*bp, color) : PixelOps.bw(*bp, color);
                                                    mask.f(mData, mp);
                                                }
                                                else if (cover != 0)
                                                {
                                                    *p = isOverlayOpaque ?
                                                        PixelOps.bx(*bp, color, (float)cover / 25f) :
                                                        PixelOps.bv(*bp, color, (float)cover / 25f);
                                                    mask.f(mData, mp);
                                                }
                                            }
                                            else
                                            {
                                                if (cover == 25)
                                                {
                                                    *p = BlendPixel(*bp, color, isOverlayOpaque, blender);
                                                    mask.f(mData, mp);
                                                }
                                                else if (cover != 0)
                                                {
                                                    *p = BlendWithAdjuster(*bp, color, isOverlayOpaque, blender, (float)cover / 25f);
                                                    mask.f(mData, mp);
                                                }
                                            }

                                            bp++;
                                            p++;
                                            mp++;
                                        }
                                    }
                                    else
                                    {
                                        // Coverage amount is ignored here. Any covered sub-sample
                                        // triggers the background-only write and the mask.e call.
                                        for (int n2 = 0; n2 < n; n2 += 5)
                                        {
                                            int cover = (temp0p[n2] + temp0p[n2 + 1] + temp0p[n2 + 2] + temp0p[n2 + 3] + temp0p[n2 + 4]) +
                                            (temp1p[n2] + temp1p[n2 + 1] + temp1p[n2 + 2] + temp1p[n2 + 3] + temp1p[n2 + 4]) +
                                            (temp2p[n2] + temp2p[n2 + 1] + temp2p[n2 + 2] + temp2p[n2 + 3] + temp2p[n2 + 4]) +
                                            (temp3p[n2] + temp3p[n2 + 1] + temp3p[n2 + 2] + temp3p[n2 + 3] + temp3p[n2 + 4]) +
                                            (temp4p[n2] + temp4p[n2 + 1] + temp4p[n2 + 2] + temp4p[n2 + 3] + temp4p[n2 + 4]);

                                            if (cover != 0)
                                            {
                                                *p = PixelOps.cc(*bp, isOverlayOpaque);
                                                mask.e(mData, mp, maskValue);
                                            }

                                            bp++;
                                            p++;
                                            mp++;
                                        }
                                    }
                                }

                                d2 += pixelWidth;
                                data += pixelWidth;
                            }
                        }
                        // This return ends the color-only 5x5 path, which leaves the alpha-mask
                        // paths below.
                        return;
                    }
                    #endregion
                }

            }

            // The grayscale buffer is indexed with the target's pixel width as its row stride, one
            // byte per pixel. It is offset to the band's first row just like the target and
            // background.
            byte* alpha = alphaMask.fm_;
            alpha += startY * pixelWidth;

            // Aliased rendering with alpha uses the same span logic as the color path. Each
            // pixel's color is first combined with its alpha byte through PixelOps.v.
            if (aliased)
            {
                for (int yScanLine = startY; yScanLine < endY; ++yScanLine)
                {
                    // Crossings at the row center, as in the color-only aliased path.
                    int cross_num = windingFill ?
                        PixelOps.r(polys, x_temp, oblique_temp, yScanLine + 0.5f) :
                        PixelOps.n(polys, x_temp, yScanLine + 0.5f);
                    cross_num = PixelOps.i(x_temp, cross_num, left, right);
                    if (mask == null)
                    {
                        for (int i = 0; i < cross_num; i += 2)
                        {
                            int start = (int)(x_temp[i] + 0.5f);
                            int end = (int)(x_temp[i + 1] + 0.5f);

                            if (blendMode == BlendMode.Normal)
                            {
                                for (int l2 = start; l2 < end; l2++)
                                {
                                    // The color now varies per pixel, so it is recomputed inside
                                    // the span loop rather than once per call.
                                    uint c = PixelOps.v(color, alpha[l2]);
                                    data[l2] = isOverlayOpaque ?
                                        PixelOps.by(d2[l2], c) : PixelOps.bw(d2[l2], c);
                                }
                            }
                            else
                            {
                                for (int l2 = start; l2 < end; l2++)
                                    data[l2] = BlendPixel(d2[l2], PixelOps.v(color, alpha[l2]), isOverlayOpaque, blender);
                            }

                        }
                    }
                    else
                    {
                        // With a mask, the PixelOps.cb test moves into the pixel loop because it
                        // now applies to the alpha-adjusted color c.
                        byte* mData = mask.c(yScanLine);

                        for (int i = 0; i < cross_num; i += 2)
                        {
                            int start = (int)(x_temp[i] + 0.5f);
                            int end = (int)(x_temp[i + 1] + 0.5f);

                            if (blendMode == BlendMode.Normal)
                            {
                                for (int l2 = start; l2 < end; l2++)
                                {
                                    uint c = PixelOps.v(color, alpha[l2]);

                                    // When cb(c) is false, the pixel changes only if a separate
                                    // background bitmap was supplied. Without one, both the pixel
                                    // and the mask are left as they were.
                                    if (PixelOps.cb(c))
                                    {
                                        data[l2] = isOverlayOpaque ?
                                            PixelOps.by(d2[l2], c) : PixelOps.bw(d2[l2], c);
                                        mask.f(mData, l2);
                                    }
                                    else if (hasBackground)
                                    {
                                        data[l2] = PixelOps.cc(d2[l2], isOverlayOpaque);
                                        mask.e(mData, l2, maskValue);
                                    }
                                }
                            }
                            else
                            {
                                // The other blend modes follow the same per-pixel decision, with
                                // BlendPixel for the painted case.
                                for (int l2 = start; l2 < end; l2++)
                                {
                                    uint c = PixelOps.v(color, alpha[l2]);

                                    if (PixelOps.cb(c))
                                    {
                                        data[l2] = BlendPixel(d2[l2], c, isOverlayOpaque, blender);
                                        mask.f(mData, l2);
                                    }
                                    else if (hasBackground)
                                    {
                                        data[l2] = PixelOps.cc(d2[l2], isOverlayOpaque);
                                        mask.e(mData, l2, maskValue);
                                    }
                                }
                            }
                        }
                    }

                    // All three row pointers advance together, keeping alpha, background and
                    // target on the same row.
                    alpha += pixelWidth;
                    d2 += pixelWidth;
                    data += pixelWidth;
                }

                return;
            }

            // The antialiased alpha paths follow the color-only ones and add a per-pixel alpha
            // lookup.
            if (!slowAntialiasing)
            {
                #region 3x3 supersampling

                // Same layout of three bytes per pixel; n is the band's sub-column count.
                int start_x = startX * 3;
                int len = (endX - startX) * 3;

                int n = len;
                byte[] temp0 = new byte[n];
                byte[] temp1 = new byte[n];
                byte[] temp2 = new byte[n];

                fixed (byte* temp0f = temp0, temp1f = temp1, temp2f = temp2)
                {
                    byte* temp0p = temp0f, temp1p = temp1f, temp2p = temp2f;
                    for (int i = startY; i < endY; ++i)
                    {
                        // Same per-row buffer handling before the refill.
                        if (i != startY)
                        {
                            PixelOps.fp(temp0p, n, false);
                            PixelOps.fp(temp1p, n, false);
                            PixelOps.fp(temp2p, n, false);
                        }
                        FillPathMasks3x3(x_temp, temp0p, temp1p, temp2p, start_x, polys, oblique_temp, windingFill, i, left, right);

                        // alphap walks the alpha row in step with p and bp, one byte per pixel.
                        byte* alphap = alpha + startX;
                        uint* bp = d2 + startX;
                        uint* p = data + startX;

                        if (mask == null)
                        {
                            for (int n2 = 0; n2 < n; n2 += 3)
                            {
                                // Alpha is applied before coverage: c carries the mask-adjusted
                                // color, and cover / 9 then weights its blend.
                                uint c = PixelOps.v(color, *alphap);

                                int cover = (temp0p[n2] + temp0p[n2 + 1] + temp0p[n2 + 2]) +
                                (temp1p[n2] + temp1p[n2 + 1] + temp1p[n2 + 2]) +
                                (temp2p[n2] + temp2p[n2 + 1] + temp2p[n2 + 2]);

                                if (blendMode == BlendMode.Normal)
                                {
                                    if (cover == 9)
                                    {
                                        *p = isOverlayOpaque ? PixelOps.by(*bp, c) : PixelOps.bw(*bp, c);
                                    }
                                    else if (cover != 0)
                                    {
                                        *p = isOverlayOpaque ?
                                            PixelOps.bx(*bp, c, (float)cover / 9f) :
                                            PixelOps.bv(*bp, c, (float)cover / 9f);
                                    }
                                }
                                else
                                {
                                    if (cover == 9)
                                    {
                                        *p = BlendPixel(*bp, c, isOverlayOpaque, blender);
                                    }
                                    else if (cover != 0)
                                    {
                                        *p = BlendWithAdjuster(*bp, c, isOverlayOpaque, blender, (float)cover / 9f);
                                    }
                                }

                                alphap++;
                                bp++;
                                p++;
                            }
                        }
                        else
                        {
                            // Unlike the color-only masked path, the cb test runs per pixel on c,
                            // so one row can mix painted pixels with background-only pixels.
                            byte* mData = mask.c(i);
                            int mp = startX;

                            for (int n2 = 0; n2 < n; n2 += 3)
                            {
                                uint c = PixelOps.v(color, *alphap);

                                int cover = (temp0p[n2] + temp0p[n2 + 1] + temp0p[n2 + 2]) +
                                (temp1p[n2] + temp1p[n2 + 1] + temp1p[n2 + 2]) +
                                (temp2p[n2] + temp2p[n2 + 1] + temp2p[n2 + 2]);

                                // When cb(c) is true, the pixel gets the coverage-weighted blend
                                // and mask.f is called at every covered column.
                                if (PixelOps.cb(c))
                                {
                                    if (blendMode == BlendMode.Normal)
                                    {
                                        if (cover == 9)
                                        {
                                            *p = isOverlayOpaque ? PixelOps.by(*bp, c) : PixelOps.bw(*bp, c);
                                            mask.f(mData, mp);
                                        }
                                        else if (cover != 0)
                                        {
                                            *p = isOverlayOpaque ?
                                                PixelOps.bx(*bp, c, (float)cover / 9f) :
                                                PixelOps.bv(*bp, c, (float)cover / 9f);
                                            mask.f(mData, mp);
                                        }
                                    }
                                    else
                                    {
                                        if (cover == 9)
                                        {
                                            *p = BlendPixel(*bp, c, isOverlayOpaque, blender);
                                            mask.f(mData, mp);
                                        }
                                        else if (cover != 0)
                                        {
                                            *p = BlendWithAdjuster(*bp, c, isOverlayOpaque, blender, (float)cover / 9f);
                                            mask.f(mData, mp);
                                        }
                                    }
                                }
                                else if (hasBackground)
                                {
                                    if (cover != 0)
                                    {
                                        *p = PixelOps.cc(*bp, isOverlayOpaque);
                                        mask.e(mData, mp, maskValue);
                                    }
                                }

                                // Every pointer and the column index advance even when nothing was
                                // written, so they stay aligned.
                                alphap++;
                                bp++;
                                p++;
                                mp++;
                            }
                        }

                        // Next row for alpha, background and target.
                        alpha += pixelWidth;
                        d2 += pixelWidth;
                        data += pixelWidth;
                    }
                }

                return;
                #endregion
            }

            #region 5x5 supersampling

            // These locals live in the method's outer scope. C# rejects reusing names already
            // declared in the nested blocks above, which is why they carry suffixes. For startX 2
            // and endX 5, each of the five buffers holds 15 bytes starting at sub-column 10.
            int start_x2 = startX * 5;
            int len2 = (endX - startX) * 5;

            int n3 = len2;
            byte[] tempA0 = new byte[n3];
            byte[] tempA1 = new byte[n3];
            byte[] tempA2 = new byte[n3];
            byte[] tempA3 = new byte[n3];
            byte[] tempA4 = new byte[n3];

            // Pinned for the whole band, like the other supersampled paths.
            fixed (byte* temp0f = tempA0, temp1f = tempA1, temp2f = tempA2, temp3f = tempA3, temp4f = tempA4)
            {
                byte* temp0p = temp0f, temp1p = temp1f, temp2p = temp2f, temp3p = temp3f, temp4p = temp4f;
                for (int i = startY; i < endY; ++i)
                {
                    if (i != startY)
                    {
                        PixelOps.fp(temp0p, n3, false);
                        PixelOps.fp(temp1p, n3, false);
                        PixelOps.fp(temp2p, n3, false);
                        PixelOps.fp(temp3p, n3, false);
                        PixelOps.fp(temp4p, n3, false);
                    }
                    // Sub-row buffers for row i, read below in 5x5 blocks.
                    FillPathMasks5x5(x_temp, temp0p, temp1p, temp2p, temp3p, temp4p, start_x2, polys, oblique_temp, windingFill, i, left, right);

                    byte* alphap = alpha + startX;
                    uint* bp = d2 + startX;
                    uint* p = data + startX;

                    if (mask == null)
                    {
                        for (int n2 = 0; n2 < n3; n2 += 5)
                        {
                            // Alpha-adjusted color for this pixel; the 25-sample coverage then
                            // weights it.
                            uint c = PixelOps.v(color, *alphap);

                            int cover = (temp0p[n2] + temp0p[n2 + 1] + temp0p[n2 + 2] + temp0p[n2 + 3] + temp0p[n2 + 4]) +
                            (temp1p[n2] + temp1p[n2 + 1] + temp1p[n2 + 2] + temp1p[n2 + 3] + temp1p[n2 + 4]) +
                            (temp2p[n2] + temp2p[n2 + 1] + temp2p[n2 + 2] + temp2p[n2 + 3] + temp2p[n2 + 4]) +
                            (temp3p[n2] + temp3p[n2 + 1] + temp3p[n2 + 2] + temp3p[n2 + 3] + temp3p[n2 + 4]) +
                            (temp4p[n2] + temp4p[n2 + 1] + temp4p[n2 + 2] + temp4p[n2 + 3] + temp4p[n2 + 4]);

                            if (blendMode == BlendMode.Normal)
                            {
                                if (cover == 25)
                                {
                                    *p = isOverlayOpaque ? PixelOps.by(*bp, c) : PixelOps.bw(*bp, c);
                                }
                                else if (cover != 0)
                                {
                                    *p = isOverlayOpaque ?
                                        PixelOps.bx(*bp, c, (float)cover / 25f) :
                                        PixelOps.bv(*bp, c, (float)cover / 25f);
                                }
                            }
                            else
                            {
                                if (cover == 25)
                                {
                                    *p = BlendPixel(*bp, c, isOverlayOpaque, blender);
                                }
                                else if (cover != 0)
                                {
                                    *p = BlendWithAdjuster(*bp, c, isOverlayOpaque, blender, (float)cover / 25f);
                                }
                            }

                            alphap++;
                            bp++;
                            p++;
                        }
                    }
                    else
                    {
                        // Per-pixel cb(c) split, with the absolute column mp for the mask, as in
                        // the 3x3 alpha path.
                        byte* mData = mask.c(i);
                        int mp = startX;
                        for (int n2 = 0; n2 < n3; n2 += 5)
                        {
                            uint c = PixelOps.v(color, *alphap);

                            int cover = (temp0p[n2] + temp0p[n2 + 1] + temp0p[n2 + 2] + temp0p[n2 + 3] + temp0p[n2 + 4]) +
                            (temp1p[n2] + temp1p[n2 + 1] + temp1p[n2 + 2] + temp1p[n2 + 3] + temp1p[n2 + 4]) +
                            (temp2p[n2] + temp2p[n2 + 1] + temp2p[n2 + 2] + temp2p[n2 + 3] + temp2p[n2 + 4]) +
                            (temp3p[n2] + temp3p[n2 + 1] + temp3p[n2 + 2] + temp3p[n2 + 3] + temp3p[n2 + 4]) +
                            (temp4p[n2] + temp4p[n2 + 1] + temp4p[n2 + 2] + temp4p[n2 + 3] + temp4p[n2 + 4]);


                            if (PixelOps.cb(c))
                            {
                                if (blendMode == BlendMode.Normal)
                                {
                                    if (cover == 25)
                                    {
                                        *p = isOverlayOpaque ? PixelOps.by(*bp, c) : PixelOps.bw(*bp, c);
                                        mask.f(mData, mp);
                                    }
                                    else if (cover != 0)
                                    {
                                        *p = isOverlayOpaque ?
                                            PixelOps.bx(*bp, c, (float)cover / 25f) :
                                            PixelOps.bv(*bp, c, (float)cover / 25f);
                                        mask.f(mData, mp);
                                    }
                                }
                                else
                                {
                                    if (cover == 25)
                                    {
                                        *p = BlendPixel(*bp, c, isOverlayOpaque, blender);
                                        mask.f(mData, mp);
                                    }
                                    else if (cover != 0)
                                    {
                                        *p = BlendWithAdjuster(*bp, c, isOverlayOpaque, blender, (float)cover / 25f);
                                        mask.f(mData, mp);
                                    }
                                }
                            }
                            else if (hasBackground)
                            {
                                if (cover != 0)
                                {
                                    *p = PixelOps.cc(*bp, isOverlayOpaque);
                                    mask.e(mData, mp, maskValue);
                                }
                            }

                            alphap++;
                            bp++;
                            p++;
                            mp++;
                        }
                    }

                    // Row advance for all three buffers.
                    alpha += pixelWidth;
                    d2 += pixelWidth;
                    data += pixelWidth;
                }
            }

            return;
            #endregion

        }

        #region FillPath
        /// <summary>
        /// Fills path with brush under the current transform, clip, masks and blend mode, with the
        /// checks in a fixed order. A SolidBrush forwards to the color overload before the path is
        /// checked for null. A null or invisible brush draws nothing. Hatch brushes and an active
        /// clip region each take their own route. Only linear gradient, radial gradient and image
        /// brushes reach the scanline code. Any other brush type returns after the bounds pass
        /// without drawing.
        /// </summary>
        public void FillPath(GraphicsPath path, Brush brush)
        {
            var sbrush = brush as SolidBrush;
            if (sbrush != null)
            {
                FillPath(path, sbrush.Color);
                return;
            }

            if (path == null)
                throw new ArgumentNullException(nameof(path));

            if (brush == null || !brush.Visible)
                return;

            if (brush is HatchBrush hb)
            {
                FillPathWithHatch(path, hb);
                return;
            }

            // With a clip region, the work goes to RenderBrushFill. It receives a clone of
            // clipRegion, the result of combining that clone with the path by intersection under
            // the current transform, an identity matrix and brushTransform.
            if (this.clipRegion != null)
            {
                var clone = this.clipRegion.Clone();
                var clip2 = clone.CombineWithPath(path, RegionCombineMode.Intersect, transform);
                RenderBrushFill(clone, null, brush, clip2, Matrix3x2.Identity, brushTransform);
                return;
            }
            // The field is read once into a local, so every check and every later render call use
            // the same bitmap.
            var baseB = bitmap;
            if (baseB == null)
            {
                throw new Exception(Strings.ImageDiscarded);
            }
            // Premultiplied pixel data is accepted only when the bitmap is opaque.
            if (baseB.Premultiplied && !baseB.Opaque)
            {
                throw new Exception(Strings.PremultipliedNotSupported);
            }
            var cur = maskBitmap;
            // cur is the bitmap pixels are blended from: maskBitmap when set, otherwise the target
            // itself. hasBackground records which case applies. In the alpha-mask paths of
            // RenderScanlines, it gates the background-only writes.
            bool hasBackground = true;
            if (cur == null)
            {
                cur = baseB;
                hasBackground = false;
            }
            else
            {
                if (!cur.HasImage)
                {
                    throw new Exception(Strings.ImageRequired);
                }
                // The background is indexed with the target's row width and height, so any size
                // difference is rejected here.
                if (cur.PixelWidth != baseB.PixelWidth || cur.PixelHeight != baseB.PixelHeight)
                {
                    throw new Exception(Strings.WrongSizeOfBackgroundBitmap);
                }
                if (cur.Premultiplied && !cur.Opaque)
                {
                    throw new Exception(Strings.PremultipliedNotSupported);
                }
            }
            // Device extents, from the transformed figures, and brush extents, from points mapped
            // with the brush matrix, are gathered in one pass.
            float minX = 0f;
            float maxX = 0f;
            float minY = 0f;
            float maxY = 0f;
            float brushMinY = 0f;
            float brushMaxY = 0f;
            float brushMinX = 0f;
            float brushMaxX = 0f;
            IFigure[] figures = path.Figures;
            Matrix3x2 pathTransform = transform;
            // matrix is used here for the brush extents and is later handed to the renderer
            // together with the sampler.
            Matrix3x2 matrix = brushTransform;
            int figureCount = 0;
            for (int l = 0; l < figures.Length; l++)
            {
                IFigure figureF = figures[l];
                // A figure whose Flatten returns false is skipped entirely; it adds nothing to the
                // extents or to figureCount.
                if (figureF.Flatten(pathTransform))
                {
                    PointF[] fp = figureF.TransformedPoints;
                    // Later figures only widen the box. The first one sets it outright, because
                    // the zero defaults would otherwise pull the box toward the origin.
                    if (figureCount != 0)
                    {
                        if (minX > figureF.TransformedMinX)
                        {
                            minX = figureF.TransformedMinX;
                        }

                        if (maxX < figureF.TransformedMaxX)
                        {
                            maxX = figureF.TransformedMaxX;
                        }

                        if (minY > figureF.TransformedMinY)
                        {
                            minY = figureF.TransformedMinY;
                        }

                        if (maxY < figureF.TransformedMaxY)
                        {
                            maxY = figureF.TransformedMaxY;
                        }
                    }
                    else
                    {
                        minX = figureF.TransformedMinX;
                        maxX = figureF.TransformedMaxX;
                        minY = figureF.TransformedMinY;
                        maxY = figureF.TransformedMaxY;

                        // 開始点を入れる
                        var from = PixelOps.gd(fp[0], matrix);
                        // The brush extents start from the first point's mapped position. The loop
                        // below maps that point again, which leaves the extents unchanged.
                        brushMaxX = brushMinX = from.X;
                        brushMaxY = brushMinY = from.Y;
                    }
                    figureCount++;
                    // Every flattened point is mapped through PixelOps.gd with the brush matrix,
                    // and its X and Y widen the brush extents independently.
                    for (int j = 0; j < fp.Length; j++)
                    {
                        var to = PixelOps.gd(fp[j], matrix);
                        if (brushMinX > to.X)
                        {
                            brushMinX = to.X;
                        }
                        if (brushMaxX < to.X)
                        {
                            brushMaxX = to.X;
                        }
                        if (brushMinY > to.Y)
                        {
                            brushMinY = to.Y;
                        }
                        if (brushMaxY < to.Y)
                        {
                            brushMaxY = to.Y;
                        }
                    }
                }

            }
            // Nothing flattened means nothing to draw. No sampler exists yet, so there is nothing
            // to reset.
            if (figureCount == 0)
            {
                return;
            }
            // Brush-space box: mapped points spanning x 10 to 50 and y 20 to 35 give a rectangle
            // at (10, 20) sized 40 by 15.
            var bounds = new RectangleF(brushMinX, brushMinY, brushMaxX - brushMinX, brushMaxY - brushMinY);
            ColorSampler sampler = null;
            // The gradient samplers receive this box and the image sampler does not. For a radial
            // brush, the id_ flag chooses between the focal and the plain radial shader.
            if (brush is LinearGradientBrush lgb)
            {
                sampler = new LinearGradientShader(lgb, bounds);
            }
            else if (brush is RadialGradientBrush rb)
            {
                if (rb.id_)
                {
                    sampler = new FocalGradientShader(rb, bounds);
                }
                else
                {
                    sampler = new RadialGradientShader(rb, bounds);
                }
            }
            else if (brush is ImageBrush ib)
            {
                sampler = new ImageBrushSampler(ib);
            }
            // Brush types other than these three leave sampler null and end the fill without
            // drawing.
            if (sampler == null)
            {
                return;
            }
            // A second pass collects the polygons. A figure is included when its MaxIntersections
            // is positive, and those counts are summed into the maxIntersections value the
            // renderer receives.
            PointF[][] points = new PointF[figureCount][];
            int count = 0;
            int maxIntersections = 0;
            for (int k = 0; k < figures.Length; k++)
            {
                IFigure figureF = figures[k];
                int k2 = figureF.MaxIntersections;
                if (k2 > 0)
                {
                    points[count] = figureF.TransformedPoints;
                    maxIntersections += k2;
                    count++;
                }
            }
            Rectangle clipBounds;
            // Without useClipBounds, the whole bitmap is the limit.
            if (!useClipBounds)
            {
                clipBounds = new Rectangle(0, 0, baseB.PixelWidth, baseB.PixelHeight);
            }
            else
            {
                clipBounds = this.clipBounds;
            }

            // The range is widened by just under a pixel on each side before truncation: minX 12.3
            // gives 11 and maxX 40.2 gives 41, and both are then clamped to the clip rectangle.
            // The cast truncates toward zero, so -0.5 gives -1, and Math.Max then uses
            // clipBounds.X when that is larger.
            int startX = Math.Max((int)(minX - 0.995f), clipBounds.X);
            int endX = Math.Min((int)(maxX + 0.995f), clipBounds.Right);
            // An empty column range ends the fill. Like every exit after the sampler is created,
            // it resets the sampler.
            if (startX >= endX)
            {
                sampler.Reset();
                return;
            }

            var alphaMask = grayscaleMask;
            var mask = bilevelMask;
            // Rows use the same widening and clamping as columns.
            int startY = Math.Max((int)(minY - 0.995f), clipBounds.Y);
            int endY = Math.Min((int)(maxY + 0.995f), clipBounds.Bottom);
            // The inverse of maskInverted is passed on as the mask value.
            bool bypassMask = !maskInverted;
            bool windingFill = path.FillMode == GrapeCity.Documents.Drawing.FillMode.Winding;
            // UseLightHinting and UseFullHinting are passed as the aliased and slowAntialiasing
            // switches. In the color RenderScanlines above, these select single-sample rows or 5x5
            // instead of 3x3 coverage.
            bool aliased = this.UseLightHinting;
            bool slowAntialiasing = this.UseFullHinting;
            // Bands under eight rows, or calls with parallelism disabled, render on the calling
            // thread in one call.
            if (!allowParallelRendering || endY - startY < 8)
            {
                RenderScanlines(startY, endY, startX, endX, points, sampler, matrix,
                    windingFill, maxIntersections, baseB, cur, alphaMask, mask, hasBackground, bypassMask,
                    this.blendMode, aliased, slowAntialiasing);
                sampler.Reset();
                return;
            }

            // Four contiguous bands: a quarter of the rows, a third of the rest, half of what
            // remains, then the remainder. Rows 0 to 100 split at 25, 50 and 75. Rows 10 to 21
            // split at 12, 15 and 18, giving bands of 2, 3, 3 and 3 rows.
            int split1 = ((endY - startY) >> 2) + startY;
            int split2 = (endY - split1) / 3 + split1;
            int split3 = ((endY - split2) >> 1) + split2;

            // Each task gets its own row range, and all four share the same sampler, brush matrix
            // and polygon arrays.
            Task[] tasks = new Task[]{
                    Task.Run(() =>
                    {
                        RenderScanlines(startY, split1, startX, endX, points,
                        sampler, matrix, windingFill, maxIntersections, baseB, cur, alphaMask, mask,
                        hasBackground, bypassMask, this.blendMode, aliased, slowAntialiasing);
                    }), Task.Run(() =>
                    {
                        RenderScanlines(split1, split2, startX, endX, points,
                        sampler, matrix, windingFill, maxIntersections, baseB, cur, alphaMask, mask,
                        hasBackground, bypassMask, this.blendMode, aliased, slowAntialiasing);
                    }), Task.Run(() =>
                    {
                        RenderScanlines(split2, split3, startX, endX, points,
                        sampler, matrix, windingFill, maxIntersections, baseB, cur, alphaMask, mask,
                        hasBackground, bypassMask, this.blendMode, aliased, slowAntialiasing);
                    }), Task.Run(() =>
                    {
                        RenderScanlines(split3, endY, startX, endX, points,
                        sampler, matrix, windingFill, maxIntersections, baseB, cur, alphaMask, mask,
                        hasBackground, bypassMask, this.blendMode, aliased, slowAntialiasing);
                    })};

            // Reset runs only after every band has finished, because all tasks use the same
            // sampler. If any task fails, WaitAll throws an AggregateException and the reset is
            // skipped.
            Task.WaitAll(tasks);
            sampler.Reset();
        }
        #endregion
    }
}
