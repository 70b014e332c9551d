/*
 * Reads and writes the table part of a SpreadsheetML workbook, turning its XML into a
 * WorksheetTable with its columns, area formats, filters and sort settings, and back again.
 * Loading runs through static callbacks registered per element name; each one reads its attributes
 * and finds its enclosing object on the part manager's context stack (table, TableContext, column,
 * filter column, custom-filter or fixed-values context). Filters and sort conditions are read
 * before the columns exist, because autoFilter and sortState come ahead of tableColumns (the same
 * order SaveCore writes). So they are buffered in a TableContext and only attached to columns when
 * the table element's children have all been read. Saving goes through SaveCore, which writes the
 * elements in that same order and closes each one it opens.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Infragistics.Documents.Core;
    using Infragistics.Documents.Excel.CalcEngine;
    using Infragistics.Documents.Excel.Filtering;
    using Infragistics.Documents.Excel.Sorting;
    using Infragistics.Documents.OfficeOpenXml.Core;
    using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
    using Infragistics.Documents.OfficeOpenXml.Excel;
    using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
    using NamespaceDefinitions = Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;

    /// <summary>
    /// One shared instance serves every table part. It keeps no per-load state in fields:
    /// everything a load builds lives on the part manager's context stack or in the objects pushed
    /// onto it.
    /// </summary>
    internal sealed class ObjectModelTablePartManager : TablePartManager
    {
        #region Constructor

        /// <summary>
        /// Two kinds of callback are registered. Element-loaded callbacks run when an element is
        /// read and push context for its children. Children-loaded callbacks run after an element's
        /// children and turn what they gathered into objects; only customFilters, filterColumn and
        /// table need one.
        /// </summary>
        private ObjectModelTablePartManager()
        {
            // http://purl.oclc.org/ooxml/spreadsheetml/main
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/autoFilter", LoadAutoFilterElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/calculatedColumnFormula", LoadCalculatedColumnFormulaElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/colorFilter", LoadColorFilterElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/customFilter", LoadCustomFilterElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/customFilters", LoadCustomFiltersElement, true);
            // Runs after both customFilter children so the CustomFilterContext has collected its
            // conditions before it is turned into a filter.
            this.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/customFilters", LoadCustomFiltersEndElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/dateGroupItem", LoadDateGroupItemElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/dynamicFilter", LoadDynamicFilterElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/filter", LoadFilterElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/filterColumn", LoadFilterColumnElement, true);
            // Runs after the filters, top10, customFilters, colorFilter, dynamicFilter or
            // iconFilter child has set the column context's Filter, then hands that filter to the
            // TableContext.
            this.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/filterColumn", LoadFilterColumnEndElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/filters", LoadFiltersElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/iconFilter", LoadIconFilterElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/sortCondition", LoadSortConditionElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/sortState", LoadSortStateElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/table", LoadTableElement, true);
            // Runs after tableColumns has been read, so the buffered filters and sort conditions
            // can be matched to real columns.
            this.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/table", LoadTableEndElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/tableColumn", LoadTableColumnElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/tableColumns", LoadTableColumnsElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/tableStyleInfo", LoadTableStyleInfoElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/top10", LoadTop10Element, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/totalsRowFormula", LoadTotalsRowFormulaElement, true);

            // http://schemas.microsoft.com/office/spreadsheetml/2009/9/main
            this.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/iconFilter", LoadIconFilterElement, true);
            this.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/sortCondition", LoadSortConditionElement, true);
        }

        #endregion // Constructor

        #region Methods

        #region Public

        /// <summary>
        /// The context must be a WorksheetTable; any other object writes nothing. The method always
        /// returns null, so no follow-up work item is scheduled.
        /// </summary>
        protected override WorkItem SaveCore(object context)
        {
            WorksheetTable table = context as WorksheetTable;

            if (table == null)
                return null;

            WorkbookSaveManagerExcel2007 saveManager = this.ExcelDocumentManager.SaveManager;

            string wholeTableStyleAttributeName;
            uint? wholeTableDxfIdAttributeName;
            // The data area yields only a style name and a dxf index; it has no separate border
            // dxf.
            SaveAreaFormat(saveManager, table.AreaFormats, WorksheetTableArea.DataArea, out wholeTableStyleAttributeName, out wholeTableDxfIdAttributeName);

            string headersStyleAttributeName; uint? headersDxfIdAttributeName, headersBorderDxfIdAttributeName;
            // For the header row only the bottom border colour and style are split into their own
            // border dxf. This mirrors the header load in LoadTableElement.
            SaveAreaFormat(saveManager, table.AreaFormats, WorksheetTableArea.HeaderRow, out headersStyleAttributeName, out headersDxfIdAttributeName, out headersBorderDxfIdAttributeName, 
                CellFormatValue.BottomBorderColorInfo, CellFormatValue.BottomBorderStyle);

            string innerTableStyleAttributeName; uint? innerTableDxfIdAttributeName, innerTableBorderDxfIdAttributeName;
            // For the whole table the four outer borders go into one border dxf. Its dxf and style
            // outputs are not passed to WriteTableElement below.
            SaveAreaFormat(saveManager, table.AreaFormats, WorksheetTableArea.WholeTable, out innerTableStyleAttributeName, out innerTableDxfIdAttributeName, out innerTableBorderDxfIdAttributeName, 
                CellFormatValue.LeftBorderColorInfo,    CellFormatValue.LeftBorderStyle, 
                CellFormatValue.TopBorderColorInfo,     CellFormatValue.TopBorderStyle, 
                CellFormatValue.RightBorderColorInfo,   CellFormatValue.RightBorderStyle, 
                CellFormatValue.BottomBorderColorInfo,  CellFormatValue.BottomBorderStyle
                );

            string totalsStyleAttributeName; uint? totalsRowDxfIdAttributeName, totalsRowBorderDxfIdAttributeName;
            // For the totals row only the top border is split out, matching the load in
            // LoadTableElement.
            SaveAreaFormat(saveManager, table.AreaFormats, WorksheetTableArea.TotalsRow, out totalsStyleAttributeName, out totalsRowDxfIdAttributeName,  out totalsRowBorderDxfIdAttributeName,
                CellFormatValue.TopBorderColorInfo,    CellFormatValue.TopBorderStyle);

            // Opens the table element and leaves it open: autoFilter, sortState, tableColumns and
            // tableStyleInfo are written inside it before the final WriteEndElement. Header and
            // totals visibility become row counts of 1 or 0, which the loader reads back as
            // "exactly 1 means visible". ItemName is written where the loader reads name, and Name
            // where it reads displayName, so both survive a round trip.
            NamespaceDefinitions.SpreadsheetMLMain.WriteTableElement(this,
                table.Id, table.ItemName, table.Name, table.Comment, table.WholeTableRegion.ToString(CellReferenceMode.A1, false, true, true), ST_TableType.worksheet,
                (uint)(table.IsHeaderRowVisible ? 1 : 0), table.IsInsertRowVisible, table.WereCellsShiftedToShowInsertRow,
                (uint)(table.IsTotalsRowVisible ? 1 : 0), table.HasTotalsRowEverBeenVisible, table.Published,
                headersDxfIdAttributeName, wholeTableDxfIdAttributeName, totalsRowDxfIdAttributeName,
                headersBorderDxfIdAttributeName, innerTableBorderDxfIdAttributeName, totalsRowBorderDxfIdAttributeName,
                headersStyleAttributeName, wholeTableStyleAttributeName, totalsStyleAttributeName,
                null);

            // autoFilter is only written while the filter UI is visible. On load, the mere
            // presence of autoFilter turns the UI back on, provided the header row is visible.
            if (table.IsFilterUIVisible)
                this.SaveAutoFilterElement(saveManager, table);

            if (table.SortSettings.HasData)
                this.SaveSortStateElement(saveManager, table);

            // The columns are always written, even for a table without filters or sorting, because
            // the loader creates each WorksheetTableColumn from a tableColumn element.
            this.SaveTableColumnsElement(saveManager, table);

            this.SaveTableStyleInfo(table);
            // Closes the table element opened by WriteTableElement.
            this.XmlWriteManager.WriteEndElement();

            return null;
        }

        #endregion // Public

        #region Private

        /// <summary>
        /// Overload for areas without a border dxf. The trailing null binds to borderDxfId, so
        /// borderValues is an empty array.
        /// </summary>
        private static void LoadAreaFormat<T>(ObjectModelExcelDocumentManager manager, WorksheetTableAreaFormatsCollection<T> areaFormats, T area, Func<T, CellFormatValue, bool> callback, string styleName, uint? dxfId)
        {
            LoadAreaFormat(manager, areaFormats, area, callback, styleName, dxfId, null);
        }

        /// <summary>
        /// Resolves the style by name in the workbook's styles, if one was given. Resolves the main
        /// and border formats by index into the load manager's Dxfs list, using CloneInternal() of
        /// those entries rather than the list entries themselves. A missing name or id leaves the
        /// matching argument null. SetAreaFormatInfo then uses the callback to decide which format
        /// values the area accepts, and takes the borderValues properties from the border format.
        /// </summary>
        private static void LoadAreaFormat<T>(ObjectModelExcelDocumentManager manager, WorksheetTableAreaFormatsCollection<T> areaFormats, T area, Func<T, CellFormatValue, bool> callback, string styleName, uint? dxfId, uint? borderDxfId, params CellFormatValue[] borderValues)
        {
            Workbook wb = manager.Workbook;

            WorkbookStyle worksheetStyle = null;
            if (!string.IsNullOrEmpty(styleName))
            {
                worksheetStyle = wb.Styles[styleName];
            }

            WorksheetCellFormatData worksheetCellFormatData = null;
            if (dxfId.HasValue)
            {
                // The uint id is cast to int to index Dxfs; ids come from the dxfs the load
                // manager has already read.
                worksheetCellFormatData = manager.LoadManager.Dxfs[(int)dxfId.Value].CloneInternal();
            }

            // We should only form the cloned format with the border 
            // settings if a valid dxfId was specified.
            //
            WorksheetCellFormatData borderCellFormatData = null;
            if (borderDxfId.HasValue)
            {
                borderCellFormatData = manager.LoadManager.Dxfs[(int)borderDxfId.Value].CloneInternal();
            }

            // borderValues names the properties (e.g. bottom colour and style for a header row)
            // taken from borderCellFormatData rather than from the main format.
            manager.LoadManager.SetAreaFormatInfo(areaFormats, area, callback, worksheetStyle, worksheetCellFormatData, borderCellFormatData, borderValues);
        }

        /// <summary>
        /// Only turns the filter UI on. Filter criteria come from the filterColumn children, which
        /// are handled by their own callbacks.
        /// </summary>
        private static void LoadAutoFilterElement(XmlPartManagerBase partManager)
        {
            string @ref;
            NamespaceDefinitions.SpreadsheetMLMain.ReadAutoFilterElement(partManager, out @ref);

            
            // The table was pushed by LoadTableElement. It is absent when that element was
            // skipped, for instance a non-worksheet table, and then nothing happens.
            WorksheetTable table = partManager.ContextStack.Get<WorksheetTable>();

            // Filter UI is only shown when there is a header row to carry the buttons, so an
            // autoFilter on a headerless table leaves IsFilterUIVisible false.
            if (table != null && table.IsHeaderRowVisible)
                table.IsFilterUIVisible = true;
        }

        /// <summary>
        /// Reads the formula shared by every data cell of the column. It applies to the column
        /// pushed by LoadTableColumnElement and is ignored outside one.
        /// </summary>
        private static void LoadCalculatedColumnFormulaElement(XmlPartManagerBase partManager)
        {
            WorksheetTableColumn column = partManager.ContextStack.Get<WorksheetTableColumn>();

            if (column == null)
                return;

            string f;
            bool array;
            NamespaceDefinitions.SpreadsheetMLMain.ReadCalculatedColumnFormulaElement(partManager, out f, out array);

            ObjectModelExcelDocumentManager excelManager = GetExcelDocumentManager(partManager);
            Workbook wb = excelManager.Workbook;
            // The formula text has no leading '=', and ParseCT_TableFormula adds one. External
            // references are resolved against the load manager's ordered list, so index-based
            // references in the text map to the workbook's references.
            column.SetColumnFormula(ParseCT_TableFormula(wb, f, array, excelManager.LoadManager.OrderedExternalReferences), false);
        }

        /// <summary>
        /// Builds a cell-fill or font-colour filter from the dxf the element points at. The owner
        /// passed is null; TableContext.OnLoaded later binds the filter to its column through
        /// SetOwner.
        /// </summary>
        internal static void LoadColorFilterElement(XmlPartManagerBase partManager)
        {
            FilterColumnElementContext filterColumnContext = partManager.ContextStack.Get<FilterColumnElementContext>();

            if (filterColumnContext == null)
                return;

            uint? dxfId;
            bool cellColor;
            NamespaceDefinitions.SpreadsheetMLMain.ReadColorFilterElement(partManager, out dxfId, out cellColor);


            WorkbookLoadManagerExcel2007 loadManager = GetExcelDocumentManager(partManager).LoadManager;

            // A colorFilter without a dxfId carries no format and is skipped.
            if (!dxfId.HasValue)
                return;

            WorksheetCellFormatData formatData = loadManager.Dxfs[(int)dxfId.Value];

            // cellColor true gives a FillFilter and false a FontColorFilter, the reverse of
            // IsCellColorFilter in SaveColorFilter.
            if (cellColor)
                filterColumnContext.Filter = FillFilter.CreateFillFilter(null, formatData);
            else
                filterColumnContext.Filter = FontColorFilter.CreateFontColorFilter(null, formatData);
        }

        /// <summary>
        /// Adds one condition to the CustomFilterContext pushed by the enclosing customFilters
        /// element. CustomFilterContext holds at most two conditions.
        /// </summary>
        internal static void LoadCustomFilterElement(XmlPartManagerBase partManager)
        {
            CustomFilterContext context = partManager.ContextStack.Get<CustomFilterContext>();

            if (context == null)
                return;

            string val;
            ST_FilterOperator @operator;
            NamespaceDefinitions.SpreadsheetMLMain.ReadCustomFilterElement(partManager, out val, out @operator);

            object filterValue;

            // the value has to be invariant - i.e. excel does not localize the value because then the file wouldn't load in other cultures
            if (double.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out double result))
                filterValue = result;
            else
                filterValue = val;

            // CreateCustomFilterCondition may return null for an operator/value pair it can't
            // represent, and such a condition is dropped.
            CustomFilterCondition condition = CustomFilterCondition.CreateCustomFilterCondition(@operator, filterValue);
            if (condition != null)
                context.AddCondition(condition);
        }

        /// <summary>
        /// The "and" attribute picks And over Or for joining the two conditions. The pushed context
        /// collects the customFilter children until LoadCustomFiltersEndElement builds the filter.
        /// </summary>
        internal static void LoadCustomFiltersElement(XmlPartManagerBase partManager)
        {
            bool and;
            NamespaceDefinitions.SpreadsheetMLMain.ReadCustomFiltersElement(partManager, out and);

            partManager.ContextStack.Push(new CustomFilterContext(and ? ConditionalOperator.And : ConditionalOperator.Or));
        }

        /// <summary>
        /// Turns the collected conditions into a CustomFilter for the enclosing filter column.
        /// CreateFilter returns null when no condition was added, and TableContext.AddFilter then
        /// ignores the column.
        /// </summary>
        internal static void LoadCustomFiltersEndElement(XmlPartManagerBase partManager)
        {
            FilterColumnElementContext filterContext = partManager.ContextStack.Get<FilterColumnElementContext>();

            if (filterContext == null)
                return;

            CustomFilterContext context = partManager.ContextStack.Get<CustomFilterContext>();

            if (context == null)
                return;

            filterContext.Filter = context.CreateFilter();
        }

        /// <summary>
        /// Adds a date group to the FixedValuesFilter pushed by LoadFiltersElement. A null result
        /// from CreateFixedDateGroup, for an unusable combination of fields, is skipped.
        /// </summary>
        internal static void LoadDateGroupItemElement(XmlPartManagerBase partManager)
        {
            FixedValuesFilter filter = partManager.ContextStack.Get<FixedValuesFilter>();

            if (filter == null)
                return;

            ST_DateTimeGrouping grouping;
            ushort year;
            ushort? month;
            ushort? day, hour;
            ushort? minute, second;

            // Only the year is required. The finer fields are nullable and are filled down to the
            // grouping's precision, as SaveFixedValuesFilter writes them.
            NamespaceDefinitions.SpreadsheetMLMain.ReadDateGroupItemElement(partManager, out grouping, out year, out month, out day, out hour, out minute, out second);

            FixedDateGroup dateGroup = FixedDateGroup.CreateFixedDateGroup(grouping, year, month, day, hour, minute, second);

            if (dateGroup != null)
                filter.DateGroups.Add(dateGroup);
        }

        /// <summary>
        /// The two conformance classes store the element differently, mirroring
        /// SaveDynamicValuesFilter. Strict files carry numeric val/maxVal, where dates are serial
        /// numbers, so the load manager is passed in to convert them. Transitional files carry
        /// DateTime start and end values directly.
        /// </summary>
        internal static void LoadDynamicFilterElement(XmlPartManagerBase partManager)
        {
            FilterColumnElementContext filterColumnContext = partManager.ContextStack.Get<FilterColumnElementContext>();

            if (filterColumnContext == null)
                return;

            ObjectModelExcelDocumentManager excelManager = GetExcelDocumentManager(partManager);

            
            WorkbookLoadManagerExcel2007 loadManager = excelManager.LoadManager;


            ST_DynamicFilterType type;
            double? val, maxVal;
            if (partManager.DocumentManager.Conformance == ST_ConformanceClass.strict)
            {
                NamespaceDefinitions.SpreadsheetMLMain.ReadDynamicFilterElement(partManager, out type, out val, out maxVal);
                filterColumnContext.Filter = DynamicValuesFilter.CreateDynamicValuesFilter(loadManager, null,  type, val, maxVal);
            }
            else
            {
                DateTime? start, end;
                NamespaceDefinitions.SpreadsheetMLMain.ReadDynamicFilterElement(partManager, out type, out val, out start, out end);
                filterColumnContext.Filter = DynamicValuesFilter.CreateDynamicValuesFilter(null, type, val, start, end);
            }
        }

        /// <summary>
        /// Each filter element adds one display value (the cell text) to the list the fixed-values
        /// filter keeps.
        /// </summary>
        internal static void LoadFilterElement(XmlPartManagerBase partManager)
        {
            FixedValuesFilter filter = partManager.ContextStack.Get<FixedValuesFilter>();

            if (filter == null)
                return;

            string val;
            NamespaceDefinitions.SpreadsheetMLMain.ReadFilterElement(partManager, out val);

            filter.DisplayValues.Add(val);
        }

        /// <summary>
        /// colId is used as a zero-based index into the table's Columns in TableContext.OnLoaded,
        /// not as a worksheet column. The pushed context receives the filter from whichever child
        /// element follows.
        /// </summary>
        internal static void LoadFilterColumnElement(XmlPartManagerBase partManager)
        {
            uint colId;
            bool hiddenButton, showButton;
            NamespaceDefinitions.SpreadsheetMLMain.ReadFilterColumnElement(partManager, out colId, out hiddenButton, out showButton);

            partManager.ContextStack.Push(new FilterColumnElementContext((int)colId));
        }

        /// <summary>
        /// Both contexts are needed: a filterColumn outside a loaded table is dropped. If no child
        /// produced a filter, Filter is null and AddFilter ignores it.
        /// </summary>
        internal static void LoadFilterColumnEndElement(XmlPartManagerBase partManager)
        {
            FilterColumnElementContext filterColumnContext = partManager.ContextStack.Get<FilterColumnElementContext>();
            TableContext tableContext = partManager.ContextStack.Get<TableContext>();

            if (filterColumnContext == null || tableContext == null)
                return;

            tableContext.AddFilter(filterColumnContext.ColumnIndex, filterColumnContext.Filter);
        }

        /// <summary>
        /// Creates the fixed-values filter before its children are read and sets it on the column
        /// right away. It is pushed so that the filter and dateGroupItem children can add to it.
        /// </summary>
        internal static void LoadFiltersElement(XmlPartManagerBase partManager)
        {
            FilterColumnElementContext filterColumnContext = partManager.ContextStack.Get<FilterColumnElementContext>();

            if (filterColumnContext == null)
                return;

            bool blank;
            ST_CalendarType calendarType;
            NamespaceDefinitions.SpreadsheetMLMain.ReadFiltersElement(partManager, out blank, out calendarType);

            FixedValuesFilter fixedValuesFilter = new FixedValuesFilter(null)
            {
                CalendarType = calendarType.ToCalendarType(),
                IncludeBlanks = blank,
            };

            filterColumnContext.Filter = fixedValuesFilter;

            partManager.ContextStack.Push(fixedValuesFilter);
        }

        /// <summary>
        /// Records the icon set and, when present, the icon index; the owner is bound later by
        /// TableContext.OnLoaded.
        /// </summary>
        internal static void LoadIconFilterElement(XmlPartManagerBase partManager)
        {
            FilterColumnElementContext filterColumnContext = partManager.ContextStack.Get<FilterColumnElementContext>();

            if (filterColumnContext == null)
                return;

            ST_IconSetType iconSet;
            uint? iconId;
            NamespaceDefinitions.SpreadsheetMLMain.ReadIconFilterElement(partManager, out iconSet, out iconId);

            filterColumnContext.Filter = new IconFilter(null, iconSet, iconId);
        }


        /// <summary>
        /// Sort conditions are buffered in the TableContext and attached to columns only when the
        /// table's children are done. This one is stored under the worksheet column of its ref, not
        /// a table-relative index.
        /// </summary>
        private static void LoadSortConditionElement(XmlPartManagerBase partManager)
        {
            TableContext tableContext = partManager.ContextStack.Get<TableContext>();

            if (tableContext == null)
                return;

            string @ref;
            bool descending, first;
            ST_SortBy by;
            string customList;
            uint? dxfId;
            ST_IconSetType iconSet;
            uint? iconId;
            NamespaceDefinitions.SpreadsheetMLMain.ReadSortConditionElement(partManager, out @ref, out descending, out by, out customList, out dxfId, out iconSet, out iconId);

            // A condition without a ref can't be tied to a column and is skipped.
            if (string.IsNullOrEmpty( @ref))
                return;

            ObjectModelExcelDocumentManager excelManager = GetExcelDocumentManager(partManager);
            
            // Only firstColumn is used. For a ref like E2:E10 it is column E's sheet index, and
            // OnLoaded subtracts the table's first column index from it.
            Infragistics.Documents.Excel.Utilities.ParseRegionAddress(@ref, excelManager.Workbook.CurrentFormat, CellReferenceMode.A1, CultureInfo.InvariantCulture, null, -1, out int firstRow, out short firstColumn, out int lastRow, out short lastColumn);
            SortDirection direction = descending ? SortDirection.Descending : SortDirection.Ascending;

            SortCondition condition;

            switch (by)
            {
                // Any sort-by kind not listed below drops the condition.
                default:
                    return;
                case ST_SortBy.cellColor:
                    // The colour conditions resolve dxfId through the load manager and may return
                    // null, for example when there is nothing to sort by. The null check below
                    // then drops them.
                    condition = FillSortCondition.CreateFillSortCondition(excelManager.LoadManager, dxfId, direction);
                    break;
                case ST_SortBy.fontColor:
                    condition = FontColorSortCondition.CreateFontColorSortCondition(excelManager.LoadManager, dxfId, direction);
                    break;
                case ST_SortBy.icon:
                    // IconSortCondition takes an "ascending" flag rather than a SortDirection,
                    // hence the comparison.
                    condition = new IconSortCondition(direction == SortDirection.Ascending, iconSet, iconId);
                    break;
                case ST_SortBy.value:
                    // A customList string is split on commas, so "Low,Mid,High" gives a
                    // three-entry list in that order. Without one, the condition is a plain
                    // ordered sort.
                    if (customList == null)                    
                        condition = new OrderedSortCondition(direction);                    
                    else                    
                        condition = new CustomListSortCondition(direction, customList.Split(','));                    
                    break;
            }

            if (condition == null)
                return;

            tableContext.AddSortCondition(firstColumn, condition);
        }

        /// <summary>
        /// Only the settings shared by all conditions are applied here; the conditions themselves
        /// come from sortCondition children. An empty ref leaves the table's sort settings
        /// untouched.
        /// </summary>
        private static void LoadSortStateElement(XmlPartManagerBase partManager)
        {
            WorksheetTable table = partManager.ContextStack.Get<WorksheetTable>();

            if (table == null)
                return;

            string @ref;
            bool caseSensitive, columnSort;
            ST_SortMethod sortMethod;

            NamespaceDefinitions.SpreadsheetMLMain.ReadSortStateElement(partManager, out @ref, out columnSort, out caseSensitive, out sortMethod);

            if (string.IsNullOrEmpty(@ref))
                return;

            // We can at least load the case sensitivity and method otherwise the spreadsheet will
            // load as a different sort order.
            //
            table.SortSettings.CaseSensitive = caseSensitive;
            table.SortSettings.SortMethod = sortMethod.ToSortMethod();
        }

        /// <summary>
        /// Reads the table element and creates the WorksheetTable. This is the entry point for the
        /// table part.
        /// </summary>
        private static void LoadTableElement(XmlPartManagerBase partManager)
        {
            uint id;
            string name, displayName, comment, @ref;
            ST_TableType type;
            uint headerRowCount;
            bool insertRow, insertRowShift;
            uint totalsRowCount;
            bool ltFilter, published;
            uint? headersDxfId, innerTableDxfId, totalsDxfId;
            uint? headersBorderDxfId, innerTableBorderDxfId, totalsBorderDxfId;           
            string headersStyle, innerTableStyle, totalsStyle;
            uint? connectionId;

            NamespaceDefinitions.SpreadsheetMLMain.ReadTableElement(partManager, out id, out name, out displayName, out comment, out @ref, out type, out headerRowCount, out insertRow, out insertRowShift, 
                out totalsRowCount, out ltFilter, out published, out headersDxfId, out innerTableDxfId, out totalsDxfId, out headersBorderDxfId, out innerTableBorderDxfId, out totalsBorderDxfId,
                out headersStyle, out innerTableStyle, out totalsStyle, out connectionId);


            ObjectModelExcelDocumentManager excelManager = GetExcelDocumentManager(partManager);
            Workbook wb = excelManager.Workbook;

            // With no ref or a non-worksheet table type, no table and no TableContext are pushed.
            // Every child callback then finds nothing on the stack and returns, so the whole part
            // is skipped.
            if (string.IsNullOrEmpty(@ref))
                return;

            if (type != ST_TableType.worksheet)
                return;


            // The ref gives the table's full extent, headers and totals rows included, in
            // invariant A1 form.
            Infragistics.Documents.Excel.Utilities.ParseRegionAddress(@ref, wb.CurrentFormat, CellReferenceMode.A1, CultureInfo.InvariantCulture, null, -1, out int firstRow, out short firstColumn, out int lastRow, out short lastColumn);
            // displayName is preferred when present. With name "Table1" and displayName "Sales",
            // Name becomes "Sales" and ItemName stays "Table1"; SaveCore writes them back to the
            // same attributes.
            string tableName = string.IsNullOrEmpty(displayName) ? name : displayName;

            WorksheetTable table = new WorksheetTable(tableName, id, firstRow, lastRow, firstColumn, lastColumn);

            // return the object on the Load method
            partManager.LoadedData = table;

            table.Comment = comment;
            // Only a count of exactly 1 counts as visible; 0 or any other count hides the header
            // row. The same rule applies to the totals row below.
            table.IsHeaderRowVisible = headerRowCount == 1;
            table.IsInsertRowVisible = insertRow;
            table.IsTotalsRowVisible = totalsRowCount == 1;
            table.HasTotalsRowEverBeenVisible = ltFilter;
            table.Name = tableName;
            table.ItemName = name;
            table.Published = published;
            // Starts off and is only turned on if an autoFilter child is read later.
            table.IsFilterUIVisible = false;
            table.WereCellsShiftedToShowInsertRow = insertRowShift;

            // The innerTable attributes feed DataArea. WholeTable receives only the border dxf
            // holding its four outer borders, with no style or main dxf.
            LoadAreaFormat(excelManager, table.AreaFormats, WorksheetTableArea.DataArea, WorksheetTable.CanAreaFormatValueBeSet, innerTableStyle, innerTableDxfId);
            LoadAreaFormat(excelManager, table.AreaFormats, WorksheetTableArea.HeaderRow, WorksheetTable.CanAreaFormatValueBeSet, headersStyle, headersDxfId, headersBorderDxfId, CellFormatValue.BottomBorderColorInfo, CellFormatValue.BottomBorderStyle);
            LoadAreaFormat(excelManager, table.AreaFormats, WorksheetTableArea.TotalsRow, WorksheetTable.CanAreaFormatValueBeSet, totalsStyle, totalsDxfId, totalsBorderDxfId, CellFormatValue.TopBorderColorInfo, CellFormatValue.TopBorderStyle);
            LoadAreaFormat(excelManager, table.AreaFormats, WorksheetTableArea.WholeTable, WorksheetTable.CanAreaFormatValueBeSet, null, null, innerTableBorderDxfId, 
                CellFormatValue.LeftBorderColorInfo,    CellFormatValue.LeftBorderStyle, 
                CellFormatValue.TopBorderColorInfo,     CellFormatValue.TopBorderStyle, 
                CellFormatValue.RightBorderColorInfo,   CellFormatValue.RightBorderStyle, 
                CellFormatValue.BottomBorderColorInfo,  CellFormatValue.BottomBorderStyle);

            // TableContext is pushed before the table, and both stay available to every child
            // until the table's children are loaded.
            partManager.ContextStack.Push(new TableContext(table));
            partManager.ContextStack.Push(table);
        }

        /// <summary>
        /// Applies the buffered filters and sort conditions now that tableColumns has created every
        /// column.
        /// </summary>
        private static void LoadTableEndElement(XmlPartManagerBase partManager)
        {
            TableContext tableContext = partManager.ContextStack.Get<TableContext>();

            if (tableContext == null)
                return;

            tableContext.OnLoaded();
        }

        private static void LoadTableColumnElement(XmlPartManagerBase partManager)
        {
            WorksheetTable table = partManager.ContextStack.Get<WorksheetTable>();

            if (table == null)
                return;

            uint id;
            string uniqueName, name;
            ST_TotalsRowFunction rowFunction;
            string label;
            uint? queryTableFieldId, headersDxfId, dataDxfId, totalsDxfId;
            string headersStyle, totalsStyle, dataStyle;

            NamespaceDefinitions.SpreadsheetMLMain.ReadTableColumnElement(partManager, out id, out uniqueName, out name, out rowFunction, out label, 
                out queryTableFieldId, out headersDxfId, out dataDxfId, out totalsDxfId, 
                out headersStyle, out dataStyle, out totalsStyle);

            if (partManager.XmlReadManager.CurrentElementIndex < 0)
                return;

            ObjectModelExcelDocumentManager excelManager = GetExcelDocumentManager(partManager);
            Workbook wb = excelManager.Workbook;

            // Columns are created in the order their elements appear, keyed by the element's id.
            WorksheetTableColumn column = table.InsertColumn(id);
            column.Name = name;
            column.TotalLabel = label;
            // The total formula is first derived from the totalsRowFunction. A custom function is
            // then replaced by the totalsRowFormula child through LoadTotalsRowFormulaElement.
            column.TotalFormula = wb.GetTotalFormula(column, rowFunction);

            // Column areas have no separate border dxf, so the short overload is used.
            LoadAreaFormat(excelManager, column.AreaFormats, WorksheetTableColumnArea.DataArea, WorksheetTableColumn.CanAreaFormatValueBeSet, dataStyle, dataDxfId);
            LoadAreaFormat(excelManager, column.AreaFormats, WorksheetTableColumnArea.HeaderCell, WorksheetTableColumn.CanAreaFormatValueBeSet, headersStyle, headersDxfId);
            LoadAreaFormat(excelManager, column.AreaFormats, WorksheetTableColumnArea.TotalCell, WorksheetTableColumn.CanAreaFormatValueBeSet, totalsStyle, totalsDxfId);

            // Pushed so the calculatedColumnFormula and totalsRowFormula children can find this
            // column.
            partManager.ContextStack.Push(column);
        }

        private static void LoadTableColumnsElement(XmlPartManagerBase partManager)
        {
            // technically the count attribute of the tableColumns element doesn't need to
            // be loaded, but possibly we can perform some sort of validation
            uint? count;
            NamespaceDefinitions.SpreadsheetMLMain.ReadTableColumnsElement(partManager, out count);
        }

        /// <summary>
        /// Attaches the named table style from the workbook and the four display flags. An absent
        /// flag attribute counts as false.
        /// </summary>
        private static void LoadTableStyleInfoElement(XmlPartManagerBase partManager)
        {
            WorksheetTable table = partManager.ContextStack.Get<WorksheetTable>();

            if (table == null)
                return;

            string name;
            bool? firstColumn, lastColumn, rowBands, columnBands;

            NamespaceDefinitions.SpreadsheetMLMain.ReadTableStyleInfoElement(partManager, out name, out firstColumn, out lastColumn, out rowBands, out columnBands);

            ObjectModelExcelDocumentManager excelManager = GetExcelDocumentManager(partManager);
            Workbook wb = excelManager.Workbook;

            WorksheetTableStyle style = wb.GetTableStyle(name);

            table.Style = style;

            table.DisplayBandedColumns = columnBands.GetValueOrDefault();
            table.DisplayBandedRows = rowBands.GetValueOrDefault();
            table.DisplayFirstColumnFormatting = firstColumn.GetValueOrDefault();
            table.DisplayLastColumnFormatting = lastColumn.GetValueOrDefault();
        }


        /// <summary>
        /// Builds a top/bottom filter. The cast truncates val, so 10.7 becomes 10. An absent
        /// filterVal becomes 0.
        /// </summary>
        internal static void LoadTop10Element(XmlPartManagerBase partManager)
        {
            FilterColumnElementContext filterColumnContext = partManager.ContextStack.Get<FilterColumnElementContext>();

            if (filterColumnContext == null)
                return;

            double val;
            bool topSpecified, percent;
            double? filterval;
            NamespaceDefinitions.SpreadsheetMLMain.ReadTop10Element(partManager, out val, out topSpecified, out percent, out filterval);

            // GetFilterType combines the percent and top flags into one of the top/bottom
            // item/percent types.
            TopOrBottomFilterType filterType = TopOrBottomFilter.GetFilterType(percent, topSpecified);


            filterColumnContext.Filter = new TopOrBottomFilter(null, filterType, (int)val, filterval.GetValueOrDefault());
        }

        /// <summary>
        /// Runs after LoadTableColumnElement, so this explicit formula replaces the total formula
        /// derived there from the totals function.
        /// </summary>
        private static void LoadTotalsRowFormulaElement(XmlPartManagerBase partManager)
        {
            WorksheetTableColumn column = partManager.ContextStack.Get<WorksheetTableColumn>();

            if (column == null)
                return;

            string f;
            bool array;
            NamespaceDefinitions.SpreadsheetMLMain.ReadTotalsRowFormulaElement(partManager, out f, out array);

            ObjectModelExcelDocumentManager excelManager = GetExcelDocumentManager(partManager);
            Workbook wb = excelManager.Workbook;
            column.TotalFormula = ParseCT_TableFormula(wb, f, array, excelManager.LoadManager.OrderedExternalReferences);
        }

        /// <summary>
        /// The stored text has no leading '=', so one is prepended: "SUM([Amount])" is parsed as
        /// "=SUM([Amount])". Parsing uses A1 mode and the invariant culture, as the file stores it.
        /// A failed array-formula parse throws the parser's own exception.
        /// </summary>
        private static Formula ParseCT_TableFormula(Workbook workbook, string value, bool array, List<WorkbookReferenceBase> indexedReferencesDuringLoad)
        {
            if (array)
            {
                if (!ArrayFormula.TryParse("=" + value, CellReferenceMode.A1, workbook.CurrentFormat, CultureInfo.InvariantCulture, out ArrayFormula af, out FormulaParseException fpe, indexedReferencesDuringLoad))
                    throw fpe;

                return af;
            }
            else            
                return Formula.Parse("=" + value, CellReferenceMode.A1, FormulaType.Normal, workbook.CurrentFormat, CultureInfo.InvariantCulture, indexedReferencesDuringLoad);            
        }

        /// <summary>
        /// Overload for areas with no border split; the border dxf is computed by the full overload
        /// and discarded.
        /// </summary>
        private static void SaveAreaFormat<T>(WorkbookSaveManagerExcel2007 saveManager, WorksheetTableAreaFormatsCollection<T> areaFormats, T area, out string styleAttributeName, out uint? dxfIdAttributeName)
        {
            uint? borderDxfId;
            SaveAreaFormat(saveManager, areaFormats, area, out styleAttributeName, out dxfIdAttributeName, out borderDxfId);
        }

        /// <summary>
        /// Saves a formatted area.
        /// </summary>
        /// <param name="saveManager">the save manager</param>
        /// <param name="areaFormats">format infomration about the area</param>
        /// <param name="area">the specific area for which to save the format</param>
        /// <param name="styleAttributeName">out the style name to serialize</param>
        /// <param name="dxfIdAttributeName">out the dxf to serialize</param>
        /// <param name="borderDxfIdAttributeName">out the dxf containing the borders to serialize</param>
        private static void SaveAreaFormat<T>(WorkbookSaveManagerExcel2007 saveManager, WorksheetTableAreaFormatsCollection<T> areaFormats, T area, out string styleAttributeName, out uint? dxfIdAttributeName, out uint? borderDxfIdAttributeName, params CellFormatValue[] borderValues)
        {
            // All outputs start null, so a style, format or border part the area doesn't have
            // stays null for the caller's attribute.
            styleAttributeName = null;
            dxfIdAttributeName = null;
            borderDxfIdAttributeName = null;

            WorkbookStyle worksheetStyle;
            WorksheetCellFormatData worksheetCellFormatData, borderCellFormatData;
            // GetAreaFormatInfo splits the area's format into a named style, a differential format
            // and, for the listed borderValues, a separate border format.
            saveManager.GetAreaFormatInfo(areaFormats, area, out worksheetStyle, out worksheetCellFormatData, out borderCellFormatData, borderValues);


            if (worksheetStyle != null) styleAttributeName = worksheetStyle.Name;

            // AddDxf registers the format in the workbook's dxf list and returns its index, which
            // becomes the dxfId attribute.
            if (worksheetCellFormatData != null) dxfIdAttributeName = saveManager.AddDxf(worksheetCellFormatData);

            if (borderCellFormatData != null) borderDxfIdAttributeName = saveManager.AddDxf(borderCellFormatData);


        }

        /// <summary>
        /// Writes autoFilter over the table's filter region, with one filterColumn per column that
        /// has a filter. Columns without a filter are skipped.
        /// </summary>
        private void SaveAutoFilterElement(WorkbookSaveManagerExcel2007 saveManager, WorksheetTable table)
        {            
            NamespaceDefinitions.SpreadsheetMLMain.WriteAutoFilterElement(this, table.FilterRegion.ToString(CellReferenceMode.A1, false, true, true));

            foreach (WorksheetTableColumn column in table.Columns)
            {
                if (column.Filter != null)
                {
                    // The column's Index is written as colId, which the loader uses directly to
                    // index Columns.
                    NamespaceDefinitions.SpreadsheetMLMain.WriteFilterColumnElement(this, (uint)column.Index, false, true);
                    // SaveFilter writes the inner element for the filter's type. For a filter type
                    // it doesn't handle, the filterColumn is written empty.
                    SaveFilter(this, this.ExcelDocumentManager, saveManager, column.Filter);
                    this.XmlWriteManager.WriteEndElement();
                }
            }

            this.XmlWriteManager.WriteEndElement();
        }

        /// <summary>
        /// Picks the writer by the filter's runtime type, testing them in the order shown. It
        /// writes through whichever part manager is passed, not through this instance.
        /// </summary>
        internal static void SaveFilter(XmlPartManagerBase partManager, ObjectModelExcelDocumentManager excelDocManager, WorkbookSaveManagerExcel2007 saveManager, Filter filter)
        {
            FixedValuesFilter fixedValuesFilter;
            TopOrBottomFilter topOrBottomFilter;
            CustomFilter customFilter;
            DynamicValuesFilter dynamicValuesFilter;
            IColorFilter fontColorFilter;
            IconFilter iconFilter;

            if ((fixedValuesFilter = filter as FixedValuesFilter) != null)            
                SaveFixedValuesFilter( partManager, fixedValuesFilter);            
            else if ((topOrBottomFilter = filter as TopOrBottomFilter) != null)            
                SaveTopOrBottomFilter(partManager, topOrBottomFilter);            
            else if ((customFilter = filter as CustomFilter) != null)            
                SaveCustomFilter(partManager, saveManager, customFilter);            
            else if ((dynamicValuesFilter = filter as DynamicValuesFilter) != null)            
                SaveDynamicValuesFilter(partManager, excelDocManager, dynamicValuesFilter);            
            else if ((fontColorFilter = filter as IColorFilter) != null)            
                SaveColorFilter(partManager, saveManager, fontColorFilter);            
            else if ((iconFilter = filter as IconFilter) != null)            
                SaveIconFilter(partManager, iconFilter);            
        }

        /// <summary>
        /// Converts the colour filter to a dxf, registers it and writes its index with the
        /// cell-versus-font flag. LoadColorFilterElement reverses this.
        /// </summary>
        private static void SaveColorFilter(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, IColorFilter colorFilter)
        {
            uint dxfId = saveManager.AddDxf(saveManager.CreateDxf(colorFilter));
            NamespaceDefinitions.SpreadsheetMLMain.WriteColorFilterElement(partManager, dxfId, colorFilter.IsCellColorFilter);
            partManager.XmlWriteManager.WriteEndElement();
        }

        /// <summary>
        /// Writes customFilters with the and/or flag, then one or two customFilter children.
        /// Condition2 is optional, matching the two slots of CustomFilterContext.
        /// </summary>
        private static void SaveCustomFilter(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, CustomFilter customFilter)
        {
            NamespaceDefinitions.SpreadsheetMLMain.WriteCustomFiltersElement(partManager, customFilter.ConditionalOperator == ConditionalOperator.And);
            SaveCustomFilterCondition(partManager, saveManager, customFilter.Condition1);

            if (customFilter.Condition2 != null)
                SaveCustomFilterCondition(partManager, saveManager, customFilter.Condition2);

            partManager.XmlWriteManager.WriteEndElement();
        }

        private static void SaveCustomFilterCondition(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, CustomFilterCondition customFilterCondition)
        {
            ST_FilterOperator @operator;
            object filterValue;

            // GetSaveValues gives the file operator and value for the condition, using the save
            // manager.
            customFilterCondition.GetSaveValues(saveManager, out @operator, out filterValue);

            // The value is written with the invariant culture, so 1.5 is "1.5" in every culture
            // and the loader's invariant parse reads the same number back.
            NamespaceDefinitions.SpreadsheetMLMain.WriteCustomFilterElement(partManager, Convert.ToString(filterValue, CultureInfo.InvariantCulture), @operator);

            partManager.XmlWriteManager.WriteEndElement();            
        }

        /// <summary>
        /// A DateRangeFilter supplies start and end, an AverageFilter supplies the average, and any
        /// other dynamic type supplies neither.
        /// </summary>
        private static void SaveDynamicValuesFilter(XmlPartManagerBase partManager, ObjectModelExcelDocumentManager excelDocManager, DynamicValuesFilter dynamicValuesFilter)
        {
            Workbook workbook = excelDocManager.Workbook;
            double? val = null;
            DateTime? start = null;
            DateTime? end = null;

            DateRangeFilter dateRange = dynamicValuesFilter as DateRangeFilter;
            AverageFilter averageFilter = dynamicValuesFilter as AverageFilter;

            if(dateRange != null)
            {
                start = dateRange.Start;
                end = dateRange.End;
            }
            else if(averageFilter != null)
            {
                val = averageFilter.Average;
            }

            // Strict files have one numeric val slot plus maxVal. val takes the average or, for a
            // date range, the start converted to a workbook serial date; maxVal takes the
            // converted end.
            if (excelDocManager.Conformance == ST_ConformanceClass.strict)
            {
                double? saveva;
                if (val.HasValue)
                    saveva = val;
                else if (start.HasValue)
                    saveva = ExcelCalcValue.DateTimeToExcelDate(workbook, start.Value);
                else
                    saveva = null;

                double? saveende;
                if (end.HasValue)                
                    saveende = ExcelCalcValue.DateTimeToExcelDate(workbook, end.Value);                
                else                
                    saveende = null;
                
                NamespaceDefinitions.SpreadsheetMLMain.WriteDynamicFilterElement(partManager, 
                    dynamicValuesFilter.Type2003,
                    saveva, saveende);
            }
            else
            {               
                // Transitional files take the average and the start and end DateTime values as
                // they are.
                NamespaceDefinitions.SpreadsheetMLMain.WriteDynamicFilterElement(partManager, 
                    dynamicValuesFilter.Type2003, val, start, end);
            }
            partManager.XmlWriteManager.WriteEndElement();
        }

        /// <summary>
        /// Writes a filters element with the blank flag and calendar type, a filter child per
        /// display value and a dateGroupItem per date group, then closes filters.
        /// </summary>
        private static void SaveFixedValuesFilter(XmlPartManagerBase partManager, FixedValuesFilter fixedValuesFilter)
        {
            NamespaceDefinitions.SpreadsheetMLMain.WriteFiltersElement(partManager, fixedValuesFilter.IncludeBlanks, fixedValuesFilter.CalendarType.ToST_CalendarType());

            foreach (string displayValue in fixedValuesFilter.DisplayValues)
            {
                NamespaceDefinitions.SpreadsheetMLMain.WriteFilterElement(partManager, displayValue);
                partManager.XmlWriteManager.WriteEndElement();
            }

            foreach (FixedDateGroup dateGroup in fixedValuesFilter.DateGroups)
            {
                ST_DateTimeGrouping dateTimeGrouping = dateGroup.DateTimeGrouping;
                // The year is always written. The switch adds finer fields down to the group's
                // precision: a Day group writes year, month and day and leaves hour, minute and
                // second null.
                ushort year = (ushort)dateGroup.Value.Year;
                ushort? month = null, day = null, hour = null;
                ushort? minute = null, second = null;

                switch (dateGroup.Type)
                {
                    case FixedDateGroupType.Year:
                        break; // covered above
                    case FixedDateGroupType.Month:
                        month = (ushort)dateGroup.Value.Month;
                        break;
                    case FixedDateGroupType.Day:
                        day = (ushort)dateGroup.Value.Day;
                        month = (ushort)dateGroup.Value.Month;
                        break;
                    case FixedDateGroupType.Hour:
                        hour = (ushort)dateGroup.Value.Hour;
                        day = (ushort)dateGroup.Value.Day;
                        month = (ushort)dateGroup.Value.Month;
                        break;
                    case FixedDateGroupType.Minute:
                        minute = (ushort)dateGroup.Value.Minute;
                        hour = (ushort)dateGroup.Value.Hour;
                        day = (ushort)dateGroup.Value.Day;
                        month = (ushort)dateGroup.Value.Month;
                        break;
                    case FixedDateGroupType.Second:
                        second = (ushort)dateGroup.Value.Second;
                        minute = (ushort)dateGroup.Value.Minute;
                        hour = (ushort)dateGroup.Value.Hour;
                        day = (ushort)dateGroup.Value.Day;
                        month = (ushort)dateGroup.Value.Month;
                        break;
                }

                NamespaceDefinitions.SpreadsheetMLMain.WriteDateGroupItemElement(partManager, dateTimeGrouping, year, month, day, hour, minute, second);
                partManager.XmlWriteManager.WriteEndElement();
            }

            partManager.XmlWriteManager.WriteEndElement();
        }

        /// <summary>
        /// Like the other writers this one calls WriteEndElement after writing.
        /// </summary>
        private static void SaveIconFilter(XmlPartManagerBase partManager, IconFilter iconFilter)
        {
            // The internal icon set and index are written as LoadIconFilterElement reads them back
            // into an IconFilter.
            NamespaceDefinitions.SpreadsheetMLMain.WriteIconFilterElement(partManager, iconFilter.IconSetInternal, iconFilter.IconIndexInternal);            
            partManager.XmlWriteManager.WriteEndElement();
        }

        /// <summary>
        /// Writes sortState over the sort-and-headers region, with column sorting off and case
        /// sensitivity as stored. The sort method is only written when an alternate method is set;
        /// otherwise it is none.
        /// </summary>
        private void SaveSortStateElement(WorkbookSaveManagerExcel2007 saveManager, WorksheetTable table)
        {
            NamespaceDefinitions.SpreadsheetMLMain.WriteSortStateElement(this, table.SortAndHeadersRegion.ToString(CellReferenceMode.A1, false, true, true), false, table.SortSettings.CaseSensitive, table.SortSettings.HasAlternateSortMethod ? table.SortSettings.SortMethod.ToST_SortMethod() : ST_SortMethod.none);

            // Each condition is written against its column's sort region, so the loader recovers
            // the column from that ref's first column.
            foreach (KeyValuePair<WorksheetTableColumn, SortCondition> condition in table.SortSettings.SortConditions)
            {
                WorksheetTableColumn column = condition.Key;
                SortCondition sortCondition = condition.Value;

                string customListString = null;
                ST_IconSetType iconSet = ST_IconSetType.NoIcons;
                uint? iconId = null;

                CustomListSortCondition customListSortCondition;
                if ((customListSortCondition = sortCondition as CustomListSortCondition) != null)                
                    customListString = customListSortCondition.GetListString();                

                IconSortCondition iconSortCondition = sortCondition as IconSortCondition;
                if (iconSortCondition != null)
                {
                    iconSet = iconSortCondition.IconSetInternal;
                    iconId = iconSortCondition.IconIndexInternal;
                }

                // Only custom-list and icon conditions fill customList and iconSet/iconId; the
                // others leave their defaults. The dxf ids for colour sorts come from the save
                // manager per column.
                NamespaceDefinitions.SpreadsheetMLMain.WriteSortConditionElement(this,
                    column.SortRegion.ToString(CellReferenceMode.A1, false, true, true),
                    sortCondition.SortDirection == SortDirection.Descending,
                    sortCondition.SortByValue,
                    customListString,
                    saveManager.GetColumnSortConditionDxfIds(column),
                    iconSet,
                    iconId);
            }

            this.XmlWriteManager.WriteEndElement();
        }

        /// <summary>
        /// Writes the tableColumns element in the table.
        /// </summary>
        private void SaveTableColumnsElement(WorkbookSaveManagerExcel2007 saveManager, WorksheetTable table)
        {
            // Writes tableColumns with its count, then one tableColumn per column in Columns
            // order, the same order the loader inserts them.
            Workbook wb = saveManager.Workbook;

            NamespaceDefinitions.SpreadsheetMLMain.WriteTableColumnsElement(this, (uint)table.Columns.Count);

            foreach (WorksheetTableColumn column in table.Columns)
            {
                string dataStyle;
                uint? dataDxfId;
                // Each column area is saved through the short overload, since columns carry no
                // separate border dxf.
                SaveAreaFormat(saveManager, column.AreaFormats, WorksheetTableColumnArea.DataArea, out dataStyle, out dataDxfId);

                string headersStyle = null;
                uint? headersDxfId = null;
                if(!column.Table.IsHeaderRowVisible)
                    SaveAreaFormat(saveManager, column.AreaFormats, WorksheetTableColumnArea.HeaderCell, out headersStyle, out headersDxfId);

                string totalsStyle;
                uint? totalsDxfId;
                SaveAreaFormat(saveManager, column.AreaFormats, WorksheetTableColumnArea.TotalCell, out totalsStyle, out totalsDxfId);

                ST_TotalsRowFunction totalsFunction = wb.GetTotalRowFunction(column);

                // uniqueName and queryTableFieldId are written as null. Line feeds in the name and
                // total label are escaped as "_x000a_", the Office Open XML escape for that
                // character.
                NamespaceDefinitions.SpreadsheetMLMain.WriteTableColumnElement(this,
                    column.Id,
                    null,
                    column.Name.EscapeNewLine("_x000a_"),
                    totalsFunction,
                    column.TotalLabel.EscapeNewLine("_x000a_"),
                    null,
                    headersDxfId, dataDxfId, totalsDxfId,
                    headersStyle, dataStyle, totalsStyle);

                // The calculated formula element is only written when the column has a formula;
                // the array flag follows the formula's runtime type.
                if (column.ColumnFormula != null)
                {
                    NamespaceDefinitions.SpreadsheetMLMain.WriteCalculatedColumnFormulaElement(this,
                        saveManager.GetSerializableFormula(column.ColumnFormula),
                        column.ColumnFormula is ArrayFormula);
                    this.XmlWriteManager.WriteEndElement();
                }

                // Only a custom totals function needs an explicit formula. A predefined function
                // is carried by the totalsRowFunction attribute alone and rebuilt by
                // GetTotalFormula on load.
                if (totalsFunction == ST_TotalsRowFunction.custom)
                {
                    NamespaceDefinitions.SpreadsheetMLMain.WriteTotalsRowFormulaElement(this,
                        saveManager.GetSerializableFormula(column.TotalFormula),
                        column.TotalFormula is ArrayFormula);
                    this.XmlWriteManager.WriteEndElement();
                }

                // Closes this column's tableColumn element; the outer WriteEndElement after the
                // loop closes tableColumns.
                this.XmlWriteManager.WriteEndElement();
            }

            this.XmlWriteManager.WriteEndElement();
        }

        /// <summary>
        /// Writes the tableStyleInfo element.
        /// </summary> 
        private void SaveTableStyleInfo(WorksheetTable table)
        {
            // A table without a style (the standard table styles aren't carried) names none.
            NamespaceDefinitions.SpreadsheetMLMain.WriteTableStyleInfoElement(this, table.Style?.Name,
                table.DisplayFirstColumnFormatting, table.DisplayLastColumnFormatting,
                table.DisplayBandedRows, table.DisplayBandedColumns);

            this.XmlWriteManager.WriteEndElement();
        }

        /// <summary>
        /// Writes top10 with the item count, top/bottom and percent flags and the reference value.
        /// LoadTop10Element reads them back into a TopOrBottomFilter.
        /// </summary>
        private static void SaveTopOrBottomFilter(XmlPartManagerBase partManager, TopOrBottomFilter topOrBottomFilter)
        {
            NamespaceDefinitions.SpreadsheetMLMain.WriteTop10Element(partManager,
                topOrBottomFilter.Value,
                topOrBottomFilter.IsTop,
                topOrBottomFilter.IsPercent,
                topOrBottomFilter.ReferenceValue);

            partManager.XmlWriteManager.WriteEndElement();
        }
        #endregion // Private

        #endregion // Methods

        #region Properties

        #region Public

        /// <summary>
        /// Gets the excel document manager.
        /// </summary>
        public ObjectModelExcelDocumentManager ExcelDocumentManager
        {
            get
            {
                // Shares the cast used by the static callbacks, which only receive the base part
                // manager.
                return GetExcelDocumentManager(this);
            }
        }
        #endregion // Public

        #region Private

        private static ObjectModelExcelDocumentManager GetExcelDocumentManager(XmlPartManagerBase partManager)
        {
            // The cast throws InvalidCastException if the part manager's document manager is not
            // an ObjectModelExcelDocumentManager.
            return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
        }

        #endregion // Private

        #endregion // Properties

        #region Fields

        /// <summary>
        /// The constructor is private, so this single instance carries the only set of callback
        /// registrations.
        /// </summary>
        public static readonly ObjectModelTablePartManager Instance = new ObjectModelTablePartManager();

        #endregion // Fields

        #region Nested classes

        /// <summary>
        /// Gathers up to two customFilter conditions and the and/or operator from customFilters
        /// until LoadCustomFiltersEndElement turns them into one filter.
        /// </summary>
        internal class CustomFilterContext
        {
            #region Member Variables

            private readonly ConditionalOperator conditionalOperator;
            private CustomFilterCondition condition1;
            private CustomFilterCondition condition2;

            #endregion // Member Variables

            #region Constructor

            public CustomFilterContext(ConditionalOperator conditionalOperator)
            {
                this.conditionalOperator = conditionalOperator;
            }
            #endregion // Constructor

            #region Methods

            /// <summary>
            /// Fills condition1 first, then condition2. A third condition is reported through
            /// DebugFail and dropped.
            /// </summary>
            public void AddCondition(CustomFilterCondition condition)
            {
                if (this.condition1 == null)
                {
                    this.condition1 = condition;
                    return;
                }
                if (this.condition2 == null)
                {
                    this.condition2 = condition;
                    return;
                }

                Utilities.DebugFail("Both conditions have already been set");
            }

            /// <summary>
            /// Returns null when no condition was added, so the filter column gets no filter.
            /// Condition2 may still be null when only one customFilter was read.
            /// </summary>
            public CustomFilter CreateFilter()
            {
                if (this.condition1 == null && this.condition2 == null)
                {
                    Utilities.DebugFail("How did we get here if both custom filters are null?");
                    return null;
                }

                // The owner is null here; TableContext.OnLoaded binds the filter to its column.
                return new CustomFilter(null, this.condition1, this.condition2, this.conditionalOperator);
            }
            #endregion // Methods
        }

        /// <summary>
        /// Holds the table-relative column index from colId and the filter set by whichever child
        /// element is read. A later child overwrites an earlier one.
        /// </summary>
        internal class FilterColumnElementContext
        {
            #region Member Variables

            private readonly int columnIndex;
            private Filter filter;
            #endregion // Member Variables

            #region Constructor
            public FilterColumnElementContext(int columnIndex)
            {
                this.columnIndex = columnIndex;
            }

            #endregion // Constructor

            #region Properties

            public int ColumnIndex
            {
                get { return this.columnIndex; }
            }

            public Filter Filter
            {
                get { return this.filter; }
                set { this.filter = value; }
            }


            #endregion // Properties
        }

        /// <summary>
        /// Buffers the filters and sort conditions of one table while its part loads and attaches
        /// them in OnLoaded, once tableColumns has created the columns.
        /// </summary>
        private class TableContext
        {
            #region Member Variables

            private Dictionary<int, Filter> _columnFilters;
            private List<KeyValuePair<short, SortCondition>> _columnSortConditions;
            private readonly WorksheetTable _table;

            #endregion // Member Variables

            #region Constructor

            public TableContext(WorksheetTable table)
            {
                _table = table;
            }
            #endregion // Constructor

            #region Methods

            /// <summary>
            /// Filters are keyed by table-relative index. A second filter for the same index
            /// replaces the first, and a null filter is ignored.
            /// </summary>
            public void AddFilter(int columnIdex, Filter filter)
            {
                if (filter == null)
                    return;

                if (_columnFilters == null)
                    _columnFilters = new Dictionary<int, Filter>();

                _columnFilters[columnIdex] = filter;
            }
            
            /// <summary>
            /// Sort conditions are keyed by worksheet column and kept in file order, which is the
            /// order they are added to SortSettings.
            /// </summary>
            public void AddSortCondition(short columnIndex, SortCondition sortCondition)
            {
                if (_columnSortConditions == null)
                    _columnSortConditions = new List<KeyValuePair<short, SortCondition>>();

                _columnSortConditions.Add(new KeyValuePair<short, SortCondition>(columnIndex, sortCondition));
            }

            /// <summary>
            /// Filters and sort conditions are matched to columns by different indices: a filter's
            /// key is already a position in Columns, while a sort key is a worksheet column that
            /// must be made table-relative. Entries outside Columns are reported and skipped.
            /// </summary>
            public void OnLoaded()
            {
                if (_columnFilters != null)
                {
                    foreach (KeyValuePair<int, Filter> kvp in _columnFilters)
                    {
                        int filterIndex = kvp.Key;

                        if (filterIndex < 0 || _table.Columns.Count <= filterIndex)
                        {
                            Utilities.DebugFail("The column index is invalid. We should have gotten to this point or validated the index.");
                            continue;
                        }

                        WorksheetTableColumn column = _table.Columns[filterIndex];

                        if (column == null)
                        {
                            Utilities.DebugFail("Should have received an invalid column index.");
                            continue;
                        }

                        Filter filter = kvp.Value;
                        // SetOwner binds the filter, created with a null owner during loading, to
                        // its column before the column takes it.
                        filter.SetOwner(column);
                        column.Filter = filter;
                    }
                }

                if (_columnSortConditions != null)
                {
                    foreach (KeyValuePair<short, SortCondition> kvp in _columnSortConditions)
                    {
                        // Converts the sheet column to a table-relative one: a condition on sheet
                        // column 4 in a table starting at column 2 goes to Columns[2].
                        int filterIndex = kvp.Key - _table.WholeTableAddress.FirstColumnIndex;

                        if (filterIndex < 0 || _table.Columns.Count <= filterIndex)
                        {
                            Utilities.DebugFail("The column index is invalid. We should have gotten to this point or validated the index.");
                            continue;
                        }

                        WorksheetTableColumn column = _table.Columns[filterIndex];

                        SortCondition sortCondition = kvp.Value;
                        _table.SortSettings.SortConditions.Add(column, sortCondition);
                    }
                }
            }
            #endregion // Methods
        }

        #endregion
    }
}
