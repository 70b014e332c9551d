using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;

namespace C1.Util
{
    /// <summary>
    ///     An code/character range of an unicode font.
    /// </summary>
    internal class CodeRange : ICloneable
    {
        /// <summary>
        ///     Constructs an empty instance.
        /// </summary>
        /// <remarks>
        ///     Needed for correct XML serialization.
        /// </remarks>
        internal CodeRange() { }

        /// <summary>
        ///     Constructs a CodeRange from a first and last code.
        /// </summary>
        /// <param name="first">
        ///     First code.
        /// </param>
        /// <param name="last">
        ///     Last code.
        /// </param>
        public CodeRange(ushort first, ushort last)
        {
            // Rejecting a reversed pair keeps every range well formed; the merge logic in
            // CodeRanges relies on first never exceeding last.
            if (first > last)
            {
                throw new ArgumentException();
            }
            _first = first;
            _last = last;
        }

        /// <summary>
        ///     Constructs a CodeRange from a single given character.
        /// </summary>
        /// <param name="ch">
        ///     The Unicode character for which to initialize the current instance.
        /// </param>
        public CodeRange(char ch) : this(ch, ch) { }

        /// <summary>
        ///     Constructs a CodeRange from first and last characters.
        /// </summary>
        /// <param name="first">
        ///     First Unicode character of the character range.
        /// </param>
        /// <param name="last">
        ///     Last Unicode character of the character range.
        /// </param>
        public CodeRange(char first, char last) : this((ushort)first, (ushort)last) { }

        /// <summary>
        ///     Returns a clone of this instance.
        /// </summary>
        /// <returns>
        ///     A cloned instance of this instance.
        /// </returns>
        public CodeRange Clone()
        {
            // A new instance is returned, so changing the clone's bounds while merging never
            // alters this range.
            return new CodeRange(_first, _last);
        }

        /// <summary>
        ///     Checks if a given CodeRange is subsumed by this instance.
        /// </summary>
        /// <param name="cr">
        ///     The CodeRange to check.
        /// </param>
        /// <returns>
        ///     true  if this instance contains the given range;
        ///     false otherwise.
        /// </returns>
        public bool Contains(CodeRange cr)
        {
            // Both ends are inclusive, so a range contains itself and an equal range.
            return cr._first >= _first && cr._last <= _last;
        }

        /// <summary>
        ///     Checks if a specified character is a UTF-16 high-surrogate (utf-16 ranges from D800..DBFF).
        /// </summary>
        /// <param name="ch">
        ///     The character to evaluate.
        /// </param>
        /// <returns>
        ///     This method returns true if the value of the highSurrogate parameter ranges from D800..DBFF.
        /// </returns>
        public static bool IsSurrogateHigh(char ch)
        {
            return ch >= '\uD800' && ch <= '\uDBFF';
        }

        /// <summary>
        ///     Checks if a specified character is a UTF-16 low-surrogate (utf-16 ranges from DC00..DFFF).
        /// </summary>
        /// <param name="ch">
        ///     The character to evaluate.
        /// </param>
        /// <returns>
        ///     This method returns true if the value of the lowSurrogate parameter ranges from DC00..DFFF.
        /// </returns>
        public static bool IsSurrogateLow(char ch)
        {
            return ch >= '\uDC00' && ch <= '\uDFFF';
        }

        /// <summary>
        ///     Tests whether the specified <see cref="Int32"/> text and index is a surrogate pair.
        /// </summary>
        /// <param name="text">
        /// String to test.
        /// </param>
        /// <param name="idx">
        /// Index into the string.
        ///  </param>
        /// <returns>
        /// The true if the specified <see cref="Int32"/> index is a surrogate pair; otherwise, false.
        /// </returns>
        public static bool IsSurrogatePair(string text, int idx)
        {
            // The upper bound keeps idx + 1 inside the text; for a string of length 1 or 0 this is
            // always false.
            if (idx < 0 || idx > text.Length - 2)
            {
                return false;
            }
            return IsSurrogateHigh(text[idx]) && IsSurrogateLow(text[idx + 1]);
        }

