/*
 * Holds a worksheet's cell style indices in spans, a list of column runs whose row segments carry
 * indices into the style table's CellXfs, and answers lookups, edits, copies and row or column
 * shifts on that list. A row segment ending at int.MaxValue is a whole-column style, and a last
 * run whose column end is int.MaxValue holds whole-row styles by row. Bulk loading runs
 * SetRowOffset, then SetRowRange, InsertColumns and SetCellRange, then SetVisible, which layers
 * those sources into spans. Per-cell edits via SetCellFormatWithFlags and SetRangeLabel wait in
 * pendingStyles until SetAllVisible overlays them. Mutators clear resolvedFormats, and several
 * also call ResetAll for the one-cell format cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Callers that hand an IWorksheetRange to Copy, CopyRangeStyles or the per-position Copy must
    /// pass another RangeFormatStore, because those methods cast the target to this type and read
    /// its private spans directly.
    /// </summary>
    internal class RangeFormatStore : IWorksheetRange, IAutoFilterHost
    {
        /// <summary>
        /// Supplies the style table (Formats), the format cache (Sheet), gridline switching and
        /// color resolution; GetRangeInfo replaces it in the copy with the target workbook's
        /// RenderContext.
        /// </summary>
        private WorkbookStyleManager styleManager;
        /// <summary>
        /// The worksheet passed to the constructor, exposed as Workbook; its own Workbook member
        /// decides whether copies stay in one workbook, and it also provides merges, the culture
        /// and used-range indices.
        /// </summary>
        private Worksheet4 worksheet;
        /// <summary>
        /// Main store: lookups scan its runs assuming ascending column order, and each run holds
        /// row segments tagged with a style index. A row segment ending at int.MaxValue marks a
        /// whole-column style; a last run ending at int.MaxValue holds whole-row styles by row. It
        /// stays null until the first write, and most queries treat null like empty.
        /// </summary>
        private RunList<int> spans;
        /// <summary>
        /// Build-time buffer for whole-column styles from SetRowRange; SetVisible lays the other
        /// sources over it, makes it the new spans and then sets this field to null.
        /// </summary>
        private RunList<int> rowSpans;
        /// <summary>
        /// Build-time buffer for whole-row styles from InsertColumns; SetVisible overlays it onto
        /// rowSpans, so whole-row styles win over whole-column ones, then sets it to null.
        /// </summary>
        private RunList<int> columnSpans;
        /// <summary>
        /// Build-time per-column row maps from SetCellRange, indexed by column and grown on demand;
        /// SetVisible groups neighbouring equal maps into single runs.
        /// </summary>
        private RangeMap<int>[] cellBlocks;
        /// <summary>
        /// True between SetRowOffset and SetVisible. Each build setter starts a build with capacity
        /// 1 when it is false, and starting a build empties spans.
        /// </summary>
        private bool isBuilding;
        /// <summary>
        /// Per-run index of the segment NextStyleIndex examined last, so a forward scan resumes
        /// where it stopped instead of starting over for every cell.
        /// </summary>
        private int[] iterationPositions;
        /// <summary>
        /// Run index, current run and current segment of the forward-only iteration cursor that
        /// BeginIteration resets and FindRun advances.
        /// </summary>
        private int iterationRunIndex;
        private TypedTextSpan<int> iterationRun;
        private TaggedSpan<int> iterationSegment;
        /// <summary>
        /// Format queued for the single cell at (pendingRow, pendingColumn); it becomes a style
        /// index only when another cell is addressed or SetAllVisible runs. Coordinates of -1 mean
        /// nothing is queued.
        /// </summary>
        private CellFormat3 pendingFormat;
        private int pendingRow = -1;
        private int pendingColumn = -1;
        /// <summary>
        /// Style indices already computed for edited cells, keyed by column and then row, that have
        /// not been overlaid onto spans yet; GetPendingStyle reads them first so chained edits on
        /// one cell build on each other.
        /// </summary>
        private Dictionary<int, RangeMap<int>> pendingStyles = new Dictionary<int, RangeMap<int>>();
        /// <summary>
        /// One-entry cache for GetCellFormatAt keyed by (cachedRow, cachedColumn); ResetAll is the
        /// only method that clears it.
        /// </summary>
        private CellFormat3 cachedFormat;
        private int cachedRow = -1;
        private int cachedColumn = -1;
        /// <summary>
        /// Lazily built map of non-Double value kinds for styled cells; methods that write spans
        /// set it to null so the next read of ResolvedFormats rebuilds it from the current styles.
        /// </summary>
        private RunList<int> resolvedFormats;
        /// <summary>
        /// String runs that the row and column shifting methods move together with the styles;
        /// those methods leave it alone when it is null.
        /// </summary>
        private RunList<string> name;

        public RunList<string> Name
        {
            get => name;
            set => name = value;
        }

        /// <summary>
        /// Returns the Worksheet4 given to the constructor; its own Workbook member is the object
        /// compared by reference in Copy and GetRangeInfo to tell one workbook from another.
        /// </summary>
        public Worksheet4 Workbook
        {
            get => worksheet;
            set => worksheet = value;
        }

        /// <summary>
        /// Format cache handed to number format resolution in BuildResolvedFormats together with
        /// the workbook culture.
        /// </summary>
        public IFormatCache Sheet => styleManager.FormatCache;

        /// <summary>
        /// Bounds of 1048576 rows by 16384 columns from origin 0, the same limits ClampToSheet
        /// enforces on segments and runs.
        /// </summary>
        public CellRange4 UsedRange => GetUsedRange(new CellRange4(0, 0, 1048576, 16384));

        /// <summary>
        /// Computes the rectangle of styles that differ from the inherited layers, widened by rows
        /// carrying whole-row styles and columns carrying whole-column styles. Extents are tracked
        /// as first index and exclusive end, and an open-ended side turns the start into -1.
        /// Example: cell styles in rows 2 to 4 (end 5) and columns 1 to 2 (end 3), with no layers,
        /// give Row 2, RowCount 3, Column 1, ColumnCount 2.
        /// </summary>
        public CellRange4 GetUsedRange(CellRange4 bounds)
        {
            CellRange4 result = CellRange4.Empty;
            int minRow = int.MaxValue;
            int maxRow = int.MinValue;
            int minColumn = int.MaxValue;
            int maxColumn = int.MinValue;
            // Normalized spans drop cells whose style equals their whole-row or whole-column
            // style, so those layers alone do not widen the cell extent; the clone is then limited
            // to bounds.
            RunList<int> runs = GetNormalizedSpans();
            if (runs != null && !runs.IsEmpty)
            {
                runs.RemoveRegion(bounds);
                if (!runs.IsEmpty)
                {
                    CellRange4 area = runs.Bounds;
                    int firstRow = area.FirstRow;
                    int endRow = area.EndRow;
                    int firstColumn = area.FirstColumn;
                    int endColumn = area.EndColumn;
                    // Reaching the column limit means the open-ended whole-row run is still
                    // present; the column start becomes -1 and the end becomes the start of that
                    // last run. Example: a last run starting at column 7 gives endColumn 7.
                    if (area.EndColumn >= 16384)
                    {
                        firstColumn = -1;
                        endColumn = runs[runs.Count - 1].Start;
                    }
                    // An open-ended row end comes from a whole-column segment; the end row becomes
                    // the largest segment end, using the start instead for any segment reaching
                    // the row limit, and the start becomes -1. Example: segments ending at 9 and
                    // one from 12 to int.MaxValue give endRow 12.
                    if (area.EndRow >= 1048576)
                    {
                        firstRow = -1;
                        endRow = int.MinValue;
                        foreach (TypedTextSpan<int> run in runs)
                        {
                            foreach (TaggedSpan<int> segment in run.Values)
                            {
                                endRow = Math.Max(endRow, (segment.End >= 1048576) ? segment.Start : segment.End);
                            }
                        }
                    }
                    minRow = Math.Min(minRow, firstRow);
                    maxRow = Math.Max(maxRow, endRow);
                    minColumn = Math.Min(minColumn, firstColumn);
                    maxColumn = Math.Max(maxColumn, endColumn);
                }
            }
            // Row-keyed blocks of whole-row styles; Erase receives the bounds' rows, and whatever
            // blocks remain widen the row extent from the first block's start to the last block's
            // end.
            RangeMap<int> columnBlocks = GetColumnBlocks();
            if (columnBlocks != null && columnBlocks.Count > 0)
            {
                columnBlocks.Erase(bounds.FirstRow, bounds.RowCount);
                if (columnBlocks.Count > 0)
                {
                    minRow = Math.Min(minRow, columnBlocks[0].Start);
                    maxRow = Math.Max(maxRow, columnBlocks[columnBlocks.Count - 1].End);
                }
            }
            // Column-keyed blocks of whole-column styles widen the column extent in the same way.
            RangeMap<int> rowBlocks = GetRowBlocks();
            if (rowBlocks != null && rowBlocks.Count > 0)
            {
                rowBlocks.Erase(bounds.FirstColumn, bounds.ColumnCount);
                if (rowBlocks.Count > 0)
                {
                    int start = rowBlocks[0].Start;
                    int end = rowBlocks[rowBlocks.Count - 1].End;
                    // A block reaching the column limit means the style runs to the last column;
                    // the start is dropped and the end comes from the second-to-last entry of the
                    // worksheet's style used-range indices, so that list must hold at least two
                    // entries.
                    if (end >= 16384)
                    {
                        start = -1;
                        List<int> list = worksheet.GetUsedRangeIndices(UsedRangeType.Style);
                        end = list[list.Count - 2];
                    }
                    // A -1 start is not folded into the minimum, so an open-ended column block
                    // affects only the column end.
                    if (start >= 0)
                    {
                        minColumn = Math.Min(minColumn, start);
                    }
                    maxColumn = Math.Max(maxColumn, end);
                }
            }
            // An axis is written only when both of its sides were set; otherwise the result keeps
            // the CellRange4.Empty value for that axis. Counts are end minus start, so a -1 start
            // adds one: start -1 and end 10 give a count of 11.
            if (minRow != int.MaxValue && maxRow != int.MinValue)
            {
                result.Row = minRow;
                result.RowCount = maxRow - minRow;
            }
            if (minColumn != int.MaxValue && maxColumn != int.MinValue)
            {
                result.Column = minColumn;
                result.ColumnCount = maxColumn - minColumn;
            }
            return result;
        }

        /// <summary>
        /// Runs the same extent calculation as the first stage of GetUsedRange over normalized
        /// spans limited to bounds, without the widening by whole-row or whole-column blocks.
        /// </summary>
        public CellRange4 GetRangeAt(CellRange4 bounds)
        {
            CellRange4 result = CellRange4.Empty;
            int minRow = int.MaxValue;
            int maxRow = int.MinValue;
            int minColumn = int.MaxValue;
            int maxColumn = int.MinValue;
            RunList<int> runs = GetNormalizedSpans();
            if (runs != null && !runs.IsEmpty)
            {
                runs.RemoveRegion(bounds);
                if (!runs.IsEmpty)
                {
                    CellRange4 area = runs.Bounds;
                    int firstRow = area.FirstRow;
                    int endRow = area.EndRow;
                    int firstColumn = area.FirstColumn;
                    int endColumn = area.EndColumn;
                    if (area.EndColumn >= 16384)
                    {
                        firstColumn = -1;
                        endColumn = runs[runs.Count - 1].Start;
                    }
                    if (area.EndRow >= 1048576)
                    {
                        firstRow = -1;
                        endRow = int.MinValue;
                        foreach (TypedTextSpan<int> run in runs)
                        {
                            foreach (TaggedSpan<int> segment in run.Values)
                            {
                                endRow = Math.Max(endRow, (segment.End >= 1048576) ? segment.Start : segment.End);
                            }
                        }
                    }
                    minRow = Math.Min(minRow, firstRow);
                    maxRow = Math.Max(maxRow, endRow);
                    minColumn = Math.Min(minColumn, firstColumn);
                    maxColumn = Math.Max(maxColumn, endColumn);
                }
            }
            if (minRow != int.MaxValue && maxRow != int.MinValue)
            {
                result.Row = minRow;
                result.RowCount = maxRow - minRow;
            }
            if (minColumn != int.MaxValue && maxColumn != int.MinValue)
            {
                result.Column = minColumn;
                result.ColumnCount = maxColumn - minColumn;
            }
            return result;
        }

        /// <summary>
        /// Builds on the first read after any invalidation; the field itself is returned, so
        /// changes a caller makes to it are seen by later reads until a mutator sets it to null.
        /// </summary>
        public RunList<int> ResolvedFormats
        {
            get
            {
                if (resolvedFormats == null)
                {
                    resolvedFormats = BuildResolvedFormats();
                }
                return resolvedFormats;
            }
        }

        public RangeFormatStore(Worksheet4 worksheet, WorkbookStyleManager styleManager)
        {
            this.worksheet = worksheet;
            this.styleManager = styleManager;
        }

        /// <summary>
        /// Style table holding CellXfs, number formats, named styles and fonts; every style index
        /// stored in spans refers into its CellXfs.
        /// </summary>
        public StyleSheet Formats => styleManager.SheetStyleTable;

        public bool HasData
        {
            get
            {
                if (spans == null || spans.IsEmpty)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Groups cells by style index, maps each style to its number format through
        /// CellXfs[style].CellXfIndex, and resolves the value kind that format produces under the
        /// workbook culture. Only kinds other than Double are recorded, as their int value, so an
        /// absent cell is either unstyled, Double, or has an index not below NumberFormatCount.
        /// Pending edits are not included.
        /// </summary>
        private RunList<int> BuildResolvedFormats()
        {
            RunList<int> result = new RunList<int>();
            if (spans != null && !spans.IsEmpty)
            {
                // Resolving once per style group keeps the cost tied to the number of distinct
                // styles rather than the number of cells.
                foreach (KeyValuePair<int, IntervalList> group in spans.GroupByValue())
                {
                    int formatIndex = Formats.CellXfs[group.Key].CellXfIndex;
                    if (formatIndex < Formats.NumberFormatCount)
                    {
                        NumberFormatState state = Formats.NumberFormats[formatIndex];
                        ParsedValueKind kind = state.ResolveType(Sheet, worksheet.Workbook.Culture);
                        if (kind != ParsedValueKind.Double)
                        {
                            result.SetFromRanges(group.Value, (int)kind);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a compacted clone with cells removed where the stored style equals the inherited
        /// layer: a segment is dropped when its run ends in an open-ended segment with the same
        /// tag, or when it lies inside a same-tagged row segment of the open-ended last run. The
        /// live spans are not changed. Returns null when spans is null and an empty list when the
        /// compacted clone is empty.
        /// </summary>
        public RunList<int> GetNormalizedSpans()
        {
            if (spans == null)
            {
                return null;
            }
            RunList<int> runs = spans.Clone();
            runs.Compact();
            if (runs.IsEmpty)
            {
                return new RunList<int>();
            }
            // Cloned before the loop, so comparisons keep using the untrimmed whole-row segments
            // even after the last run itself has been trimmed in the first pass.
            TypedTextSpan<int> lastRun = runs[runs.Count - 1].Clone();
            // Walks backward; the last run is visited first and, when it is open-ended, each of
            // its segments is contained in itself with the same tag, so the whole-row run drops
            // out entirely.
            for (int index = runs.Count - 1; index >= 0; index--)
            {
                TypedTextSpan<int> run = runs[index];
                int count = run.Values.Count;
                if (count <= 0)
                {
                    continue;
                }
                TaggedSpan<int> lastSegment = run.Values[count - 1];
                int[] covered = new int[count];
                bool found = false;
                for (int segmentIndex = run.Values.Count - 1; segmentIndex >= 0; segmentIndex--)
                {
                    TaggedSpan<int> segment = run.Values[segmentIndex];
                    // First rule: the run ends in a whole-column segment and this segment carries
                    // the same tag, so the cell shows the column style anyway; the open-ended
                    // segment itself matches too. Example: segments 0–4 tag 3, 4–9 tag 5 and
                    // 9–int.MaxValue tag 3 mark the first and last.
                    if (lastSegment.End == int.MaxValue && segment.Tag == lastSegment.Tag)
                    {
                        covered[segmentIndex] = 1;
                        found = true;
                    }
                    else
                    {
                        // The second rule needs an open-ended last run; without one the segment is
                        // kept.
                        if (lastRun.End != int.MaxValue)
                        {
                            continue;
                        }
                        for (int k = lastRun.Values.Count - 1; k >= 0; k--)
                        {
                            // Containment needs the segment to fit fully inside one whole-row
                            // segment with the same tag; a partial overlap keeps the segment.
                            if (segment.Start >= lastRun.Values[k].Start && segment.End <= lastRun.Values[k].End && segment.Tag == lastRun.Values[k].Tag)
                            {
                                covered[segmentIndex] = 1;
                                found = true;
                                break;
                            }
                        }
                    }
                }
                // Runs with no marked segment, or with no column width, are left as they are.
                if (!found || run.End <= run.Start)
                {
                    continue;
                }
                // A fresh run with the same column bounds receives only the unmarked segments, in
                // their existing order.
                TypedTextSpan<int> trimmed = new TypedTextSpan<int>(0, false);
                trimmed.SetBounds(run.Start, run.End);
                for (int i = 0; i < count; i++)
                {
                    if (covered[i] == 0)
                    {
                        trimmed.Values.AddSegment(run.Values[i], true);
                    }
                }
                runs[index] = trimmed;
            }
            // Runs left without segments are removed from the back so the indices still to be
            // visited stay valid.
            for (int index = runs.Count - 1; index >= 0; index--)
            {
                if (runs[index].Values.Count == 0)
                {
                    runs.RemoveRuns(index, 1);
                }
            }
            return runs;
        }

        public RunList<int> CloneSpans()
        {
            if (spans != null)
            {
                return spans.Clone();
            }
            return null;
        }

        /// <summary>
        /// Returns a copy limited to region, or null when nothing is stored; GetNumberFormats
        /// converts this cropped clone.
        /// </summary>
        public RunList<int> CloneSpansWithin(CellRange4 region)
        {
            if (spans == null)
            {
                return null;
            }
            RunList<int> runs = spans.Clone();
            runs.RemoveRegion(region);
            return runs;
        }

        public void RemoveIndices(HashSet<int> indices)
        {
            spans?.CollectValues(indices);
        }

        /// <summary>
        /// Builds a column-keyed map of whole-column styles: each run whose last segment is
        /// open-ended adds its column span, cut at 16384, with that segment's tag. Example: a run
        /// over columns 2 to 4 (end 5) whose last segment covers rows 0 to int.MaxValue with tag 4
        /// adds columns 2 to 4 with style 4. Returns null when spans is null and an empty map when
        /// no such run exists.
        /// </summary>
        public RangeMap<int> GetRowBlocks()
        {
            if (spans == null)
            {
                return null;
            }
            RangeMap<int> blocks = new RangeMap<int>();
            foreach (TypedTextSpan<int> run in spans)
            {
                // Runs are read in column order, so the first one starting at the column limit
                // ends the scan.
                if (run.Start >= 16384)
                {
                    break;
                }
                int count = run.Values.Count;
                if (count > 0)
                {
                    TaggedSpan<int> lastSegment = run.Values[count - 1];
                    // Only a run whose last segment is open-ended carries a whole-column style;
                    // other runs add nothing.
                    if (lastSegment.End == int.MaxValue)
                    {
                        blocks.AddRange(run.Start, Math.Min(run.End, 16384) - run.Start, lastSegment.Tag, true);
                    }
                }
            }
            return blocks;
        }

        /// <summary>
        /// Builds a row-keyed map of whole-row styles from the row segments of the open-ended last
        /// run, cut at row 1048576. Returns null when spans is null, empty or has no open-ended
        /// last run. When every column from 0 to the limit already carries one shared whole-column
        /// style, row blocks with that same style are dropped, since they match the column layer.
        /// </summary>
        public RangeMap<int> GetColumnBlocks()
        {
            if (spans == null)
            {
                return null;
            }
            RangeMap<int> blocks = new RangeMap<int>();
            RunList<int> runs = spans;
            if (runs.Count <= 0)
            {
                return null;
            }
            TypedTextSpan<int> lastRun = runs[runs.Count - 1];
            if (lastRun.End != int.MaxValue)
            {
                return null;
            }
            for (int i = 0; i < lastRun.Values.Count; i++)
            {
                TaggedSpan<int> segment = lastRun.Values[i];
                // Segments are in row order, so the first starting at the row limit ends the loop.
                if (segment.Start >= 1048576)
                {
                    break;
                }
                blocks.AddRange(segment.Start, Math.Min(segment.End, 1048576) - segment.Start, segment.Tag, true);
            }
            // Second pass: checks whether runs cover columns 0 to the limit without gaps and all
            // end in whole-column segments with one style; any gap, any run not ending open-ended,
            // or a second style clears uniform.
            int commonStyle = -1;
            int coveredEnd = 0;
            bool uniform = true;
            foreach (TypedTextSpan<int> run in runs)
            {
                if (run.Start >= 16384)
                {
                    break;
                }
                if (run.Start > coveredEnd)
                {
                    uniform = false;
                    break;
                }
                coveredEnd = run.End;
                int count = run.Values.Count;
                // The last segment is read directly, so each run scanned here is expected to hold
                // at least one segment.
                TaggedSpan<int> lastSegment = run.Values[count - 1];
                if (lastSegment.End != int.MaxValue)
                {
                    uniform = false;
                    break;
                }
                int style = lastSegment.Tag;
                if (commonStyle == -1)
                {
                    commonStyle = style;
                }
                else if (style != commonStyle)
                {
                    uniform = false;
                    break;
                }
            }
            // Example: every column carries whole-column style 6, rows 3–5 carry whole-row style 6
            // and row 8 carries 2; only the row 8 block survives the filter.
            if (coveredEnd >= 16384 && uniform)
            {
                RangeMap<int> filtered = new RangeMap<int>();
                foreach (TaggedSpan<int> segment in blocks)
                {
                    if (segment.Tag != commonStyle)
                    {
                        filtered.AddSegment(segment, true);
                    }
                }
                blocks = filtered;
            }
            return blocks;
        }

        /// <summary>
        /// Interface entry that records one whole-row style through InsertColumns with a count of
        /// 1.
        /// </summary>
        void IWorksheetRange.SetColumnRange(int row, int style)
        {
            InsertColumns(row, style, 1);
        }

        /// <summary>
        /// Resolves an ExcelColor to a display color through the style manager.
        /// </summary>
        Color2 IWorksheetRange.GetCellValue(ExcelColor color)
        {
            return styleManager.GetCellFormat(color);
        }

        /// <summary>
        /// Records a whole-column style: the region covers all rows (int.MaxValue count) for count
        /// columns from column. Outside a build it first starts one, which empties spans, and the
        /// value reaches spans only after SetVisible.
        /// </summary>
        public void SetRowRange(int column, int style, int count = 1)
        {
            if (!isBuilding)
            {
                SetRowOffset(1);
            }
            rowSpans.SetRegion(new CellRange4(0, column, int.MaxValue, count), style);
        }

        /// <summary>
        /// Records a whole-row style for count rows from row across all columns into columnSpans;
        /// in SetVisible these sit over whole-column styles and under cell styles.
        /// </summary>
        public void InsertColumns(int row, int style, int count = 1)
        {
            if (!isBuilding)
            {
                SetRowOffset(1);
            }
            columnSpans.SetRegion(new CellRange4(row, 0, count, int.MaxValue), style);
        }

        /// <summary>
        /// Records one cell's style in its column's row map; the array grows to column + 1 when
        /// needed and each column map is created on first use.
        /// </summary>
        public void SetCellRange(int row, int column, int style)
        {
            if (!isBuilding)
            {
                SetRowOffset(1);
            }
            if (column >= cellBlocks.Length)
            {
                cellBlocks = ArrayExtensions.Resize(cellBlocks, int.MaxValue, column + 1);
            }
            if (cellBlocks[column] == null)
            {
                cellBlocks[column] = new RangeMap<int>(0, false);
            }
            cellBlocks[column].SetPoint(row, style, true);
        }

        /// <summary>
        /// Starts a build: clears or creates the three layers and spans, so any styles stored
        /// before are discarded, and allocates capacity empty column slots. capacity only sizes
        /// cellBlocks at first; SetCellRange grows it further as columns arrive.
        /// </summary>
        public void SetRowOffset(int capacity)
        {
            if (rowSpans == null)
            {
                rowSpans = new RunList<int>();
            }
            else
            {
                rowSpans.Clear();
            }
            if (columnSpans == null)
            {
                columnSpans = new RunList<int>();
            }
            else
            {
                columnSpans.Clear();
            }
            if (spans == null)
            {
                spans = new RunList<int>();
            }
            else
            {
                spans.Clear();
            }
            cellBlocks = new RangeMap<int>[capacity];
            resolvedFormats = null;
            isBuilding = true;
        }

        /// <summary>
        /// Ends a build by turning cellBlocks into column runs, then layering whole-column styles,
        /// whole-row styles over them, and cell styles over both into the new spans. With
        /// filterStyles and a style table present, tags outside 0 to Formats.LastColumn - 1 are
        /// removed. The build buffers are set to null and isBuilding is cleared.
        /// </summary>
        public void SetVisible(bool filterStyles)
        {
            if (!isBuilding)
            {
                SetRowOffset(1);
            }
            if (cellBlocks == null)
            {
                return;
            }
            // start marks the first column of the current group of equal column maps; -1 means no
            // group is open.
            int start = -1;
            for (int i = 0; i < cellBlocks.Length; i++)
            {
                if (start == -1)
                {
                    if (cellBlocks[i] != null)
                    {
                        start = i;
                    }
                }
                else if (cellBlocks[i] == null)
                {
                    TypedTextSpan<int> run = ToRowBlock(cellBlocks[start]);
                    run.Start = start;
                    run.Length = i - start;
                    spans.Add(run, true);
                    start = -1;
                }
                else if (!cellBlocks[i].Equals(cellBlocks[start]))
                {
                    TypedTextSpan<int> run2 = ToRowBlock(cellBlocks[start]);
                    run2.Start = start;
                    run2.Length = i - start;
                    spans.Add(run2, true);
                    start = i;
                }
            }
            // A group still open at the end extends to the last slot of the array.
            if (start >= 0)
            {
                TypedTextSpan<int> run3 = ToRowBlock(cellBlocks[start]);
                run3.Start = start;
                run3.Length = cellBlocks.Length - start;
                spans.Add(run3, true);
            }
            // The overlay order sets precedence: each Overlay puts its argument over what is
            // already there, so cell styles end up on top.
            columnSpans.Compact();
            rowSpans.Overlay(columnSpans);
            rowSpans.Overlay(spans);
            if (filterStyles && Formats != null)
            {
                rowSpans = FilterStyles(rowSpans, Formats.LastColumn);
            }
            spans = rowSpans;
            columnSpans = null;
            rowSpans = null;
            resolvedFormats = null;
            isBuilding = false;
        }

        /// <summary>
        /// Keeps only cells whose style index lies in 0 to styleCount - 1, grouping by value so
        /// each index is tested once; a count of 0 returns an empty list.
        /// </summary>
        private static RunList<int> FilterStyles(RunList<int> source, int styleCount)
        {
            RunList<int> result = new RunList<int>();
            if (styleCount == 0)
            {
                return result;
            }
            foreach (KeyValuePair<int, IntervalList> group in source.GroupByValue())
            {
                int key = group.Key;
                if (key >= 0 && key < styleCount)
                {
                    result.SetFromRanges(group.Value, group.Key);
                }
            }
            return result;
        }

        /// <summary>
        /// Whole-column style at column, or 0 when nothing is stored; GetRowBlocks rebuilds its map
        /// on each call, so repeated lookups pay that cost every time.
        /// </summary>
        public int GetRowValues(int column)
        {
            RangeMap<int> blocks = GetRowBlocks();
            if (blocks == null)
            {
                return 0;
            }
            return blocks.ValueAt(column);
        }

        /// <summary>
        /// Whole-row style at row, read from the open-ended last run; 0 when spans is empty or the
        /// last run ends at a finite column.
        /// </summary>
        public int GetColumnValues(int row)
        {
            if (spans == null || spans.IsEmpty)
            {
                return 0;
            }
            TypedTextSpan<int> lastRun = spans[spans.Count - 1];
            if (lastRun.End < int.MaxValue)
            {
                return 0;
            }
            return lastRun.Values.ValueAt(row);
        }

        /// <summary>
        /// Style index stored for one cell, 0 when there is none. column -1 asks for the whole-row
        /// style at row, and row -1 returns the tag of the first segment in the run containing
        /// column. Runs are scanned linearly; a run that covers the column but has no segment at
        /// row gives 0.
        /// </summary>
        public int GetRowIndex(int row, int column)
        {
            if (spans == null || spans.IsEmpty)
            {
                return 0;
            }
            if (column == -1)
            {
                return GetColumnValues(row);
            }
            // Columns before the first run, or at or after the last run's end, have no stored
            // style.
            if (column < spans[0].Start || column >= spans[spans.Count - 1].End)
            {
                return 0;
            }
            int result = 0;
            for (int i = 0; i < spans.Count; i++)
            {
                TypedTextSpan<int> run = spans[i];
                if (column < run.Start || column >= run.End)
                {
                    continue;
                }
                if (row == -1 && run.Values.Count > 0)
                {
                    result = run.Values[0].Tag;
                    break;
                }
                for (int j = 0; j < run.Values.Count; j++)
                {
                    if (row >= run.Values[j].Start && row < run.Values[j].End)
                    {
                        return run.Values[j].Tag;
                    }
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// Returns the NumFormatId of the CellXfs entry shared by rows row to row + rowCount - 1 in
        /// one column, or -1 when those rows do not all give one value. Rows covered by no segment
        /// count as style 0, so a gap is accepted only when the shared value equals style 0's
        /// NumFormatId. column -1 and row -1 take the same shortcuts as in GetRowIndex.
        /// </summary>
        public int GetOverlapStyle(int row, int column, int rowCount)
        {
            if (spans == null || spans.IsEmpty)
            {
                return Formats.CellXfs[0].NumFormatId;
            }
            if (column == -1)
            {
                return Formats.CellXfs[GetColumnValues(row)].NumFormatId;
            }
            if (column < spans[0].Start || column >= spans[spans.Count - 1].End)
            {
                return Formats.CellXfs[0].NumFormatId;
            }
            int defaultId = Formats.CellXfs[0].NumFormatId;
            int result = Formats.CellXfs[0].NumFormatId;
            for (int i = 0; i < spans.Count; i++)
            {
                TypedTextSpan<int> run = spans[i];
                if (column < run.Start || column >= run.End)
                {
                    continue;
                }
                if (row == -1 && run.Values.Count > 0)
                {
                    result = Formats.CellXfs[run.Values[0].Tag].NumFormatId;
                    break;
                }
                // lastIndex remembers the previous overlapping segment so a gap between two
                // consecutive overlapping segments can be detected.
                int lastIndex = -1;
                for (int j = 0; j < run.Values.Count; j++)
                {
                    // Skips segments entirely below or above the window; segment ends are
                    // exclusive while the window's last row, row + rowCount - 1, is inclusive.
                    if (row >= run.Values[j].End || row + rowCount - 1 < run.Values[j].Start)
                    {
                        continue;
                    }
                    int id = Formats.CellXfs[run.Values[j].Tag].NumFormatId;
                    if (lastIndex == -1)
                    {
                        // A gap above the first overlapping segment means some rows fall back to
                        // style 0, so any other value there breaks uniformity.
                        if (row < run.Values[j].Start && id != defaultId)
                        {
                            return -1;
                        }
                        result = id;
                    }
                    else
                    {
                        // A gap between two overlapping segments is treated like the leading gap,
                        // and a second differing value also ends the check.
                        if (run.Values[j].Start > run.Values[lastIndex].End && id != defaultId)
                        {
                            return -1;
                        }
                        if (result != id)
                        {
                            return -1;
                        }
                    }
                    lastIndex = j;
                }
                // A trailing gap below the last overlapping segment passes only when the shared
                // value is the default one. Example: one segment rows 0–4 (end 5) with id 7 and a
                // window from row 2 with rowCount 8: 9 is not below 5 and 7 differs from the
                // default, so -1.
                if (lastIndex == -1 || row + rowCount - 1 < run.Values[lastIndex].End || result == defaultId)
                {
                    break;
                }
                return -1;
            }
            return result;
        }

        /// <summary>
        /// style receives the cell's stored style from the run found for column; overrideStyle
        /// becomes that style only when it differs from what the layers give, checking a positive
        /// whole-row style first, then the run's whole-column style, then style 0. overrideStyle
        /// stays -1 when they match, when nothing is stored, or when the column lies before the
        /// found run.
        /// </summary>
        public void GetCellPosition(int row, int column, out int overrideStyle, out int style)
        {
            style = 0;
            overrideStyle = -1;
            if (spans == null || spans.IsEmpty)
            {
                return;
            }
            int index = spans.FindRunIndex(column);
            if (index >= 0)
            {
                TypedTextSpan<int> run = spans[index];
                if (column >= run.Start)
                {
                    style = run.Values.ValueAt(row);
                    if (spans[spans.Count - 1].End == int.MaxValue)
                    {
                        int columnStyle = spans[spans.Count - 1].Values.ValueAt(row);
                        // A whole-row style of 0 counts as none, so the check falls through to the
                        // column layer.
                        if (columnStyle > 0)
                        {
                            if (style != columnStyle)
                            {
                                overrideStyle = style;
                            }
                        }
                        else if (run.Values[run.Values.Count - 1].End == int.MaxValue)
                        {
                            int rowStyle = run.Values[run.Values.Count - 1].Tag;
                            if (style != rowStyle)
                            {
                                overrideStyle = style;
                            }
                        }
                        else if (style != 0)
                        {
                            overrideStyle = style;
                        }
                    }
                    else if (run.Values[run.Values.Count - 1].End == int.MaxValue)
                    {
                        int rowStyle2 = run.Values[run.Values.Count - 1].Tag;
                        if (style != rowStyle2)
                        {
                            overrideStyle = style;
                        }
                    }
                    else if (style != 0)
                    {
                        overrideStyle = style;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cell regions, within the 1048576 by 16384 bounds, whose stored style differs
        /// from what the whole-row and whole-column layers alone would give, or null when there are
        /// none. With no layers at all every stored range is returned; an empty store gives an
        /// empty list and a null store gives null.
        /// </summary>
        public IntervalList GetCellSet()
        {
            if (spans == null)
            {
                return null;
            }
            RunList<int> runs = spans.Clone();
            runs.Compact();
            if (runs.IsEmpty)
            {
                return new IntervalList();
            }
            // edges rebuilds the inherited layer: whole-column styles first, then whole-row styles
            // over them, so a whole-row style wins where both apply.
            RunList<int> edges = new RunList<int>();
            foreach (TypedTextSpan<int> run in runs)
            {
                if (run.Values[run.Values.Count - 1].End == int.MaxValue)
                {
                    edges.SetRegion(new CellRange4(0, run.Start, int.MaxValue, run.Length), run.Values[run.Values.Count - 1].Tag);
                }
            }
            TypedTextSpan<int> lastRun = runs[runs.Count - 1];
            if (lastRun.End == int.MaxValue)
            {
                foreach (TaggedSpan<int> segment in lastRun.Values)
                {
                    edges.SetRegion(new CellRange4(segment.Start, 0, segment.Length, int.MaxValue), segment.Tag);
                }
            }
            if (edges.IsEmpty)
            {
                return runs.ToRanges();
            }
            // Both the inherited layer and the stored styles are limited to the bounds and laid
            // over a zero fill, so cells with no style on either side compare as 0.
            edges.RemoveRegion(new CellRange4(0, 0, 1048576, 16384));
            RunList<int> edgeLayer = new RunList<int>();
            edgeLayer.SetRegion(new CellRange4(0, 0, 1048576, 16384), 0);
            edgeLayer.Overlay(edges);
            edges = runs.Clone();
            edges.RemoveRegion(new CellRange4(0, 0, 1048576, 16384));
            RunList<int> cellLayer = new RunList<int>();
            cellLayer.SetRegion(new CellRange4(0, 0, 1048576, 16384), 0);
            cellLayer.Overlay(edges);
            // Merging both layers into one banded structure pairs the inherited and the stored
            // value for each piece of the grid, so a single comparison per piece finds the
            // differences.
            RangeMap2<int> combined = new RangeMap2<int>();
            combined.MergeSource(edgeLayer);
            combined.MergeSource(cellLayer);
            IntervalList result = new IntervalList();
            foreach (TextRegion<int> region in combined.Bands)
            {
                foreach (SpanWithItems<int> span in region.Regions)
                {
                    // Items[0] holds the inherited layer and Items[1] the actual one, in the order they
                    // were merged.
                    if (span.Items.Items[0] != span.Items.Items[1])
                    {
                        result.AddRegion(new CellRange4(span.Start, region.Start, span.Length, region.Length));
                    }
                }
            }
            if (result.IsEmpty)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Returns the stored styles inside ranges with every unstyled cell filled with 0, so the
        /// result covers the whole area; empty when nothing is stored.
        /// </summary>
        public RunList<int> GetCellsFor(IntervalList ranges)
        {
            RunList<int> result = new RunList<int>();
            if (spans != null && !spans.IsEmpty)
            {
                result.SetRegion(new CellRange4(0, 0, int.MaxValue, int.MaxValue), 0);
                result.Overlay(spans);
                result.IntersectWithRanges(ranges);
            }
            return result;
        }

        /// <summary>
        /// Collects styles for each column range crossed with each row range. With compact true,
        /// each block is moved so blocks sit packed side by side from row 0 and column 0, and
        /// unstyled cells stay absent. With compact false, blocks keep their sheet positions and
        /// unstyled cells appear as 0.
        /// </summary>
        public RunList<int> GetCellsInRanges(IList<IndexSpan> columns, IList<IndexSpan> rows, bool compact = true)
        {
            RunList<int> result = new RunList<int>();
            if (spans != null && !spans.IsEmpty)
            {
                if (compact)
                {
                    int columnOffset = 0;
                    for (int i = 0; i < columns.Count; i++)
                    {
                        int rowOffset = 0;
                        for (int j = 0; j < rows.Count; j++)
                        {
                            RunList<int> part = spans.Clone();
                            part.RemoveRegion(new CellRange4
                            {
                                Column = columns[i].Start,
                                ColumnCount = columns[i].Length,
                                Row = rows[j].Start,
                                RowCount = rows[j].Length
                            });
                            // The shift is the block's start minus the width already packed.
                            // Example: column ranges {5, length 2} and {10, length 3}: the first
                            // moves left by 5 to columns 0–1, the second by 10 - 2 = 8 to columns
                            // 2–4; rows pack the same way.
                            int columnShift = columns[i].Start - columnOffset;
                            int rowShift = rows[j].Start - rowOffset;
                            for (int k = 0; k < part.Count; k++)
                            {
                                TypedTextSpan<int> run = part[k];
                                run.Shift(-columnShift);
                                if (rowShift != 0)
                                {
                                    // Row segments are shifted one at a time and stored back into
                                    // the run.
                                    for (int l = 0; l < run.Values.Count; l++)
                                    {
                                        TaggedSpan<int> segment = run.Values[l];
                                        segment.Shift(-rowShift);
                                        run.Values[l] = segment;
                                    }
                                }
                            }
                            result.Overlay(part);
                            rowOffset += rows[j].Length;
                        }
                        columnOffset += columns[i].Length;
                    }
                }
                else
                {
                    for (int m = 0; m < columns.Count; m++)
                    {
                        for (int n = 0; n < rows.Count; n++)
                        {
                            // Filling with 0 before the overlay makes every cell of the block
                            // present in the output.
                            RunList<int> part = new RunList<int>();
                            part.SetRegion(new CellRange4(0, 0, int.MaxValue, int.MaxValue), 0);
                            part.Overlay(spans.Clone());
                            part.RemoveRegion(new CellRange4
                            {
                                Column = columns[m].Start,
                                ColumnCount = columns[m].Length,
                                Row = rows[n].Start,
                                RowCount = rows[n].Length
                            });
                            result.Overlay(part);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps one column's row map as a run with the same default value and sparse setting,
        /// copying its segments one by one; the caller sets Start and Length afterwards.
        /// </summary>
        public TypedTextSpan<int> ToRowBlock(RangeMap<int> map)
        {
            TypedTextSpan<int> run = new TypedTextSpan<int>(map.DefaultValue, map.IsSparse);
            if (map.Count > 0)
            {
                int count = map.Count;
                run.Values = new RangeMap<int>(count, map.DefaultValue, map.IsSparse);
                for (int i = 0; i < count; i++)
                {
                    run.Values.AddSegment(map.Segments[i], true);
                }
            }
            return run;
        }

        /// <summary>
        /// Takes the end row of the normalized spans; for a row above that end it reports whether
        /// the end plus count still fits within 1048576 rows, otherwise true. Example: end 1048570
        /// and count 10 give 1048580, so false. A null or empty store gives true.
        /// </summary>
        public bool IsRowHidden(int row, int count)
        {
            if (spans != null && !spans.IsEmpty)
            {
                RunList<int> runs = GetNormalizedSpans();
                if (runs == null)
                {
                    runs = new RunList<int>();
                }
                int endRow = runs.Bounds.EndRow;
                if (row < endRow)
                {
                    return endRow + count <= 1048576;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs ApplyRangeVisibility in row mode across all columns, then calls ShiftPayloads on
        /// Name with the same row and count.
        /// </summary>
        public void HideRowAt(int row, int count)
        {
            ApplyRangeVisibility(row, 0, count, int.MaxValue, false);
            if (Name != null)
            {
                Name.ShiftPayloads(row, count);
            }
        }

        /// <summary>
        /// Runs GetVisibleRanges in row mode across all columns, then calls InsertSpaceAt on Name
        /// with the same row and count.
        /// </summary>
        public void ShowRowAt(int row, int count)
        {
            GetVisibleRanges(row, 0, count, int.MaxValue, false);
            if (Name != null)
            {
                Name.InsertSpaceAt(row, count);
            }
        }

        /// <summary>
        /// Column counterpart of IsRowHidden, testing the normalized end column plus count against
        /// 16384.
        /// </summary>
        public bool IsColumnHidden(int column, int count)
        {
            if (spans != null && !spans.IsEmpty)
            {
                RunList<int> runs = GetNormalizedSpans();
                if (runs == null)
                {
                    runs = new RunList<int>();
                }
                int endColumn = runs.Bounds.EndColumn;
                if (column < endColumn)
                {
                    return endColumn + count <= 16384;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs ApplyRangeVisibility in column mode across all rows, then calls SplitAndOffset on
        /// Name with the same column and count.
        /// </summary>
        public void HideColumnAt(int column, int count)
        {
            ApplyRangeVisibility(0, column, int.MaxValue, count, true);
            if (Name != null)
            {
                Name.SplitAndOffset(column, count);
            }
        }

        /// <summary>
        /// Runs GetVisibleRanges in column mode across all rows, then calls DeleteRange on Name
        /// with the same column and count.
        /// </summary>
        public void ShowColumnAt(int column, int count)
        {
            GetVisibleRanges(0, column, int.MaxValue, count, true);
            if (Name != null)
            {
                Name.DeleteRange(column, count);
            }
        }

        /// <summary>
        /// Shifts styles with SplitAndOffset at column (byColumn true, limited to rows row to row +
        /// rowCount - 1) or with ShiftPayloads at row (limited to the given columns), then fills
        /// the affected cells from their neighbor. Works on a clone limited to the band, clears the
        /// band in spans and overlays the result. Returns true only when the band held styles, and
        /// then drops both caches. Gridlines are switched off first in every case.
        /// </summary>
        public bool ApplyRangeVisibility(int row, int column, int rowCount, int columnCount, bool byColumn)
        {
            styleManager.SetGridlines(false, false);
            bool result = false;
            if (spans != null && !spans.IsEmpty)
            {
                CellRange4 region = default(CellRange4);
                RunList<int> moved = spans.Clone();
                if (byColumn)
                {
                    region.Row = row;
                    region.Column = 0;
                    region.RowCount = rowCount;
                    region.ColumnCount = int.MaxValue;
                    moved.RemoveRegion(region);
                    if (moved != null && !moved.IsEmpty)
                    {
                        RunList<int> inserted = new RunList<int>();
                        // At column 0 there is no neighbor to the left, so the fill comes from the
                        // whole-row layer limited to the affected columns.
                        if (column == 0)
                        {
                            inserted = GetTrailingSpans();
                            inserted.RemoveRegion(new CellRange4
                            {
                                Row = row,
                                Column = column,
                                RowCount = rowCount,
                                ColumnCount = columnCount
                            });
                        }
                        else
                        {
                            // Otherwise the fill copies column - 1 in these rows; OffsetRows(0, 1)
                            // moves it one place along the column axis, matching the (row, column)
                            // argument order used in Copy, and OffsetColumns then receives
                            // columnCount - 1 on that same axis.
                            CellRange4 previous = new CellRange4
                            {
                                Row = row,
                                Column = column - 1,
                                RowCount = rowCount,
                                ColumnCount = 1
                            };
                            inserted = moved.Clone();
                            inserted.RemoveRegion(previous);
                            inserted.OffsetRows(0, 1);
                            // ApplyNeighborBorders rewrites parts of the copy whose border covers
                            // the border already stored at that position.
                            ApplyNeighborBorders(inserted);
                            inserted.OffsetColumns(0, columnCount - 1);
                        }
                        moved.SplitAndOffset(column, columnCount);
                        // ClampToSheet cuts anything pushed past the column and row limits and
                        // removes pieces that start beyond them.
                        ClampToSheet(moved);
                        moved.Overlay(inserted);
                        // The band is cleared before the overlay so cells left behind by the shift
                        // do not keep their earlier styles.
                        spans.ClearRegion(region);
                        spans.Overlay(moved);
                        result = true;
                    }
                }
                else
                {
                    region.Row = 0;
                    region.Column = column;
                    region.RowCount = int.MaxValue;
                    region.ColumnCount = columnCount;
                    moved.RemoveRegion(region);
                    if (moved != null && !moved.IsEmpty)
                    {
                        RunList<int> inserted2 = new RunList<int>();
                        // At row 0 the fill comes from the whole-column layer limited to the
                        // affected rows; otherwise row - 1 is copied one row down with
                        // OffsetRows(1, 0).
                        if (row == 0)
                        {
                            inserted2 = GetBottomEdgeSpans();
                            inserted2.RemoveRegion(new CellRange4
                            {
                                Row = row,
                                Column = column,
                                RowCount = rowCount,
                                ColumnCount = columnCount
                            });
                        }
                        else
                        {
                            CellRange4 previous = new CellRange4
                            {
                                Row = row - 1,
                                Column = column,
                                RowCount = 1,
                                ColumnCount = columnCount
                            };
                            inserted2 = moved.Clone();
                            inserted2.RemoveRegion(previous);
                            inserted2.OffsetRows(1, 0);
                            ApplyNeighborBorders(inserted2);
                            inserted2.OffsetColumns(rowCount - 1, 0);
                        }
                        moved.ShiftPayloads(row, rowCount);
                        ClampToSheet(moved);
                        moved.Overlay(inserted2);
                        spans.ClearRegion(region);
                        spans.Overlay(moved);
                        result = true;
                    }
                }
            }
            if (result)
            {
                ResetAll();
                resolvedFormats = null;
            }
            return result;
        }

        /// <summary>
        /// For each bordered style in target, looks at the styles stored in spans at the same
        /// cells, using style 0 there when nothing is stored. Where the copied border's Subsumes
        /// check against such a cell's border passes, target receives a style built by applying the
        /// copied format onto style 0 over that cell's rectangle.
        /// </summary>
        private void ApplyNeighborBorders(RunList<int> target)
        {
            // Iterates a snapshot because target is written inside the loop.
            RunList<int> source = target.Clone();
            for (int i = 0; i < source.Count; i++)
            {
                TypedTextSpan<int> run = source[i];
                for (int j = 0; j < run.Values.Count; j++)
                {
                    TaggedSpan<int> segment = run.Values[j];
                    CellFormat3 format = Formats.GetCellStyle(segment.Tag);
                    format.ResetDefaults();
                    // Styles without a Border part, or without a border object, are skipped.
                    if ((format.AppliedFlags & StyleParts.Border) != StyleParts.Border || format.Border == null)
                    {
                        continue;
                    }
                    RunList<int> existing = spans.Clone();
                    existing.RemoveRegion(new CellRange4(segment.Start, run.Start, segment.Length, run.Length));
                    if (existing.IsEmpty)
                    {
                        existing.SetRegion(new CellRange4(segment.Start, run.Start, segment.Length, run.Length), 0);
                    }
                    for (int k = 0; k < existing.Count; k++)
                    {
                        TypedTextSpan<int> existingRun = existing[k];
                        for (int l = 0; l < existingRun.Values.Count; l++)
                        {
                            TaggedSpan<int> existingSegment = existingRun.Values[l];
                            CellFormat3 existingFormat = Formats.GetCellStyle(existingSegment.Tag);
                            // A fresh clone for each comparison keeps every Subsumes call starting
                            // from the same copied format.
                            CellFormat3 copy = format.Clone();
                            if (copy.Border.Subsumes(existingFormat.Border))
                            {
                                int style = Formats.ApplyStyleRecord(0, copy, true, false);
                                target.SetRegion(new CellRange4(existingSegment.Start, existingRun.Start, existingSegment.Length, existingRun.Length), style);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calls DeleteRange at column (byColumn true, limited to the given rows) or InsertSpaceAt
        /// at row (limited to the given columns) on a band clone, then refills the far edge of the
        /// band from the inherited layers. Returns true and drops both caches only when the band
        /// held styles.
        /// </summary>
        public bool GetVisibleRanges(int row, int column, int rowCount, int columnCount, bool byColumn)
        {
            bool result = false;
            if (spans != null && !spans.IsEmpty)
            {
                CellRange4 region = default(CellRange4);
                RunList<int> moved = spans.Clone();
                if (byColumn)
                {
                    region.Row = row;
                    region.Column = 0;
                    region.RowCount = rowCount;
                    region.ColumnCount = 16384;
                    moved.RemoveRegion(region);
                    if (moved != null && !moved.IsEmpty)
                    {
                        // Whole-row styles limited to the last columnCount columns below 16384
                        // form the fill for the right edge. Example: columnCount 3 fills columns
                        // 16381 to 16383.
                        RunList<int> trailing = GetTrailingSpans();
                        trailing.RemoveRegion(new CellRange4
                        {
                            Row = row,
                            Column = 16384 - columnCount,
                            RowCount = rowCount,
                            ColumnCount = columnCount
                        });
                        bool extendEdge = false;
                        // When the last whole-column run ends exactly at the limit and spans more
                        // than 8192 columns, it is kept as the only run but restarted columnCount
                        // columns before the limit, so the right edge also gets that column style
                        // back.
                        RunList<int> bottom = GetBottomEdgeSpans();
                        if (!bottom.IsEmpty)
                        {
                            TypedTextSpan<int> lastRun = bottom[bottom.Count - 1];
                            if (lastRun.End == 16384 && lastRun.Length > 8192)
                            {
                                lastRun.Start = 16384 - columnCount;
                                bottom.Clear();
                                bottom.Add(lastRun, true);
                                extendEdge = true;
                            }
                        }
                        // DeleteRange receives the column and count; the edge fill is then laid
                        // over the result.
                        moved.DeleteRange(column, columnCount);
                        moved.Overlay(trailing);
                        if (extendEdge)
                        {
                            // The whole-row fill goes over the restarted column run so whole-row
                            // styles keep precedence at the edge.
                            bottom.Overlay(trailing);
                            moved.Overlay(bottom);
                        }
                        ClampToSheet(moved);
                        spans.ClearRegion(region);
                        spans.Overlay(moved);
                        result = true;
                    }
                }
                else
                {
                    region.Row = 0;
                    region.Column = column;
                    region.RowCount = int.MaxValue;
                    region.ColumnCount = columnCount;
                    moved.RemoveRegion(region);
                    if (moved != null && !moved.IsEmpty)
                    {
                        // Whole-column styles limited to the last rowCount rows below int.MaxValue
                        // form the fill for the row branch.
                        RunList<int> bottom2 = GetBottomEdgeSpans();
                        bottom2.RemoveRegion(new CellRange4
                        {
                            Row = int.MaxValue - rowCount,
                            Column = column,
                            RowCount = rowCount,
                            ColumnCount = columnCount
                        });
                        moved.InsertSpaceAt(row, rowCount);
                        moved.Overlay(bottom2);
                        ClampToSheet(moved);
                        spans.ClearRegion(region);
                        spans.Overlay(moved);
                        result = true;
                    }
                }
            }
            if (result)
            {
                ResetAll();
                resolvedFormats = null;
            }
            return result;
        }

        /// <summary>
        /// Keeps runs within columns 0 to 16384 and segments within rows 0 to 1048576. Negative
        /// starts become 0. Only the last run and each run's last segment may stay open-ended at
        /// int.MaxValue, and a negative end there is reset to int.MaxValue; any other end is cut to
        /// the limit, and pieces starting at or past it are removed. Example: run [16380, 16390)
        /// becomes [16380, 16384), and a run starting at 16390 is removed.
        /// </summary>
        private void ClampToSheet(RunList<int> runs)
        {
            // Walks backward so removing an item does not move entries still to be visited.
            for (int index = runs.Count - 1; index >= 0; index--)
            {
                TypedTextSpan<int> run = runs[index];
                if (run.Start < 0)
                {
                    run.Start = 0;
                }
                if (index == runs.Count - 1)
                {
                    if (run.End < 0)
                    {
                        run.End = int.MaxValue;
                    }
                    if (run.End != int.MaxValue)
                    {
                        if (run.Start >= 16384)
                        {
                            runs.RemoveRuns(index, 1);
                            continue;
                        }
                        if (run.End > 16384)
                        {
                            run.End = 16384;
                        }
                    }
                }
                else
                {
                    if (run.Start >= 16384)
                    {
                        runs.RemoveRuns(index, 1);
                        continue;
                    }
                    if (run.End > 16384)
                    {
                        run.End = 16384;
                    }
                }
                for (int segmentIndex = run.Values.Count - 1; segmentIndex >= 0; segmentIndex--)
                {
                    TaggedSpan<int> segment = run.Values[segmentIndex];
                    if (segment.Start < 0)
                    {
                        segment.Start = 0;
                    }
                    if (segmentIndex == run.Values.Count - 1)
                    {
                        if (segment.End < 0)
                        {
                            segment.End = int.MaxValue;
                        }
                        if (segment.End != int.MaxValue)
                        {
                            if (segment.Start >= 1048576)
                            {
                                run.Values.RemoveSlots(segmentIndex, 1);
                                continue;
                            }
                            if (segment.End > 1048576)
                            {
                                segment.End = 1048576;
                            }
                        }
                    }
                    else if (segment.End != int.MaxValue)
                    {
                        if (segment.Start >= 1048576)
                        {
                            run.Values.RemoveSlots(segmentIndex, 1);
                            continue;
                        }
                        if (segment.End > 1048576)
                        {
                            segment.End = 1048576;
                        }
                    }
                    // Segment changes are stored back into the run; a removed segment skips this
                    // through continue.
                    run.Values[segmentIndex] = segment;
                }
            }
        }

        /// <summary>
        /// Within one workbook, copies styles from source to destination in the target's spans,
        /// carving around merged areas that straddle either rectangle when source is whole rows or
        /// whole columns. Across workbooks, tiles source over destination with the per-position
        /// overload, which copies style records into the target workbook, and returns true.
        /// </summary>
        public bool Copy(CellRange4 source, CellRange4 destination, IWorksheetRange target)
        {
            if (ReferenceEquals(Workbook.Workbook, target.Workbook.Workbook))
            {
                RunList<int> targetSpans = ((RangeFormatStore)target).spans;
                // An empty source store erases destination in the target instead, and the result
                // tells whether that erased anything.
                if (spans == null || spans.Count <= 0)
                {
                    if (targetSpans != null)
                    {
                        return targetSpans.Erase(destination);
                    }
                    return false;
                }
                if (targetSpans == null)
                {
                    targetSpans = new RunList<int>();
                    ((RangeFormatStore)target).spans = targetSpans;
                }
                IntervalList regions = null;
                // Merge carving applies only to whole-row or whole-column sources. regions starts
                // as all of source; merges only partly inside source are cut out, and merges fully
                // inside are remembered for the next loop.
                if (source.IsEntireRow || source.IsEntireColumn)
                {
                    List<CellRange4> inner = new List<CellRange4>();
                    foreach (CellRange4 merge in Workbook.GetAllMerges(source))
                    {
                        if (!source.Intersects(merge))
                        {
                            continue;
                        }
                        if (regions == null)
                        {
                            regions = new IntervalList();
                            regions.AddRegion(source);
                        }
                        if (!source.Contains(merge))
                        {
                            regions.TryClearRegion(merge);
                            continue;
                        }
                        inner.Add(merge);
                    }
                    // Destination merges only partly inside destination are mapped back to source
                    // coordinates and cut out, together with any remembered source merge they
                    // touch, so those cells are not copied.
                    foreach (CellRange4 merge2 in target.Workbook.GetAllMerges(destination))
                    {
                        if (!destination.Intersects(merge2) || destination.Contains(merge2))
                        {
                            continue;
                        }
                        if (regions == null)
                        {
                            regions = new IntervalList();
                            regions.AddRegion(source);
                        }
                        CellRange4 item = merge2;
                        item.IntersectWith(destination);
                        item.Offset(source.Column - destination.Column, source.Row - destination.Row);
                        regions.TryClearRegion(item);
                        foreach (CellRange4 innerMerge in inner)
                        {
                            if (item.Intersects(innerMerge))
                            {
                                regions.TryClearRegion(innerMerge);
                            }
                        }
                    }
                }
                bool result = false;
                if (regions == null)
                {
                    result = spans.CopyRegionInto(source, destination, targetSpans);
                }
                else
                {
                    foreach (CellRange4 region in regions.EnumerateRegions())
                    {
                        CellRange4 item = region;
                        item.Offset(destination.Column - source.Column, destination.Row - source.Row);
                        // Whole-row pieces are given at least the destination's row count.
                        if (region.IsEntireRow)
                        {
                            item.RowCount = Math.Max(item.RowCount, destination.RowCount);
                        }
                        result = (spans.CopyRegionInto(region, item, targetSpans) || result);
                    }
                }
                if (result)
                {
                    // ResetAll clears this store's cell cache; on the target only resolvedFormats
                    // is cleared.
                    ResetAll();
                    ((RangeFormatStore)target).resolvedFormats = null;
                }
                return result;
            }
            // Tile counts use integer division, so partial tiles are not written. Example: source
            // 2 by 3 into destination 5 by 6 gives 2 by 2 tiles at row offsets 0 and 2 and column
            // offsets 0 and 3, leaving the fifth row untouched. Source counts of 0 would divide by
            // zero.
            int rowRepeats = destination.RowCount / source.RowCount;
            int columnRepeats = destination.ColumnCount / source.ColumnCount;
            for (int i = 0; i < rowRepeats; i++)
            {
                for (int j = 0; j < columnRepeats; j++)
                {
                    int row = destination.Row + source.RowCount * i;
                    int column = destination.Column + source.ColumnCount * j;
                    Copy(source, row, column, target);
                }
            }
            return true;
        }

        /// <summary>
        /// Copies styles from source to the same-sized rectangle at (row, column) in target, with
        /// the same merge carving as the other overload. Within one workbook styles are overlaid as
        /// they are; across workbooks each distinct style is copied into the target workbook first
        /// and its new index written. Returns whether anything was copied or cleared.
        /// </summary>
        public bool Copy(CellRange4 source, int row, int column, IWorksheetRange target)
        {
            if (spans == null || spans.Count <= 0)
            {
                // With nothing stored here, the destination rectangle is cleared on the target
                // instead.
                if (target != null)
                {
                    target.ClearRanges(new List<CellRange4>
                    {
                        new CellRange4(row, column, source.RowCount, source.ColumnCount)
                    });
                }
                return false;
            }
            RangeFormatStore store = (RangeFormatStore)target;
            if (store.spans == null)
            {
                store.spans = new RunList<int>();
            }
            CellRange4 destination = new CellRange4(row, column, source.RowCount, source.ColumnCount);
            IntervalList regions = null;
            if (source.IsEntireRow || source.IsEntireColumn)
            {
                List<CellRange4> inner = new List<CellRange4>();
                foreach (CellRange4 merge in Workbook.GetAllMerges(source))
                {
                    if (!source.Intersects(merge))
                    {
                        continue;
                    }
                    if (regions == null)
                    {
                        regions = new IntervalList();
                        regions.AddRegion(source);
                    }
                    if (!source.Contains(merge))
                    {
                        regions.TryClearRegion(merge);
                        continue;
                    }
                    inner.Add(merge);
                }
                foreach (CellRange4 merge2 in target.Workbook.GetAllMerges(destination))
                {
                    if (!destination.Intersects(merge2) || destination.Contains(merge2))
                    {
                        continue;
                    }
                    if (regions == null)
                    {
                        regions = new IntervalList();
                        regions.AddRegion(source);
                    }
                    CellRange4 item = merge2;
                    item.IntersectWith(destination);
                    item.Offset(source.Column - destination.Column, source.Row - destination.Row);
                    regions.TryClearRegion(item);
                    foreach (CellRange4 innerMerge in inner)
                    {
                        if (item.Intersects(innerMerge))
                        {
                            regions.TryClearRegion(innerMerge);
                        }
                    }
                }
            }
            bool copied = false;
            bool cleared = false;
            bool sameWorkbook = ReferenceEquals(Workbook.Workbook, store.Workbook.Workbook);
            RunList<int> runs = spans.Clone();
            if (regions == null)
            {
                // Plain case: limit to source, shift by the offset and clear the whole
                // destination, so source cells without a style end up without one in the target as
                // well.
                copied = runs.RemoveRegion(source);
                runs.OffsetRows(row - source.Row, column - source.Column);
                cleared = store.spans.ClearRegion(destination);
            }
            else
            {
                // Carved case: only the remaining regions are copied, and only their shifted
                // images are cleared in the target.
                runs.IntersectWithRanges(regions);
                copied = !runs.IsEmpty;
                int rowShift = row - source.Row;
                int columnShift = column - source.Column;
                runs.OffsetRows(rowShift, columnShift);
                IntervalList shifted = regions.Clone();
                shifted.Offset(rowShift, columnShift);
                cleared = store.spans.SubtractRanges(shifted);
            }
            if (sameWorkbook)
            {
                store.spans.Overlay(runs);
            }
            else
            {
                foreach (KeyValuePair<int, IntervalList> group in runs.GroupByValue())
                {
                    // Copying per style group calls CopyCellFormatTo once for each distinct style
                    // rather than once per cell.
                    int key = Formats.CopyCellFormatTo(group.Key, store.Workbook.Workbook);
                    store.spans.SetFromRanges(group.Value, key);
                }
            }
            if (copied | cleared)
            {
                ResetAll();
                store.resolvedFormats = null;
            }
            return copied | cleared;
        }

        /// <summary>
        /// Moves styles: copies source to (row, column) in target, clears source here, then refills
        /// source from the inherited layers. Entire-row sources get whole-column styles back,
        /// entire-column sources get whole-row styles back, and other areas get both, with
        /// whole-row styles on top. Returns false without change when this store is empty.
        /// </summary>
        public bool CopyRangeStyles(CellRange4 source, int row, int column, IWorksheetRange target)
        {
            if (spans == null || spans.Count <= 0)
            {
                return false;
            }
            RunList<int> runs = spans.Clone();
            bool copied = runs.RemoveRegion(source);
            runs.OffsetRows(row - source.Row, column - source.Column);
            RangeFormatStore store = (RangeFormatStore)target;
            if (store.spans == null)
            {
                store.spans = new RunList<int>();
            }
            CellRange4 destination = new CellRange4(row, column, source.RowCount, source.ColumnCount);
            bool cleared = store.spans.ClearRegion(destination);
            spans.ClearRegion(source);
            store.spans.Overlay(runs);
            // Both layers are read after source was cleared here, so they reflect spans without
            // the moved cells.
            RunList<int> trailing = GetTrailingSpans();
            trailing.RemoveRegion(source);
            RunList<int> bottom = GetBottomEdgeSpans();
            bottom.RemoveRegion(source);
            if (source.IsEntireRow)
            {
                spans.Overlay(bottom);
            }
            else if (source.IsEntireColumn)
            {
                spans.Overlay(trailing);
            }
            else
            {
                spans.Overlay(bottom);
                spans.Overlay(trailing);
            }
            if (copied | cleared)
            {
                ResetAll();
                resolvedFormats = null;
                store.resolvedFormats = null;
            }
            return copied | cleared;
        }

        /// <summary>
        /// Returns the whole-row layer as a single run from column 0 to int.MaxValue holding the
        /// open-ended last run's row segments, or an empty list when there is no such run.
        /// </summary>
        public RunList<int> GetTrailingSpans()
        {
            RunList<int> result = new RunList<int>(0, false);
            if (spans != null && spans.Count > 0)
            {
                RangeMap<int> values = new RangeMap<int>(0, false);
                TypedTextSpan<int> lastRun = spans[spans.Count - 1];
                if (lastRun.End == int.MaxValue)
                {
                    for (int i = 0; i < lastRun.Values.Count; i++)
                    {
                        TaggedSpan<int> segment = lastRun.Values[i];
                        values.AddRange(segment.Start, segment.Length, segment.Tag, true);
                    }
                    TypedTextSpan<int> run = new TypedTextSpan<int>(0, false);
                    run.Start = 0;
                    run.End = int.MaxValue;
                    run.Values = values;
                    result.Add(run, true);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the whole-column layer: for each run whose last segment is open-ended, a run
        /// over the same columns with one segment covering all rows in that style.
        /// </summary>
        public RunList<int> GetBottomEdgeSpans()
        {
            RunList<int> result = new RunList<int>(0, false);
            if (spans != null)
            {
                foreach (TypedTextSpan<int> item in spans)
                {
                    int count = item.Values.Count;
                    if (count > 0)
                    {
                        TaggedSpan<int> lastSegment = item.Values[count - 1];
                        if (lastSegment.End == int.MaxValue)
                        {
                            TypedTextSpan<int> run = new TypedTextSpan<int>(0, false);
                            run.Start = item.Start;
                            run.End = item.End;
                            run.Values = new RangeMap<int>(0, false);
                            run.Values.AddSegment(new TaggedSpan<int>
                            {
                                Start = 0,
                                End = int.MaxValue,
                                Tag = lastSegment.Tag
                            }, true);
                            result.Add(run, true);
                        }
                    }
                }
            }
            return result;
        }

        public void Compact()
        {
            if (spans != null)
            {
                spans.TrimExcess();
            }
        }

        /// <summary>
        /// Finds the named style shared by every column of every range: all GetOverlapStyle values
        /// must be equal and not -1, and the name comes from the first of the first
        /// DefaultStyleIndex named styles whose XfId equals that value. Returns null on any
        /// mismatch, with no ranges, or when no named style matches.
        /// </summary>
        public string GetRangeAddress(IEnumerable<CellRange4> ranges)
        {
            int common = -1;
            foreach (CellRange4 range in ranges)
            {
                // Columns stop at 16384, so whole-row ranges are checked only up to the column
                // limit.
                for (int column = range.Column; column < Math.Min(16384, range.Column + range.ColumnCount); column++)
                {
                    int id = GetOverlapStyle(range.Row, column, range.RowCount);
                    if (id == -1)
                    {
                        return null;
                    }
                    if (common != -1 && common != id)
                    {
                        return null;
                    }
                    common = id;
                }
            }
            if (common == -1)
            {
                return null;
            }
            for (int j = 0; j < Formats.DefaultStyleIndex; j++)
            {
                if (Formats.NamedStyles[j].XfId == common)
                {
                    return Formats.NamedStyles[j].Name;
                }
            }
            return null;
        }

        /// <summary>
        /// Common format over the cells of all ranges, starting from the style of the first range's
        /// top-left cell; unstyled cells take part as style 0. At least one range is needed because
        /// the first one is read.
        /// </summary>
        public CellFormat3 GetRangeStyles(IEnumerable<CellRange4> ranges)
        {
            List<CellRange4> list = ranges.ToList();
            IntervalList region = new IntervalList();
            foreach (CellRange4 item in list)
            {
                region.AddRegion(item);
            }
            int style = GetRowIndex(list[0].Row, list[0].Column);
            RunList<int> runs = GetCellsFor(region);
            return GetCommonFormat(style, runs);
        }

        /// <summary>
        /// Common format of the whole-row layer within ranges, starting from the whole-row style of
        /// the first range's row.
        /// </summary>
        public CellFormat3 GetRangeFormats(IEnumerable<CellRange4> ranges)
        {
            List<CellRange4> list = ranges.ToList();
            IntervalList region = new IntervalList();
            foreach (CellRange4 item in list)
            {
                region.AddRegion(item);
            }
            int style = GetColumnValues(list[0].Row);
            RunList<int> runs = GetTrailingSpans();
            runs.IntersectWithRanges(region);
            return GetCommonFormat(style, runs);
        }

        /// <summary>
        /// Common format of the whole-column layer within ranges, starting from the whole-column
        /// style of the first range's column.
        /// </summary>
        public CellFormat3 GetRangeValues(IEnumerable<CellRange4> ranges)
        {
            List<CellRange4> list = ranges.ToList();
            IntervalList region = new IntervalList();
            foreach (CellRange4 item in list)
            {
                region.AddRegion(item);
            }
            int style = GetRowValues(list[0].Column);
            RunList<int> runs = GetBottomEdgeSpans();
            runs.IntersectWithRanges(region);
            return GetCommonFormat(style, runs);
        }

        /// <summary>
        /// Starts from the full format of style and calls Subsumes with the full format of each
        /// other distinct style found in runs, stopping once no applied part is left. Each distinct
        /// style is compared only once.
        /// </summary>
        private CellFormat3 GetCommonFormat(int style, RunList<int> runs)
        {
            HashSet<int> others = new HashSet<int>();
            foreach (TypedTextSpan<int> run in runs)
            {
                foreach (TaggedSpan<int> segment in run.Values)
                {
                    if (segment.Tag != style)
                    {
                        others.Add(segment.Tag);
                    }
                }
            }
            CellFormat3 format = Formats.GetCellStyle(style);
            format.SetAllFeatures();
            foreach (int other in others)
            {
                CellFormat3 otherFormat = Formats.GetCellStyle(other);
                otherFormat.SetAllFeatures();
                format.Subsumes(otherFormat);
                if (format.AppliedFlags == 0)
                {
                    break;
                }
            }
            return format;
        }

        /// <summary>
        /// No ranges means no change at all, including no gridline change; otherwise the ranges are
        /// joined into one list before applying.
        /// </summary>
        public void SetRangeStyle(IEnumerable<CellRange4> ranges, CellFormat3 format, bool merge = true)
        {
            if (!ranges.Any())
            {
                return;
            }
            IntervalList region = new IntervalList();
            foreach (CellRange4 item in ranges)
            {
                region.AddRegion(item);
            }
            styleManager.SetGridlines(false, false);
            ApplyToRanges(region, format, merge, false);
        }

        /// <summary>
        /// Turns gridlines off, then applies format to every cell of ranges with the given merge
        /// and border settings.
        /// </summary>
        public void SetCellStyle(IntervalList ranges, CellFormat3 format, bool merge = true, bool keepBorders = false)
        {
            styleManager.SetGridlines(false, false);
            ApplyToRanges(ranges, format, merge, keepBorders);
        }

        /// <summary>
        /// Like SetCellStyle but always merges, keeps borders and leaves gridlines alone.
        /// </summary>
        public void SetCellFormat(IntervalList ranges, CellFormat3 format)
        {
            ApplyToRanges(ranges, format, true, true);
        }

        /// <summary>
        /// Builds every cell of ranges with its current style, 0 when unstyled, and applies format
        /// to them; the zero fill is what lets unstyled cells receive the format.
        /// </summary>
        private void ApplyToRanges(IntervalList ranges, CellFormat3 format, bool merge, bool keepBorders)
        {
            if (spans == null)
            {
                spans = new RunList<int>();
            }
            RunList<int> targets = new RunList<int>();
            targets.SetFromRanges(ranges, 0);
            RunList<int> existing = spans.Clone();
            existing.IntersectWithRanges(ranges);
            targets.Overlay(existing);
            ApplyFormatToRuns(format, targets, merge, keepBorders);
        }

        public void SetRangeText(IEnumerable<CellRange4> ranges, string styleName)
        {
            if (!ranges.Any())
            {
                return;
            }
            IntervalList region = new IntervalList();
            foreach (CellRange4 item in ranges)
            {
                region.AddRegion(item);
            }
            SetCellText(region, styleName);
        }

        /// <summary>
        /// Applies a named style to every cell of ranges, unstyled ones as 0, converting each
        /// distinct old style once through ApplyStyleFormat. Throws InvalidOperationException when
        /// the name is not in the style table. Afterwards the named record's BorderId and FillId,
        /// when not -1, are passed with the target ranges to the worksheet's AddStyleAt and
        /// AddHyperlinkAt.
        /// </summary>
        public void SetCellText(IntervalList ranges, string styleName)
        {
            if (spans == null)
            {
                spans = new RunList<int>();
            }
            RunList<int> existing = spans.Clone();
            RunList<int> targets = new RunList<int>();
            // Starting from a full zero fill before overlaying and limiting to ranges makes every
            // target cell present even when it has no style.
            targets.SetRegion(new CellRange4(0, 0, int.MaxValue, int.MaxValue), 0);
            targets.Overlay(existing);
            targets.IntersectWithRanges(ranges);
            if (!Formats.TryGetStyleFormat(styleName, out CellXfKey styleFormat, out int styleId))
            {
                throw new InvalidOperationException(Excel.Resources.ResourceStrings.ExceptionStyleApplyNameStyle2);
            }
            // The Hyperlink name swap only affects the FindNamedStyle lookup below, since the
            // style to apply was resolved above.
            if (styleName == "Hyperlink")
            {
                styleName = Formats.GetHyperlinkStyleName();
            }
            Dictionary<int, int> mapped = new Dictionary<int, int>();
            int count = targets.Count;
            for (int i = 0; i < count; i++)
            {
                TypedTextSpan<int> run = targets[i];
                for (int j = 0; j < run.Values.Count; j++)
                {
                    TaggedSpan<int> segment = run.Values[j];
                    int oldStyle = segment.Tag;
                    if (!mapped.TryGetValue(oldStyle, out int newStyle))
                    {
                        newStyle = Formats.ApplyStyleFormat(oldStyle, styleFormat, styleId);
                        mapped.Add(oldStyle, newStyle);
                    }
                    if (newStyle != oldStyle)
                    {
                        segment.Tag = newStyle;
                        run.Values[j] = segment;
                    }
                }
            }
            // Unlike ApplyFormatToRuns, unchanged segments stay in targets and are written back
            // with the same value.
            targets.RemoveEmpty();
            if (spans != null)
            {
                spans.Overlay(targets);
            }
            else
            {
                spans = targets;
            }
            FormatRecord record = Formats.FindNamedStyle(styleName, false);
            if (record.BorderId != -1)
            {
                Workbook.AddStyleAt(targets.ToRanges(), record.BorderId);
            }
            if (record.FillId != -1)
            {
                Workbook.AddHyperlinkAt(targets.ToRanges(), record.FillId);
            }
            resolvedFormats = null;
        }

        /// <summary>
        /// Queues a number format code for one cell. Moving to a different cell first commits the
        /// previous cell's queued format into pendingStyles, merging and without keeping borders;
        /// repeated calls for the same cell overwrite the code. Nothing reaches spans until
        /// SetAllVisible.
        /// </summary>
        public void SetRangeLabel(int row, int column, string formatCode)
        {
            if (pendingFormat == null)
            {
                pendingFormat = new CellFormat3();
            }
            else if (row != pendingRow || column != pendingColumn)
            {
                // Committing reads the previous cell's current style, pending first and then
                // spans, and stores a new index only when the format changes it.
                int current = GetPendingStyle(pendingRow, pendingColumn);
                int updated = Formats.ApplyStyleRecord(current, pendingFormat, true, false);
                if (updated != current)
                {
                    SetPendingStyle(pendingRow, pendingColumn, updated);
                }
                pendingFormat = new CellFormat3();
            }
            pendingFormat.FormatCode = formatCode;
            pendingFormat.AppliedFlags |= StyleParts.FormatCode;
            pendingRow = row;
            pendingColumn = column;
        }

        /// <summary>
        /// Queues a format for one cell; calls for the same cell merge into the queued format. The
        /// previous cell is committed using the merge and keepBorders values passed to this call.
        /// </summary>
        public void SetCellFormatWithFlags(int row, int column, CellFormat3 format, bool merge, bool keepBorders = false)
        {
            if (pendingFormat == null)
            {
                // Cloned so later changes to the caller's object do not alter the queue.
                pendingFormat = format.Clone();
            }
            else if (row == pendingRow && column == pendingColumn)
            {
                pendingFormat.Merge(format, merge);
            }
            else
            {
                int current = GetPendingStyle(pendingRow, pendingColumn);
                int updated = Formats.ApplyStyleRecord(current, pendingFormat, merge, keepBorders);
                if (updated != current)
                {
                    SetPendingStyle(pendingRow, pendingColumn, updated);
                }
                pendingFormat = format.Clone();
            }
            pendingRow = row;
            pendingColumn = column;
        }

        /// <summary>
        /// Style of a cell as queued edits see it: a committed pending style when one exists
        /// (stored values are 0 or more, -1 marks none), otherwise the value in spans.
        /// </summary>
        private int GetPendingStyle(int row, int column)
        {
            if (pendingStyles.Count != 0 && pendingStyles.TryGetValue(column, out RangeMap<int> map))
            {
                int style = map.ValueOr(row, -1);
                if (style >= 0)
                {
                    return style;
                }
            }
            return GetColumnIndex(row, column);
        }

        /// <summary>
        /// Writes one cell's committed style into its column's pending map, creating the map on
        /// first use.
        /// </summary>
        private void SetPendingStyle(int row, int column, int style)
        {
            if (pendingStyles.TryGetValue(column, out RangeMap<int> map))
            {
                map.AssignAt(row, 1, style);
                return;
            }
            RangeMap<int> created = new RangeMap<int>(0, false);
            created.SetPoint(row, style, true);
            pendingStyles.Add(column, created);
        }

        /// <summary>
        /// Writes one style over a rectangle directly into spans, bypassing the pending queue; it
        /// clears resolvedFormats but not the format cache.
        /// </summary>
        public void SetBlockValue(int row, int column, int rowCount, int columnCount, int style)
        {
            if (spans == null)
            {
                spans = new RunList<int>();
            }
            spans.SetRegion(new CellRange4(row, column, rowCount, columnCount), style);
            resolvedFormats = null;
        }

        /// <summary>
        /// Commits the last queued cell format and overlays every pending style onto spans. Call it
        /// after a series of SetCellFormatWithFlags or SetRangeLabel calls, since until then spans
        /// and the lookups built on it do not see those edits. merge is used for the last commit.
        /// </summary>
        public void SetAllVisible(bool merge = true)
        {
            if (pendingFormat != null)
            {
                int current = GetPendingStyle(pendingRow, pendingColumn);
                int updated = Formats.ApplyStyleRecord(current, pendingFormat, merge, false);
                if (updated != current)
                {
                    SetPendingStyle(pendingRow, pendingColumn, updated);
                }
            }
            if (pendingStyles.Count != 0)
            {
                FlushPending(merge);
            }
            pendingRow = -1;
            pendingColumn = -1;
            pendingFormat = null;
        }

        /// <summary>
        /// Overlays the pending columns onto spans, or takes them as spans when none exist, then
        /// empties the queue and drops both caches.
        /// </summary>
        private void FlushPending(bool merge = true)
        {
            RunList<int> runs = BuildPendingRuns();
            if (spans == null)
            {
                spans = runs;
            }
            else
            {
                spans.Overlay(runs);
            }
            pendingStyles.Clear();
            ResetAll();
            resolvedFormats = null;
        }

        /// <summary>
        /// Turns each non-empty pending column map into a one-column run. Columns are sorted first
        /// so runs are added in ascending column order, which the lookups over spans depend on.
        /// </summary>
        private RunList<int> BuildPendingRuns()
        {
            RunList<int> result = new RunList<int>();
            List<int> columns = pendingStyles.Keys.ToList();
            columns.Sort();
            foreach (int column in columns)
            {
                RangeMap<int> map = pendingStyles[column];
                if (map.Count != 0)
                {
                    TypedTextSpan<int> run = new TypedTextSpan<int>(0, false);
                    run.SetBounds(column, column + 1);
                    // The run holds the pending map object itself rather than a copy of it.
                    run.Values = map;
                    result.Add(run, false);
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces each style in runs with the result of ApplyStyleRecord on it, computing each
        /// distinct old style once, then overlays the changed cells onto spans. Segments whose
        /// style is unchanged are removed first, so the overlay writes only real changes. Example:
        /// 500 segments sharing style 3 cause a single ApplyStyleRecord call.
        /// </summary>
        private void ApplyFormatToRuns(CellFormat3 format, RunList<int> runs, bool merge, bool keepBorders = false)
        {
            if (runs.IsEmpty)
            {
                return;
            }
            Dictionary<int, int> mapped = new Dictionary<int, int>();
            // Backward loops let segments and runs be removed while iterating.
            for (int index = runs.Count - 1; index >= 0; index--)
            {
                TypedTextSpan<int> run = runs[index];
                for (int segmentIndex = run.Values.Count - 1; segmentIndex >= 0; segmentIndex--)
                {
                    TaggedSpan<int> segment = run.Values[segmentIndex];
                    int oldStyle = segment.Tag;
                    if (!mapped.TryGetValue(oldStyle, out int newStyle))
                    {
                        newStyle = Formats.ApplyStyleRecord(oldStyle, format, merge, keepBorders);
                        mapped.Add(oldStyle, newStyle);
                    }
                    if (newStyle == oldStyle)
                    {
                        run.Values.RemoveSlots(segmentIndex, 1);
                    }
                    else
                    {
                        segment.Tag = newStyle;
                        run.Values[segmentIndex] = segment;
                    }
                }
                if (run.Values.Count == 0)
                {
                    runs.RemoveRuns(index, 1);
                }
            }
            runs.RemoveEmpty();
            if (spans != null)
            {
                spans.Overlay(runs);
            }
            else
            {
                spans = runs;
            }
            resolvedFormats = null;
        }

        /// <summary>
        /// Applies one border set to each range separately; a set with no edge flags changes
        /// nothing.
        /// </summary>
        public void SetRangeValues(IEnumerable<CellRange4> ranges, CellBorders borders, bool merge = true, bool updateNeighbors = true)
        {
            if (borders.EdgeFlags == 0)
            {
                return;
            }
            foreach (CellRange4 range in ranges)
            {
                SetRangeValue(range, borders, merge, updateNeighbors);
            }
        }

        /// <summary>
        /// Selects the edges one piece of a bordered range needs. Outer sides come from Left,
        /// Right, Top and Bottom; sides facing other pieces take VerticalBorder or
        /// HorizontalBorder. Diagonals go to every piece. Example: LeftTop takes Left and Top, plus
        /// Vertical as its right and Horizontal as its bottom. AllOutSide returns a clone of the
        /// whole set.
        /// </summary>
        private CellBorders GetAnchorBorders(CellBorders borders, AnchorPosition position)
        {
            CellBorders result = new CellBorders();
            if ((borders.EdgeFlags & BorderEdges.Diagonal) == BorderEdges.Diagonal)
            {
                result.DiagonalBorder = borders.DiagonalBorder;
                result.EdgeFlags |= BorderEdges.Diagonal;
            }
            if ((borders.EdgeFlags & BorderEdges.DiagonalDown) == BorderEdges.DiagonalDown)
            {
                result.DiagonalDown = borders.DiagonalDown;
                result.EdgeFlags |= BorderEdges.DiagonalDown;
            }
            if ((borders.EdgeFlags & BorderEdges.DiagonalUp) == BorderEdges.DiagonalUp)
            {
                result.DiagonalUp = borders.DiagonalUp;
                result.EdgeFlags |= BorderEdges.DiagonalUp;
            }
            bool hasLeft = (borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left;
            bool hasRight = (borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right;
            bool hasTop = (borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top;
            bool hasBottom = (borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom;
            bool hasVertical = (borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical;
            bool hasHorizontal = (borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal;
            // Left, Center and Right are pieces of a one-row range, so each keeps both Top and
            // Bottom; Top, Middle and Bottom are pieces of a one-column range and keep both Left
            // and Right.
            switch (position)
            {
                case AnchorPosition.LeftTop:
                    if (hasLeft)
                    {
                        result.LeftBorder = borders.LeftBorder;
                        result.EdgeFlags |= BorderEdges.Left;
                    }
                    if (hasTop)
                    {
                        result.TopBorder = borders.TopBorder;
                        result.EdgeFlags |= BorderEdges.Top;
                    }
                    if (hasVertical)
                    {
                        result.RightBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Right;
                    }
                    if (hasHorizontal)
                    {
                        result.BottomBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Bottom;
                    }
                    break;
                case AnchorPosition.LeftMiddle:
                    if (hasLeft)
                    {
                        result.LeftBorder = borders.LeftBorder;
                        result.EdgeFlags |= BorderEdges.Left;
                    }
                    if (hasHorizontal)
                    {
                        result.TopBorder = borders.HorizontalBorder;
                        result.BottomBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Top | BorderEdges.Bottom;
                    }
                    if (hasVertical)
                    {
                        result.RightBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Right;
                    }
                    break;
                case AnchorPosition.LeftBottom:
                    if (hasLeft)
                    {
                        result.LeftBorder = borders.LeftBorder;
                        result.EdgeFlags |= BorderEdges.Left;
                    }
                    if (hasBottom)
                    {
                        result.BottomBorder = borders.BottomBorder;
                        result.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (hasVertical)
                    {
                        result.RightBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Right;
                    }
                    if (hasHorizontal)
                    {
                        result.TopBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Top;
                    }
                    break;
                case AnchorPosition.CenterTop:
                    if (hasTop)
                    {
                        result.TopBorder = borders.TopBorder;
                        result.EdgeFlags |= BorderEdges.Top;
                    }
                    if (hasVertical)
                    {
                        result.LeftBorder = borders.VerticalBorder;
                        result.RightBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
                    }
                    if (hasHorizontal)
                    {
                        result.BottomBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Bottom;
                    }
                    break;
                case AnchorPosition.CenterMiddel:
                    if (hasVertical)
                    {
                        result.LeftBorder = borders.VerticalBorder;
                        result.RightBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
                    }
                    if (hasHorizontal)
                    {
                        result.TopBorder = borders.HorizontalBorder;
                        result.BottomBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Top | BorderEdges.Bottom;
                    }
                    break;
                case AnchorPosition.CenterBottom:
                    if (hasBottom)
                    {
                        result.BottomBorder = borders.BottomBorder;
                        result.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (hasVertical)
                    {
                        result.LeftBorder = borders.VerticalBorder;
                        result.RightBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
                    }
                    if (hasHorizontal)
                    {
                        result.TopBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Top;
                    }
                    break;
                case AnchorPosition.RightTop:
                    if (hasRight)
                    {
                        result.RightBorder = borders.RightBorder;
                        result.EdgeFlags |= BorderEdges.Right;
                    }
                    if (hasTop)
                    {
                        result.TopBorder = borders.TopBorder;
                        result.EdgeFlags |= BorderEdges.Top;
                    }
                    if (hasVertical)
                    {
                        result.LeftBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Left;
                    }
                    if (hasHorizontal)
                    {
                        result.BottomBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Bottom;
                    }
                    break;
                case AnchorPosition.RightMiddle:
                    if (hasRight)
                    {
                        result.RightBorder = borders.RightBorder;
                        result.EdgeFlags |= BorderEdges.Right;
                    }
                    if (hasHorizontal)
                    {
                        result.TopBorder = borders.HorizontalBorder;
                        result.BottomBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Top | BorderEdges.Bottom;
                    }
                    if (hasVertical)
                    {
                        result.LeftBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Left;
                    }
                    break;
                case AnchorPosition.RightBottom:
                    if (hasRight)
                    {
                        result.RightBorder = borders.RightBorder;
                        result.EdgeFlags |= BorderEdges.Right;
                    }
                    if (hasBottom)
                    {
                        result.BottomBorder = borders.BottomBorder;
                        result.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (hasVertical)
                    {
                        result.LeftBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Left;
                    }
                    if (hasHorizontal)
                    {
                        result.TopBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Top;
                    }
                    break;
                case AnchorPosition.Left:
                    if (hasLeft)
                    {
                        result.LeftBorder = borders.LeftBorder;
                        result.EdgeFlags |= BorderEdges.Left;
                    }
                    if (hasTop)
                    {
                        result.TopBorder = borders.TopBorder;
                        result.EdgeFlags |= BorderEdges.Top;
                    }
                    if (hasBottom)
                    {
                        result.BottomBorder = borders.BottomBorder;
                        result.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (hasVertical)
                    {
                        result.RightBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Right;
                    }
                    break;
                case AnchorPosition.Center:
                    if (hasTop)
                    {
                        result.TopBorder = borders.TopBorder;
                        result.EdgeFlags |= BorderEdges.Top;
                    }
                    if (hasBottom)
                    {
                        result.BottomBorder = borders.BottomBorder;
                        result.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (hasVertical)
                    {
                        result.LeftBorder = borders.VerticalBorder;
                        result.RightBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
                    }
                    break;
                case AnchorPosition.Right:
                    if (hasRight)
                    {
                        result.RightBorder = borders.RightBorder;
                        result.EdgeFlags |= BorderEdges.Right;
                    }
                    if (hasTop)
                    {
                        result.TopBorder = borders.TopBorder;
                        result.EdgeFlags |= BorderEdges.Top;
                    }
                    if (hasBottom)
                    {
                        result.BottomBorder = borders.BottomBorder;
                        result.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (hasVertical)
                    {
                        result.LeftBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Left;
                    }
                    break;
                case AnchorPosition.Top:
                    if (hasTop)
                    {
                        result.TopBorder = borders.TopBorder;
                        result.EdgeFlags |= BorderEdges.Top;
                    }
                    if (hasLeft)
                    {
                        result.LeftBorder = borders.LeftBorder;
                        result.EdgeFlags |= BorderEdges.Left;
                    }
                    if (hasRight)
                    {
                        result.RightBorder = borders.RightBorder;
                        result.EdgeFlags |= BorderEdges.Right;
                    }
                    if (hasHorizontal)
                    {
                        result.BottomBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Bottom;
                    }
                    break;
                case AnchorPosition.Middle:
                    if (hasLeft)
                    {
                        result.LeftBorder = borders.LeftBorder;
                        result.EdgeFlags |= BorderEdges.Left;
                    }
                    if (hasRight)
                    {
                        result.RightBorder = borders.RightBorder;
                        result.EdgeFlags |= BorderEdges.Right;
                    }
                    if (hasHorizontal)
                    {
                        result.TopBorder = borders.HorizontalBorder;
                        result.BottomBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Top | BorderEdges.Bottom;
                    }
                    break;
                case AnchorPosition.Bottom:
                    if (hasBottom)
                    {
                        result.BottomBorder = borders.BottomBorder;
                        result.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (hasLeft)
                    {
                        result.LeftBorder = borders.LeftBorder;
                        result.EdgeFlags |= BorderEdges.Left;
                    }
                    if (hasRight)
                    {
                        result.RightBorder = borders.RightBorder;
                        result.EdgeFlags |= BorderEdges.Right;
                    }
                    if (hasHorizontal)
                    {
                        result.TopBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Top;
                    }
                    break;
                case AnchorPosition.LeftRight:
                    if (hasBottom)
                    {
                        result.BottomBorder = borders.BottomBorder;
                        result.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (hasTop)
                    {
                        result.TopBorder = borders.TopBorder;
                        result.EdgeFlags |= BorderEdges.Top;
                    }
                    if (hasLeft)
                    {
                        result.LeftBorder = borders.LeftBorder;
                        result.EdgeFlags |= BorderEdges.Left;
                    }
                    if (hasRight)
                    {
                        result.RightBorder = borders.RightBorder;
                        result.EdgeFlags |= BorderEdges.Right;
                    }
                    if (hasVertical)
                    {
                        result.LeftBorder = borders.VerticalBorder;
                        result.RightBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
                    }
                    break;
                case AnchorPosition.TopBottom:
                    if (hasTop)
                    {
                        result.TopBorder = borders.TopBorder;
                        result.EdgeFlags |= BorderEdges.Top;
                    }
                    if (hasBottom)
                    {
                        result.BottomBorder = borders.BottomBorder;
                        result.EdgeFlags |= BorderEdges.Bottom;
                    }
                    if (hasLeft)
                    {
                        result.LeftBorder = borders.LeftBorder;
                        result.EdgeFlags |= BorderEdges.Left;
                    }
                    if (hasRight)
                    {
                        result.RightBorder = borders.RightBorder;
                        result.EdgeFlags |= BorderEdges.Right;
                    }
                    if (hasHorizontal)
                    {
                        result.TopBorder = borders.HorizontalBorder;
                        result.BottomBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
                    }
                    break;
                case AnchorPosition.AllInside:
                    if (hasHorizontal)
                    {
                        result.TopBorder = borders.HorizontalBorder;
                        result.BottomBorder = borders.HorizontalBorder;
                        result.EdgeFlags |= BorderEdges.Top | BorderEdges.Bottom;
                    }
                    if (hasVertical)
                    {
                        result.LeftBorder = borders.VerticalBorder;
                        result.RightBorder = borders.VerticalBorder;
                        result.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
                    }
                    break;
                case AnchorPosition.AllOutSide:
                    result = borders.Clone();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Rectangle covered by one piece of range; ends are exclusive, so EndRow - 1 is the last
        /// row. Example: rows 0–4 (count 5) and columns 0–2 (count 3): LeftMiddle is rows 1–3 of
        /// column 0, CenterMiddel is rows 1–3 of column 1, RightBottom is row 4, column 2.
        /// LeftRight, TopBottom, AllInside and AllOutSide give the range unchanged.
        /// </summary>
        private CellRange4 GetAnchorRange(CellRange4 range, AnchorPosition position)
        {
            CellRange4 result = default(CellRange4);
            switch (position)
            {
                case AnchorPosition.LeftTop:
                    result.Row = range.Row;
                    result.Column = range.Column;
                    result.RowCount = 1;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.LeftMiddle:
                    result.Row = range.Row + 1;
                    result.Column = range.Column;
                    result.RowCount = range.RowCount - 2;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.LeftBottom:
                    result.Row = range.EndRow - 1;
                    result.Column = range.Column;
                    result.RowCount = 1;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.CenterTop:
                    result.Row = range.Row;
                    result.Column = range.Column + 1;
                    result.RowCount = 1;
                    result.ColumnCount = range.ColumnCount - 2;
                    break;
                case AnchorPosition.CenterMiddel:
                    result.Row = range.Row + 1;
                    result.Column = range.Column + 1;
                    result.RowCount = range.RowCount - 2;
                    result.ColumnCount = range.ColumnCount - 2;
                    break;
                case AnchorPosition.CenterBottom:
                    result.Row = range.EndRow - 1;
                    result.Column = range.Column + 1;
                    result.RowCount = 1;
                    result.ColumnCount = range.ColumnCount - 2;
                    break;
                case AnchorPosition.RightTop:
                    result.Row = range.Row;
                    result.Column = range.EndColumn - 1;
                    result.RowCount = 1;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.RightMiddle:
                    result.Row = range.Row + 1;
                    result.Column = range.EndColumn - 1;
                    result.RowCount = range.RowCount - 2;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.RightBottom:
                    result.Row = range.EndRow - 1;
                    result.Column = range.EndColumn - 1;
                    result.RowCount = 1;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.Left:
                    result.Row = range.Row;
                    result.Column = range.Column;
                    result.RowCount = range.RowCount;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.Center:
                    result.Row = range.Row;
                    result.Column = range.Column + 1;
                    result.RowCount = range.RowCount;
                    result.ColumnCount = range.ColumnCount - 2;
                    break;
                case AnchorPosition.Right:
                    result.Row = range.Row;
                    result.Column = range.EndColumn - 1;
                    result.RowCount = range.RowCount;
                    result.ColumnCount = 1;
                    break;
                case AnchorPosition.Top:
                    result.Row = range.Row;
                    result.Column = range.Column;
                    result.RowCount = 1;
                    result.ColumnCount = range.ColumnCount;
                    break;
                case AnchorPosition.Middle:
                    result.Row = range.Row + 1;
                    result.Column = range.Column;
                    result.RowCount = range.RowCount - 2;
                    result.ColumnCount = range.ColumnCount;
                    break;
                case AnchorPosition.Bottom:
                    result.Row = range.EndRow - 1;
                    result.Column = range.Column;
                    result.RowCount = 1;
                    result.ColumnCount = range.ColumnCount;
                    break;
                case AnchorPosition.LeftRight:
                case AnchorPosition.TopBottom:
                case AnchorPosition.AllInside:
                case AnchorPosition.AllOutSide:
                    result = range;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Borders one cell through the pending queue, so the change lands in spans only after
        /// SetAllVisible.
        /// </summary>
        public void SetCellValueWithFlags(int row, int column, CellBorders borders, bool merge = true, bool updateNeighbors = true)
        {
            ApplyCellBorder(row, column, AnchorPosition.AllOutSide, borders, merge, updateNeighbors);
        }

        /// <summary>
        /// Queues a border-only format for the cell and, with updateNeighbors, clears differing
        /// facing edges of the four neighbors through the pending queue. A set with no edge flags
        /// does nothing.
        /// </summary>
        private void ApplyCellBorder(int row, int column, AnchorPosition position, CellBorders borders, bool merge, bool updateNeighbors)
        {
            if (borders.EdgeFlags == 0)
            {
                return;
            }
            CellFormat3 format = new CellFormat3();
            format.Border = borders;
            format.ResetDefaults();
            SetCellFormatWithFlags(row, column, format, merge, false);
            if (updateNeighbors)
            {
                SetCellValueAt(row, column, borders);
            }
        }

        /// <summary>
        /// Applies one piece's edges directly to spans through SetRangeStyle, which also turns off
        /// gridlines. With updateNeighbors the cells just outside the whole range are checked
        /// against the full border set. A piece with no selected edges changes nothing, not even
        /// the neighbors.
        /// </summary>
        private void ApplyAnchorBorder(CellRange4 range, AnchorPosition position, CellBorders borders, bool merge, bool updateNeighbors)
        {
            CellBorders part = GetAnchorBorders(borders, position);
            if (part.EdgeFlags == 0)
            {
                return;
            }
            CellRange4 target = GetAnchorRange(range, position);
            CellFormat3 format = new CellFormat3();
            format.Border = part;
            format.ResetDefaults();
            SetRangeStyle(new List<CellRange4> { target }, format, merge);
            if (updateNeighbors)
            {
                UpdateAdjacentBorders(range, borders);
            }
        }

        /// <summary>
        /// Splits range into up to nine pieces by its row and column counts (1, 2 or more of each)
        /// and applies each piece's border selection. Example: a 3 by 4 range gives LeftTop 1x1,
        /// CenterTop 1x2, RightTop 1x1 and the same three pieces for the middle and bottom rows. A
        /// 2 by 2 range uses the four corners, and a single cell uses AllOutSide.
        /// </summary>
        public void SetRangeValue(CellRange4 range, CellBorders borders, bool merge = true, bool updateNeighbors = true)
        {
            // For a range with int.MaxValue rows the horizontal border is also used as Top and
            // Bottom; with int.MaxValue columns, Vertical also becomes Right. These changes are
            // made on the borders object passed in.
            if (range.RowCount == int.MaxValue && (borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal)
            {
                borders.TopBorder = borders.BottomBorder = borders.HorizontalBorder;
                borders.EdgeFlags |= BorderEdges.Top | BorderEdges.Bottom;
            }
            if (range.ColumnCount == int.MaxValue && (borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical)
            {
                borders.RightBorder = borders.VerticalBorder;
                borders.EdgeFlags |= BorderEdges.Right;
            }
            if (range.RowCount == 1)
            {
                if (range.ColumnCount == 1)
                {
                    ApplyAnchorBorder(range, AnchorPosition.AllOutSide, borders, merge, updateNeighbors);
                    return;
                }
                if (range.ColumnCount == 2)
                {
                    ApplyAnchorBorder(range, AnchorPosition.Left, borders, merge, updateNeighbors);
                    ApplyAnchorBorder(range, AnchorPosition.Right, borders, merge, updateNeighbors);
                    return;
                }
                ApplyAnchorBorder(range, AnchorPosition.Left, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.Center, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.Right, borders, merge, updateNeighbors);
                return;
            }
            if (range.RowCount == 2)
            {
                if (range.ColumnCount == 1)
                {
                    ApplyAnchorBorder(range, AnchorPosition.Top, borders, merge, updateNeighbors);
                    ApplyAnchorBorder(range, AnchorPosition.Bottom, borders, merge, updateNeighbors);
                    return;
                }
                if (range.ColumnCount == 2)
                {
                    ApplyAnchorBorder(range, AnchorPosition.LeftTop, borders, merge, updateNeighbors);
                    ApplyAnchorBorder(range, AnchorPosition.RightTop, borders, merge, updateNeighbors);
                    ApplyAnchorBorder(range, AnchorPosition.LeftBottom, borders, merge, updateNeighbors);
                    ApplyAnchorBorder(range, AnchorPosition.RightBottom, borders, merge, updateNeighbors);
                    return;
                }
                ApplyAnchorBorder(range, AnchorPosition.LeftTop, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.CenterTop, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.RightTop, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.LeftBottom, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.CenterBottom, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.RightBottom, borders, merge, updateNeighbors);
                return;
            }
            // Ranges with three or more rows are handled from here; a whole-column range has
            // int.MaxValue rows and lands in these branches.
            if (range.ColumnCount == 1)
            {
                ApplyAnchorBorder(range, AnchorPosition.Top, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.Middle, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.Bottom, borders, merge, updateNeighbors);
                return;
            }
            if (range.ColumnCount == 2)
            {
                ApplyAnchorBorder(range, AnchorPosition.LeftTop, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.RightTop, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.LeftMiddle, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.RightMiddle, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.LeftBottom, borders, merge, updateNeighbors);
                ApplyAnchorBorder(range, AnchorPosition.RightBottom, borders, merge, updateNeighbors);
                return;
            }
            ApplyAnchorBorder(range, AnchorPosition.LeftTop, borders, merge, updateNeighbors);
            ApplyAnchorBorder(range, AnchorPosition.CenterTop, borders, merge, updateNeighbors);
            ApplyAnchorBorder(range, AnchorPosition.RightTop, borders, merge, updateNeighbors);
            ApplyAnchorBorder(range, AnchorPosition.LeftMiddle, borders, merge, updateNeighbors);
            ApplyAnchorBorder(range, AnchorPosition.CenterMiddel, borders, merge, updateNeighbors);
            ApplyAnchorBorder(range, AnchorPosition.RightMiddle, borders, merge, updateNeighbors);
            ApplyAnchorBorder(range, AnchorPosition.LeftBottom, borders, merge, updateNeighbors);
            ApplyAnchorBorder(range, AnchorPosition.CenterBottom, borders, merge, updateNeighbors);
            ApplyAnchorBorder(range, AnchorPosition.RightBottom, borders, merge, updateNeighbors);
        }

        /// <summary>
        /// For each flagged side, compares the new edge, after NormalizeBorderSide, with the facing
        /// edge of the adjacent cell read through the pending queue. When they differ, that facing
        /// edge is overwritten with an edge whose features are all marked set, and the result is
        /// queued. Neighbor styles whose index does not change are not queued.
        /// </summary>
        public void SetCellValueAt(int row, int column, CellBorders borders)
        {
            if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left && column > 0)
            {
                CellBorders clear = new CellBorders();
                clear.EdgeFlags = BorderEdges.Right;
                clear.RightBorder.SetAllFeatures();
                int neighborStyle = GetPendingStyle(row, column - 1);
                BorderEdge neighborEdge = GetCellBorders(neighborStyle).RightBorder;
                BorderEdge edge = borders.LeftBorder.Clone();
                Formats.NormalizeBorderSide(ref edge);
                if (!edge.CompareValues(neighborEdge, false))
                {
                    int updated = Formats.ApplyBorderToCell(neighborStyle, clear, true, false);
                    if (updated != neighborStyle)
                    {
                        SetPendingStyle(row, column - 1, updated);
                    }
                }
            }
            // The upper bound keeps column + 1 below int.MaxValue; the Bottom check does the same
            // for row + 1.
            if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right && column >= 0 && column < 2147483646)
            {
                CellBorders clear = new CellBorders();
                clear.EdgeFlags = BorderEdges.Left;
                clear.LeftBorder.SetAllFeatures();
                int neighborStyle = GetPendingStyle(row, column + 1);
                BorderEdge neighborEdge = GetCellBorders(neighborStyle).LeftBorder;
                BorderEdge edge = borders.RightBorder.Clone();
                Formats.NormalizeBorderSide(ref edge);
                if (!edge.CompareValues(neighborEdge, false))
                {
                    int updated = Formats.ApplyBorderToCell(neighborStyle, clear, true, false);
                    if (updated != neighborStyle)
                    {
                        SetPendingStyle(row, column + 1, updated);
                    }
                }
            }
            if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top && row > 0)
            {
                CellBorders clear = new CellBorders();
                clear.EdgeFlags = BorderEdges.Bottom;
                clear.BottomBorder.SetAllFeatures();
                int neighborStyle = GetPendingStyle(row - 1, column);
                BorderEdge neighborEdge = GetCellBorders(neighborStyle).BottomBorder;
                BorderEdge edge = borders.TopBorder.Clone();
                Formats.NormalizeBorderSide(ref edge);
                if (!edge.CompareValues(neighborEdge, false))
                {
                    int updated = Formats.ApplyBorderToCell(neighborStyle, clear, true, false);
                    if (updated != neighborStyle)
                    {
                        SetPendingStyle(row - 1, column, updated);
                    }
                }
            }
            if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom && row >= 0 && row < 2147483646)
            {
                CellBorders clear = new CellBorders();
                clear.EdgeFlags = BorderEdges.Top;
                clear.TopBorder.SetAllFeatures();
                int neighborStyle = GetPendingStyle(row + 1, column);
                BorderEdge neighborEdge = GetCellBorders(neighborStyle).TopBorder;
                BorderEdge edge = borders.BottomBorder.Clone();
                Formats.NormalizeBorderSide(ref edge);
                if (!edge.Equals(neighborEdge))
                {
                    int updated = Formats.ApplyBorderToCell(neighborStyle, clear, true, false);
                    if (updated != neighborStyle)
                    {
                        SetPendingStyle(row + 1, column, updated);
                    }
                }
            }
        }

        /// <summary>
        /// Border set of a style, cloned so callers can change it without touching the style
        /// table's entry.
        /// </summary>
        private CellBorders GetCellBorders(int style)
        {
            int borderId = Formats.CellXfs[style].GetBorderId(Formats);
            return Formats.ColumnStyles2[borderId].Clone();
        }

        /// <summary>
        /// Range version of the neighbor update: for each flagged side, the one-cell-deep strip
        /// just outside range goes to UpdateAdjacentEdge with the facing side. Left and Top need a
        /// positive start; Right and Bottom need an end below int.MaxValue, so ranges reaching
        /// int.MaxValue skip them.
        /// </summary>
        private void UpdateAdjacentBorders(CellRange4 range, CellBorders borders)
        {
            if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left && range.Column > 0)
            {
                CellRange4 neighbor = default(CellRange4);
                neighbor.Row = range.Row;
                neighbor.RowCount = range.RowCount;
                neighbor.Column = range.Column - 1;
                neighbor.ColumnCount = 1;
                UpdateAdjacentEdge(neighbor, BorderEdges.Right, borders.LeftBorder);
            }
            if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right && range.Column >= 0 && range.EndColumn < int.MaxValue)
            {
                CellRange4 neighbor = default(CellRange4);
                neighbor.Row = range.Row;
                neighbor.RowCount = range.RowCount;
                neighbor.Column = range.EndColumn;
                neighbor.ColumnCount = 1;
                UpdateAdjacentEdge(neighbor, BorderEdges.Left, borders.RightBorder);
            }
            if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top && range.Row > 0)
            {
                CellRange4 neighbor = default(CellRange4);
                neighbor.Column = range.Column;
                neighbor.ColumnCount = range.ColumnCount;
                neighbor.Row = range.Row - 1;
                neighbor.RowCount = 1;
                UpdateAdjacentEdge(neighbor, BorderEdges.Bottom, borders.TopBorder);
            }
            if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom && range.Row >= 0 && range.EndRow < int.MaxValue)
            {
                CellRange4 neighbor = default(CellRange4);
                neighbor.Column = range.Column;
                neighbor.ColumnCount = range.ColumnCount;
                neighbor.Row = range.EndRow;
                neighbor.RowCount = 1;
                UpdateAdjacentEdge(neighbor, BorderEdges.Top, borders.BottomBorder);
            }
        }

        /// <summary>
        /// Limits a copy of spans to the strip and returns when it holds nothing or no cell's
        /// facing edge differs from edge. Otherwise each distinct style gets its facing side
        /// replaced by that side from the border of the StyleFormats entry chosen by the style's
        /// NumFormatId, marked fully applied; unchanged segments are dropped and the rest overlaid
        /// onto spans.
        /// </summary>
        private void UpdateAdjacentEdge(CellRange4 range, BorderEdges side, BorderEdge edge)
        {
            RunList<int> runs = CloneSpans();
            runs.RemoveRegion(range);
            if (runs.IsEmpty || !NeedsEdgeUpdate(runs, side, edge.Clone()))
            {
                return;
            }
            Dictionary<int, int> mapped = new Dictionary<int, int>();
            for (int index = runs.Count - 1; index >= 0; index--)
            {
                TypedTextSpan<int> run = runs[index];
                for (int segmentIndex = run.Values.Count - 1; segmentIndex >= 0; segmentIndex--)
                {
                    TaggedSpan<int> segment = run.Values[segmentIndex];
                    int oldStyle = segment.Tag;
                    if (!mapped.TryGetValue(oldStyle, out int newStyle))
                    {
                        CellStyleKey key = Formats.CellXfs[oldStyle];
                        int borderId = Formats.StyleFormats[key.NumFormatId].BorderId;
                        CellBorders existing = Formats.ColumnStyles2[borderId].Clone();
                        CellFormat3 format = new CellFormat3();
                        format.Border = new CellBorders();
                        format.AppliedFlags = StyleParts.Border;
                        format.Border.EdgeFlags = side;
                        switch (side)
                        {
                            case BorderEdges.Left:
                                existing.LeftBorder.SetAllFeatures();
                                format.Border.LeftBorder = existing.LeftBorder;
                                break;
                            case BorderEdges.Right:
                                existing.RightBorder.SetAllFeatures();
                                format.Border.RightBorder = existing.RightBorder;
                                break;
                            case BorderEdges.Top:
                                existing.TopBorder.SetAllFeatures();
                                format.Border.TopBorder = existing.TopBorder;
                                break;
                            case BorderEdges.Bottom:
                                existing.BottomBorder.SetAllFeatures();
                                format.Border.BottomBorder = existing.BottomBorder;
                                break;
                            // Only single sides are handled; any other value leaves the method
                            // without writing.
                            default:
                                return;
                        }
                        newStyle = Formats.ApplyStyleRecord(oldStyle, format, true, false);
                        mapped.Add(oldStyle, newStyle);
                    }
                    if (newStyle == oldStyle)
                    {
                        run.Values.RemoveSlots(segmentIndex, 1);
                    }
                    else
                    {
                        segment.Tag = newStyle;
                        run.Values[segmentIndex] = segment;
                    }
                }
                if (run.Values.Count == 0)
                {
                    runs.RemoveRuns(index, 1);
                }
            }
            runs.RemoveEmpty();
            if (spans != null)
            {
                spans.Overlay(runs);
            }
            else
            {
                spans = runs;
            }
            resolvedFormats = null;
        }

        /// <summary>
        /// True as soon as one cell in runs has a facing edge that differs from edge after
        /// normalization; the scan runs from the back.
        /// </summary>
        private bool NeedsEdgeUpdate(RunList<int> runs, BorderEdges side, BorderEdge edge)
        {
            for (int index = runs.Count - 1; index >= 0; index--)
            {
                TypedTextSpan<int> run = runs[index];
                for (int segmentIndex = run.Values.Count - 1; segmentIndex >= 0; segmentIndex--)
                {
                    int style = run.Values[segmentIndex].Tag;
                    CellBorders existing = GetCellBorders(style);
                    BorderEdge current = default(BorderEdge);
                    switch (side)
                    {
                        case BorderEdges.Left:
                            current = existing.LeftBorder;
                            break;
                        case BorderEdges.Right:
                            current = existing.RightBorder;
                            break;
                        case BorderEdges.Top:
                            current = existing.TopBorder;
                            break;
                        case BorderEdges.Bottom:
                            current = existing.BottomBorder;
                            break;
                    }
                    Formats.NormalizeBorderSide(ref edge);
                    if (!edge.CompareValues(current, false))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Stored style at a cell through spans.GetValue, 0 when nothing is stored; GetPendingStyle
        /// falls back to this.
        /// </summary>
        public int GetColumnIndex(int row, int column)
        {
            if (spans == null || spans.IsEmpty)
            {
                return 0;
            }
            return spans.GetValue(row, column);
        }

        /// <summary>
        /// Builds a style by applying format onto style 0 and writes it to one cell, replacing the
        /// cell's previous style instead of merging with it. Gridlines are turned off first.
        /// </summary>
        public void SetCellFormatAt(int row, int column, CellFormat3 format)
        {
            styleManager.SetGridlines(false, false);
            int style = Formats.ApplyStyleRecord(0, format, true, false);
            if (spans == null)
            {
                spans = new RunList<int>();
            }
            spans.SetRegion(new CellRange4(row, column, 1, 1), style);
            resolvedFormats = null;
        }

        /// <summary>
        /// Writes a known style index to one cell without consulting the style table.
        /// </summary>
        public void SetStyleIndex(int row, int column, int style)
        {
            if (spans == null)
            {
                spans = new RunList<int>();
            }
            spans.SetRegion(new CellRange4(row, column, 1, 1), style);
            resolvedFormats = null;
        }

        /// <summary>
        /// Replaces the whole store with runs, which is used as given, and invalidates
        /// resolvedFormats.
        /// </summary>
        public void SetSpans(RunList<int> runs)
        {
            spans = runs;
            resolvedFormats = null;
        }

        /// <summary>
        /// Range version of SetCellFormatAt: the style built from format over style 0 replaces
        /// every cell in range.
        /// </summary>
        public void SetRangeFormat(CellRange4 range, CellFormat3 format)
        {
            styleManager.SetGridlines(false, false);
            int style = Formats.ApplyStyleRecord(0, format, true, false);
            if (spans == null)
            {
                spans = new RunList<int>();
            }
            spans.SetRegion(range, style);
            resolvedFormats = null;
        }

        /// <summary>
        /// Builds a CellXfs key from the parts format applies, locked unless the format's
        /// protection says otherwise, resolving or adding each part in the style table. When
        /// Formats.LastColumn is 0 the key is appended; otherwise it replaces entry 0, the style
        /// unstyled cells read.
        /// </summary>
        public void ApplyFormat(CellFormat3 format)
        {
            CellStyleKey key = default(CellStyleKey);
            key.Protection.IsLocked = true;
            if ((format.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode)
            {
                key.CellXfIndex = Formats.GetNumberFormatId(format.FormatCode);
            }
            if ((format.AppliedFlags & StyleParts.Font) == StyleParts.Font)
            {
                key.FontId = Formats.FindOrAddFont(format.Font);
            }
            if ((format.AppliedFlags & StyleParts.Fill) == StyleParts.Fill)
            {
                key.FillId = Formats.FindOrAddFill(format.Fill);
            }
            if ((format.AppliedFlags & StyleParts.Border) == StyleParts.Border)
            {
                key.BorderId = Formats.FindOrAddBorder(format.Border);
            }
            if ((format.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment)
            {
                key.Extensions = format.Alignment.Clone();
                key.HasAlignment = true;
            }
            if ((format.AppliedFlags & StyleParts.Protection) == StyleParts.Protection)
            {
                key.Protection = format.Protection;
                key.HasProtection = true;
            }
            if (Formats.LastColumn == 0)
            {
                Formats.AddCellXf(key);
                return;
            }
            Formats.CellXfs[0] = key;
        }

        /// <summary>
        /// Applies each format code of formats to the ranges that carry it, as a format-code-only
        /// CellFormat3 through SetCellStyle, which also turns off gridlines. An empty list changes
        /// nothing.
        /// </summary>
        public void SetNames(RunList<string> formats, bool merge = true)
        {
            if (formats.IsEmpty)
            {
                return;
            }
            foreach (KeyValuePair<string, IntervalList> group in formats.GroupByValue())
            {
                CellFormat3 format = new CellFormat3();
                format.AppliedFlags |= StyleParts.FormatCode;
                format.FormatCode = group.Key;
                SetCellStyle(group.Value, format, merge, false);
            }
        }

        public void SetCellString(int row, int column, string text)
        {
        }

        public double GetRowHeight(int fontIndex)
        {
            return styleManager.SheetStyleTable.GetFontDigitWidth(fontIndex);
        }

        public CellStyleKey GetRowFormat(int style)
        {
            return styleManager.SheetStyleTable.CellXfs[style];
        }

        public CellFormat3 GetCellStyleAt(int style)
        {
            return styleManager.SheetStyleTable.GetCellStyle(style);
        }

        public CellFormat3 GetColumnStyle(int style)
        {
            return styleManager.SheetStyleTable.GetColumnStyle(style);
        }

        /// <summary>
        /// Format of one cell with all features marked set. A repeated call for the same cell
        /// reuses the cached copy; each call hands out its own clone, so callers may change the
        /// result. The cache is cleared only by ResetAll, which Copy, FlushPending and the shifting
        /// methods call.
        /// </summary>
        public CellFormat3 GetCellFormatAt(int row, int column)
        {
            CellFormat3 format = null;
            if (row == cachedRow && column == cachedColumn && cachedFormat != null)
            {
                format = cachedFormat.Clone();
            }
            else
            {
                format = Formats.GetCellStyle(GetRowIndex(row, column));
                cachedFormat = format.Clone();
                cachedRow = row;
                cachedColumn = column;
            }
            format.SetAllFeatures();
            return format;
        }

        public void ResetAll()
        {
            cachedFormat = null;
            cachedRow = -1;
            cachedColumn = -1;
        }

        /// <summary>
        /// Returns a copy of source adjusted against its StyleFormats entry and the style table's
        /// defaults, with Fill, Alignment, Border, FormatCode and Protection parts marked unless a
        /// check below removes them. source itself is not modified.
        /// </summary>
        public CellFormat3 CloneFormat(CellFormat3 source)
        {
            CellFormat3 format = source.Clone();
            CellXfKey styleFormat = Formats.StyleFormats[format.StyleId];
            // Font stays when applied or when the StyleFormats entry has ApplyBorder set; the base
            // font is CellStyles[0] when the format's FontId equals the entry's FontId, else the
            // entry's own font.
            if ((format.AppliedFlags & StyleParts.Font) == StyleParts.Font || styleFormat.ApplyBorder)
            {
                format.AppliedFlags |= StyleParts.Font;
                FontStyle2 baseFont = null;
                if (format.FontId == styleFormat.FontId)
                {
                    baseFont = Formats.CellStyles[0].Clone();
                }
                else
                {
                    baseFont = Formats.CellStyles[styleFormat.FontId].Clone();
                }
                baseFont.SetAllFeatures();
                format.Font.SetAllFeatures();
                format.Font.Intersects(baseFont);
                // For a non-zero StyleId, flags left after intersecting the base font with the
                // font of StyleFormats[0] are added to the format's font flags, and a color flag
                // marks every color feature.
                if (format.StyleId != 0)
                {
                    FontStyle2 styleFont = baseFont.Clone();
                    CellXfKey defaultFormat = Formats.StyleFormats[0];
                    FontStyle2 defaultFont = Formats.CellStyles[defaultFormat.FontId].Clone();
                    defaultFont.SetAllFeatures();
                    styleFont.Intersects(defaultFont);
                    format.Font.Flags |= styleFont.Flags;
                    if ((format.Font.Flags & FontParts.Color) == FontParts.Color)
                    {
                        format.Font.Color.SetAllFeatures();
                    }
                }
                // With no font flags left, the font part is cleared and unmarked.
                if (format.Font.Flags == 0)
                {
                    format.Font.ClearFeatures();
                    format.AppliedFlags &= ~StyleParts.Font;
                }
            }
            else
            {
                format.Font.ClearFeatures();
                format.AppliedFlags &= ~StyleParts.Font;
            }
            // Fill is marked, then cleared and unmarked again when its FillId equals that of
            // StyleFormats[0].
            format.AppliedFlags |= StyleParts.Fill;
            CellXfKey defaultStyleFormat = Formats.StyleFormats[0];
            if (format.FillId == defaultStyleFormat.FillId)
            {
                format.Fill.ClearFeatures();
                format.AppliedFlags &= ~StyleParts.Fill;
            }
            // With no alignment on the format or its entry, the alignment of CellXfs[0] is copied
            // in when it has one; afterwards an alignment always exists, fully featured and
            // marked.
            if ((format.AppliedFlags & StyleParts.Alignment) != StyleParts.Alignment && format.Alignment == null && !styleFormat.ApplyAlignment && styleFormat.Extensions == null)
            {
                CellStyleKey defaultKey = GetRowFormat(0);
                if (defaultKey.Extensions != null)
                {
                    format.Alignment = defaultKey.Extensions.Clone();
                }
            }
            if (format.Alignment == null)
            {
                format.Alignment = new CellAlignment2();
            }
            format.Alignment.SetAllFeatures();
            format.AppliedFlags |= StyleParts.Alignment;
            if (format.Border == null)
            {
                format.Border = new CellBorders();
            }
            format.AppliedFlags |= StyleParts.Border;
            // Each side with no features or LineStyle 0 is removed; when no side remains, the
            // border part is cleared and unmarked.
            if ((format.Border.EdgeFlags & BorderEdges.Top) == BorderEdges.Top)
            {
                if (format.Border.TopBorder.PartFlags == 0 || format.Border.TopBorder.LineStyle == 0)
                {
                    format.Border.TopBorder.ClearFeatures();
                    format.Border.EdgeFlags &= ~BorderEdges.Top;
                }
            }
            if ((format.Border.EdgeFlags & BorderEdges.Right) == BorderEdges.Right)
            {
                if (format.Border.RightBorder.PartFlags == 0 || format.Border.RightBorder.LineStyle == 0)
                {
                    format.Border.RightBorder.ClearFeatures();
                    format.Border.EdgeFlags &= ~BorderEdges.Right;
                }
            }
            if ((format.Border.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom)
            {
                if (format.Border.BottomBorder.PartFlags == 0 || format.Border.BottomBorder.LineStyle == 0)
                {
                    format.Border.BottomBorder.ClearFeatures();
                    format.Border.EdgeFlags &= ~BorderEdges.Bottom;
                }
            }
            if ((format.Border.EdgeFlags & BorderEdges.Left) == BorderEdges.Left)
            {
                if (format.Border.LeftBorder.PartFlags == 0 || format.Border.LeftBorder.LineStyle == 0)
                {
                    format.Border.LeftBorder.ClearFeatures();
                    format.Border.EdgeFlags &= ~BorderEdges.Left;
                }
            }
            if ((format.Border.EdgeFlags & BorderEdges.Diagonal) == BorderEdges.Diagonal)
            {
                if (format.Border.DiagonalBorder.PartFlags == 0 || format.Border.DiagonalBorder.LineStyle == 0)
                {
                    format.Border.DiagonalBorder.ClearFeatures();
                    format.Border.EdgeFlags &= ~BorderEdges.Diagonal;
                }
            }
            if (format.Border.EdgeFlags == 0)
            {
                format.Border.ClearFeatures();
                format.AppliedFlags &= ~StyleParts.Border;
            }
            format.AppliedFlags |= StyleParts.FormatCode;
            format.AppliedFlags |= StyleParts.Protection;
            return format;
        }

        /// <summary>
        /// Grid of formats for the rectangle, indexed [row offset, column offset]. GetCellsFor
        /// fills unstyled cells with 0, so runs and segments cover the rectangle in order without
        /// gaps and can be written sequentially. All cells of one segment share the same
        /// CellFormat3 instance.
        /// </summary>
        public CellFormat3[,] GetCellBlock(int row, int column, int rowCount, int columnCount)
        {
            CellFormat3[,] result = new CellFormat3[rowCount, columnCount];
            IntervalList region = new IntervalList();
            region.AddRegion(new CellRange4(row, column, rowCount, columnCount));
            RunList<int> runs = GetCellsFor(region);
            if (!runs.IsEmpty)
            {
                int columnIndex = 0;
                int rowIndex = 0;
                foreach (TypedTextSpan<int> run in runs)
                {
                    rowIndex = 0;
                    foreach (TaggedSpan<int> segment in run.Values)
                    {
                        CellFormat3 format = Formats.GetCellStyle(segment.Tag);
                        for (int k = 0; k < segment.Length; k++)
                        {
                            result[rowIndex, columnIndex] = format;
                            rowIndex++;
                        }
                    }
                    columnIndex++;
                }
            }
            return result;
        }

        /// <summary>
        /// True when the cell's stored style equals what the layers give it: a positive whole-row
        /// style first, otherwise the whole-column style of the run containing the column when that
        /// run ends open-ended, otherwise style 0. An empty store gives true.
        /// </summary>
        public bool IsMerged(int row, int column)
        {
            if (spans == null || spans.IsEmpty)
            {
                return true;
            }
            int style = spans.GetValue(row, column);
            if (spans[spans.Count - 1].End == int.MaxValue)
            {
                int columnStyle = spans[spans.Count - 1].Values.ValueAt(row);
                if (columnStyle > 0)
                {
                    return style == columnStyle;
                }
            }
            foreach (TypedTextSpan<int> run in spans)
            {
                if (column >= run.Start && column < run.End)
                {
                    if (run.Values[run.Values.Count - 1].End != int.MaxValue)
                    {
                        break;
                    }
                    return style == run.Values[run.Values.Count - 1].Tag;
                }
            }
            return style == 0;
        }

        /// <summary>
        /// Rebuilds spans from the whole-column and whole-row layers alone, discarding cell-level
        /// styles, with whole-row styles on top; spans becomes null when neither layer exists.
        /// </summary>
        public void Recalculate()
        {
            if (spans == null || spans.IsEmpty)
            {
                return;
            }
            RunList<int> edges = new RunList<int>();
            foreach (TypedTextSpan<int> run in spans)
            {
                if (run.Start < 16384 && run.Values != null && run.Values.Count != 0 && run.Values[run.Values.Count - 1].End == int.MaxValue)
                {
                    edges.SetRegion(new CellRange4(0, run.Start, int.MaxValue, run.Length), run.Values[run.Values.Count - 1].Tag);
                }
            }
            if (spans[spans.Count - 1].End == int.MaxValue)
            {
                foreach (TaggedSpan<int> segment in spans[spans.Count - 1].Values)
                {
                    edges.SetRegion(new CellRange4(segment.Start, 0, segment.Length, int.MaxValue), segment.Tag);
                }
            }
            if (edges.IsEmpty)
            {
                spans = null;
            }
            else
            {
                spans = edges;
            }
            resolvedFormats = null;
        }

        /// <summary>
        /// Sets every cell in ranges to style 0 by retagging the gathered area and overlaying it
        /// onto spans. A range with both Row and Column negative sets spans to null at once. No
        /// ranges, or a null store, changes nothing.
        /// </summary>
        public void ClearRanges(IEnumerable<CellRange4> ranges)
        {
            // ranges is enumerated several times, so a lazily computed sequence is evaluated again
            // on each pass.
            if (ranges.Count() == 0)
            {
                return;
            }
            foreach (CellRange4 range in ranges)
            {
                if (range.Row < 0 && range.Column < 0)
                {
                    spans = null;
                    return;
                }
            }
            if (spans == null)
            {
                return;
            }
            RunList<int> cleared = new RunList<int>();
            foreach (CellRange4 range in ranges)
            {
                cleared.SetRegion(range, 0);
            }
            RunList<int> uncovered = new RunList<int>();
            if (!cleared.IsEmpty)
            {
                uncovered = cleared.Clone();
                uncovered.SubtractRuns(spans.Clone());
            }
            if (!uncovered.IsEmpty && spans != null)
            {
                RunList<int> kept = spans.Clone();
                kept.IntersectWith(uncovered.Clone());
                uncovered.Overlay(kept);
            }
            RunList<int> mask = new RunList<int>();
            mask.Overlay(cleared.Clone());
            RunList<int> result = new RunList<int>();
            if (!spans.IsEmpty)
            {
                result = spans.Clone();
                result.IntersectWith(mask);
            }
            result.Overlay(uncovered);
            // Retagging every gathered segment to 0 before the overlay turns the whole gathered
            // area into style 0.
            if (!result.IsEmpty)
            {
                foreach (TypedTextSpan<int> run in result)
                {
                    for (int i = 0; i < run.Values.Count; i++)
                    {
                        TaggedSpan<int> segment = run.Values[i];
                        segment.Tag = 0;
                        run.Values[i] = segment;
                    }
                }
                result.RemoveEmpty();
                spans.Overlay(result);
            }
            resolvedFormats = null;
        }

        /// <summary>
        /// Resets the forward cursor; spans must not be null. Pair it with NextStyleIndex calls
        /// whose columns ascend and whose rows ascend within a column.
        /// </summary>
        public void BeginIteration()
        {
            iterationPositions = new int[spans.Count];
            Array.Clear(iterationPositions, 0, spans.Count);
            iterationRunIndex = 0;
            iterationRun = new TypedTextSpan<int>(0, false);
            iterationSegment = default(TaggedSpan<int>);
        }

        /// <summary>
        /// Returns the style at (row, column) from the cursor position, or -1 when the column or
        /// row falls in a gap. The saved segment position for a run only moves forward, so rows
        /// within a run must not decrease between calls for their segments to be found.
        /// </summary>
        public int NextStyleIndex(int row, int column)
        {
            TypedTextSpan<int> run = FindRun(column);
            if (run == null)
            {
                return -1;
            }
            for (int i = iterationPositions[iterationRunIndex]; i < run.Values.Count; i++)
            {
                iterationPositions[iterationRunIndex] = i;
                iterationSegment = run.Values[i];
                // Example: segments [0,3) tag 2 and [5,9) tag 4: row 1 gives 2, row 4 gives -1
                // because 4 < 5, and row 6 then gives 4 from saved position 1.
                if (row >= iterationSegment.Start && row < iterationSegment.Start + iterationSegment.Length)
                {
                    return iterationSegment.Tag;
                }
                if (row < iterationSegment.Start)
                {
                    return -1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the run holding column starting from the current run: staying in it costs
        /// nothing, moving past it advances the index, moving before it restarts at 0. Null when
        /// column falls between runs or after the last. Example: runs [0,3) and [5,8): column 4
        /// stops at the second run since 4 &lt; 5 and returns null.
        /// </summary>
        private TypedTextSpan<int> FindRun(int column)
        {
            if (column >= iterationRun.Start && column < iterationRun.Start + iterationRun.Length)
            {
                return iterationRun;
            }
            if (column >= iterationRun.Start + iterationRun.Length && iterationRun.Length > 0)
            {
                iterationRunIndex++;
            }
            else if (column < iterationRun.Start)
            {
                iterationRunIndex = 0;
            }
            for (int i = iterationRunIndex; i < spans.Count; i++)
            {
                iterationRunIndex = i;
                iterationRun = spans[i];
                if (column >= iterationRun.Start && column < iterationRun.Start + iterationRun.Length)
                {
                    return iterationRun;
                }
                if (column < iterationRun.Start)
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a border line description from edge's color, its resolved display color and its
        /// line style. Kind 0, Auto, and indexed color 64 resolve through GetVisibility; other
        /// colors go through the style manager.
        /// </summary>
        public BorderLine2 GetRangeDescriptor(BorderEdge edge, bool useDefault = true)
        {
            Color2 color;
            if (edge.Color.Kind == 0 || edge.Color.Kind == ColorKind.Auto || (edge.Color.Kind == ColorKind.Index && edge.Color.Value == 64))
            {
                color = GetVisibility(useDefault);
            }
            else
            {
                color = styleManager.GetCellFormat(edge.Color);
            }
            return new BorderLine2(edge.Color, color, edge.LineStyle);
        }

        /// <summary>
        /// A negative VisibleCount on the worksheet gives Color2.w when useDefault is true and
        /// Color2.f(212, 212, 212) otherwise; other values are looked up as indexed colors in the
        /// style table.
        /// </summary>
        public Color2 GetVisibility(bool useDefault)
        {
            int colorIndex = worksheet.VisibleCount;
            if (colorIndex < 0)
            {
                if (useDefault)
                {
                    return Color2.w;
                }
                return Color2.f(212, 212, 212);
            }
            return Formats.GetIndexedColor(colorIndex, 0d);
        }

        /// <summary>
        /// Reorders styles inside a rectangle by a permutation of offsets: every cell's style is
        /// read first, the rectangle's stored styles are removed, then each non-zero style is
        /// written to the row (byRow) or column that order gives for its offset. Example: rows
        /// 10–12 with order [2, 0, 1] move row 10's styles to row 12, row 11's to 10 and row 12's
        /// to 11.
        /// </summary>
        public void ApplyIndexedRange(int row, int column, int rowCount, int columnCount, bool byRow, int[] order)
        {
            if (spans == null)
            {
                return;
            }
            int[,] styles = new int[rowCount, columnCount];
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    styles[i, j] = GetRowIndex(i + row, j + column);
                }
            }
            RunList<int> region = new RunList<int>();
            region.SetRegion(new CellRange4(row, column, rowCount, columnCount), 0);
            spans.SubtractRuns(region);
            if (byRow)
            {
                for (int k = row; k < row + rowCount; k++)
                {
                    for (int l = column; l < column + columnCount; l++)
                    {
                        // order needs at least rowCount entries here and columnCount in the other
                        // branch; style 0 is not written, so those cells stay empty after the
                        // subtraction.
                        int style = styles[k - row, l - column];
                        if (style > 0)
                        {
                            spans.SetRegion(new CellRange4(order[k - row] + row, l, 1, 1), style);
                        }
                    }
                }
            }
            else
            {
                for (int m = row; m < row + rowCount; m++)
                {
                    for (int n = column; n < column + columnCount; n++)
                    {
                        int style2 = styles[m - row, n - column];
                        if (style2 > 0)
                        {
                            spans.SetRegion(new CellRange4(m, order[n - column] + column, 1, 1), style2);
                        }
                    }
                }
            }
            resolvedFormats = null;
        }

        /// <summary>
        /// Common top edge along the range's first row, taken from the shared format of that
        /// one-row strip.
        /// </summary>
        private BorderEdge GetTopEdge(CellRange4 range)
        {
            return GetRangeStyles(new List<CellRange4>
            {
                new CellRange4(range.Row, range.Column, 1, range.ColumnCount)
            }).Border.TopBorder;
        }

        /// <summary>
        /// Common bottom edge along the range's last row, row + rowCount - 1.
        /// </summary>
        private BorderEdge GetBottomEdge(CellRange4 range)
        {
            return GetRangeStyles(new List<CellRange4>
            {
                new CellRange4(range.Row + range.RowCount - 1, range.Column, 1, range.ColumnCount)
            }).Border.BottomBorder;
        }

        /// <summary>
        /// Common left edge down the range's first column.
        /// </summary>
        private BorderEdge GetLeftEdge(CellRange4 range)
        {
            return GetRangeStyles(new List<CellRange4>
            {
                new CellRange4(range.Row, range.Column, range.RowCount, 1)
            }).Border.LeftBorder;
        }

        /// <summary>
        /// Common right edge down the range's last column, column + columnCount - 1.
        /// </summary>
        private BorderEdge GetRightEdge(CellRange4 range)
        {
            return GetRangeStyles(new List<CellRange4>
            {
                new CellRange4(range.Row, range.Column + range.ColumnCount - 1, range.RowCount, 1)
            }).Border.RightBorder;
        }

        /// <summary>
        /// True when every cell shares one fully featured diagonal line and both DiagonalUp and
        /// DiagonalDown are set in common.
        /// </summary>
        private bool HasBothDiagonals(CellRange4 range)
        {
            CellFormat3 format = GetRangeStyles(new List<CellRange4>
            {
                range
            });
            if (format.Border.DiagonalBorder.PartFlags == BorderParts.All && (format.Border.EdgeFlags & BorderEdges.DiagonalUp) == BorderEdges.DiagonalUp)
            {
                return (format.Border.EdgeFlags & BorderEdges.DiagonalDown) == BorderEdges.DiagonalDown;
            }
            return false;
        }

        /// <summary>
        /// For each range, remembers the outer edges that are the same along their whole side,
        /// takes the style of the cell worksheet.GetVisibleCell gives for the range, writes that
        /// style over the range (clearing it when the style is 0), then reapplies the remembered
        /// edges with SetRangeValue without touching neighbors. Does nothing when spans is empty.
        /// </summary>
        public void ClearRangeSet(IEnumerable<CellRange4> ranges)
        {
            if (spans == null || spans.IsEmpty)
            {
                return;
            }
            foreach (CellRange4 item in ranges)
            {
                CellBorders borders = new CellBorders();
                BorderEdge edge = GetTopEdge(item);
                if (edge.PartFlags == BorderParts.All)
                {
                    borders.TopBorder = edge;
                }
                edge = GetLeftEdge(item);
                if (edge.PartFlags == BorderParts.All)
                {
                    borders.LeftBorder = edge;
                }
                edge = GetBottomEdge(item);
                if (edge.PartFlags == BorderParts.All)
                {
                    borders.BottomBorder = edge;
                }
                edge = GetRightEdge(item);
                if (edge.PartFlags == BorderParts.All)
                {
                    borders.RightBorder = edge;
                }
                borders.SetAllFeatures();
                // When both diagonal directions share one full diagonal, the diagonal flags and
                // line are removed from the remembered set.
                if (HasBothDiagonals(item))
                {
                    borders.EdgeFlags &= ~(BorderEdges.Diagonal | BorderEdges.DiagonalUp | BorderEdges.DiagonalDown);
                    borders.DiagonalBorder.ClearFeatures();
                }
                CellRange4 anchor = worksheet.GetVisibleCell(item);
                int style = spans.GetValue(anchor.Row, anchor.Column);
                CellRange4 target = item;
                bool whole = false;
                // A range from row 0 covering 1048576 or more rows, or from column 0 covering
                // 16384 or more columns, becomes open-ended, and the written style gets the empty
                // border record, so only the remembered edges give it borders afterwards.
                if (target.Row == 0 && target.RowCount >= 1048576)
                {
                    target.RowCount = int.MaxValue;
                    whole = true;
                }
                if (target.Column == 0 && target.ColumnCount >= 16384)
                {
                    target.ColumnCount = int.MaxValue;
                    whole = true;
                }
                if (whole)
                {
                    CellStyleKey key = Formats.CellXfs[style];
                    int emptyBorder = Formats.FindOrAddBorder(new CellBorders());
                    if (key.BorderId != emptyBorder)
                    {
                        key.BorderId = emptyBorder;
                        key.HasBorder = true;
                    }
                    style = Formats.FindOrAddCellXf(key);
                }
                if (style != 0)
                {
                    spans.SetRegion(target, style);
                }
                else
                {
                    spans.ClearRegion(target);
                }
                SetRangeValue(item, borders, true, false);
            }
        }

        /// <summary>
        /// Returns the CellXfIndex shared by every cell in range, or -1 when two cells differ or
        /// nothing is stored. Every cell is read, but only new style indices are looked up, so the
        /// cost grows with the cell count rather than the number of styles.
        /// </summary>
        public int GetRangeCount(CellRange4 range)
        {
            int result = -1;
            if (spans != null)
            {
                int first = spans.GetValue(range.FirstRow, range.FirstColumn);
                result = GetRowFormat(first).CellXfIndex;
                HashSet<int> seen = new HashSet<int>();
                seen.Add(first);
                for (int i = range.FirstRow; i < range.EndRow; i++)
                {
                    for (int j = range.FirstColumn; j < range.EndColumn; j++)
                    {
                        int style = spans.GetValue(i, j);
                        if (!seen.Contains(style))
                        {
                            seen.Add(style);
                            int index = GetRowFormat(style).CellXfIndex;
                            if (result != index)
                            {
                                return -1;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the same cell twice, so the second read is already in seen and the result is that
        /// cell's CellXfIndex; -1 when nothing is stored.
        /// </summary>
        public int GetUniformCellFormat(int row, int column)
        {
            int result = -1;
            if (spans != null)
            {
                int first = spans.GetValue(row, column);
                result = GetRowFormat(first).CellXfIndex;
                HashSet<int> seen = new HashSet<int>();
                seen.Add(first);
                int style = spans.GetValue(row, column);
                if (!seen.Contains(style))
                {
                    seen.Add(style);
                    int index = GetRowFormat(style).CellXfIndex;
                    if (result != index)
                    {
                        return -1;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Converts the styles inside range into runs of number format codes, resolving each style
        /// through CellXfIndex into NumberFormats. Segments whose format has a null code are left
        /// out, and runs left without segments are skipped. Returns null when nothing is stored;
        /// the list's default value is General.
        /// </summary>
        public RunList<string> GetNumberFormats(CellRange4 range)
        {
            if (spans == null)
            {
                return null;
            }
            RunList<int> runs = CloneSpansWithin(range);
            RunList<string> result = new RunList<string>("General", false);
            foreach (TypedTextSpan<int> item in runs)
            {
                TypedTextSpan<string> run = new TypedTextSpan<string>("General", false);
                run.Start = item.Start;
                run.End = item.End;
                foreach (TaggedSpan<int> item2 in item.Values)
                {
                    int index = GetRowFormat(item2.Tag).CellXfIndex;
                    string formatCode = Formats.NumberFormats[index].FormatCode;
                    if (formatCode != null)
                    {
                        TaggedSpan<string> segment = default(TaggedSpan<string>);
                        segment.Tag = formatCode;
                        segment.SetBounds(item2.Start, item2.End);
                        run.Values.AddSegment(segment, true);
                    }
                }
                if (run.Values != null && run.Values.Count > 0)
                {
                    result.Add(run, true);
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the number format index of every cell in range to formatIndex, unstyled cells
        /// included as style 0: each distinct style gets a copy of its CellXfs key with the new
        /// index, found or added in the table, and only groups whose index changes are rewritten. A
        /// negative formatIndex changes nothing.
        /// </summary>
        public void SetRangeSize(CellRange4 range, int formatIndex)
        {
            if (formatIndex >= 0)
            {
                RunList<int> runs = new RunList<int>();
                runs.SetRegion(range, 0);
                if (spans != null)
                {
                    RunList<int> existing = spans.Clone();
                    existing.RemoveRegion(range);
                    runs.Overlay(existing);
                }
                foreach (KeyValuePair<int, IntervalList> item in runs.GroupByValue())
                {
                    int oldStyle = item.Key;
                    CellStyleKey key = GetRowFormat(oldStyle);
                    key.CellXfIndex = formatIndex;
                    int newStyle = Formats.FindOrAddCellXf(key);
                    if (oldStyle != newStyle)
                    {
                        if (spans == null)
                        {
                            spans = new RunList<int>();
                        }
                        spans.SetFromRanges(item.Value, newStyle);
                    }
                }
                resolvedFormats = null;
            }
        }

        /// <summary>
        /// Same rewrite as SetRangeSize for each format code in formats, using the number format id
        /// found for that code over the ranges that carry it.
        /// </summary>
        public void SetNameList(RunList<string> formats)
        {
            foreach (KeyValuePair<string, IntervalList> item in formats.GroupByValue())
            {
                int formatIndex = Formats.FindNumberFormatId(item.Key);
                IntervalList ranges = item.Value;
                RunList<int> runs = new RunList<int>();
                runs.SetFromRanges(ranges, 0);
                if (spans != null)
                {
                    RunList<int> existing = spans.Clone();
                    existing.IntersectWithRanges(ranges);
                    runs.Overlay(existing);
                }
                foreach (KeyValuePair<int, IntervalList> item2 in runs.GroupByValue())
                {
                    int oldStyle = item2.Key;
                    CellStyleKey key = GetRowFormat(oldStyle);
                    key.CellXfIndex = formatIndex;
                    int newStyle = Formats.FindOrAddCellXf(key);
                    if (oldStyle != newStyle)
                    {
                        if (spans == null)
                        {
                            spans = new RunList<int>();
                        }
                        spans.SetFromRanges(item2.Value, newStyle);
                    }
                }
            }
            resolvedFormats = null;
        }

        /// <summary>
        /// Copies this store and binds the copy to workbook's style manager; queued and cached
        /// formats are cloned. Within the same workbook spans and pending maps are cloned; for
        /// another workbook spans are rebuilt with each distinct style copied into that workbook
        /// once, and runs with no row map are skipped.
        /// </summary>
        public RangeFormatStore GetRangeInfo(Workbook2 workbook)
        {
            RangeFormatStore copy = (RangeFormatStore)MemberwiseClone();
            copy.styleManager = (WorkbookStyleManager)workbook.RenderContext;
            if (pendingFormat != null)
            {
                copy.pendingFormat = pendingFormat.Clone();
            }
            if (cachedFormat != null)
            {
                copy.cachedFormat = cachedFormat.Clone();
            }
            if (ReferenceEquals(worksheet.Workbook, workbook))
            {
                if (spans != null)
                {
                    copy.spans = spans.Clone();
                }
                copy.pendingStyles = new Dictionary<int, RangeMap<int>>();
                foreach (KeyValuePair<int, RangeMap<int>> item in pendingStyles)
                {
                    copy.pendingStyles.Add(item.Key, item.Value.Clone());
                }
            }
            else
            {
                Dictionary<int, int> mapped = new Dictionary<int, int>();
                if (spans != null)
                {
                    copy.spans = new RunList<int>();
                    foreach (TypedTextSpan<int> item in spans)
                    {
                        if (item.Values == null)
                        {
                            continue;
                        }
                        // New runs take this store's default value and AutoCompact setting and are
                        // added in the same column order as the source runs.
                        TypedTextSpan<int> run = new TypedTextSpan<int>(spans.DefaultValue, spans.AutoCompact);
                        run.SetBounds(item.Start, item.End);
                        copy.spans.Add(run, false);
                        run.Values = new RangeMap<int>(spans.DefaultValue, spans.AutoCompact);
                        foreach (TaggedSpan<int> item2 in item.Values)
                        {
                            TaggedSpan<int> segment = item2;
                            if (!mapped.TryGetValue(item2.Tag, out int value))
                            {
                                value = Formats.CopyCellFormatTo(item2.Tag, workbook);
                                mapped.Add(item2.Tag, value);
                            }
                            segment.Tag = value;
                            run.Values.AddSegment(segment, false);
                        }
                    }
                }
            }
            return copy;
        }
    }
}
