/*
 * Converts between integers, decimals, doubles, GUIDs and colors and their decimal, hexadecimal
 * and Base64 text forms, using pointer arithmetic instead of the framework parsers. The static
 * constructor builds a 256-entry table that maps each byte to its two uppercase hex characters
 * packed into one 32-bit value, and pins it. The ToHexa methods can then emit two characters with
 * each uint store. The fixed-width hex readers decode runs of characters without validation, while
 * the Try methods check each character. The decimal parsers trim ASCII whitespace and skip range
 * checks, and ParseDoubleFast handles only plain digits with one optional point, passing anything
 * else to double.TryParse.
 */
using System;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Security;

namespace GrapeCity.Spreadsheet
{
    static class Converter
    {
        /// <summary>
        /// Byte-to-hex table: each entry holds two UTF-16 code units, laid out so that one uint
        /// write puts the high-nibble character first in memory.
        /// </summary>
        static int[] ByteHexaLookup;

        /// <summary>
        /// Pointer to the pinned table, read by every ToHexa overload; the handle taken in the
        /// static constructor keeps the array from moving.
        /// </summary>
        [SecuritySafeCritical]
        static unsafe uint* ByteHexaLookupP;

        /// <summary>
        /// Per-thread scratch space: each thread has its own copy of this field, which starts null
        /// on that thread because it has no initializer.
        /// </summary>
        [ThreadStatic]
        public static char[] NUMBER_BUFFER;
        /// <summary>
        /// Besides naming a buffer size, this constant serves as the shift count 24 that selects
        /// the top byte in the hex readers and writers.
        /// </summary>
        public const int NUMBER_BUFFER_MAX_LENGTH = 24;

        [SecuritySafeCritical]
        static unsafe Converter()
        {
            ByteHexaLookup = CreateByteHexaLookup();
            // Pinning is needed because the table is read through a raw pointer afterwards, and an
            // unpinned array could be relocated by the garbage collector.
            GCHandle handle = GCHandle.Alloc(ByteHexaLookup, GCHandleType.Pinned);
            ByteHexaLookupP = (uint*)handle.AddrOfPinnedObject();
        }

        static int[] CreateByteHexaLookup()
        {
            int[] lookup = new int[256];
            // The two branches differ only in which half holds which character, so the memory
            // order is high nibble then low nibble on either byte order.
            if (BitConverter.IsLittleEndian)
            {
                for (int i = 0; i < 256; i++)
                {
                    int v1 = i >> 4;
                    int v2 = i & 15;
                    // Adding '7' (55) to 10..15 yields 'A'..'F'. Example: i = 0xAB puts 'A' in the
                    // low half and 'B' in the high half, which a little-endian uint store writes
                    // as "AB".
                    lookup[i] = (v1 < 10 ? v1 + '0' : v1 + '7') | (v2 < 10 ? v2 + '0' : v2 + '7') << 16;
                }
            }
            else
            {
                for (int i = 0; i < 256; i++)
                {
                    int v1 = i >> 4;
                    int v2 = i & 15;
                    lookup[i] = (v1 < 10 ? v1 + '0' : v1 + '7') << 16 | (v2 < 10 ? v2 + '0' : v2 + '7');
                }
            }
            return lookup;
        }

        /// <summary>
        /// Writes the decimal digits of value right-aligned, so the last digit lands at
        /// buffer[length - 1], and returns the index where the text starts. Example: value 305 with
        /// length 24 writes '3', '0', '5' at 21..23 and returns 21.
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe int ToString(int value, char* buffer, int length)
        {
            int digits = 1;

            // Work starts at the last slot, and the first digit is written unconditionally, so
            // zero still yields "0".
            buffer += length - 1;

            bool neg = value < 0;
            *(UInt16*)(buffer) = (UInt16)(value % 10 + '0');
            value /= 10;
            while (value != 0)
            {
                *(UInt16*)(--buffer) = (UInt16)(value % 10 + '0');
                value /= 10;
                digits++;
            }
            // The sign goes in the slot before the first digit, so the returned start moves one
            // further left.
            if (neg)
            {
                *(--buffer) = '-';
                return length - digits - 1;
            }
            else
            {
                return length - digits;
            }
        }

