namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Reader;
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Readers of the worksheet JSON elements written by OpenXml.cs (SheetPrElement, DimensionElement,
    /// SheetViewsElement, SheetFormatPrElement, MergeCellsElement), ColumnsPart and PageSetupStep. Each
    /// element carries the xlsx attribute names, so each reader stores what WorksheetReader2 stores for
    /// the same element of an xlsx sheet. Written from SheetJsonLoader, which adds them as children.
    /// </summary>
    internal static class SheetJsonElements
    {
        /// <summary>
        /// Walks the element objects of a "c_" array (the reader stands on its property name) and
        /// hands each property to <paramref name="read"/> with the element name; read consumes the
        /// value (a nested "c_" array it does not read is skipped). The element's own "n_" comes first
        /// and is handed on as the property name "n_" with its value already read, so read can start
        /// an item there.
        /// </summary>
        public static void ReadElements(JsonReaderBase reader, Action<string, string> read)
        {
            int depth = reader.GetDepth();
            while (reader.Read())
            {
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == reader.GetDepth())
                {
                    break;
                }
                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                {
                    continue;
                }
                string element = null;
                while (reader.Read())
                {
                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && reader.GetDepth() == depth + 1)
                    {
                        break;
                    }
                    if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName)
                    {
                        continue;
                    }
                    string name = reader.ReadRaw() as string;
                    if (name == XmlNames.NumberPrefix)
                    {
                        element = reader.ReadString();
                    }
                    read(element, name);
                    // A child list read sits on its EndArray; one nobody read is walked past here,
                    // so the properties of its elements are not taken for this element's own.
                    if (name == XmlNames.ColorPrefix && reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName
                        && reader.ReadRaw() as string == XmlNames.ColorPrefix)
                    {
                        ReadElements(reader, (e, n) => { });
                    }
                }
            }
        }

        public static IntPair ParseCell(string reference)
        {
            return new IntPair
            {
                First = CellAddressing.GetRowIndex(reference),
                Second = CellAddressing.GetColumnIndex(reference)
            };
        }
    }

    /// <summary>
    /// Reads "dimension": the used extent sizes the sheet's row and column counts, as the xlsx
    /// ReadDimension does; the column count is also the row offset the layout state hands to the
    /// cell store when its styles are applied.
    /// </summary>
    internal class DimensionReader : JsonPartReader
    {
        private readonly Worksheet3 sheet;
        private readonly ISheetLayoutState layout;

        public DimensionReader(Worksheet3 sheet, ISheetLayoutState layout)
        {
            this.sheet = sheet;
            this.layout = layout;
            this.PartName = "dimension";
            this.Index = 2;
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            if (reader.ReadRaw() as string != XmlNames.RefAttribute)
            {
                return;
            }
            string[] parts = reader.ReadString().Split(':');
            int firstRow = CellAddressing.GetRowIndex(parts[0]);
            int firstColumn = CellAddressing.GetColumnIndex(parts[0]);
            int lastRow = parts.Length == 2 ? CellAddressing.GetRowIndex(parts[1]) : firstRow;
            int lastColumn = parts.Length == 2 ? CellAddressing.GetColumnIndex(parts[1]) : firstColumn;
            this.sheet.Calculator.ColumnCount = Math.Max(firstColumn, lastColumn) + 1;
            this.sheet.Calculator.RowCount = Math.Max(firstRow, lastRow) + 1;
        }

        public override void OnAfterLoad()
        {
            this.layout.ResetRow(this.sheet.Calculator.ColumnCount);
        }
    }

    /// <summary>
    /// Reads "sheetPr": its attributes and the tabColor, pageSetUpPr and outlinePr children.
    /// </summary>
    internal class SheetPropertiesReader : JsonPartReader
    {
        private readonly Worksheet3 sheet;

        public SheetPropertiesReader(Worksheet3 sheet, WorkbookContext workbook)
        {
            this.sheet = sheet;
            this.Workbook = workbook;
            this.PartName = "sheetPr";
            this.Index = 2;
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            SheetOptions data = this.sheet.SheetData;
            switch (reader.ReadRaw() as string)
            {
                case "syncHorizontal":
                    data.SyncHorizontal = reader.ReadBool();
                    break;
                case "syncVertical":
                    data.SyncVertical = reader.ReadBool();
                    break;
                case "syncRef":
                    data.SyncRef = reader.ReadString();
                    break;
                case "transitionEvaluation":
                    data.TransitionEvaluation = reader.ReadBool();
                    break;
                case "transitionEntry":
                    data.TransitionEntry = reader.ReadBool();
                    break;
                case "published":
                    data.Published = reader.ReadBool();
                    break;
                case "codeName":
                    data.CodeName = reader.ReadString();
                    break;
                case "filterMode":
                    data.HasFilter = reader.ReadBool();
                    break;
                case "enableFormatConditionsCalculation":
                    data.EnableConditionalCalculation = reader.ReadBool();
                    break;
            }
        }

        public override void ReadChildren(JsonReaderBase reader)
        {
            SheetOptions data = this.sheet.SheetData;
            ExcelColor tabColor = default(ExcelColor);
            bool hasTabColor = false;
            SheetJsonElements.ReadElements(reader, (element, name) =>
            {
                if (element == "tabColor")
                {
                    hasTabColor = true;
                    switch (name)
                    {
                        case "rgb":
                            tabColor.Kind = ColorKind.RGB;
                            tabColor.Value = ExcelColor.ParseHex(reader.ReadString());
                            tabColor.Flags |= ColorParts.ColorType | ColorParts.Value;
                            break;
                        case "theme":
                            tabColor.Kind = ColorKind.Theme;
                            tabColor.Value = reader.ReadInt();
                            tabColor.Flags |= ColorParts.ColorType | ColorParts.Value;
                            break;
                        case "tint":
                            tabColor.Tint = reader.ReadDouble();
                            tabColor.Flags |= ColorParts.Tint;
                            break;
                        case "auto":
                            reader.ReadString();
                            tabColor.Kind = ColorKind.Auto;
                            tabColor.Flags |= ColorParts.ColorType;
                            break;
                        case "indexed":
                            tabColor.Kind = ColorKind.Index;
                            tabColor.Value = reader.ReadInt();
                            tabColor.Flags |= ColorParts.ColorType | ColorParts.Value;
                            break;
                    }
                }
                else if (element == "pageSetUpPr")
                {
                    if (name == "autoPageBreaks")
                    {
                        data.PageSetupProperties.AutoPageBreaks = reader.ReadBool();
                    }
                    else if (name == "fitToPage")
                    {
                        data.PageSetupProperties.FitToPage = reader.ReadBool();
                    }
                }
                else if (element == "outlinePr")
                {
                    switch (name)
                    {
                        case "summaryBelow":
                            data.Headings.RowHeadings = reader.ReadBool();
                            break;
                        case "summaryRight":
                            data.Headings.ColumnHeadings = reader.ReadBool();
                            break;
                        case "applyStyles":
                            data.Headings.IsEnabled = reader.ReadBool();
                            break;
                        case "showOutlineSymbols":
                            data.Headings.IsPrinted = reader.ReadBool();
                            break;
                    }
                }
            });
            if (hasTabColor)
            {
                data.Layout = tabColor;
            }
        }
    }

    /// <summary>
    /// Reads "sheetViews": each sheetView with its pane and selections replaces the sheet's views.
    /// </summary>
    internal class SheetViewsReader : JsonPartReader
    {
        private readonly Worksheet3 sheet;

        public SheetViewsReader(Worksheet3 sheet, WorkbookContext workbook)
        {
            this.sheet = sheet;
            this.Workbook = workbook;
            this.PartName = "sheetViews";
            this.Index = 2;
        }

        public override void ReadChildren(JsonReaderBase reader)
        {
            this.sheet.ColumnStore.Views.Clear();
            SheetView2 view = null;
            SheetJsonElements.ReadElements(reader, (element, name) =>
            {
                if (name == XmlNames.NumberPrefix)
                {
                    view = new SheetView2(this.sheet);
                    this.sheet.ColumnStore.Views.Add(view);
                    return;
                }
                if (name == XmlNames.ColorPrefix)
                {
                    ReadPaneAndSelections(reader, view);
                    return;
                }
                switch (name)
                {
                    case "windowProtection":
                        view.ShowGridlines = reader.ReadBool();
                        break;
                    case "showFormulas":
                        view.ShowHeaders = reader.ReadBool();
                        break;
                    case "showGridLines":
                        view.ShowHeadings = reader.ReadBool();
                        break;
                    case "showRowColHeaders":
                        view.AllowSelection = reader.ReadBool();
                        break;
                    case "showZeros":
                        view.ShowFormulas = reader.ReadBool();
                        break;
                    case "rightToLeft":
                        view.IsRightToLeft = reader.ReadBool();
                        break;
                    case "tabSelected":
                        view.IsSelected = reader.ReadBool();
                        break;
                    case "showRuler":
                        view.ShowGrid = reader.ReadBool();
                        break;
                    case "showOutlineSymbols":
                        view.ShowComments = reader.ReadBool();
                        break;
                    case "defaultGridColor":
                        view.ShowObjects = reader.ReadBool();
                        break;
                    case "showWhiteSpace":
                        view.ShowBorders = reader.ReadBool();
                        break;
                    case "view":
                        view.SetModeRaw((ViewMode)Enum.Parse(typeof(ViewMode), reader.ReadString(), true));
                        break;
                    case "topLeftCell":
                        view.Margins = SheetJsonElements.ParseCell(reader.ReadString());
                        break;
                    case "colorId":
                        view.DefaultRowHeight = reader.ReadInt();
                        break;
                    case "zoomScale":
                        try
                        {
                            view.SetZoomRaw(reader.ReadInt());
                        }
                        catch (ArgumentException)
                        {
                        }
                        break;
                    case "zoomScaleNormal":
                        view.NormalZoom = reader.ReadInt();
                        view.IsGridVisible = false;
                        break;
                    case "zoomScaleSheetLayoutView":
                        view.PageBreakZoom = reader.ReadInt();
                        break;
                    case "zoomScalePageLayoutView":
                        view.PageLayoutZoom = reader.ReadInt();
                        break;
                    case "workbookViewId":
                        view.FrozenColumns = reader.ReadInt();
                        break;
                }
            });
        }

        private void ReadPaneAndSelections(JsonReaderBase reader, SheetView2 view)
        {
            SheetSelection selection = null;
            SheetJsonElements.ReadElements(reader, (element, name) =>
            {
                if (element == "pane")
                {
                    if (view.PaneState == null)
                    {
                        view.PaneState = new FrozenPane();
                    }
                    FrozenPane pane = view.PaneState;
                    switch (name)
                    {
                        case "xSplit":
                            pane.RowOffset = (int)reader.ReadDouble();
                            break;
                        case "ySplit":
                            pane.ColumnOffset = (int)reader.ReadDouble();
                            break;
                        case "topLeftCell":
                            pane.Anchor = SheetJsonElements.ParseCell(reader.ReadString());
                            break;
                        case "activePane":
                            pane.Corner = (PaneRegion)Enum.Parse(typeof(PaneRegion), reader.ReadString(), true);
                            break;
                        case "state":
                            pane.State = (PaneState)Enum.Parse(typeof(PaneState), reader.ReadString(), true);
                            break;
                    }
                }
                else if (element == "selection")
                {
                    if (name == XmlNames.NumberPrefix)
                    {
                        selection = new SheetSelection();
                        view.Selections.Add(selection);
                    }
                    else if (name == "pane")
                    {
                        selection.Corner = (PaneRegion)Enum.Parse(typeof(PaneRegion), reader.ReadString(), true);
                    }
                    else if (name == "activeCell")
                    {
                        selection.Region = SheetJsonElements.ParseCell(reader.ReadString());
                    }
                    else if (name == "activeCellId")
                    {
                        selection.Index = reader.ReadInt();
                    }
                    else if (name == "sqref")
                    {
                        List<CellRange4> ranges = new List<CellRange4>();
                        foreach (string part in reader.ReadString().Split(' '))
                        {
                            ranges.Add(CellRange4.Parse(part));
                        }
                        selection.Cells = ranges;
                    }
                }
            });
            bool hasTopLeft = view.Selections.Exists(s => s.Corner == PaneRegion.TopLeft);
            if (!hasTopLeft && view.PaneState != null)
            {
                SheetSelection topLeft = new SheetSelection();
                topLeft.Corner = PaneRegion.TopLeft;
                topLeft.Region = new IntPair { First = 0, Second = 0 };
                topLeft.Cells = new List<CellRange4> { new CellRange4(0, 0, 1, 1) };
                view.Selections.Add(topLeft);
            }
        }
    }

    /// <summary>
    /// Reads "sheetFormatPr": default row height and column width, outline levels are recomputed
    /// from the rows and columns.
    /// </summary>
    internal class SheetFormatReader : JsonPartReader
    {
        private readonly Worksheet3 sheet;
        private double defaultRowHeight;

        public SheetFormatReader(Worksheet3 sheet)
        {
            this.sheet = sheet;
            this.PartName = "sheetFormatPr";
            this.Index = 2;
        }

        public override void OnBeforeLoad()
        {
            this.defaultRowHeight = this.sheet.ColumnAxis.ScreenDefaultSize;
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            switch (reader.ReadRaw() as string)
            {
                case "defaultRowHeight":
                    this.defaultRowHeight = reader.ReadDouble();
                    break;
                case "customHeight":
                    this.sheet.ColumnAxis.UsesCustomDefault = reader.ReadBool();
                    break;
                case "baseColWidth":
                    (this.sheet.ColumnAxis2 as SheetAxis).DefaultMarker = reader.ReadDouble();
                    break;
                case "defaultColWidth":
                    this.sheet.ColumnAxis2.SizeValue = reader.ReadDouble();
                    break;
                case "zeroHeight":
                    this.sheet.ColumnAxis.IsUpdating = reader.ReadBool();
                    break;
            }
        }

        public override void OnAfterLoad()
        {
            this.sheet.ColumnAxis.SizeValue = this.defaultRowHeight;
        }
    }

    /// <summary>
    /// Reads "cols": widths, hidden, outline and collapsed runs as the xlsx ReadColumns; the style
    /// ("e", the index the cells use too) goes to the layout state, which maps it once the styles
    /// are read.
    /// </summary>
    internal class ColumnsReader : JsonPartReader
    {
        private readonly Worksheet3 sheet;
        private readonly ISheetLayoutState layout;

        public ColumnsReader(Worksheet3 sheet, WorkbookContext workbook, ISheetLayoutState layout)
        {
            this.sheet = sheet;
            this.Workbook = workbook;
            this.layout = layout;
            this.PartName = "cols";
            this.Index = 2;
        }

        public override void ReadChildren(JsonReaderBase reader)
        {
            int depth = reader.GetDepth();
            while (reader.Read())
            {
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == reader.GetDepth())
                {
                    break;
                }
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                {
                    ReadColumn(reader, depth + 1);
                }
            }
            if (this.sheet.ColumnAxis2.GroupLevels.Count == 0)
            {
                this.sheet.ColumnAxis2.SummaryIndexSet.Clear();
                return;
            }
            RangeMap<int> outline = this.sheet.ColumnAxis2.GroupLevels;
            int startColumn = outline[0].Start;
            int endColumn = outline[outline.Count - 1].End;
            this.sheet.ColumnAxis2.SummaryIndexSet.RemoveWhere(column => column < startColumn || column > endColumn);
        }

        private void ReadColumn(JsonReaderBase reader, int depth)
        {
            int first = 0;
            int last = 0;
            double width = 0.0;
            bool hidden = false;
            bool bestFit = false;
            int style = -1;
            int outlineLevel = 0;
            bool collapsed = false;
            while (reader.Read())
            {
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && reader.GetDepth() == depth)
                {
                    break;
                }
                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName)
                {
                    continue;
                }
                string name = reader.ReadRaw() as string;
                if (name == SheetElementNames.ErrorType)
                {
                    style = reader.ReadInt();
                    continue;
                }
                switch (name)
                {
                    case "min":
                        first = reader.ReadInt() - 1;
                        break;
                    case "max":
                        last = reader.ReadInt() - 1;
                        break;
                    case "width":
                        width = reader.ReadDouble();
                        break;
                    case "bestFit":
                        bestFit = reader.ReadBool();
                        break;
                    case "hidden":
                        hidden = reader.ReadBool();
                        break;
                    case "outlineLevel":
                        outlineLevel = reader.ReadInt();
                        break;
                    case "collapsed":
                        collapsed = reader.ReadBool();
                        break;
                }
            }
            first = Math.Max(first, 0);
            last = Math.Min(last, 16383);
            if (last < first)
            {
                return;
            }
            int count = last - first + 1;
            if (width != 0.0)
            {
                this.sheet.ColumnAxis2.SizeRuns.AssignAt(first, count, width);
            }
            if (hidden || width == 0.0)
            {
                this.sheet.ColumnAxis2.HiddenRuns.InsertMerge(first, count);
            }
            if (outlineLevel > 0)
            {
                this.sheet.ColumnAxis2.GroupLevels.AssignAt(first, count, outlineLevel);
            }
            if (bestFit)
            {
                this.sheet.ColumnAxis2.FontRuns.InsertMerge(first, count);
            }
            if (collapsed)
            {
                for (int column = first; column <= last; column++)
                {
                    this.sheet.ColumnAxis2.SummaryIndexSet.Add(column);
                }
            }
            if (style >= 0 && base.Workbook.OpenOptions.IncludeStyles)
            {
                this.layout.SetColumnHidden(first, style, count);
            }
        }
    }

    /// <summary>
    /// Reads "sheetProtection" (the attributes PageSetupStep writes, most of them negated).
    /// </summary>
    internal class SheetProtectionReader : JsonPartReader
    {
        private readonly Worksheet3 sheet;

        public SheetProtectionReader(Worksheet3 sheet)
        {
            this.sheet = sheet;
            this.PartName = "sheetProtection";
            this.Index = 2;
        }

        public override void OnBeforeLoad()
        {
            if (!this.sheet.IsChartSheet)
            {
                this.sheet.Protection.AllowSelectUnlockedCells = true;
                this.sheet.Protection.AllowFormatCells = true;
            }
            else
            {
                this.sheet.Protection.PasswordHashed = true;
            }
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            ProtectionOptions protection = this.sheet.Protection;
            switch (reader.ReadRaw() as string)
            {
                case "algorithmName":
                    protection.HashAlgorithm = reader.ReadString();
                    break;
                case "hashValue":
                    protection.PasswordHash = reader.ReadString();
                    protection.UsePasswordHash = true;
                    break;
                case "saltValue":
                    protection.Salt = reader.ReadString();
                    break;
                case "spinCount":
                    protection.Iterations = reader.ReadInt();
                    break;
                case "password":
                    protection.Password = reader.ReadString();
                    protection.UsePasswordHash = true;
                    break;
                case "sheet":
                    protection.AllowSelectLockedCells = reader.ReadBool();
                    protection.PasswordHashed = protection.AllowSelectLockedCells;
                    break;
                case "formatColumns":
                    protection.AllowFormatRows = !reader.ReadBool();
                    break;
                case "insertColumns":
                    protection.AllowInsertRows = !reader.ReadBool();
                    break;
                case "deleteColumns":
                    protection.AllowDeleteRows = !reader.ReadBool();
                    break;
                case "scenarios":
                    protection.AllowFormatCells = !reader.ReadBool();
                    break;
                case "formatCells":
                    protection.AllowFormatColumns = !reader.ReadBool();
                    break;
                case "pivotTables":
                    protection.AllowEditObjects = !reader.ReadBool();
                    break;
                case "formatRows":
                    protection.AllowInsertColumns = !reader.ReadBool();
                    break;
                case "insertRows":
                    protection.AllowInsertHyperlinks = !reader.ReadBool();
                    break;
                case "deleteRows":
                    protection.AllowSort = !reader.ReadBool();
                    break;
                case "autoFilter":
                    protection.AllowPivotTables = !reader.ReadBool();
                    break;
                case "objects":
                    protection.AllowSelectUnlockedCells = !reader.ReadBool();
                    break;
                case "insertHyperlinks":
                    protection.AllowDeleteColumns = !reader.ReadBool();
                    break;
                case "selectLockedCells":
                    protection.LockCells = !reader.ReadBool();
                    break;
                case "sort":
                    protection.AllowFilter = !reader.ReadBool();
                    break;
                case "selectUnlockedCells":
                    protection.LockWindows = !reader.ReadBool();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads "mergeCells": each mergeCell ref with a colon becomes a merged area.
    /// </summary>
    internal class MergeCellsReader : JsonPartReader
    {
        private readonly Worksheet3 sheet;

        public MergeCellsReader(Worksheet3 sheet)
        {
            this.sheet = sheet;
            this.PartName = "mergeCells";
            this.Index = 2;
        }

        public override void ReadChildren(JsonReaderBase reader)
        {
            SheetJsonElements.ReadElements(reader, (element, name) =>
            {
                if (element != "mergeCell" || name != "ref")
                {
                    return;
                }
                string[] parts = reader.ReadString().Split(':');
                if (parts.Length != 2)
                {
                    return;
                }
                int firstRow = CellAddressing.GetRowIndex(parts[0]);
                int lastRow = CellAddressing.GetRowIndex(parts[1]);
                int firstColumn = CellAddressing.GetColumnIndex(parts[0]);
                int lastColumn = CellAddressing.GetColumnIndex(parts[1]);
                CellRange4 range = default(CellRange4);
                range.Row = Math.Min(firstRow, lastRow);
                range.Column = Math.Min(firstColumn, lastColumn);
                range.RowCount = Math.Max(firstRow, lastRow) - range.Row + 1;
                range.ColumnCount = Math.Max(firstColumn, lastColumn) - range.Column + 1;
                this.sheet.AddMerge(range);
            });
        }
    }
    /// <summary>
    /// Reads an "autoFilter" element (the ref and its filterColumn criteria, as AutoFilterStep writes
    /// them) into one AutoFilterColumn, as the xlsx ReadAutoFilter does: only columns already in the
    /// filter's Cells take the criteria. Written from its callers (the pivot filter reader of
    /// XLJsonReaders, SheetJsonLoader through AutoFilterReader); its sortState as ReadSortState.
    /// </summary>
    internal class FilterColumnReader : JsonPartReader
    {
        private readonly AutoFilterColumn filter;

        public FilterColumnReader(AutoFilterColumn filter)
        {
            this.filter = filter;
            this.PartName = "autoFilter";
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            if (reader.ReadRaw() as string == XmlNames.RefAttribute)
            {
                string reference = reader.ReadString();
                if (!string.IsNullOrEmpty(reference))
                {
                    this.filter.Range = CellRange4.Parse(reference);
                }
            }
        }

        public override void ReadChildren(JsonReaderBase reader)
        {
            FilterColumn column = null;
            SheetJsonElements.ReadElements(reader, (element, name) =>
            {
                if (element == "sortState")
                {
                    if (name == XmlNames.NumberPrefix)
                    {
                        if (this.filter.SortState == null)
                        {
                            this.filter.SortState = new AutoFilter();
                        }
                        return;
                    }
                    ReadSortState(reader, this.filter.SortState, name);
                    return;
                }
                if (element != "filterColumn")
                {
                    return;
                }
                if (name == "colId")
                {
                    int columnId = reader.ReadInt();
                    column = this.filter.Cells.Find(c => c.ColumnId == columnId);
                }
                else if (name == XmlNames.ColorPrefix)
                {
                    ReadCriteria(reader, column);
                }
            });
        }

        private static void ReadSortState(JsonReaderBase reader, AutoFilter sortState, string name)
        {
            switch (name)
            {
                case "columnSort":
                    sortState.IsRowBased = reader.ReadBool();
                    break;
                case "caseSensitive":
                    sortState.IsColumnBased = reader.ReadBool();
                    break;
                case "sortMethod":
                    sortState.Parent = (TextSortMethod)Enum.Parse(typeof(TextSortMethod), reader.ReadString());
                    break;
                case "ref":
                    sortState.Range = CellRange4.Parse(reader.ReadString());
                    break;
                case "c_":
                    AutoFilterColumn2 condition = null;
                    SheetJsonElements.ReadElements(reader, (element, property) =>
                    {
                        if (element != "sortCondition")
                        {
                            return;
                        }
                        switch (property)
                        {
                            case "n_":
                                condition = new AutoFilterColumn2();
                                sortState.Columns.Add(condition);
                                break;
                            case "descending":
                                condition.IsValueFilter = reader.ReadBool();
                                break;
                            case "sortBy":
                                string sortBy = reader.ReadString();
                                if (sortBy == "cellColor")
                                {
                                    condition.FilterOn = SortOnType.CellColor;
                                }
                                else if (sortBy == "fontColor")
                                {
                                    condition.FilterOn = SortOnType.FontColor;
                                }
                                else if (sortBy == "icon")
                                {
                                    condition.FilterOn = SortOnType.CellIcon;
                                }
                                break;
                            case "ref":
                                condition.Range = CellRange4.Parse(reader.ReadString());
                                break;
                            case "customList":
                                condition.Values = StringHelper.SplitValues(reader.ReadString(), ',');
                                break;
                            case "dxfId":
                                condition.Owner3 = reader.ReadInt();
                                break;
                            case "iconSet":
                                condition.Children = IconSetTable.ParseIconSet(reader.ReadString());
                                break;
                            case "iconId":
                                condition.ChildLists = reader.ReadInt();
                                break;
                        }
                    });
                    break;
            }
        }

        private static void ReadCriteria(JsonReaderBase reader, FilterColumn column)
        {
            IPivotFilter2 criteria = null;
            SheetJsonElements.ReadElements(reader, (element, name) =>
            {
                if (name == XmlNames.NumberPrefix)
                {
                    switch (element)
                    {
                        case "filters":
                            criteria = new ValueFilterCriteria();
                            break;
                        case "colorFilter":
                            criteria = new ColorFilter(null, AutoFilterOperator.None);
                            break;
                        case "customFilters":
                            criteria = new CriteriaFilter(AutoFilterOperator.Or);
                            break;
                        case "dynamicFilter":
                            criteria = new DynamicFilterCriteria(DynamicFilterType.None);
                            break;
                        case "iconFilter":
                            criteria = new IconFilterCriteria(IconSetType2.IconNoIcons, -1, AutoFilterOperator.Icon);
                            break;
                        case "top10":
                            criteria = new Top10FilterCriteria(-1, false, true);
                            break;
                    }
                    if (column != null && criteria != null)
                    {
                        column.Criteria = criteria;
                    }
                    return;
                }
                if (name == XmlNames.ColorPrefix)
                {
                    ReadCriteriaItems(reader, criteria);
                    return;
                }
                switch (criteria)
                {
                    case ValueFilterCriteria values:
                        if (name == "blank")
                        {
                            values.MatchBlanks = reader.ReadBool();
                        }
                        else if (name == "calendarType")
                        {
                            values.Scope = (CalendarType)Enum.Parse(typeof(CalendarType), reader.ReadString(), true);
                        }
                        break;
                    case ColorFilter colorFilter:
                        if (name == "dxfId")
                        {
                            colorFilter.FormatIndex = reader.ReadInt();
                        }
                        else if (name == "cellColor")
                        {
                            colorFilter.useValueMatching = reader.ReadBool();
                        }
                        break;
                    case CriteriaFilter customFilters:
                        if (name == "and")
                        {
                            customFilters.IsAnd = reader.ReadBool();
                        }
                        break;
                    case DynamicFilterCriteria dynamicFilter:
                        if (name == "type")
                        {
                            dynamicFilter.DynamicType = (DynamicFilterType)Enum.Parse(typeof(DynamicFilterType), reader.ReadString(), true);
                        }
                        else if (name == "val")
                        {
                            dynamicFilter.Value2 = reader.ReadString();
                        }
                        else if (name == "maxVal")
                        {
                            dynamicFilter.Value1 = reader.ReadString();
                        }
                        break;
                    case IconFilterCriteria iconFilter:
                        if (name == "iconId")
                        {
                            iconFilter.iconIndex = reader.ReadInt();
                        }
                        else if (name == "iconSet")
                        {
                            iconFilter.IconSet = IconSetTable.ParseIconSet(reader.ReadString());
                        }
                        break;
                    case Top10FilterCriteria top10:
                        if (name == "filterVal")
                        {
                            top10.Threshold = reader.ReadDouble();
                        }
                        else if (name == "percent")
                        {
                            top10.isPercent = reader.ReadBool();
                        }
                        else if (name == "top")
                        {
                            top10.isTop = reader.ReadBool();
                        }
                        else if (name == "val")
                        {
                            top10.itemCount = reader.ReadInt();
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// The children of "filters" (filter values, dateGroupItems) and of "customFilters"
        /// (customFilter criteria).
        /// </summary>
        private static void ReadCriteriaItems(JsonReaderBase reader, IPivotFilter2 criteria)
        {
            ValueFilterCriteria values = criteria as ValueFilterCriteria;
            CriteriaFilter customFilters = criteria as CriteriaFilter;
            DateGroupItem dateItem = null;
            FilterCriterion criterion = null;
            SheetJsonElements.ReadElements(reader, (element, name) =>
            {
                if (element == "filter" && name == "val" && values != null)
                {
                    values.Values.Add(reader.ReadString());
                }
                else if (element == "filter" && name == "blank" && values != null)
                {
                    values.MatchBlanks = reader.ReadBool();
                }
                else if (element == "dateGroupItem" && values != null)
                {
                    if (name == XmlNames.NumberPrefix)
                    {
                        dateItem = new DateGroupItem();
                        values.DateItems.Add(dateItem);
                        return;
                    }
                    switch (name)
                    {
                        case "year":
                            dateItem.Year = reader.ReadInt();
                            break;
                        case "month":
                            dateItem.Month = reader.ReadInt();
                            break;
                        case "day":
                            dateItem.Day = reader.ReadInt();
                            break;
                        case "hour":
                            dateItem.Hour = reader.ReadInt();
                            break;
                        case "minute":
                            dateItem.Minute = reader.ReadInt();
                            break;
                        case "second":
                            dateItem.Second = reader.ReadInt();
                            break;
                        case "dateTimeGrouping":
                            dateItem.Unit = (DateTimePart)Enum.Parse(typeof(DateTimePart), reader.ReadString(), true);
                            break;
                    }
                }
                else if (element == "customFilter" && customFilters != null)
                {
                    if (name == XmlNames.NumberPrefix)
                    {
                        criterion = new FilterCriterion();
                        customFilters.Criteria.Add(criterion);
                    }
                    else if (name == "operator")
                    {
                        criterion.Operator = (FilterComparison)Enum.Parse(typeof(FilterComparison), reader.ReadString(), true);
                    }
                    else if (name == "val")
                    {
                        // A value with * or ? is a wildcard pattern; with NotEqual it is also
                        // literal. The writer gives the operator before the value.
                        criterion.Text = reader.ReadString();
                        if (criterion.Text != null && Regex.Match(criterion.Text, "[*?]", RegexOptions.CultureInvariant).Success)
                        {
                            criterion.Pattern = criterion.Text;
                            criterion.HasWildcard = true;
                            criterion.IsLiteral = criterion.Operator == FilterComparison.NotEqual;
                        }
                    }
                }
            });
        }
    }

    /// <summary>
    /// Reads the sheet's "autoFilter" into its AutoFilter and turns the sheet's filter mode on, as
    /// the xlsx reader does.
    /// </summary>
    internal class AutoFilterReader : FilterColumnReader
    {
        private readonly Worksheet3 sheet;

        public AutoFilterReader(Worksheet3 sheet, WorkbookContext workbook) : base(sheet.NamedRanges.AutoFilter)
        {
            this.sheet = sheet;
            this.Workbook = workbook;
            this.Index = 2;
        }

        public override void OnAfterLoad()
        {
            this.sheet.AutoFilterMode = true;
        }
    }

}
