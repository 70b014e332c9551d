namespace GrapeCity.Documents.Excel
{
    internal class ColorAttributeWriter
    {
        /// <summary>
        /// Theme colors are written either as the resolved RGB value or as a theme name, depending
        /// on useThemeColors. Automatic colors ignore the tint and use the primary or secondary
        /// default color.
        /// </summary>
        public static void WriteColor(WorkbookDocument workbook, string name, ExcelColor color, XmlWriterBase writer, bool useThemeColors = false, bool usePrimaryAuto = true, bool reserved = false)
        {
            ISheetCore styles = workbook.RenderContext.Layout;
            if (color.Kind == ColorKind.Theme)
            {
                if (useThemeColors)
                {
                    Color2 themeColor = workbook.RenderContext.Styles.ThemeSettings.ColorScheme[(ThemeColor)color.Value];
                    writer.WriteAttribute(name, StyleWriter.ToCssRgb(themeColor, color.Tint));
                }
                else
                {
                    writer.WriteAttribute(name, StyleWriter.GetThemeColorName(color.Value, color.Tint));
                }
            }
            else if (color.Kind == ColorKind.RGB)
            {
                writer.WriteAttribute(name, StyleWriter.ToCssRgb(Color2.FromArgb(color.Value), color.Tint));
            }
            else if (color.Kind == ColorKind.Index)
            {
                // Indexed colors are resolved through the style sheet. Kinds other than these four
                // write no attribute.
                Color2 indexedColor = styles.GetIndexedColor(color.Value, color.Tint);
                writer.WriteAttribute(name, StyleWriter.ToCssRgb(indexedColor, color.Tint));
            }
            else if (color.Kind == ColorKind.Auto)
            {
                writer.WriteAttribute(name, StyleWriter.ToCssRgb(usePrimaryAuto ? DefaultColorSource.Primary : DefaultColorSource.Secondary, 0.0));
            }
        }
    }
    internal class SheetDefaults
    {
        private int depth;
        private int weight;
        private int multiplier;
        private int divisor;
        private int stride;
        private int step;
        private int ratio;
        private int span;
        private int scale;
        private int factor;
        private int margin;
        private int spacing;
        private int thickness;
        /// <summary>
        /// Every setting starts at 1.
        /// </summary>
        public SheetDefaults()
        {
            this.Depth = 1;
            this.Weight = 1;
            this.Multiplier = 1;
            this.Divisor = 1;
            this.Stride = 1;
            this.Step = 1;
            this.Ratio = 1;
            this.Span = 1;
            this.Scale = 1;
            this.Factor = 1;
            this.Margin = 1;
            this.Spacing = 1;
            this.Thickness = 1;
        }
        public int Depth
        {
            get
            {
                return this.depth;
            }
            set
            {
                this.depth = value;
            }
        }
        public int Weight
        {
            get
            {
                return this.weight;
            }
            set
            {
                this.weight = value;
            }
        }
        public int Multiplier
        {
            get
            {
                return this.multiplier;
            }
            set
            {
                this.multiplier = value;
            }
        }
        public int Divisor
        {
            get
            {
                return this.divisor;
            }
            set
            {
                this.divisor = value;
            }
        }
        public int Stride
        {
            get
            {
                return this.stride;
            }
            set
            {
                this.stride = value;
            }
        }
        public int Step
        {
            get
            {
                return this.step;
            }
            set
            {
                this.step = value;
            }
        }
        public int Ratio
        {
            get
            {
                return this.ratio;
            }
            set
            {
                this.ratio = value;
            }
        }
        public int Span
        {
            get
            {
                return this.span;
            }
            set
            {
                this.span = value;
            }
        }
        public int Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                this.scale = value;
            }
        }
        public int Factor
        {
            get
            {
                return this.factor;
            }
            set
            {
                this.factor = value;
            }
        }
        public int Margin
        {
            get
            {
                return this.margin;
            }
            set
            {
                this.margin = value;
            }
        }
        public int Spacing
        {
            get
            {
                return this.spacing;
            }
            set
            {
                this.spacing = value;
            }
        }
        public int Thickness
        {
            get
            {
                return this.thickness;
            }
            set
            {
                this.thickness = value;
            }
        }
    }
    internal class SheetPrElement : XmlPart
    {
        private readonly Worksheet3 sheet;
        public SheetPrElement(Worksheet3 sheet) : base("sheetPr")
        {
            this.sheet = sheet;
        }
        public override void WriteXml(XmlWriterBase writer)
        {
            // Inline mode is set before the content check, so it applies even when nothing is
            // written.
            writer.IsInline = this.IsVisible;
            bool hasContent = false;
            // An indexed tab color counts as no tab color here, so only RGB or theme colors open
            // the element.
            if (this.sheet.SheetData.Layout.Kind != ColorKind.Index)
            {
                hasContent = true;
            }
            // This test must stay equal to the outline test below plus FitToPage. Otherwise the
            // element could be opened with no child to write, or a needed child could be skipped.
            if (this.sheet.SheetData.Headings.IsEnabled || !this.sheet.SheetData.Headings.RowHeadings || !this.sheet.SheetData.Headings.ColumnHeadings || !this.sheet.SheetData.Headings.IsPrinted || this.sheet.SheetData.PageSetupProperties.FitToPage)
            {
                hasContent = true;
            }
            if (hasContent)
            {
                writer.WriteStartElement();
                writer.WriteAttribute("n_", "sheetPr");
                writer.WriteStartPart("c_");
                writer.WriteStartChildren();
                if (this.sheet.SheetData.Layout.Kind != ColorKind.Index)
                {
                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "tabColor");
                    ExcelColor tabColor = this.sheet.SheetData.Layout;
                    if (tabColor.Kind == ColorKind.RGB)
                    {
                        writer.WriteAttribute("rgb", ExcelColor.ToHexString(tabColor.Value));
                    }
                    else if (tabColor.Kind == ColorKind.Index)
                    {
                        writer.WriteAttribute("indexed", tabColor.Value.ToString());
                    }
                    else if (tabColor.Kind == ColorKind.Theme)
                    {
                        writer.WriteAttribute("theme", tabColor.Value.ToString());
                        if (tabColor.Tint != 0.0)
                        {
                            // Tint is written with the invariant culture so the decimal separator
                            // does not depend on the current locale.
                            writer.WriteAttribute("tint", tabColor.Tint.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                    writer.WriteEndElement();
                }
                if (this.sheet.SheetData.PageSetupProperties.FitToPage)
                {
                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "pageSetUpPr");
                    writer.WriteAttribute("fitToPage", "1");
                    writer.WriteEndElement();
                }
                if (this.sheet.SheetData.Headings.IsEnabled || !this.sheet.SheetData.Headings.RowHeadings || !this.sheet.SheetData.Headings.ColumnHeadings || !this.sheet.SheetData.Headings.IsPrinted)
                {
                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "outlinePr");
                    HeadingVisibility outline = this.sheet.SheetData.Headings;
                    if (outline.IsEnabled)
                    {
                        writer.WriteAttribute("applyStyles", "1");
                    }
                    if (!outline.RowHeadings)
                    {
                        writer.WriteAttribute("summaryBelow", "0");
                    }
                    if (!outline.ColumnHeadings)
                    {
                        writer.WriteAttribute("summaryRight", "0");
                    }
                    if (!outline.IsPrinted)
                    {
                        writer.WriteAttribute("showOutlineSymbols", "0");
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndChildren();
                writer.WriteEndElement();
            }
        }
    }
    internal class DimensionElement : XmlPart
    {
        private readonly Worksheet3 sheet;
        public DimensionElement(Worksheet3 sheet) : base("dimension")
        {
            this.sheet = sheet;
        }
        public override void WriteAttributes(XmlWriterBase writer)
        {
            string reference = "A1:IV238";
            int firstRow;
            int lastRow;
            int firstColumn;
            int lastColumn;
            this.sheet.Calculator.GetBounds(out firstRow, out lastRow, out firstColumn, out lastColumn);
            // GetBounds reports an empty sheet as first row int.MaxValue, last row 0, first column
            // -1, last column 0. The fixed default reference is kept only when all four match.
            // Otherwise bounds are zero-based, so rows 0..9 and columns 0..3 give "A1:D10".
            if (firstRow != 2147483647 || lastRow != 0 || firstColumn != -1 || lastColumn != 0)
            {
                reference = string.Concat(new string[]
                {
                    StringHelper.ToColumnLetters(firstColumn),
                    (firstRow + 1).ToString(InvariantFormats.Provider),
                    ":",
                    StringHelper.ToColumnLetters(lastColumn),
                    (lastRow + 1).ToString(InvariantFormats.Provider)
                });
            }
            writer.WriteAttribute(XmlNames.RefAttribute, reference);
        }
    }
    internal class SheetViewsElement : XmlPart
    {
        public SheetViewsElement(Worksheet3 sheet) : base("sheetViews")
        {
            foreach (SheetView2 view in sheet.ColumnStore.Views)
            {
                this.Children.Add(new SheetViewElement(view));
            }
        }
    }
    internal class SheetViewElement : XmlPart
    {
        private readonly SheetView2 view;
        public SheetViewElement(SheetView2 view) : base("sheetView")
        {
            this.view = view;
        }
        public override void WriteAttributes(XmlWriterBase writer)
        {
            if (this.view.ShowGridlines)
            {
                writer.WriteAttribute("windowProtection", "1");
            }
            if (this.view.ShowHeaders)
            {
                writer.WriteAttribute("showFormulas", "1");
            }
            if (!this.view.ShowHeadings)
            {
                writer.WriteAttribute("showGridLines", "0");
            }
            if (!this.view.AllowSelection)
            {
                writer.WriteAttribute("showRowColHeaders", "0");
            }
            if (!this.view.ShowFormulas)
            {
                writer.WriteAttribute("showZeros", "0");
            }
            if (this.view.IsRightToLeft)
            {
                writer.WriteAttribute("rightToLeft", "1");
            }
            if (this.view.IsSelected)
            {
                writer.WriteAttribute("tabSelected", "1");
            }
            if (!this.view.ShowGrid)
            {
                writer.WriteAttribute("showRuler", "0");
            }
            if (!this.view.ShowComments)
            {
                writer.WriteAttribute("showOutlineSymbols", "0");
            }
            if (!this.view.ShowObjects)
            {
                writer.WriteProperty("defaultGridColor", 0);
            }
            if (!this.view.ShowBorders)
            {
                writer.WriteAttribute("showWhiteSpace", "0");
            }
            if (this.view.Margins.First != 0 || this.view.Margins.Second != 0)
            {
                writer.WriteAttribute("topLeftCell", StringHelper.ToColumnLetters(this.view.Margins.Second) + (this.view.Margins.First + 1).ToString());
            }
            if (this.view.ZoomPercent != 100)
            {
                writer.WriteProperty("zoomScale", this.view.ZoomPercent);
            }
            if (!this.view.IsGridVisible)
            {
                writer.WriteProperty("zoomScaleNormal", this.view.NormalZoom);
            }
            // Page-break zoom is written only when it differs from 60. The other zoom values use
            // 100 as their default.
            if (this.view.PageBreakZoom != 60)
            {
                writer.WriteProperty("zoomScaleSheetLayoutView", this.view.PageBreakZoom);
            }
            if (this.view.PageLayoutZoom != 100)
            {
                writer.WriteProperty("zoomScalePageLayoutView", this.view.PageLayoutZoom);
            }
            // workbookViewId is always written, taken from FrozenColumns.
            writer.WriteProperty("workbookViewId", this.view.FrozenColumns);
            if (this.view.DefaultRowHeight != 64)
            {
                writer.WriteProperty("colorId", this.view.DefaultRowHeight);
            }
        }
        public override void WriteChildren(XmlWriterBase writer)
        {
            writer.WriteStartPart(XmlNames.ColorPrefix);
            writer.WriteStartChildren();
            if (this.view.PaneState != null)
            {
                writer.WriteStartElement();
                writer.WriteAttribute(XmlNames.NumberPrefix, "pane");
                if (this.view.PaneState.RowOffset > 0)
                {
                    writer.WriteProperty("xSplit", this.view.PaneState.RowOffset);
                }
                if (this.view.PaneState.ColumnOffset > 0)
                {
                    writer.WriteProperty("ySplit", this.view.PaneState.ColumnOffset);
                }
                writer.WriteAttribute("topLeftCell", new CellRange4(this.view.PaneState.Anchor.First, this.view.PaneState.Anchor.Second, 1, 1).ToString());
                if (this.view.PaneState.Corner != PaneRegion.TopLeft)
                {
                    writer.WriteAttribute("activePane", StringHelper.ToCamelCase(this.view.PaneState.Corner.ToString()));
                }
                if (this.view.PaneState.State != PaneState.Split)
                {
                    writer.WriteAttribute("state", StringHelper.ToCamelCase(this.view.PaneState.State.ToString()));
                }
                writer.WriteEndElement();
            }
            foreach (SheetSelection selection in this.view.Selections)
            {
                // When a pane exists, a top-left selection at A1 is left out, as it carries
                // nothing beyond the defaults. Without a pane, every selection is written.
                if (this.view.PaneState == null || selection.Corner != PaneRegion.TopLeft || selection.Region.First != 0 || selection.Region.Second != 0)
                {
                    writer.WriteStartElement();
                    writer.WriteAttribute(XmlNames.NumberPrefix, "selection");
                    writer.WriteAttribute("pane", StringHelper.ToCamelCase(selection.Corner.ToString()));
                    // Zero-based Row 2, Column 1 gives activeCell "B3". The attribute is left out
                    // for A1.
                    if (selection.Region.First != 0 || selection.Region.Second != 0)
                    {
                        writer.WriteAttribute("activeCell", StringHelper.ToColumnLetters(selection.Region.Second) + (selection.Region.First + 1).ToString());
                    }
                    if (selection.Index != 0)
                    {
                        writer.WriteAttribute("activeCellId", selection.Index.ToString(InvariantFormats.Provider));
                    }
                    if (selection.Cells.Count > 0)
                    {
                        writer.WriteAttribute("sqref", new RangeList(selection.Cells).ToString());
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndChildren();
        }
    }
    internal class SheetFormatPrElement : XmlPart
    {
        private readonly Worksheet3 sheet;
        public SheetFormatPrElement(Worksheet3 sheet) : base("sheetFormatPr")
        {
            this.sheet = sheet;
        }
        public override void WriteAttributes(XmlWriterBase writer)
        {
            if (!this.sheet.ColumnAxis2.IsDefaultSize)
            {
                writer.WriteProperty("defaultColWidth", this.sheet.ColumnAxis2.SizeValue);
            }
            // A negative default row height is treated as unset and not written. Zero is still
            // written.
            if (this.sheet.ColumnAxis.SizeValue >= 0.0)
            {
                writer.WriteProperty("defaultRowHeight", this.sheet.ColumnAxis.SizeValue);
            }
            if (((object)this.sheet.ColumnAxis2 as SheetAxis).DefaultMarker > 0.0)
            {
                writer.WriteAttribute("baseColWidth", ((object)this.sheet.ColumnAxis2 as SheetAxis).DefaultMarker.ToString(InvariantFormats.Provider));
            }
            if (this.sheet.ColumnAxis.UsesCustomDefault)
            {
                writer.WriteAttribute("customHeight", "1");
            }
            if (this.sheet.ColumnAxis.MaxOutlineLevel > 0)
            {
                writer.WriteProperty("outlineLevelRow", this.sheet.ColumnAxis.MaxOutlineLevel);
            }
            if (this.sheet.ColumnAxis2.MaxOutlineLevel > 0)
            {
                writer.WriteProperty("outlineLevelCol", this.sheet.ColumnAxis2.MaxOutlineLevel);
            }
        }
    }
    internal class SheetDataElement : XmlPart
    {
        private readonly Worksheet3 sheet;
        private readonly WriteContext context;
        private readonly System.Collections.Generic.IReadOnlyDictionary<IntPair, string> cellData;
        private const int MinRowCount = 200;
        private const int MinColumnCount = 20;
        public SheetDataElement(Worksheet3 sheet, WriteContext context, System.Collections.Generic.IReadOnlyDictionary<IntPair, string> cellData) : base("sheetData")
        {
            this.sheet = sheet;
            this.context = context;
            this.cellData = cellData;
        }
        public override void WriteAttributes(XmlWriterBase writer)
        {
            System.Tuple<int, int> size = this.GetSheetSize(this.sheet);
            if (this.sheet.UseMinimumSize)
            {
                size = new System.Tuple<int, int>(System.Math.Max(size.Item1, MinRowCount), System.Math.Max(size.Item2, MinColumnCount));
            }
            writer.IsInline = false;
            IntervalList cells = new IntervalList();
            RunList<int> formulaIds = this.sheet.CellData.GetFormulaIds();
            cells.UnionWith(formulaIds.ToRanges());
            RunList<int> cellStyles = this.context.RootContext.GetSheet(this.sheet.Name).Diff.changes;
            if (cellStyles != null)
            {
                IntervalList styledCells = cellStyles.ToRanges();
                // Styled cells are clipped to the computed sheet size, so styles running beyond it
                // do not create empty cells.
                styledCells.KeepOnly(new CellRange4(0, 0, size.Item1, size.Item2));
                cells.UnionWith(styledCells);
            }
            IntervalList pivotCells = this.sheet.Pivots.Cells.Spans.ToRanges();
            if (pivotCells != null && pivotCells.Count > 0)
            {
                cells.UnionWith(pivotCells);
            }
            IntervalList sparklineCells = this.sheet.Sparklines.Cells.Spans.ToRanges();
            if (sparklineCells != null && sparklineCells.Count > 0)
            {
                cells.UnionWith(sparklineCells);
            }
            IntervalList pivotRows = this.sheet.Pivots.Rows.Spans.ToRanges();
            if (pivotRows != null && pivotRows.Count > 0)
            {
                cells.UnionWith(pivotRows);
            }
            IntervalList taggedCells = this.sheet.Tags2.Cells.Spans.ToRanges();
            if (taggedCells != null && taggedCells.Count > 0)
            {
                cells.UnionWith(taggedCells);
            }
            // When empty regions are excluded, cell ranges are cut down to the text-mode region.
            if (!this.context.SaveOptions2.IncludeEmptyRegionCells)
            {
                cells.KeepOnly(this.context.TextMode2);
            }
            // The interval list is rebuilt after all unions and before IntervalAt is used per row.
            cells.Rebuild();
            RangeMap<int> rowStyles = this.context.RootContext.Sheets[this.sheet.Name].Diff.columnDeltas;
            RangeSet rows = (rowStyles == null) ? new RangeSet() : rowStyles.ToSpanList();
            // The snapshot is cloned before compacting, so the later per-row height lookups still
            // read the unmodified snapshot.
            RangeMap<double> rowHeights = this.sheet.ColumnAxis.SizeRunsSnapshot.Clone();
            rowHeights.Normalize();
            rows.UnionWith(rowHeights.ToSpanList());
            rows.UnionWith(this.sheet.ColumnAxis.StyleRuns);
            rows.UnionWith(this.sheet.ColumnAxis.StyleRuns);
            rows.UnionWith(this.sheet.ColumnAxis.FillRuns);
            rows.UnionWith(this.sheet.ColumnAxis.BorderRuns);
            rows.UnionWith(this.sheet.ColumnAxis.GroupLevels.ToSpanList());
            // With a custom default height, only wrap runs whose size differs from the default
            // become rows. A run that starts at the default size is skipped as a whole.
            if (this.sheet.ColumnAxis.UsesCustomDefault)
            {
                foreach (IndexSpan current in this.sheet.ColumnAxis.WrapRuns)
                {
                    if (this.sheet.ColumnAxis.GetSize(current.Start, true) != this.sheet.ColumnAxis.SizeValue)
                    {
                        int length;
                        // The run is cut at the text-mode EndRow. For example, start 10, length 20
                        // and EndRow 15 give length 5.
                        if (!this.context.SaveOptions2.IncludeEmptyRegionCells && current.Start + current.Length > this.context.TextMode2.EndRow)
                        {
                            length = this.context.TextMode2.EndRow - current.Start;
                        }
                        else
                        {
                            length = current.Length;
                        }
                        rows.InsertMerge(current.Start, length);
                    }
                }
            }
            else
            {
                // Without a custom default, all wrap runs are added and then the text-mode rows
                // are removed when empty regions are excluded.
                rows.UnionWith(this.sheet.ColumnAxis.WrapRuns);
                if (!this.context.SaveOptions2.IncludeEmptyRegionCells && this.context.TextMode2.RowCount > 0)
                {
                    rows.ExceptWith(this.context.TextMode2.Row, this.context.TextMode2.RowCount);
                }
            }
            foreach (int markedIndex in this.sheet.ColumnAxis.SummaryIndexSet)
            {
                rows.InsertMerge(markedIndex, 1);
            }
            // The row set is cloned so that cell-only rows are added to allRows while rows keeps
            // only rows that have row-level data.
            RangeSet allRows = rows.Clone();
            foreach (TextSpan cellSpan in cells)
            {
                allRows.InsertMerge(cellSpan.Start, cellSpan.Length);
            }
            // Formulas are reset before the CellWriter is built and before any cell values are
            // read.
            this.sheet.Calculator.ResetFormulas();
            ItemSet spills = this.sheet.CellData.GetSpillInfo();
            CellWriter cellWriter = new CellWriter(this.sheet.CalculationOptions);
            int lastRow = -1;
            foreach (IndexSpan rowSpan in allRows)
            {
                for (int row = rowSpan.Start; row < rowSpan.End; row++)
                {
                    writer.WriteStartPart(row.ToString());
                    writer.WriteStartElement();
                    // The row number is written only when it does not follow the previous written
                    // row. It is 1-based, so after row 4 a jump to zero-based row 7 writes 8,
                    // while row 5 writes nothing.
                    if (row != lastRow + 1)
                    {
                        writer.WriteProperty(SheetElementNames.RelationPrefix, row + 1);
                    }
                    lastRow = row;
                    bool isStyled = this.sheet.ColumnAxis.StyleRuns.Contains(row);
                    bool isFormatted = this.sheet.ColumnAxis.StyleRuns.Contains(row);
                    int styleIndex = this.sheet.ColumnAxis.GroupLevels.ValueAt(row);
                    bool isMarked = this.sheet.ColumnAxis.SummaryIndexSet.Contains(row);
                    int rowStyle = -1;
                    if (rowStyles != null)
                    {
                        rowStyle = rowStyles.ValueAt(row);
                    }
                    if (isFormatted)
                    {
                        writer.WriteAttribute(SheetElementNames.ValueElement, "1");
                    }
                    if (styleIndex > 0 && this.context.SaveOptions2.IncludeStyles)
                    {
                        writer.WriteProperty(SheetElementNames.LabelElement, styleIndex);
                    }
                    if (isMarked)
                    {
                        writer.WriteAttribute(SheetElementNames.FormulaElement, "1");
                    }
                    if (rowStyle >= 0 && this.context.SaveOptions2.IncludeStyles)
                    {
                        writer.WriteProperty(SheetElementNames.ErrorType, rowStyle);
                    }
                    // The custom-format flag is written only when the row has no row style.
                    if (isStyled && rowStyle < 0)
                    {
                        writer.WriteAttribute(SheetElementNames.CustomFormatAttribute, "1");
                    }
                    // A missing height reads as -1, and only positive heights are written.
                    double height = this.sheet.ColumnAxis.SizeRunsSnapshot.ValueOr(row, -1.0);
                    if (height > 0.0)
                    {
                        writer.WriteProperty(SheetElementNames.HeightAttribute, height);
                    }
                    object rowData = this.sheet.Pivots.Rows.GetValueAt(row, 0);
                    if (rowData != null)
                    {
                        writer.WriteStartPart(XmlNames.LosslessMode);
                        writer.WriteStartElement();
                        XmlWriterHelpers.WriteValue(writer, rowData, false);
                        writer.WriteEndElement();
                    }
                    // A row with no cells is closed straight away, keeping only its row-level
                    // attributes.
                    TextSpan rowCells = cells.IntervalAt(row);
                    if (rowCells == null)
                    {
                        writer.WriteEndElement();
                    }
                    else
                    {
                        Worksheet5 calculator = this.sheet.Calculator;
                        foreach (IndexSpan cellSpan in rowCells.Formats)
                        {
                            for (int column = cellSpan.Start; column < cellSpan.End; column++)
                            {
                                writer.WriteStartPart(column.ToString());
                                writer.WriteStartElement();
                                ValueTypeFlags valueType = ValueTypeFlags.Number;
                                CellValue4 formulaValue;
                                formulaValue = default(CellValue4);
                                bool hasFlag = false;
                                CalcError error = CalcError.None;
                                object cellValue = calculator.GetCellObject(row, column, ref valueType, ref formulaValue, out error, out hasFlag);
                                if (cellStyles != null && this.context.SaveOptions2.IncludeStyles)
                                {
                                    int cellStyle = cellStyles.GetValue(row, column);
                                    if (cellStyle >= 0)
                                    {
                                        writer.WriteProperty(SheetElementNames.FormulaAlias, cellStyle);
                                    }
                                }
                                if (this.cellData.TryGetValue(new IntPair(row, column), out string data))
                                {
                                    writer.WriteAttribute(SheetElementNames.DataElement, data);
                                }
                                object pivotData = this.sheet.Pivots.Cells.GetValueAt(row, column);
                                string bindingPath = this.sheet.Tags2.Cells.GetValueAt(row, column);
                                object sparklineData = this.sheet.Sparklines.Cells.GetValueAt(row, column);
                                if (pivotData != null || bindingPath != null || sparklineData != null)
                                {
                                    writer.WriteStartPart(XmlNames.LosslessMode);
                                    writer.WriteStartElement();
                                    if (pivotData != null)
                                    {
                                        XmlWriterHelpers.WriteValue(writer, pivotData, false);
                                    }
                                    if (bindingPath != null)
                                    {
                                        if (this.sheet.SheetType == 3)
                                        {
                                            writer.WriteStartPart("bindingPath");
                                            writer.WriteRawValue2(bindingPath);
                                        }
                                        else
                                        {
                                            writer.WriteAttribute("bindingPath", bindingPath);
                                        }
                                    }
                                    if (sparklineData != null)
                                    {
                                        XmlWriterHelpers.WriteAltText(writer, sparklineData);
                                    }
                                    writer.WriteEndElement();
                                }
                                // A cell that holds neither a formula nor a value is closed after
                                // its style, data and metadata are written.
                                if (valueType != ValueTypeFlags.Formula && cellValue == null)
                                {
                                    writer.WriteEndElement();
                                }
                                else
                                {
                                    // Cells flagged here have neither their formula nor their
                                    // value written, but their spill and error markers still are.
                                    bool isSkipped = this.sheet.DirtyFlags.ResolveValue(row, column, false);
                                    if (spills != null)
                                    {
                                        spills.Indices.GetValueFlagged(row, column, out bool isDefault);
                                        if (!isDefault)
                                        {
                                            writer.WriteProperty(XmlNames.DrawingMlPrefixAlt, 1);
                                        }
                                    }
                                    if (error == CalcError.Spill || error == CalcError.Calc)
                                    {
                                        int errorIndex = this.sheet.Workbook2.SheetModel.Options.GetOrAddIndex(error);
                                        // The error position is written 1-based, so the first
                                        // entry in the list writes 1.
                                        writer.WriteProperty(SheetElementNames.ColumnElement, errorIndex + 1);
                                    }
                                    if (valueType == ValueTypeFlags.Formula && !isSkipped)
                                    {
                                        cellWriter.WriteFormula(row, column, formulaValue, this.sheet, this.sheet.Workbook2, writer, !this.context.SaveOptions2.IncludeFormulas);
                                        // For an array result, the value is read again from the
                                        // cell formula, so the switch below sees the cell's own
                                        // value and not the array.
                                        if (formulaValue.Kind == ValueKind2.Array)
                                        {
                                            formulaValue = this.sheet.CellData.GetCellFormula(row, column, true, false);
                                        }
                                        switch (formulaValue.Kind)
                                        {
                                            case ValueKind2.Number:
                                                cellValue = formulaValue.GetNumber();
                                                valueType = ValueTypeFlags.Number;
                                                break;
                                            case ValueKind2.Logical:
                                                cellValue = formulaValue.GetBool();
                                                valueType = ValueTypeFlags.Logical;
                                                break;
                                            case ValueKind2.Text:
                                                // Text results hold a string-table index, not the
                                                // string.
                                                cellValue = formulaValue.GetInt();
                                                valueType = ValueTypeFlags.Text;
                                                break;
                                            case ValueKind2.Error:
                                                cellValue = formulaValue.GetError();
                                                valueType = ValueTypeFlags.Error;
                                                break;
                                            case ValueKind2.UserDefined:
                                                cellValue = this.sheet.Workbook2.CalculationEngine.GetCachedValue(formulaValue.GetIndex());
                                                valueType = ValueTypeFlags.UserDefined;
                                                break;
                                            default:
                                                cellValue = null;
                                                valueType = ValueTypeFlags.None;
                                                break;
                                        }
                                    }
                                    if (cellValue != null && !isSkipped)
                                    {
                                        switch (valueType)
                                        {
                                            case ValueTypeFlags.Number:
                                                {
                                                    ParsedValueKind parsedKind = (ParsedValueKind)this.sheet.CellValues.ResolvedFormats.GetValue(row, column);
                                                    // Unknown kinds are written like dates and times.
                                                    bool isDateOrTime = parsedKind == ParsedValueKind.TimeSpan || parsedKind == ParsedValueKind.DateTime || parsedKind == ParsedValueKind.Unknown;
                                                    writer.WriteProperty(isDateOrTime ? SheetElementNames.OutputElement : SheetElementNames.NumberElement, System.Convert.ToDouble(cellValue));
                                                    break;
                                                }
                                            case ValueTypeFlags.Text:
                                                {
                                                    string text = cellValue as string;
                                                    if (text != null)
                                                    {
                                                        // Plain strings are turned into a string-table index
                                                        // first. Any value already numeric is written as it
                                                        // stands.
                                                        cellValue = this.sheet.Workbook2.FormulaTable.Add(text, false, false);
                                                    }
                                                    writer.WriteProperty(SheetElementNames.ValueName, System.Convert.ToInt32(cellValue));
                                                    break;
                                                }
                                            case ValueTypeFlags.Logical:
                                                writer.WriteProperty(SheetElementNames.BooleanElement, System.Convert.ToInt32(cellValue));
                                                break;
                                            case ValueTypeFlags.Error:
                                                writer.WriteStartPart(SheetElementNames.ValueNameAlias);
                                                writer.WriteStartElement();
                                                writer.WriteAttribute(SheetElementNames.ErrorElement, CalcErrorHelpers.ToDisplayText(error));
                                                writer.WriteProperty(SheetElementNames.CodeAttribute, StyleWriter.ToErrorCode(error));
                                                writer.WriteEndElement();
                                                break;
                                            case ValueTypeFlags.UserDefined:
                                                // User-defined values are written into a part with
                                                // no start or end element of their own. The cell's
                                                // closing element follows after the switch.
                                                writer.WriteStartPart(SheetElementNames.ValueName);
                                                XmlWriterHelpers.WriteSerialized(this.sheet, writer, cellValue);
                                                break;
                                        }
                                    }
                                    writer.WriteEndElement();
                                }
                            }
                        }
                        writer.WriteEndElement();
                    }
                }
            }
            writer.WriteProperty("rowCount", size.Item1);
            writer.WriteProperty("colCount", size.Item2);
        }
        /// <summary>
        /// Returns an exclusive (row count, column count) pair. It is the largest extent of data,
        /// shapes, sparklines, conditional formats, validations, comments, styles, tables, pivots
        /// and axis indexes.
        /// </summary>
        private System.Tuple<int, int> GetSheetSize(Worksheet3 sheet)
        {
            CellRange4 usedRange = sheet.GetUsedRange(UsedRangeType.Data, default(CellRange4?), UsedRangeOptions.Json);
            int rowCount = usedRange.EndRow;
            int columnCount = usedRange.EndColumn;
            System.Tuple<int, int> shapeExtent = StyleWriter.GetShapeExtent(sheet);
            System.Tuple<int, int> sparklineExtent = SparklineSerializer.GetMaxRowAndColumn(sheet);
            System.Tuple<int, int> conditionalExtent = ConditionalFormatSerializer.GetMaxRowsAndColumns(sheet);
            System.Tuple<int, int> validationExtent = DataValidationSerializer.GetMaxCellBounds(sheet);
            System.Tuple<int, int> commentExtent = CommentWriter.GetCommentOffsets(sheet);
            System.Tuple<int, int> styleExtent = sheet.CellStyles.GetExtent();
            IndexResolver resolver = new IndexResolver(sheet.CellValues, sheet.ColumnAxis.RawSizeRuns, false);
            rowCount = System.Math.Max(rowCount, resolver.LastColumn);
            rowCount = System.Math.Max(rowCount, shapeExtent.Item1);
            rowCount = System.Math.Max(rowCount, sparklineExtent.Item1);
            rowCount = System.Math.Max(rowCount, conditionalExtent.Item1);
            rowCount = System.Math.Max(rowCount, validationExtent.Item1);
            rowCount = System.Math.Max(rowCount, commentExtent.Item1);
            rowCount = System.Math.Max(rowCount, styleExtent.Item1);
            columnCount = System.Math.Max(columnCount, resolver.LastRow);
            columnCount = System.Math.Max(columnCount, shapeExtent.Item2);
            columnCount = System.Math.Max(columnCount, sparklineExtent.Item2);
            columnCount = System.Math.Max(columnCount, conditionalExtent.Item2);
            columnCount = System.Math.Max(columnCount, commentExtent.Item2);
            columnCount = System.Math.Max(columnCount, validationExtent.Item2);
            columnCount = System.Math.Max(columnCount, styleExtent.Item2);
            foreach (GrapeCity.Documents.Excel.Core.Table.TableModel table in ((GrapeCity.Documents.Excel.Core.Table.TableManager)sheet.Tables).Tables)
            {
                // Tables use Row + RowCount, an exclusive end. A table at row 5 with 3 rows needs
                // 8 rows.
                rowCount = System.Math.Max(table.Range.Row + table.Range.RowCount, rowCount);
                columnCount = System.Math.Max(table.Range.Column + table.Range.ColumnCount, columnCount);
            }
            System.Tuple<int, int> pivotExtent = sheet.Pivots.GetExtent();
            rowCount = System.Math.Max(rowCount, pivotExtent.Item1);
            columnCount = System.Math.Max(columnCount, pivotExtent.Item2);
            System.Tuple<int, int> sparklineCellExtent = sheet.Sparklines.GetExtent();
            rowCount = System.Math.Max(rowCount, sparklineCellExtent.Item1);
            columnCount = System.Math.Max(columnCount, sparklineCellExtent.Item2);
            // LastIndex is zero-based, so 1 is added to turn it into a count.
            rowCount = System.Math.Max(rowCount, sheet.ColumnAxis.LastIndex + 1);
            columnCount = System.Math.Max(columnCount, sheet.ColumnAxis2.LastIndex + 1);
            RangeSet formattedRows = sheet.ColumnAxis.StyleRuns;
            if (formattedRows != null && formattedRows.Count > 0)
            {
                rowCount = System.Math.Max(formattedRows[formattedRows.Count - 1].Start, rowCount);
            }
            RangeSet formattedColumns = sheet.ColumnAxis2.StyleRuns;
            if (formattedColumns != null && formattedColumns.Count > 0)
            {
                columnCount = System.Math.Max(formattedColumns[formattedColumns.Count - 1].Start, columnCount);
            }
            // An explicit override only raises the count and never lowers it. Without one, a count
            // of 0 or 1 is replaced by the minimum.
            if (sheet.MaxRowCount.HasValue)
            {
                rowCount = System.Math.Max(rowCount, sheet.MaxRowCount.Value);
            }
            else if (rowCount == 0 || rowCount == 1)
            {
                rowCount = MinRowCount;
            }
            if (sheet.MaxColumnCount.HasValue)
            {
                columnCount = System.Math.Max(columnCount, sheet.MaxColumnCount.Value);
            }
            else if (columnCount == 0 || columnCount == 1)
            {
                columnCount = MinColumnCount;
            }
            System.Collections.Generic.List<CellRange4> selectedRanges = sheet.Selection.Cells;
            if (selectedRanges != null)
            {
                foreach (CellRange4 current in selectedRanges)
                {
                    // 1048576 rows and 16384 columns are the full sheet limits. A selection
                    // spanning one whole axis extends only the other axis, so whole-row or
                    // whole-column selections never blow up the size.
                    if (!current.IsEntireRow && !current.IsEntireColumn && current.RowCount != 1048576 && current.ColumnCount != 16384)
                    {
                        columnCount = System.Math.Max(columnCount, current.Column + current.ColumnCount);
                        rowCount = System.Math.Max(rowCount, current.Row + current.RowCount);
                    }
                    else
                    {
                        if ((current.IsEntireRow || current.ColumnCount == 16384) && !current.IsEntireColumn && current.RowCount != 1048576)
                        {
                            rowCount = System.Math.Max(rowCount, current.Row + current.RowCount);
                        }
                        if ((current.IsEntireColumn || current.RowCount == 1048576) && !current.IsEntireRow && current.ColumnCount != 16384)
                        {
                            columnCount = System.Math.Max(columnCount, current.Column + current.ColumnCount);
                        }
                    }
                }
            }
            return new System.Tuple<int, int>(rowCount, columnCount);
        }
    }
    internal class CellWriter
    {
        private readonly RunList<FormulaKey> formulaKeys;
        private readonly System.Collections.Generic.List<CellRange4> sharedRanges;
        private readonly System.Collections.Generic.IDictionary<int, System.Collections.Generic.List<CellRange4>> arrayFormulas;
        private readonly ItemSet spills;
        private readonly ICalcEngine engine;
        public CellWriter(ICalcEngine engine)
        {
            // The default key (RangeIndex -1, FormulaId -1) marks cells outside any shared range.
            // Locate relies on that negative RangeIndex.
            this.formulaKeys = new RunList<FormulaKey>(new FormulaKey { RangeIndex = -1, FormulaId = -1 }, true);
            this.sharedRanges = new System.Collections.Generic.List<CellRange4>();
            this.engine = engine;
            this.arrayFormulas = engine.Sheet.ArrayFormulaMap;
            this.spills = engine.Sheet.GetSpillInfo();
            EntryList entries = this.engine.BuildDependencyGraph(true);
            if (entries != null && entries.Entries.Count > 0)
            {
                foreach (EntryList.Entry current in entries.Entries)
                {
                    this.sharedRanges.Add(current.Value);
                }
                RunList<int> lookup = entries.Lookup;
                for (int i = 0; i < lookup.Count; i++)
                {
                    TypedTextSpan<int> run = lookup[i];
                    for (int j = 0; j < run.Values.Count; j++)
                    {
                        TaggedSpan<int> span = run.Values[j];
                        // Outer runs give the column extent and inner spans give the row extent.
                        // The CellRange4 arguments are row, column, row count, column count.
                        CellRange4 key = new CellRange4(span.Start, run.Start, span.Length, run.Length);
                        // Span tags are 1-based entry numbers, so a tag of 1 maps to Entries[0].
                        int entryIndex = span.Tag - 1;
                        // Entries whose Index is -1 get no key, so their cells fall back to the
                        // default key with RangeIndex -1 and FormulaId -1.
                        if (entries.Entries[entryIndex].Index != -1)
                        {
                            int formulaId = entries.Entries[entryIndex].Index;
                            this.formulaKeys.SetRegion(key, new FormulaKey { RangeIndex = entryIndex, FormulaId = formulaId });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resolves how a formula cell is written. Index &gt;= 0 is a shared-range index, with
        /// formula text only on that range's top-left cell. Index -1 is a plain formula, or a
        /// non-anchor cell of an array range. Index -2 is an array or spill anchor, with range set
        /// to the whole array or spill area.
        /// </summary>
        public void Locate(int row, int column, out int index, out string formula, out CellRange4 range)
        {
            if (this.arrayFormulas != null)
            {
                using (System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<CellRange4>>> enumerator = this.arrayFormulas.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<CellRange4>> current = enumerator.Current;
                        foreach (CellRange4 arrayRange in current.Value)
                        {
                            if (arrayRange.ContainsCell(column, row))
                            {
                                // Only the top-left cell of an array range carries the formula and
                                // the range. Every other cell inside it gets a null formula and
                                // index -1, so no formula text is written for it.
                                if (row == arrayRange.FirstRow && column == arrayRange.FirstColumn)
                                {
                                    index = -2;
                                    range = arrayRange;
                                    formula = ((IFormulaValues)this.engine).GetFormattedCellTextById(current.Key, row, column, false, FormulaFormat.Json, false, false);
                                    return;
                                }
                                index = -1;
                                formula = null;
                                range = default(CellRange4);
                                return;
                            }
                        }
                    }
                }
            }
            FormulaKey formulaKey = this.formulaKeys.GetValue(row, column);
            // The upper-bound check keeps a key that points past the collected ranges from
            // indexing out of the list.
            if (formulaKey.RangeIndex >= 0 && formulaKey.RangeIndex < this.sharedRanges.Count)
            {
                range = this.sharedRanges[formulaKey.RangeIndex];
                if (row == range.Row && column == range.Column)
                {
                    formula = ((IFormulaValues)this.engine).GetFormattedCellTextById(formulaKey.FormulaId, row, column, false, FormulaFormat.Json, false, false);
                }
                else
                {
                    formula = null;
                    range = default(CellRange4);
                }
                index = formulaKey.RangeIndex;
            }
            else
            {
                int formulaId = formulaKey.FormulaId;
                // A formula id of zero or less means the cell had no key in the shared-formula
                // map, so the id is looked up again from the sheet by cell reference.
                if (formulaId <= 0)
                {
                    formulaId = this.engine.Sheet.GetFormulaIdAt(this.engine.Sheet.GetCellReference(row, column));
                }
                formula = ((IFormulaValues)this.engine).GetFormattedCellTextById(formulaId, row, column, false, FormulaFormat.Json, false, false);
                range = default(CellRange4);
                index = -1;
            }
            // A spill entry overrides the results above. The cell becomes an anchor (index -2)
            // whose range is the spill item, even if it was first found in a shared range.
            if (this.spills != null)
            {
                bool isDefault;
                int spillIndex = this.spills.Indices.GetValueFlagged(row, column, out isDefault);
                if (!isDefault)
                {
                    // A spilled cell may reach here with no formula text, for example a non-anchor
                    // cell of a shared range. In that case the text comes from the key's formula
                    // id.
                    if (string.IsNullOrEmpty(formula))
                    {
                        formula = ((IFormulaValues)this.engine).GetFormattedCellTextById(formulaKey.FormulaId, row, column, false, FormulaFormat.Json, false, false);
                    }
                    range = this.spills.Items[spillIndex];
                    index = -2;
                }
            }
        }
        public void WriteFormula(int row, int column, CellValue4 value, Worksheet3 sheet, WorkbookDocument workbook, XmlWriterBase writer, bool skipFormulas)
        {
            int index;
            string formula;
            CellRange4 range;
            this.Locate(row, column, out index, out formula, out range);
            if (!skipFormulas)
            {
                if (formula != null)
                {
                    formula = StringCleaner.Clean(formula);
                    // Line breaks inside the formula text are written as CR LF.
                    formula = formula.Replace("\n", "\r\n");
                    if (index >= 0)
                    {
                        // The range is written as an inclusive A1-style reference. For example,
                        // Row 4, Column 2, RowCount 2, ColumnCount 3 gives "C5:E6".
                        string reference = string.Concat(new string[]
                        {
                            StringHelper.ToColumnLetters(range.Column),
                            (range.Row + 1).ToString(InvariantFormats.Provider),
                            ":",
                            StringHelper.ToColumnLetters(range.Column + range.ColumnCount - 1),
                            (range.Row + range.RowCount).ToString(InvariantFormats.Provider)
                        });
                        writer.WriteProperty(SheetElementNames.GroupElement, index);
                        writer.WriteAttribute(SheetElementNames.RowElement, reference);
                    }
                    else if (index == -2)
                    {
                        string spillReference = string.Concat(new string[]
                        {
                            StringHelper.ToColumnLetters(range.Column),
                            (range.Row + 1).ToString(InvariantFormats.Provider),
                            ":",
                            StringHelper.ToColumnLetters(range.Column + range.ColumnCount - 1),
                            (range.Row + range.RowCount).ToString(InvariantFormats.Provider)
                        });
                        writer.WriteAttribute(SheetElementNames.RowElement, spillReference);
                    }
                    // Inline mode is switched on only around the formula attribute and switched
                    // off again, so later attributes of the cell are written in the normal mode.
                    writer.IsInline = true;
                    writer.WriteAttribute(SheetElementNames.FormulaShortName, formula);
                    writer.IsInline = false;
                    return;
                }
                // Cells of a shared range other than its anchor have no formula text but still
                // record the group index, which links them to the anchor's formula.
                if (index >= 0)
                {
                    writer.WriteProperty(SheetElementNames.GroupElement, index);
                }
            }
        }
    }
    internal class MergeCellsElement : XmlPart
    {
        private readonly Worksheet3 sheet;
        public MergeCellsElement(Worksheet3 sheet) : base("mergeCells")
        {
            this.sheet = sheet;
        }
        public override void WriteXml(XmlWriterBase writer)
        {
            // Inline mode is set before the empty check, so it applies even when nothing is
            // written.
            writer.IsInline = this.IsVisible;
            // The merges are enumerated twice: once to skip an empty list and once to write them.
            // The element is written only when at least one merge exists.
            if (System.Linq.Enumerable.Count<CellRange4>(this.sheet.GetAllMerges()) == 0)
            {
                return;
            }
            writer.WriteStartElement();
            writer.WriteAttribute(XmlNames.NumberPrefix, this.Name);
            writer.WriteStartPart(XmlNames.ColorPrefix);
            writer.WriteStartChildren();
            using (System.Collections.Generic.IEnumerator<CellRange4> enumerator = this.sheet.GetAllMerges().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CellRange4 current = enumerator.Current;
                    writer.WriteStartElement();
                    writer.WriteAttribute(XmlNames.NumberPrefix, "mergeCell");
                    writer.WriteAttribute("ref", current.ToString());
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndChildren();
            writer.WriteEndElement();
        }
    }
}
