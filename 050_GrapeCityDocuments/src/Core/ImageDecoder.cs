/*
 * Turns a PDF image object into a GcBitmap, choosing a filter-specific subclass through
 * GetDecoder. CreateBitmap is the entry point. It validates the size, then decodes any masks: a
 * soft mask through DecodeBytes, or an explicit mask image through DecodeRaw, while a color-key
 * mask is passed into the main image's DecodeBitmap. Afterwards it writes soft-mask alpha into
 * each pixel, or paints masked pixels with the back color, resizing to the larger of the two sizes
 * when they differ, and finally reverses Matte blending. ComputeDecodeRanges and ScaleToByte are
 * shared helpers that subclasses use to map raw samples through the Decode array.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using GrapeCity.Documents.Imaging;
    using GrapeCity.Documents.Pdf;
    using GrapeCity.Documents.Pdf.Graphics.Images;
    using GrapeCity.Documents.Pdf.Localization;
    using GrapeCity.Documents.Pdf.Spec;

    internal abstract class ImageDecoder
    {
        /// <summary>
        /// Builds the main image's bitmap. CreateBitmap supplies the color-key mask (or null), the
        /// color space, and the foreground and background as ARGB uints.
        /// </summary>
        protected abstract GcBitmap DecodeBitmap(EldeRaDocument document, PdfImage2 image, PdfStreamInfo info, int width, int height, IColorKeyMask colorKeyMask, ColorSpace2 colorSpace, uint foreColor, uint backColor);

        /// <summary>
        /// The decoder is chosen from info.ImageFilterName. With no filter, the ImageMask flag
        /// chooses between the two unfiltered decoders, and an unrecognized filter name throws.
        /// </summary>
        private static ImageDecoder GetDecoder(PdfImage2 image, PdfStreamInfo info)
        {
            PdfName filterName = info.ImageFilterName;

            if (filterName.IsNullOrEmpty())
                return image.ImageMask ? (ImageDecoder)ImageMaskDecoder.Instance : PackedImageDecoder.Instance;

            return filterName == PdfName.Std.DCTDecode ? DctDecoder.Instance :
                filterName == PdfName.Std.CCITTFaxDecode ? hj.a :
                filterName == PdfName.Std.JBIG2Decode ? Jbig2Decoder.Instance :
                filterName == PdfName.Std.JPXDecode ? (ImageDecoder)JpxDecoder.Instance :
                throw new Exception(Strings.ak);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected static byte ScaleToByte(float x, float dmin, float dmax)
        {
            return (byte)Math.Min(255, (int)Math.Round((dmin + (x * dmax)) * 255));
        }

        /// <summary>
        /// Turns a Decode array of min/max pairs into a min and a per-level step. A missing array,
        /// or one whose length is not twice componentCount, is replaced by
        /// converter.jy(bitsPerComponent), so the result length follows whichever array is used.
        /// Example: 8 bits with Decode [0 1] gives Max 255, min 0 and step 1/255; [1 0] gives min 1
        /// and step -1/255.
        /// </summary>
        protected static DecodeRange[] ComputeDecodeRanges(float[] decode, ColorSpace2.ColorConverter converter, int componentCount, int bitsPerComponent)
        {
            int Max = (1 << bitsPerComponent) - 1;
            if (decode == null || decode.Length != componentCount * 2)
                decode = converter.jy(bitsPerComponent);
            DecodeRange[] result = new DecodeRange[decode.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                var dmin = decode[i * 2];
                var dmax = decode[i * 2 + 1];
                result[i] = new DecodeRange()
                {
                    DecodeMin = dmin,
                    DecodeStep = (dmax - dmin) / Max
                };
            }

            return result;
        }

        /// <summary>
        /// The default version throws with the subclass name, so a decoder that cannot supply
        /// packed mask bits fails when CreateBitmap asks it to decode a mask image.
        /// </summary>
        protected virtual byte[] DecodeRaw(EldeRaDocument document, PdfImage2 image, PdfStreamInfo info, int width, int height)
        {
            throw new Exception(string.Format(Strings.y, GetType().Name));
        }

        /// <summary>
        /// The default version throws with the subclass name, so soft-mask decoding works only with
        /// subclasses that override this method.
        /// </summary>
        protected virtual byte[] DecodeBytes(EldeRaDocument document, PdfImage2 image, PdfStreamInfo info, int width, int height)
        {
            throw new Exception(string.Format(Strings.z, GetType().Name));
        }

        /// <summary>
        /// Formats the pixel data as rows of hexadecimal values.
        /// </summary>
        public static unsafe string DumpPixels(uint* pixels, int width, int height)
        {
            // Reads width × height values in order. Each row's first value has no leading space,
            // and every row ends with CRLF.
            var s = new System.Text.StringBuilder();
            for (int y = 0; y < height; y++)
            {
                s.Append(string.Format("{0:X8}", *pixels));
                pixels++;
                for (int x = 0; x < width - 1; x++)
                {
                    s.Append(string.Format(" {0:X8}", *pixels));
                    pixels++;
                }

                s.Append("\r\n");
            }

            return s.ToString();
        }

        /// <summary>
        /// Creates a bitmap from the specified PDF image, applying its masks.
        /// </summary>
        public static unsafe GcBitmap CreateBitmap(EldeRaDocument document, PdfImage2 image, Color foreColor, Color backColor)
        {
            // Width and height must be positive; zero or negative values throw before any stream
            // is opened.
            int Width = image.Width;
            if (Width <= 0)
                throw new Exception(string.Format(Strings.ag, Width));

            int Height = image.Height;
            if (Height <= 0)
                throw new Exception(string.Format(Strings.ae, Height));

            var ColorSpace = image.jm();

            var SMask = image.GetSoftMask();

            byte[] SMaskData = null;
            float[] Matte = null;

            PdfImage MaskImage = null;
            byte[] MaskImageData = null;

            IColorKeyMask Stencil = null;

            // A soft mask takes precedence, so the Mask entry is examined only when there is none.
            // A soft mask with a non-positive size is skipped and leaves SMaskData null.
            if (SMask != null)
            {
                if (SMask.Width > 0 && SMask.Height > 0)
                {
                    using (PdfStreamInfo SMaskInfo = SMask.GetImageStreamInfo())
                    {
                        var w = GetDecoder(SMask, SMaskInfo);

                        SMaskData = w.DecodeBytes(document, SMask, SMaskInfo, SMask.Width, SMask.Height);
                        Matte = SMask.GetMatte();
                    }
                }
            }
            else
            {
                // The result of image.jn is used in one of two ways: as a PdfImage whose packed
                // bits come from DecodeRaw, or as an IColorKeyMask passed on to DecodeBitmap.
                var ImgMask = image.jn();
                MaskImage = ImgMask as PdfImage;
                if (MaskImage != null)
                {
                    if (MaskImage.Width > 0 && MaskImage.Height > 0)
                    {
                        using (PdfStreamInfo MIInfo = MaskImage.GetImageStreamInfo())
                        {
                            var w = GetDecoder(MaskImage, MIInfo);
                            MaskImageData = w.DecodeRaw(document, MaskImage, MIInfo, MaskImage.Width, MaskImage.Height);
                        }
                    }
                }
                else
                {
                    Stencil = ImgMask as IColorKeyMask;
                    if (Stencil != null)
                    {
                        // The color-key mask is dropped when there is no color space or when
                        // Stencil.e() differs from ColorSpace.bg.
                        if (ColorSpace == null || ColorSpace.bg != Stencil.e())
                            Stencil = null;
                    }
                }
            }

            // c2 is passed to the decoder as the background color and is also painted into masked
            // pixels below.
            var c1 = (uint)foreColor.ToArgb();
            var c2 = (uint)backColor.ToArgb();

            GcBitmap result;
            using (PdfStreamInfo Info = image.GetImageStreamInfo())
            {
                var w = GetDecoder(image, Info);

                result = w.DecodeBitmap(document, image, Info, Width, Height, Stencil, ColorSpace, c1, c2);
                // A null bitmap from the decoder returns null at once, before any mask is applied.
                if (result == null)
                    return null;
            }


            if (SMaskData != null)
            {
                // The image and the soft mask may differ in size, so both are brought to the
                // larger width and the larger height. Example: a 100×50 image with a 200×100 soft
                // mask gives a 200×100 result.
                int w = Math.Max(Width, SMask.Width);
                int h = Math.Max(Height, SMask.Height);
                if (result.Width != w || result.Height != h)
                {
                    GcBitmap resized = result.Resize(w, h);
                    result.Dispose();
                    result = resized;
                }

                int count = w * h;

                // The pointer starts at byte offset 3 of the first 4-byte pixel and steps 4 bytes
                // per pixel, so only that byte of each pixel is overwritten.
                byte* b3 = (byte*)result.u + 3;
                if (SMask.Width != w || SMask.Height != h)
                {
                    // A mask of a different size goes through grayscale and GcBitmap conversions
                    // so it can be resized; the first byte of each resized pixel is then copied.
                    using (GrayscaleBitmap alphaBitmap = DocumentUtils.CreateLicensedGrayscaleBitmap(SMaskData, SMask.Width, SMask.Height))
                    {
                        using (GcBitmap alpha = alphaBitmap.ToGcBitmap())
                        {
                            using (GcBitmap resizedAlpha = alpha.Resize(w, h))
                            {
                                byte* alphaSrc = (byte*)resizedAlpha.u;
                                for (int i = 0; i < count; i++)
                                {
                                    *b3 = *alphaSrc;
                                    b3 += 4;
                                    alphaSrc += 4;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Short soft-mask data is padded with zeros, so the missing pixels get a byte
                    // of 0.
                    if (SMaskData.Length < count)
                        Array.Resize(ref SMaskData, count);

                    fixed (byte* rawData = SMaskData)
                    {
                        byte* alphaSrc = rawData;

                        for (int i = 0; i < count; i++)
                        {
                            *b3 = *alphaSrc;
                            b3 += 4;
                            alphaSrc++;
                        }
                    }
                }
            }
            else if (MaskImageData != null)
            {
                {
                    // The same larger-of-both sizing as for the soft mask applies here.
                    int w = Math.Max(Width, MaskImage.Width);
                    int h = Math.Max(Height, MaskImage.Height);

                    if (result.Width != w || result.Height != h)
                    {
                        GcBitmap resized = result.Resize(w, h);
                        result.Dispose();
                        result = resized;
                    }

                    int count = w * h;

                    uint* ResultPixels = result.u;

                    if (MaskImage.Width != w || MaskImage.Height != h)
                    {
                        using (var mask1 = DocumentUtils.CreateLicensedBilevelBitmap(MaskImageData, MaskImage.Width, MaskImage.Height))
                        {
                            using (var mask2 = mask1.ToGcBitmap())
                            {
                                using (var rmask = mask2.Resize(w, h))
                                {
                                    uint* pMask = rmask.u;

                                    for (int i = 0; i < count; i++)
                                    {
                                        // Only resized mask pixels equal to uint.MaxValue (all
                                        // bits set) are painted with c2; every other pixel keeps
                                        // the image color.
                                        if (*pMask == uint.MaxValue)
                                            *ResultPixels = c2;

                                        ResultPixels++;
                                        pMask++;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Mask rows are packed 1 bit per pixel, most significant bit first, with
                        // each row padded to a whole byte. Example: w 10 gives stride 2, and pixel
                        // 9 is bit 0x40 of the row's second byte.
                        int stride = (int)Math.Ceiling(w / 8D);
                        int maskLength = stride * h;
                        // Short data is padded with zeros, which leaves the affected pixels
                        // unpainted.
                        if (MaskImageData.Length < maskLength)
                            Array.Resize(ref MaskImageData, maskLength);

                        fixed (byte* rawData = MaskImageData)
                        {
                            byte* pMask = rawData;

                            for (int y = 0; y < h; y++)
                            {
                                for (int x = 0; x < w; x++)
                                {
                                    byte bits = pMask[x / 8];
                                    // A set bit paints the pixel with c2, and a clear bit keeps
                                    // the decoded color.
                                    if ((bits & (0x80 >> (x % 8))) != 0)
                                        *ResultPixels = c2;


                                    ResultPixels++;
                                }

                                pMask += stride;
                            }
                        }
                    }

                }
            }

            // This runs only when the soft mask carries a Matte array and the image has a color
            // space. It reverses blending against the matte color, using the alpha already stored
            // in byte 3.
            if (Matte != null && ColorSpace != null)
            {
                ColorSpace2.ColorConverter cs = ColorSpace.js();
                if (cs != null)
                {
                    // Pixels are left unchanged unless converter.jx returns true for the Matte
                    // values.
                    if (cs.jx(Matte, out uint c3))
                    {
                        uint r = (c3 >> 16) & 0xff;
                        uint g = (c3 >> 8) & 0xff;
                        uint b = c3 & 0xff;

                        byte* ptr = (byte*)result.u;
                        int num = result.PixelWidth* result.PixelHeight;
        
                        for (int i = 0; i < num; i++)
                        {
                            byte alpha = ptr[3];
                            // Fully transparent pixels get 255 in bytes 0 to 2, which also avoids
                            // dividing by zero below.
                            if (alpha == 0)
                            {
                                ptr[0] = 255;
                                ptr[1] = 255;
                                ptr[2] = 255;
                            }
                            else
                            {
                                // Each channel becomes (value − matte) × 255 / alpha + matte, plus
                                // 0.5, clamped to 0..255 and truncated. Example: value 100, matte
                                // 0 and alpha 128 give 100 × 1.992 + 0.5 ≈ 199.7, stored as 199.
                                float rat = 255F / alpha;

                                int val1 = ptr[0];
                                int val2 = ptr[1];
                                int val3 = ptr[2];

                                ptr[0] = (byte)Math.Max((float)0, Math.Min((float)255, (val1 - r) * rat + r + 0.5F));
                                ptr[1] = (byte)Math.Max((float)0, Math.Min((float)255, (val2 - g) * rat + g + 0.5F));
                                ptr[2] = (byte)Math.Max((float)0, Math.Min((float)255, (val3 - b) * rat + b + 0.5F));
                            }

                            ptr += 4;
                        }
                    }
                }
            }

            return result;
        }
    }
}
