/*
 * Renders one rectangular block of a sheet for a printed page. Initialize records the range, takes
 * its pixel bounds and the shared axis layouts from the page's layout engine, builds running row
 * and column offsets, and then builds the child layers. These are an optional shape layer, one
 * renderer per cell record, and fill, border, header, optional print-area border and shape layers,
 * each sized to the whole block. CreateCellRenderer picks each cell's renderer type. SetCellText
 * turns each value into display text, fitting numbers to the column through GetMaxCharCount,
 * FormatGeneralNumber, FitNumber and FitScientific.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel.ViewModel
{
    class PageRenderer : ViewModelItem
    {
        /// <summary>
        /// Each boundary array has one more entry than there are cells. Entry i holds the cell's
        /// index and size, and Offset is the running sum of earlier sizes, so the last entry's
        /// Offset is the block's total extent.
        /// </summary>
        GridBoundary[] columnBoundaries;
        GridBoundary[] rowBoundaries;
        CellRenderer[,] cellRenderers;
        PrintSheetPage page;
        /// <summary>
        /// range is built from Initialize's start and end arguments; cellRange is the engine's
        /// ToCellRange form of it, which BuildBoundaries and BuildChildren use for counts and
        /// offsets.
        /// </summary>
        CellRange4 range;
        CellRange4 cellRange;
        /// <summary>
        /// Pixel bounds of range in the page layout. Its size becomes this block's Width and
        /// Height, and its X and Y are subtracted from each cell's bounds to make them relative to
        /// the block.
        /// </summary>
        DoubleRect rangeBounds;
        RowData horizontalLayout;
        RowData verticalLayout;
        PageSettings pageSettings;
        bool printFlag;

        /// <summary>
        /// The page context's settings, used for measuring text in GetMaxCharCount and for the PDF
        /// metrics check in BuildChildren.
        /// </summary>
        IValueFactory ValueFactory { get => this.page.Context.Settings; }

        bool shapeOption;
        bool boundsFlag;
        public bool Bounds { get => this.boundsFlag; set => this.boundsFlag = value; }

        Worksheet2 CurrentSheet => this.page.Sheet;

        internal CellRenderer[,] Cells { get => this.cellRenderers; }
        internal RowData RowAxis { get => this.horizontalLayout; }

        internal RowData ColumnAxis { get => this.verticalLayout; }

        static readonly ILogger logger = LogHelper.GetLogger<PageRenderer>();

        /// <summary>
        /// Must run before the item is used, and its steps depend on their order: rangeBounds must
        /// exist before Width and Height are set, and BuildBoundaries must fill cellRange and the
        /// boundary arrays before BuildChildren reads them.
        /// </summary>
        public void Initialize(PrintSheetPage page, int startRow, int startColumn, int endRow, int endColumn, PageSettings settings, bool printFlag, bool includeShapes = true, Dictionary<BorderLineStyle, CustomBorderStyle> customBorders = null, bool shapeOption = false)
        {
            this.page = page;
            this.pageSettings = settings;
            this.printFlag = printFlag;
            // Start and end are inclusive, so start 2 and end 5 give a count of 4.
            this.range = new CellRange4(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1);
            this.rangeBounds = this.page.ViewModel.GetRangeBoundsFromCells(this.range);
            this.horizontalLayout = this.page.ViewModel.HorizontalLayout;
            this.verticalLayout = this.page.ViewModel.VerticalLayout;
            this.shapeOption = shapeOption;
            this.Width = this.rangeBounds.Width;
            this.Height = this.rangeBounds.Height;
            this.BuildBoundaries();
            this.BuildChildren(includeShapes, customBorders);
        }

        /// <summary>
        /// Row sizes come from engine.ColumnRuns and column sizes from engine.RowRuns, each over
        /// the inclusive span of cellRange. Example: row sizes 20 and 15 give offsets 0, 20 and 35.
        /// </summary>
        void BuildBoundaries()
        {
            DrawingLayoutEngine engine = this.page.ViewModel;
            this.cellRange = engine.ToCellRange(this.range);
            this.rowBoundaries = new GridBoundary[this.cellRange.RowCount + 1];
            int[] indexes = engine.ColumnRuns.GetIndices(this.cellRange.Row, this.cellRange.Row + this.cellRange.RowCount - 1);
            double[] sizes = engine.ColumnRuns.GetValues(this.cellRange.Row, this.cellRange.Row + this.cellRange.RowCount - 1);
            for (int row = 0; row < this.rowBoundaries.Length; row++)
            {
                // The last boundary gets no Index or Size, only the closing Offset.
                if (row < this.rowBoundaries.Length - 1)
                {
                    this.rowBoundaries[row].Index = indexes[row];
                    this.rowBoundaries[row].Size = sizes[row];
                }
                if (row == 0)
                {
                    this.rowBoundaries[row].Offset = 0D;
                }
                else
                {
                    this.rowBoundaries[row].Offset = this.rowBoundaries[row - 1].Offset + this.rowBoundaries[row - 1].Size;
                }
            }
            this.columnBoundaries = new GridBoundary[this.cellRange.ColumnCount + 1];
            indexes = engine.RowRuns.GetIndices(this.cellRange.Column, this.cellRange.Column + this.cellRange.ColumnCount - 1);
            sizes = engine.RowRuns.GetValues(this.cellRange.Column, this.cellRange.Column + this.cellRange.ColumnCount - 1);
            for (int column = 0; column < this.columnBoundaries.Length; column++)
            {
                if (column < this.columnBoundaries.Length - 1)
                {
                    this.columnBoundaries[column].Index = indexes[column];
                    this.columnBoundaries[column].Size = sizes[column];
                }
                if (column == 0)
                {
                    this.columnBoundaries[column].Offset = 0;
                }
                else
                {
                    this.columnBoundaries[column].Offset = this.columnBoundaries[column - 1].Offset + this.columnBoundaries[column - 1].Size;
                }
            }
        }

        /// <summary>
        /// Fetches the cell records for range using the page's gridline, black-and-white and draft
        /// flags and whether the output metrics are PDF. It then attaches row layout annotations,
        /// creates a renderer for each non-null record, and stacks the layer renderers as children.
        /// </summary>
        void BuildChildren(bool includeShapes = true, Dictionary<BorderLineStyle, CustomBorderStyle> customBorders = null)
        {
            SheetData data = CurrentSheet.GetCellRange(this.range, this.pageSettings.PrintGridlines, this.pageSettings.BlackAndWhite, this.pageSettings.Draft, ValueFactory.Metrics == ExportFormat.Pdf);
            List<CellStyleData> rowItems = new List<CellStyleData>();
            // RemoveRegion runs on a clone and leaves the layout's own Metadata as it is. The
            // distinct indexes left over select the CellStyleData entries that are attached to
            // records below and passed to the border layer.
            RunList<int> rowRuns = this.horizontalLayout.Metadata.Clone();
            rowRuns.RemoveRegion(this.cellRange);
            if (!rowRuns.IsEmpty)
            {
                foreach (int index in rowRuns.DistinctValues())
                {
                    rowItems.Add(this.horizontalLayout.Cells[index]);
                }
            }
            // Column items are gathered the same way from verticalLayout, but they are only passed
            // to BorderRenderer and are not attached to records.
            List<CellStyleData> columnItems = new List<CellStyleData>();
            RunList<int> columnRuns = this.verticalLayout.Metadata.Clone();
            columnRuns.RemoveRegion(this.cellRange);
            if (!columnRuns.IsEmpty)
            {
                foreach (int index in columnRuns.DistinctValues())
                {
                    columnItems.Add(this.verticalLayout.Cells[index]);
                }
            }
            CellRange4 extent = new CellRange4(this.range.Row, this.range.Column, this.cellRange.RowCount + 1, this.cellRange.ColumnCount + 1);
            // cellRenderers and the loops below use cellRange.ColumnCount for the first dimension
            // and cellRange.RowCount for the second, which is the order records is indexed in when
            // annotations are attached.
            this.cellRenderers = new CellRenderer[extent.ColumnCount - 1, extent.RowCount - 1];
            CellRecord[,] records = data.Cells;
            foreach (CellStyleData item in rowItems)
            {
                // Each row item goes to the record at row offset BorderLeft - cellRange.Row. Its
                // column offset is clamped to 0 when BorderRight lies left of the block and to the
                // last column when BorderRight reaches EndColumn or beyond. Example: with block
                // Column 5 and ColumnCount 4, BorderRight 3 goes to offset 0 and BorderRight 6,
                // below EndColumn, goes to offset 1.
                if (item.BorderRight < this.cellRange.Column)
                {
                    records[0, item.BorderLeft - this.cellRange.Row].Annotation = item;
                }
                else if (item.BorderRight >= this.cellRange.EndColumn)
                {
                    records[this.cellRange.ColumnCount - 1, item.BorderLeft - this.cellRange.Row].Annotation = item;
                }
                else
                {
                    records[item.BorderRight - this.cellRange.Column, item.BorderLeft - this.cellRange.Row].Annotation = item;
                }
            }
            // Children are rebuilt from scratch. With includeShapes, a ShapeLayerBuilder goes in
            // first, ahead of the fill, border, header and PageShapeBuilder layers added below.
            this.Children.Clear();
            if (includeShapes)
            {
                ShapeLayerBuilder shapeLayer = new ShapeLayerBuilder(this.page, this.range, this.pageSettings);
                shapeLayer.Width = this.Width;
                shapeLayer.Height = this.Height;
                this.Children.Add(shapeLayer);
            }
            for (int row = 0; row < extent.ColumnCount - 1; row++)
            {
                for (int column = 0; column < extent.RowCount - 1; column++)
                {
                    if (records[row, column] != null)
                    {
                        CellRenderer renderer = CreateCellRenderer(records[row, column]);
                        // The PageRowIndex and PageColumnIndex that CreateCellRenderer set from
                        // the record are overwritten here with the two loop indexes.
                        renderer.PageRowIndex = row;
                        renderer.PageColumnIndex = column;
                        this.cellRenderers[row, column] = renderer;
                        // renderer.X holds the format taken from the record in CreateCellRenderer,
                        // so the text follows the cell's own format.
                        SetCellText(renderer, records[row, column].Value, renderer.X);
                        DrawingLayoutEngine engine = this.page.ViewModel;
                        // Cell bounds come from the engine in compact index space and are shifted
                        // by rangeBounds so that they are relative to this block's top-left
                        // corner.
                        int rowIndex = engine.ColumnRuns.ToCompactIndex(renderer.RowIndex);
                        int columnIndex = engine.RowRuns.ToCompactIndex(renderer.ColumnIndex);
                        DoubleRect cellBounds = engine.GetCellBounds(rowIndex, columnIndex);
                        cellBounds.Offset(-this.rangeBounds.X, -this.rangeBounds.Y);
                        ((ViewModelItem)renderer).Bounds = cellBounds;
                    }
                }
            }
            // The fill and border layers are created after the cell loop, so the cellRenderers
            // grid they receive is already filled; both also take the boundary arrays.
            FillRenderer fill = new FillRenderer(this.page, this.columnBoundaries, this.rowBoundaries, this.cellRenderers, this.range, this.cellRange, this.rangeBounds, data, this.horizontalLayout, this.verticalLayout, this.pageSettings, this.printFlag);
            fill.Width = this.Width;
            fill.Height = this.Height;
            this.Children.Add(fill);
            BorderRenderer borders = new BorderRenderer(this.page, this.range, this.cellRange, this.columnBoundaries, this.rowBoundaries, this.cellRenderers, data, rowItems, columnItems, this.pageSettings, customBorders);
            borders.Width = this.Width;
            borders.Height = this.Height;
            this.Children.Add(borders);
            HeaderLayer header = new HeaderLayer(this.page, this.range, this.cellRange, this.columnBoundaries, this.rowBoundaries, this.pageSettings);
            header.Width = this.Width;
            header.Height = this.Height;
            this.Children.Add(header);
            // The print-area border layer is added only when the page settings report IsDirty.
            if (this.pageSettings.IsDirty)
            {
                PrintAreaBorder areaBorder = new PrintAreaBorder(this.page, this.range, this.cellRange);
                areaBorder.Width = this.Width;
                areaBorder.Height = this.Height;
                this.Children.Add(areaBorder);
            }
            if (includeShapes)
            {
                PageShapeBuilder shapes = new PageShapeBuilder(this.page, this.range, this.pageSettings, this.shapeOption);
                shapes.Width = this.Width;
                shapes.Height = this.Height;
                this.Children.Add(shapes);
            }
        }

        /// <summary>
        /// Chooses the renderer type in priority order. A non-null Style is chosen by its
        /// Identifier string: 11, 12 and 13 all map to CheckListLayout, and any unlisted identifier
        /// gets the plain CellRenderer. Otherwise the runtime type of StyleInfo decides, then the
        /// runtime type of Value, and finally the plain CellRenderer. A null record gives null.
        /// </summary>
        CellRenderer CreateCellRenderer(CellRecord record)
        {
            if (record == null)
            {
                return null;
            }
            CellRenderer renderer = null;
            if (record.Style != null)
            {
                if (record.Style.Identifier == "5")
                {
                    renderer = new CheckBoxCell(record.Style, this.page, this.pageSettings);
                }
                else if (record.Style.Identifier == "6")
                {
                    renderer = new BorderedCellRenderer(record.Style, this.page, this.pageSettings);
                }
                else if (record.Style.Identifier == "7")
                {
                    renderer = new DropdownCellRenderer(record.Style, this.page, this.pageSettings);
                }
                else if (record.Style.Identifier == "8")
                {
                    renderer = new TextCellRenderer(record.Style, this.page, this.pageSettings);
                }
                else if (record.Style.Identifier == "16")
                {
                    renderer = new JsonSheetPrinter(record, this.page, this.pageSettings);
                }
                else if (record.Style.Identifier == "12")
                {
                    renderer = new CheckListLayout(record.Style, this.page, this.pageSettings);
                }
                else if (record.Style.Identifier == "11")
                {
                    renderer = new CheckListLayout(record.Style, this.page, this.pageSettings);
                }
                else if (record.Style.Identifier == "13")
                {
                    renderer = new CheckListLayout(record.Style, this.page, this.pageSettings);
                }
                else
                {
                    renderer = new CellRenderer(this.page, this.pageSettings);
                }
            }
            else if (record.StyleInfo is ElementBinding) {
                renderer = new CheckBoxBuilder(record.StyleInfo as ElementBinding, this.page, this.pageSettings);
            }
            else if (record.StyleInfo is FieldOptions) {
                renderer = new TextBoxBuilder(record.StyleInfo as FieldOptions, this.page, this.pageSettings);
            }
            else if (record.StyleInfo is IntArrayOptions) {
                renderer = new ListBoxBuilder(record.StyleInfo as IntArrayOptions, this.page, this.pageSettings);
            }
            else if (record.StyleInfo is FlagOptions) {
                renderer = new ComboBoxBuilder(record.StyleInfo as FlagOptions, this.page, this.pageSettings);
            }
            else if (record.StyleInfo is BoundValue) {
                renderer = new RadioButtonGroupBuilder(record.StyleInfo as BoundValue, this.page, this.pageSettings);
            }
            else if (record.StyleInfo is LinkedElement) {
                renderer = new RadioButtonItemBuilder(record.StyleInfo as LinkedElement, this.page, this.pageSettings);
            }
            else if (record.StyleInfo is ColorScheme) {
                renderer = new PushButtonBuilder(record.StyleInfo as ColorScheme, this.page, this.pageSettings);
            }
            else if (record.StyleInfo is ListStyle) {
                renderer = new SignatureBuilder(record.StyleInfo as ListStyle, this.page, this.pageSettings);
            }
            else if (record.Value is BarcodeOptions2)
            {
                renderer = new BarcodeRenderer(this.page, this.pageSettings);
            }
            else if (record.Value is SparklineExValueInfo)
            {
                renderer = new SparklineRenderer(this.page, this.pageSettings);
            }
            else if (record.Value is RangeKey)
            {
                renderer = new PictureCellLayout(this.page, this.pageSettings);
            }
            else
            {
                renderer = new CellRenderer(this.page, this.pageSettings);
            }

            // Renderer properties are copied from the record fields on the right, and in most
            // pairs the names differ. BuildChildren, SetCellText and GetMaxCharCount read the
            // RowIndex, ColumnIndex, RowSpan and X set here, so keep this mapping in step with
            // them.
            renderer.ColumnIndex = record.Column;
            renderer.RowIndex = record.Row;
            renderer.RowSpan = record.OutlineColumn;
            renderer.ColumnSpan = record.OutlineRow;
            renderer.PageRowIndex = record.ColumnSpan;
            renderer.PageColumnIndex = record.RowSpan;
            renderer.RowCount = record.OutlineColumnLevel;
            renderer.ColumnCount = record.OutlineRowLevel;
            renderer.X = record.Format;
            renderer.Padding = record.Borders;
            renderer.DataBar = record.Validation;
            renderer.Parent = record.AlignmentInfo;
            renderer.Sparkline = record.LinkInfo;
            renderer.Children = record.Comment;
            renderer.Visible2 = record.IsHidden;
            renderer.DropdownButton = record.ShapeInfo;
            // Only when the format has an Alignment: JustifyLastLine stays on only for a CJK
            // workbook culture and is turned off for any other.
            if (record.Format.Alignment != null)
            {
                renderer.X.Alignment.JustifyLastLine = renderer.X.Alignment.JustifyLastLine && LocaleHelper.IsCjkCulture(this.page.Context.Workbook.Culture);
            }
            return renderer;
        }

        /// <summary>
        /// Returns value as text of at most maxCharCount characters where it can. Text that fits in
        /// the workbook culture is returned as is. Plain decimals whose separator index is within
        /// the limit are rounded to fill it and written in invariant culture, and everything else
        /// goes to FitScientific. Example: 3.14159265 with limit 5 has its separator at index 1, so
        /// it is rounded to 5 - 1 - 1 = 3 places, giving "3.142".
        /// </summary>
        string FitNumber(double value, int maxCharCount)
        {
            // A non-positive limit is logged and thrown as ArgumentOutOfRangeException;
            // SetCellText passes either 1000 or a count it has already checked to be positive.
            if (maxCharCount <= 0)
            {
                ArgumentOutOfRangeException exception = new ArgumentOutOfRangeException();
                logger.LogError(exception, "Assert maxCharCount <= 0 failed");
                throw exception;
            }
            System.Globalization.CultureInfo culture = this.page.Context.Workbook.Culture;
            string text = value.ToString(culture);
            if (text.Length <= maxCharCount)
            {
                return text;
            }
            int separatorIndex = -1;
            int exponentIndex = -1;
            // The search uses the culture's currency decimal separator and keeps its last
            // occurrence; an 'E' means ToString already produced exponent notation.
            char separator = culture.NumberFormat.CurrencyDecimalSeparator[0];
            for (int index = 0; index < text.Length; index++)
            {
                char current = text[index];
                if (current == separator)
                {
                    separatorIndex = index;
                }
                else if (current == 'E')
                {
                    exponentIndex = index;
                }
            }
            if (exponentIndex < 0)
            {
                if (separatorIndex < 0)
                {
                    return FitScientific(value, maxCharCount, separator);
                }
                else if (separatorIndex <= maxCharCount)
                {
                    // Math.Max keeps the places at 0 or more when the separator sits exactly at
                    // the limit; e.g. "1234.56" with limit 4 rounds to "1235".
                    value = Math.Round(value, Math.Max((maxCharCount - 1 - separatorIndex), 0));
                    return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    return FitScientific(value, maxCharCount, separator);
                }
            }
            else
            {
                return FitScientific(value, maxCharCount, separator);
            }
        }

        /// <summary>
        /// value.ToString("E") uses the current culture and gives six mantissa decimals and a
        /// three-digit signed exponent, e.g. "1.234567E+005". A leading zero in the exponent is
        /// dropped, giving "1.234567E+05". If the text is still too long, the mantissa is rounded
        /// to the places left after the exponent, the separator index and one digit: limit 8 leaves
        /// 8 - 4 = 4, minus 1 and 1, so 2 places give "1.23E+05".
        /// </summary>
        string FitScientific(double value, int maxCharCount, char separator)
        {
            string text = value.ToString("E");
            if (text[text.Length - 3] == '0')
            {
                text = text.Substring(0, text.Length - 3) + text.Substring(text.Length - 2);
            }
            if (text.Length <= maxCharCount)
            {
                return text;
            }
            int separatorIndex = -1;
            int exponentIndex = -1;
            for (int index = 0; index < text.Length; index++)
            {
                char current = text[index];
                if (current == separator)
                {
                    separatorIndex = index;
                }
                else if (current == 'E')
                {
                    exponentIndex = index;
                }
            }
            string exponent = text.Substring(exponentIndex);
            int remaining = maxCharCount - exponent.Length;
            // When the exponent alone fills the limit, the result is maxCharCount + 1 '#'
            // characters; e.g. limit 4 gives "#####".
            if (remaining <= 0)
            {
                StringBuilder builder = new StringBuilder();
                for (int count = 0; count < maxCharCount + 1; count++)
                {
                    builder.Append('#');
                }
                return builder.ToString();
            }
            // The mantissa is parsed in the current culture, like the ToString above, and is
            // written back in invariant culture before the exponent is appended.
            double mantissa = double.Parse(text.Substring(0, exponentIndex));
            mantissa = Math.Round(mantissa, Math.Max((remaining - separatorIndex - 1), 0));
            return mantissa.ToString(System.Globalization.CultureInfo.InvariantCulture) + exponent;
        }

        /// <summary>
        /// Computes renderer.rawText from value. Nothing happens when value is the same object
        /// already in Visible2: != on object compares references, so an equal number boxed
        /// separately still counts as a change. Otherwise rawText is cleared, rebuilt by value
        /// type, and then replaced per PrintErrors for error values.
        /// </summary>
        void SetCellText(CellRenderer renderer, object value, CellFormat3 format, bool unlimited = false)
        {
            IFormatter formatter = null;
            if (format == null)
            {
                format = this.CurrentSheet.Book.GetDefinedStyle(0);
            }
            // A formatter is looked up only for a non-empty format code other than "General",
            // compared in any case. Without one, numbers take the general fitting path and other
            // values use their own text.
            if (!string.IsNullOrEmpty(format.FormatCode) && string.Compare(format.FormatCode, "General", StringComparison.OrdinalIgnoreCase) != 0)
            {
                formatter = this.CurrentSheet.Book.FindNamedItem(format.FormatCode);
            }
            if (((CellRenderBase)renderer).Visible2 != value)
            {
                renderer.rawText = null;
                ((CellRenderBase)renderer).Visible2 = value;
                // Rich text under a format code is replaced by the cell's raw value as text when
                // that differs from the sheet's displayed text, so the branches below see a string
                // instead of runs.
                if (((CellRenderBase)renderer).Visible2 is List<RichTextRun> && !string.IsNullOrEmpty(renderer.X.FormatCode))
                {
                    object rawValue = this.page.Sheet.GetCellValueRaw(renderer.RowIndex, renderer.ColumnIndex, true);
                    string rawText = rawValue != null ? rawValue.ToString() : string.Empty;
                    string displayText = ((CellRenderBase)renderer).IsGroup.Sheet.GetText(renderer.RowIndex, renderer.ColumnIndex, 1, 1);
                    if (rawText != displayText)
                    {
                        ((CellRenderBase)renderer).Visible2 = rawText;
                    }
                }
                if (((CellRenderBase)renderer).Visible2 is double)
                {
                    // unlimited passes 1000, which FormatGeneralNumber caps at 11 or 12 characters
                    // anyway.
                    if (unlimited)
                    {
                        renderer.rawText = FormatGeneralNumber((double)((CellRenderBase)renderer).Visible2, 1000);
                    }
                    else
                    {
                        // When the span fits no characters (a count of 0 or less), rawText stays
                        // null. Formatted text longer than the limit is kept whole in Overflow fit
                        // mode and is otherwise replaced by maxCharCount '#' characters, e.g.
                        // "#####" for 5.
                        int maxCharCount = GetMaxCharCount(renderer);
                        if (maxCharCount > 0)
                        {
                            if (formatter != null)
                            {
                                string formatted = formatter.FormatText(((CellRenderBase)renderer).Visible2);
                                if (formatted.Length > maxCharCount)
                                {
                                    if (this.CurrentSheet.Book.WorkbookModel.NumberFitMode == NumbersFitMode.Overflow)
                                    {
                                        renderer.rawText = formatted;
                                    }
                                    else
                                    {
                                        renderer.rawText = new string('#', maxCharCount);
                                    }
                                }
                                else
                                {
                                    renderer.rawText = formatted;
                                }
                            }
                            else
                            {
                                renderer.rawText = FormatGeneralNumber((double)((CellRenderBase)renderer).Visible2, maxCharCount);
                            }
                        }
                    }
                }
                else
                {
                    if (((CellRenderBase)renderer).Visible2 != null)
                    {
                        // Booleans print as TRUE or FALSE, and the upper-cased text, not the bool,
                        // is what goes to the formatter.
                        if (((CellRenderBase)renderer).Visible2 is bool)
                        {
                            if (formatter != null)
                            {
                                renderer.rawText = formatter.FormatText(((CellRenderBase)renderer).Visible2.ToString().ToUpperInvariant());
                            }
                            else
                            {
                                renderer.rawText = ((CellRenderBase)renderer).Visible2.ToString().ToUpperInvariant();
                            }
                        }
                        else if (((CellRenderBase)renderer).Visible2 is CalcError)
                        {
                            renderer.rawText = CalcErrorHelpers.ToDisplayText((CalcError)((CellRenderBase)renderer).Visible2);
                        }
                        else if (((CellRenderBase)renderer).Visible2 is string && format != null && formatter != null)
                        {
                            renderer.rawText = formatter.FormatText(((CellRenderBase)renderer).Visible2);
                        }
                        else if (((CellRenderBase)renderer).Visible2 is List<RichTextRun>)
                        {
                            // Run texts are joined in order, with no separators, before
                            // formatting.
                            List<RichTextRun> runs = ((CellRenderBase)renderer).Visible2 as List<RichTextRun>;
                            StringBuilder builder = new StringBuilder();
                            foreach (RichTextRun run in runs)
                            {
                                builder.Append(run.Text);
                            }
                            if (formatter != null)
                            {
                                renderer.rawText = formatter.FormatText(builder.ToString());
                            }
                            else
                            {
                                renderer.rawText = builder.ToString();
                            }
                        }
                        else
                        {
                            renderer.rawText = ((CellRenderBase)renderer).Visible2.ToString();
                        }
                    }
                }
                // Errors keep their display text unless PrintErrors is Blank, Dash or NA, which
                // replace it with an empty string, "--" or "#N/A".
                if (((CellRenderBase)renderer).Visible2 is CalcError)
                {
                    switch (this.pageSettings.PrintErrors)
                    {
                        case PrintErrors.Blank:
                            {
                                renderer.rawText = string.Empty;
                                break;
                            }
                        case PrintErrors.Dash:
                            {
                                renderer.rawText = "--";
                                break;
                            }
                        case PrintErrors.NA:
                            {
                                renderer.rawText = "#N/A";
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Number of characters the cell's span can show. Shrink-to-fit or any indent returns 100
        /// without measuring. With a font, the width GetRowsHeight returns for RowSpan entries from
        /// ColumnIndex is divided by the width CreateNumberValue reports for that font, 0.5 is
        /// subtracted, and the cast truncates toward zero; e.g. 64 / 7 = 9.14, minus 0.5 gives 8.
        /// </summary>
        int GetMaxCharCount(CellRenderer renderer)
        {
            int count = 0;
            if (renderer.X.Alignment != null)
            {
                if (renderer.X.Alignment.ShrinkToFit || renderer.X.Alignment.IndentLevel > 0)
                {
                    count = 100;
                    return count;
                }
            }
            FontStyle2 font = renderer.X.Font;
            if (font != null)
            {
                double width = this.page.Sheet.Core.GetRowsHeight(this.ValueFactory.Metrics, renderer.ColumnIndex, renderer.RowSpan, false);
                double charWidth = this.ValueFactory.CreateNumberValue(font.Name, font.Size, font.Bold, font.Italic).Width;
                count = (int)(width / charWidth - 0.5);
            }
            else
            {
                // The columns' width in characters (GetColumnsWidth sums the character widths of
                // RowSpan columns from ColumnIndex, the span the font branch measures).
                count = (int)(this.page.Sheet.Core.GetColumnsWidth(renderer.ColumnIndex, renderer.RowSpan, false) - 0.5);
            }
            return count;
        }

        /// <summary>
        /// Caps the limit at 11 characters, or at 12 for a negative value, which leaves room for
        /// the minus sign; limits of 11 or less pass through unchanged. Example: a limit of 1000
        /// for -2.5 becomes 12.
        /// </summary>
        string FormatGeneralNumber(double value, int maxCharCount)
        {
            if (maxCharCount > 11)
            {
                if (value < 0)
                {
                    maxCharCount = 12;
                }
                else
                {
                    maxCharCount = 11;
                }
            }
            return this.FitNumber(value, maxCharCount);
        }
    }
}