        /// <summary>
        /// Writes exactly 8 uppercase hex characters into result[0..7], most significant byte
        /// first, two characters per uint store, so result must hold at least 8 chars. Example:
        /// 0x1A2B3C4D gives "1A2B3C4D".
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe void ToHexa(int value, char[] result)
        {
            fixed (char* p = result)
            {
                uint* buffer = (uint*)p;
                // Shifting by NUMBER_BUFFER_MAX_LENGTH (24) and masking with 255 selects the top
                // byte; the mask also strips the sign bits of negative values.
                buffer[0] = ByteHexaLookupP[value >> NUMBER_BUFFER_MAX_LENGTH & 255];
                buffer[1] = ByteHexaLookupP[value >> 16 & 255];
                buffer[2] = ByteHexaLookupP[value >> 8 & 255];
                buffer[3] = ByteHexaLookupP[value & 255];
            }
        }

        /// <summary>
        /// Builds a new 16-character uppercase hex string by filling a freshly allocated string in
        /// place through a pinned pointer. Negative values show their two's-complement bits, e.g.
        /// -1 gives sixteen 'F's.
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe string ToHexa(long value)
        {
            string result = new string('\0', 16);
            fixed (char* p = result)
            {
                uint* buffer = (uint*)p;
                buffer[0] = ByteHexaLookupP[value >> 56 & 255];
                buffer[1] = ByteHexaLookupP[value >> 48 & 255];
                buffer[2] = ByteHexaLookupP[value >> 40 & 255];
                buffer[3] = ByteHexaLookupP[value >> 32 & 255];
                buffer[4] = ByteHexaLookupP[value >> NUMBER_BUFFER_MAX_LENGTH & 255];
                buffer[5] = ByteHexaLookupP[value >> 16 & 255];
                buffer[6] = ByteHexaLookupP[value >> 8 & 255];
                buffer[7] = ByteHexaLookupP[value & 255];
            }
            return result;
        }

        /// <summary>
        /// Same 8-character output as the array overload, written at result, which must have room
        /// for 8 chars.
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe void ToHexa(int value, char* result)
        {
            uint* buffer = (uint*)result;
            buffer[0] = ByteHexaLookupP[value >> NUMBER_BUFFER_MAX_LENGTH & 255];
            buffer[1] = ByteHexaLookupP[value >> 16 & 255];
            buffer[2] = ByteHexaLookupP[value >> 8 & 255];
            buffer[3] = ByteHexaLookupP[value & 255];
        }

        /// <summary>
        /// Encodes the raw in-memory bytes of the ints (4 per element, machine byte order) as
        /// Base64. The caller's buffer is reused across calls and grown only when too small.
        /// Example: 3 ints need 12 bytes and give 16 Base64 characters; only those first length
        /// bytes are encoded even if buffer is larger.
        /// </summary>
        [SecuritySafeCritical]
        public static string ToBase64(int[] value, ref byte[] buffer)
        {
            int length = value.Length << 2;
            if (buffer == null || length > buffer.Length)
            {
                // Array.Resize also allocates when buffer is null, so an empty input ends with a
                // zero-length buffer and an empty string.
                Array.Resize(ref buffer, length);
            }
            Buffer.BlockCopy(value, 0, buffer, 0, length);
            return Convert.ToBase64String(buffer, 0, length);
        }

