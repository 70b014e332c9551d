/*
 * Handles image masks stored without a filter, one bit per pixel. ReadRawData returns the stream
 * bytes for use as an explicit mask. DecodeToBitmap expands the rows into a bitmap, using
 * paintColor for clear bits and clearColor for set bits.
 */
using System;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    internal class UnfilteredImageDecoder : ImageDecoder
    {
        protected override byte[] ReadRawData(EldeRaDocument doc, IPdfImageResources image, PdfStreamInfo streamInfo, int width, int height)
        {
            byte[] data = new byte[streamInfo.Stream.Length];
            streamInfo.Stream.Read(data, 0, data.Length);
            float[] decode = image.GetDecode();
            // When Decode has two entries that FloatCompare.f accepts as 1 then 0, every byte is
            // complemented, flipping each bit before CreateBitmap tests them.
            if (decode != null && decode.Length == 2 && FloatCompare.f(decode[0], 1) && FloatCompare.f(decode[1], 0))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = (byte)~data[i];
                }
            }

            return data;
        }

        protected override GcBitmap DecodeToBitmap(EldeRaDocument doc, IPdfImageResources image, PdfStreamInfo streamInfo, int width, int height, ColorKeyMask colorKeyMask, global::GrapeCity.Documents.Core.GroupKind colorSpace, UInt32 paintColor, UInt32 clearColor)
        {
            float[] decode = image.GetDecode();
            // Under the same Decode test, the two colors are passed to BitFlags.bq by reference
            // before they are assigned to bits.
            if (decode != null && decode.Length == 2 && FloatCompare.f(decode[0], 1) && FloatCompare.f(decode[1], 0))
            {
                BitFlags.bq(ref paintColor, ref clearColor);
            }

            GcBitmap bitmap = DocumentUtilities.CreateSizedGcBitmap(width, height, false);
            try
            {
                // Rows are padded to whole bytes. Example: width 10 reads 2 bytes per row, and the
                // bit loop stops at x = 10, so only the top two bits of the second byte are used.
                // A short read of any row throws.
                int bytesPerRow = width / 8;
                if (width % 8 != 0)
                    bytesPerRow++;
                byte[] row = new byte[bytesPerRow];
                UInt32 zeroColor = paintColor;
                UInt32 oneColor = clearColor;
                for (int y = 0; y < height; y++)
                {
                    if (streamInfo.Stream.Read(row, 0, bytesPerRow) != bytesPerRow)
                        throw new Exception(Strings.ImageDecoderInvalidImageData);
                    int x = 0;
                    int index = 0;
                    while (x < width)
                    {
                        byte bits = row[index];
                        for (byte bit = 128; bit != 0 && x < width; bit >>= 1, x++)
                        {
                            // Bits run from the most significant down, so bit 128 of the first
                            // byte in a row is pixel 0.
                            bitmap[x, y] = (bits & bit) == 0 ? zeroColor : oneColor;
                        }

                        index++;
                    }
                }

                return bitmap;
            }
            catch
            {
                bitmap.Dispose();
                throw;
            }
        }

        public static readonly UnfilteredImageDecoder UnfilteredInstance = new UnfilteredImageDecoder();
    }
}
