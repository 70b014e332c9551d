/*
 * Holds an inclusive range of UTF-16 code units whose first value is not above its last. Static
 * helpers handle surrogate pairs, converting between two code units and a code point above 0xFFFF.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace C1.Win.Util
{
    internal class CodeRange : ICloneable
    {
        [XmlAttribute(AttributeName="First")]
        [DefaultValue(0)]
        internal ushort _first;

        [XmlAttribute(AttributeName = "Last")]
        [DefaultValue(0)]
        internal ushort _last;

        internal CodeRange()
        {
        }

        public CodeRange(ushort first, ushort last)
        {
            if (first > last)
            {
                // Reversed bounds are rejected, so every range built through these constructors
                // has first ≤ last.
                throw new ArgumentException();
            }

            _first = first;
            _last = last;
        }

        public CodeRange(char ch)
            : this(ch, ch)
        {
        }

        public CodeRange(char first, char last)
            : this((ushort)first, (ushort)last)
        {
        }

        public CodeRange Clone()
        {
            return new CodeRange(_first, _last);
        }

        public bool Contains(CodeRange cr)
        {
            // True when cr lies wholly inside this range, with both ends inclusive.
            return cr._first >= _first && cr._last <= _last;
        }

        public static bool IsSurrogateHigh(char ch)
        {
            return ch >= '\ud800' && ch <= '\udbff';
        }

        public static bool IsSurrogateLow(char ch)
        {
            return ch >= '\udc00' && ch <= '\udfff';
        }

        public static bool IsSurrogatePair(string text, int idx)
        {
            // At least two chars must remain from idx, so an empty text or an idx on the last char
            // gives false.
            if (idx < 0 || idx > text.Length - 2)
            {
                return false;
            }

            return IsSurrogateHigh(text[idx]) && IsSurrogateLow(text[idx + 1]);
        }

        public static bool IsSurrogatePair(char[] text, int idx)
        {
            if (idx < 0 || idx > text.Length - 2)
            {
                return false;
            }

            return IsSurrogateHigh(text[idx]) && IsSurrogateLow(text[idx + 1]);
        }

        public static int ToUtf32(char highSurrogate, char lowSurrogate)
        {
            // For example, high 0xD800 and low 0xDC00 give 0x10000, the first code point past
            // 0xFFFF.
            return (highSurrogate - '\ud800') * 1024 + (lowSurrogate - '\udc00') + 0x10000;
        }

        public static int ToUtf32(string text, int idx)
        {
            // Nothing is checked here: an idx on or past the last char throws
            // IndexOutOfRangeException, so a true IsSurrogatePair result is the precondition.
            var hs = text[idx];
            var ls = text[idx + 1];
            return ToUtf32(hs, ls);
        }

        public static string FromUtf32(int codePoint)
        {
            if (codePoint >= 0x10000)
            {
                // Reverse of ToUtf32: 0x10000 gives offset 0, which becomes high 0xD800 and low
                // 0xDC00.
                codePoint -= (int)0x10000;
                return new string(new char[] { 
				    (char)((codePoint / 0x400) + (int)0xd800), 
				    (char)((codePoint % 0x400) + (int)0xdc00),
                });
            }

            // Code points below 0x10000 become a single char.
            return ((char)codePoint).ToString();
        }

        public int First
        {
            get { return _first; }
        }

        public int Last
        {
            get { return _last; }
        }

        #region ** ICloneable

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
