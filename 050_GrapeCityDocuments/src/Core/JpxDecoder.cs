/*
 * Decodes JPXDecode image streams through bjd.i, which turns the stream into a GcBitmap.
 * DecodeBitmap returns that bitmap as it is. DecodeBytes turns it into grayscale luminance and
 * scales each byte through the first Decode range, giving the one-byte-per-pixel data that
 * CreateBitmap uses for soft masks. Only 8 bits per component is accepted.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    using System;
    using GrapeCity.Documents.Imaging;
    using GrapeCity.Documents.Pdf;
    using GrapeCity.Documents.Pdf.Localization;
    using GrapeCity.Documents.Pdf.Spec;

    /// <summary>
    /// Processes the images with JPXDecode filter.
    /// </summary>
    internal class JpxDecoder : ImageDecoder
    {
        /// <summary>
        /// The single instance of the processor.
        /// </summary>
        public static readonly JpxDecoder Instance = new JpxDecoder();

        /// <inheritdoc />
        protected override unsafe byte[] DecodeBytes(EldeRaDocument document, PdfImage2 image, PdfStreamInfo info, int width, int height)
        {
            int NumberOfComponents = ColorSpace2.a.bg;

            int BitsPerComponent = image.BitsPerComponent;
            if (BitsPerComponent != 8)
                throw new Exception(string.Format(Strings.aj, BitsPerComponent));

            var decode = image.GetDecode();
            // The ranges come from the il.aay.b converter, as in DctDecoder, and only the first
            // pair is used.
            DecodeRange[] ranges = ComputeDecodeRanges(decode, il.aay.b, NumberOfComponents, BitsPerComponent);

            using (GcBitmap cmpData = bjd.i(info.Stream))
            {
                using (GrayscaleBitmap gray = cmpData.ToGrayscaleBitmap(ColorChannel.Luminance, false))
                {
                    // The luminance bitmap must match the requested size exactly, otherwise the
                    // method throws.
                    if (gray.PixelWidth != width || gray.PixelHeight != height)
                        throw new Exception(String.Format(Strings.w, NumberOfComponents, NumberOfComponents));

                    byte[] result = new byte[width * height];
                    fixed (byte* resultPtr = result)
                    {
                        byte* src = (byte*)gray.RawData.ToPointer();
                        byte* dst = resultPtr;
                        var dmin = ranges[0].DecodeMin;
                        var dstep = ranges[0].DecodeStep;

                        // Each byte is scaled directly with ScaleToByte rather than through a
                        // lookup table, and the output holds width × height bytes in row order.
                        for (int i = 0, end = result.Length; i < end; i++)
                        {
                            *dst = ScaleToByte(*src, dmin, dstep);
                            dst++;
                            src++;
                        }
                    }
                    return result;
                }
            }
        }

        /// <inheritdoc />
        protected override unsafe GcBitmap DecodeBitmap(EldeRaDocument document, PdfImage2 image, PdfStreamInfo info, int width, int height, IColorKeyMask colorKeyMask, ColorSpace2 colorSpace, uint foreColor, uint backColor)
        {
            // The result comes straight from bjd.i on the stream; the color-key mask, color space
            // and colors play no part here.
            return bjd.i(info.Stream);
        }
    }
}
