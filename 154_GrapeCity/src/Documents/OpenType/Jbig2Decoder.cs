using JBig2Decoder.NETStandard;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Decodes JBIG2 image data (the JBIG2Decode filter) through the JBig2Decoder.NETStandard
    /// package: the global segments (aa) are set, the data decoded (af) and a page taken (ag).
    /// </summary>
    internal class Jbig2Decoder
    {
        private readonly JBIG2StreamDecoder m_Decoder = new JBIG2StreamDecoder();

        /// <summary>The JBIG2Globals data, or null.</summary>
        public byte[] aa;

        /// <summary>Decodes the embedded data stream.</summary>
        public void af(byte[] data)
        {
            if (aa != null)
                m_Decoder.SetGlobalData(aa);
            m_Decoder.DecodeJBIG2(data, out _, out _);
        }

        /// <summary>The decoded page with the 1-based number.</summary>
        public Jbig2PageResult ag(int pageNumber) => new Jbig2PageResult(new Jbig2Page(m_Decoder.GetPageAsJBIG2Bitmap(pageNumber - 1)));

        internal class Jbig2PageResult
        {
            public readonly Jbig2Page w;

            public Jbig2PageResult(Jbig2Page page) => w = page;
        }
    }

    /// <summary>A decoded JBIG2 page bitmap: rows of whole bytes, 1-bit pixels, high bit first.</summary>
    internal class Jbig2Page
    {
        private readonly JBIG2Bitmap m_Bitmap;

        public Jbig2Page(JBIG2Bitmap bitmap) => m_Bitmap = bitmap;

        /// <summary>The pixel rows; with switchPixelColor the bits are inverted.</summary>
        public byte[] f(bool switchPixelColor) => m_Bitmap?.GetData(switchPixelColor) ?? new byte[0];
    }
}
