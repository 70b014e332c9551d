/*
 * Splits a string into comparable character elements and compares them through cached conversion
 * tables. CharElementEnumerator walks the string left to right and yields one CharElement per
 * step: usually a single char, but two chars when a char in certain listed ranges is followed by
 * U+FF9E or U+FF9F. CharElement.Equals first compares the raw chars directly. If that fails, it
 * builds a table of equivalent char arrays from ConvertedCharSet for the element, caches it in a
 * static pool keyed by GetHashCode, and then tests the other element against each entry.
 * CharElementMatch joins a run of elements and lazily derives its start, total length and text.
 */
using System;
using System.Text;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;

using GrapeCity.Win.Core;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Views
{
    [
        DebuggerDisplay("StartIndex={StartIndex}, Element={Element}")
    ]
    internal class CharElement
    {
        /// <summary>
        /// Holds one or two chars, as produced by CharElementEnumerator; the comparison and hashing
        /// code only read indexes 0 and 1.
        /// </summary>
        private char[] _element;
        private int _startIndex;

        internal CharElement(char[] element, int startIndex)
        {
            _startIndex = startIndex;
            _element = element;
        }

        public int StartIndex
        {
            get
            {
                return _startIndex;
            }
        }

        public int Length
        {
            get
            {
                return _element.Length;
            }
        }

        public char[] Element
        {
            get
            {
                return _element;
            }
        }

        /// <summary>
        /// Fast paths catch identical elements of length 1 or 2. Otherwise the result is true when
        /// the other element equals any char array in this element's conversion table, so the
        /// relation is driven by this element's table and need not be symmetric.
        /// </summary>
        public bool Equals(CharElement compareCharElement)
        {
            if (compareCharElement != null)
            {
                int len = _element.Length;
                switch (len)
                {
                    case 1:
                        if (_element[0] - compareCharElement._element[0] == 0)
                        {
                            if (compareCharElement._element.Length == 1)
                            {
                                return true;  // Optimize if both length are 1
                            }
                        }
                        break;
                    case 2:
                        if (compareCharElement._element.Length == 2)
                        {
                            if (_element[0] - compareCharElement._element[0] == 0 && _element[1] - compareCharElement._element[1] == 0)
                            {
                                return true; // Optimize if both length are 2
                            }
                        }
                        break;
                }
                // The hash doubles as the cache key, so elements with the same leading chars share
                // one conversion table.
                int key = this.GetHashCode();
                // A null result is treated as a cache miss, so the table is rebuilt from
                // ConvertedCharSet and stored again.
                List<char[]> convertTable = CharElement._charElementConvertTableCachePool[key];
                if (convertTable == null)
                {
                    convertTable = new List<char[]>();
                    // A length-1 element uses the one-char overload; any other length is converted
                    // from its first two chars only.
                    IConvertedCharSetEnumerator e = (len == 1) ? ConvertedCharSet.CreateConvertedCharSet(_element[0]).GetEnumerator() : ConvertedCharSet.CreateConvertedCharSet(_element[0], _element[1]).GetEnumerator();
                    while (e.MoveNext()) 
                    {
                        convertTable.Add(e.Current);
                    }
                    CharElement._charElementConvertTableCachePool[key] = convertTable;
                }
                int count = convertTable.Count;
                for (int i = 0; i < count; i++)
                {
                    // Uses Equals(char[]), so an entry matches only when its first chars agree and
                    // its length fits the other element.
                    if (compareCharElement.Equals(convertTable[i]))
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a CharElement becomes null and therefore compares false.
            return this.Equals(obj as CharElement);
        }

        /// <summary>
        /// Arrays of length 1 need an exact one-char element; arrays of length 2 need this
        /// element's first two chars to match; any other length never matches.
        /// </summary>
        public bool Equals(char[] chars)
        {   
            switch (chars.Length)
            {
                case 1:
                    if (_element[0] - chars[0] != 0)
                    {
                        return false;
                    }
                    return _element.Length == 1;
                case 2:
                    if (_element.Length <= 1)
                    {
                        return false;
                    }
                    if (_element[0] - chars[0] != 0)
                    {
                        return false;
                    }
                    if (_element[1] - chars[1] == 0)
                    {
                        return true;
                    }
                    break;
                default:
                    return false;
            }
            return false;
        }

        public override int GetHashCode()
        {
            char char0 = _element[0];
            if (_element.Length == 1)
            {
                // If the length is 1, the result is equal with KanaUtility.CombineSurrogateChars(char0, char0);
                // Because CharEnementConvertTables.OneCharConvertTable is generated by KanaUtility.ConvertKanaChar.
                // Returned value is only ADD and SHIFT, so optimize here.
                return (char0 | (char0 << 16));
            }
            else
            {
                // Example: the pair 0x41, 0x42 yields 0x00420041, with the second char in the high
                // 16 bits.
                int char1 = _element[1];
                return (char0 | (char1 << 16));
            }
        }

        /// <summary>
        /// Shifts the start index by the given amount, which may be negative; the chars are
        /// untouched.
        /// </summary>
        internal void Offset(int offset)
        {
            _startIndex += offset;
        }

        /// <summary>
        /// Static, so every CharElement shares the built conversion tables across calls.
        /// </summary>
        private static WeakReferenceCachePool<int, List<char[]>> _charElementConvertTableCachePool = new WeakReferenceCachePool<int, List<char[]>>();
    }

    internal class CharElementMatch
    {
        private CharElement[] _elements;
        /// <summary>
        /// -1 marks a value not yet computed; the getters fill it on first read.
        /// </summary>
        private int _startIndex = -1;
        private int _length = -1;
        private string _matchString;

        internal CharElementMatch(CharElement[] elements)
        {
            _elements = elements;
        }

        public int StartIndex
        {
            get
            {
                // Taken from the first element, so the array must not be empty when this is read.
                if (_startIndex < 0) 
                {
                    _startIndex = _elements[0].StartIndex;
                }
                return _startIndex;
            }
        }

        public int Length
        {
            get
            {
                if (_length < 0)
                {
                    this.GetCachedData();
                }
                return _length;
            }
        }

        public string MatchString
        {
            get
            {
                // An empty cached string also triggers a recompute, so an empty element array
                // recomputes on every read.
                if (String.IsNullOrEmpty(_matchString))
                {
                    this.GetCachedData();
                }
                return _matchString;
            }
        }

        /// <summary>
        /// Example: elements "a" and a two-char pair give Length 3 and MatchString "a" followed by
        /// the pair. Both values are computed once, so later changes to the elements are not
        /// reflected.
        /// </summary>
        private void GetCachedData()
        {
            int count = 0;            
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < _elements.Length; i++)
            {
                CharElement element = _elements[i];
                count += element.Length;
                sb.Append(element.Element);
            }
            _length = count;
            _matchString = sb.ToString();
        }
    }

    internal class CharElementEnumerator : IEnumerator<CharElement>
    {
        private string _str;
        private int _currentStart;  // -1 imples the state that MoveNext method has not invoked 
        private int _currentLength;

        public CharElementEnumerator(string str)
        {
            // Null and empty input both throw, so enumeration always has at least one element.
            if (String.IsNullOrEmpty(str))
            {
                throw new ArgumentNullException();
            }

            _str = str;
            _currentStart = -1;
            _currentLength = 1;
        }

        public CharElement Current
        {
            get
            {
                // Before the first MoveNext there is no element. Each read allocates a new
                // CharElement, so repeated reads return distinct but equal objects.
                if (_currentStart < 0)
                {
                    return null;
                }
                switch (_currentLength)
                {
                    case 1:
                        return new CharElement(new char[1] { _str[_currentStart] }, _currentStart);
                    case 2:
                        return new CharElement(new char[2] { _str[_currentStart], _str[_currentStart + 1] }, _currentStart);
                    default:
                        return null;
                }
            }
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                if (_currentStart < 0)
                {
                    return null;
                }
                switch (_currentLength)
                {
                    case 1:
                        return new CharElement(new char[1] { _str[_currentStart] }, _currentStart);
                    case 2:
                        return new CharElement(new char[2] { _str[_currentStart], _str[_currentStart + 1] }, _currentStart);
                    default:
                        return null;
                }
            }
        }

        public bool MoveNext()
        {
            int strLength = _str.Length;
            // Once past the end, the position stays fixed and every further call returns false.
            if (_currentStart >= strLength) 
            { 
                return false; 
            }
            // Advances past the whole previous element, skipping both chars of a pair.
            _currentStart += _currentLength;
            _currentLength = 1;
            if (_currentStart >= strLength)
            {
                return false;
            }

            // The last char cannot start a pair, so it is returned alone. Example: "ab" yields
            // "a", then "b", then false.
            if (_currentStart == strLength - 1)
            {
                return true;  // For the end string index reach
            }
            char nextChar = _str[_currentStart];
            // A char in these ranges followed by U+FF9E or U+FF9F forms one two-char element.
            // Example: U+FF76, U+FF9E, 'a' yields the pair, then 'a'.
            if ((nextChar >= '\uFF76' && nextChar <= '\uFF84') ||
                (nextChar >= '\uFF8A' && nextChar <= '\uFF8E') ||
               nextChar == '\uFF73')
            {
                char afterNextChar = _str[_currentStart + 1];
                if (afterNextChar == '\uFF9E' || afterNextChar == '\uFF9F')
                {
                    _currentLength++;
                }
            }
            return true;
        }

        public void Reset()
        {
            // Restores the constructor state, so the next MoveNext starts at index 0.
            _currentStart = -1;
            _currentLength = 1;
        }
    }
}
