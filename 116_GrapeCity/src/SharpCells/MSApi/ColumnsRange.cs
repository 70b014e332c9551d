/*
 * Wraps a contiguous span of whole worksheet columns as a range object, exposing their width,
 * visibility, outline grouping, page breaks and formatting. The constructor makes sure every
 * column in the span has a ColumnInfo, so later accessors index ColumnInfos directly without null
 * checks. Font, Interior and Borders are created lazily and cached; each gathers the column-level
 * Xf records plus the CellXf of every existing cell and applies each read or write across all of
 * them. Reads return a property's value only when every gathered record agrees, and a per-type
 * sentinel otherwise. The nested Enumerator walks existing cells row by row across the column
 * span.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.MSApi
{
    /// <summary>
    /// Range covering columns left through right (inclusive, zero-based) over every worksheet row.
    /// </summary>
    internal class ColumnsRange : WorksheetRange
    {
        /// <summary>
        /// Same worksheet passed to the base constructor, kept here for direct ColumnInfos,
        /// WsBoolData and VPageBreaks access.
        /// </summary>
        protected WorksheetData worksheet;
        int left;
        int right;
        /// <summary>
        /// Lazily built formatting wrappers; each is created on first access and reused after that.
        /// </summary>
        IFont font;
        IInterior interior;
        IBorders borders;

        /// <summary>
        /// Creating a ColumnInfo for every missing column up front is what lets Hidden,
        /// ColumnWidth, OutlineLevel and the formatting wrappers dereference ColumnInfos[i]
        /// unchecked.
        /// </summary>
        public ColumnsRange(WorksheetData ws, int left, int right) : base(ws)
        {
            this.left = left;
            this.right = right;
            worksheet = ws;
            for (int i = left; i <= right; i++)
            {
                if (worksheet.ColumnInfos[i] == null)
                {
                    worksheet.ColumnInfos.Add(i, new WorksheetData.ColumnInfo(ws));
                }
            }
        }

        /// <summary>
        /// Produces a whole-column reference by addressing the single cell at row 0 of the left
        /// column and the cell at the last row of the right column, then joining them with a colon.
        /// </summary>
        public override string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle ReferenceStyle, bool External, Range RelativeTo)
        {
            // External is passed as false to both halves so the sheet name is added once, below,
            // rather than to each end.
            string r1 = GetRange(Worksheet, 0, left, 0, left).Address(rowAbsolute, columnAbsolute, ReferenceStyle, false, RelativeTo);
            string r2 = GetRange(Worksheet, WorksheetLimits.MaxRowNumber, right, WorksheetLimits.MaxRowNumber, right).Address(rowAbsolute, columnAbsolute, ReferenceStyle, false, RelativeTo);
            string result = r1 + ":" + r2;
            // Example: with External true the result is the sheet name, "!", then the joined pair
            // of cell addresses.
            if (External) result = Worksheet.Name + "!" + result;
            return result;
        }

        /// <summary>
        /// Reads true only when every column in the span is hidden; the first visible column ends
        /// the scan with false. Setting writes the same value to all columns.
        /// </summary>
        public override BooleanWrapper Hidden
        {
            get
            {
                for (int i = left; i <= right; i++)
                {
                    if (worksheet.ColumnInfos[i].Hidden == false)
                        return false;
                }
                return true;
            }
            set
            {
                for (int i = left; i <= right; i++)
                {
                    worksheet.ColumnInfos[i].Hidden = value;
                }
            }
        }

        public override int Column
        {
            get { return left; }
        }

        /// <summary>
        /// Reads the shared width converted to a double, or NaN as soon as any column differs from
        /// the first; int.MaxValue is the marker for "no width seen yet".
        /// </summary>
        public override double ColumnWidth
        {
            get
            {
                int nWidth = int.MaxValue;
                for (int i = left; i <= right; i++)
                {
                    if (nWidth == int.MaxValue)
                    {
                        nWidth = worksheet.ColumnInfos[i].Width;
                    }
                    if (nWidth != worksheet.ColumnInfos[i].Width)
                    {
                        return double.NaN;
                    }
                }
                return TransformWidthToDouble(nWidth);
            }
            // Every column receives the same converted width.
            set
            {
                for (int i = left; i <= right; i++)
                {
                    worksheet.ColumnInfos[i].Width = TransformWidthFromDouble(value);
                }
            }
        }

        /// <summary>
        /// Columns times the full row count, so a single column counts every possible row, not only
        /// populated cells.
        /// </summary>
        public override int Count
        {
            get { return Width * Height; }
        }

        /// <summary>
        /// Converts a double width to the stored integer unit, truncating toward zero. Example: 10
        /// becomes (int)3072.829 = 3072.
        /// </summary>
        private int TransformWidthFromDouble(double value)
        {
            return (int) (value*307.2829);
        }

        /// <summary>
        /// Inverse of TransformWidthFromDouble; because that one truncates, a round trip can lose a
        /// little. Example: 3072 gives about 9.9973, not 10.
        /// </summary>
        private double TransformWidthToDouble(int width)
        {
            return width/307.2829;
        }

        /// <summary>
        /// Reads the outline level shared by all columns, or -1 when any column differs from the
        /// left column. Setting writes one level to each column.
        /// </summary>
        public override int OutlineLevel
        {
            get
            {
                int firstOutlineLevel = worksheet.ColumnInfos[left].OutLevel;
                for (int i = left; i <= right; i++)
                {
                    if (firstOutlineLevel != worksheet.ColumnInfos[i].OutLevel)
                    {
                        return -1;
                    }
                }
                return firstOutlineLevel;
            }
            set
            {
                for (int i = left; i <= right; i++)
                {
                    worksheet.ColumnInfos[i].OutLevel = value;
                }
            }
        }

        /// <summary>
        /// Cached; see FontImplementation for how mixed values read back.
        /// </summary>
        public override IFont Font
        {
            get
            {
                if (font == null) font = new FontImplementation(this);
                return font;
            }
        }

        /// <summary>
        /// Interior facade over a fixed list of formats: one Xf per column in the span, then the
        /// CellXf of each cell the enumerator yields. The list is filled once in the constructor,
        /// and the range caches this object.
        /// </summary>
        internal class InteriorImplementation : IInterior
        {
            private ColumnsRange range;
            private ArrayList xfs;

            public InteriorImplementation(ColumnsRange range)
            {
                this.range = range;
                xfs = new ArrayList();
                for (int i = range.left; i <= range.right; i++)
                {
                    xfs.Add(range.worksheet.ColumnInfos[i].Xf);
                }
                foreach (Cell cell in range)
                {
                    xfs.Add(cell.CellXf);
                }
            }

            /// <summary>
            /// Maps through ColorIndex, so a mixed index gives Color.Empty; otherwise the index is
            /// looked up in the workbook palette.
            /// </summary>
            public Color Color
            {
                get
                {
                    int ci = ColorIndex;
                    if (ci == -1) return Color.Empty;
                    return range.Worksheet.Workbook.Colors[ci];
                }
                // The colour is turned into an index through the workbook palette and then written
                // to every gathered format.
                set
                {
                    ColorIndex = range.Worksheet.Workbook.Colors.GetColorIndex(value);
                }
            }

            /// <summary>
            /// Returns the common fill colour index, or -1 when any gathered format differs from
            /// the first.
            /// </summary>
            public int ColorIndex
            {
                get
                {
                    int res = ((CellXf) xfs[0]).Interior.ColorIndex;
                    for (int i = 0; i < xfs.Count; i++)
                    {
                        if (res != ((CellXf) xfs[i]).Interior.ColorIndex)
                            return -1;
                    }
                    return res;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Interior.ColorIndex = value;
                    }
                }
            }

            /// <summary>
            /// Undefined when formats disagree; otherwise the shared value.
            /// </summary>
            public BooleanWrapper InvertIfNegative
            {
                get
                {
                    BooleanWrapper invertIfNegative = ((CellXf) xfs[0]).Interior.InvertIfNegative;
                    for (int i = 0; i < xfs.Count; i++)
                    {
                        if (invertIfNegative != ((CellXf) xfs[i]).Interior.InvertIfNegative)
                            return BooleanWrapper.Undefined;
                    }
                    return invertIfNegative;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Interior.InvertIfNegative = value;
                    }
                }
            }

            /// <summary>
            /// Pattern.Undefined signals a mix; any other value is common to every gathered format.
            /// </summary>
            public Pattern Pattern
            {
                get
                {
                    Pattern pattern = ((CellXf) xfs[0]).Interior.Pattern;
                    foreach (CellXf xf in xfs)
                    {
                        if (pattern != xf.Interior.Pattern)
                            return Pattern.Undefined;
                    }
                    return pattern;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Interior.Pattern = value;
                    }
                }
            }

            /// <summary>
            /// Same scheme as Color, but routed through PatternColorIndex.
            /// </summary>
            public Color PatternColor
            {
                get
                {
                    int patternColorIndex = PatternColorIndex;
                    if (patternColorIndex == -1) return Color.Empty;
                    return range.Worksheet.Workbook.Colors[patternColorIndex];
                }
                set
                {
                    PatternColorIndex = range.Worksheet.Workbook.Colors.GetColorIndex(value);
                }
            }

            /// <summary>
            /// Returns -1 for mixed pattern colour indexes, else the shared index.
            /// </summary>
            public int PatternColorIndex
            {
                get
                {
                    int patternColorIndex = ((CellXf) xfs[0]).Interior.PatternColorIndex;
                    foreach (CellXf xf in xfs)
                    {
                        if (patternColorIndex != xf.Interior.PatternColorIndex)
                            return -1;
                    }
                    return patternColorIndex;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Interior.PatternColorIndex = value;
                    }
                }
            }
        }

        /// <summary>
        /// Cached; the first access fixes which column and cell formats it covers.
        /// </summary>
        public override IInterior Interior
        {
            get
            {
                if (interior == null) interior = new InteriorImplementation(this);
                return interior;
            }
        }

        /// <summary>
        /// Font facade built the same way as InteriorImplementation: column Xfs first, then the
        /// CellXf of each cell present at construction. Every getter compares each format with
        /// xfs[0] and returns a type-specific marker (Undefined, -1, null or NaN) on the first
        /// mismatch; every setter writes to all of them.
        /// </summary>
        internal class FontImplementation : IFont
        {
            readonly ArrayList xfs;
            readonly ColumnsRange range;

            public FontImplementation(ColumnsRange range)
            {
                this.range = range;
                xfs = new ArrayList();
                for (int i = range.left; i <= range.right; i++)
                {
                    xfs.Add(range.worksheet.ColumnInfos[i].Xf);
                }
                foreach (Cell cell in range)
                {
                    xfs.Add(cell.CellXf);
                }
            }

            /// <summary>
            /// Background.Undefined when formats disagree.
            /// </summary>
            public Background Background
            {
                get
                {
                    Background background = ((CellXf) xfs[0]).Font.Background;
                    foreach (CellXf xf in xfs)
                    {
                        if (background != xf.Font.Background)
                            return Background.Undefined;
                    }
                    return background;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Font.Background = value;
                    }
                }
            }

            /// <summary>
            /// Same compare-with-first pattern as the other BooleanWrapper members here: any
            /// mismatch yields BooleanWrapper.Undefined.
            /// </summary>
            public BooleanWrapper Bold
            {
                get
                {
                    var bold = ((CellXf) xfs[0]).Font.Bold;
                    foreach (CellXf xf in xfs)
                    {
                        if (bold != xf.Font.Bold)
                            return BooleanWrapper.Undefined;
                    }
                    return bold;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Font.Bold = value;
                    }
                }
            }

            /// <summary>
            /// Mixed colour index (-1) reads as Color.Empty; otherwise the palette entry for the
            /// shared index.
            /// </summary>
            public Color Color
            {
                get
                {
                    int idx = ColorIndex;
                    if (idx == -1) return Color.Empty;
                    return range.Worksheet.Workbook.Colors[idx];
                }
                set
                {
                    ColorIndex = range.Worksheet.Workbook.Colors.GetColorIndex(value);
                }
            }

            /// <summary>
            /// -1 means the gathered fonts do not share a colour index.
            /// </summary>
            public int ColorIndex
            {
                get
                {
                    int res = ((CellXf) xfs[0]).Font.ColorIndex;
                    foreach (CellXf xf in xfs)
                    {
                        if (res != xf.Font.ColorIndex)
                            return -1;
                    }
                    return res;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Font.ColorIndex = value;
                    }
                }
            }

            /// <summary>
            /// A mixed font style is reported as null rather than an Undefined value.
            /// </summary>
            public string FontStyle
            {
                get
                {
                    string fontStyle = ((CellXf) xfs[0]).Font.FontStyle;
                    foreach (CellXf xf in xfs)
                    {
                        if (fontStyle != xf.Font.FontStyle)
                            return null;
                    }
                    return fontStyle;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Font.FontStyle = value;
                    }
                }
            }

            public BooleanWrapper Italic
            {
                get
                {
                    var italic = ((CellXf) xfs[0]).Font.Italic;
                    foreach (CellXf xf in xfs)
                    {
                        if (italic != xf.Font.Italic)
                            return BooleanWrapper.Undefined;
                    }
                    return italic;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Font.Italic = value;
                    }
                }
            }

            public BooleanWrapper OutlineFont
            {
                get
                {
                    var outlineFont = ((CellXf) xfs[0]).Font.OutlineFont;
                    foreach (CellXf xf in xfs)
                    {
                        if (outlineFont != xf.Font.OutlineFont)
                            return BooleanWrapper.Undefined;
                    }
                    return outlineFont;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Font.OutlineFont = value;
                    }
                }
            }

            public BooleanWrapper Shadow
            {
                get
                {
                    var shadow = ((CellXf) xfs[0]).Font.Shadow;
                    foreach (CellXf xf in xfs)
                    {
                        if (shadow != xf.Font.Shadow)
                            return BooleanWrapper.Undefined;
                    }
                    return shadow;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Font.Shadow = value;
                    }
                }
            }

            /// <summary>
            /// NaN marks mixed sizes; compare with double.IsNaN, since NaN never equals itself.
            /// </summary>
            public double Size
            {
                get
                {
                    double size = ((CellXf) xfs[0]).Font.Size;
                    foreach (CellXf xf in xfs)
                    {
                        if (size != xf.Font.Size)
                            return double.NaN;
                    }
                    return size;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Font.Size = value;
                    }
                }
            }

            public BooleanWrapper Strikethrough
            {
                get
                {
                    var strikethrough = ((CellXf) xfs[0]).Font.Strikethrough;
                    foreach (CellXf xf in xfs)
                    {
                        if (strikethrough != xf.Font.Strikethrough)
                            return BooleanWrapper.Undefined;
                    }
                    return strikethrough;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Font.Strikethrough = value;
                    }
                }
            }

            public BooleanWrapper Subscript
            {
                get
                {
                    var subscript = ((CellXf) xfs[0]).Font.Subscript;
                    foreach (CellXf xf in xfs)
                    {
                        if (subscript != xf.Font.Subscript)
                            return BooleanWrapper.Undefined;
                    }
                    return subscript;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Font.Subscript = value;
                    }
                }
            }

            public BooleanWrapper Superscript
            {
                get
                {
                    var superscript = ((CellXf) xfs[0]).Font.Superscript;
                    foreach (CellXf xf in xfs)
                    {
                        if (superscript != xf.Font.Superscript)
                            return BooleanWrapper.Undefined;
                    }
                    return superscript;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Font.Superscript = value;
                    }
                }
            }

            /// <summary>
            /// UnderlineStyle.Undefined marks a mix of underline styles.
            /// </summary>
            public UnderlineStyle Underline
            {
                get
                {
                    UnderlineStyle underline = ((CellXf) xfs[0]).Font.Underline;
                    foreach (CellXf xf in xfs)
                    {
                        if (underline != xf.Font.Underline)
                            return UnderlineStyle.Undefined;
                    }
                    return underline;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Font.Underline = value;
                    }
                }
            }

            /// <summary>
            /// Read-only shared font index; when fonts differ it returns the constant -4142 instead
            /// of an index.
            /// </summary>
            public int Index
            {
                get
                {
                    int res = ((CellXf) xfs[0]).Font.Index;
                    foreach (CellXf xf in xfs)
                    {
                        if (res != xf.Font.Index) return -4142;
                    }
                    return res;
                }
            }


            /// <summary>
            /// Forwards the rebind to the font of every gathered format, so the whole span moves to
            /// the same font index.
            /// </summary>
            public void Rebind(int index)
            {
                foreach (CellXf xf in xfs)
                {
                    xf.Font.Rebind(index);
                }
            }
        }

        /// <summary>
        /// Yields only positions where GetCell(r, c, false) returns a cell, scanning left to right
        /// within the column span and then down the rows up to MaxRowNumber. State: r = -1 means
        /// not started, c = -1 means finished.
        /// </summary>
        private sealed class Enumerator : IEnumerator<Cell>
        {
            private readonly ColumnsRange range;
            private readonly WorksheetData ws;
            /// <summary>
            /// Current position; nextCell is true after a cell has been returned, which forces
            /// Iterate to step past it before looking again.
            /// </summary>
            private int r, c;
            private bool nextCell;

            public Enumerator(ColumnsRange range)
            {
                this.range = range;
                ws = range.Worksheet;
                Reset();
            }

            /// <summary>
            /// Both Current views read the cell at (r, c) through the two-argument GetCell.
            /// </summary>
            Cell IEnumerator<Cell>.Current
            {
                get { return ws.GetCell(r, c); }
            }

            object IEnumerator.Current
            {
                get { return ws.GetCell(r, c); }
            }

            /// <summary>
            /// Advances until it reaches a position with a cell or runs past the last row. The loop
            /// runs while the current position is empty or the previous call's cell still has to be
            /// skipped. Example with columns 2..3: from (0,3) the step wraps to (1,2). Past
            /// MaxRowNumber, c becomes -1 and the method returns false.
            /// </summary>
            private bool Iterate()
            {
                while ((ws.GetCell(r, c, false) == null && c != -1) || nextCell)
                {
                    nextCell = false;
                    c++;
                    if (c > range.right)
                    {
                        c = range.left;
                        r++;
                    }
                    if (r > WorksheetLimits.MaxRowNumber)
                    {
                        c = -1;
                        break;
                    }
                }
                // Records whether a cell was found, so the next call steps past it before testing
                // again.
                nextCell = c != -1 && ws.GetCell(r, c, false) != null;
                return nextCell;
            }

            /// <summary>
            /// The first call places the cursor at (0, left) and checks that position itself; later
            /// calls move on from the last cell returned. Once c is -1, it keeps returning false.
            /// </summary>
            public bool MoveNext()
            {
                if (c == -1) return false;
                if (r == -1)
                {
                    r = 0;
                    c = range.left;
                    return Iterate();
                }
                return Iterate();
            }

            /// <summary>
            /// Puts the enumerator back in the not-started state that MoveNext detects through r ==
            /// -1.
            /// </summary>
            public void Reset()
            {
                r = -1;
                c = 0;
            }

            public void Dispose()
            {
            }
        }

        public override IEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Inclusive span: columns 2..4 give 3.
        /// </summary>
        public override int Width
        {
            get { return right - left + 1; }
        }

        /// <summary>
        /// Always the full worksheet row count, since the range covers entire columns.
        /// </summary>
        public override int Height
        {
            get { return WorksheetLimits.MaxRowsCount; }
        }


        /// <summary>
        /// Raises every column to one more than the shared level. If levels are mixed, OutlineLevel
        /// reads -1, so all columns end up at 0.
        /// </summary>
        public override void Group()
        {
            OutlineLevel = OutlineLevel + 1;
        }

        /// <summary>
        /// Lowers the level only when the shared level is positive; a mixed span (-1) or level 0 is
        /// left unchanged.
        /// </summary>
        public override void Ungroup()
        {
            if (OutlineLevel > 0) OutlineLevel = OutlineLevel - 1;
        }

        /// <summary>
        /// True when every column is a summary column, false when none is, and Undefined when the
        /// span mixes both.
        /// </summary>
        public override BooleanWrapper Summary
        {
            get
            {
                bool summary = true;
                bool notSummary = true;
                for (int i = left; i <= right; i++)
                {
                    if (IsSummary(i))
                    {
                        notSummary = false;
                    }
                    else
                    {
                        summary = false;
                    }
                }
                // When both flags have been cleared, at least one column of each kind was seen.
                if (!summary && !notSummary) return BooleanWrapper.Undefined;
                return summary;
            }
        }

        /// <summary>
        /// Decides from the ColSummaryRight flag and outline levels whether column i is a summary
        /// column. If ColSummaryRight is false, it looks at the column to the right; otherwise at
        /// the column to the left. Example: with ColSummaryRight false, column 3 at level 0 next to
        /// column 4 at level 1 is a summary column.
        /// </summary>
        private bool IsSummary(int i)
        {
            WorksheetData.ColumnInfo column = worksheet.ColumnInfos[i];
            if (column == null) return false;
            if (worksheet.WsBoolData.ColSummaryRight == false)
            {
                WorksheetData.ColumnInfo nextColumn = worksheet.ColumnInfos[i + 1];
                if ((nextColumn != null) && (column.OutLevel + 1 == nextColumn.OutLevel))
                    return true;
            }
            else
            {
                WorksheetData.ColumnInfo prevColumn = worksheet.ColumnInfos[i - 1];
                // The i != 0 test keeps column 0 from being counted as a summary column when
                // summaries sit to the right.
                if ((i != 0) && (prevColumn != null) && (column.OutLevel + 1 == prevColumn.OutLevel))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reads Manual only when a vertical break sits at the left column and spans exactly this
        /// range's rows (Row through Row + Height - 1); anything else reads None.
        /// </summary>
        internal override PageBreak PageBreak
        {
            get
            {
                foreach (Implementation.VPageBreak pb in Worksheet.VPageBreaks)
                {
                    if (pb.Column == Column
                        && pb.FirstRow == Row
                        && pb.LastRow == Row + Height - 1)
                    {
                        return PageBreak.Manual;
                    }
                }
                return PageBreak.None;
            }
            set
            {
                // Clearing removes every vertical break at this column, whatever rows it spans.
                // Matches are collected first and removed afterwards, so the collection is not
                // changed while it is being enumerated.
                if (value == PageBreak.None)
                {
                    ArrayList arr = new ArrayList();
                    foreach (Implementation.VPageBreak pb in Worksheet.VPageBreaks)
                    {
                        if (pb.Column == Column)
                        {
                            arr.Add(pb);
                        }
                    }
                    foreach (Implementation.VPageBreak pb in arr)
                    {
                        worksheet.VPageBreaks.Remove(pb);
                    }
                }
                else if (value == PageBreak.Manual)
                {
                    Worksheet.VPageBreaks.Add(new Implementation.VPageBreak(Column));
                }
            }
        }

        /// <summary>
        /// Delegates to an AreaRange spanning row 0 through the last row of the same columns.
        /// </summary>
        public override void Merge(bool across)
        {
            new AreaRange(Worksheet, 0, left, WorksheetLimits.MaxRowNumber, right).Merge(across);
        }

        /// <summary>
        /// Borders facade built like the font and interior ones: a format list of column Xfs plus
        /// existing cell formats, with uniform-or-marker reads and write-to-all setters.
        /// </summary>
        private sealed class BordersImpl : IBorders
        {
            private readonly ColumnsRange range;
            private readonly ArrayList xfs;

            public BordersImpl(ColumnsRange range)
            {
                this.range = range;
                xfs = new ArrayList();
                for (int i = range.left; i <= range.right; i++)
                {
                    xfs.Add(range.worksheet.ColumnInfos[i].Xf);
                }
                foreach (Cell cell in range)
                {
                    xfs.Add(cell.CellXf);
                }
            }

            public Color Color
            {
                get
                {
                    int idx = ColorIndex;
                    if (idx == -1) return Color.Empty;
                    return range.Worksheet.Workbook.Colors[idx];
                }
                set
                {
                    ColorIndex = range.Worksheet.Workbook.Colors.GetColorIndex(value);
                }
            }

            /// <summary>
            /// -1 marks differing border colour indexes across the gathered formats.
            /// </summary>
            public int ColorIndex
            {
                get
                {
                    int res = ((CellXf) xfs[0]).Borders.ColorIndex;
                    foreach (CellXf xf in xfs)
                    {
                        if (res != xf.Borders.ColorIndex)
                            return -1;
                    }
                    return res;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Borders.ColorIndex = value;
                    }
                }
            }

            /// <summary>
            /// BorderLineStyle.Undefined when the line styles differ.
            /// </summary>
            public BorderLineStyle LineStyle
            {
                get
                {
                    BorderLineStyle res = ((CellXf) xfs[0]).Borders.LineStyle;
                    foreach (CellXf xf in xfs)
                    {
                        if (res != xf.Borders.LineStyle)
                            return BorderLineStyle.Undefined;
                    }
                    return res;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Borders.LineStyle = value;
                    }
                }
            }

            /// <summary>
            /// BorderWeight.Undefined when the weights differ.
            /// </summary>
            public BorderWeight Weight
            {
                get
                {
                    BorderWeight res = ((CellXf) xfs[0]).Borders.Weight;
                    foreach (CellXf xf in xfs)
                    {
                        if (res != xf.Borders.Weight)
                            return BorderWeight.Undefined;
                    }
                    return res;
                }
                set
                {
                    foreach (CellXf xf in xfs)
                    {
                        xf.Borders.Weight = value;
                    }
                }
            }

            /// <summary>
            /// If the indexed edge's colour index is mixed, returns Color.Empty. Otherwise every
            /// format agrees, so the first format's colour for that edge is returned.
            /// </summary>
            public Color GetColor(BordersIndex index)
            {
                if (GetColorIndex(index) == -1) return Color.Empty;
                return ((CellXf) xfs[0]).Borders.GetColor(index);
            }

            /// <summary>
            /// Turns the colour into a palette index and writes it to the chosen edge of every
            /// gathered format.
            /// </summary>
            public void SetColor(BordersIndex index, Color color)
            {
                SetColorIndex(index, range.Worksheet.Workbook.Colors.GetColorIndex(color));
            }

            /// <summary>
            /// Per-edge version of ColorIndex: the common index for that edge, or -1 if any format
            /// differs.
            /// </summary>
            public int GetColorIndex(BordersIndex index)
            {
                int res = ((CellXf) xfs[0]).Borders.GetColorIndex(index);
                foreach (CellXf xf in xfs)
                {
                    if (res != xf.Borders.GetColorIndex(index))
                        return -1;
                }
                return res;
            }

            public void SetColorIndex(BordersIndex index, int colorIndex)
            {
                foreach (CellXf xf in xfs)
                {
                    xf.Borders.SetColorIndex(index, colorIndex);
                }
            }

            /// <summary>
            /// Per-edge line style, Undefined on any mismatch.
            /// </summary>
            public BorderLineStyle GetLineStyle(BordersIndex index)
            {
                BorderLineStyle res = ((CellXf) xfs[0]).Borders.GetLineStyle(index);
                foreach (CellXf xf in xfs)
                {
                    if (res != xf.Borders.GetLineStyle(index))
                        return BorderLineStyle.Undefined;
                }
                return res;
            }

            public void SetLineStyle(BordersIndex index, BorderLineStyle lineStyle)
            {
                foreach (CellXf xf in xfs)
                {
                    xf.Borders.SetLineStyle(index, lineStyle);
                }
            }

            /// <summary>
            /// Per-edge weight, Undefined on any mismatch.
            /// </summary>
            public BorderWeight GetWeight(BordersIndex index)
            {
                BorderWeight res = ((CellXf) xfs[0]).Borders.GetWeight(index);
                foreach (CellXf xf in xfs)
                {
                    if (res != xf.Borders.GetWeight(index))
                        return BorderWeight.Undefined;
                }
                return res;
            }

            public void SetWeight(BordersIndex index, BorderWeight borderWeight)
            {
                foreach (CellXf xf in xfs)
                {
                    xf.Borders.SetWeight(index, borderWeight);
                }
            }
        }


        /// <summary>
        /// Cached like Font and Interior.
        /// </summary>
        public override IBorders Borders
        {
            get
            {
                if (borders == null) borders = new BordersImpl(this);
                return borders;
            }
        }

        /// <summary>
        /// Only a single column can report detail state; wider spans throw NotSupportedException.
        /// </summary>
        public override bool ShowDetail
        {
            get
            {
                if (Width > 1)
                {
                    throw new NotSupportedException(Resources.GetString("NotSummary"));
                }
                bool shiftForwards = false;
                // With ColSummaryRight false, the detail columns are checked through this[0, 1];
                // otherwise through this[0, -1].
                if (worksheet.WsBoolData.ColSummaryRight == false)
                {
                    shiftForwards = true;
                }
                // That neighbour must be exactly one outline level deeper than this column, else
                // the column is not a summary column and the call throws.
                if (this[0, shiftForwards ? 1 : -1].EntireColumn.OutlineLevel != OutlineLevel + 1)
                {
                    throw new NotSupportedException(Resources.GetString("NotSummary"));
                }
                // Detail is shown when this column's ColumnInfo is not marked Collapsed.
                return !Worksheet.ColumnInfos[Column].Collapsed;
            }
            // Runs the same single-column and summary checks as the getter, then stores the
            // inverse of the value in Collapsed.
            set
            {
                if (Width > 1)
                {
                    throw new NotSupportedException(Resources.GetString("NotSummary"));
                }
                bool shiftForwards = false;
                if (worksheet.WsBoolData.ColSummaryRight == false)
                {
                    shiftForwards = true;
                }
                if (this[0, shiftForwards ? 1 : -1].EntireColumn.OutlineLevel != OutlineLevel + 1)
                {
                    throw new NotSupportedException(Resources.GetString("NotSummary"));
                }
                Worksheet.ColumnInfos[Column].Collapsed = !value;
            }
        }

        /// <summary>
        /// True only when every column has DefaultWidth; one column with another width makes it
        /// false.
        /// </summary>
        public override BooleanWrapper UseStandardWidth
        {
            get
            {
                for (int i = left; i < right + 1; i++)
                {
                    if (worksheet.ColumnInfos[i].Width !=
                        WorksheetData.ColumnInfo.DefaultWidth)
                        return false;
                }
                return true;
            }
            // Only true has an effect, resetting every column to DefaultWidth. Assigning false
            // leaves widths unchanged.
            set
            {
                if (value)
                {
                    for (int i = left; i < right + 1; i++)
                    {
                        worksheet.ColumnInfos[i].Width =
                            WorksheetData.ColumnInfo.DefaultWidth;
                    }
                }
            }
        }
    }
}