        /// <summary>
        /// Rebuilds a decimal from the first 16 decoded bytes, which the input must supply. Three
        /// 32-bit words form the low, middle and high parts of the 96-bit integer. The scale comes
        /// from byte 14 and the sign from the top bit of byte 15, which matches decimal.GetBits
        /// output written in little-endian order.
        /// </summary>
        public static decimal FromBase64ToDecimal(char[] buffer, int bufferLength)
        {
            byte[] data = System.Convert.FromBase64CharArray(buffer, 0, bufferLength);
            int v1 = BitConverter.ToInt32(data, 0);
            int v2 = BitConverter.ToInt32(data, 4);
            int v3 = BitConverter.ToInt32(data, 8);
            return new decimal(v1, v2, v3, (data[15] & 0x80) != 0, data[14]);
        }

        /// <summary>
        /// Reads exactly 8 hex digits from offset, most significant first, with no validation: any
        /// char above '9' is treated as a letter. Example: "0000FF10" gives 0xFF10.
        /// </summary>
        public static uint HexaToUInt32(char[] buffer, int offset)
        {
            int v;
            char c;
            // c | 32 folds 'A'..'F' onto 'a'..'f', and subtracting 'W' (87) maps 'a' (97) to 10;
            // e.g. 'F' becomes 'f' (102) and then 15.
            if ((c = buffer[offset]) > '9') v = ((c | 32) - 'W') << 28;
            else v = (c - '0') << 28;
            if ((c = buffer[offset + 1]) > '9') v |= ((c | 32) - 'W') << NUMBER_BUFFER_MAX_LENGTH;
            else v |= (c - '0') << NUMBER_BUFFER_MAX_LENGTH;
            if ((c = buffer[offset + 2]) > '9') v |= ((c | 32) - 'W') << 20;
            else v |= (c - '0') << 20;
            if ((c = buffer[offset + 3]) > '9') v |= ((c | 32) - 'W') << 16;
            else v |= (c - '0') << 16;
            if ((c = buffer[offset + 4]) > '9') v |= ((c | 32) - 'W') << 12;
            else v |= (c - '0') << 12;
            if ((c = buffer[offset + 5]) > '9') v |= ((c | 32) - 'W') << 8;
            else v |= (c - '0') << 8;
            if ((c = buffer[offset + 6]) > '9') v |= ((c | 32) - 'W') << 4;
            else v |= (c - '0') << 4;
            if ((c = buffer[offset + 7]) > '9') v |= ((c | 32) - 'W');
            else v |= (c - '0');
            return (uint)v;
        }

        /// <summary>
        /// Pins the array and hands the position at offset to the pointer overload, which reads 8
        /// digits.
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe int HexaToInt32(char[] buffer, int offset)
        {
            fixed (char* p = buffer)
            {
                return HexaToInt32(p + offset);
            }
        }

        /// <summary>
        /// Reads 16 hex digits from the start of buffer: the first 8 form the high 32 bits and the
        /// next 8 the low 32 bits.
        /// </summary>
        public static long HexaToInt64(char[] buffer)
        {
            uint v1 = HexaToUInt32(buffer, 0);
            uint v2 = HexaToUInt32(buffer, 8);
            // v2 is unsigned, so it widens without sign extension and cannot set bits in the high
            // half.
            return (long)v1 << 32 | v2;
        }

        /// <summary>
        /// Same split as HexaToInt64, returned unsigned.
        /// </summary>
        public static ulong HexaToUInt64(char[] buffer)
        {
            uint v1 = HexaToUInt32(buffer, 0);
            uint v2 = HexaToUInt32(buffer, 8);
            return (ulong)v1 << 32 | v2;
        }