        /// <summary>
        ///     Tests whether the specified <see cref="Int32"/> text and index is a surrogate pair.
        /// </summary>
        /// <param name="text">
        /// String to test.
        /// </param>
        /// <param name="idx">
        /// Index into the string.
        ///  </param>
        /// <returns>
        /// The true if the specified <see cref="Int32"/> index is a surrogate pair; otherwise, false.
        /// </returns>
        public static bool IsSurrogatePair(char[] text, int idx)
        {
            // Same bounds rule as the string overload: the last index that can start a pair is
            // Length - 2.
            if (idx < 0 || idx > text.Length - 2)
            {
                return false;
            }
            return IsSurrogateHigh(text[idx]) && IsSurrogateLow(text[idx + 1]);
        }

        /// <summary>
        ///     Converts a utf-16 surrogate pair to a utf-32 code point.
        /// </summary>
        /// <param name="highSurrogate">high surrogate of a surrogate pair</param>
        /// <param name="lowSurrogate">low surrogate of a surrogate pair</param>
        /// <returns>
        /// The utf-32 code point represented by highSurrogate and lowSurrogate
        /// </returns>
        public static int ToUtf32(char highSurrogate, char lowSurrogate)
        {
            // The assert is compiled only in debug builds; in release builds characters outside
            // the surrogate ranges give a meaningless result instead of an error.
            Debug.Assert(IsSurrogateHigh(highSurrogate) && IsSurrogateLow(lowSurrogate));
            // Each surrogate holds 10 bits. Example: D83D and DE00 give 0x3D * 0x400 + 0x200 +
            // 0x10000 = 0x1F600.
            return (highSurrogate - 0xD800) * 0x400 + (lowSurrogate - 0xDC00) + 0x10000;
        }

        /// <summary>
        ///     Converts a utf-16 surrogate pair to a utf-32 code point, extracting the pair from the specified text and index.
        /// </summary>
        /// <param name="text">string of text from which the surrogate pair is extracted by index</param>
        /// <param name="idx">index of the surrogate pair within text</param>
        /// <returns>
        /// The utf-32 code point represented by the surrogate pair
        /// </returns>
        public static int ToUtf32(string text, int idx)
        {
            // There are no bounds or surrogate checks here; callers should test IsSurrogatePair
            // first, or the indexer throws when idx is the last position.
            char hi = text[idx];
            char lo = text[idx + 1];
            return ToUtf32(hi, lo);
        }

        /// <summary>
        ///     Returns a string based on the specified Unicode code point.
        ///     Use this over String(char) to support non BMP code points.
        /// </summary>
        /// <param name="codePoint">The code point of the char to create a string for</param>
        /// <returns>A new string</returns>
        public static string FromUtf32(int codePoint)
        {
            // Values from 0x10000 upward need two UTF-16 units. Example: 0x1F600 - 0x10000 =
            // 0xF600, 0xF600 / 0x400 = 0x3D gives D83D, and 0xF600 % 0x400 = 0x200 gives DE00.
            if (codePoint >= 0x10000)
            {
                codePoint -= 0x10000;
                return new string(new char[] {
                    (char)(codePoint / 0x400 + '\uD800'),
                    (char)(codePoint % 0x400 + '\uDC00') });
            }
            else
            {
                // Values below 0x10000 fit in one char; negative values or values above 0x10FFFF
                // are not checked.
                return char.ToString((char)codePoint);
            }
        }

        /// <summary>
        ///     First code of the code range.
        /// </summary>
        [XmlAttribute("First"), DefaultValue(0)]
        internal ushort _first = 0;

        /// <summary>
        ///     Last code of the code range.
        /// </summary>
        [XmlAttribute("Last"), DefaultValue(0)]
        internal ushort _last = 0;


        /// <summary>
        ///     First code of the code range.
        /// </summary>
        public int First
        {
            get
            {
                return _first;
            }
        }

        /// <summary>
        ///     Last code of the code range.
        /// </summary>
        public int Last
        {
            get
            {
                return _last;
            }
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
