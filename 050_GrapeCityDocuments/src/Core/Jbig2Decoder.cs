/*
 * Supplies the raw bytes of a JBIG2-filtered image to OneBitImageDecoder. Any JBIG2Globals stream
 * named in the filter's decode parameters is stored on an la instance before the image stream
 * itself is passed to Dec.af. The output comes from the w member of Dec.ag(1), read through f with
 * the invert flag negated.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    using GrapeCity.Documents.Imaging;
    using GrapeCity.Documents.Pdf;
    using GrapeCity.Documents.Pdf.Spec;

    /// <summary>
    /// Processes the images with JBIG2 filter.
    /// </summary>
    internal class Jbig2Decoder : OneBitImageDecoder
    {
        /// <summary>
        /// The single instance of the processor.
        /// </summary>
        public static readonly Jbig2Decoder Instance = new Jbig2Decoder();

        /// <inheritdoc />
        protected override void ReadRawData(EldeRaDocument document, PdfStreamInfo info, int width, int height, bool invert, out byte[] result)
        {
            byte[] globals = null;

            var decodeParms = info.ImageFilterDecodeParams;
            if (decodeParms != null)
            {
                // The globals are optional; without decode parameters or this entry, Dec.aa stays
                // null.
                if (decodeParms.TryGet(PdfName.Std.JBIG2Globals, out DocumentStreamObject glob, true))
                {
                    globals = glob.GetStreamBytes();
                }
            }

            la Dec = new la();
            Dec.aa = globals;

            // The whole encoded stream is read into memory in one call and only then handed to the
            // decoder.
            byte[] encoded = new byte[info.Stream.Length];
            info.Stream.Read(encoded, 0, encoded.Length);
            Dec.af(encoded);

            ac data = Dec.ag(1).w;

            result = data.f(!invert);
        }
    }
}
