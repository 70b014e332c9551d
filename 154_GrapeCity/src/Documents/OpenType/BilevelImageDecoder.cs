/*
 * Decodes images stored at one bit per component, with each subclass supplying only
 * ReadPixelBuffer to produce the packed bits. DecodePixels turns those bits into one gray byte per
 * pixel for use as a soft mask. ReadRawData returns the packed buffer unchanged for use as an
 * explicit mask. DecodeToBitmap turns the bits into 32-bit pixels. Both decoding paths build a
 * two-entry table, one entry each for sample 0 and sample 1, and hand it with the buffer to
 * ExpandBits.
 */
using System;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    internal abstract partial class BilevelImageDecoder : ImageDecoder
    {
        /// <summary>
        /// Subclasses fill buffer with the packed 1-bit samples for a width by height image; every
        /// call in this class passes inverted as false.
        /// </summary>
        protected abstract void ReadPixelBuffer(EldeRaDocument doc, PdfStreamInfo streamInfo, int width, int height, bool inverted, out byte[] buffer);

        /// <summary>
        /// Image masks may leave BitsPerComponent unset, so a reported 0 on a mask is taken as 1.
        /// Any value other than 1 throws, including 0 on an image that is not a mask.
        /// </summary>
        private void GetBitsPerComponent(IPdfImageResources image, out int bitsPerComponent)
        {
            bitsPerComponent = image.BitsPerComponent;
            if (bitsPerComponent == 0 && image.ImageMask)
                bitsPerComponent = 1;
            if (bitsPerComponent != 1)
                throw new Exception(string.Format(Strings.ImageDecoderUnsupportedBitsPerComponent, bitsPerComponent));
        }

        protected override unsafe byte[] DecodePixels(EldeRaDocument doc, IPdfImageResources image, PdfStreamInfo streamInfo, int width, int height)
        {
            int bitsPerComponent;
            this.GetBitsPerComponent(image, out bitsPerComponent);
            // BuildDecodeMap stores the per-sample step in Max, not the upper bound. With Decode
            // [0 1] the single range is Min 0, Max 1, so samples 0 and 1 scale to bytes 0 and 255.
            // With Decode [1 0] it is Min 1, Max -1, giving 255 and 0.
            DecodeRange[] ranges = ImageDecoder.BuildDecodeMap(image.GetDecode(), global::GrapeCity.Documents.Core.GraySpaces.DeviceGray2.Instance, 1, bitsPerComponent);
            byte[] buffer;
            this.ReadPixelBuffer(doc, streamInfo, width, height, false, out buffer);
            byte[] pixels = new byte[width * height];
            fixed (byte* bufferData = buffer)
            {
                fixed (byte* pixelData = pixels)
                {
                    byte* src = bufferData;
                    byte* dst = pixelData;
                    float min = ranges[0].Min;
                    float step = ranges[0].Max;
                    // Only two sample values exist at one bit per component, so a two-entry table
                    // indexed by the sample replaces arithmetic per pixel.
                    byte[] values = new byte[2];
                    for (int v = 0; v < 2; v++)
                    {
                        values[v] = ImageDecoder.ScaleToByte(v, min, step);
                    }

                    this.ExpandBits<byte>(src, buffer.Length, dst, width, height, values);
                }
            }

            return pixels;
        }

        protected override byte[] ReadRawData(EldeRaDocument doc, IPdfImageResources image, PdfStreamInfo streamInfo, int width, int height)
        {
            byte[] buffer;
            this.ReadPixelBuffer(doc, streamInfo, width, height, false, out buffer);
            return buffer;
        }

        protected override unsafe GcBitmap DecodeToBitmap(EldeRaDocument doc, IPdfImageResources image, PdfStreamInfo streamInfo, int width, int height, ColorKeyMask colorKeyMask, global::GrapeCity.Documents.Core.GroupKind colorSpace,
            UInt32 paintColor, UInt32 clearColor)
        {
            int bitsPerComponent;
            this.GetBitsPerComponent(image, out bitsPerComponent);
            float[] decode = image.GetDecode();
            bool isMask = image.ImageMask;
            int componentCount;
            DecodeRange[] ranges;
            global::GrapeCity.Documents.Core.GroupKind.ColorLookupTable lookup;
            if (isMask)
            {
                // Stencil masks ignore the color space, decode ranges and color key: samples map
                // straight to paintColor and clearColor. Those two colors are first passed to
                // BitFlags.bq by reference when Decode has two entries that FloatCompare.f accepts
                // as 1 then 0.
                colorSpace = null;
                componentCount = 1;
                ranges = null;
                colorKeyMask = null;
                lookup = null;
                if (decode != null && decode.Length == 2 && FloatCompare.f(decode[0], 1) && FloatCompare.f(decode[1], 0))
                {
                    BitFlags.bq(ref paintColor, ref clearColor);
                }
            }
            else
            {
                // A bilevel image that is not a mask needs a color space with exactly one
                // component and a lookup table; each failing condition throws its own message.
                if (colorSpace == null)
                    throw new Exception(Strings.ImageDecoderColorSpaceNotSpecified);
                componentCount = colorSpace.bk;
                if (componentCount <= 0)
                    throw new Exception(string.Format(Strings.ImageDecoderColorSpaceCanNotBeUsedWithImages, colorSpace.GetType().Name));
                if (componentCount != 1)
                    throw new Exception(string.Format(Strings.ImageDecoderCCITTFaxFilterColorComponentCountMismatch, colorSpace.GetType().Name, componentCount));
                lookup = colorSpace.ju();
                if (lookup == null)
                    throw new Exception(string.Format(Strings.ImageDecoderColorSpaceCanNotBeUsedWithImages, colorSpace.GetType().Name));
                ranges = ImageDecoder.BuildDecodeMap(decode, lookup, componentCount, bitsPerComponent);
            }

            byte[] buffer;
            this.ReadPixelBuffer(doc, streamInfo, width, height, false, out buffer);
            GcBitmap bitmap = DocumentUtilities.CreateSizedGcBitmap(width, height, false);
            try
            {
                fixed (byte* bufferData = buffer)
                {
                    byte* src = bufferData;
                    UInt32* dst = bitmap.PixelPointer;
                    UInt32[] colors = new UInt32[2];
                    if (isMask)
                    {
                        colors[0] = paintColor;
                        colors[1] = clearColor;
                    }
                    else
                    {
                        float[] components = new float[componentCount];
                        var min = ranges[0].Min;
                        var step = ranges[0].Max;
                        for (int v = 0; v < 2; v++)
                        {
                            // A sample value for which colorKeyMask.a returns true becomes
                            // clearColor. Otherwise the decoded component, min + v * step, is
                            // turned into a color through the lookup table.
                            if (colorKeyMask != null && colorKeyMask.a(v))
                            {
                                colors[v] = clearColor;
                            }
                            else
                            {
                                components[0] = min + v * step;
                                lookup.jz(components, out colors[v]);
                            }
                        }
                    }

                    this.ExpandBits<UInt32>(src, buffer.Length, dst, width, height, colors);
                }

                return bitmap;
            }
            catch
            {
                bitmap.Dispose();
                throw;
            }
        }
    }
}
