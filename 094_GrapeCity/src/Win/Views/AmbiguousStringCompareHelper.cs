/*
 * Finds a pattern string inside a source string after both are split into CharElement sequences by
 * CharElementEnumerator, so comparison goes through element Equals rather than raw chars.
 * Searching is Knuth–Morris–Pratt: GetEigenVector builds the pattern's prefix table and
 * KMPSearching walks the source with it, with IndexOf joining the two. MatchString and MatchAll
 * return the matched source elements wrapped in CharElementMatch, while the StartWith overloads
 * compare element by element from the front. A startIndex passed in by callers counts string
 * chars, but positions inside the search count elements.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Win.Views
{
    internal sealed class AmbiguousStringCompareHelper
    {
        private AmbiguousStringCompareHelper() { }

        /// <summary>
        /// Builds the KMP prefix table, where entry i is the length of the longest proper prefix of
        /// target that is also a suffix ending at i. For elements A,B,A,B it yields 0,0,1,2. An
        /// empty list gives null.
        /// </summary>
        private static List<int> GetEigenVector(List<CharElement> target)
        {
            int len = target.Count;
            if (len == 0)
                return null;
            List<int> result = new List<int>();
            result.Add(0);
            for (int i = 1; i < len; i++)
            {
                int j = result[i - 1];
                // On a mismatch, fall back to the next shorter border instead of restarting, which
                // keeps the build linear.
                while (j > 0 && !target[i].Equals(target[j]))
                {
                    j = result[j - 1];
                }
                if (target[i].Equals(target[j]))
                {
                    result.Add(j + 1);
                }
                else
                {
                    result.Add(0);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the element index of the first match of value at or after startIndex, or -1.
        /// eigentVector must be the table GetEigenVector built for value.
        /// </summary>
        private static int KMPSearching(List<CharElement> soruce, List<CharElement> value, List<int> eigentVector, int startIndex)
        {
            int lastStartSearchPosition = soruce.Count - value.Count;
            // Fails fast when fewer elements remain than the pattern holds; this is also how
            // MatchAll's loop ends after a match near the end.
            if (lastStartSearchPosition - startIndex < 0)
                return -1;

            int i, j = 0;
            i = startIndex;

            while (i < soruce.Count)
            {
                // j counts pattern elements matched so far; a mismatch shrinks it through the
                // table, so source elements are never re-read.
                while (!value[j].Equals(soruce[i]) && j > 0)
                {
                    j = eigentVector[j - 1];
                }
                if (value[j].Equals(soruce[i]))
                    j++;
                if (j == value.Count)
                {
                    // i is the last matched element, so the match began j-1 elements earlier; for
                    // example i=5 and j=3 give 3.
                    return (i - j + 1);
                }
                i++;
            }
            return -1;
        }

        private static List<CharElement> StrToCharElements(string str)
        {
            List<CharElement> charElements = new List<CharElement>();
            CharElementEnumerator charElementsEnmrtor = new CharElementEnumerator(str);
            while (charElementsEnmrtor.MoveNext())
            {
                charElements.Add(charElementsEnmrtor.Current);
            }
            return charElements;
        }

        /// <summary>
        /// startIndex is a char index into str; Offset(startIndex) is applied to each element
        /// because the enumerator only sees the substring.
        /// </summary>
        private static List<CharElement> StrToCharElements(string str, int startIndex)
        {
            List<CharElement> charElements = new List<CharElement>();
            CharElementEnumerator charElementsEnmrtor = new CharElementEnumerator(str.Substring(startIndex));
            while (charElementsEnmrtor.MoveNext())
            {
                CharElement charEl = charElementsEnmrtor.Current;
                charEl.Offset(startIndex);
                charElements.Add(charEl);
            }
            return charElements;
        }

        /// <summary>
        /// 匹配第一个出现处
        /// </summary>
        public static CharElementMatch MatchString(string source, string value)
        {
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(value))
                return null;
            List<CharElement> patternElements = StrToCharElements(value);
            List<CharElement> targetElements = StrToCharElements(source);
            // The index counts elements, and the copy below takes the source's elements, which
            // compare equal to the pattern's without having to be identical to them.
            int index = IndexOf(targetElements, patternElements, 0);
            if (index >= 0)
            {
                CharElement[] res = new CharElement[patternElements.Count];
                targetElements.CopyTo(index, res, 0, res.Length);
                return new CharElementMatch(res);
            }
            return null;
        }

        /// <summary>
        /// 从指定位置开始
        /// </summary>
        public static CharElementMatch MatchString(string source, string value, int startIndex)
        {
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(value))
                return null;
            // startIndex is checked against the char length, not the element count.
            if (startIndex >= source.Length || startIndex < 0)
                return null;
            List<CharElement> patternElements = StrToCharElements(value);
            List<CharElement> targetElements = StrToCharElements(source, startIndex);
            // The search starts at element 0 of the substring; the elements were already offset by
            // startIndex when built.
            int index = IndexOf(targetElements, patternElements, 0);
            if (index >= 0)
            {
                CharElement[] res = new CharElement[patternElements.Count];
                targetElements.CopyTo(index, res, 0, res.Length);
                return new CharElementMatch(res);
            }
            return null;
        }

        /// <summary>
        /// 匹配所有出现处，无重叠
        /// </summary>
        public static List<CharElementMatch> MatchAll(string source, string value)
        {
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(value))
                return new List<CharElementMatch>();
            List<CharElement> patternElements = StrToCharElements(value);
            List<CharElement> targetElements = StrToCharElements(source);
            List<int> eigenVector = GetEigenVector(patternElements);
            int resultIndex = -1;
            List<CharElementMatch> result = new List<CharElementMatch>();
            // The first search starts at -1 + 1 = 0, and after each hit the next begins a full
            // pattern length later, so matches never overlap: in "aaaa" the pattern "aa" is found
            // at 0 and 2, not at 1.
            int needSkipCharCount = 1;
            do
            {
                resultIndex = KMPSearching(targetElements, patternElements, eigenVector, resultIndex + needSkipCharCount);
                if (resultIndex < 0)
                    break;
                CharElement[] targetString = new CharElement[patternElements.Count];
                targetElements.CopyTo(resultIndex, targetString, 0, targetString.Length);
                result.Add(new CharElementMatch(targetString));
                needSkipCharCount = targetString.Length;
            } while (resultIndex >= 0);
            return result;
        }

        /// <summary>
        /// 判定是否字符串是否以某一模式开始
        /// </summary>
        public static bool StartWith(string source, string value)
        {
            return StartWith(source, value, 0);
        }

        /// <summary>
        /// 判定是否字符串是否以某一模式开始，如果是从指定位置判定。
        /// </summary>
        public static bool StartWith(string source, string value, int startIndex)
        {
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(value))
                return false;
            // startIndex counts string chars; the substring from it is split into elements, and
            // matching then begins at its first element.
            if (startIndex < 0 || startIndex >= source.Length)
                return false;

            List<CharElement> patternElements = StrToCharElements(value);
            List<CharElement> targetElements = StrToCharElements(source, startIndex);
            // From here startIndex is reused as the element cursor into the substring's elements.
            startIndex = 0;
            // Lengths compare in elements, so fewer elements after startIndex than the pattern has
            // means no match.
            if (patternElements.Count > targetElements.Count - startIndex)
                return false;
            int i = 0;
            while (i < patternElements.Count)
            {
                if (!targetElements[startIndex].Equals(patternElements[i]))
                    return false;
                i++;
                startIndex++;
            }
            
            return true;
        }

        /// <summary>
        /// 判定是否字符串是否以某一模式开始，如果是从指定位置判定。
        /// </summary>
        public static bool StartWith(string source, string value, int startIndex ,out int sourceMatchLen)
        {
            // Set first so the out value is assigned on every return path; a mismatch after some
            // elements matched returns false with the partial sum still in it.
            sourceMatchLen = 0;

            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(value))
                return false;
            if (startIndex < 0 || startIndex >= source.Length)
                return false;

            List<CharElement> patternElements = StrToCharElements(value);
            List<CharElement> targetElements = StrToCharElements(source, startIndex);
            startIndex = 0;
            if (patternElements.Count > targetElements.Count - startIndex)
                return false;
            int i = 0;
            while (i < patternElements.Count)
            {
                if (!targetElements[startIndex].Equals(patternElements[i]))
                    return false;
                // Sums the Length of the matched source elements, so the result is measured on
                // source's elements rather than on value's.
                sourceMatchLen = sourceMatchLen + targetElements[startIndex].Length;
                i++;
                startIndex++;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the prefix table on every call; MatchAll builds it once and calls KMPSearching
        /// directly.
        /// </summary>
        private static int IndexOf(List<CharElement> source, List<CharElement> value, int startIndex)
        {
            List<int> eigenVector = GetEigenVector(value);
            return KMPSearching(source, value, eigenVector, startIndex);
        }
    }
}
