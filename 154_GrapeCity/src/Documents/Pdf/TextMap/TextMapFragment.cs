/*
 * A list of per-line character spans. Normalize returns a sorted, merged copy checked against a
 * text map, and leaves the original list unchanged. AreSame compares two fragments position by
 * position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Pdf.TextMap
{
    public class TextMapFragment : List<TextLineFragment>
    {
        public TextMapFragment()
        {

        }

        public TextMapFragment(TextLineFragment tlf)
        {
            this.Add(tlf);
        }

        public TextMapFragment(params TextLineFragment[] tlfs)
        {
            this.AddRange(tlfs);
        }

        public void Add(TextMapFragment other)
        {
            this.AddRange(other);
        }

        public TextMapFragment Normalize(ITextMap textMap)
        {
            var copy = new TextMapFragment();
            copy.AddRange(this);
            // Sorts by line, then start, then length, so spans that can merge sit next to each
            // other.
            copy.Sort((tlf1, tlf2) =>
            {
                var d = tlf1.LineIndex - tlf2.LineIndex;
                if (d != 0)
                    return d;

                d = tlf1.StartIndex - tlf2.StartIndex;
                if (d != 0)
                    return d;

                d = tlf1.Length - tlf2.Length;
                return d;
            });

            var i = 0;
            while (i < copy.Count)
            {
                var tlf = copy[i];
                // Zero-length spans and spans whose line index is past textMap.Count are dropped.
                // i is not advanced, so the next span moves into the same slot.
                if (tlf.Length == 0 || tlf.LineIndex >= textMap.Count)
                {
                    copy.RemoveAt(i);
                    continue;
                }

                if (i < copy.Count - 1)
                {
                    var line = textMap[tlf.LineIndex];
                    var next = copy[i + 1];
                    if (tlf.LineIndex == next.LineIndex)
                    {
                        // A span reaching the end of its line absorbs every later span on the same
                        // line, because i stays put and the check repeats.
                        if (tlf.Length < 0)
                        {
                            // 'tlf.StartIndex' must be less than 'next.StartIndex'
                            // because List is already sorted.
                            tlf.Length = -1; // till the end of the line
                            copy[i] = tlf;
                            copy.RemoveAt(i + 1);
                            continue;
                        }

                        var end = tlf.StartIndex + tlf.Length;
                        // Overlapping or touching spans merge. For example, (0,5) and (5,3) become
                        // (0,8), while (0,5) and (2,2) stay (0,5) because the larger end is kept.
                        if (end >= next.StartIndex)
                        {
                            if (next.Length < 0)
                            {
                                tlf.Length = -1; // till the end of the line
                            }
                            else
                            {
                                tlf.Length = Math.Max(next.StartIndex + next.Length, end) - tlf.StartIndex;
                            }
                            copy[i] = tlf;
                            copy.RemoveAt(i + 1);
                            continue;
                        }
                    }
                }

                i++;
            }

            return copy;
        }

        public static bool AreSame(TextMapFragment tlf1, TextMapFragment tlf2)
        {
            // A null fragment counts as empty, so null and an empty fragment are equal. The
            // comparison depends on order, so the same spans in a different order are not equal.
            var cnt1 = tlf1 == null ? 0 : tlf1.Count;
            var cnt2 = tlf2 == null ? 0 : tlf2.Count;
            if (cnt1 != cnt2)
                return false;
            for (int i = 0; i < cnt1; i++)
            {
                if (tlf1[i] != tlf2[i])
                    return false;
            }
            return true;
        }
    }
}