        /// <summary>
        /// Same unchecked 8-digit decoding as HexaToUInt32, but bit 31 becomes the sign, so
        /// "FFFFFFFF" gives -1.
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe int HexaToInt32(char* buffer)
        {
            int v;
            char c;
            if ((c = buffer[0]) > '9') v = ((c | 32) - 'W') << 28;
            else v = (c - '0') << 28;
            if ((c = buffer[1]) > '9') v |= ((c | 32) - 'W') << NUMBER_BUFFER_MAX_LENGTH;
            else v |= (c - '0') << NUMBER_BUFFER_MAX_LENGTH;
            if ((c = buffer[2]) > '9') v |= ((c | 32) - 'W') << 20;
            else v |= (c - '0') << 20;
            if ((c = buffer[3]) > '9') v |= ((c | 32) - 'W') << 16;
            else v |= (c - '0') << 16;
            if ((c = buffer[4]) > '9') v |= ((c | 32) - 'W') << 12;
            else v |= (c - '0') << 12;
            if ((c = buffer[5]) > '9') v |= ((c | 32) - 'W') << 8;
            else v |= (c - '0') << 8;
            if ((c = buffer[6]) > '9') v |= ((c | 32) - 'W') << 4;
            else v |= (c - '0') << 4;
            if ((c = buffer[7]) > '9') v |= ((c | 32) - 'W');
            else v |= (c - '0');
            return v;
        }

        /// <summary>
        /// Accepts 1 to 8 hex digits in either case and rejects anything else; the 8-digit cap
        /// keeps the shifted value within 32 bits. Example: "1aF" gives 0x1AF.
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe bool TryParseHexaToUInt32(char* buffer, int length, out uint num)
        {
            num = 0;
            if (length == 0 || length > 8) return false;

            char c;
            do
            {
                // Casting to uint makes characters below '0' wrap to large values, so a single
                // comparison checks both bounds; the letter ranges use the same trick.
                if (((uint)(c = *buffer) - '0') <= 9)
                {
                    num = num << 4 | ((uint)c - '0');
                }
                else if (((uint)c - 'a') <= 5)
                {
                    num = num << 4 | ((uint)c - 'a' + 10);
                }
                else if (((uint)c - 'A') <= 5)
                {
                    num = num << 4 | ((uint)c - 'A' + 10);
                }
                else
                {
                    return false;
                }
                buffer++;
            } while (--length != 0);

            return true;
        }


        /// <summary>
        /// Reads 4 unchecked hex digits from offset; values from 0x8000 up turn negative in the
        /// cast, e.g. "FFFF" gives -1.
        /// </summary>
        public static short HexaToInt16(char[] buffer, int offset)
        {
            int v;
            char c;
            if ((c = buffer[offset]) > '9') v = ((c | 32) - 'W') << 12;
            else v = (c - '0') << 12;
            if ((c = buffer[offset + 1]) > '9') v |= ((c | 32) - 'W') << 8;
            else v |= (c - '0') << 8;
            if ((c = buffer[offset + 2]) > '9') v |= ((c | 32) - 'W') << 4;
            else v |= (c - '0') << 4;
            if ((c = buffer[offset + 3]) > '9') v |= ((c | 32) - 'W');
            else v |= (c - '0');
            return (short)v;
        }

        /// <summary>
        /// Reads 2 unchecked hex digits from offset into one byte.
        /// </summary>
        public static byte HexaToByte(char[] buffer, int offset)
        {
            int v;
            char c;
            if ((c = buffer[offset]) > '9') v = ((c | 32) - 'W') << 4;
            else v = (c - '0') << 4;
            if ((c = buffer[offset + 1]) > '9') v |= ((c | 32) - 'W');
            else v |= (c - '0');
            return (byte)v;
        }

        /// <summary>
        /// Reads 6 unchecked hex digits from the start of buffer as a 24-bit RRGGBB value with zero
        /// in the top byte, e.g. "FF8000" gives 0xFF8000.
        /// </summary>
        public static uint RgbToUInt32(char[] buffer)
        {
            int v;
            char c;
            if ((c = buffer[0]) > '9') v = ((c | 32) - 'W') << 20;
            else v = (c - '0') << 20;
            if ((c = buffer[1]) > '9') v |= ((c | 32) - 'W') << 16;
            else v |= (c - '0') << 16;
            if ((c = buffer[2]) > '9') v |= ((c | 32) - 'W') << 12;
            else v |= (c - '0') << 12;
            if ((c = buffer[3]) > '9') v |= ((c | 32) - 'W') << 8;
            else v |= (c - '0') << 8;
            if ((c = buffer[4]) > '9') v |= ((c | 32) - 'W') << 4;
            else v |= (c - '0') << 4;
            if ((c = buffer[5]) > '9') v |= ((c | 32) - 'W');
            else v |= (c - '0');
            return (uint)v;
        }

