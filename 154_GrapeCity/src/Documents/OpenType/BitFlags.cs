using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Numerics;
using System.Reflection;
using System.Text;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// The library's general helpers: flag fields, byte and stream utilities (zlib compression
    /// included), hex digits, code points, plane geometry and plain text search. Several members
    /// are other names of one helper, as their callers know them.
    /// </summary>
    internal static class BitFlags
    {
        #region constants

        internal static readonly byte[] EmptyBytes = new byte[0];
        internal static readonly byte[] kpk = EmptyBytes;
        internal static readonly byte[] ZEROARRAY = EmptyBytes;
        internal static readonly byte[] g_EmptyBytes = EmptyBytes;
        internal static readonly byte[] EmptyPasswordBytes = EmptyBytes;

        /// <summary>Upper-case hex digits as characters.</summary>
        internal static readonly byte[] HexDigits = System.Text.Encoding.ASCII.GetBytes("0123456789ABCDEF");

        /// <summary>Upper-case hex digits as ASCII bytes.</summary>
        internal static readonly byte[] kpj = Encoding.ASCII.GetBytes("0123456789ABCDEF");

        /// <summary>Upper-case hex digits as ASCII bytes (hex strings).</summary>
        internal static readonly byte[] QuoteMarks = kpj;

        #endregion

        #region flag fields

        internal static bool HasFlag(int flags, int flag) => (flags & flag) != 0;
        internal static bool HasFlag(uint flags, uint flag) => (flags & flag) != 0;
        internal static bool HasFlag(byte flags, byte flag) => (flags & flag) != 0;
        internal static bool HasFlag(ushort flags, ushort flag) => (flags & flag) != 0;
        internal static bool HasFlag(long flags, long flag) => (flags & flag) != 0;

        internal static void SetFlag(this ref int flags, int flag, bool value) => flags = value ? flags | flag : flags & ~flag;
        internal static void SetFlag(ref uint flags, uint flag, bool value) => flags = value ? flags | flag : flags & ~flag;
        internal static void SetFlag(ref byte flags, byte flag, bool value) => flags = (byte)(value ? flags | flag : flags & ~flag);
        internal static void SetFlag(ref ushort flags, ushort flag, bool value) => flags = (ushort)(value ? flags | flag : flags & ~flag);
        internal static void SetFlag(ref long flags, long flag, bool value) => flags = value ? flags | flag : flags & ~flag;

        internal static bool GetFlag(this int flags, int flag) => HasFlag(flags, flag);
        internal static bool GetFlag(uint flags, uint flag) => HasFlag(flags, flag);
        internal static bool GetFlag(byte flags, byte flag) => HasFlag(flags, flag);
        internal static bool GetFlag(ushort flags, ushort flag) => HasFlag(flags, flag);
        internal static bool GetFlag(long flags, long flag) => HasFlag(flags, flag);

        internal static bool Get(int flags, int flag) => HasFlag(flags, flag);
        internal static bool Get(uint flags, uint flag) => HasFlag(flags, flag);
        internal static bool Get(byte flags, byte flag) => HasFlag(flags, flag);
        internal static bool Get(ushort flags, ushort flag) => HasFlag(flags, flag);
        internal static void Set(ref int flags, int flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void Set(ref uint flags, uint flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void Set(ref byte flags, byte flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void Set(ref ushort flags, ushort flag, bool value) => SetFlag(ref flags, flag, value);

        internal static bool GetBit(this int flags, int flag) => HasFlag(flags, flag);
        internal static bool GetBit(uint flags, uint flag) => HasFlag(flags, flag);
        internal static bool GetBit(ushort flags, ushort flag) => HasFlag(flags, flag);
        internal static bool GetBit(byte flags, byte flag) => HasFlag(flags, flag);
        internal static void SetBit(ref this int flags, int flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void SetBit(ref uint flags, uint flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void SetBit(ref ushort flags, ushort flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void SetBit(ref byte flags, byte flag, bool value) => SetFlag(ref flags, flag, value);

        internal static bool IsFlagOn(int flags, int flag) => HasFlag(flags, flag);
        internal static bool IsFlagOn(uint flags, uint flag) => HasFlag(flags, flag);
        internal static bool IsFlagOn(ushort flags, ushort flag) => HasFlag(flags, flag);
        internal static bool IsFlagOn(byte flags, byte flag) => HasFlag(flags, flag);
        internal static void SetFlagValue(ref int flags, int flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void SetFlagValue(ref uint flags, uint flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void SetFlagValue(ref ushort flags, ushort flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void SetFlagValue(ref byte flags, byte flag, bool value) => SetFlag(ref flags, flag, value);

        internal static void SetFlags(ref int flags, int flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void SetFlags(ref uint flags, uint flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void SetFlags(ref byte flags, byte flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void SetFlags(ref ushort flags, ushort flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void SetValue(ref int flags, int flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void SetValue(ref uint flags, uint flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void SetValue(ref ushort flags, ushort flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void SetValue(ref byte flags, byte flag, bool value) => SetFlag(ref flags, flag, value);

        internal static bool Test(int flags, int flag) => HasFlag(flags, flag);
        internal static bool Test(uint flags, uint flag) => HasFlag(flags, flag);
        internal static bool Test(ushort flags, ushort flag) => HasFlag(flags, flag);
        internal static bool Test(byte flags, byte flag) => HasFlag(flags, flag);
        internal static bool IsSet(int flags, int flag) => HasFlag(flags, flag);
        internal static bool IsSet(uint flags, uint flag) => HasFlag(flags, flag);
        internal static bool IsSet(byte flags, byte flag) => HasFlag(flags, flag);
        internal static bool IsSet(ushort flags, ushort flag) => HasFlag(flags, flag);

        internal static bool f(int flags, int flag) => HasFlag(flags, flag);
        internal static bool f(uint flags, uint flag) => HasFlag(flags, flag);
        internal static bool f(byte flags, byte flag) => HasFlag(flags, flag);
        internal static void g(ref int flags, int flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void g(ref uint flags, uint flag, bool value) => SetFlag(ref flags, flag, value);
        internal static void g(ref byte flags, byte flag, bool value) => SetFlag(ref flags, flag, value);

        /// <summary>The bits of flags under mask.</summary>
        internal static int GetBits(int flags, int mask) => flags & mask;
        internal static uint GetBits(uint flags, uint mask) => flags & mask;

        /// <summary>Replaces the bits under mask with value (also masked).</summary>
        internal static void SetBits(ref int flags, int mask, int value) => flags = (flags & ~mask) | (value & mask);
        internal static void SetBits(ref uint flags, uint mask, uint value) => flags = (flags & ~mask) | (value & mask);

        #endregion

        #region swapping and comparing

        internal static void Swap<T>(ref T a, ref T b)
        {
            T t = a;
            a = b;
            b = t;
        }

        internal static void bp<T>(ref T a, ref T b) => Swap(ref a, ref b);

        internal static void bq<T>(ref T a, ref T b) => Swap(ref a, ref b);

        internal static void Fill<T>(T[] array, T value)
        {
            for (int i = 0; i < array.Length; i++)
                array[i] = value;
        }

        internal static bool ArraysEqual<T>(T[] a, T[] b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a == null || b == null || a.Length != b.Length)
                return false;
            var cmp = EqualityComparer<T>.Default;
            for (int i = 0; i < a.Length; i++)
                if (!cmp.Equals(a[i], b[i]))
                    return false;
            return true;
        }

        internal static bool BytesEqual(byte[] a, byte[] b) => ArraysEqual(a, b);
        internal static bool BytesEqual(byte[] a, int offsetA, byte[] b, int offsetB, int count) => EqualsFrom(a, offsetA, b, offsetB, count);

        internal static bool AreEqual(byte[] a, byte[] b) => ArraysEqual(a, b);

        internal static bool au(byte[] a, byte[] b) => ArraysEqual(a, b);

        internal static bool ba<T>(T[] a, T[] b) => ArraysEqual(a, b);

        internal static bool ba(float[] a, float[] b) => ArraysEqual(a, b);

        /// <summary>True when count bytes of a from offsetA equal those of b from offsetB.</summary>
        internal static bool EqualsFrom(byte[] a, int offsetA, byte[] b, int offsetB, int count)
        {
            if (a == null || b == null || offsetA + count > a.Length || offsetB + count > b.Length)
                return false;
            for (int i = 0; i < count; i++)
                if (a[offsetA + i] != b[offsetB + i])
                    return false;
            return true;
        }

        internal static bool av(byte[] a, int offsetA, byte[] b, int offsetB, int count) => EqualsFrom(a, offsetA, b, offsetB, count);

        /// <summary>True when two streams hold the same bytes from their current positions.</summary>
        internal static bool IsContentEqual(Stream a, Stream b)
        {
            var ba = new byte[8192];
            var bb = new byte[8192];
            while (true)
            {
                int na = ReadFully(a, ba, 0, ba.Length);
                int nb = ReadFully(b, bb, 0, bb.Length);
                if (na != nb)
                    return false;
                if (na == 0)
                    return true;
                for (int i = 0; i < na; i++)
                    if (ba[i] != bb[i])
                        return false;
            }
        }

        internal static bool AreEqual(Stream a, Stream b)
        {
            if (a.CanSeek)
                a.Position = 0;
            if (b.CanSeek)
                b.Position = 0;
            return IsContentEqual(a, b);
        }

        internal static bool AreEqual(byte[] a, Stream b)
        {
            using (var ms = new MemoryStream(a ?? EmptyBytes, false))
                return AreEqual(ms, b);
        }

        /// <summary>Hash of the first count bytes (FNV-1a).</summary>
        internal static int n(byte[] data, int count)
        {
            unchecked
            {
                uint h = 2166136261;
                for (int i = 0; i < count; i++)
                    h = (h ^ data[i]) * 16777619;
                return (int)h;
            }
        }

        #endregion

        #region streams

        /// <summary>Reads until count bytes are read or the stream ends; returns the count read.</summary>
        internal static int ReadFully(Stream stream, byte[] buffer, int offset, int count)
        {
            int total = 0;
            while (count > 0)
            {
                int n = stream.Read(buffer, offset, count);
                if (n <= 0)
                    break;
                total += n;
                offset += n;
                count -= n;
            }
            return total;
        }

        internal static int bk(Stream stream, byte[] buffer, int offset, int count) => ReadFully(stream, buffer, offset, count);

        internal static int bj(Stream stream, byte[] buffer, int offset, int count) => ReadFully(stream, buffer, offset, count);

        /// <summary>Reads count bytes (fewer when the stream ends first).</summary>
        internal static byte[] ReadBytes(Stream stream, int count)
        {
            var buffer = new byte[count];
            int n = ReadFully(stream, buffer, 0, count);
            if (n < count)
                Array.Resize(ref buffer, n);
            return buffer;
        }

        internal static byte[] ReadToBytes(Stream stream, int count) => ReadBytes(stream, count);

        internal static byte[] bi(Stream stream, int count) => ReadBytes(stream, count);

        internal static byte[] ReadToEnd(Stream stream)
        {
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>Copies the rest of source to target; singleWrite buffers it and writes it in one call.</summary>
        internal static long CopyToAndCountBytes(Stream source, Stream target, bool singleWrite)
        {
            if (singleWrite)
            {
                var data = ReadToEnd(source);
                target.Write(data, 0, data.Length);
                return data.Length;
            }
            var buffer = new byte[81920];
            long total = 0;
            int n;
            while ((n = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                target.Write(buffer, 0, n);
                total += n;
            }
            return total;
        }

        internal static void CopyTo(Stream source, Stream target, bool singleWrite) => CopyToAndCountBytes(source, target, singleWrite);

        internal static long CopyStream(Stream source, Stream target, bool singleWrite) => CopyToAndCountBytes(source, target, singleWrite);

        internal static void Copy(Stream source, Stream target, bool singleWrite) => CopyToAndCountBytes(source, target, singleWrite);

        internal static void bl(Stream source, Stream target, bool singleWrite) => CopyToAndCountBytes(source, target, singleWrite);

        internal static void bm(Stream source, Stream target, bool singleWrite) => CopyToAndCountBytes(source, target, singleWrite);

        /// <summary>
        /// Compresses the rest of the stream in the zlib format (a 2-byte header, deflate data and the
        /// Adler-32 of the input), as the FlateDecode filter reads it.
        /// </summary>
        internal static byte[] ToByteArray(Stream stream, CompressionLevel level, bool singleWrite)
        {
            var input = ReadToEnd(stream);
            return _FlateCompress(input, level);
        }

        internal static byte[] ToArray(Stream stream, CompressionLevel level, bool singleWrite) => ToByteArray(stream, level, singleWrite);

        internal static byte[] CompressToArray(Stream stream, CompressionLevel level, bool singleWrite) => ToByteArray(stream, level, singleWrite);

        internal static unsafe byte[] _FlateCompress(byte[] data, CompressionLevel level)
        {
            using (var ms = new MemoryStream())
            {
                ms.WriteByte(0x78);
                ms.WriteByte(level == CompressionLevel.NoCompression ? (byte)0x01 : level == CompressionLevel.Fastest ? (byte)0x5E : (byte)0x9C);
                using (var deflate = new DeflateStream(ms, level, true))
                    deflate.Write(data, 0, data.Length);
                uint adler;
                fixed (byte* p = data)
                    adler = PixelOps.ai(p, data.Length);
                ms.WriteByte((byte)(adler >> 24));
                ms.WriteByte((byte)(adler >> 16));
                ms.WriteByte((byte)(adler >> 8));
                ms.WriteByte((byte)adler);
                return ms.ToArray();
            }
        }

        /// <summary>The zlib-compressed bytes as a stream positioned at its start.</summary>
        internal static byte[] be(byte[] data, CompressionLevel level) => _FlateCompress(data, level);

        /// <summary>
        /// Looks ahead in the stream for the first of the given byte sequences. Returns the stream
        /// position where it starts (the stream is left there), or -1 when none is found.
        /// </summary>
        internal static long ak(Stream stream, out int matchIndex, byte[][] tokens)
        {
            matchIndex = -1;
            long start = stream.Position;
            int maxLen = tokens.Max(t => t.Length);
            var window = new List<byte>(4096);
            long windowStart = start;
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                window.Add((byte)b);
                for (int t = 0; t < tokens.Length; t++)
                {
                    var token = tokens[t];
                    int n = window.Count;
                    if (n < token.Length)
                        continue;
                    bool match = true;
                    for (int k = 0; k < token.Length; k++)
                        if (window[n - token.Length + k] != token[k])
                        {
                            match = false;
                            break;
                        }
                    if (match)
                    {
                        matchIndex = t;
                        long pos = windowStart + n - token.Length;
                        stream.Position = pos;
                        return pos;
                    }
                }
                if (window.Count > 4096 + maxLen)
                {
                    int drop = window.Count - maxLen;
                    window.RemoveRange(0, drop);
                    windowStart += drop;
                }
            }
            return -1;
        }

        /// <summary>Opens a URI for reading (files and web addresses).</summary>
        internal static Stream OpenUri(Uri uri)
        {
            if (uri.IsFile)
                return File.OpenRead(uri.LocalPath);
            using (var client = new WebClient())
                return new MemoryStream(client.DownloadData(uri));
        }

        internal static Stream OpenUri(string uri) => OpenUri(new Uri(uri));

        internal static Assembly GetAssembly(Type type) => type.Assembly;

        /// <summary>The manifest resource whose name ends with the given name, or null.</summary>
        internal static Stream GetResourceStream(Assembly assembly, string name)
        {
            foreach (var n in assembly.GetManifestResourceNames())
                if (n.EndsWith(name, StringComparison.OrdinalIgnoreCase))
                    return assembly.GetManifestResourceStream(n);
            return null;
        }

        internal static void WriteAscii(Stream stream, string s)
        {
            var bytes = ToAsciiBytes(s);
            stream.Write(bytes, 0, bytes.Length);
        }

        #endregion

        #region text and bytes

        internal static byte[] ToAsciiBytes(string s)
        {
            var bytes = new byte[s.Length];
            for (int i = 0; i < s.Length; i++)
                bytes[i] = (byte)s[i];
            return bytes;
        }

        internal static byte[] GetAsciiBytes(string s) => ToAsciiBytes(s);

        internal static byte[] ToBytes(string s) => ToAsciiBytes(s);

        internal static string ToAsciiString(byte[] bytes)
        {
            var chars = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
                chars[i] = (char)bytes[i];
            return new string(chars);
        }

        /// <summary>The bytes of a name: UTF-8 text.</summary>
        internal static byte[] q(string s) => Encoding.UTF8.GetBytes(s);

        /// <summary>Upper-case hex text of the bytes.</summary>
        internal static string l(byte[] bytes)
        {
            var sb = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
                sb.Append((char)HexDigits[b >> 4]).Append((char)HexDigits[b & 15]);
            return sb.ToString();
        }

        internal static bool IsHexDigit(int c) => (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');

        private static int HexValue(int c) => c <= '9' ? c - '0' : (c | 0x20) - 'a' + 10;

        internal static byte FromHexDigits(int high, int low) => (byte)((HexValue(high) << 4) | HexValue(low));

        internal static string FormatArray<T>(IEnumerable<T> items)
        {
            if (items == null)
                return string.Empty;
            return string.Join(", ", items.Select(i => Convert.ToString(i, CultureInfo.InvariantCulture)));
        }

        internal static bool TryToDouble(object obj, out double value)
        {
            switch (obj)
            {
                case double d: value = d; return true;
                case float f: value = f; return true;
                case int i: value = i; return true;
                case long l: value = l; return true;
                case short s: value = s; return true;
                case ushort us: value = us; return true;
                case uint ui: value = ui; return true;
                case byte b: value = b; return true;
                case sbyte sb: value = sb; return true;
                case decimal m: value = (double)m; return true;
                default: value = 0; return false;
            }
        }

        #endregion

        #region code points

        /// <summary>The Unicode code points of a string (surrogate pairs joined).</summary>
        internal static int[] GetCodePoints(string s)
        {
            if (s == null)
                return null;
            var list = new List<int>(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (char.IsHighSurrogate(s[i]) && i + 1 < s.Length && char.IsLowSurrogate(s[i + 1]))
                {
                    list.Add(char.ConvertToUtf32(s[i], s[i + 1]));
                    i++;
                }
                else
                {
                    list.Add(s[i]);
                }
            }
            return list.ToArray();
        }

        internal static int[] ToCodePoints(string s) => GetCodePoints(s);

        internal static int[] GetIntegerChars(string s) => GetCodePoints(s);

        internal static int[] by(string s) => GetCodePoints(s);

        /// <summary>Text of count code points from index.</summary>
        internal static string CodePointsToString(IList<int> codePoints, int index, int count)
        {
            var sb = new StringBuilder(count);
            for (int i = index; i < index + count && i < codePoints.Count; i++)
            {
                int cp = codePoints[i];
                if (cp >= 0x10000 && cp <= 0x10FFFF)
                    sb.Append(char.ConvertFromUtf32(cp));
                else if (cp >= 0)
                    sb.Append((char)cp);
            }
            return sb.ToString();
        }

        internal static string CodePointsToUtf16(IList<int> codePoints, int index, int count) => CodePointsToString(codePoints, index, count);

        internal static string ca(IList<int> codePoints, int index, int count) => CodePointsToString(codePoints, index, count);

        /// <summary>A font name without spaces, hyphens and style words, upper-cased, for matching; null if nothing is left.</summary>
        internal static string bx(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            var sb = new StringBuilder(name.Length);
            foreach (char c in name)
                if (char.IsLetterOrDigit(c))
                    sb.Append(char.ToUpperInvariant(c));
            return sb.Length == 0 ? null : sb.ToString();
        }

        #endregion

        #region text search

        private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_';

        /// <summary>
        /// Start offsets of the occurrences of pattern in text[start, start + length), at most
        /// maxCount of them; nonOverlapping skips past each match; wholeWord keeps only matches
        /// bounded by non-word characters.
        /// </summary>
        internal static IList<int> cc(string pattern, string text, int start, int length, int maxCount, bool nonOverlapping, bool matchCase, bool wholeWord)
        {
            var result = new List<int>();
            if (string.IsNullOrEmpty(pattern) || string.IsNullOrEmpty(text))
                return result;
            var comparison = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            int end = Math.Min(text.Length, start + length);
            int pos = start;
            while (result.Count < maxCount && pos <= end - pattern.Length)
            {
                int i = text.IndexOf(pattern, pos, end - pos, comparison);
                if (i < 0)
                    break;
                bool ok = true;
                if (wholeWord)
                {
                    bool before = i > 0 && IsWordChar(text[i - 1]);
                    bool after = i + pattern.Length < text.Length && IsWordChar(text[i + pattern.Length]);
                    ok = !before && !after;
                }
                if (ok)
                {
                    result.Add(i);
                    pos = nonOverlapping ? i + pattern.Length : i + 1;
                }
                else
                {
                    pos = i + 1;
                }
            }
            return result;
        }

        /// <summary>
        /// The text around a match: the match with up to a few words on each side, within the same
        /// line, and where the match starts in that text.
        /// </summary>
        internal static void cd(string text, int start, int length, out string nearText, out int positionInNearText)
        {
            const int Context = 20;
            int from = Math.Max(0, start - Context);
            int to = Math.Min(text.Length, start + length + Context);
            for (int i = start - 1; i >= from; i--)
                if (text[i] == '\n' || text[i] == '\r')
                {
                    from = i + 1;
                    break;
                }
            for (int i = start + length; i < to; i++)
                if (text[i] == '\n' || text[i] == '\r')
                {
                    to = i;
                    break;
                }
            if (to < start + length)
                to = Math.Min(text.Length, start + length);
            nearText = text.Substring(from, to - from);
            positionInNearText = start - from;
        }

        #endregion

        #region geometry

        internal static float Distance(PointF a, PointF b) => (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));

        internal static RectangleF RectFromLTRB(float left, float top, float right, float bottom)
        {
            return RectangleF.FromLTRB(Math.Min(left, right), Math.Min(top, bottom), Math.Max(left, right), Math.Max(top, bottom));
        }

        /// <summary>Horizontal and vertical scale of a matrix (the lengths of its transformed unit vectors).</summary>
        internal static void GetScale(Matrix3x2 m, out float scaleX, out float scaleY)
        {
            scaleX = (float)Math.Sqrt(m.M11 * m.M11 + m.M12 * m.M12);
            scaleY = (float)Math.Sqrt(m.M21 * m.M21 + m.M22 * m.M22);
        }

        internal static void ab(Matrix3x2 m, out float scaleX, out float scaleY) => GetScale(m, out scaleX, out scaleY);

        /// <summary>Rotates (x, y) by the angle given by its cosine and sine.</summary>
        internal static PointF al(float x, float y, float cos, float sin) => new PointF(x * cos - y * sin, x * sin + y * cos);

        /// <summary>True when p lies on the straight line through a and b (within a small tolerance).</summary>
        internal static bool IsCollinear(PointF a, PointF b, PointF p)
        {
            float cross = (b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X);
            float scale = Math.Max(1f, Distance(a, b));
            return Math.Abs(cross) <= 1e-3f * scale;
        }

        /// <summary>True when p lies on the segment from a to b.</summary>
        internal static bool Subtends(PointF a, PointF b, PointF p)
        {
            if (!IsCollinear(a, b, p))
                return false;
            return p.X >= Math.Min(a.X, b.X) - 1e-3f && p.X <= Math.Max(a.X, b.X) + 1e-3f &&
                p.Y >= Math.Min(a.Y, b.Y) - 1e-3f && p.Y <= Math.Max(a.Y, b.Y) + 1e-3f;
        }

        /// <summary>Crossings of two circles; returns their number (0, 1 or 2).</summary>
        internal static int IntersectCircles(PointF c0, float r0, PointF c1, float r1, out PointF p0, out PointF p1)
        {
            p0 = p1 = PointF.Empty;
            float dx = c1.X - c0.X, dy = c1.Y - c0.Y;
            float d = (float)Math.Sqrt(dx * dx + dy * dy);
            if (d == 0f || d > r0 + r1 || d < Math.Abs(r0 - r1))
                return 0;
            float a = (r0 * r0 - r1 * r1 + d * d) / (2 * d);
            float h = (float)Math.Sqrt(Math.Max(0f, r0 * r0 - a * a));
            float mx = c0.X + a * dx / d, my = c0.Y + a * dy / d;
            p0 = new PointF(mx + h * dy / d, my - h * dx / d);
            p1 = new PointF(mx - h * dy / d, my + h * dx / d);
            return h == 0f ? 1 : 2;
        }

        /// <summary>Crossings of a circle with the line through a and b; returns their number.</summary>
        internal static int IntersectCircleLine(PointF c, float r, PointF a, PointF b, out PointF p0, out PointF p1)
        {
            p0 = p1 = PointF.Empty;
            float dx = b.X - a.X, dy = b.Y - a.Y;
            float fx = a.X - c.X, fy = a.Y - c.Y;
            float qa = dx * dx + dy * dy;
            if (qa == 0f)
                return 0;
            float qb = 2 * (fx * dx + fy * dy);
            float qc = fx * fx + fy * fy - r * r;
            float disc = qb * qb - 4 * qa * qc;
            if (disc < 0f)
                return 0;
            float s = (float)Math.Sqrt(disc);
            float t0 = (-qb - s) / (2 * qa), t1 = (-qb + s) / (2 * qa);
            p0 = new PointF(a.X + t0 * dx, a.Y + t0 * dy);
            p1 = new PointF(a.X + t1 * dx, a.Y + t1 * dy);
            return disc == 0f ? 1 : 2;
        }

        /// <summary>
        /// Crossings of the circle (x0, y0, r) with the axis-aligned ellipse centred at (cx, cy) with
        /// half-width b and half-height h, found by sampling the ellipse; returns their number and
        /// the ellipse angles of the first two.
        /// </summary>
        internal static int IntersectCircleEllipse(float x0, float y0, float r, float cx, float cy, float b, float h,
            out PointF p0, out PointF p1, out float angle0, out float angle1)
        {
            p0 = p1 = PointF.Empty;
            angle0 = angle1 = 0f;
            int found = 0;
            const int Steps = 720;
            double prev = 0;
            for (int i = 0; i <= Steps && found < 2; i++)
            {
                double t = 2 * Math.PI * i / Steps;
                double ex = cx + b * Math.Cos(t), ey = cy + h * Math.Sin(t);
                double v = Math.Sqrt((ex - x0) * (ex - x0) + (ey - y0) * (ey - y0)) - r;
                if (i > 0 && Math.Sign(v) != Math.Sign(prev))
                {
                    double t0 = 2 * Math.PI * (i - 1) / Steps;
                    double tm = t0 + (t - t0) * prev / (prev - v);
                    var p = new PointF((float)(cx + b * Math.Cos(tm)), (float)(cy + h * Math.Sin(tm)));
                    if (found == 0) { p0 = p; angle0 = (float)tm; } else { p1 = p; angle1 = (float)tm; }
                    found++;
                }
                prev = v;
            }
            return found;
        }

        /// <summary>Area of a polygon (absolute value, shoelace formula).</summary>
        internal static float aa(IList<PointF> points)
        {
            double sum = 0;
            int n = points.Count;
            for (int i = 0; i < n; i++)
            {
                var p = points[i];
                var q = points[(i + 1) % n];
                sum += (double)p.X * q.Y - (double)q.X * p.Y;
            }
            return (float)Math.Abs(sum / 2);
        }

        internal static float z(IList<PointF> points) => aa(points);

        /// <summary>How much two vertical extents overlap, as a share of the smaller one (0 to 1).</summary>
        internal static float OverlapRatio(float top1, float bottom1, float top2, float bottom2)
        {
            float overlap = Math.Min(bottom1, bottom2) - Math.Max(top1, top2);
            float smaller = Math.Min(bottom1 - top1, bottom2 - top2);
            if (overlap <= 0f)
                return 0f;
            return smaller <= 0f ? 1f : Math.Min(1f, overlap / smaller);
        }

        internal static float ag(float top1, float bottom1, float top2, float bottom2) => OverlapRatio(top1, bottom1, top2, bottom2);

        internal static float ah(float top1, float bottom1, float top2, float bottom2) => OverlapRatio(top1, bottom1, top2, bottom2);

        /// <summary>True when two vertical extents overlap at all.</summary>
        internal static bool an(float top1, float bottom1, float top2, float bottom2) => Math.Min(bottom1, bottom2) > Math.Max(top1, top2);

        /// <summary>The median of the values (NaN when there are none).</summary>
        internal static float ao(IEnumerable<float> values)
        {
            var list = values.Where(v => !float.IsNaN(v)).OrderBy(v => v).ToList();
            if (list.Count == 0)
                return float.NaN;
            int mid = list.Count / 2;
            return list.Count % 2 == 1 ? list[mid] : (list[mid - 1] + list[mid]) / 2f;
        }

        #endregion
    }
}
