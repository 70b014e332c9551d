/*
 * Extension helpers that turn a region of a text map into a TextMapFragment and turn fragments
 * back into text. GetFragmentFromQuadrilateral first filters lines whose bounds meet the region.
 * It then keeps each character whose bounds are more than half inside, and groups consecutive
 * character indexes on a line into TextLineFragment runs. A run that reaches the last character of
 * its line is stored with length -1. GetLines and GetText render a fragment one entry at a time,
 * joined by CRLF.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Pdf.TextMap
{
    internal static class ITextMapExt
    {
        public static TextMapFragment GetFragmentFromRect(this ITextMap tm, RectangleF bounds)
        {
            return GetFragmentFromQuadrilateral(tm, new Quadrilateral(bounds));
        }

        public static TextMapFragment GetFragmentFromQuadrilateral(this ITextMap tm, Quadrilateral bounds)
        {
            var lineCnt = tm.Count;
            // Maps a line index to its selected character indexes. A line gets an entry only when
            // at least one of its characters qualifies.
            var ltfs = new Dictionary<int, HashSet<int>>();
            for (var lineIndex = 0; lineIndex < lineCnt; lineIndex++)
            {
                var l = tm[lineIndex];
                var lcoords = l.GetCoords();
                // iff line bounds and region intersect
                if (FloatCompare.Intersect(lcoords, bounds))
                {
                    HashSet<int> charIndexes = null;

                    var charCnt = l.Count;
                    for (var charIndex = 0; charIndex < charCnt; charIndex++)
                    {
                        var chBounds = l.GetCoords(charIndex, 1);

                        var intersectPart = FloatCompare.IsRectIntersect(bounds, chBounds);
                        // A character exactly half inside is also rejected.
                        if (intersectPart <= .5f) // less than half of the char bounds are in the region
                            continue;

                        // The set is looked up or created on the first qualifying character of the
                        // line and then reused for the rest of the loop.
                        if (charIndexes == null && !ltfs.TryGetValue(lineIndex, out charIndexes))
                        {
                            charIndexes = new HashSet<int>();
                            ltfs.Add(lineIndex, charIndexes);
                        }

                        charIndexes.Add(charIndex);
                    }
                }
            }
            // When nothing is selected the result is null, not an empty fragment.
            if (ltfs.Count <= 0)
                return null;
            var tmFragment = new TextMapFragment();
            // Lines are emitted in ascending index order, and each HashSet is sorted below because
            // it keeps no order.
            var items = ltfs.OrderBy(a => a.Key).ToArray();
            foreach (var item in items)
            {
                var indexes = item.Value.OrderBy(a => a).ToArray();
                var fStart = indexes[0];

                // A gap closes the current run. For example, indexes [2,3,4,8,9] add (2,3) when 8
                // is reached and restart at 8; the last run is added after the loop.
                for (int i = 1; i < indexes.Length; i++)
                {
                    if (indexes[i] != indexes[i - 1] + 1)
                    {
                        tmFragment.Add(new TextLineFragment(item.Key, fStart, indexes[i - 1] - fStart + 1));
                        fStart = indexes[i];
                    }
                }

                var totalCnt = tm[item.Key].Count;
                var lastIndex = indexes[indexes.Length - 1];
                // For a line of 10 characters, a last index of 9 stores the final run as (8,-1),
                // meaning up to the end of the line. With 12 characters it stores (8,2).
                if (lastIndex >= totalCnt - 1)
                {
                    tmFragment.Add(new TextLineFragment(item.Key, fStart, -1));
                }
                else
                {
                    tmFragment.Add(new TextLineFragment(item.Key, fStart, lastIndex - fStart + 1));
                }
            }

            return tmFragment;
        }

        public static List<string> GetLines(this ITextMap tm, TextMapFragment fragment)
        {
            List<string> lines = new List<string>();
            foreach (var lineFragment in fragment)
            {
                // Each line fragment yields one entry, so two runs on the same line become two
                // separate strings.
                lines.Add(tm.GetText(lineFragment));
            }
            return lines;
        }

        public static string GetText(this ITextMap tm, TextMapFragment fragment)
        {
            var lines = tm.GetLines(fragment);
            // An empty fragment gives an empty string.
            if (lines.Count <= 0)
                return String.Empty;
            var sb = new StringBuilder(lines[0]);
            for (int i = 1; i < lines.Count; i++)
            {
                // CRLF is placed only between entries, never after the last one.
                sb.Append("\r\n");
                sb.Append(lines[i]);
            }
            return sb.ToString();
        }
    }
}
