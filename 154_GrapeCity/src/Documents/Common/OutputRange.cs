using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// A set of 1-based page numbers given as spans ("1-3, 5, 8-"): which pages to save, merge,
    /// search or print. <see cref="All"/> stands for every page. Written from its callers.
    /// </summary>
    public class OutputRange
    {
        /// <summary>A span of pages, first and last included (last int.MaxValue: to the end).</summary>
        public readonly struct PageSpan
        {
            public readonly int koy;
            public readonly int koz;

            public PageSpan(int from, int to)
            {
                if (from < 1 || to < from)
                    throw new ArgumentOutOfRangeException(nameof(from));
                koy = from;
                koz = to;
            }

            public int From => koy;
            public int To => koz;
        }

        private readonly PageSpan[] spans;

        /// <summary>Every page.</summary>
        public static readonly OutputRange All = new OutputRange();

        private OutputRange()
        {
            spans = null;
        }

        public OutputRange(params PageSpan[] spans)
        {
            this.spans = spans ?? throw new ArgumentNullException(nameof(spans));
        }

        public OutputRange(int fromPage, int toPage) : this(new PageSpan(fromPage, toPage))
        {
        }

        /// <summary>Reads spans such as "1-3, 5, 8-" (an open end runs to the last page).</summary>
        public OutputRange(string ranges)
        {
            if (ranges == null)
                throw new ArgumentNullException(nameof(ranges));
            var list = new List<PageSpan>();
            foreach (var part in ranges.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var p = part.Trim();
                if (p.Length == 0)
                    continue;
                int dash = p.IndexOf('-');
                if (dash < 0)
                {
                    int n = int.Parse(p, CultureInfo.InvariantCulture);
                    list.Add(new PageSpan(n, n));
                    continue;
                }
                var a = p.Substring(0, dash).Trim();
                var b = p.Substring(dash + 1).Trim();
                int from = a.Length == 0 ? 1 : int.Parse(a, CultureInfo.InvariantCulture);
                int to = b.Length == 0 ? int.MaxValue : int.Parse(b, CultureInfo.InvariantCulture);
                list.Add(new PageSpan(from, to));
            }
            spans = list.ToArray();
        }

        /// <summary>The spans (empty for <see cref="All"/>).</summary>
        internal PageSpan[] c => spans ?? new PageSpan[0];

        public bool IsAll => spans == null;

        /// <summary>The page numbers within first..last, in the order of the spans.</summary>
        public IEnumerator<int> GetEnumerator(int first, int last)
        {
            if (spans == null)
            {
                for (int i = first; i <= last; i++)
                    yield return i;
                yield break;
            }
            foreach (var s in spans)
            {
                int from = Math.Max(s.koy, first);
                int to = Math.Min(s.koz, last);
                for (int i = from; i <= to; i++)
                    yield return i;
            }
        }

        /// <summary>How many pages <see cref="GetEnumerator"/> gives.</summary>
        public int GetPageCount(int first, int last)
        {
            int count = 0;
            var e = GetEnumerator(first, last);
            while (e.MoveNext())
                count++;
            return count;
        }

        public override string ToString()
        {
            if (spans == null)
                return "All";
            var parts = new List<string>();
            foreach (var s in spans)
                parts.Add(s.koy == s.koz ? s.koy.ToString(CultureInfo.InvariantCulture)
                    : s.koy.ToString(CultureInfo.InvariantCulture) + "-" + (s.koz == int.MaxValue ? "" : s.koz.ToString(CultureInfo.InvariantCulture)));
            return string.Join(", ", parts);
        }
    }
}
