/*
 * Helpers for reading and writing values in XML: a hex codec, conversions between Color and a
 * packed integer, attribute writers and readers, a parser for page lists such as "1,3-5", and
 * CDATA readers. The hex codec builds one lookup table in its static constructor, and both
 * decoders use it to skip whitespace between byte pairs and to stop or fail on other characters.
 * Each attribute writer creates an attribute from the element's owner document and appends it.
 * Readers fetch values by the same names, as WriteFontAttr and ReadFont do with Font, FontSize and
 * FontStyle.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Globalization;

namespace GrapeCity.QuaveRen
{
    internal static class ARUtils
    {
        internal static class HexReader
        {
            /// <summary>
            /// Maps every byte value to its hex digit value; 0xff marks characters that are not hex
            /// digits. The static constructor fills it.
            /// </summary>
            private static readonly int[] convTable;
            /// <summary>
            /// Uppercase digits, so the encoders always emit 'A'-'F', never lowercase.
            /// </summary>
            private static readonly char[] hexTable = new char[]
            {
                '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
            };

            static HexReader()
            {
                // One entry for every value a (byte) cast can give, so lookups with a byte-cast
                // char stay inside the array.
                convTable = new int[0x100];

                int i;
                // Marks every entry invalid first, then the loops below overwrite only digits and
                // both letter cases, e.g. 'c' and 'C' both map to 12.
                for (i = 0; i < 0x100; i++)
                    convTable[i] = 0xff;
                for (i = '0'; i <= '9'; i++)
                    convTable[i] = i - '0';
                for (i = 'a'; i <= 'f'; i++)
                    convTable[i] = i - 'a' + 0xa;
                for (i = 'A'; i <= 'F'; i++)
                    convTable[i] = i - 'A' + 0xa;
            }

            /// <summary>
            /// Reads size bytes from the stream's current position and returns two uppercase hex
            /// chars per byte, so 3 bytes become 6 chars. A size of -1 means the rest of the
            /// stream. A size of zero gives null, not an empty string.
            /// </summary>
            public static string Encode(Stream stm, long size = -1)
            {
                if (size == -1)
                    size = stm.Length - stm.Position;
                if (size == 0)
                    return null;

                long i;
                byte b;
                char[] outString = new char[size * 2];
                int pos = 0;
                for (i = 0; i < size; i++)
                {
                    b = (byte) stm.ReadByte();
                    // High nibble first: byte 0x4A writes '4' then 'A'.
                    outString[pos++] = hexTable[(b >> 4) & 0x0F];
                    outString[pos++] = hexTable[(b) & 0x0F];
                }

                return new string(outString);
            }

            /// <summary>
            /// Same encoding for an in-memory array. An empty array gives an empty string, not the
            /// null the stream overload returns for zero bytes.
            /// </summary>
            public static string Encode(byte[] array)
            {
                int size = array.Length;
                long i;
                byte b;

                char[] outString = new char[size * 2];
                int pos = 0;
                for (i = 0; i < size; i++)
                {
                    b = array[i];
                    outString[pos++] = hexTable[(b >> 4) & 0x0F];
                    outString[pos++] = hexTable[(b) & 0x0F];
                }

                return new string(outString);
            }

            /// <summary>
            /// Encodes each char by its low 8 bits only, e.g. 'A' (0x41) becomes "41". Null or
            /// empty input gives an empty array, never null.
            /// </summary>
            public static char[] EncodeASCII(string value)
            {
                if (string.IsNullOrEmpty(value))
                    return new char[] {};
                var outString = new char[value.Length*2];
                int pos = 0;
                for (int i = 0; i < value.Length; i++)
                {
                    var letter = (byte) value[i];
                    outString[pos++] = hexTable[(letter >> 4) & 0x0F];
                    outString[pos++] = hexTable[(letter) & 0x0F];
                }

                return outString;
            }

            /// <summary>
            /// Decodes hex pairs into bytes. Tab, CR, LF and space are skipped only where a pair
            /// would start. Any other non-hex character there ends decoding, and the array is
            /// returned as it stands. The array is always sized Length/2, so skipped whitespace or
            /// an early stop leaves zero bytes at the end: "4A  0F" (6 chars) gives {0x4A, 0x0F,
            /// 0x00}.
            /// </summary>
            public static byte[] ConvertToBytes(string buffer)
            {
                byte[] arr = new byte[buffer.Length/2];
                byte c1, c2;
                int b;

                int ptr = 0;
                int len = buffer.Length;
                int destPtr = 0;

                while (ptr < len)
                {
                    c1 = (byte) buffer[ptr];
                    c2 = (byte) convTable[c1];
                    if (c2 == 0xff)
                    {
                        switch (c1)
                        {
                            case (byte) '\t':
                            case (byte) '\r':
                            case (byte) '\n':
                            case (byte) ' ':
                                ptr++;
                                continue;
                            default:
                                goto END;
                        }
                    }

                    // Moves the first digit into the high nibble, e.g. '4' gives 0x40 before the
                    // second digit is added.
                    c2 <<= 4;
                    c1 = (byte) buffer[++ptr];
                    b = convTable[c1];
                    // An invalid second digit, including whitespace inside a pair, rejects the
                    // whole input with null. An invalid first digit only stops decoding.
                    if (b == 0xff)
                        return null;

                    c2 += (byte) b;
                    arr[destPtr++] = c2;
                    ptr++;
                }

                END:

                return arr;
            }

            /// <summary>
            /// Same decoding as ConvertToBytes, starting at offset in buffer. Bytes go into a
            /// growable MemoryStream, so only decoded bytes are present, with no zero padding. The
            /// initial capacity is the remaining char count, which exceeds the output because each
            /// byte takes two chars.
            /// </summary>
            public static MemoryStream ConvertToStream(string buffer, int offset = 0)
            {
                byte c1, c2;
                int b;

                int ptr = 0;
                // len counts the chars after offset; ptr stays relative to offset, and every read
                // adds offset back.
                int len = buffer.Length - offset;
                var res = new MemoryStream(len);

                while (ptr < len)
                {
                    c1 = (byte) buffer[ptr + offset];
                    c2 = (byte) convTable[c1];
                    if (c2 == 0xff)
                    {
                        switch (c1)
                        {
                            case (byte) '\t':
                            case (byte) '\r':
                            case (byte) '\n':
                            case (byte) ' ':
                                ptr++;
                                continue;
                            default:
                                goto END;
                        }
                    }

                    c2 <<= 4;
                    c1 = (byte) buffer[++ptr + offset];
                    b = convTable[c1];
                    if (b == 0xff)
                        return null;

                    c2 += (byte) b;
                    res.WriteByte(c2);
                    ptr++;
                }

                END:

                res.Seek(0, SeekOrigin.Begin);

                return res;
            }
        }

        /// <summary>
        /// Multiplies both dimensions by the same factor, e.g. (10, 4) scaled by 1.5 gives (15, 6).
        /// </summary>
        public static SizeF Scale(this SizeF size, float scaleFactor)
        {
            return new SizeF(size.Width* scaleFactor, size.Height* scaleFactor);
        }


        /// <summary>
        /// Unpacks red from the lowest byte, green from the next and blue from the third; the top
        /// byte is ignored and alpha is 255. 0x00FF8000 gives R 0x00, G 0x80, B 0xFF.
        /// </summary>
        internal static Color RGBIntToColor(int val)
        {
            var c = Color.FromArgb(
                (val & 0x000000FF),
                (val & 0x0000FF00) >> 8,
                (val & 0x00FF0000) >> 16
            );
            return c;
        }

        /// <summary>
        /// Inverse of RGBIntToColor, dropping alpha. Empty and Transparent both encode as
        /// 0x00FFFFFF, which reads back as opaque white.
        /// </summary>
        internal static int ColorToRGBInt(Color color)
        {
            if (color == Color.Empty || color == Color.Transparent)
                return 0x00FFFFFF;

            return color.R + (color.G << 8) + (color.B << 16);
        }

        /// <summary>
        /// Stores the flag as "1" or "0".
        /// </summary>
        public static void WriteBoolAttr(XmlElement elm, string name, bool flag)
        {
            var attr = elm.OwnerDocument.CreateAttribute(name);
            attr.Value = flag ? "1" : "0";
            elm.Attributes.Append(attr);
        }

        public static void WriteStringAttr(XmlElement elm, string name, string val)
        {
            var attr = elm.OwnerDocument.CreateAttribute(name);
            attr.Value = val;
            elm.Attributes.Append(attr);
        }

        public static void WriteI4Attr(XmlElement elm, string name, int val)
        {
            var attr = elm.OwnerDocument.CreateAttribute(name);
            attr.Value = val.ToString();
            elm.Attributes.Append(attr);
        }

        public static void WriteLongAttr(XmlElement elm, string name, long val)
        {
            var attr = elm.OwnerDocument.CreateAttribute(name);
            attr.Value = val.ToString();
            elm.Attributes.Append(attr);
        }

        public static void WriteObjectAttr(XmlElement elm, string name, object val)
        {
            var attr = elm.OwnerDocument.CreateAttribute(name);
            attr.Value = val.ToString();
            elm.Attributes.Append(attr);
        }

        /// <summary>
        /// Uses the invariant culture so the decimal separator is always '.', which
        /// ReadFloatAttribute parses with the same culture.
        /// </summary>
        public static void WriteSingleAttr(XmlElement elm, string name, float val)
        {
            var attr = elm.OwnerDocument.CreateAttribute(name);
            attr.Value = val.ToString(CultureInfo.InvariantCulture);
            elm.Attributes.Append(attr);
        }

        /// <summary>
        /// Stored as the decimal form of the packed integer from ColorToRGBInt; RGBIntToColor
        /// reverses it.
        /// </summary>
        public static void WriteColorAttr(XmlElement elm, string name, Color color)
        {
            WriteI4Attr(elm, name, ColorToRGBInt(color));
        }

        /// <summary>
        /// FontStyle is written only when not Regular, as the integer value of the flags, e.g.
        /// Bold|Italic gives "3". FontSize is formatted with the current culture, which is also
        /// what ReadFont's Convert.ToSingle uses.
        /// </summary>
        public static void WriteFontAttr(XmlElement elm, Font font)
        {
            var attr = elm.OwnerDocument.CreateAttribute("Font");
            attr.Value = font.Name;
            elm.Attributes.Append(attr);

            attr = elm.OwnerDocument.CreateAttribute("FontSize");
            attr.Value = font.SizeInPoints.ToString();
            elm.Attributes.Append(attr);

            if (font.Style != FontStyle.Regular)
            {
                attr = elm.OwnerDocument.CreateAttribute("FontStyle");
                attr.Value = ((int) font.Style).ToString();
                elm.Attributes.Append(attr);
            }
        }


        /// <summary>
        /// A missing attribute gives false with result 0. A present but unparsable value gives
        /// false from TryParse.
        /// </summary>
        public static bool ReadFloatAttribute(XmlNode controlNode, string attributeName, out float result)
        {
            var attr = controlNode.Attributes.GetNamedItem(attributeName);
            if (attr == null)
            {
                result = 0.0f;
                return false;
            }
            else
                return float.TryParse(attr.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Needs both Font and FontSize. If either is missing it returns false and leaves font as
        /// passed. A missing FontStyle means Regular. An unparsable size or style throws from
        /// Convert.ToSingle or int.Parse instead of returning false.
        /// </summary>
        public static bool ReadFont(XmlNode controlNode, ref Font font)
        {
            var attr = controlNode.Attributes.GetNamedItem("Font");
            if (attr == null)
                return false;
            string fontName = attr.Value;
            attr = controlNode.Attributes.GetNamedItem("FontSize");
            if (attr == null)
                return false;
            float fontSize = Convert.ToSingle(attr.Value);
            attr = controlNode.Attributes.GetNamedItem("FontStyle");
            FontStyle style;
            if (attr == null)
                style = FontStyle.Regular;
            else
                style = (FontStyle) int.Parse(attr.Value);
            // Replaces the caller's reference with a newly created Font.
            font = new Font(fontName, fontSize, style);
            return true;
        }


        /// <summary>
        /// Returns the index of the first char not in the set, or -1 when every char is in it,
        /// which includes an empty string.
        /// </summary>
        private static int FindCharPosNotInSet(string searchStr, string setOfCharacters)
        {
            for (int i = 0; i < searchStr.Length; i++)
                if (setOfCharacters.IndexOf(searchStr[i]) == -1)
                    return i;
            return -1;
        }

        /// <summary>
        /// Fills pagelist with ints from text such as "1,3,5-7", giving 1,3,5,6,7. Any char other
        /// than digits, spaces, commas and hyphens returns false. The list is cleared first. On a
        /// later failure, entries added before the bad one stay. Reversed ranges ascend ("7-5"
        /// gives 5,6,7), and duplicates are kept.
        /// </summary>
        public static bool ParseCommaDelimitedPageList(string rangeStr, ArrayList pagelist)
        {
            if (rangeStr == null)
                return false;

            string workStr = rangeStr;

            pagelist.Clear();

            if (-1 != FindCharPosNotInSet(workStr, " 0123456789,-"))
                return false;

            string pageStr = null;
            string workstr = null;

            for (workstr = workStr;;)
            {
                int charPos;
                charPos = workstr.IndexOf(',');

                if (pageStr != null)
                    pageStr = null;

                if (charPos != -1)
                {
                    // A leading or doubled comma is an empty entry and is skipped, so "1,,2" gives
                    // 1,2.
                    if (charPos == 0)
                    {
                        workstr = workstr.Substring(charPos + 1);
                        continue;
                    }
                    else
                    {
                        pageStr = workstr.Substring(0, charPos);
                        workstr = workstr.Substring(charPos + 1);
                        // A trailing comma makes this the last entry, so the loop ends after it.
                        if (workstr.Length == 0)
                        {
                            workstr = null;
                            charPos = -1;
                        }
                    }
                }
                else
                    pageStr = workstr;

                int charPos1;

                charPos1 = pageStr.IndexOf('-');

                if (charPos1 == -1)
                {
                    int pageNum;
                    try
                    {
                        // Convert.ToInt32 accepts surrounding spaces, so " 4 " works. An empty or
                        // blank entry throws, so an input of "" clears the list and returns false.
                        pageNum = Convert.ToInt32(pageStr);
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    pagelist.Add(pageNum);
                }
                else
                {
                    string pagestr1 = null;
                    string pagestr2 = null;

                    // An entry starting with '-', e.g. "-3", adds nothing and is not treated as an
                    // error.
                    if (charPos1 != 0)
                    {
                        pagestr1 = pageStr.Substring(0, charPos1);
                        // Takes everything after the first hyphen, so "1-2-3" leaves "2-3", which
                        // fails conversion and returns false.
                        pagestr2 = pageStr.Substring(charPos1 + 1);

                        int page1 = 0;
                        int page2 = 0;

                        try
                        {
                            page1 = Convert.ToInt32(pagestr1);
                            page2 = Convert.ToInt32(pagestr2);
                        }
                        catch (Exception)
                        {
                            return false;
                        }

                        int count;
                        for (count = Math.Min(page1, page2);
                            count <= Math.Max(page1, page2);
                            count++)
                        {
                            pagelist.Add(count);
                        }

                    }
                }

                // charPos is -1 when no comma remained or only a trailing one was left.
                if (charPos == -1)
                    break;
            }

            return true;
        }

        /// <summary>
        /// Looks only at the node's first child, and only when it is a CDATA section. No children
        /// or any other first child gives null. The text is encoded to UTF-8 and decoded again
        /// before it is returned.
        /// </summary>
        public static string ReadCDataUTF8(XmlNode node)
        {
            if (node.ChildNodes.Count == 0)
                return null;

            var cdata = node.ChildNodes[0] as XmlCDataSection;
            if (cdata != null)
            {
                try
                {
                    var utf8 = Encoding.UTF8.GetBytes(cdata.Data);
                    return new string(Encoding.UTF8.GetChars(utf8));
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Same first-child CDATA rule; returns the section text as UTF-8 bytes, or null otherwise.
        /// </summary>
        public static byte[] ReadCDataToByteArray(XmlNode node)
        {
            if (node.ChildNodes.Count == 0)
                return null;

            XmlCDataSection cdata = node.ChildNodes[0] as XmlCDataSection;
            if (cdata != null)
            {
                try
                {
                    return Encoding.UTF8.GetBytes(cdata.Data);
                }
                catch (Exception)
                {
                }
            }

            return null;
        }
    }
}
