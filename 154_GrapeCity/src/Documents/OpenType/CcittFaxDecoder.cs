/*
 * Decodes a CCITT fax-encoded PDF image into a packed one-bit-per-pixel buffer, using CcittDecoder
 * when K is zero or positive and PredictorDecoder when K is negative. The final loop flips every
 * byte when exactly one of "BlackIs1 is false" and invert holds, so the defaults with invert false
 * come out inverted.
 */
using System;
using System.IO;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Renderer;
namespace GrapeCity.Documents.OpenType { internal class CcittFaxDecoder : BilevelImageDecoder
    {
        public static readonly CcittFaxDecoder Instance = new CcittFaxDecoder(); protected override void ReadPixelBuffer(EldeRaDocument doc, PdfStreamInfo streamInfo, int width, int height, bool invert, out byte[] pixels)
        {
            int k = 0; bool blackIs1 = false; bool encodedByteAlign = false; int columns = width; int rows = height; var decodeParams = streamInfo.ImageFilterDecodeParams; if (decodeParams != null)
            {
                // Rows is raised to at least the image height so the buffer has room for every
                // image row.
                k = decodeParams.GetInt(PdfName.Std.K, 0); encodedByteAlign = decodeParams.GetBool(PdfName.Std.EncodedByteAlign, false); columns = decodeParams.GetInt(PdfName.Std.Columns, width); rows = decodeParams.GetInt(PdfName.Std.Rows, height); if (rows < height) { rows = height; } blackIs1 = decodeParams.GetBool(PdfName.Std.BlackIs1, false);
            }
            // Rows times bytes per row, taken from the wider of Columns and width and rounded up:
            // 10 rows of 20 columns give 10 * 3 = 30 bytes. checked throws on overflow.
            int bufferSize = checked(rows * ((Math.Max(columns, width) + 7) >> 3)); pixels = new byte[bufferSize]; byte[] data = new byte[streamInfo.Stream.Length]; streamInfo.Stream.Read(data, 0, data.Length); if (k == 0 || k > 0)
            {
                try
                {
                    CcittDecoder decoder = new CcittDecoder(); int options = k > 0 ? 1 : 0; options |= encodedByteAlign ? 4 : 0; decoder.a(1, 3, options, 0); decoder.b(pixels, data, width, height); if (decoder.fba > 0)
                    {
                        // A second pass writes into a buffer sized from width alone, and it
                        // replaces pixels only when fba ends lower than after the first pass.
                        byte[] retry = new byte[checked(((width + 7) / 8) * height)]; int errorCount = decoder.fba; decoder.a(1, 2, options, 0); decoder.b(retry, data, width, height); if (decoder.fba < errorCount) { pixels = retry; }
                    }
                }
                catch (Exception ex)
                {
                    // On a failure, a fresh buffer is decoded with PredictorDecoder; if that also
                    // fails, the original exception is rethrown.
                    pixels = new byte[bufferSize]; try { PredictorDecoder fallback = new PredictorDecoder(1, columns, rows); fallback.p(encodedByteAlign); fallback.g(pixels, data, 0, height); } catch { throw ex; }
                }
            }
            else { PredictorDecoder decoder = new PredictorDecoder(1, columns, rows); decoder.p(encodedByteAlign); decoder.g(pixels, data, 0, height); } if (!blackIs1 ^ invert) { for (int length = pixels.Length, index = 0; index < length; index++) { pixels[index] ^= 255; } }
        }
    }
}
