/*
 * Decodes DCTDecode-compressed image streams in two forms. DecodeBytes returns one byte per pixel,
 * scaled through the first Decode range; CreateBitmap in ImageDecoder uses it for soft-mask data.
 * DecodeBitmap builds a full bitmap with one uint per pixel. Both methods require 8 bits per
 * component, pass the stream to an asw instance, and walk the returned frame's data row by row,
 * skipping each row's padding. DecodeBitmap chooses a per-pixel path by the frame's component
 * count (1, 3 or 4), then applies the color-key mask, the decode ranges and the color space's
 * converter, and copies resolution from the frame's metadata. GetDecoder hands out the shared
 * Instance for the DCTDecode filter.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    using System;
    using GrapeCity.Documents.Imaging;
    using GrapeCity.Documents.Imaging.SixLabors.Metadata;
    using GrapeCity.Documents.Pdf;
    using GrapeCity.Documents.Pdf.Localization;
    using GrapeCity.Documents.Pdf.Spec;

    /// <summary>
    /// Processes the images with DCTDecode filter.
    /// </summary>
    internal class DctDecoder : ImageDecoder
    {
        /// <summary>
        /// The single instance of the processor.
        /// </summary>
        public static readonly DctDecoder Instance = new DctDecoder();

        /// <inheritdoc />
        protected override unsafe byte[] DecodeBytes(EldeRaDocument document, PdfImage2 image, PdfStreamInfo info, int width, int height)
        {
            // The decoded frame must report exactly this count, read from ColorSpace2.a.bg; on any
            // mismatch the method throws instead of reinterpreting the samples.
            int componentCount = ColorSpace2.a.bg;

            // Only 8-bit samples are accepted, because the lookup table below has 256 entries
            // indexed by a raw byte; any other depth throws before the stream is read.
            int BitsPerComponent = image.BitsPerComponent;
            if (BitsPerComponent != 8)
                throw new Exception(string.Format(Strings.aj, BitsPerComponent));

            var decode = image.GetDecode();
            // The image's Decode array becomes min/step pairs through the il.aay.b converter, but
            // only the first pair is used below.
            DecodeRange[] ranges = ComputeDecodeRanges(decode, il.aay.b, componentCount, BitsPerComponent);

            using (asw decoder = new asw(false))
            {
                atk metadata;
                // decoder.b reads the encoded stream at the given size; the metadata it also
                // returns is not used in this method.
                atf frame = decoder.b(info.Stream, width, height, out metadata);
                if (frame.h != componentCount)
                    throw new Exception(string.Format(Strings.w, frame.h, componentCount));

                // The output is tightly packed at one byte per pixel, with no row padding, even
                // when source rows are wider.
                byte[] result = new byte[width * height];
                byte[] data;
                int stride;
                frame.c(out data, out stride);

                fixed (byte* resultPtr = result)
                {
                    fixed (byte* dataPtr = data)
                    {
                        byte* src = dataPtr;
                        byte* dst = resultPtr;
                        // These are the bytes to skip at the end of each source row. Example:
                        // width 10 and stride 12 skip 2 bytes, so the next row starts at its own
                        // first sample.
                        int padding = stride - width;
                        float dmin = ranges[0].DecodeMin;
                        float dstep = ranges[0].DecodeStep;

                        // Mapping each possible byte once turns per-pixel float scaling into a
                        // single lookup. Example: with Decode [1 0], dmin is 1 and dstep is
                        // -1/255, so byte 0 maps to 255 and byte 255 maps to 0.
                        byte[] table = new byte[256];
                        for (int i = 0; i < 256; i++)
                            table[i] = ScaleToByte(i, dmin, dstep);

                        for (int y = 0; y < height; y++)
                        {
                            for (int x = 0; x < width; x++)
                            {
                                *dst = table[*src];
                                dst++;
                                src++;
                            }
                            src += padding;
                        }
                    }
                }
                return result;
            }
        }

        /// <inheritdoc />
        protected override unsafe GcBitmap DecodeBitmap(EldeRaDocument document, PdfImage2 image, PdfStreamInfo info, int width, int height, IColorKeyMask colorKeyMask, ColorSpace2 colorSpace, uint foreColor, uint backColor)
        {
            // The color space, its bg count, the 8-bit depth and the converter are all checked
            // before any decoding, so unsupported images fail without reading the stream.
            if (colorSpace == null)
                throw new Exception(Strings.v);
            int NumberOfComponents = colorSpace.bg;
            if (NumberOfComponents <= 0)
                throw new Exception(string.Format(Strings.t, colorSpace.GetType().Name));

            int BitsPerComponent = image.BitsPerComponent;
            if (BitsPerComponent != 8)
                throw new Exception(string.Format(Strings.aj, BitsPerComponent));


            ColorSpace2.ColorConverter converter = colorSpace.js();
            if (converter == null)
                throw new Exception(string.Format(Strings.t, colorSpace.GetType().Name));

            // The value stays null when the decode parameters lack ColorTransform. The 3- and
            // 4-component branches then supply different defaults (1 and 0).
            int? colorTransform = info.ImageFilterDecodeParams?.GetInt(PdfName.Std.ColorTransform, null);

            var decode = image.GetDecode();
            // The ranges come from the Decode array or from the converter's fallback, so their
            // count can differ from NumberOfComponents; the 4-component branch checks rangeCount
            // for that reason.
            DecodeRange[] ranges = ComputeDecodeRanges(decode, converter, NumberOfComponents, BitsPerComponent);
            int rangeCount = ranges.Length;

            using (asw decoder = new asw(false))
            {
                atk metadata;
                atf frame = decoder.b(info.Stream, width, height, out metadata);
                // A mismatch is not an error here. The frame's count wins, so the components
                // buffer, the padding and the switch below all follow what was actually decoded.
                if (frame.h != NumberOfComponents)
                    NumberOfComponents = frame.h;

                // Pixels are later written straight through result.u, one uint per pixel in row
                // order, so the bitmap must have exactly width × height pixels.
                var result = DocumentUtils.CreateLicensedRgbBitmap(width, height, false);
                if (metadata != null)
                {
                    float dpiX;
                    float dpiY;
                    // Resolution is converted to dots per inch, and any unit not listed keeps the
                    // bitmap's default. Example: 118 pixels per centimeter gives 118 × 2.54 ≈
                    // 299.7, and 11811 pixels per meter gives 11811 × 2.54 / 100 ≈ 300.
                    switch (metadata.l)
                    {
                        case PixelResolutionUnit.PixelsPerCentimeter:
                            dpiX = (float)(metadata.j * 2.54F);
                            dpiY = (float)(metadata.k * 2.54F);
                            result.SetDpi(dpiX, dpiY);
                            break;
                        case PixelResolutionUnit.PixelsPerMeter:
                            dpiX = (float)(metadata.j * 2.54F / 100);
                            dpiY = (float)(metadata.k * 2.54F / 100);
                            result.SetDpi(dpiX, dpiY);
                            break;

                        case PixelResolutionUnit.PixelsPerInch:
                            dpiX = (float)metadata.j;
                            dpiY = (float)metadata.k;
                            result.SetDpi(dpiX, dpiY);
                            break;
                    }
                }
                try
                {
                    // One slot is allocated per decoded component and reused for every pixel, so
                    // the pixel loops allocate nothing.
                    float[] components = new float[NumberOfComponents];
                    float min0;
                    float step0;
                    float min1;
                    float step1;
                    float min2;
                    float step2;
                    float min3;
                    float step3;

                    byte[] data;
                    int stride;
                    frame.c(out data, out stride);

                    fixed (byte* dataPtr = data)
                    {
                        byte* src = dataPtr;
                        uint* dst = result.u;
                        // Each source row holds width × component-count bytes, and the rest of the
                        // stride is padding. Example: 3 components, width 5 and stride 16 leave 1
                        // padding byte per row.
                        int padding = stride - width * frame.h;

                        switch (frame.h)
                        {
                            case 1:
                                {
                                    // When the color space does not have exactly one component, a
                                    // single-component frame is converted with ColorSpace2.a's
                                    // converter instead of the image's own.
                                    if (colorSpace == null || colorSpace.bg != 1)
                                    {
                                        converter = ColorSpace2.a.js();
                                    }
                                    var dmin = ranges[0].DecodeMin;
                                    var dstep = ranges[0].DecodeStep;

                                    // All 256 sample values are resolved up front, color-key test
                                    // included, so each pixel costs one table lookup.
                                    uint[] table = new uint[256];
                                    for (int i = 0; i < 256; i++)
                                    {
                                        // A sample value matched by the color-key mask becomes
                                        // backColor instead of a converted color.
                                        if (colorKeyMask != null && colorKeyMask.a(i))
                                            table[i] = backColor;
                                        else
                                        {
                                            components[0] = dmin + i * dstep;
                                            converter.jx(components, out table[i]);
                                        }
                                    }

                                    for (int y = 0; y < height; y++)
                                    {
                                        for (int x = 0; x < width; x++)
                                        {
                                            *dst = table[*src];
                                            dst++;
                                            src++;
                                        }
                                        src += padding;
                                    }
                                }
                                break;

                            case 3:
                                {
                                    min0 = ranges[0].DecodeMin;
                                    step0 = ranges[0].DecodeStep;
                                    min1 = ranges[1].DecodeMin;
                                    step1 = ranges[1].DecodeStep;
                                    min2 = ranges[2].DecodeMin;
                                    step2 = ranges[2].DecodeStep;

                                    // When ColorTransform is absent, three-component data defaults
                                    // to 1, which selects the ati.e branch whenever decoder.q is
                                    // false.
                                    if (!colorTransform.HasValue)
                                        colorTransform = 1;

                                    // When decoder.q is set, the test decoder.r.i == 1 decides and
                                    // the ColorTransform parameter is ignored; otherwise
                                    // ColorTransform == 1 decides.
                                    if ((decoder.q && decoder.r.i == 1) || (!decoder.q && colorTransform == 1))
                                    {
                                        for (int y = 0; y < height; y++)
                                        {
                                            for (int x = 0; x < width; x++)
                                            {
                                                uint color;
                                                byte c0 = *src;
                                                src++;
                                                byte c1 = *src;
                                                src++;
                                                byte c2 = *src;
                                                src++;
                                                // The three stored bytes pass through ati.e first,
                                                // so the color key and the decode ranges see its r,
                                                // g, b outputs rather than the stored bytes.
                                                ati.e(c0, c1, c2, out int r, out int g, out int b);

                                                if (colorKeyMask != null && colorKeyMask.b(r, g, b))
                                                {
                                                    color = backColor;
                                                }
                                                else
                                                {
                                                    components[0] = min0 + r * step0;
                                                    components[1] = min1 + g * step1;
                                                    components[2] = min2 + b * step2;

                                                    converter.jx(components, out color);
                                                }

                                                *dst = color;
                                                dst++;
                                            }
                                            src += padding;
                                        }
                                    }
                                    else
                                    {
                                        for (int y = 0; y < height; y++)
                                        {
                                            for (int x = 0; x < width; x++)
                                            {
                                                uint color;
                                                byte c0 = *src;
                                                src++;
                                                byte c1 = *src;
                                                src++;
                                                byte c2 = *src;
                                                src++;

                                                // In this branch the stored bytes go to the color
                                                // key and the decode ranges unchanged.
                                                if (colorKeyMask != null && colorKeyMask.b(c0, c1, c2))
                                                {
                                                    color = backColor;
                                                }
                                                else
                                                {
                                                    components[0] = min0 + c0 * step0;
                                                    components[1] = min1 + c1 * step1;
                                                    components[2] = min2 + c2 * step2;

                                                    converter.jx(components, out color);
                                                }

                                                *dst = color;
                                                dst++;
                                            }
                                            src += padding;
                                        }
                                    }
                                }
                                break;

                            case 4:
                                {
                                    // Four-component data defaults to 0, so with no entry only
                                    // decoder.q together with decoder.r.i == 2 selects the ati.d
                                    // branch. Unlike the 3-component case, an explicit
                                    // ColorTransform of 1 applies even when decoder.q is set.
                                    if (!colorTransform.HasValue)
                                        colorTransform = 0;

                                    min0 = ranges[0].DecodeMin;
                                    step0 = ranges[0].DecodeStep;
                                    min1 = ranges[1].DecodeMin;
                                    step1 = ranges[1].DecodeStep;
                                    min2 = ranges[2].DecodeMin;
                                    step2 = ranges[2].DecodeStep;

                                    // A fallback Decode array can give fewer than four ranges. The
                                    // fourth range then maps 0..255 onto 0..1 in steps of 1/255.
                                    if (rangeCount >= 4)
                                    {
                                        min3 = ranges[3].DecodeMin;
                                        step3 = ranges[3].DecodeStep;
                                    }
                                    else
                                    {
                                        min3 = 0;
                                        step3 = 1 / 255F;
                                    }

                                    if ((decoder.q && decoder.r.i == 2) || colorTransform == 1)
                                    {
                                        for (int y = 0; y < height; y++)
                                        {
                                            for (int x = 0; x < width; x++)
                                            {
                                                byte c0 = *src;
                                                src++;
                                                byte c1 = *src;
                                                src++;
                                                byte c2 = *src;
                                                src++;
                                                byte c3 = *src;
                                                src++;
                                                // ati.d replaces the first three bytes with k0, k1
                                                // and k2; the fourth byte c3 goes to the color key
                                                // and the range unchanged.
                                                ati.d(c0, c1, c2, c3, out int k0, out int k1, out int k2);
                                                uint color;

                                                if (colorKeyMask != null && colorKeyMask.c(k0, k1, k2, c3))
                                                {
                                                    color = backColor;
                                                }
                                                else
                                                {
                                                    components[0] = min0 + k0 * step0;
                                                    components[1] = min1 + k1 * step1;
                                                    components[2] = min2 + k2 * step2;
                                                    components[3] = min3 + c3 * step3;

                                                    converter.jx(components, out color);
                                                }

                                                *dst = color;
                                                dst++;
                                            }
                                            src += padding;
                                        }
                                    }
                                    else
                                    {
                                        for (int y = 0; y < height; y++)
                                        {
                                            for (int x = 0; x < width; x++)
                                            {
                                                uint color;
                                                byte c0 = *src;
                                                src++;
                                                byte c1 = *src;
                                                src++;
                                                byte c2 = *src;
                                                src++;
                                                byte c3 = *src;
                                                src++;

                                                if (colorKeyMask != null && colorKeyMask.c(c0, c1, c2, c3))
                                                {
                                                    color = backColor;
                                                }
                                                else
                                                {
                                                    components[0] = min0 + c0 * step0;
                                                    components[1] = min1 + c1 * step1;
                                                    components[2] = min2 + c2 * step2;
                                                    components[3] = min3 + c3 * step3;

                                                    converter.jx(components, out color);
                                                }

                                                *dst = color;
                                                dst++;
                                            }
                                            src += padding;
                                        }
                                    }
                                }
                                break;

                            // Any other component count, such as 2, throws; result is then
                            // disposed by the catch below.
                            default:
                                throw new Exception(string.Format(Strings.x, frame.h));
                        }
                    }

                    return result;
                }
                catch
                {
                    // On any failure the partly filled bitmap is disposed before the exception is
                    // rethrown, so callers receive either a finished bitmap or nothing.
                    result.Dispose();
                    throw;
                }
            }
        }
    }
}
