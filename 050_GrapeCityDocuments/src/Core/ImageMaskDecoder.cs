/*
 * Handles 1-bit image masks that have no filter. DecodeRaw returns the stream's bytes as packed
 * mask bits for CreateBitmap, inverting every byte when Decode is [1 0]. DecodeBitmap reads the
 * same row layout and writes foreColor for clear bits and backColor for set bits; when Decode is
 * [1 0], it first passes the two colors by reference to BitFlags.bp.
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
    /// Processes image masks stored without filters.
    /// </summary>
    internal class ImageMaskDecoder : ImageDecoder
    {
        /// <summary>
        /// The single instance of the processor.
        /// </summary>
        public static readonly ImageMaskDecoder Instance = new ImageMaskDecoder();

        /// <inheritdoc />
        protected override byte[] DecodeRaw(EldeRaDocument document, PdfImage2 image, PdfStreamInfo info, int width, int height)
        {
            // The stream's length sets the array size, and the data is read with a single Read
            // call.
            byte[] result = new byte[info.Stream.Length];
            info.Stream.Read(result, 0, result.Length);

            var decode = image.GetDecode();
            // Decode [1 0] is detected with FloatComparer.e, and every bit is then flipped,
            // because CreateBitmap paints pixels whose bits are set.
            if (decode != null && decode.Length == 2 && FloatComparer.e(decode[0], 1) && FloatComparer.e(decode[1], 0))
            {
                for (int i = 0; i < result.Length; i++)
                    result[i] = (byte)~result[i];
            }

            return result;
        }

        /// <inheritdoc />
        protected override GcBitmap DecodeBitmap(EldeRaDocument document, PdfImage2 image, PdfStreamInfo info, int width, int height, IColorKeyMask colorKeyMask, ColorSpace2 colorSpace, uint foreColor, uint backColor)
        {
            var decode = image.GetDecode();
            if (decode != null && decode.Length == 2 && FloatComparer.e(decode[0], 1) && FloatComparer.e(decode[1], 0))
            {
                BitFlags.bp<uint>(ref foreColor, ref backColor);
            }

            var result = DocumentUtils.CreateLicensedRgbBitmap(width, height, false);
            try
            {
                // Rows are padded to whole bytes. Example: width 10 gives stride 2, and only the
                // top 2 bits of each row's second byte are used, because x stops at width.
                int stride = width / 8;
                if (width % 8 != 0)
                    stride++;

                byte[] lineData = new byte[stride];
                uint c1 = foreColor;
                uint c2 = backColor;

                for (int y = 0; y < height; y++)
                {
                    // A short read on any row throws instead of yielding a partial mask, and the
                    // catch then disposes the bitmap.
                    if (info.Stream.Read(lineData, 0, stride) != stride)
                        throw new Exception(Strings.af);

                    int x = 0;
                    for (int i1 = 0; i1 < stride; i1++)
                    {
                        var val = lineData[i1];
                        for (byte mask = 0x80; mask != 0 && x < width; mask >>= 1, x++)
                            result[x, y] = (val & mask) == 0 ? c1 : c2;
                    }
                }

                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }
    }
}