        /// <summary>
        /// Parses unsigned decimal digits after trimming space and '\t'..'\r' from both ends. It
        /// returns 0 for length 0 and checks neither digits nor overflow. Example: "  42 " trims to
        /// "42" and gives 42.
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe int ParseUInt32AsInt32Fast(char* buffer, int length)
        {
            if (length == 0)
                return 0;

            char c;
            // Trailing whitespace is trimmed first, so that end can be fixed before the start
            // pointer moves.
            while ((c = buffer[length - 1]) == ' ' || (c >= '\t' && c <= '\r'))
                length--;

            char* end = buffer + length;
            while ((c = *buffer) == ' ' || (c >= '\t' && c <= '\r')) buffer++;

            // The first digit seeds n, and the loop pre-increments, so the starting character is
            // not counted twice.
            int n = c - '0';
            while (++buffer != end)
            {
                n = n * 10 + (*buffer - '0');
            }
            return n;
        }

        /// <summary>
        /// Same algorithm as ParseUInt32AsInt32Fast, with unsigned arithmetic.
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe uint ParseUInt32Fast(char* buffer, int length)
        {
            if (length == 0) return 0;

            // As a uint, c - '\t' wraps for characters below tab, so <= 4 matches exactly '\t'
            // through '\r'.
            uint c;
            while ((c = buffer[length - 1]) == ' ' || (c - '\t') <= 4) length--;

            char* end = buffer + length;
            while ((c = *buffer) == ' ' || (c - '\t') <= 4) buffer++;

            uint n = c - '0';
            while (++buffer != end)
            {
                n = n * 10 + ((uint)*buffer - '0');
            }
            return n;
        }

        /// <summary>
        /// Signed version: trims whitespace, accepts one leading '-', then accumulates digits
        /// without validation. Example: " -17" gives -17.
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe int ParseInt32Fast(char* buffer, int length)
        {
            bool negative;

            int c;
            while ((c = buffer[length - 1]) == ' ' || (c >= '\t' && c <= '\r'))
                length--;

            char* end = buffer + length;
            while ((c = *buffer) == ' ' || (c >= '\t' && c <= '\r')) buffer++;

            // From here on, c serves as the running value, seeded with the first digit after any
            // '-'.
            if (negative = c == '-')
            {
                buffer++;
                c = *buffer - '0';
            }
            else
            {
                c = c - '0';
            }
            while (++buffer != end)
            {
                c = c * 10 + (*buffer - '0');
            }

            return negative ? -c : c;
        }

        /// <summary>
        /// Pins the string and parses length chars starting at index.
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe bool TryParseInt32Fast(string text, int index, int length, out int number)
        {
            fixed (char* buffer = text)
                return TryParseInt32Fast(buffer + index, length, out number);
        }

        /// <summary>
        /// Like ParseInt32Fast, but returns false at the first character after an optional '-' that
        /// is not a digit. Example: "-17" sets number to -17 and returns true, while "1x" returns
        /// false.
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe bool TryParseInt32Fast(char* buffer, int length, out int number)
        {
            char c;
            while ((c = buffer[length - 1]) == ' ' || (c >= '\t' && c <= '\r')) length--;

            char* end = buffer + length;
            while ((c = *buffer) == ' ' || (c >= '\t' && c <= '\r')) buffer++;

            bool negative;
            if (negative = c == '-')
                c = *(++buffer);

            number = 0;
            // The digit check runs before the end test, so the first character after trimming and
            // the sign is validated too.
            while (true)
            {
                if ((uint)(c - '0') <= 9)
                {
                    number = number * 10 + (c - '0');
                }
                else
                {
                    return false;
                }
                if (++buffer == end)
                    break;
                c = *buffer;
            }

            if (negative) number = -number;

            return true;
        }

