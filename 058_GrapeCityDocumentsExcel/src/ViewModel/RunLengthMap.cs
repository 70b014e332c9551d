/*
 * Stores per-index sizes as spans of equal value whose raw start indexes may leave gaps. Laying
 * the spans end to end gives a compact index space: ToCompactIndex and ToRawIndex convert between
 * raw and compact, CumulativeValue gives the running total up to a compact index, and IndexOfValue
 * goes back from a total to an index. Totals are summed once in the constructor, and SetValue
 * leaves them unchanged. The examples below use spans at raw 2 (length 3, value 10) and raw 8
 * (length 2, value 20), which give compact indexes 0-4, TotalCount 5 and TotalValue 70.
 */
using Microsoft.Extensions.Logging;
using System;
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class RunLengthMap
    {
        private static readonly ILogger logger = LogHelper.GetLogger<RunLengthMap>();
        private readonly RangeMap<double> runs;
        double totalValue;
        int totalCount;
        public RunLengthMap(RangeMap<double> runs)
        {
            this.runs = runs;
            foreach (TaggedSpan<double> span in this.runs)
            {
                totalValue = totalValue + span.Tag * span.Length;
                totalCount = totalCount + span.Length;
            }
        }

        public double TotalValue
        {
            get
            {
                return totalValue;
            }
        }

        public int TotalCount
        {
            get
            {
                return totalCount;
            }
        }
        /// <summary>
        /// Tests a raw index: false when FindSegment gives a negative result or a segment that
        /// starts after the index.
        /// </summary>
        public bool ContainsIndex(int index)
        {
            int segment = runs.FindSegment(index);
            if (segment < 0 || index < runs[segment].Start)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes a compact index and returns 0 outside 0..TotalCount-1. In the example, ValueAt(3)
        /// passes span ends 3 and 5 and returns 20.
        /// </summary>
        public double ValueAt(int index)
        {
            if (index < 0 || index >= totalCount)
            {
                return 0d;
            }
            int end = 0;
            for (int i = 0; i < runs.Count; i++)
            {
                end = end + runs[i].Length;
                if (index < end)
                {
                    return runs[i].Tag;
                }
            }
            return 0d;
        }

        /// <summary>
        /// Takes a raw index and uses the same test as ContainsIndex, so uncovered indexes give 0.
        /// </summary>
        public double ValueAtOrDefault(int index)
        {
            int segment = runs.FindSegment(index);
            if (segment < 0 || index < runs[segment].Start)
            {
                return 0d;
            }
            return runs[segment].Tag;
        }
        /// <summary>
        /// Sums compact indexes start through end inclusive; an end at or past TotalCount is logged
        /// and thrown. In the example, SumRange(2, 3) takes 10 from the first span and 20 from the
        /// second, 30 in all. The loop stops once a span starts past end.
        /// </summary>
        public double SumRange(int start, int end)
        {
            if (end >= totalCount)
            {
                ArgumentOutOfRangeException argumentOutOfRangeException = new ArgumentOutOfRangeException("end");
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, argumentOutOfRangeException, "Reach the end.", Array.Empty<object>());
                throw argumentOutOfRangeException;
            }
            int runStart = 0;
            int runEnd = 0;
            double sum = 0d;
            for (int k = 0; k < runs.Count; k++)
            {
                runEnd = runEnd + runs[k].Length;
                if (start < runEnd && end >= runStart)
                {
                    int from = Math.Max(runStart, start);
                    int to = Math.Min(runEnd - 1, end);
                    sum = sum + runs[k].Tag * (to - from + 1);
                }
                runStart = runEnd;
                if (end < runStart)
                {
                    break;
                }
            }
            return sum;
        }

        /// <summary>
        /// Takes raw bounds. The end is mapped as end + 1 and then stepped back, so a raw end in a
        /// gap still counts the covered index before it. In the example, raw 3..9 become compact
        /// 1..4, and raw 3..6 become 1..2.
        /// </summary>
        public double SumMappedRange(int start, int end)
        {
            start = this.ToCompactIndex(start);
            end = this.ToCompactIndex(end + 1) - 1;
            return this.SumRange(start, end);
        }

        /// <summary>
        /// Assigns one raw index through the RangeMap, leaving TotalValue and TotalCount as
        /// computed at construction.
        /// </summary>
        public void SetValue(int index, double value)
        {
            runs.AssignAt(index, 1, value);
        }

        /// <summary>
        /// Pairs raw indexes with values for compact start..end, and returns null when the range
        /// holds no indexes.
        /// </summary>
        public IndexValuePair[] GetItems(int start, int end)
        {
            int[] indices = this.GetIndices(start, end);
            double[] values = this.GetValues(start, end);
            if (indices == null || indices.Length == 0)
            {
                return null;
            }
            System.Collections.Generic.List<IndexValuePair> items = new System.Collections.Generic.List<IndexValuePair>();
            for (int i = 0; i < indices.Length; i++)
            {
                items.Add(new IndexValuePair(indices[i], values[i]));
            }
            return items.ToArray();
        }


        /// <summary>
        /// Gives the raw index of each compact index from start through end, in order. In the
        /// example, GetIndices(2, 3) gives 4 and 8.
        /// </summary>
        public int[] GetIndices(int start, int end)
        {
            if (end >= totalCount)
            {
                ArgumentOutOfRangeException argumentOutOfRangeException = new ArgumentOutOfRangeException("end");
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, argumentOutOfRangeException, "Reach the end.", Array.Empty<object>());
                throw argumentOutOfRangeException;
            }
            int[] result = new int[end - start + 1];
            int runStart = 0;
            int runEnd = 0;
            int k = 0;
            for (int l = 0; l < runs.Count; l++)
            {
                runEnd = runEnd + runs[l].Length;
                if (start < runEnd)
                {
                    int from = Math.Max(runStart, start);
                    int to = Math.Min(runEnd - 1, end);
                    for (int o = from; o <= to; o++)
                    {
                        result[k++] = runs.Segments[l].Start + o - runStart;
                    }
                }
                runStart = runEnd;
                if (end < runStart)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Gives the value of each compact index in the same order as GetIndices, so the two arrays
        /// line up.
        /// </summary>
        public double[] GetValues(int start, int end)
        {
            if (end >= totalCount)
            {
                ArgumentOutOfRangeException argumentOutOfRangeException = new ArgumentOutOfRangeException("end");
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, argumentOutOfRangeException, "Reach the end.", Array.Empty<object>());
                throw argumentOutOfRangeException;
            }
            double[] result = new double[end - start + 1];
            int runStart = 0;
            int runEnd = 0;
            int k = 0;
            for (int l = 0; l < runs.Count; l++)
            {
                runEnd = runEnd + runs[l].Length;
                if (start < runEnd && end >= runStart)
                {
                    int from = Math.Max(runStart, start);
                    int to = Math.Min(runEnd - 1, end);
                    for (int o = from; o <= to; o++)
                    {
                        result[k++] = runs[l].Tag;
                    }
                }
                runStart = runEnd;
                if (end < runStart)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Total of all values before a compact index, which is the start offset of that index. In
        /// the example, CumulativeValue(4) is 30 + 1 × 20 = 50, and indexes at or past TotalCount
        /// give TotalValue.
        /// </summary>
        public double CumulativeValue(int index)
        {
            int runStart = 0;
            double sum = 0d;
            for (int j = 0; j < runs.Count; j++)
            {
                int runEnd = runStart + runs[j].Length;
                if (index < runEnd)
                {
                    return sum + (index - runStart) * runs[j].Tag;
                }
                runStart = runEnd;
                sum = sum + runs[j].Tag * runs[j].Length;
            }
            return sum;
        }

        /// <summary>
        /// Same as CumulativeValue, but takes a raw index.
        /// </summary>
        public double CumulativeValueMapped(int index)
        {
            return this.CumulativeValue(this.ToCompactIndex(index));
        }

        /// <summary>
        /// Finds the compact index whose extent holds a running total, rounding down within a span.
        /// In the example, 45 is past 30 and (45 - 30) / 20 truncates to 0, which gives index 3.
        /// Totals at or past TotalValue give TotalCount.
        /// </summary>
        public int IndexOfValue(double value)
        {
            int index = 0;
            double sum = 0d;
            for (int j = 0; j < runs.Count; j++)
            {
                double next = sum + runs[j].Tag * runs[j].Length;
                if (value < next)
                {
                    return index + (int)((value - sum) / runs[j].Tag);
                }
                sum = next;
                index = index + runs[j].Length;
            }
            return index;
        }

        /// <summary>
        /// Counts the covered indexes before a raw index. In the example, raw 9 gives 3 + 1 = 4,
        /// raw 6 in the gap gives 3 (the next span's start), and any raw index below 2 gives 0.
        /// </summary>
        public int ToCompactIndex(int index)
        {
            int compact = 0;
            for (int j = 0; j < runs.Count; j++)
            {
                TaggedSpan<double> span = runs[j];
                if (index < span.End)
                {
                    if (index > span.Start)
                    {
                        compact = compact + (index - span.Start);
                    }
                    return compact;
                }
                compact = compact + span.Length;
            }
            return compact;
        }

        /// <summary>
        /// Maps compact to raw: compact 4 gives 8 + 4 - 3 = 9. Indexes at or past TotalCount give
        /// -1.
        /// </summary>
        public int ToRawIndex(int index)
        {
            if (index >= totalCount)
            {
                return -1;
            }
            int compact = 0;
            for (int j = 0; j < runs.Count; j++)
            {
                TaggedSpan<double> span = runs[j];
                if (index < compact + span.Length)
                {
                    return span.Start + index - compact;
                }
                compact = compact + span.Length;
            }
            return -1;
        }

        /// <summary>
        /// Walks forward from raw start to the last raw index whose sizes fit within size, and
        /// returns (start, end) as raw indexes. A start before its segment moves to the segment's
        /// start, and a negative segment gives (-1, -1). With the first example span, size 25 gives
        /// (2, 3), or (2, 4) with roundUp. A size past all spans returns the last covered index.
        /// </summary>
        public Tuple<int, int> FindEndIndex(int start, double size, bool roundUp = false)
        {
            int segment = runs.FindSegment(start);
            if (segment < 0)
            {
                return new Tuple<int, int>(-1, -1);
            }
            int first;
            if (start < runs[segment].Start)
            {
                start = runs[segment].Start;
            }
            int j = segment;
            double extent;
            for (extent = 0d; j < runs.Count; j++)
            {
                if (j == segment)
                {
                    first = start;
                }
                else
                {
                    first = runs[j].Start;
                }
                extent = (runs[j].End - first) * runs[j].Tag;
                if (size < extent)
                {
                    int end = 0;
                    if (roundUp)
                    {
                        end = (int)Math.Ceiling(size / runs[j].Tag) + first - 1;
                    }
                    else
                    {
                        end = (int)Math.Floor(size / runs[j].Tag) + first - 1;
                    }
                    // When the remaining size does not fit even one index of this span, the end
                    // falls back to the previous span's last index, but never below start, or to
                    // start when there is no previous span: size 5 at raw 2 gives (2, 2).
                    if (end < first)
                    {
                        if (j > 0)
                        {
                            end = Math.Max(runs[j - 1].End - 1, start);
                        }
                        else
                        {
                            end = start;
                        }
                    }
                    return new Tuple<int, int>(start, end);
                }
                size = size - extent;
            }
            return new Tuple<int, int>(start, runs[runs.Count - 1].End - 1);
        }

        /// <summary>
        /// Mirror of FindEndIndex that walks backward from raw end. An end in the gap before its
        /// segment moves to the previous segment's last index, and (-1, -1) comes back when there
        /// is none. With the first example span, end 4 and size 25 give (3, 4), and roundUp gives
        /// (2, 4).
        /// </summary>
        public Tuple<int, int> FindStartIndex(int end, double size, bool roundUp = false)
        {
            int segment = runs.FindSegment(end);
            if (segment < 0)
            {
                return new Tuple<int, int>(-1, -1);
            }
            int last;
            if (end < runs[segment].Start)
            {
                if (segment == 0)
                {
                    return new Tuple<int, int>(-1, -1);
                }
                segment--;
                end = runs[segment].End - 1;
            }
            int j = segment;
            double extent;
            for (extent = 0d; j >= 0; j--)
            {
                if (j == segment)
                {
                    last = end;
                }
                else
                {
                    last = runs[j].End - 1;
                }
                extent = (last - runs[j].Start + 1) * runs[j].Tag;
                if (size < extent)
                {
                    int start = 0;
                    if (roundUp)
                    {
                        start = last - (int)Math.Ceiling(size / runs[j].Tag) + 1;
                    }
                    else
                    {
                        start = last - (int)Math.Floor(size / runs[j].Tag) + 1;
                    }
                    if (start > last)
                    {
                        if (j < runs.Count - 1)
                        {
                            start = Math.Min(runs[j + 1].Start, end);
                        }
                        else
                        {
                            start = end;
                        }
                    }
                    return new Tuple<int, int>(start, end);
                }
                size = size - extent;
            }
            // A size larger than everything up to end reaches back to the first span's start.
            return new Tuple<int, int>(runs[0].Start, end);
        }
    }
}
