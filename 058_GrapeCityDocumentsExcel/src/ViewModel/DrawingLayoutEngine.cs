/*
 * Lays out a printed sheet page in drawing coordinates. The constructor wraps the page's row
 * heights in ColumnRuns and its column widths in RowRuns; every other method goes through these
 * maps to turn raw sheet indexes into compact indexes and running offsets. It then makes two
 * passes over the CellStyleData lists from GetChartRanges for the given rows, working out how far
 * each label's text spills into neighbouring columns, and stores the results in HorizontalLayout
 * and VerticalLayout. It also collects shape and background picture geometry for area queries. The
 * bounds methods turn cells, merges and ranges into rectangles using the same maps.
 */
using GrapeCity.Documents.Excel.Drawing;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class DrawingLayoutEngine
    {
        /// <summary>
        /// The page supplies the sheet, the size maps and the measuring context.
        /// </summary>
        private readonly PrintSheetPage page;
        /// <summary>
        /// Built from the page's row heights; the code uses it for row indexes and vertical
        /// offsets.
        /// </summary>
        RunLengthMap columnRuns;
        /// <summary>
        /// Built from the page's column widths; the code uses it for column indexes and horizontal
        /// offsets.
        /// </summary>
        RunLengthMap rowRuns;
        /// <summary>
        /// Sheet range manager read in the constructor; ExpandedCells is derived from it.
        /// </summary>
        IRangeEditor cells;
        /// <summary>
        /// Compact copy of Cells, built the first time ExpandedCells is read.
        /// </summary>
        IRangeEditor expandedCells;
        /// <summary>
        /// Result of the horizontal pass, with a RunList that maps each kept label's row and
        /// columns to its position in the list.
        /// </summary>
        private readonly RowData horizontalLayout;
        private RowData verticalLayout;
        /// <summary>
        /// Geometry of the sheet shapes that AddShape keeps, filtered later by ShapesIn.
        /// </summary>
        private readonly List<ShapeGeometry> shapes;
        private readonly List<ShapeGeometry> backgroundPictures;
        /// <summary>
        /// Zero means not yet measured; DefaultSize fills it on first read.
        /// </summary>
        private double defaultSize;
        private static readonly ILogger logger = LogHelper.GetLogger<DrawingLayoutEngine>();

        public Worksheet2 Host
        {
            get
            {
                return page.Sheet;
            }
        }
        public RunLengthMap ColumnRuns
        {
            get
            {
                return columnRuns;
            }
            set
            {
                columnRuns = value;
            }
        }
        public RunLengthMap RowRuns
        {
            get
            {
                return rowRuns;
            }
            set
            {
                rowRuns = value;
            }
        }
        public IRangeEditor Cells
        {
            get
            {
                return cells;
            }
            set
            {
                cells = value;
            }
        }
        public IRangeEditor ExpandedCells
        {
            get
            {
                // Built once, from the ranges in Cells, on the first access; setting Cells later
                // does not rebuild it. Each range goes through ToCellRange because GetCellBounds
                // works in compact coordinates.
                if (expandedCells == null)
                {
                    expandedCells = new RangeSet2(null);
                    foreach (CellRange4 range in cells.Ranges)
                    {
                        expandedCells.Ranges.Add(this.ToCellRange(range));
                    }
                }
                return expandedCells;
            }
        }
        public RowData HorizontalLayout
        {
            get
            {
                return horizontalLayout;
            }
        }
        public RowData VerticalLayout
        {
            get
            {
                return verticalLayout;
            }
        }

        public double DefaultSize
        {
            get
            {
                // Zero doubles as the not-yet-measured marker, so the measurement runs on the
                // first read and the result is cached after that.
                if (defaultSize == 0d)
                {
                    FontStyle2 font = Host.Book.GetDefinedStyle(0).Font;
                    IValueFactory graphics = page.Context.Settings;
                    Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, "Get graphics: " + TypeNameFormatter.GetTypeName(graphics), Array.Empty<object>());
                    // Height of the letter A in the font of workbook style 0, measured by the page
                    // context's settings.
                    double size = graphics.CreateTypedValue("A", font, null, true, 0d).Height;
                    Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, "Get measured defaultSize: " + size.ToString(), Array.Empty<object>());
                    // Adds the larger of ten percent or two units: a height of 15 gives max(16.5,
                    // 17) = 17, and a height of 30 gives max(33, 32) = 33.
                    size = Math.Max(size * 1.1, size + 2d);
                    defaultSize = size;
                }
                return defaultSize;
            }
        }
        /// <summary>
        /// Order matters here. BuildLayouts reads RowRuns, ColumnRuns and the page context, so both
        /// maps are set first. The layouts are built into locals and stored in the fields only
        /// afterwards. startRow and rowCount go unchanged to GetChartRanges, and the shapes are
        /// collected last.
        /// </summary>
        public DrawingLayoutEngine(PrintSheetPage page, int startRow, int rowCount)
        {
            this.page = page;
            columnRuns = new RunLengthMap(page.GetRowHeights());
            rowRuns = new RunLengthMap(page.GetColumnWidths());
            cells = ((Worksheet3)Host.Core).CellData.RangeManager;
            RowData horizontal = new RowData();
            RowData vertical = new RowData();
            this.BuildLayouts(horizontal, vertical, startRow, rowCount);
            horizontalLayout = horizontal;
            verticalLayout = vertical;
            shapes = this.CollectShapes(Host.Core.Shapes);
            backgroundPictures = this.CollectShapes(Host.Core.BackgroundPictures);
        }

        /// <summary>
        /// Lays out from row 0 over the page's RowCountOverride rows.
        /// </summary>
        public DrawingLayoutEngine(PrintSheetPage page)
            : this(page, 0, page.RowCountOverride)
        {
        }
        /// <summary>
        /// Width needed for an integer's text. The character count of value.ToString(), with a
        /// minimum of 3, is multiplied by the workbook's measure for ExportFormat.Pdf, and a fixed
        /// multiple of the style 0 font size is added. For 7 the count is 3, for -42 it is 3, and
        /// for 12345 it is 5.
        /// </summary>
        public double MeasureWidth(int value)
        {
            int digits = Math.Max(value.ToString().Length, 3);
            return Host.Book.MeasureValue(ExportFormat.Pdf) * digits + 0.36363636363636365 * Host.Book.GetDefinedStyle(0).Font.Size;
        }

        private List<ShapeGeometry> CollectShapes(ShapeCollection2 collection)
        {
            List<ShapeGeometry> result = new List<ShapeGeometry>();
            foreach (ShapeBase shape in collection)
            {
                this.AddShape(result, shape);
            }
            return result;
        }

        private void AddShape(List<ShapeGeometry> list, ShapeBase shape)
        {
            // A shape goes on only when IsLocked2 and IsUnlocked are both true; any other shape is
            // skipped, and for a group all of its items are skipped with it.
            if (!shape.IsLocked2 || !shape.IsUnlocked)
            {
                return;
            }
            // Each of these types, GroupModel included, becomes one ShapeGeometry built from its
            // bounding box and rotated bounding box. A Drawing.GroupShape instead adds its items
            // one by one through recursion, and each item passes the same checks. Shapes of any
            // other type are dropped.
            if (shape is PictureShape || shape is AutoShape2 || shape is ConnectorShape || shape is GroupModel || shape is ChartShape || shape is PictureShape2 || shape is FormControlShape)
            {
                ShapeBase source = shape;
                DoubleRect boundingBox = source.BoundingBox;
                DoubleRect rotatedBox = source.RotatedBoundingBox;
                ShapeGeometry geometry = new ShapeGeometry(shape, boundingBox, rotatedBox);
                list.Add(geometry);
                return;
            }
            if (shape is GrapeCity.Documents.Excel.Drawing.GroupShape)
            {
                ShapeCollection items = ((GrapeCity.Documents.Excel.Drawing.GroupShape)shape).GroupItems;
                for (int i = 0; i < items.ShapeCount; i++)
                {
                    this.AddShape(list, items[i]);
                }
            }
        }

        /// <summary>
        /// Returns a new list, in collection order, of the collected shapes whose Box intersects
        /// the area; the list is empty when none do.
        /// </summary>
        public List<ShapeGeometry> ShapesIn(DoubleRect area)
        {
            List<ShapeGeometry> result = new List<ShapeGeometry>();
            foreach (ShapeGeometry geometry in shapes)
            {
                if (area.IntersectsWith(geometry.Box))
                {
                    result.Add(geometry);
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the same intersection filter to the background pictures.
        /// </summary>
        public List<ShapeGeometry> BackgroundPicturesIn(DoubleRect area)
        {
            List<ShapeGeometry> result = new List<ShapeGeometry>();
            foreach (ShapeGeometry geometry in backgroundPictures)
            {
                if (area.IntersectsWith(geometry.Box))
                {
                    result.Add(geometry);
                }
            }
            return result;
        }

        /// <summary>
        /// Works out, for each label cell, the compact column span its text covers. The
        /// CellStyleData fields are used by role. Indent is the raw row and RotationAngle is the
        /// raw column of the label's own cell. BorderRight is that cell's compact column, and
        /// BorderTop and BorderBottom are the compact first and last columns the text may reach.
        /// Layer is the indent level, and LineWidth and Height hold the left and right x of the
        /// text.
        /// </summary>
        private void BuildLayouts(RowData horizontal, RowData vertical, int startRow, int rowCount)
        {
            // The digit width (CellRenderBase.DigitWidth): a quarter of it pads each side of the
            // text (CellRenderer.DefaultOffset) and each indent level is one digit wide.
            double dpiRatio = page.Context.MeasureValue();
            double halfDpi = dpiRatio / 2;
            List<CellStyleData> horizontalCells = new List<CellStyleData>();
            List<CellStyleData> verticalCells = new List<CellStyleData>();
            bool ok = false;
            // The returned list replaces the empty horizontalCells; verticalCells is passed in
            // here and iterated in the second pass.
            horizontalCells = page.Sheet.Core.GetChartRanges(startRow, rowCount, horizontalCells, verticalCells, ref ok);
            List<CellStyleData> labels = new List<CellStyleData>();
            // Maps cell regions to indexes in labels, so a region lookup yields the label that
            // covers it.
            RunList<int> labelMap = new RunList<int>();
            foreach (CellStyleData label in horizontalCells)
            {
                // The allowed span is turned into raw columns so it can be checked against the
                // sheet's merged ranges.
                int startColumn = RowRuns.ToRawIndex(label.BorderTop);
                // A BorderBottom of 16383 or more is not converted, and the raw end stays at
                // 16383.
                int endColumn = 16383;
                if (label.BorderBottom < 16383)
                {
                    endColumn = RowRuns.ToRawIndex(label.BorderBottom);
                }
                int originalStart = startColumn;
                int originalEnd = endColumn;
                // Merges that overlap the label's row across the span trim it. A merge starting
                // right of the label's cell ends the span just before the merge, and a merge
                // ending at or before the cell starts the span at the merge's EndColumn. For
                // example, a label at column 5 with span 2..10 and a merge with FirstColumn 7 ends
                // at 6. In this pass, a merge covering the label's own column leaves the span
                // unchanged.
                foreach (CellRange4 merge in page.Sheet.Core.EnumerateOverlapping(new CellRange4(label.Indent, startColumn, 1, endColumn - startColumn + 1)))
                {
                    if (merge.FirstColumn > label.RotationAngle)
                    {
                        if (endColumn >= merge.FirstColumn)
                        {
                            endColumn = merge.FirstColumn - 1;
                        }
                    }
                    else if (merge.EndColumn <= label.RotationAngle && startColumn < merge.EndColumn)
                    {
                        startColumn = merge.EndColumn;
                    }
                }
                // Only changed bounds are written back, so an untouched BorderBottom at or past
                // 16383 keeps its value.
                if (startColumn != originalStart)
                {
                    label.BorderTop = this.RowRuns.ToCompactIndex(startColumn);
                }
                if (endColumn != originalEnd)
                {
                    label.BorderBottom = this.RowRuns.ToCompactIndex(endColumn);
                }
                // A rich-text value with a number format is replaced by the string of the raw cell
                // value when that string differs from Text, so the measurement below receives the
                // string as its value.
                if (label.Value is List<RichTextRun> && !string.IsNullOrEmpty(label.Fill.FormatCode))
                {
                    object cellValue = this.page.Sheet.GetCellValueRaw(label.Indent, label.RotationAngle, true);
                    string text = (cellValue != null ? cellValue.ToString() : string.Empty);
                    if (!(text == label.Text))
                    {
                        label.Value = text;
                    }
                }
                // The text width grows by the padding (half a digit) plus one digit per indent level.
                double width = this.page.Context.Settings.CreateTypedValue(label.Text, label.NumberFormat, label.Value, false, 0d).Width;
                double indent = label.Layer * dpiRatio;
                width = width + halfDpi + indent;
                // Left: the text starts at the cell's left edge, so Height stores the x of its
                // right end, and the span is capped at the column that holds that x. With columns
                // 64 wide, a cell in compact column 2 and a width of 150, Height = 128 + 150 = 278
                // and IndexOfValue(278) = 4, so the span ends at column 4 unless BorderBottom is
                // already smaller.
                if (label.HorizontalAlignment == HorizontalAlignment.Left)
                {
                    label.Height = this.RowRuns.CumulativeValue(label.BorderRight) + width;
                    label.BorderBottom = Math.Min(this.RowRuns.IndexOfValue(label.Height), label.BorderBottom);
                }
                else if (label.HorizontalAlignment == HorizontalAlignment.Right)
                {
                    label.LineWidth = this.RowRuns.CumulativeValue(label.BorderRight + 1) - width;
                    label.BorderTop = Math.Max(this.RowRuns.IndexOfValue(label.LineWidth), label.BorderTop);
                }
                else if (label.HorizontalAlignment == HorizontalAlignment.Center)
                {
                    double left = this.RowRuns.CumulativeValue(label.BorderRight);
                    double right = this.RowRuns.CumulativeValue(label.BorderRight + 1);
                    double middle = (left + right) / 2;
                    label.LineWidth = middle - width / 2;
                    label.Height = middle + width / 2;
                    label.BorderTop = Math.Max(this.RowRuns.IndexOfValue(label.LineWidth), label.BorderTop);
                    label.BorderBottom = Math.Min(this.RowRuns.IndexOfValue(label.Height), label.BorderBottom);
                }
                else if (label.HorizontalAlignment == HorizontalAlignment.CenterContinuous)
                {
                    double left = this.RowRuns.CumulativeValue(label.BorderRight);
                    int span = label.Padding;
                    double right = this.RowRuns.CumulativeValueMapped(label.RotationAngle + span);
                    double middle = (left + right) / 2;
                    double margin = 0.5;
                    double available = right - left - margin;
                    if (label.IsShrinkToFit)
                    {
                        width = available;
                    }
                    else
                    {
                        width = Math.Max(width, available);
                    }
                    string formatCode = label.Fill.FormatCode;
                    object value = label.Value;
                    Worksheet2 sheet = this.page.Sheet;
                    IFormatCache formatCache = sheet.Core.CellValues.Sheet;
                    Workbook workbook = sheet.Book;
                    IFormatSectionHolder sections = formatCache.Sections;
                    // A CellSizeMeasurer is swapped in as the sections' Section for this
                    // formatting, and the previous Section is restored right after so that later
                    // formatting on the sheet uses it again.
                    INumberParser previousSection = sections.Section;
                    sections.Section = new CellSizeMeasurer(workbook.DefaultFormat, label.NumberFormat);
                    IFormatter formatter = formatCache.GetFormatterOrDefault(formatCode, workbook.WorkbookModel.Culture);
                    // The result of FormatNumber is not used, and only HasColor is read
                    // afterwards; an ArgumentException from the call is swallowed.
                    try
                    {
                        formatter.FormatNumber(value, available);
                    }
                    catch (ArgumentException)
                    {
                    }
                    sections.Section = previousSection;
                    bool hasColor = formatter.HasColor;
                    label.LineWidth = middle - width / 2;
                    label.Height = middle + width / 2;
                    // When the format has a color, both bounds collapse to the label's own column,
                    // so the count check below drops the label. Otherwise Opacity keeps the
                    // available width and the span is clamped as for Center.
                    if (hasColor)
                    {
                        label.BorderTop = label.BorderRight;
                        label.BorderBottom = label.BorderRight;
                    }
                    else
                    {
                        label.Opacity = available;
                        label.BorderTop = Math.Max(this.RowRuns.IndexOfValue(label.LineWidth), label.BorderTop);
                        label.BorderBottom = Math.Min(this.RowRuns.IndexOfValue(label.Height), label.BorderBottom);
                    }
                }
                // RotationAngle is rewritten as the raw column of BorderRight, and BorderLeft
                // takes the compact row from Indent.
                label.RotationAngle = this.RowRuns.ToRawIndex(label.BorderRight);
                label.BorderLeft = this.ColumnRuns.ToCompactIndex(label.Indent);
                // Only labels that reach past one compact column are kept. The map region covers
                // row BorderLeft and columns BorderTop through BorderBottom and points to the
                // label's index in labels. A label that fits its own column goes into neither.
                if (label.BorderBottom > label.BorderTop)
                {
                    labels.Add(label);
                    labelMap.SetRegion(new CellRange4(label.BorderLeft, label.BorderTop, 1, label.BorderBottom - label.BorderTop + 1), labels.Count - 1);
                }
            }
            horizontal.Cells = labels;
            horizontal.Metadata = labelMap;
            // New containers, so the vertical pass does not add to the horizontal results already
            // stored.
            labels = new List<CellStyleData>();
            labelMap = new RunList<int>();
            // The vertical pass follows the horizontal one. A label inside a merge that covers its
            // own cell takes the merge's column bounds and is not measured.
            ok = false;
            foreach (CellStyleData label in verticalCells)
            {
                int startColumn = RowRuns.ToRawIndex(label.BorderTop);
                int endColumn = 16383;
                if (label.BorderBottom < 16383)
                {
                    endColumn = RowRuns.ToRawIndex(label.BorderBottom);
                }
                int originalStart = startColumn;
                int originalEnd = endColumn;
                bool merged = false;
                foreach (CellRange4 merge in page.Sheet.Core.EnumerateOverlapping(new CellRange4(label.Indent, startColumn, 1, endColumn - startColumn + 1)))
                {
                    if (merge.FirstColumn > label.RotationAngle)
                    {
                        if (endColumn >= merge.FirstColumn)
                        {
                            endColumn = merge.FirstColumn - 1;
                        }
                    }
                    else if (merge.EndColumn <= label.RotationAngle)
                    {
                        if (startColumn < merge.EndColumn)
                        {
                            startColumn = merge.EndColumn;
                        }
                    }
                    else if (merge.FirstRow <= label.Indent && merge.EndRow >= label.Indent)
                    {
                        // Once merged is set, trims from other merges are discarded, because only
                        // the !merged branch writes them back; a later covering merge still
                        // overwrites these bounds.
                        merged = true;
                        label.BorderTop = this.RowRuns.ToCompactIndex(merge.FirstColumn);
                        label.BorderBottom = this.RowRuns.ToCompactIndex(merge.EndColumn - 1);
                    }
                }
                if (!merged)
                {
                    if (startColumn != originalStart)
                    {
                        label.BorderTop = this.RowRuns.ToCompactIndex(startColumn);
                    }
                    if (endColumn != originalEnd)
                    {
                        label.BorderBottom = this.RowRuns.ToCompactIndex(endColumn);
                    }
                    // Line height of the label's font, used only for rotated text.
                    double lineHeight = page.Context.Settings.CreateNumberValue(label.NumberFormat.Name, label.NumberFormat.Size, label.NumberFormat.Bold, label.NumberFormat.Italic).Height;
                    double width = page.Context.Settings.CreateTypedValue(label.Text, label.NumberFormat, label.Value, false, 0d).Width;
                    // Rotated text takes the horizontal extent of its box, width·cos θ +
                    // lineHeight·sin θ. At 30 degrees, with a width of 100 and a line height of
                    // 20, that is 86.6 + 10 = 96.6. Angles between 90 and 180 use the rotation
                    // minus 90, and any other angle keeps the plain width.
                    double rotation = label.Fill.Alignment.TextRotation;
                    if (rotation > 0d && rotation < 90d)
                    {
                        float angle = (float)(rotation * Math.PI / 180d);
                        width = (width * Math.Cos((double)angle)) + (lineHeight * Math.Sin((double)angle));
                    }
                    else if (rotation > 90d && rotation < 180d)
                    {
                        float angle = (float)((rotation - 90d) * Math.PI / 180d);
                        width = (width * Math.Cos((double)angle)) + (lineHeight * Math.Sin((double)angle));
                    }
                    double indent = label.Layer * dpiRatio;
                    width = width + halfDpi + indent;
                    // Uses the same alignment rules as the horizontal pass; any other alignment
                    // keeps the span as trimmed by the merges.
                    if (label.HorizontalAlignment == HorizontalAlignment.Left)
                    {
                        label.Height = this.RowRuns.CumulativeValue(label.BorderRight) + width;
                        label.BorderBottom = Math.Min(this.RowRuns.IndexOfValue(label.Height), label.BorderBottom);
                    }
                    else if (label.HorizontalAlignment == HorizontalAlignment.Right)
                    {
                        label.LineWidth = this.RowRuns.CumulativeValue(label.BorderRight + 1) - width;
                        label.BorderTop = Math.Max(this.RowRuns.IndexOfValue(label.LineWidth), label.BorderTop);
                    }
                    else if (label.HorizontalAlignment == HorizontalAlignment.Center)
                    {
                        double left = this.RowRuns.CumulativeValue(label.BorderRight);
                        double right = this.RowRuns.CumulativeValue(label.BorderRight + 1);
                        double middle = (left + right) / 2;
                        label.LineWidth = middle - width / 2;
                        label.Height = middle + width / 2;
                        label.BorderTop = Math.Max(this.RowRuns.IndexOfValue(label.LineWidth), label.BorderTop);
                        label.BorderBottom = Math.Min(this.RowRuns.IndexOfValue(label.Height), label.BorderBottom);
                    }
                }
                label.RotationAngle = this.RowRuns.ToRawIndex(label.BorderRight);
                label.BorderLeft = this.ColumnRuns.ToCompactIndex(label.Indent);
                // Same keep rule and map region as in the horizontal pass.
                if (label.BorderBottom > label.BorderTop)
                {
                    labels.Add(label);
                    labelMap.SetRegion(new CellRange4(label.BorderLeft, label.BorderTop, 1, label.BorderBottom - label.BorderTop + 1), labels.Count - 1);
                }
            }
            vertical.Cells = labels;
            vertical.Metadata = labelMap;
        }

        /// <summary>
        /// Converts a raw sheet range to compact indexes, with columns going through RowRuns and
        /// rows through ColumnRuns. The counts are end minus first, so EndRow and EndColumn act as
        /// one past the last. A raw end in an uncovered gap maps to the next covered compact index:
        /// with spans at raw 0..2 and 5..9, raw 4 becomes 3.
        /// </summary>
        public CellRange4 ToCellRange(CellRange4 range)
        {
            int firstColumn = this.RowRuns.ToCompactIndex(range.FirstColumn);
            int endColumn = this.RowRuns.ToCompactIndex(range.EndColumn);
            int firstRow = this.ColumnRuns.ToCompactIndex(range.FirstRow);
            int endRow = this.ColumnRuns.ToCompactIndex(range.EndRow);
            return new CellRange4(firstRow, firstColumn, endRow - firstRow, endColumn - firstColumn);
        }

        /// <summary>
        /// Converts from compact to raw. Indexes should stay below TotalCount, because ToRawIndex
        /// returns -1 from there on.
        /// </summary>
        public CellRange4 ToSheetRange(CellRange4 range)
        {
            int firstColumn = this.RowRuns.ToRawIndex(range.FirstColumn);
            int endColumn = this.RowRuns.ToRawIndex(range.EndColumn);
            int firstRow = this.ColumnRuns.ToRawIndex(range.FirstRow);
            int endRow = this.ColumnRuns.ToRawIndex(range.EndRow);
            return new CellRange4(firstRow, firstColumn, endRow - firstRow, endColumn - firstColumn);
        }

        /// <summary>
        /// Takes a compact row and column, widens them through ExpandedCells.ExpandRange and reads
        /// the edges as running offsets, with rows from ColumnRuns and columns from RowRuns.
        /// </summary>
        internal DoubleRect GetCellBounds(int row, int column)
        {
            CellRange4 merge = this.ExpandedCells.ExpandRange(new CellRange4(row, column, 1, 1));
            double top = this.ColumnRuns.CumulativeValue(merge.FirstRow);
            double bottom = this.ColumnRuns.CumulativeValue(merge.EndRow);
            double left = this.RowRuns.CumulativeValue(merge.FirstColumn);
            double right = this.RowRuns.CumulativeValue(merge.EndColumn);
            return new DoubleRect(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Raw sheet indexes are made compact first, so an index in an uncovered gap lands on the
        /// next covered one.
        /// </summary>
        internal DoubleRect GetCellBoundsAt(int row, int column)
        {
            int compactRow = this.ColumnRuns.ToCompactIndex(row);
            int compactColumn = this.RowRuns.ToCompactIndex(column);
            return this.GetCellBounds(compactRow, compactColumn);
        }

        /// <summary>
        /// Turns a compact range straight into offsets with no merge expansion, and the End values
        /// give the far edges.
        /// </summary>
        internal DoubleRect GetRangeBounds(CellRange4 range)
        {
            double top = this.ColumnRuns.CumulativeValue(range.FirstRow);
            double bottom = this.ColumnRuns.CumulativeValue(range.EndRow);
            double left = this.RowRuns.CumulativeValue(range.FirstColumn);
            double right = this.RowRuns.CumulativeValue(range.EndColumn);
            return new DoubleRect(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// A raw range is converted by ToCellRange first.
        /// </summary>
        internal DoubleRect GetRangeBoundsFromCells(CellRange4 range)
        {
            return this.GetRangeBounds(this.ToCellRange(range));
        }

        /// <summary>
        /// Takes a raw row and column and reads the edge at the compact index as a running offset.
        /// The offset inside the cell is added only when ContainsIndex finds the index covered, so
        /// an anchor in an uncovered gap sits on the next covered edge with no offset.
        /// </summary>
        internal DoublePoint GetAnchorPoint(int row, int column, double rowOffset, double columnOffset)
        {
            double x = this.RowRuns.CumulativeValue(this.RowRuns.ToCompactIndex(column));
            if (this.RowRuns.ContainsIndex(column))
            {
                x += columnOffset;
            }
            double y = this.ColumnRuns.CumulativeValue(this.ColumnRuns.ToCompactIndex(row));
            if (this.ColumnRuns.ContainsIndex(row))
            {
                y += rowOffset;
            }
            return new DoublePoint(x, y);
        }
    }
}