        /// <summary>
        /// 64-bit counterpart of ParseInt32Fast, with the same trimming, sign handling and lack of
        /// checks.
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe long ParseInt64Fast(char* buffer, int length)
        {
            bool negative;

            long c;
            while ((c = buffer[length - 1]) == ' ' || (c >= '\t' && c <= '\r'))
                length--;

            char* end = buffer + length;
            while ((c = *buffer) == ' ' || (c >= '\t' && c <= '\r')) buffer++;

            if (negative = c == '-')
            {
                buffer++;
                c = *buffer - '0';
            }
            else
            {
                c = c - '0';
            }
            while (++buffer != end)
            {
                c = c * 10 + *buffer - '0';
            }

            return negative ? -c : c;
        }

        /// <summary>
        /// Fast path for text made only of digits, with an optional leading '-' and at most one
        /// '.'. Anything else, such as an exponent, a thousands separator or too many digits, goes
        /// to ParseDoubleSlow. Example: "12.5" accumulates temp = 12, then fract = 5 with magnifier
        /// 10, giving 12.5.
        /// </summary>
        [SecuritySafeCritical]
        public static unsafe double ParseDoubleFast(char* buffer, int length)
        {
            bool negative;

            char c;
            while ((c = buffer[length - 1]) == ' ' || (c >= '\t' && c <= '\r'))
                length--;

            char* end = buffer + length;
            while ((c = *buffer) == ' ' || (c >= '\t' && c <= '\r')) buffer++;

            if (negative = c == '-')
            {
                buffer++;
            }

            ulong temp = 0;
            do
            {
                int t;
                // Casting to uint folds negative differences into the > 9 test; '.' minus '0' is
                // the only non-digit difference handled here.
                if ((uint)(t = *buffer++ - '0') > 9)
                {
                    // end - length recovers the original start, so the slow path sees the text
                    // with its leading whitespace but without trailing whitespace.
                    if (t != '.' - '0')
                        return ParseDoubleSlow(end - length, length);
                    ulong fract = 0;
                    ulong magnifier = 1;
                    while (buffer != end)
                    {
                        // Capping magnifier at 10^19 keeps magnifier * 10 within ulong; longer
                        // fractions take the slow path.
                        if (magnifier >= 10000000000000000000)
                            return ParseDoubleSlow(end - length, length);
                        if ((t = *buffer++ - '0') < 0 || t > 9)
                            return ParseDoubleSlow(end - length, length);
                        fract = fract * 10 + (ulong)t;
                        magnifier *= 10;
                    }
                    // The fraction digits are divided once by their power of ten, e.g. "0.25"
                    // gives 25 / 100.
                    return negative ? -(temp + (double)fract / magnifier) : temp + (double)fract / magnifier;
                }
                // Above this bound, temp * 10 + 9 could exceed ulong.MaxValue, so larger integers
                // take the slow path.
                if (temp > 1844674407370955160u)
                    return ParseDoubleSlow(end - length, length);
                temp = temp * 10 + (ulong)t;
            } while (buffer != end);
            return negative ? -(double)temp : temp;
        }

        /// <summary>
        /// Parses with SpreadsheetHelper.InvariantCultureInfo, allowing sign, point, exponent,
        /// surrounding whitespace and thousands separators; unparseable text yields NaN instead of
        /// throwing.
        /// </summary>
        [SecuritySafeCritical]
        static unsafe double ParseDoubleSlow(char* start, int length)
        {
            return double.TryParse(new string(start, 0, length), NumberStyles.Float | NumberStyles.AllowThousands, SpreadsheetHelper.InvariantCultureInfo, out double d) ? d : double.NaN;
        }

