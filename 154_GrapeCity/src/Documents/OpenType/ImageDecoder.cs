/*
 * Turns a PDF image resource into a GcBitmap by picking a decoder from the stream's image filter
 * name, then applying any soft mask, explicit mask or matte. CreateBitmap drives the sequence. It
 * decodes a soft mask through DecodePixels or a mask image through ReadRawData, then decodes the
 * main image through DecodeToBitmap, so one decoder may serve in any of these roles. A mask whose
 * size differs is resampled with nearest-neighbour interpolation, so image and mask share the
 * larger width and height. BuildDecodeMap and ScaleToByte are shared helpers that convert samples
 * through the Decode array.
 */
using System;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
namespace GrapeCity.Documents.OpenType
{
    internal abstract class ImageDecoder
    {
        /// <summary>
        /// A null result makes CreateBitmap return null without applying any mask.
        /// </summary>
        protected abstract GcBitmap DecodeToBitmap(EldeRaDocument doc, IPdfImageResources image, PdfStreamInfo streamInfo, int width, int height, ColorKeyMask colorKeyMask, global::GrapeCity.Documents.Core.GroupKind colorSpace, UInt32 paintColor, UInt32 clearColor);

        /// <summary>
        /// With no filter, image masks go to UnfilteredImageDecoder and other images to
        /// SampleDecoder. The DCTDecode, CCITTFaxDecode, JBIG2Decode and JPXDecode filters each map
        /// to one shared decoder instance, and any other filter name throws.
        /// </summary>
        static ImageDecoder GetDecoder(IPdfImageResources image, PdfStreamInfo streamInfo)
        {
            PdfName name = streamInfo.ImageFilterName;
            if (name.IsNullOrEmpty())
            {
                if (image.ImageMask)
                    return UnfilteredImageDecoder.UnfilteredInstance;
                return SampleDecoder.Instance;
            }

            if (name == PdfName.Std.DCTDecode)
                return IndexedImageDecoder.Instance;
            if (name == PdfName.Std.CCITTFaxDecode)
                return CcittFaxDecoder.Instance;
            if (name == PdfName.Std.JBIG2Decode)
                return Jbig2ImageDecoder.Jbig2Instance;
            if (name == PdfName.Std.JPXDecode)
                return JpxImageDecoder.JpxInstance;
            throw new Exception(Strings.ImageDecoderUnsupportedImageFormat);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        protected static byte ScaleToByte(float value, float min, float step)
        {
            return (byte)Math.Min(255, (int)Math.Round((min + value * step) * 255));
        }

        /// <summary>
        /// Each range keeps the Decode minimum in Min and, in Max, the change per sample unit, (max
        /// - min) / (2^bitsPerComponent - 1). A null Decode array, or one whose length is not two
        /// per component, is replaced by colorLookup.ka(bitsPerComponent). Example: 8 bits and
        /// Decode [0 1] give Min 0 and Max 1/255.
        /// </summary>
        protected static DecodeRange[] BuildDecodeMap(float[] decode, global::GrapeCity.Documents.Core.GroupKind.ColorLookupTable colorLookup, int componentCount, int bitsPerComponent)
        {
            int maxValue = (1 << bitsPerComponent) - 1;
            if (decode == null || decode.Length != componentCount * 2)
                decode = colorLookup.ka(bitsPerComponent);
            DecodeRange[] ranges = new DecodeRange[decode.Length / 2];
            for (int i = 0; i < ranges.Length; i++)
            {
                float min = decode[i * 2];
                float max = decode[i * 2 + 1];
                ranges[i] = new DecodeRange { Min = min, Max = (max - min) / maxValue };
            }
            return ranges;
        }

        /// <summary>
        /// CreateBitmap reads mask images only through this method, so a decoder that does not
        /// override it cannot supply one.
        /// </summary>
        protected virtual byte[] ReadRawData(EldeRaDocument doc, IPdfImageResources image, PdfStreamInfo streamInfo, int width, int height)
        {
            throw new Exception(string.Format(Strings.ImageDecoderDecoderNotSupportMasks, GetType().Name));
        }

        /// <summary>
        /// Soft masks are decoded only through this method, so decoders without an override reject
        /// them.
        /// </summary>
        protected virtual byte[] DecodePixels(EldeRaDocument doc, IPdfImageResources image, PdfStreamInfo streamInfo, int width, int height)
        {
            throw new Exception(string.Format(Strings.ImageDecoderDecoderNotSupportSoftMasks, GetType().Name));
        }

        /// <summary>
        /// Writes rows lines of columns 32-bit values, each as eight hex digits, separated by
        /// spaces and ended by CR LF, walking data in row-major order. It reads rows * columns
        /// values when columns is at least 1.
        /// </summary>
        public static unsafe string DumpHex(UInt32* data, int columns, int rows)
        {
            StringBuilder sb = new StringBuilder();
            for (int row = 0; row < rows; row++)
            {
                sb.Append(string.Format("{0:X8}", *data));
                data++;
                for (int column = 0; column < columns - 1; column++)
                {
                    sb.Append(string.Format(" {0:X8}", *data));
                    data++;
                }

                sb.Append("\r\n");
            }

            return sb.ToString();
        }

        public static unsafe GcBitmap CreateBitmap(EldeRaDocument doc, IPdfImageResources image, System.Drawing.Color paintColor, System.Drawing.Color clearColor)
        {
            // Width and height come from the image itself and must be positive. Mask sizes are
            // read separately, so image and mask may differ.
            int width = image.Width;
            if (width <= 0)
                throw new Exception(string.Format(Strings.ImageDecoderInvalidWidth, width));
            int height = image.Height;
            if (height <= 0)
                throw new Exception(string.Format(Strings.ImageDecoderInvalidHeight, height));
            global::GrapeCity.Documents.Core.GroupKind colorSpace = image.GetColorSpace();
            PdfImage softMask = image.GetSoftMask();
            byte[] softMaskData = null;
            float[] matte = null;
            PdfImage mask = null;
            byte[] maskData = null;
            ColorKeyMask colorKeyMask = null;
            // A soft mask takes precedence: when one is present, the object from GetRes is never
            // examined. A soft mask with a size that is not positive is skipped, leaving
            // softMaskData null so no alpha is written.
            if (softMask != null)
            {
                if (softMask.Width > 0 && softMask.Height > 0)
                {
                    using (PdfStreamInfo maskInfo = softMask.GetImageStreamInfo())
                    {
                        ImageDecoder decoder = ImageDecoder.GetDecoder(softMask, maskInfo);
                        softMaskData = decoder.DecodePixels(doc, softMask, maskInfo, softMask.Width, softMask.Height);
                        matte = softMask.GetMatte();
                    }
                }
            }
            else
            {
                // GetRes yields either an image used as an explicit mask, read as raw packed bits,
                // or a ColorKeyMask passed on to the decoder. Any other object leaves both unset.
                object maskObject = image.GetRes();
                mask = maskObject as PdfImage;
                if (mask != null)
                {
                    if (mask.Width > 0 && mask.Height > 0)
                    {
                        using (PdfStreamInfo maskInfo = mask.GetImageStreamInfo())
                        {
                            ImageDecoder decoder = ImageDecoder.GetDecoder(mask, maskInfo);
                            maskData = decoder.ReadRawData(doc, mask, maskInfo, mask.Width, mask.Height);
                        }
                    }
                }
                else
                {
                    colorKeyMask = maskObject as ColorKeyMask;
                    if (colorKeyMask != null)
                    {
                        // The color key is kept only when a color space exists and its bk equals
                        // colorKeyMask.e(); otherwise it is dropped instead of failing.
                        if (colorSpace == null || colorSpace.bk != colorKeyMask.e())
                        {
                            colorKeyMask = null;
                        }
                    }
                }
            }

            // ToArgb packs each color as 0xAARRGGBB, the 32-bit form the decoders store per pixel.
            UInt32 paintArgb = (UInt32)paintColor.ToArgb();
            UInt32 clearArgb = (UInt32)clearColor.ToArgb();
            GcBitmap bitmap;
            using (PdfStreamInfo streamInfo = image.GetImageStreamInfo())
            {
                ImageDecoder decoder = ImageDecoder.GetDecoder(image, streamInfo);
                bitmap = decoder.DecodeToBitmap(doc, image, streamInfo, width, height, colorKeyMask, colorSpace, paintArgb, clearArgb);
                // Returning here still disposes the stream info through the using block.
                if (bitmap == null)
                    return null;
            }

            if (softMaskData != null)
            {
                // Image and soft mask are brought to the larger width and the larger height.
                // Example: a 100x50 image with a 200x100 soft mask is upscaled to 200x100 and the
                // mask is copied as is. A 200x100 image with a 100x50 mask keeps its size and the
                // mask is upscaled.
                int targetWidth = Math.Max(width, softMask.Width), targetHeight = Math.Max(height, softMask.Height);
                if (bitmap.Width != targetWidth || bitmap.Height != targetHeight)
                {
                    GcBitmap resized = bitmap.Resize(targetWidth, targetHeight, InterpolationMode.NearestNeighbor);
                    bitmap.Dispose();
                    bitmap = resized;
                }

                int pixelCount = targetWidth * targetHeight;
                // Points at byte 3 of the first 4-byte pixel, the byte the matte step reads as
                // alpha; stepping by 4 visits the alpha of each pixel.
                byte* alpha = ((byte*)bitmap.PixelPointer) + 3;
                if (softMask.Width != targetWidth || softMask.Height != targetHeight)
                {
                    // A soft mask of another size goes through a grayscale bitmap so it can be
                    // resized; byte 0 of each resized 4-byte pixel supplies the alpha.
                    using (GrayscaleBitmap grayMask = DocumentUtilities.CreateGrayscaleBitmap(softMaskData, softMask.Width, softMask.Height))
                    {
                        using (GcBitmap maskBitmap = grayMask.ToGcBitmap())
                        {
                            using (GcBitmap resizedMask = maskBitmap.Resize(targetWidth, targetHeight, InterpolationMode.NearestNeighbor))
                            {
                                byte* src = (byte*)resizedMask.PixelPointer;
                                for (int p = 0; p < pixelCount; p++)
                                {
                                    *alpha = *src;
                                    alpha += 4;
                                    src += 4;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // At equal sizes one soft-mask byte per pixel is copied as alpha, stopping at
                    // the smaller of the pixel count and the data length, so a short buffer leaves
                    // the remaining alpha values as decoded.
                    int available = Math.Min(pixelCount, softMaskData.Length);
                    fixed (byte* data = softMaskData)
                    {
                        byte* src = data;
                        for (int p = 0; p < available;)
                        {
                            *alpha = *src;
                            p++;
                            alpha += 4;
                            src++;
                        }
                    }
                }
            }
            else if (maskData != null)
            {
                int targetWidth = Math.Max(width, mask.Width), targetHeight = Math.Max(height, mask.Height);
                if (bitmap.Width != targetWidth || bitmap.Height != targetHeight)
                {
                    GcBitmap resized = bitmap.Resize(targetWidth, targetHeight, InterpolationMode.NearestNeighbor);
                    bitmap.Dispose();
                    bitmap = resized;
                }

                int pixelCount = targetWidth * targetHeight;
                uint* dst = (uint*)bitmap.PixelPointer;
                if (mask.Width != targetWidth || mask.Height != targetHeight)
                {
                    using (BilevelBitmap bilevelMask = DocumentUtilities.CreateBilevelBitmap(maskData, mask.Width, mask.Height))
                    {
                        using (GcBitmap maskBitmap = bilevelMask.ToGcBitmap())
                        {
                            using (GcBitmap resizedMask = maskBitmap.Resize(targetWidth, targetHeight, InterpolationMode.NearestNeighbor))
                            {
                                UInt32* src = (UInt32*)resizedMask.PixelPointer;
                                for (int p = 0; p < pixelCount; p++)
                                {
                                    // Only resized mask pixels equal to UInt32.MaxValue become
                                    // clearArgb; all others keep the decoded color.
                                    if (*src == UInt32.MaxValue)
                                        *dst = clearArgb;
                                    dst++;
                                    src++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Mask rows hold one bit per pixel, most significant bit first, padded to
                    // whole bytes, and set bits become clearArgb. Example: width 10 gives 2 bytes
                    // per row, and x = 9 tests byte 1 with mask 128 >> 1 = 64. Rows missing from a
                    // short buffer are left unmasked.
                    int bytesPerRow = targetWidth / 8 + (targetWidth % 8 == 0 ? 0 : 1);
                    int rowCount = Math.Min(targetHeight, maskData.Length / bytesPerRow);
                    fixed (byte* data = maskData)
                    {
                        byte* row = data;
                        for (int y = 0; y < rowCount; y++)
                        {
                            for (int x = 0; x < targetWidth; x++)
                            {
                                var bits = row[x / 8];
                                if ((bits & (128 >> (x % 8))) != 0)
                                {
                                    *dst = clearArgb;
                                }
                                dst++;
                            }

                            row += bytesPerRow;
                        }
                    }
                }
            }

            // Un-premultiplying runs only when the soft mask supplied a Matte array, the image has
            // a color space with a lookup table, and lookup.jz returns true. The matte color is
            // then split into red, green and blue from bits 16-23, 8-15 and 0-7.
            if (matte != null && colorSpace != null)
            {
                var lookup = colorSpace.ju();
                if (lookup != null)
                {
                    uint matteColor;
                    if (lookup.jz(matte, out matteColor))
                    {
                        uint matteRed = (uint)((matteColor >> 16) & 0xff);
                        uint matteGreen = (uint)((matteColor >> 8) & 0xff);
                        uint matteBlue = (uint)((matteColor >> 0) & 0xff);
                        byte* pixel = (byte*)bitmap.PixelPointer;
                        int pixelCount = bitmap.PixelWidth * bitmap.PixelHeight;
                        for (int p = 0; p < pixelCount; p++)
                        {
                            byte alpha = pixel[3];
                            // Fully transparent pixels are set to white, which also keeps the
                            // division by alpha below from seeing zero.
                            if (alpha == 0)
                            {
                                pixel[0] = 255;
                                pixel[1] = 255;
                                pixel[2] = 255;
                            }
                            else
                            {
                                // Each channel becomes (c - m) * 255 / alpha + m, rounded by
                                // adding 0.5 and clamped to 0..255, with bytes 0, 1 and 2 paired
                                // with the matte's blue, green and red. Example: alpha 128, c 100,
                                // m 200 gives -199.2 + 200 + 0.5, stored as 1.
                                float scale = 255.0f / alpha;
                                int c0 = pixel[0];
                                int c1 = pixel[1];
                                int c2 = pixel[2];
                                pixel[0] = (byte)Math.Max(0.0f, Math.Min(255, (c0 - matteBlue) * scale + matteBlue + 0.5f));
                                pixel[1] = (byte)Math.Max(0.0f, Math.Min(255, (c1 - matteGreen) * scale + matteGreen + 0.5f));
                                pixel[2] = (byte)Math.Max(0.0f, Math.Min(255, (c2 - matteRed) * scale + matteRed + 0.5f));
                            }

                            pixel += 4;
                        }
                    }
                }
            }

            return bitmap;
        }
    }
}
