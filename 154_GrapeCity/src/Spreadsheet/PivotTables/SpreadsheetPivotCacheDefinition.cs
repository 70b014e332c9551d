/*
 * Ties a pivot cache to its owning workbook and works on the pivot tables built from it. It
 * updates those tables, counts references to the number formats the cache fields use, and creates
 * a new pivot table at a destination range. It builds the date-grouping fields and their item
 * lists, and passes source-range edits on to the cache source. Attach sets the owner workbook, and
 * the date-grouping helpers read it without a null check, so it must be set before they run. The
 * source accessors cast the cache source to WorksheetPivotCacheSource.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// Spreadsheet-side pivot cache that knows its workbook and its worksheet source; fields it
    /// creates are SpreadsheetPivotCacheField instances.
    /// </summary>
    internal sealed class SpreadsheetPivotCacheDefinition : PivotCacheDefinition, ICloneable<PivotCacheDefinition>, IPivotCache
    {
        #region Fields

        /// <summary>
        /// Workbook set by Attach; null means the cache is not yet attached, which CreatePivotTable
        /// treats as needing a load and registration.
        /// </summary>
        private Workbook _owner;

        #endregion Fields

        #region Ctors

        internal SpreadsheetPivotCacheDefinition() : base(null, null)
        {
        }

        internal SpreadsheetPivotCacheDefinition(PivotCacheSource cacheSource) : base(cacheSource, null)
        {
        }

        #endregion Ctors

        #region Methods

        /// <summary>
        /// Count here is the number of pivot tables on this cache; each is cast to
        /// SpreadsheetPivotTable, so any other kind would throw InvalidCastException.
        /// </summary>
        internal void RefreshIfNeeded()
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                var pt = (SpreadsheetPivotTable)GetPivotTable(i);
                pt.Update();
            }
        }

        /// <summary>
        /// A negative NumberFormatId means the field has no number format, so only non-negative ids
        /// get their reference count raised, once per field.
        /// </summary>
        internal void UpdateNumFmtRefCount(NumberFormatStorage numberFormats)
        {
            for (int i = 0, count = FieldCount; i < count; i++)
            {
                var field = this[i];
                var numFmtId = field.NumberFormatId;
                if (numFmtId >= 0)
                    numberFormats.IncreaseRefCount(numFmtId);
            }
        }

        internal void Attach(Workbook workbook)
        {
            _owner = workbook;
        }

        /// <summary>
        /// Creates an empty instance and fills it by calling the Clone overload that takes a source
        /// definition, returning that overload's result.
        /// </summary>
        public new PivotCacheDefinition Clone()
        {
            var newPivotCacheDefinition = new SpreadsheetPivotCacheDefinition();
            return newPivotCacheDefinition.Clone(this);
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// Maps the interface flag onto the RefreshOnLoad bit of the shared options.
        /// </summary>
        bool IPivotCache.RefreshOnFileOpen
        {
            get => (_options & PivotCacheDefinitionOptions.RefreshOnLoad) != 0;
            set => SetOptions(PivotCacheDefinitionOptions.RefreshOnLoad, value);
        }

        /// <summary>
        /// With no cache source these return Reference.Empty or null; any source that is not a
        /// WorksheetPivotCacheSource makes the cast throw.
        /// </summary>
        internal Reference SourceReference => (_cacheSource == null) ? Reference.Empty : ((WorksheetPivotCacheSource)_cacheSource).Reference;

        internal Worksheet Worksheet => (_cacheSource == null) ? null : ((WorksheetPivotCacheSource)_cacheSource).Worksheet;

        internal Table Table
        {
            get => (_cacheSource == null) ? null : ((WorksheetPivotCacheSource)_cacheSource).Table;
            set
            {
                // With no cache source, the assigned table is dropped without error.
                if (_cacheSource != null)
                    ((WorksheetPivotCacheSource)_cacheSource).Table = value;
            }
        }        
        #endregion Properties

        #region IPivotCache

        void IPivotCache.Refresh()
        {
            RefreshInternal();
        }

        /// <summary>
        /// The cache is loaded before Refresh(true) so the pivot tables rebuild from the new data;
        /// the load result is returned whatever Refresh does.
        /// </summary>
        internal override bool RefreshInternal()
        {
            var result = LoadPivotCache();
            Refresh(true);
            return result;
        }

        /// <summary>
        /// Returns null, without changes, whenever the table can't be placed; otherwise returns the
        /// new pivot table, already registered and drawn.
        /// </summary>
        IPivotTable IPivotCache.CreatePivotTable(IRange tableDestination, string tableName)
        {
            int row = tableDestination.Row;
            int column = tableDestination.Column;
            int row2 = tableDestination.Row2;
            int column2 = tableDestination.Column2;
            var worksheet = (Worksheet)tableDestination.Worksheet;

            // A worksheet bound to data can't host a pivot table.
            if (worksheet.IsBindingData())
                return null;
            
            //Minimum Range required for PivotTable
            row2 = Math.Min(row + 17 /* Min Row Span 18 */, worksheet.RowCount - 1);
            // The destination's own end row and column are overwritten: the area reserved is 18
            // rows by 3 columns, clipped to the sheet, e.g. row 5, column 2 on a 100-row sheet
            // gives rows 5 to 22 and columns 2 to 4.
            column2 = Math.Min(column + 2 /* Min Column Span 3 */, worksheet.ColumnCount - 1);

            // Any table or pivot table overlapping the reserved area blocks creation.
            if (worksheet._actionManager.QueryObject<Table>(row, column, row2, column2, ActionObserverType.Table) != null)
                return null;

            if (worksheet._actionManager.QueryObject<PivotTable>(row, column, row2, column2, ActionObserverType.PivotTable) != null)
                return null;

            var workbook = worksheet.Workbook;
            // An unattached cache may serve any workbook and is loaded and added to it below; an
            // attached cache serves only its own workbook.
            bool refreshFlag = (_owner == null);
            if (refreshFlag || workbook == _owner)
            {
                bool autoName = string.IsNullOrEmpty(tableName);
                // A duplicate explicit name is rejected before loading, so a rejected call never
                // registers the cache.
                if (!autoName && worksheet.PivotTables[tableName] != null)
                    return null;
                if (refreshFlag)
                {
                    LoadPivotCache();
                    // The cache is loaded first so its fields exist before the loop below adds one
                    // pivot field per cache field.
                    workbook.PivotCaches.Add(this, true);
                }

                var pt = new SpreadsheetPivotTable(worksheet);
                // An empty or null name gets a generated one that depends on the sheet's existing
                // pivot tables.
                pt._name = autoName ? worksheet.Workbook.GeneratePivotTableName(worksheet.PivotTables) : tableName;
                var tableLocation = new RangeReference(row, column, CellRelation.Absolute, row2, column2, CellRelation.Absolute);
                pt.DataCaption = Localizer.ResourceStrings.GetLocalizedText("PivotTable.SummationValuesCaption");
                pt.Options = PivotTableOptions.ApplyWidthHeightFormats | PivotTableOptions.ShowMissing | PivotTableOptions.ShowItems |
                    PivotTableOptions.ShowCalcMbrs | PivotTableOptions.VisualTotals | PivotTableOptions.ShowMultipleLabel | PivotTableOptions.ShowDataDropDown |
                    PivotTableOptions.ShowDrill | PivotTableOptions.ShowMemberPropertyTips | PivotTableOptions.ShowDataTips | PivotTableOptions.EnableWizard |
                    PivotTableOptions.EnableDrill | PivotTableOptions.EnableFieldProperties | PivotTableOptions.PreserveFormatting | PivotTableOptions.UseAutoFormatting |
                    PivotTableOptions.RowGrandTotals | PivotTableOptions.ColGrandTotals | PivotTableOptions.ItemPrintTitles | PivotTableOptions.ShowDropZones |
                    PivotTableOptions.ShowHeaders | PivotTableOptions.Compact | PivotTableOptions.Outline | PivotTableOptions.OutlineData |
                    PivotTableOptions.CompactData | PivotTableOptions.Immersive | PivotTableOptions.CustomListSort | PivotTableOptions.HideValuesRow
                    | PivotTableOptions.EnabledSubtotalsDefault | PivotTableOptions.SubtotalsOnTopDefault;
                pt._location = tableLocation;
                // Header and data both start one row below the top of the location.
                pt._firstHeaderRow = pt._firstDataRow = 1;
                // The table is linked to this cache before its fields are added and before the
                // worksheet collection sees it.
                AddPivotTable(pt);

                for (int i = 0, count = FieldCount; i < count; i++)
                    AddPivotField(pt, this[i], 0);

                worksheet.PivotTables.AddInternal(pt);

                // Default workbook pivot style, with row headers, column headers and last column
                // switched on.
                pt.TableStyleInternal = (TableStyle)workbook.DefaultPivotTableStyle;
                pt._pivotTableStyle.ShowRowHeaders = true;
                pt._pivotTableStyle.ShowColumnHeaders = true;
                pt._pivotTableStyle.ShowLastColumn = true;
                pt.RefreshUI(true, false);
                return pt;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Builds one new group field per entry in periods, each based on the field at fieldIndex,
        /// and adds it to the cache. Each item list is framed by the "&lt;start" and "&gt;end"
        /// strings. Requires _owner to be set.
        /// </summary>
        internal PivotCacheField[] GroupDateField(bool isAutoStart, bool isAutoEnd, int fieldIndex, double startVal, double endVal, double intervalVal, PivotGroupPeriods[] periods, CultureInfo culture)
        {
            var baseField = this[fieldIndex];
            int count = periods.Length;
            var fields = new PivotCacheField[count];
            var wb = _owner;
            // Start and end serial values are formatted with built-in format 14 in the workbook
            // culture, honoring the 1904 date system.
            bool date1904 = wb._date1904;
            var start = DateTime.FromOADate(startVal);
            var end = DateTime.FromOADate(endVal);
            FormatOptions options = date1904 ? FormatOptions.Date1904 | FormatOptions.ExcelCompatible : FormatOptions.ExcelCompatible;
            IFormatter minMaxFormatter = BuiltInNumberFormats.GetBuiltInFormatter(wb, 14, wb.WorkbookSet.Culture);
            var (minString, maxString) = GetDateFieldMinMaxString(startVal, endVal);
            // Stays -1 unless a single Days period has an interval above 1; it is then stored in
            // that field's group.
            var intervalForGroupDays = -1d;
            for (int i = 0; i < count; i++)
            {
                var field = new SpreadsheetPivotCacheField(false);
                DynamicArray<PivotValue> items = new DynamicArray<PivotValue>(0);
                items.Add(new PivotValue(minString));
                var period = periods[i];
                switch (period)
                {
                    case PivotGroupPeriods.Seconds:
                        field.Name = GeneratePivotCacheFieldName(string.Format(Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupSecondName"), baseField.Name), true);
                        items.AddRange(SpreadsheetPivotCacheField.GenerateCacheSecondsGroupItems());
                        break;
                    case PivotGroupPeriods.Minutes:
                        field.Name = GeneratePivotCacheFieldName(string.Format(Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMinuteName"), baseField.Name), true);
                        items.AddRange(SpreadsheetPivotCacheField.GenerateCacheMinutesGroupItems());
                        break;
                    case PivotGroupPeriods.Hours:
                        items.AddRange(SpreadsheetPivotCacheField.GenerateCacheHoursGroupItems(culture));
                        field.Name = GeneratePivotCacheFieldName(string.Format(Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupHourName"), baseField.Name), true);
                        break;
                    case PivotGroupPeriods.Days:
                        // Buckets of intervalVal days from the truncated start: start 45000.6, end
                        // 45020, interval 7 gives 45000-45006, 45007-45013, then 45014-45020,
                        // where the last bucket is cut at endVal.
                        if (count == 1 && intervalVal > 1)
                        {
                            intervalForGroupDays = intervalVal;
                            double cDay = Math.Truncate(startVal);
                            do
                            {
                                var v = minMaxFormatter.Format(cDay, options).Text;
                                cDay += intervalVal;
                                var nextday = cDay <= endVal ? cDay - 1 : endVal;

                                items.Add(new PivotValue(v + " - " + minMaxFormatter.Format(nextday, options).Text));
                            } while (cDay <= endVal);
                        }
                        else
                        {
                            items.AddRange(SpreadsheetPivotCacheField.GenerateCacheDaysGroupItems());
                        }
                        field.Name = GeneratePivotCacheFieldName(string.Format(Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupDayName"), baseField.Name), true);
                        break;
                    case PivotGroupPeriods.Months:
                        items.AddRange(SpreadsheetPivotCacheField.GenerateCacheMonthGroupItems());
                        field.Name = GeneratePivotCacheFieldName(string.Format(Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMonthName"), baseField.Name), true);
                        break;
                    case PivotGroupPeriods.Quarters:
                        items.AddRange(SpreadsheetPivotCacheField.GenerateCacheQuarterGroupItems());
                        field.Name = GeneratePivotCacheFieldName(string.Format(Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupQuarterName"), baseField.Name), true);
                        break;
                    // Years and any period not listed above both take this branch, with items
                    // built from the start and end dates.
                    default:
                        field.Name = GeneratePivotCacheFieldName(string.Format(Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupYearName"), baseField.Name), true);
                        items.AddRange(SpreadsheetPivotCacheField.GenerateCacheYearsGroupItems(wb, start, end));
                        break;
                }
                items.Add(new PivotValue(maxString));
                // The period enum value is cast directly to PivotGroupBy for the group.
                field.AddFieldGroup(new PivotFieldGroup(fieldIndex, start, end, isAutoStart, isAutoEnd, intervalForGroupDays, items.ToArray(), (PivotGroupBy)period));
                AddGroupField(field, fieldIndex);
                fields[i] = field;
            }
            return fields;
        }

        /// <summary>
        /// Same formatter setup as GroupDateField; the "&lt;" and "&gt;" prefixes mark the items
        /// for values before the start and after the end.
        /// </summary>
        internal override (string, string) GetDateFieldMinMaxString(double startVal, double endVal)
        {
            var wb = _owner;
            bool date1904 = wb._date1904;
            IFormatter minMaxFormatter = BuiltInNumberFormats.GetBuiltInFormatter(wb, 14, wb.WorkbookSet.Culture);
            FormatOptions options = date1904 ? FormatOptions.Date1904 | FormatOptions.ExcelCompatible : FormatOptions.ExcelCompatible;
            var minString = "<" + minMaxFormatter.Format(startVal, options).Text;
            var maxString = ">" + minMaxFormatter.Format(endVal, options).Text;
            return (minString, maxString);
        }

        /// <summary>
        /// Years items for a standalone grouping: the below-start item, one item per year, then the
        /// above-end item.
        /// </summary>
        internal override PivotValue[] GenerateGroupYearsItems(double startVal, double endVal)
        {
            var start = DateTime.FromOADate(startVal);
            var end = DateTime.FromOADate(endVal);
            DynamicArray<PivotValue> items = new DynamicArray<PivotValue>(0);
            var (minString, maxString) = GetDateFieldMinMaxString (startVal, endVal);
            items.Add(new PivotValue(minString));
            items.AddRange(SpreadsheetPivotCacheField.GenerateCacheYearsGroupItems(_owner, start, end));
            items.Add(new PivotValue(maxString));
            return items.ToArray();
        }

        internal override PivotValue[] GenerateCacheHoursGroupItems()
        {
            // Uses the culture of the workbook that owns the source worksheet, so it needs a
            // worksheet cache source.
            return SpreadsheetPivotCacheField.GenerateCacheHoursGroupItems(this.Worksheet.Workbook.WorkbookSet.Culture);
        }

        internal void OnSourceRangeMoved(Worksheet worksheet, Reference from, Worksheet targetWorksheet, Reference to)
        {
            // These forwarders assume a cache source exists; the source adjusts its own reference.
            _cacheSource.OnSourceRangeMoved(worksheet, from, targetWorksheet, to);
        }

        internal void OnSourceRangeModified(bool isDeleteAction, bool isRow, int startIndex, int count)
        {
            _cacheSource.OnSourceRangeModified(isDeleteAction, isRow, startIndex, count);
        }

        /// <summary>
        /// Factory the base class uses, so cache fields it creates are spreadsheet fields with the
        /// given index and name.
        /// </summary>
        private protected override PivotCacheField InitializePivotCacheField(int fieldIndex, string name) => new SpreadsheetPivotCacheField(fieldIndex) { Name = name };

        internal void OnChangeTableRange()
        {
            _cacheSource.OnChangeTableRange();
        }

        /// <summary>
        /// In every pivot table on this cache, any data field whose base-field setting points at
        /// baseFieldIndex has its calculation cleared.
        /// </summary>
        internal void RemoveDataFieldBaseField(int baseFieldIndex)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                var pt = GetPivotTable(i);
                for (int f = 0, fCount = pt.DataFieldCount; f < fCount; f++)
                {
                    var dataField = pt.GetDataField(f);
                    if (dataField.HasBaseFieldSetting && dataField.BaseField == baseFieldIndex)
                    {
                        pt.ClearDataFieldCalculation(dataField);
                    }
                }
            }
        }
    }
}
