/*
 * Gives .NET strings JavaScript-style methods as extension methods, mapping each call onto the
 * matching System.String or System.Text.RegularExpressions operation. Numeric positions arrive as
 * double and are cast to int, so fractional arguments are truncated toward zero. The
 * position-based methods clamp out-of-range or negative arguments instead of throwing, and return
 * "" or -1 when nothing is left. The regex overloads take a RegExp object whose global flag
 * decides between handling the first match and handling every match.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.DataVisualization.TypeScript
{
    public static class StringExtension
    {
        #region char methods

        /// <summary>
        /// Returns the Unicode code point at the position, so a surrogate pair at that index yields
        /// one combined value above 0xFFFF.
        /// </summary>
        public static int charCodeAt(this string text, double index)
        {
            int code = char.ConvertToUtf32(text, (int)index);
            return code;
        }

        public static string charAt(this string text, double index)
        {
            // Out-of-range positions give "" instead of an exception.
            if (index < 0 || index >= text.Length)
            {
                return "";
            }

            return text[(int)index].ToString();
        }

        public static string concat(this string text, params string[] strs)
        {
            // Appends every argument in order after the original text; an empty params array
            // returns a copy of the text's content.
            var sb = new StringBuilder(text);
            foreach (var str in strs)
            {
                sb.Append(str);
            }

            return sb.ToString();
        }

        #endregion char methods

        #region indexOf,lastIndexOf

        public static int indexOf(this string text, string subStr)
        {
            return text.indexOf(subStr, 0);
        }

        /// <summary>
        /// The start position is clamped into [0, Length] before searching, and an empty or null
        /// substring always gives -1. Example: "abcabc".indexOf("c", 3) searches from 3 and returns
        /// 5.
        /// </summary>
        public static int indexOf(this string text, string subStr, double fromIndex)
        {
            if (string.IsNullOrEmpty(subStr))
            {
                return -1;
            }

            int index = text.IndexOf(subStr, (int)System.Math.Min(System.Math.Max(fromIndex, 0), text.Length));
            if (index < 0)
            {
                return -1;
            }

            // Rejects matches before a fractional start: fromIndex 2.5 is searched from 2, so a
            // hit at 2 is dropped.
            return index >= fromIndex ? index : -1;
        }

        public static int lastIndexOf(this string text, string subStr)
        {
            // Int32.MaxValue acts as "search from the end"; the sum in the callee is done in
            // double, so it does not overflow.
            return text.lastIndexOf(subStr, Int32.MaxValue);
        }

        public static int lastIndexOf(this string text, string subStr, double fromIndex)
        {
            if (subStr == null)
            {
                return -1;
            }

            // Keeps only the prefix that can hold a match starting at or before fromIndex, then
            // searches it backwards. Example: "abcabc".lastIndexOf("b", 3) keeps "abca" (length
            // min(6, 3+1)) and finds 1.
            int index = text.Substring(0, (int)System.Math.Min(text.Length, System.Math.Max(fromIndex, 0) + subStr.Length)).LastIndexOf(subStr);

            fromIndex = fromIndex < 0 ? 0 : fromIndex;
            if (index < 0)
            {
                return -1;
            }

            return fromIndex >= index ? index : -1;
        }

        #endregion

        #region match,replace,search

        public static RegExpArray match(this string text, string regex)
        {
            var source = text;
            // The pattern is run once to test and again to capture, so a non-matching input
            // returns null instead of an empty array.
            if (!Regex.IsMatch(source, regex))
            {
                return null;
            }

            RegExpArray resultList = new RegExpArray();
            var match = Regex.Match(source, regex);

            // Group 0 (the whole match) comes first, then each capture group; a group that did not
            // take part contributes its empty Value.
            foreach (var item in match.Groups)
            {
                var group = (Group)item;
                resultList.push(group.Value);
            }

            resultList.input = source;
            resultList.index = match.Index;

            return resultList;
        }

        public static RegExpArray match(this string text, RegExp regex)
        {
            var source = text;
            if (!regex.IsMatch(source))
            {
                return null;
            }

            RegExpArray resultList = new RegExpArray();
            // With the global flag the result holds the full text of each match and leaves input
            // and index unset; otherwise it holds the groups of the first match.
            if (regex.global)
            {
                foreach (var item in regex.Matches(source))
                {
                    var match = (Match)item;
                    resultList.Add(match.Value);
                }
            }
            else
            {
                var match = regex.Match(source);
                foreach (var item in match.Groups)
                {
                    var group = (Group)item;
                    if (group.Success)
                    {
                        resultList.Add(group.Value);
                    }
                    else
                    {
                        // Unmatched groups are stored as null here, unlike the string-pattern
                        // overload above.
                        resultList.Add(null);
                    }
                }

                resultList.input = source;
                resultList.index = match.Index;
            }

            return resultList;
        }

        public static string replace(this string text, string subStr, string newSubStr)
        {
            // A null pattern leaves the text unchanged.
            if (subStr == null)
            {
                return text;
            }

            if (subStr.Length == 0)
            {
                // An empty pattern matches at position 0, so the replacement is inserted at the
                // front.
                return newSubStr + text;
            }

            // String.Replace substitutes every occurrence, not only the first.
            return text.Replace(subStr, newSubStr);
        }

        public static string replace(this string text, RegExp regex, string replacement)
        {
            if (regex.global)
            {
                return regex.Replace(text, replacement);
            }

            // Without the global flag a count of 1 limits replacement to the first match.
            return regex.Replace(text, replacement, 1);
        }

        /// <summary>
        /// The callback receives the whole match and group 1; its return value is passed through
        /// Match.Result, so "$" substitution tokens in it are expanded against the match.
        /// </summary>
        public static string replace(this string text, RegExp regex, Func<string, string, string> func)
        {
            if (!regex.IsMatch(text))
            {
                return text;
            }

            if (regex.global)
            {
                var sb = "";

                int lastMatchEnd = 0;
                // Builds the output by copying the unmatched text between matches and appending
                // each replacement. Example: for "a1b2" with pattern \d and a callback returning
                // "#", the result is "a#b#".
                foreach (var item in regex.Matches(text))
                {
                    var match = (Match)item;
                    GroupCollection groups = match.Groups;
                    string result = func(groups[0].Value, groups[1].Value);
                    sb += text.Substring(lastMatchEnd, match.Index - lastMatchEnd) + match.Result(result);
                    lastMatchEnd = match.Index + match.Length;
                }

                // Appends whatever follows the last match.
                sb += text.Substring(lastMatchEnd);

                return sb;
            }

            var re = regex.Match(text);
            GroupCollection g = re.Groups;
            string newSubStr = func(g[0].Value, g[1].Value);

            // Non-global case: only the first match is replaced, keeping the text on both sides.
            return text.Substring(0, re.Index) + re.Result(newSubStr) + text.Substring(re.Index + re.Length);
        }

        /// <summary>
        /// Same as the two-argument callback overload, but it also passes group 2; a group index
        /// the pattern lacks yields an empty string.
        /// </summary>
        public static string replace(this string text, RegExp regex, Func<string, string, string, string> func)
        {
            if (!regex.IsMatch(text))
            {
                return text;
            }

            if (regex.global)
            {
                var sb = "";

                int lastMatchEnd = 0;
                foreach (var item in regex.Matches(text))
                {
                    var match = (Match)item;
                    GroupCollection groups = match.Groups;
                    string result = func(groups[0].Value, groups[1].Value, groups[2].Value);
                    sb += text.Substring(lastMatchEnd, match.Index - lastMatchEnd) + match.Result(result);
                    lastMatchEnd = match.Index + match.Length;
                }

                sb += text.Substring(lastMatchEnd);

                return sb;
            }

            var re = regex.Match(text);
            GroupCollection g = re.Groups;
            string newSubStr = func(g[0].Value, g[1].Value, g[2].Value);

            return text.Substring(0, re.Index) + re.Result(newSubStr) + text.Substring(re.Index + re.Length);
        }

        /// <summary>
        /// Same pattern again, passing groups 1 to 3 to the callback.
        /// </summary>
        public static string replace(this string text, RegExp regex, Func<string, string, string, string, string> func)
        {
            if (!regex.IsMatch(text))
            {
                return text;
            }

            if (regex.global)
            {
                var sb = "";

                int lastMatchEnd = 0;
                foreach (var item in regex.Matches(text))
                {
                    var match = (Match)item;
                    GroupCollection groups = match.Groups;
                    string result = func(groups[0].Value, groups[1].Value, groups[2].Value, groups[3].Value);
                    sb += text.Substring(lastMatchEnd, match.Index - lastMatchEnd) + match.Result(result);
                    lastMatchEnd = match.Index + match.Length;
                }

                sb += text.Substring(lastMatchEnd);

                return sb;
            }

            var re = regex.Match(text);
            GroupCollection g = re.Groups;
            string newSubStr = func(g[0].Value, g[1].Value, g[2].Value, g[3].Value);

            return text.Substring(0, re.Index) + re.Result(newSubStr) + text.Substring(re.Index + re.Length);
        }

        public static int search(this string text, string pattern)
        {
            // Builds a RegExp with no flags from the pattern text.
            var regex = new RegExp(pattern, "");
            return text.search(regex);
        }

        public static int search(this string text, RegExp regex)
        {
            // Returns the start of the first match or -1; the global flag does not change the
            // result.
            var match = regex.Match(text);
            if (match.Success)
            {
                return match.Index;
            }

            return -1;
        }

        #endregion

        #region slice,split

        public static string slice(this string text, double startIndex)
        {
            return text.slice(startIndex, Int32.MaxValue);
        }

        /// <summary>
        /// Negative bounds count back from the end, then both are clamped into the string. Example:
        /// "hello".slice(1, -1) gives start 1 and end 4, so "ell"; "hello".slice(-3) gives "llo".
        /// </summary>
        public static string slice(this string text, double start, double end)
        {
            int len = text.Length;

            int index = (int)start;
            int lastIndex = (int)end;
            index = index < 0 ? text.Length + index : index;
            lastIndex = lastIndex < 0 ? text.Length + lastIndex : lastIndex;
            index = System.Math.Max(0, index);
            lastIndex = System.Math.Min(len, lastIndex);

            if (lastIndex <= index)
            {
                return "";
            }

            return text.Substring(index, lastIndex - index);
        }

        public static List<string> split(this string text, string separator)
        {
            return text.split(separator, Int32.MaxValue);
        }

        public static List<string> split(this string text, string separator, double limit)
        {
            // A limit of zero or below is treated as no limit.
            int iLimit = (int)limit > 0 ? (int)limit : Int32.MaxValue;

            // A null separator returns the whole text as one element, and an empty separator
            // splits into single characters; otherwise it splits on each exact occurrence and
            // keeps empty pieces.
            var spliteText = separator == null ? new string[] { text } : separator.Length == 0 ? System.Array.ConvertAll(text.ToCharArray(), c => c.ToString()) : text.Split(new string[] { separator }, Int32.MaxValue, StringSplitOptions.None);

            var result = new List<string>();

            // Truncates to the limit. Example: "a,b,c".split(",", 2) gives ["a", "b"].
            iLimit = System.Math.Min(iLimit, spliteText.Length);
            for (int i = 0; i < iLimit; i++)
            {
                result.Add(spliteText[i]);
            }

            return result;
        }

        public static List<string> split(this string text, RegExp regex)
        {
            // Delegates the splitting to the RegExp and copies the pieces into a List.
            var spliteText = regex.Split(text);
            var result = new List<string>();
            foreach (var item in spliteText)
            {
                result.Add(item);
            }

            return result;
        }

        #endregion slice,split

        #region substr,substring

        public static string substr(this string text, double start)
        {
            return text.substr(start, Int32.MaxValue);
        }

        /// <summary>
        /// The start may be negative (counted from the end, floored at 0) and the count is clamped
        /// to the characters that remain. Example: "hello".substr(-3, 2) starts at 2 and returns
        /// "ll".
        /// </summary>
        public static string substr(this string text, double start, double count)
        {
            int len = text.Length;

            int position = (int)start;
            int length = (int)count;

            position = position < 0 ? System.Math.Max(0, position + len) : position;
            if (position >= len || length <= 0)
            {
                return "";
            }

            length = System.Math.Min(length, len - position);

            return text.Substring(position, length);
        }

        public static string substring(this string text, double start)
        {
            return text.substring(start, Int32.MaxValue);
        }

        /// <summary>
        /// Both bounds are clamped into [0, Length] and swapped if reversed, so the argument order
        /// does not matter. Example: "hello".substring(4, 1) becomes (1, 4) and returns "ell".
        /// </summary>
        public static string substring(this string text, double start, double end)
        {
            int len = text.Length;

            int istart = (int)start;
            int iend = (int)end;

            istart = System.Math.Min(istart, len);
            iend = System.Math.Min(iend, len);

            if (istart < 0)
            {
                istart = 0;
            }

            if (iend < 0)
            {
                iend = 0;
            }

            if (istart > iend)
            {
                int temp2 = istart;
                istart = iend;
                iend = temp2;
            }

            if (istart >= len)
            {
                return "";
            }

            return text.Substring(istart, iend - istart);
        }

        #endregion substr,substring

        #region case methods

        public static string toLowerCase(this string text)
        {
            // Uses the current culture's casing rules.
            return text.ToLower();
        }

        public static string toUpperCase(this string text)
        {
            return text.ToUpper();
        }

        public static string toLocaleLowerCase(this string text)
        {
            // Shares the implementation with toLowerCase, so both use the same culture.
            return text.toLowerCase();
        }

        public static string toLocaleUpperCase(this string text)
        {
            return text.toUpperCase();
        }

        #endregion

        #region other help methods

        public static int localeCompare(this string text, string compareString)
        {
            // A culture-sensitive compare that returns a negative, zero or positive value.
            return String.Compare(text, compareString);
        }

        public static string trim(this string text)
        {
            // Removes leading and trailing characters that .NET treats as white space.
            return text.Trim();
        }

        public static string trimStart(this string text)
        {
            return text.TrimStart();
        }

        public static string trimEnd(this string text)
        {
            return text.TrimEnd();
        }

        public static string toString(this string text)
        {
            // Returns the same string instance.
            return text;
        }

        public static string valueOf(this string text)
        {
            return text;
        }

        #endregion
    }
}
