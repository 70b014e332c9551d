using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    internal static class StringTools
    {
        /// <summary>
        /// Compares at most the first three dot-separated parts, and a non-numeric part counts as
        /// 0. For example, "1.2.10" beats "1.2.9". Ties return version1.
        /// </summary>
        public static string TakeHighest(string version1, string version2)
        {
            var v1 = version1.Split('.').Take(3).Select(number =>
            {
                int.TryParse(number, out var n);
                return n;
            }).ToList();
            var v2 = version2.Split('.').Take(3).Select(number =>
            {
                int.TryParse(number, out var n);
                return n;
            }).ToList();

            for (int i = 0; i < v1.Count() && i < v2.Count(); i++)
            {
                if (v1[i] < v2[i])
                    return version2;

                if (v1[i] > v2[i])
                    return version1;
            }
            return version1;

        }

        /// <summary>
        /// The index of the first character at or after start that is not white space, or -1.
        /// </summary>
        public static int IndexOfFirstNonWhiteSpace(this string text, int start)
        {
            for (var i = start; i < text.Length; i++)
            {
                if (!char.IsWhiteSpace(text[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The curly brace pairs of the block opened at braceStart, its own and the nested ones in the
        /// order they open: each is the index just past its '{' and the length of the text up to its '}'.
        /// Pairs still open where the text ends are left out.
        /// </summary>
        public static List<KeyValuePair<int, int>> GetCurlyBracePairs(this string text, int braceStart)
        {
            var starts = new List<int>();
            var ends = new List<int>();
            var open = new Stack<int>();
            for (var i = braceStart; i < text.Length; i++)
            {
                if (text[i] == '{')
                {
                    open.Push(starts.Count);
                    starts.Add(i + 1);
                    ends.Add(-1);
                }
                else if (text[i] == '}' && open.Count > 0)
                {
                    ends[open.Pop()] = i;
                    if (open.Count == 0)
                        break;
                }
            }
            return starts.Select((start, n) => new KeyValuePair<int, int>(start, ends[n] - start))
                .Where((pair, n) => ends[n] != -1).ToList();
        }
    }

}