        /// <summary>
        /// Decodes a GUID from fixed positions without validation: 8 digits at 1, 4 digits at 10
        /// and at 15, then byte pairs at 20, 22 and 25 through 35. These offsets fit the braced
        /// form {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}, skipping the brace and the hyphens.
        /// </summary>
        public static Guid ParseGuid(char[] buffer)
        {
            int num1 = HexaToInt32(buffer, 1);
            short num2 = HexaToInt16(buffer, 10);
            short num3 = HexaToInt16(buffer, 15);
            return new Guid(num1, num2, num3,
                HexaToByte(buffer, 20), HexaToByte(buffer, 22), HexaToByte(buffer, 25), HexaToByte(buffer, 27),
                HexaToByte(buffer, 29), HexaToByte(buffer, 31), HexaToByte(buffer, 33), HexaToByte(buffer, 35));
        }

        /// <summary>
        /// Parses a hex color at index in one of three forms. Fewer than 6 remaining chars means 3
        /// digits with each doubled; at least 8 means AARRGGBB; otherwise RRGGBB. Forms without
        /// alpha set alpha to 255, characters past the digits used are ignored, and failure sets
        /// all four outputs to 0. Example: "F80" gives 255, 255, 136, 0.
        /// </summary>
        public static bool TryParseRGBHex(string text, int index, out int alpha, out int red, out int green, out int blue)
        {
            // Returns the digit value 0..15 for either letter case, or -1 for any other character.
            int ParseHexChar(int hexValue)
            {
                if ((uint)(hexValue - '0') <= 9)
                    hexValue -= '0';
                else if ((uint)(hexValue - 'A') <= 5)
                    hexValue -= 'A' - 10;
                else if ((uint)(hexValue - 'a') <= 5)
                    hexValue -= 'a' - 10;
                else
                    return -1;

                return hexValue;
            }

            int hexChar, secondHexChar;
            int len = text.Length;

            if (index + 6 > len)
            {
                // With fewer than 3 characters left no form fits, and control falls through to the
                // failure exit.
                if (index + 3 <= len)
                {
                    alpha = 255;

                    if ((hexChar = ParseHexChar(text[index])) >= 0)
                    {
                        // (h << 4) | h repeats the digit, e.g. 8 becomes 0x88.
                        red = (hexChar << 4) | hexChar;
                        if ((hexChar = ParseHexChar(text[++index])) >= 0)
                        {
                            green = (hexChar << 4) | hexChar;
                            if ((hexChar = ParseHexChar(text[++index])) >= 0)
                            {
                                blue = (hexChar << 4) | hexChar;
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Eight or more characters mean the first two are alpha; with exactly 6 or 7 left
                // only RRGGBB is read.
                if (index + 8 <= len)
                {
                    if ((hexChar = ParseHexChar(text[index])) >= 0 &&
                        (secondHexChar = ParseHexChar(text[index + 1])) >= 0)
                    {
                        alpha = (hexChar << 4) | secondHexChar;
                        index += 2;
                    }
                    else
                    {
                        alpha = red = green = blue = 0;
                        return false;
                    }
                }
                else
                {
                    alpha = 255;
                }

                if ((hexChar = ParseHexChar(text[index])) >= 0 &&
                    (secondHexChar = ParseHexChar(text[index + 1])) >= 0)
                {
                    red = (hexChar << 4) | secondHexChar;
                    if ((hexChar = ParseHexChar(text[index + 2])) >= 0 &&
                        (secondHexChar = ParseHexChar(text[index + 3])) >= 0)
                    {
                        green = (hexChar << 4) | secondHexChar;
                        if ((hexChar = ParseHexChar(text[index + 4])) >= 0 &&
                            (secondHexChar = ParseHexChar(text[index + 5])) >= 0)
                        {
                            blue = (hexChar << 4) | secondHexChar;
                            return true;
                        }
                    }
                }
            }
            alpha = red = green = blue = 0;
            return false;
        }
    }
}
