/*
 * Small helpers for canvas serialization and text search: a GUID stored as 16 raw bytes, a variant
 * value stored as a 16-bit type code plus payload, and character-level string search.
 * ForwardSearch and BackwardSearch step over newlines in the source and report the match position
 * through ref parameters. The two whole-word checks take the offset just past a forward match or
 * just before a backward match. They test the characters outside the match for a space, comma,
 * colon or semicolon, or for a string edge.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
    internal class GuidStorage
    {
        /// <summary>
        /// Reads the 16 bytes in the layout Guid.ToByteArray produces, so it mirrors Save; a
        /// shorter read leaves fewer bytes, which the Guid constructor rejects.
        /// </summary>
        public static Guid Load(BinaryReader reader)
        {

            byte[] bytes = new byte[16];

            if (bytes != null)
                bytes = reader.ReadBytes(16);

            return new Guid(bytes);
        }

        public static void Save(BinaryWriter writer, Guid guid)
        {
            writer.Write(guid.ToByteArray());
        }
    }


    internal class TextSearch
    {
        /// <summary>
        /// Tries each start index from sourceOffset onward with exact char comparison. Example:
        /// searching "ab" in "xa", newline, "b" from 0: start 0 fails on x; start 1 matches a at 1,
        /// skips the newline at 2 and matches b at 3. It returns true with sourceBeginningOffset 1
        /// and sourceOffset 4, just past the match.
        /// </summary>
        public static bool ForwardSearch(string strSearch, string strSource, ref int sourceBeginningOffset, ref int sourceOffset)
        {
            char theChar;
            char theBasicChar;

            int searchLength = strSearch.Length;
            int sourceLength = strSource.Length;
            for (int startOfPotentialMatch = sourceOffset; startOfPotentialMatch < sourceLength; startOfPotentialMatch++)
            {
                int currSource = startOfPotentialMatch;
                int currSearch = 0;
                // Reset for every candidate start, so it reads -1 after a failed scan; it is only
                // set at a character that compared equal, never at a skipped newline.
                sourceBeginningOffset = -1;

                while (currSearch < searchLength && currSource < sourceLength)
                {
                    try
                    {
                        theChar = strSource[currSource];
                        theBasicChar = strSearch[currSearch];
                        // Skipping a source newline does not consume a search character, which
                        // lets a match span a line break.
                        if (theChar == '\n')
                        {
                            currSource++;
                            continue;
                        }
                        if (theChar != theBasicChar)
                        {
                            break;
                        }
                        if (-1 == sourceBeginningOffset)
                        {
                            sourceBeginningOffset = currSource;
                        }

                        currSource++;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                    }
                    currSearch++;
                }

                // An empty search string passes at once, returning true with sourceOffset
                // unchanged and the beginning at -1, as long as sourceOffset is below the source
                // length.
                if (currSearch == searchLength)
                {
                    sourceOffset = currSource;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries each start from sourceOffset itself down to 0, comparing the search string from
        /// its last character backwards. Example: "ab" in "ab", newline, "x" from 3: start 3 fails
        /// on x; start 2 skips the newline, then matches b at 1 and a at 0. It returns true with
        /// sourceBeginningOffset 1, the last matched char, and sourceOffset -1, one before the
        /// match.
        /// </summary>
        public static bool BackwardSearch(string strSearch, string strSource, ref int sourceBeginningOffset, ref int sourceOffset)
        {
            char theChar;
            char theBasicChar;

            int searchLength = strSearch.Length;
            int sourceLength = strSource.Length;
            int currentSourceLength = sourceOffset;

            for (int startOfPotentialMatch = currentSourceLength; startOfPotentialMatch >= 0; startOfPotentialMatch--)
            {
                int currSearch = searchLength - 1;
                int currSource = startOfPotentialMatch;
                sourceBeginningOffset = -1;

                while (currSearch >= 0 && -1 != currSource)
                {
                    try
                    {
                        theChar = strSource[currSource];
                        theBasicChar = strSearch[currSearch];
                        if (theChar == '\n')
                        {
                            currSource--;
                            continue;
                        }
                        if (theChar != theBasicChar)
                        {
                            break;
                        }

                        if (-1 == sourceBeginningOffset)
                        {
                            sourceBeginningOffset = currSource;
                        }

                        currSource--;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                    }
                    currSearch--;
                }

                if (-1 == currSearch)
                {
                    sourceOffset = currSource;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Example: source "a cat;" with "cat" ending at searchOffset 5. Index 5 holds ';' and 5 -
        /// 3 - 1 = 1 holds a space, so the word is whole. An offset equal to the length counts as
        /// an edge, while one beyond it fails.
        /// </summary>
        public static bool ForwardMatchWholeWord(string strSearch, string strSource, int searchOffset)
        {
            int beginningPlusSearchBeginOffset = searchOffset;
            int beginningPlusSearchEndOffset = searchOffset - strSearch.Length - 1;

            bool isFirstMatch = false;
            if (beginningPlusSearchBeginOffset < strSource.Length)
            {
                isFirstMatch = (strSource[beginningPlusSearchBeginOffset] == ' ' || strSource[beginningPlusSearchBeginOffset] == ',' ||
                    strSource[beginningPlusSearchBeginOffset] == ':' || strSource[beginningPlusSearchBeginOffset] == ';');
            }
            else if (beginningPlusSearchBeginOffset == strSource.Length)
            {
                isFirstMatch = true;
            }

            bool isSecondMatch = false;
            if (beginningPlusSearchEndOffset >= 0)
            {
                isSecondMatch = (strSource[beginningPlusSearchEndOffset] == ' ' || strSource[beginningPlusSearchEndOffset] == ',' ||
                    strSource[beginningPlusSearchEndOffset] == ':' || strSource[beginningPlusSearchEndOffset] == ';');
            }
            else if (beginningPlusSearchEndOffset < 0)
            {
                isSecondMatch = true;
            }


            if (isFirstMatch && isSecondMatch)
                return true;

            return false;
        }

        /// <summary>
        /// Example: source "x cat y" with "cat" at 2..4 gives searchOffset 1. Index 1 and index 1 +
        /// 3 + 1 = 5 are both spaces, so it returns true. A negative searchOffset, or an end index
        /// at or past the length, counts as a string edge.
        /// </summary>
        public static bool BackwardMatchWholeWord(string strSearch, string strSource, int searchOffset)
        {
            bool isSecondMatch = false;
            bool isFirstMatch = false;

            int beginningPlusSearchBeginOffset = searchOffset + strSearch.Length + 1;
            int beginningPlusSearchEndOffset = searchOffset;


            // Check for second match
            if (beginningPlusSearchEndOffset < 0)
            {
                isSecondMatch = true;
            }
            else
            {
                isSecondMatch = (strSource[beginningPlusSearchEndOffset] == ' ' || strSource[beginningPlusSearchEndOffset] == ',' ||
                    strSource[beginningPlusSearchEndOffset] == ':' || strSource[beginningPlusSearchEndOffset] == ';');
            }

            if (beginningPlusSearchBeginOffset >= strSource.Length)
            {
                isFirstMatch = true;
            }
            else
            {
                // Check for first match
                isFirstMatch = (strSource[beginningPlusSearchBeginOffset] == ' ' || strSource[beginningPlusSearchBeginOffset] == ',' ||
                    strSource[beginningPlusSearchBeginOffset] == ':' || strSource[beginningPlusSearchBeginOffset] == ';');
            }


            if (isFirstMatch && isSecondMatch)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Holds one value in m_theTag. Save writes a TagTypes code chosen from the value's runtime
    /// type, and Load restores the same CLR type. A short, int, double, bool, string or decimal
    /// round-trips at the same fileVersion when reader and writer share an encoding.
    /// </summary>
    internal class VariantValue : ICloneable
    {
        internal void Reset()
        {
            m_theTag = null;
        }

        /// <summary>
        /// Reads only the payload the code needs. VT_EMPTY and codes without a branch read nothing
        /// more and leave m_theTag as it was, so Reset is what clears a previous value.
        /// </summary>
        public bool Load(BinaryReader reader, short fileVersion)
        {
            TagTypes theType = (TagTypes)reader.ReadUInt16();
            switch (theType)
            {
                case TagTypes.VT_EMPTY:
                    break;

                case TagTypes.VT_BSTR:
                    if (fileVersion >= 3)
                        m_theTag = reader.ReadString();
                    else
                    {
                        short len = reader.ReadInt16();
                        // The stored count is in bytes of two-byte characters, so 6 reads 3 chars,
                        // decoded with the reader's encoding.
                        char[] value = reader.ReadChars(len / 2);
                        m_theTag = new String(value);
                    }
                    break;

                case TagTypes.VT_I2:
                    m_theTag = reader.ReadInt16();
                    break;
                case TagTypes.VT_I4:
                    m_theTag = reader.ReadInt32();
                    break;
                case TagTypes.VT_BOOL:
                    // Any nonzero Int16 loads as true; Save writes 1 or 0.
                    int nBool = reader.ReadInt16();
                    m_theTag = (nBool != 0);
                    break;
                case TagTypes.VT_R8:
                    m_theTag = reader.ReadDouble();
                    break;
                case TagTypes.VT_DECIMAL:
                    m_theTag = reader.ReadDecimal();
                    break;
            }

            return true;
        }

        /// <summary>
        /// Checks the runtime type in order and writes the first matching code. Any other object,
        /// including null or a float, becomes VT_EMPTY with no payload.
        /// </summary>
        public bool Save(BinaryWriter writer, short fileVersion)
        {
            if (this.m_theTag is short)
            {
                writer.Write((ushort)TagTypes.VT_I2);
                writer.Write((short)m_theTag);
            }
            else if (this.m_theTag is int)
            {
                writer.Write((ushort)TagTypes.VT_I4);
                writer.Write((int)m_theTag);
            }
            else if (m_theTag is double)
            {
                writer.Write((ushort)TagTypes.VT_R8);
                writer.Write((double)m_theTag);
            }
            else if (m_theTag is bool)
            {
                writer.Write((ushort)TagTypes.VT_BOOL);
                writer.Write((short)((bool)m_theTag ? 1 : 0));
            }
            else if (m_theTag is string)
            {
                writer.Write((ushort)TagTypes.VT_BSTR);
                if (3 > fileVersion)
                {
                    // Older versions write the UTF-16 byte count, which the old reader halves to
                    // get the char count.
                    short numChars = (short)(((string)m_theTag).Length);
                    // For "abc" this writes 6, then the three characters.
                    writer.Write((short)(numChars * 2));
                    writer.Write(((string)m_theTag).ToCharArray());
                }
                else
                    writer.Write((string)m_theTag);
            }
            else if (m_theTag is decimal)
            {
                writer.Write((ushort)TagTypes.VT_DECIMAL);
                writer.Write((decimal)m_theTag);
            }
            else
            {
                writer.Write((ushort)TagTypes.VT_EMPTY);
            }
            return true;
        }

        public Object m_theTag;

        #region VT enumeration

        /// <summary>
        /// These numbers are what files store. VT_R4 and VT_CY are never written by Save and read
        /// no payload in Load.
        /// </summary>
        private enum TagTypes
        {
            VT_EMPTY = 0,
            VT_I2 = 2,
            VT_I4 = 3,
            VT_R4 = 4,
            VT_R8 = 5,
            VT_DECIMAL = 1,
            VT_CY = 6,
            VT_BSTR = 8,
            VT_BOOL = 11
        }

        #endregion VT enumeration

        #region ICloneable Members

        /// <summary>
        /// Copies the reference in m_theTag, not the object it points to.
        /// </summary>
        public object Clone()
        {
            VariantValue retval;

            retval = new VariantValue();
            retval.m_theTag = this.m_theTag;

            return (Object)retval;
        }

        #endregion ICloneable Members
    }
}
