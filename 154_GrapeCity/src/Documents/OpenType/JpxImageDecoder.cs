/*
 * Handles JPXDecode images. DecodeToBitmap returns the GcBitmap that Jpeg2000SizeReader.i builds
 * from the stream, and DecodePixels turns that same result into one gray byte per pixel for use as
 * a soft mask.
 */
using System;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    internal class JpxImageDecoder : ImageDecoder
    {
        protected override unsafe byte[] DecodePixels(EldeRaDocument doc, IPdfImageResources image, PdfStreamInfo streamInfo, int width, int height)
        {
            int componentCount = global::GrapeCity.Documents.Core.GroupKind.GrayColorSpace.bk;
            int bitsPerComponent = image.BitsPerComponent;
            // Only 8-bit samples are accepted, so the decode step is (max - min) / 255.
            if (bitsPerComponent != 8)
            {
                throw new Exception(string.Format(Strings.ImageDecoderUnsupportedBitsPerComponent, bitsPerComponent));
            }

            DecodeRange[] ranges = ImageDecoder.BuildDecodeMap(image.GetDecode(), global::GrapeCity.Documents.Core.GraySpaces.DeviceGray2.Instance, componentCount, bitsPerComponent);
            using (GcBitmap decoded = Jpeg2000SizeReader.i(streamInfo.Stream))
            {
                // Gray values are taken from the blue channel of the decoded bitmap, and the
                // decoded size must match the size the image declares or the call throws.
                using (GrayscaleBitmap gray = decoded.ToGrayscaleBitmap(ColorChannel.Blue, false))
                {
                    if (gray.PixelWidth != width || gray.PixelHeight != height)
                    {
                        throw new Exception(string.Format(Strings.ImageDecoderDCTFilterColorComponentCountMismatch, componentCount, componentCount));
                    }

                    byte[] pixels = new byte[width * height];
                    fixed (byte* data = pixels)
                    {
                        byte* src = (byte*)gray.RawData;
                        byte* dst = data;
                        float min = ranges[0].Min;
                        float step = ranges[0].Max;
                        // Each gray byte is scaled through the Decode map. With Decode [1 0] the
                        // range is Min 1, Max -1/255, so 0 becomes 255 and 255 becomes 0.
                        for (int p = 0; p < pixels.Length; p++)
                        {
                            *dst = ImageDecoder.ScaleToByte(*src, min, step);
                            src++;
                            dst++;
                        }
                    }

                    return pixels;
                }
            }
        }

        protected override GcBitmap DecodeToBitmap(EldeRaDocument doc, IPdfImageResources image, PdfStreamInfo streamInfo, int width, int height, ColorKeyMask colorKeyMask, global::GrapeCity.Documents.Core.GroupKind colorSpace, UInt32 paintColor,
            UInt32 clearColor)
        {
            // The result depends only on the stream; the color key, color space and paint colors
            // are not consulted.
            return Jpeg2000SizeReader.i(streamInfo.Stream);
        }

        public static readonly JpxImageDecoder JpxInstance = new JpxImageDecoder();
    }
}
