/*
 * Supplies the packed bits for JBIG2-filtered images to the bilevel base decoder. Any JBIG2Globals
 * stream named in the filter's decode parameters has its bytes set on a new Jbig2Decoder before
 * the image data is passed in, and the buffer comes from the Jbig2Page the decoder then yields.
 */
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    internal class Jbig2ImageDecoder : BilevelImageDecoder
    {
        protected override void ReadPixelBuffer(EldeRaDocument doc, PdfStreamInfo streamInfo, int width, int height, bool inverted, out byte[] buffer)
        {
            byte[] globals = null;
            IPdfDict decodeParams = streamInfo.ImageFilterDecodeParams;
            if (decodeParams != null)
            {
                DocumentStreamObject globalsStream;
                if (decodeParams.TryGet(PdfName.Std.JBIG2Globals, out globalsStream, true))
                {
                    globals = globalsStream.GetDataBytes();
                }
            }

            // A new decoder per call keeps no state between images that share the static instance.
            Jbig2Decoder decoder = new Jbig2Decoder();
            decoder.aa = globals;
            byte[] data = new byte[streamInfo.Stream.Length];
            streamInfo.Stream.Read(data, 0, data.Length);
            decoder.af(data);
            Jbig2Page page = decoder.ag(1).w;
            buffer = page.f(!inverted);
        }

        public static readonly Jbig2ImageDecoder Jbig2Instance = new Jbig2ImageDecoder();
    }
}
