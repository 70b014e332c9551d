using System.IO;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Byte helpers of the PDF parser and writer; they share their work with <see cref="BitFlags"/>.
    /// </summary>
    internal static class ByteUtils
    {
        /// <summary>Upper-case hex digits as ASCII bytes.</summary>
        internal static readonly byte[] HexDigits = BitFlags.kpj;

        internal static bool ArraysEqual(byte[] a, int offsetA, byte[] b, int offsetB, int count) => BitFlags.EqualsFrom(a, offsetA, b, offsetB, count);

        internal static bool IsHexDigit(int c) => BitFlags.IsHexDigit(c);

        internal static byte HexToByte(int high, int low) => BitFlags.FromHexDigits(high, low);

        internal static int bk(Stream stream, byte[] buffer, int offset, int count) => BitFlags.ReadFully(stream, buffer, offset, count);

        internal static void bm(Stream source, Stream target, bool singleWrite) => BitFlags.CopyToAndCountBytes(source, target, singleWrite);

        internal static byte[] q(string s) => BitFlags.ToAsciiBytes(s);

        /// <summary>
        /// Searches from the stream position up to stop for the first of the tokens; returns the
        /// position where it starts, or -1.
        /// </summary>
        internal static long aj(Stream stream, long stop, out int matchIndex, params byte[][] tokens)
        {
            long pos = BitFlags.ak(stream, out matchIndex, tokens);
            if (pos >= 0 && stop >= 0 && pos >= stop)
            {
                matchIndex = -1;
                return -1;
            }
            return pos;
        }
    }

    /// <summary>Hex digit of a 4-bit value.</summary>
    internal static class HexHelper
    {
        internal static char ToHexChar(int value) => (char)BitFlags.HexDigits[value & 15];
    }
}
