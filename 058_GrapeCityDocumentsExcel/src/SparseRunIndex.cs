/*
 * Records marked character positions row by row, as spans held in one RangeSet per row. AddEntry
 * marks one position at a time. CopyFrom merges another index into this one, row by row.
 * BuildIndex turns every row that has marks into one-row entries carrying that row's spans. The
 * row list grows on demand and is never shrunk.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// 按行记录被标记字符位置的索引
    /// </summary>
    internal class SparseRunIndex
    {
        /// <summary>
        /// 在指定行的块信息中标记字符位置
        /// </summary>
        public void AddEntry(int charRange, int row)
        {
            // Pads the row list first, so marking a row beyond the current end is allowed.
            RangeSet lineChangeInfo = this.GetLineChangeInfo(row);
            if (lineChangeInfo.Count == 0)
            {
                // empty line
                var lci = new IndexSpan();
                lci.Start = charRange;
                lci.Length = 1;
                lineChangeInfo.AddSegment(lci, true);
            }
            else
            {
                var lci = lineChangeInfo.SegmentArray[lineChangeInfo.Count - 1];
                int pos = charRange;
                // Only the last span is compared: a position equal to its End lengthens it, one
                // past it starts a new span.
                if (pos == lci.End) // in range
                {
                    lci.Length += 1;
                    // Stores the lengthened span back into the array.
                    lineChangeInfo.SegmentArray[lineChangeInfo.Count - 1] = lci;
                }
                else if (pos > lci.End) // append
                {
                    lci = new IndexSpan();
                    lci.Start = charRange;
                    lci.Length = 1;
                    lineChangeInfo.AddSegment(lci, true); 
                }
                else // insert
                {
                    // Positions before the last span's End go to InsertMerge, which handles them
                    // at an earlier place in the set.
                    lineChangeInfo.InsertMerge(pos, 1);
                }
            }
        }

        /// <summary>
        /// 用mbc更新当前实例的lineChangeInfos
        /// </summary>
        public void CopyFrom(SparseRunIndex mbc)
        {
            for (int curRow = 0; curRow < mbc.lineChangeInfos.Count; curRow++)
            {
                var srcLineInfo = mbc.lineChangeInfos[curRow];
                // The destination is padded to each source row, so afterwards it has at least as
                // many rows as the source.
                var dstLineInfo = GetLineChangeInfo(curRow);
                dstLineInfo.UnionWith(srcLineInfo);
            }
        }

        private RangeSet GetLineChangeInfo(int row)
        {
            // For example, row 5 on an empty list adds six empty sets, for rows 0 to 5.
            while (lineChangeInfos.Count <= row)
            {
                lineChangeInfos.Add(new RangeSet());
            }
            return lineChangeInfos[row];
        }

        public IntervalList BuildIndex()
        {
            IntervalList ranges = new IntervalList();
            for (int curRow = 0; curRow < lineChangeInfos.Count; curRow++)
            {
                var lineInfo = lineChangeInfos[curRow];
                // Rows without marks get no entry, so the result can have gaps between row
                // numbers.
                if (lineInfo.Count != 0)
                {
                    TextSpan itemRange = new TextSpan();
                    itemRange.Start = curRow;
                    itemRange.Length = 1;
                    itemRange.Formats = lineInfo;
                    ranges.Add(itemRange, true);
                }
            }
            return ranges;
        }

        /// <summary>
        /// List[k] 表示第k行的字符标记
        /// </summary>
        private readonly List<RangeSet> lineChangeInfos = new List<RangeSet>();
    }
}
