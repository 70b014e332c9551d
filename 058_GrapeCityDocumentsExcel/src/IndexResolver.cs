/*
 * Maps a worksheet cell to a style index. The sheet's normalized row spans are read as bands of
 * rows, each holding column regions tagged with a style index. The constructor drops regions with
 * a tag of 0 or less and bands left empty, then widens LastRow and LastColumn from the rows, the
 * column styles and the column widths. Lookup finds the row band and then scans that band's
 * regions, keeping the last band and region positions so that calls in rising row and column order
 * resume where the previous call stopped. Column style and width queries go to separate range
 * maps.
 */
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Defines a view of value regions in a worksheet that apply identical cell styles to cells.
    /// </summary>
    internal class IndexResolver
    {
        readonly RunList<int> formatRowBands;
        /// <summary>
        /// Holds, per band, the index of the last region examined; later lookups in the same band
        /// start from there.
        /// </summary>
        readonly int[] bandCurrent;
        int bandCurrIx;
        TypedTextSpan<int> bandCurr;
        TaggedSpan<int> tRegion;
        private readonly RangeMap<int> columnStyles;
        private readonly RangeMap<double> columnWidths;
        private readonly RangeSet ranges;
        private int lastColumn;
        private int lastRow;

        public int LastColumn
        {
            get { return lastColumn; }
            set { lastColumn = value; }
        }

        public int LastRow { get { return lastRow; } set { lastRow = value; } }

        public IndexResolver(IWorksheetRange sheet, RangeMap<double> columns, bool isHidden)
        {
            // Optimize edits this list in place and keeps it as formatRowBands; ComputeExtents
            // reads the spans again through a second call.
            var rows = sheet.GetNormalizedSpans();
            if (rows != null)
            {
                formatRowBands = Optimize(rows);

                if (formatRowBands.Count > 0)
                    bandCurrent = new int[formatRowBands.Count];

                bandCurrIx = 0;
                bandCurr = new TypedTextSpan<int>(0, false);
                tRegion = default(TaggedSpan<int>);
            }
            columnStyles = sheet.GetColumnBlocks();
            columnWidths = columns;

            ComputeExtents(sheet, isHidden);
        }

        /// <summary>
        /// The extents only grow, since each candidate is compared with the current value. LastRow
        /// comes from the last band's End, and LastColumn from the last region of every band, the
        /// last column style segment (skipped when isHidden is true) and the last width segment.
        /// </summary>
        private void ComputeExtents(IWorksheetRange sheet, bool isHidden)
        {
            var rows = sheet.GetNormalizedSpans();
            if (rows != null && rows.Count > 0)
            {
                var lastBand = rows[rows.Count - 1];
                if (LastRow < lastBand.End)
                    LastRow = lastBand.End;
            }
            if (rows != null)
                foreach (var b in rows)
                {
                    var lastPoint = b.Values[b.Values.Count - 1];
                    if (LastColumn < lastPoint.End)
                        LastColumn = lastPoint.End;
                }

            if (columnStyles != null && columnStyles.Count > 0 && isHidden == false)
            {
                var lastPoint = columnStyles.Segments[columnStyles.Count - 1];
                if (LastColumn < lastPoint.End)
                    LastColumn = lastPoint.End;
            }

            if (columnWidths != null && columnWidths.Count > 0)
            {
                var columnsPoint = columnWidths.Segments[columnWidths.Count - 1];
                if (LastColumn < columnsPoint.End)
                    LastColumn = columnsPoint.End;
            }
        }

        /// <summary>
        /// Returns -1 when no width segment covers the index, otherwise the width found there.
        /// </summary>
        public double GetValue(int index)
        {
            bool isHidden;
            var size = columnWidths.ValueAt(index, out isHidden);
            if (columnWidths.FindSegment(index) < 0)
                return -1;
            return size;
        }
    /// <summary>
    /// Returns -1 when the sheet has no column styles or the column falls in no style block.
    /// </summary>
    public int GetStyleIndex(int index)
    {
        if (columnStyles == null)
            return -1;
        return columnStyles.ValueOr(index, -1);
    }
    private RangeMap<int> MergeBands(RangeMap<int> bands)
    {
        return bands;
    }
        /// <summary>
        /// Walks both lists backwards so that removing a slot never shifts an index still to be
        /// visited. For example, a band with tags [3, 0, 5] becomes [3, 5], and a band with only
        /// [0] is removed.
        /// </summary>
        private RunList<int> Optimize(RunList<int> array)
        {
            for (int band = array.Count - 1; band >= 0; band--)
            {
                for (int pts = array[band].Values.Count - 1; pts >= 0; pts--)
                {
                    if (array[band].Values[pts].Tag <= 0)
                        array[band].Values.RemoveSlots(pts, 1);
                }
                if (array[band].Values.Count == 0)
                {
                    array.RemoveRuns(band, 1);
                }
            }
            return array;
        }

        public int Lookup(int column, int row)
        {
            var current = BandAt(row);
            if (current == null)
                return -1;
            // bandCurrIx is set by BandAt, so this resumes the scan in the band that was just
            // found.
            for (int i = bandCurrent[bandCurrIx]; i < current.Values.Count; i++)
            {
                bandCurrent[bandCurrIx] = i;
                tRegion = current.Values[i];
                // Regions are half-open: Start 4 with Length 3 covers columns 4, 5 and 6.
                if (column >= tRegion.Start && column < tRegion.Start + tRegion.Length)
                    return tRegion.Tag;
                // Regions are in ascending order, so a column before this region falls in a gap
                // and the scan stops.
                if (column < tRegion.Start)
                    return -1;  // not found
            }
            return -1; // column is larger than last region in the band
        }

        /// <summary>
        /// Returns the cached band when the row falls inside it. A smaller row restarts the scan at
        /// band 0; otherwise the scan continues forward from the current band. Returns null when
        /// the row lies in a gap or past the last band.
        /// </summary>
        private TypedTextSpan<int> BandAt(int index)
        {
            if (bandCurr == null)
                return bandCurr;

            if (index >= bandCurr.Start && index < bandCurr.Start + bandCurr.Length)
                return bandCurr;

            // next index lower than current, restart search
            if (index < bandCurr.Start)
                bandCurrIx = 0;
            for (int b = bandCurrIx; b < formatRowBands.Count; b++)
            {
                bandCurrIx = b;
                bandCurr = formatRowBands[b];
                if (index >= bandCurr.Start && index < bandCurr.Start + bandCurr.Length)
                    return bandCurr;

                // current index lower than bands start, quit
                if (index < bandCurr.Start)
                    return null;
            }
            return null;
        }
    }
}
