using System;
using System.IO;
using System.IO.Compression;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Applies the filters of a PDF stream (PDF 7.4): FlateDecode and LZWDecode (with their
    /// predictors), ASCIIHexDecode, ASCII85Decode, RunLengthDecode and the Identity crypt filter are
    /// decoded; the first image filter (DCT, JPX, JBIG2, CCITT fax) is left for the image decoders
    /// and returned with its parameters, and so is a named crypt filter with the data under it.
    /// </summary>
    internal static class StreamDecoder
    {
        private static readonly PdfName s_EarlyChange = new PdfName("EarlyChange");

        /// <summary>True for filters whose data may hold the bytes "EI", so an inline image's end needs whitespace before it.</summary>
        internal static bool b(PdfName filter) => !(IsAsciiHex(filter) || IsAscii85(filter));

        internal static bool IsDCTDecodeFilter(PdfName name) => name == PdfName.Std.DCTDecode || name == PdfName.Std.DCT;

        private static bool IsAsciiHex(PdfName n) => n == PdfName.Std.ASCIIHexDecode || n == PdfName.Std.AHx;

        private static bool IsAscii85(PdfName n) => n == PdfName.Std.ASCII85Decode || n == PdfName.Std.A85;

        /// <summary>Decodes a stream by the Filter and DecodeParms of its dictionary.</summary>
        internal static Stream e(Stream raw, int length, IPdfDict dict, out PdfName imageFilter, out IPdfDict imageParms, out bool crypt, out IPdfDict cryptParms)
        {
            PdfName[] filters = null;
            IPdfDict[] parms = null;
            if (dict != null)
            {
                if (!dict.TryGetNameArray(PdfName.Std.Filter, out filters, true))
                    dict.TryGetNameArray(PdfName.Std.F, out filters, true);
                if (!dict.TryGetArray(PdfName.Std.DecodeParms, out parms, true))
                    dict.TryGetArray(PdfName.Std.DP, out parms, true);
            }
            return ApplyFilter(raw, length, filters, parms, out imageFilter, out imageParms, out crypt, out cryptParms);
        }

        internal static Stream GetFilteredStream_FlateLZWEtc(Stream raw, int length, IPdfDict dict, out PdfName imageFilter, out IPdfDict imageParms, out bool crypt, out IPdfDict cryptParms)
            => e(raw, length, dict, out imageFilter, out imageParms, out crypt, out cryptParms);

        /// <summary>
        /// Applies the filters in order. Returns the decoded data (the input stream itself when
        /// there is nothing to decode), or null when the data can't be decoded.
        /// </summary>
        internal static Stream ApplyFilter(Stream raw, int length, PdfName[] filters, IPdfDict[] parms, out PdfName imageFilter, out IPdfDict imageParms, out bool crypt, out IPdfDict cryptParms)
        {
            imageFilter = null;
            imageParms = null;
            crypt = false;
            cryptParms = null;
            if (filters == null || filters.Length == 0)
                return raw;

            byte[] data = null;
            for (int i = 0; i < filters.Length; i++)
            {
                var f = filters[i];
                var p = parms != null && i < parms.Length ? parms[i] : null;
                if (f == PdfName.Std.Crypt)
                {
                    PdfName cryptName = null;
                    if (p == null || !p.TryGet(PdfName.Std.Name, out cryptName, false) || cryptName == PdfName.Std.Identity)
                        continue;
                    crypt = true;
                    cryptParms = p;
                    if (i + 1 < filters.Length)
                    {
                        imageFilter = filters[i + 1];
                        imageParms = parms != null && i + 1 < parms.Length ? parms[i + 1] : null;
                    }
                    break;
                }
                if (!IsDecoded(f))
                {
                    imageFilter = f;
                    imageParms = p;
                    break;
                }
                data ??= ReadAll(raw, length);
                try
                {
                    data = Decode(f, data, p);
                }
                catch (Exception)
                {
                    return null;
                }
                if (data == null)
                    return null;
            }
            return data == null ? raw : new MemoryStream(data, 0, data.Length, false, true);
        }

        private static bool IsDecoded(PdfName f) =>
            f == PdfName.Std.FlateDecode || f == PdfName.Std.Fl || f == PdfName.Std.LZWDecode || f == PdfName.Std.LZW ||
            IsAsciiHex(f) || IsAscii85(f) || f == PdfName.Std.RunLengthDecode || f == PdfName.Std.RL;

        private static byte[] ReadAll(Stream s, int length)
        {
            var ms = new MemoryStream(Math.Max(0, length));
            s.CopyTo(ms);
            return ms.ToArray();
        }

        private static byte[] Decode(PdfName f, byte[] data, IPdfDict parms)
        {
            if (f == PdfName.Std.FlateDecode || f == PdfName.Std.Fl)
                return Predict(Inflate(data), parms);
            if (f == PdfName.Std.LZWDecode || f == PdfName.Std.LZW)
                return Predict(Lzw(data, parms?.GetInt(s_EarlyChange, 1) ?? 1), parms);
            if (IsAsciiHex(f))
                return AsciiHex(data);
            if (IsAscii85(f))
                return Ascii85(data);
            return RunLength(data);
        }

        private static byte[] Predict(byte[] data, IPdfDict parms) => parms == null ? data : PredictorFilter.Decode(data, parms);

        /// <summary>Inflates zlib data (raw deflate data is taken too); data after a damaged part is dropped, what was decoded before it is kept.</summary>
        private static byte[] Inflate(byte[] data)
        {
            int start = 0;
            if (data.Length >= 2 && (data[0] & 0x0F) == 8 && ((data[0] << 8) | data[1]) % 31 == 0)
                start = 2;
            var output = new MemoryStream(data.Length * 3);
            using (var deflate = new DeflateStream(new MemoryStream(data, start, data.Length - start), CompressionMode.Decompress))
            {
                var buffer = new byte[16384];
                try
                {
                    int n;
                    while ((n = deflate.Read(buffer, 0, buffer.Length)) > 0)
                        output.Write(buffer, 0, n);
                }
                catch (InvalidDataException)
                {
                    if (output.Length == 0)
                        throw;
                }
            }
            return output.ToArray();
        }

        private static byte[] Lzw(byte[] data, int earlyChange)
        {
            var output = new MemoryStream(data.Length * 3);
            var table = new byte[4096][];
            for (int i = 0; i < 256; i++)
                table[i] = new[] { (byte)i };
            int next = 258, codeLength = 9, bitBuffer = 0, bitCount = 0;
            byte[] previous = null;
            foreach (byte x in data)
            {
                bitBuffer = (bitBuffer << 8) | x;
                bitCount += 8;
                while (bitCount >= codeLength)
                {
                    int code = (bitBuffer >> (bitCount - codeLength)) & ((1 << codeLength) - 1);
                    bitCount -= codeLength;
                    if (code == 256)
                    {
                        next = 258;
                        codeLength = 9;
                        previous = null;
                        continue;
                    }
                    if (code == 257)
                        return output.ToArray();
                    byte[] entry;
                    if (code < next && table[code] != null)
                        entry = table[code];
                    else if (previous != null && code == next)
                    {
                        entry = new byte[previous.Length + 1];
                        Array.Copy(previous, entry, previous.Length);
                        entry[previous.Length] = previous[0];
                    }
                    else
                        return output.ToArray();
                    output.Write(entry, 0, entry.Length);
                    if (previous != null && next < 4096)
                    {
                        var added = new byte[previous.Length + 1];
                        Array.Copy(previous, added, previous.Length);
                        added[previous.Length] = entry[0];
                        table[next++] = added;
                    }
                    previous = entry;
                    if (next + earlyChange >= (1 << codeLength) && codeLength < 12)
                        codeLength++;
                }
            }
            return output.ToArray();
        }

        private static int HexValue(byte c) =>
            c >= '0' && c <= '9' ? c - '0' : c >= 'a' && c <= 'f' ? c - 'a' + 10 : c >= 'A' && c <= 'F' ? c - 'A' + 10 : -1;

        private static byte[] AsciiHex(byte[] data)
        {
            var output = new MemoryStream(data.Length / 2 + 1);
            int high = -1;
            foreach (byte c in data)
            {
                if (c == '>')
                    break;
                int v = HexValue(c);
                if (v < 0)
                    continue;
                if (high < 0)
                    high = v;
                else
                {
                    output.WriteByte((byte)((high << 4) | v));
                    high = -1;
                }
            }
            if (high >= 0)
                output.WriteByte((byte)(high << 4));
            return output.ToArray();
        }

        private static byte[] Ascii85(byte[] data)
        {
            var output = new MemoryStream(data.Length);
            uint value = 0;
            int count = 0;
            int i = 0;
            if (data.Length >= 2 && data[0] == '<' && data[1] == '~')
                i = 2;
            for (; i < data.Length; i++)
            {
                byte c = data[i];
                if (c == '~')
                    break;
                if (c == 'z' && count == 0)
                {
                    output.Write(new byte[4], 0, 4);
                    continue;
                }
                if (c < '!' || c > 'u')
                    continue;
                value = value * 85 + (uint)(c - '!');
                if (++count == 5)
                {
                    output.WriteByte((byte)(value >> 24));
                    output.WriteByte((byte)(value >> 16));
                    output.WriteByte((byte)(value >> 8));
                    output.WriteByte((byte)value);
                    value = 0;
                    count = 0;
                }
            }
            if (count > 1)
            {
                for (int k = count; k < 5; k++)
                    value = value * 85 + 84;
                for (int k = 0; k < count - 1; k++)
                    output.WriteByte((byte)(value >> (24 - 8 * k)));
            }
            return output.ToArray();
        }

        private static byte[] RunLength(byte[] data)
        {
            var output = new MemoryStream(data.Length * 2);
            int i = 0;
            while (i < data.Length)
            {
                int n = data[i++];
                if (n == 128)
                    break;
                if (n < 128)
                {
                    int count = Math.Min(n + 1, data.Length - i);
                    output.Write(data, i, count);
                    i += count;
                }
                else if (i < data.Length)
                {
                    byte b = data[i++];
                    for (int k = 0; k < 257 - n; k++)
                        output.WriteByte(b);
                }
            }
            return output.ToArray();
        }
    }
}
