using System;
using System.IO;
using BitMiracle.LibTiff.Classic;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Decodes CCITT Group 3 (T.4) fax data of the CCITTFaxDecode filter into 1-bit rows (1 is
    /// black, rows padded to whole bytes) through LibTiff.Net: the data is put in a one-strip TIFF
    /// with the matching compression and T4Options and read back. <see cref="fba"/> counts the
    /// errors and warnings the decoding reported.
    /// </summary>
    internal class CcittDecoder
    {
        private int m_FillOrder = 1;
        private int m_Compression = 3;
        private int m_Options;

        /// <summary>The number of decoding errors of the last call to <see cref="b"/>.</summary>
        public int fba;

        /// <summary>Sets the bit fill order (1: high bit first), the TIFF compression (2: Modified Huffman without EOLs, 3: T.4 with EOLs) and the T4Options (1: 2D coding, 4: byte-aligned EOLs).</summary>
        public void a(int fillOrder, int compression, int t4Options, int reserved)
        {
            m_FillOrder = fillOrder;
            m_Compression = compression;
            m_Options = t4Options;
        }

        /// <summary>Decodes data into pixels (width × height, rows of (width + 7) / 8 bytes).</summary>
        public void b(byte[] pixels, byte[] data, int width, int height)
        {
            fba = FaxTiff.Decode(pixels, data, width, height, m_Compression == 2 ? Compression.CCITTRLE : Compression.CCITTFAX3, m_FillOrder, m_Options);
        }
    }

    /// <summary>
    /// Decodes CCITT Group 4 (T.6) fax data (K &lt; 0) the same way, and is the fallback when the
    /// Group 3 decoding fails.
    /// </summary>
    internal class PredictorDecoder
    {
        private readonly int m_FillOrder;
        private readonly int m_Columns;
        private readonly int m_Rows;
        private bool m_ByteAlign;

        public PredictorDecoder(int fillOrder, int columns, int rows)
        {
            m_FillOrder = fillOrder;
            m_Columns = columns;
            m_Rows = rows;
        }

        /// <summary>Sets whether each row starts on a byte boundary (EncodedByteAlign).</summary>
        public void p(bool byteAlign) => m_ByteAlign = byteAlign;

        /// <summary>Decodes data into pixels, starting at the byte offset, for the given number of rows.</summary>
        public void g(byte[] pixels, byte[] data, int offset, int rows)
        {
            byte[] input = data;
            if (offset > 0)
            {
                input = new byte[data.Length - offset];
                Array.Copy(data, offset, input, 0, input.Length);
            }
            int errors = FaxTiff.Decode(pixels, input, m_Columns, Math.Min(rows, m_Rows), Compression.CCITTFAX4, m_FillOrder, 0);
            if (errors > 0)
                throw new InvalidDataException("CCITT Group 4 data could not be decoded.");
        }
    }

    /// <summary>Runs fax data through LibTiff.Net.</summary>
    internal static class FaxTiff
    {
        private class CountingHandler : TiffErrorHandler
        {
            public int Count;

            public override void ErrorHandler(Tiff tif, string method, string format, params object[] args) => Count++;

            public override void ErrorHandlerExt(Tiff tif, object clientData, string method, string format, params object[] args) => Count++;

            public override void WarningHandler(Tiff tif, string method, string format, params object[] args) => Count++;

            public override void WarningHandlerExt(Tiff tif, object clientData, string method, string format, params object[] args) => Count++;
        }

        private static readonly object s_Lock = new object();

        /// <summary>Decodes and returns the number of errors and warnings reported.</summary>
        public static int Decode(byte[] pixels, byte[] data, int width, int height, Compression compression, int fillOrder, int t4Options)
        {
            if (width <= 0 || height <= 0)
                return 0;
            lock (s_Lock)
            {
                var handler = new CountingHandler();
                var previous = Tiff.SetErrorHandler(handler);
                try
                {
                    var ms = new MemoryStream();
                    using (var writer = Tiff.ClientOpen("fax", "w", ms, new TiffStream()))
                    {
                        writer.SetField(TiffTag.IMAGEWIDTH, width);
                        writer.SetField(TiffTag.IMAGELENGTH, height);
                        writer.SetField(TiffTag.BITSPERSAMPLE, 1);
                        writer.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                        writer.SetField(TiffTag.ROWSPERSTRIP, height);
                        writer.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                        writer.SetField(TiffTag.FILLORDER, fillOrder == 2 ? FillOrder.LSB2MSB : FillOrder.MSB2LSB);
                        writer.SetField(TiffTag.COMPRESSION, compression);
                        if (compression == Compression.CCITTFAX3)
                            writer.SetField(TiffTag.GROUP3OPTIONS, (Group3Opt)t4Options);
                        writer.WriteRawStrip(0, data, data.Length);
                        writer.WriteDirectory();
                    }
                    ms.Position = 0;
                    using (var reader = Tiff.ClientOpen("fax", "r", ms, new TiffStream()))
                    {
                        if (reader == null)
                            return 1;
                        int stride = (width + 7) / 8;
                        var strip = new byte[reader.StripSize()];
                        int read = reader.ReadEncodedStrip(0, strip, 0, strip.Length);
                        if (read < 0)
                            handler.Count++;
                        int n = Math.Min(Math.Min(strip.Length, pixels.Length), stride * height);
                        Array.Copy(strip, pixels, n);
                    }
                    return handler.Count;
                }
                finally
                {
                    Tiff.SetErrorHandler(previous);
                }
            }
        }
    }
}
