/*
 * Holds one pivot cache: its data source, ordered cache fields, loaded records, the pivot tables
 * that share it, calculated items and members, and hierarchies read from the file. Records come
 * from two places: import, which reads a pivotCacheRecords part, or LoadPivotCache, which pulls
 * them from the source, rematches fields to source columns by name and passes any index changes to
 * tables and calculated items. UpdateIndexBitmaps turns records into per-item lists of record
 * positions, and Refresh runs it before refreshing each attached table. Calculated fields and
 * items are evaluated through one formula engine and evaluation context, created when the first
 * pivot table is added. Import and Export read and write the cache definition XML, and Export also
 * writes the records into their own package part, while the grouping methods build numeric group
 * labels and add, remove or renumber group fields.
 */
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.PivotTables.CalcEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security;
using System.Xml;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// Base for the cache types: subclasses supply refresh, creation of new cache fields for source
    /// columns, and the labels for date groups. One instance is shared by every pivot table added
    /// through AddPivotTable. Its field array order is the index space that record columns, pivot
    /// fields, group BaseField and ParentField links, and calculated item references all use.
    /// </summary>
    internal abstract class PivotCacheDefinition
    {
        /// <summary>
        /// ExtLst uri for PivotCacheDefinition
        /// </summary>
        internal static Guid EXT_PIVOT_CACHE_DEFINITION = new Guid("{725AE2AE-9491-48be-B2B4-4EB974FC3084}");

        /// <summary>
        /// ExtLst uri for TimelinePivotCacheDefinition
        /// </summary>
        internal static Guid EXT_TIMELINE_PIVOT_CACHE_DEFINITION = new Guid("{5DA0FC9A-693D-419c-AD59-312A39285967}");

        /// <summary>
        /// ExtLst uri for guid of pivot cache ID
        /// </summary>
        internal static Guid EXT_PIVOT_CACHE_ID_VERSION = new Guid("{ABF5C744-AB39-4b91-8756-CFA1BBC848D5}");

        /// <summary>
        /// ExtLst uri for pivotRichData
        /// </summary>
        internal static Guid EXT_2022_PIVOT_RICH_DATA = new Guid("{2C874A73-7782-4A18-856F-96AC7E287872}");

        /// <summary>
        /// Same pair that Import starts from before reading attributes. Export writes saveData and
        /// enableRefresh only when these bits are cleared, so a cache with just these defaults gets
        /// neither attribute.
        /// </summary>
        internal const PivotCacheDefinitionOptions DEFAULT_OPTIONS = PivotCacheDefinitionOptions.SaveData | PivotCacheDefinitionOptions.EnableRefresh;

        /// <summary>
        /// Bit flags mirroring the boolean attributes of the cache definition element, plus a few
        /// from its extension list. They are changed through SetOptions, SaveData and
        /// EnableRefresh, and Import replaces them wholesale.
        /// </summary>
        private protected PivotCacheDefinitionOptions _options;

        /// <summary>
        /// Where LoadPivotCache gets records, column names and number formats. It is null after
        /// Import when the source type is not one ReadPivotCacheSource builds; Export then writes
        /// no source and EnsureData does nothing.
        /// </summary>
        private protected PivotCacheSource _cacheSource;
        /// <summary>
        /// The field at position i is expected to have FieldIndex i. Import, Add, AddGroupField,
        /// LoadCacheFields and RemoveCacheField each keep that pairing, because record columns,
        /// pivot fields and BaseField/ParentField links are looked up by these positions.
        /// </summary>
        internal DynamicArray<PivotCacheField> _cacheFields;
        /// <summary>
        /// Null until records are imported or loaded from the source; IsAvailable, EnsureData and
        /// Export all test it.
        /// </summary>
        private PivotCacheRecords _cacheRecords;
        /// <summary>
        /// Tables attached through AddPivotTable. Refresh, field additions and removals, and index
        /// remapping are passed to each of them in list order.
        /// </summary>
        private DynamicArray<PivotTable> _pivotTables;

        // Formula Engine
        private PivotTableFormulaEngine _formulaEngine;
        /// <summary>
        /// Created together with _formulaEngine on the first AddPivotTable and then reused. Each
        /// calculated field or item evaluation enters and exits contexts on this one object, so
        /// calculated values can't be computed before a table has been attached.
        /// </summary>
        private PivotTableEvaluationContext _evaluationContext;

        // Cache Hierarchy
        private PivotCacheHierarchy[] _cacheHierarchies;
        /// <summary>
        /// Number of filled slots in _cacheHierarchies. Import grows the array by doubling, so its
        /// Length can exceed this count; Export writes only the first _cacheHierarchyLength
        /// entries.
        /// </summary>
        private int _cacheHierarchyLength;

        // Calculated Item
        private DynamicArray<PivotCalculatedItem> _calculatedItems;

        // Calculated Member
        private PivotCalculatedMember[] _calculatedMembers;
        /// <summary>
        /// Number of filled slots in _calculatedMembers. As with hierarchies, the array grows by
        /// doubling during import and may hold unused trailing slots.
        /// </summary>
        private int _calculatedMemberLength;

        // Retained property
        private string _refreshedBy;
        /// <summary>
        /// Kept as the raw number from the refreshedDate attribute and written back with
        /// XmlConvert, so no date conversion happens in this class.
        /// </summary>
        private double _refreshedDate;
        /// <summary>
        /// _missingItemsLimit, the three version bytes and _recordCount are read from attributes
        /// and written back as stored. Export omits the limit and the versions when they are zero,
        /// but always writes recordCount.
        /// </summary>
        private int _missingItemsLimit;
        private int _recordCount;
        /// <summary>
        /// Comes from the pivotCacheId attribute on the inner element of the extension keyed by
        /// EXT_PIVOT_CACHE_DEFINITION.
        /// </summary>
        private uint _pivotCacheId;
        private sbyte _createdVersion;
        private sbyte _refreshedVersion;
        private sbyte _minRefreshableVersion;

        /// <summary>
        /// Need export 'xr:uid' for current cache, and export 'pivotIgnoreInvalidCache' from extLst for cacheRecords with invalid value
        /// </summary>
        private bool _pivotIgnoreInvalidCache;

        #region Abstract
        /// <summary>
        /// Refresh pivot cache
        /// </summary>
        internal abstract bool RefreshInternal();

        /// <summary>
        /// Get PivotCacheDefinition's min/max value string of date field
        /// </summary>
        internal abstract (string minString, string maxString) GetDateFieldMinMaxString(double startVal, double endVal);

        /// <summary>
        /// Create a PivotCacheField depend on pivot cache.
        /// </summary>
        /// <param name="fieldIndex">The field index in the records.</param>
        /// <param name="name">The name of new field.</param>
        private protected abstract PivotCacheField InitializePivotCacheField(int fieldIndex, string name);

        /// <summary>
        /// Generate group items of 'Year' for date group
        /// </summary>
        internal abstract PivotValue[] GenerateGroupYearsItems(double startVal, double endVal);

        /// <summary>
        /// Generate group items of 'Hours' for date group
        /// </summary>
        internal abstract PivotValue[] GenerateCacheHoursGroupItems();
        #endregion Abstract


        #region Constructor
        /// <summary>
        /// Fields are copied into a growable array only when some are given. With null,
        /// _cacheFields stays at its default and must be filled later, as Import does when it reads
        /// cacheFields. Calculated items are not set up here; AddCalculatedItem creates that list
        /// on first use.
        /// </summary>
        public PivotCacheDefinition(PivotCacheSource cacheSource, PivotCacheField[] cacheFields)
        {
            _cacheSource = cacheSource;
            if (cacheFields != null)
            {
                _cacheFields = new DynamicArray<PivotCacheField>(cacheFields);
            }

            // Starts empty. Tables join only through AddPivotTable, which also creates the formula
            // engine.
            _pivotTables = new DynamicArray<PivotTable>(0);
        }
        #endregion Constructor


        #region PivotCachePart properties
        /// <summary>
        /// The options.
        /// </summary>
        internal PivotCacheDefinitionOptions Options => _options;

        internal uint PivotCacheId
        {
            get { return _pivotCacheId; }
            set { _pivotCacheId = value; }
        }

        internal sbyte CreatedVersion
        {
            get { return _createdVersion; }
            set { _createdVersion = value; }
        }

        internal sbyte RefreshedVersion
        {
            get { return _refreshedVersion; }
            set { _refreshedVersion = value; }
        }

        internal sbyte MinRefreshableVersion
        {
            get { return _minRefreshableVersion; }
            set { _minRefreshableVersion = value; }
        }

        /// <summary>
        /// The records.
        /// </summary>
        internal PivotCacheRecords Records
        {
            // Setting replaces the records without rebuilding bitmaps or fields. LoadPivotCache
            // compares the old and new record counts before it assigns.
            get { return _cacheRecords; }
            set { _cacheRecords = value; }
        }
        #endregion PivotCachePart properties

        #region Properties
        /// <summary>
        /// The number of pivot tables.
        /// </summary>
        internal int Count => _pivotTables._size;

        /// <summary>
        /// The number of calculated items.
        /// </summary>
        internal int CalculatedItemCount => _calculatedItems._size;
        #endregion Properties

        #region Methods
        /// <summary>
        /// Remove a pivot table.
        /// </summary>
        internal void RemovePivotTable(PivotTable pivotTable) => _pivotTables.Remove(pivotTable);

        /// <summary>
        /// Return the index-th pivot table.
        /// </summary>
        internal PivotTable GetPivotTable(int index) => _pivotTables._innerArray[index];

        /// <summary>
        /// Add a pivot table to cache.
        /// </summary>
        internal void AddPivotTable(PivotTable pivotTable)
        {
            // Links the table back to this cache before it joins the list. If it is the first
            // table, the engine below is then built from its function resolver.
            pivotTable.Attach(this);
            _pivotTables.Add(pivotTable);

            // Only the first table ever added supplies the built-in function resolver. Later
            // tables reuse the same engine and evaluation context.
            if (_formulaEngine == null)
            {
                _formulaEngine = new PivotTableFormulaEngine(pivotTable.GetBuiltInFunctionResolver(), this);
                _evaluationContext = new PivotTableEvaluationContext(this);
            }

            // The cast means only SpreadsheetPivotTable instances can be added; any other
            // PivotTable subtype throws InvalidCastException at this point.
            var sheetPivotTable = (SpreadsheetPivotTable)pivotTable;
            var manager = sheetPivotTable.Worksheet._actionManager;
            var node = new ActionNode(pivotTable);
            // Registers an action node wrapping the table over its current cell range in the
            // worksheet's action manager. The range is taken as it is at the time the table is
            // added.
            manager.AddRange(sheetPivotTable.GetTableRange(), node);
        }

        /// <summary>
        /// The number of fields.
        /// </summary>
        public int FieldCount => _cacheFields.Length;

        /// <summary> 
        /// Return the index-th field.
        /// </summary>
        public PivotCacheField this[int index] => _cacheFields._innerArray[index];
        #endregion Methods

        #region Internal Members

        #region Methods
        /// <summary>
        /// Sets or clears one or more flag bits without touching the others. Example: with SaveData
        /// and EnableRefresh set, SetOptions(EnableRefresh, false) leaves only SaveData. The clear
        /// path masks through ushort, so the flags are expected to fit in 16 bits.
        /// </summary>
        internal void SetOptions(PivotCacheDefinitionOptions opt, bool value)
        {
            if (value)
            {
                _options |= opt;
            }
            else
            {
                _options = (PivotCacheDefinitionOptions)((ushort)_options & ~(ushort)opt);
            }
        }

        /// <summary>
        /// Copies pvCache's state into this instance and returns it. Fields and records get their
        /// own copies through their Clone methods, and the hierarchy and calculated member arrays
        /// are copied shallowly. The cache source, formula engine and evaluation context are the
        /// same objects pvCache uses. Attached pivot tables and the rich-data flag are not copied,
        /// so the clone keeps whatever table list it already had.
        /// </summary>
        internal PivotCacheDefinition Clone(PivotCacheDefinition pvCache)
        {
            // pvCache must already have fields and records; both are dereferenced without checks.
            int fieldSize = pvCache._cacheFields.Length;
            _cacheFields = new DynamicArray<PivotCacheField>(fieldSize);
            for (int i = 0; i < fieldSize; i++)
            {
                _cacheFields.Add(pvCache._cacheFields._innerArray[i].Clone());
            }
            if (pvCache._cacheHierarchies != null)
            {
                _cacheHierarchies = (PivotCacheHierarchy[])pvCache._cacheHierarchies.Clone();
            }
            _cacheHierarchyLength = pvCache._cacheHierarchyLength;
            _cacheRecords = pvCache._cacheRecords.Clone();
            _cacheSource = pvCache._cacheSource;
            _calculatedItems = pvCache._calculatedItems.Clone();
            if (pvCache._calculatedMembers != null)
            {
                _calculatedMembers = (PivotCalculatedMember[])pvCache._calculatedMembers.Clone();
            }
            _calculatedMemberLength = pvCache._calculatedMemberLength;
            _createdVersion = pvCache._createdVersion;
            _evaluationContext = pvCache._evaluationContext;
            _formulaEngine = pvCache._formulaEngine;
            _minRefreshableVersion = pvCache._minRefreshableVersion;
            _missingItemsLimit = pvCache._missingItemsLimit;
            _options = pvCache._options;
            _pivotCacheId = pvCache._pivotCacheId;
            _recordCount = pvCache._recordCount;
            _refreshedBy = pvCache._refreshedBy;
            _refreshedDate = pvCache._refreshedDate;
            _refreshedVersion = pvCache._refreshedVersion;
            return this;
        }

        /// <summary>
        /// For each field whose records hold shared-item indexes, builds a list of the record
        /// positions that use each item and stores it on the field with SetIndexBitmap. Example:
        /// three records whose column holds indexes 1, 0, 1 give item 0 the list [1] and item 1 the
        /// list [0, 2]. When records are null, nothing happens.
        /// </summary>
        internal void UpdateIndexBitmaps()
        {
            var records = _cacheRecords;
            if (records != null)
            {
                var cacheFields = _cacheFields._innerArray;
                // Field 0 serves as the marker for the whole cache: if it already has a cached
                // bitmap, every field is treated as done and the rebuild is skipped. This also
                // requires at least one field to exist.
                bool hasCachedBitmap = cacheFields[0].HasCachedBitmap();
                if (hasCachedBitmap)
                {
                    return;
                }

                for (int fieldIndex = 0, cacheFieldSize = _cacheFields.Length; fieldIndex < cacheFieldSize; fieldIndex++)
                {
                    PivotCacheField cacheField = cacheFields[fieldIndex];
                    if (cacheField.IsUsingSharedItems())
                    {
                        // Only the first record is checked to decide whether this column stores
                        // shared indexes rather than inline values, so at least one record must
                        // exist.
                        if (records[0][fieldIndex].Type == PivotValueType.SharedIndex)
                        {
                            var itemCount = cacheField.ItemCount;
                            var bitmaps = new DynamicArray<int>[itemCount];
                            // Calculated items have no records of their own, so their slots stay
                            // as default arrays. Each other item starts with an empty list that
                            // the record pass below can fill.
                            if (cacheField.ContainsCalculatedItem(this))
                            {
                                for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
                                {
                                    bitmaps[itemIndex] = cacheField.IsCalculatedItem(itemIndex) ? default : new DynamicArray<int>(0);
                                }
                            }
                            else
                            {
                                ArrayHelper.Fill(bitmaps, new DynamicArray<int>(0), 0, itemCount);
                            }

                            // Records are visited in order, so each item's list comes out in
                            // ascending record order.
                            for (int recordIndex = 0, recordCount = records.Count; recordIndex < recordCount; recordIndex++)
                            {
                                PivotCacheRecord record = records[recordIndex];
                                int cacheItemIndex = record[fieldIndex].SharedItemIndex;
                                bitmaps[cacheItemIndex].Add(recordIndex);
                            }

                            for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
                            {
                                cacheField.SetIndexBitmap(itemIndex, bitmaps[itemIndex]);
                            }
                        }
                    }
                }
            }
        }

        internal void Refresh(bool update)
        {
            // Bitmaps are rebuilt first so the tables refresh against lists that match the current
            // records. The call does nothing when field 0 already holds a bitmap.
            UpdateIndexBitmaps();

            int pivotTableSize = Count;
            for (int pivotTableIndex = 0; pivotTableIndex < pivotTableSize; pivotTableIndex++)
            {
                PivotTable pivotTable = GetPivotTable(pivotTableIndex);
                pivotTable.Refresh(update);
            }
        }

        /// <summary>
        /// Asks every attached table to rebuild its items for each cache field in turn, using the
        /// per-field overload below.
        /// </summary>
        internal void RebuildTablesFieldItems()
        {
            var fields = _cacheFields._innerArray;
            for (int fieldIndex = 0, size = fields.Length; fieldIndex < size; fieldIndex++)
            {
                RebuildTablesFieldItems(fields[fieldIndex]);
            }
        }

        /// <summary>
        /// Pulls fresh records from the source when it is available. Returns true when field or
        /// record indexes may have shifted, so callers know to rebuild anything keyed by them. An
        /// empty record set returns false and keeps the previous records and fields untouched; an
        /// unavailable source returns false without doing anything.
        /// </summary>
        internal bool LoadPivotCache()
        {
            bool needUpdateIndexes = false;

            var pivotCacheSource = _cacheSource;
            if (pivotCacheSource.IsAvailable())
            {
                PivotCacheRecords pivotCache = pivotCacheSource.LoadCacheRecords();
                if (pivotCache.Count == 0)
                {
                    return false;
                }

                // True when there were no records before or the count differs, e.g. 10 old records
                // against 12 new ones. The value also seeds LoadCacheFields' update flag.
                bool recordLengthChanged = needUpdateIndexes = Records == null || pivotCache.Count != Records.Count;
                Records = pivotCache;
                // Rematches fields to the new source columns by name. The returned flag adds field
                // reordering, additions or removals to the record count change.
                needUpdateIndexes |= LoadCacheFields(recordLengthChanged);
                var cacheFields = _cacheFields._innerArray;
                int cacheFieldSize = _cacheFields.Length;
                DynamicArray<int> unprocessDataFields = new DynamicArray<int>(0);
                for (int fieldIndex = 0; fieldIndex < cacheFieldSize; fieldIndex++)
                {
                    PivotCacheField cacheField = cacheFields[fieldIndex];
                    // Only fields backed by a source column take number formats and shared items
                    // from the source; group and calculated fields keep theirs.
                    if (cacheField.IsDatabaseField)
                    {
                        // Uses the source column at the same position, which LoadCacheFields has
                        // just made equal to the field's position.
                        cacheField.NumberFormatId = pivotCacheSource.GetNumberFormat(fieldIndex);
                        // A true result marks a field whose shared items are put off until it is
                        // known whether a data field uses it as base field. These fields are
                        // collected in ascending order, which the BinarySearch below depends on.
                        if (cacheField.LoadSharedItems(this, null))
                        {
                            unprocessDataFields.Add(fieldIndex);
                        }
                    }
                }

                // Deferred fields that some table's data field names as base field are loaded with
                // true, each only once, because a found index is removed from the list.
                for (int pivotTableIndex = 0, pivotTableSize = Count; pivotTableIndex < pivotTableSize; pivotTableIndex++)
                {
                    PivotTable pivotTable = GetPivotTable(pivotTableIndex);
                    for (int dataFieldIndex = 0, dataFieldSize = pivotTable.DataFieldCount; dataFieldIndex < dataFieldSize; dataFieldIndex++)
                    {
                        PivotDataField dataField = pivotTable.GetDataField(dataFieldIndex);
                        int baseIndex = dataField.BaseField;
                        if (baseIndex >= 0)// if -1, means datafield item of base field is item "(previous)" or "(next)".
                        {
                            int fieldIndex = unprocessDataFields.BinarySearch(baseIndex);
                            if (fieldIndex >= 0)
                            {
                                unprocessDataFields.RemoveAt(fieldIndex);
                                var dataPivotCacheField = cacheFields[baseIndex];
                                dataPivotCacheField.LoadSharedItems(this, true);
                            }
                        }
                    }
                }

                // Fields still deferred are not a base field for any data field and are loaded
                // with false.
                for (int i = 0; i < unprocessDataFields._size; i++)
                {
                    var fieldIndex = unprocessDataFields._innerArray[i];
                    cacheFields[fieldIndex].LoadSharedItems(this, false);
                }
            }

            return needUpdateIndexes;
        }

        /// <summary>
        /// Builds the new field list in source column order. A field whose name matches a column is
        /// reused, and a new field is created otherwise; then the group and calculated fields that
        /// still have a base are appended. restoreFieldIndexes maps each old position to its new
        /// one, or -1 for dropped fields, and is passed to tables and calculated items. Example:
        /// old [Name, Sales, G grouped on 0] with columns [Sales, Name] gives mapping [1, 0, 2],
        /// and G's BaseField becomes 1. Returns whether anything moved or the count changed.
        /// </summary>
        private bool LoadCacheFields(bool shouldUpdateIndexes)
        {
            var cacheSource = _cacheSource;
            var cacheFields = _cacheFields._innerArray;
            List<PivotCacheField> fieldList = new List<PivotCacheField>();
            Dictionary<string, int> nameTable = new Dictionary<string, int>();
            int cacheFieldSize = _cacheFields.Length;
            int columnCount = cacheSource.ColumnCount;
            // Every old field starts as dropped (-1) until a column or the non-database pass below
            // claims it.
            int[] restoreFieldIndexes = new int[cacheFieldSize];
            for (int fieldIndex = 0; fieldIndex < cacheFieldSize; fieldIndex++)
            {
                restoreFieldIndexes[fieldIndex] = -1;
            }

            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                string originName = cacheSource.GetColumnName(columnIndex);
                string name = originName;
                // Repeated column names get a numeric suffix from a per-name counter: columns A,
                // A, A become A, A2, A3. A suffixed name can itself collide, so a later column
                // named A2 becomes A22.
                while (nameTable.TryGetValue(name, out int repeatCount))
                {
                    repeatCount++;
                    nameTable[name] = repeatCount;
                    name = originName + repeatCount;
                }

                nameTable.Add(name, 1);
                // Matching is by exact, case-sensitive name against the old fields. A renamed
                // column therefore loses its old field and settings and gets a new one.
                int cacheFieldIndex = GetCacheFieldIndex(name);
                if (cacheFieldIndex >= 0)
                {
                    restoreFieldIndexes[cacheFieldIndex] = columnIndex;
                    // A field that kept its name but moved to another column still forces an index
                    // update.
                    shouldUpdateIndexes |= columnIndex != cacheFieldIndex;
                    fieldList.Add(cacheFields[cacheFieldIndex]);
                }
                else
                {
                    shouldUpdateIndexes = true;
                    // New fields are created with their column position as index, and any new
                    // column forces an update.
                    fieldList.Add(InitializePivotCacheField(columnIndex, name));
                }
            }

            // Non-database fields (groups and calculated fields) follow all columns in their old
            // relative order. A group field whose base column vanished is dropped, and its mapping
            // stays -1.
            for (int fieldIndex = 0; fieldIndex < cacheFieldSize; fieldIndex++)
            {
                var cacheField = cacheFields[fieldIndex];
                if (!cacheField.IsDatabaseField)
                {
                    int newIndex = fieldList.Count;
                    int prevIndex = cacheField.FieldIndex;
                    if (cacheField.IsGroupField && restoreFieldIndexes[cacheField.BaseField] < 0)
                    {
                        restoreFieldIndexes[prevIndex] = -1;
                    }
                    else
                    {
                        restoreFieldIndexes[prevIndex] = newIndex;
                        shouldUpdateIndexes |= newIndex != prevIndex;
                        fieldList.Add(cacheField);
                    }
                }
            }

            // Also true when only the field count changed, e.g. the last column was removed and no
            // surviving field moved.
            bool needToUpdate = shouldUpdateIndexes || cacheFieldSize != fieldList.Count;
            if (needToUpdate)
            {
                // New BaseField and ParentField values are gathered in separate arrays and applied
                // afterwards. This way every scan in this pass still compares against old
                // positions.
                int[] baseFieldsRestoreDict = new int[cacheFieldSize];
                int[] parentFieldsRestoreDict = new int[cacheFieldSize];
                for (int i = 0; i < cacheFieldSize; i++)
                {
                    baseFieldsRestoreDict[i] = parentFieldsRestoreDict[i] = -1;
                }

                for (int fieldIndex = 0; fieldIndex < cacheFieldSize; fieldIndex++)
                {
                    PivotCacheField cacheField = cacheFields[fieldIndex];
                    int restoreIndex = restoreFieldIndexes[fieldIndex];
                    int prevIndex = cacheField.FieldIndex;
                    // Only moved fields are touched. Their cached expressions are cleared because
                    // a parsed expression may refer to field positions.
                    if (restoreIndex >= 0 && restoreIndex != prevIndex)
                    {
                        cacheField.FieldIndex = restoreIndex;
                        cacheField.ClearExpression();
                        // 'BaseField' and 'ParentField' need to be restored as well.
                        if (cacheField.IsDatabaseField)
                        {
                            // A moved database field is the base of any group field built on it,
                            // so those group fields are recorded to receive its new position.
                            for (int scanFieldIndex = 0; scanFieldIndex < cacheFieldSize; scanFieldIndex++)
                            {
                                cacheField = cacheFields[scanFieldIndex];
                                if (cacheField.IsGroupField && cacheField.BaseField == prevIndex)
                                {
                                    baseFieldsRestoreDict[scanFieldIndex] = restoreIndex;
                                }
                            }
                        }
                        else if (cacheField.IsGroupField)
                        {
                            // A moved group field is the parent of the database fields grouped
                            // into it, so those fields are recorded to receive its new position.
                            for (int scanFieldIndex = 0; scanFieldIndex < cacheFieldSize; scanFieldIndex++)
                            {
                                cacheField = cacheFields[scanFieldIndex];
                                if (cacheField.IsDatabaseField && cacheField.ParentField == prevIndex)
                                {
                                    parentFieldsRestoreDict[scanFieldIndex] = restoreIndex;
                                }
                            }
                        }
                    }
                }

                // _cacheFields still has the old order here, so index i is the old position that
                // both restore arrays are keyed by.
                for (int i = 0; i < cacheFieldSize; i++)
                {
                    PivotCacheField fieldToRestore = _cacheFields._innerArray[i];
                    if (baseFieldsRestoreDict[i] >= 0)
                    {
                        fieldToRestore.BaseField = baseFieldsRestoreDict[i];
                    }

                    if (parentFieldsRestoreDict[i] >= 0)
                    {
                        fieldToRestore.ParentField = parentFieldsRestoreDict[i];
                    }
                }

                //restore pivot table's index
                for (int pivotTableIndex = 0, pivotTableSize = Count; pivotTableIndex < pivotTableSize; pivotTableIndex++)
                {
                    PivotTable pivotTable = GetPivotTable(pivotTableIndex);
                    // Tables get both the new field order and the old-to-new mapping so they can
                    // move their pivot fields.
                    pivotTable.OnUpdateCacheFieldIndex(fieldList, restoreFieldIndexes);
                }

                //restore calculated item's field index;
                for (int calculatedItemIndex = 0, calculatedItemSize = _calculatedItems.Length; calculatedItemIndex < calculatedItemSize; calculatedItemIndex++)
                {
                    // Calculated items rewrite their field references with the same mapping.
                    _calculatedItems._innerArray[calculatedItemIndex].OnUpdateCacheFieldIndex(restoreFieldIndexes);
                }
            }

            // Replaced even when nothing changed, so _cacheFields always ends up as the list built
            // from the current columns.
            _cacheFields = new DynamicArray<PivotCacheField>(fieldList.ToArray());
            return needToUpdate;
        }

        /// <summary>
        /// Linear scan that returns the first field with an exactly equal name (ordinal,
        /// case-sensitive), or -1.
        /// </summary>
        private int GetCacheFieldIndex(string name)
        {
            int fieldSize = _cacheFields._size;
            for (int fieldIndex = 0; fieldIndex < fieldSize; fieldIndex++)
            {
                var cacheField = _cacheFields._innerArray[fieldIndex];
                if (name == cacheField.Name)
                {
                    return fieldIndex;
                }
            }

            return -1;
        }

        /// <summary>
        /// Writes the cache definition part. The root attributes come from options and retained
        /// properties; then come the source and fields, hierarchies, calculated items and members,
        /// and an optional rich-data extension. If records exist, it also creates the records part
        /// and its relationship. A new uid is generated on every call and used both as xr:uid and
        /// as the richInfo pivotCacheGuid, so the two match within one save.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context)
        {
            PivotCacheDefinitionOptions options = _options;
            string uid = OpenXmlHelper.ToString(Guid.NewGuid(), true);
            CultureInfo invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;

            writer.WriteStartDocument(true);
            writer.WriteStartElement("pivotCacheDefinition", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            writer.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            writer.WriteAttributeString("xmlns", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
            writer.WriteAttributeString("xmlns", "xr", null, "http://schemas.microsoft.com/office/spreadsheetml/2014/revision");
            // Marking the xr prefix ignorable under markup compatibility lets consumers that don't
            // know the revision namespace still accept the uid attribute.
            writer.WriteAttributeString("mc", "Ignorable", null, "xr");
            writer.WriteAttributeString("xr", "uid", null, uid);
            // The relationship id is the one created for the records part below, written only
            // when records exist.
            if (Records != null)
            {
                writer.WriteAttributeString("r", "id", null, "rId1");
            }

            // Flag attributes are written only when they differ from the schema default. invalid,
            // refreshOnLoad and the like are written as 1 when set; saveData and enableRefresh are
            // written as 0 when cleared.
            if ((options & PivotCacheDefinitionOptions.Invalid) != 0)
            {
                writer.WriteAttributeString("invalid", "1");
            }
            if ((options & PivotCacheDefinitionOptions.SaveData) == 0)
            {
                writer.WriteAttributeString("saveData", "0");
            }

            if ((options & PivotCacheDefinitionOptions.RefreshOnLoad) != 0)
            {
                writer.WriteAttributeString("refreshOnLoad", "1");
            }

            if ((options & PivotCacheDefinitionOptions.OptimizeMemory) != 0)
            {
                writer.WriteAttributeString("optimizeMemory", "1");
            }

            if ((options & PivotCacheDefinitionOptions.EnableRefresh) == 0)
            {
                writer.WriteAttributeString("enableRefresh", "0");
            }

            // refreshedBy and refreshedDate are always written, the date in XmlConvert's invariant
            // number form.
            writer.WriteAttributeString("refreshedBy", _refreshedBy);
            writer.WriteAttributeString("refreshedDate", XmlConvert.ToString(_refreshedDate));

            if ((options & PivotCacheDefinitionOptions.BackgroundQuery) != 0)
            {
                writer.WriteAttributeString("backgroundQuery", "1");
            }

            if (_missingItemsLimit != 0)
            {
                writer.WriteAttributeString("missingItemsLimit", _missingItemsLimit.ToString(invariantCultureInfo));
            }

            if (_createdVersion != 0)
            {
                writer.WriteAttributeString("createdVersion", _createdVersion.ToString(invariantCultureInfo));
            }

            if (_refreshedVersion != 0)
            {
                writer.WriteAttributeString("refreshedVersion", _refreshedVersion.ToString(invariantCultureInfo));
            }

            if (_minRefreshableVersion != 0)
            {
                writer.WriteAttributeString("minRefreshableVersion", _minRefreshableVersion.ToString(invariantCultureInfo));
            }

            // recordCount is the value read at import and is written unconditionally; it is not
            // recomputed from Records here.
            writer.WriteAttributeString("recordCount", _recordCount.ToString(invariantCultureInfo));

            if ((options & PivotCacheDefinitionOptions.UpgradeOnRefresh) != 0)
            {
                writer.WriteAttributeString("upgradeOnRefresh", "1");
            }

            if ((options & PivotCacheDefinitionOptions.TupleCache) != 0)
            {
                writer.WriteAttributeString("tupleCache", "1");
            }

            if ((options & PivotCacheDefinitionOptions.SupportSubquery) != 0)
            {
                writer.WriteAttributeString("supportSubquery", "1");
            }

            if ((options & PivotCacheDefinitionOptions.SupportAdvancedDrill) != 0)
            {
                writer.WriteAttributeString("supportAdvancedDrill", "1");
            }

            // Writes cacheSource and cacheFields, which precede the elements below in schema
            // order.
            Export(writer);

            // Hierarchies, calculated items and calculated members are each written under their
            // own wrapper element, and only when their count is above zero.
            int cacheHierarchyLength = _cacheHierarchyLength;
            if (cacheHierarchyLength > 0)
            {
                writer.WriteStartElement("cacheHierarchies");
                writer.WriteAttributeString("count", cacheHierarchyLength.ToString(invariantCultureInfo));
                for (int cacheHierarchyIndex = 0; cacheHierarchyIndex < cacheHierarchyLength; cacheHierarchyIndex++)
                {
                    _cacheHierarchies[cacheHierarchyIndex].Export(writer);
                }
                writer.WriteEndElement();
            }

            cacheHierarchyLength = _calculatedItems.Length;
            if (cacheHierarchyLength > 0)
            {
                writer.WriteStartElement("calculatedItems");
                writer.WriteAttributeString("count", cacheHierarchyLength.ToString(invariantCultureInfo));
                for (int itemIndex = 0; itemIndex < cacheHierarchyLength; itemIndex++)
                {
                    _calculatedItems._innerArray[itemIndex].Export(writer);
                }
                writer.WriteEndElement();
            }

            cacheHierarchyLength = _calculatedMemberLength;
            if (cacheHierarchyLength > 0)
            {
                writer.WriteStartElement("calculatedMembers");
                writer.WriteAttributeString("count", cacheHierarchyLength.ToString(invariantCultureInfo));
                for (int memberIndex = 0; memberIndex < cacheHierarchyLength; memberIndex++)
                {
                    _calculatedMembers[memberIndex].Export(writer);
                }
                writer.WriteEndElement();
            }

            // Written only when the import saw pivotIgnoreInvalidCache. It points at the same rId1
            // records relationship and repeats the uid generated above.
            if (_pivotIgnoreInvalidCache)
            {
                writer.WriteStartElement("extLst");
                writer.WriteStartElement("ext");
                writer.WriteAttributeString("uri", OpenXmlHelper.ToString(EXT_2022_PIVOT_RICH_DATA, true));
                writer.WriteAttributeString("xmlns", "xprd", null, "http://schemas.microsoft.com/office/spreadsheetml/2022/pivotRichData");
                writer.WriteStartElement("xprd", "richInfo", null);
                writer.WriteAttributeString("pivotCacheGuid", uid);
                writer.WriteAttributeString("pivotIgnoreInvalidCache", "1");
                writer.WriteAttributeString("r", "id", null, "rId1");
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();

            if (Records != null)
            {
                string recordPartFileName = context._exportedPivotCacheID.ToString(SpreadsheetHelper.InvariantCultureInfo);
                string pivotCacheRecordRelationshipID = "rId1";
                // Uses the same rId1 that the root's r:id attribute carries, so the definition
                // points at this records part.
                packagePart.CreateRelationship(
                    "pivotCacheRecords" + recordPartFileName + ".xml",
                    TargetMode.Internal,
                    "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheRecords",
                    pivotCacheRecordRelationshipID);

                // The file name uses the export context's cache counter.
                Uri recordsPartUri = new Uri("/xl/pivotCache/pivotCacheRecords" + recordPartFileName + ".xml",
                    UriKind.Relative);
                var recordsPart = packagePart.Package.CreatePart(
                    recordsPartUri,
                    "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheRecords+xml",
                    CompressionOption.Normal);
                // The writer is disposed by the using block once the records have been written
                // into the new part.
                using (var recordsWriter = PackagePartWriterBase.GetWriter(recordsPart))
                {
                    Records.Export(recordsWriter);
                }
            }
        }

        /// <summary>
        /// Writes only the source and fields; the caller writes the enclosing element and the later
        /// siblings. cacheFields is emitted even when its count is 0.
        /// </summary>
        internal void Export(XmlWriter writer)
        {
            // CT_PivotCacheDefinition
            //  CT_CacheSource(required)
            //  CT_CacheFields
            //  CT_CacheHierarchies
            //  CT_PCDKPIs
            //  CT_CalculatedItems
            //  CT_CalculatedMembers
            //  CT_Dimensions
            //  CT_MeasureGroups
            //  CT_Maps
            //  CT_ExtensionList


            if (_cacheSource != null)
            {
                // A null source, as ReadPivotCacheSource leaves for types it doesn't build, is
                // simply omitted.
                _cacheSource.Export(writer);
            }

            int fieldLength = _cacheFields.Length;
            writer.WriteStartElement("cacheFields");
            writer.WriteAttributeString("count", fieldLength.ToString(SpreadsheetHelper.InvariantCultureInfo));
            for (int fieldIndex = 0; fieldIndex < fieldLength; fieldIndex++)
            {
                _cacheFields._innerArray[fieldIndex].Export(writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads a cache definition element starting on its start tag. Attributes go into options
        /// and retained fields, then each child element is read in turn, and records come last from
        /// either the rich-data extension or the pivotCacheRecords relationship. A pinned char
        /// buffer lets the fast numeric parsers read attribute text by pointer, with
        /// ReadValueChunk's return value giving the length.
        /// </summary>
        [SecuritySafeCritical]
        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            // CT_PivotCacheDefinition
            //  CT_CacheSource(required)
            //  CT_CacheFields
            //  CT_CacheHierarchies
            //  CT_PCDKPIs
            //  CT_CalculatedItems
            //  CT_CalculatedMembers
            //  CT_Dimensions
            //  CT_MeasureGroups
            //  CT_Maps
            //  CT_ExtensionList

            var buffer = new char[0x7fff];
            // Starts from the defaults so that a missing saveData or enableRefresh attribute still
            // means on; each attribute present then sets or clears its own bit.
            var options = PivotCacheDefinitionOptions.SaveData | PivotCacheDefinitionOptions.EnableRefresh;

            // Captured before attribute navigation, because XmlReader reports IsEmptyElement as
            // false while positioned on an attribute.
            bool isEmptyElement = reader.IsEmptyElement;
            unsafe
            {
                // The buffer stays pinned for the whole import so its pointer can be passed to the
                // hierarchy, group and calculated item readers.
                fixed (char* characters = buffer)
                {
                    if (reader.MoveToFirstAttribute())
                    {
                        do
                        {
                            switch (reader.LocalName)
                            {
                                case "invalid":
                                    {
                                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                        {
                                            options |= PivotCacheDefinitionOptions.Invalid;
                                        }
                                        else
                                        {
                                            options &= ~PivotCacheDefinitionOptions.Invalid;
                                        }
                                    }
                                    break;
                                case "saveData":
                                    {
                                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                        {
                                            options |= PivotCacheDefinitionOptions.SaveData;
                                        }
                                        else
                                        {
                                            options &= ~PivotCacheDefinitionOptions.SaveData;
                                        }
                                    }
                                    break;
                                case "refreshOnLoad":
                                    {
                                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                        {
                                            options |= PivotCacheDefinitionOptions.RefreshOnLoad;
                                        }
                                        else
                                        {
                                            options &= ~PivotCacheDefinitionOptions.RefreshOnLoad;
                                        }
                                    }
                                    break;
                                case "optimizeMemory":
                                    {
                                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                        {
                                            options |= PivotCacheDefinitionOptions.OptimizeMemory;
                                        }
                                        else
                                        {
                                            options &= ~PivotCacheDefinitionOptions.OptimizeMemory;
                                        }
                                    }
                                    break;

                                case "enableRefresh":
                                    {
                                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                        {
                                            options |= PivotCacheDefinitionOptions.EnableRefresh;
                                        }
                                        else
                                        {
                                            options &= ~PivotCacheDefinitionOptions.EnableRefresh;
                                        }
                                    }
                                    break;

                                case "backgroundQuery":
                                    {
                                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                        {
                                            options |= PivotCacheDefinitionOptions.BackgroundQuery;
                                        }
                                        else
                                        {
                                            options &= ~PivotCacheDefinitionOptions.BackgroundQuery;
                                        }
                                    }
                                    break;
                                case "upgradeOnRefresh":
                                    {
                                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                        {
                                            options |= PivotCacheDefinitionOptions.UpgradeOnRefresh;
                                        }
                                        else
                                        {
                                            options &= ~PivotCacheDefinitionOptions.UpgradeOnRefresh;
                                        }
                                    }
                                    break;
                                case "tupleCache":
                                    {
                                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                        {
                                            options |= PivotCacheDefinitionOptions.TupleCache;
                                        }
                                        else
                                        {
                                            options &= ~PivotCacheDefinitionOptions.TupleCache;
                                        }
                                    }
                                    break;
                                case "supportSubquery":
                                    {
                                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                        {
                                            options |= PivotCacheDefinitionOptions.SupportSubquery;
                                        }
                                        else
                                        {
                                            options &= ~PivotCacheDefinitionOptions.SupportSubquery;
                                        }
                                    }
                                    break;
                                case "supportAdvancedDrill":
                                    {
                                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                        {
                                            options |= PivotCacheDefinitionOptions.SupportAdvancedDrill;
                                        }
                                        else
                                        {
                                            options &= ~PivotCacheDefinitionOptions.SupportAdvancedDrill;
                                        }
                                    }
                                    break;
                                case "refreshedBy":
                                    _refreshedBy = reader.Value;
                                    break;
                                case "refreshedDate":
                                    // ReadValueChunk copies the attribute text into buffer and
                                    // returns how many chars it copied; the parser reads that many
                                    // chars through the pinned pointer.
                                    _refreshedDate = Converter.ParseDoubleFast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                                    break;
                                case "missingItemsLimit":
                                    _missingItemsLimit = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                                    break;
                                case "createdVersion":
                                    // Version values are parsed as int and narrowed to sbyte to
                                    // match the stored fields.
                                    _createdVersion = (sbyte)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                                    break;
                                case "refreshedVersion":
                                    _refreshedVersion = (sbyte)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                                    break;
                                case "minRefreshableVersion":
                                    _minRefreshableVersion = (sbyte)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                                    break;
                                case "recordCount":
                                    _recordCount = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                                    break;
                            }
                        } while (reader.MoveToNextAttribute());
                    }
                    // Stored now and again after the extension list, which can add slicer and
                    // subquery flags to the same local options value.
                    _options = options;


                    if (!isEmptyElement)
                    {
                        // Each child reader consumes its own element, and the first non-element
                        // node, the closing tag, ends this loop.
                        while (reader.Read())
                        {
                            if (reader.NodeType != XmlNodeType.Element)
                            {
                                break;
                            }
                            switch (reader.LocalName)
                            {
                                case "cacheSource":
                                    _cacheSource = ReadPivotCacheSource(packagePart, reader);
                                    break;
                                case "cacheFields":
                                    {
                                        // Fields are numbered by their order in the file, which
                                        // keeps each field's position and FieldIndex equal.
                                        _cacheFields = new DynamicArray<PivotCacheField>(1);
                                        int count = 0;
                                        while (reader.Read())
                                        {
                                            if (reader.NodeType != XmlNodeType.Element)
                                            {
                                                break;
                                            }
                                            // Each imported field is a SpreadsheetPivotCacheField,
                                            // whatever the subclass of this cache.
                                            var field = new SpreadsheetPivotCacheField();
                                            field.Import(reader, context);
                                            field.FieldIndex = count++;
                                            _cacheFields.Add(field);
                                        }
                                    }
                                    break;
                                case "cacheHierarchies":
                                    {
                                        int count = 0;
                                        int size = 1;
                                        PivotCacheHierarchy[] cacheHierarchies = new PivotCacheHierarchy[size];
                                        while (reader.Read())
                                        {
                                            if (reader.NodeType != XmlNodeType.Element)
                                            {
                                                break;
                                            }
                                            // Capacity doubles through 1, 2, 4, 8 as hierarchies
                                            // arrive, and each struct slot is filled in place
                                            // through ref.
                                            if (count == size)
                                            {
                                                Array.Resize(ref cacheHierarchies, size <<= 1);
                                            }
                                            ReadPivotCacheHierarchy(reader, buffer, characters, context, ref cacheHierarchies[count++]);
                                        }
                                        _cacheHierarchies = cacheHierarchies;
                                        _cacheHierarchyLength = count;
                                    }
                                    break;
                                case "calculatedItems":
                                    {
                                        int size = reader.MoveToAttribute("count") ? Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff)) : 1;
                                        DynamicArray<PivotCalculatedItem> calculatedItems = new DynamicArray<PivotCalculatedItem>(0);
                                        while (reader.Read())
                                        {
                                            if (reader.NodeType != XmlNodeType.Element)
                                            {
                                                break;
                                            }
                                            var calculatedItem = ReadPivotCalculatedItem(reader, buffer, characters, context);
                                            calculatedItems.Add(calculatedItem);
                                        }
                                        _calculatedItems = calculatedItems;
                                    }
                                    break;
                                case "calculatedMembers":
                                    {
                                        int count = 0;
                                        int size = 1;
                                        PivotCalculatedMember[] calculatedMembers = new PivotCalculatedMember[size];
                                        while (reader.Read())
                                        {
                                            if (reader.NodeType != XmlNodeType.Element)
                                            {
                                                break;
                                            }
                                            if (count == size)
                                            {
                                                Array.Resize(ref calculatedMembers, size <<= 1);
                                            }
                                            ReadPivotCalculatedMember(reader, buffer, characters, context, ref calculatedMembers[count++]);
                                        }
                                        _calculatedMembers = calculatedMembers;
                                        _calculatedMemberLength = count;
                                    }
                                    break;
                                // These schema parts are skipped whole and are not stored.
                                case "kpis":
                                    OpenXmlHelper.IgnoreReadingElement(reader);

                                    break;
                                case "tupleCache":
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                                case "dimensions":
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                                case "measureGroups":
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                                case "maps":
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                                case "extLst":
                                    // Walks the ext children, matching each by its uri GUID. An
                                    // ext without a uri attribute is skipped along with its
                                    // content.
                                    if (!reader.IsEmptyElement)
                                    {
                                        isEmptyElement = false;
                                        while (reader.Read())
                                        {
                                            switch (reader.NodeType)
                                            {
                                                case XmlNodeType.Element:
                                                    isEmptyElement = reader.IsEmptyElement;
                                                    if (reader.MoveToAttribute("uri"))
                                                    {
                                                        reader.ReadValueChunk(buffer, 0, 0x7fff);
                                                        var guid = Converter.ParseGuid(buffer);
                                                        // The cache-definition extension keeps its flags on
                                                        // its inner element, so the reader steps onto the
                                                        // next node and reads the attributes from there.
                                                        if (guid == EXT_PIVOT_CACHE_DEFINITION)
                                                        {
                                                            reader.Read();
                                                            isEmptyElement = reader.IsEmptyElement;
                                                            if (reader.MoveToFirstAttribute())
                                                            {
                                                                do
                                                                {
                                                                    switch (reader.LocalName)
                                                                    {
                                                                        case "slicerData":
                                                                            if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                                                            {
                                                                                options |= PivotCacheDefinitionOptions.SlicerData;
                                                                            }
                                                                            else
                                                                            {
                                                                                options &= ~PivotCacheDefinitionOptions.SlicerData;
                                                                            }
                                                                            break;
                                                                        case "supportSubqueryNonVisual":
                                                                            if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                                                            {
                                                                                options |= PivotCacheDefinitionOptions.SupportSubqueryNonVisual;
                                                                            }
                                                                            else
                                                                            {
                                                                                options &= ~PivotCacheDefinitionOptions.SupportSubqueryNonVisual;
                                                                            }
                                                                            break;
                                                                        case "supportSubqueryCalcMem":
                                                                            if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                                                            {
                                                                                options |= PivotCacheDefinitionOptions.SupportSubqueryCalcMem;
                                                                            }
                                                                            else
                                                                            {
                                                                                options &= ~PivotCacheDefinitionOptions.SupportSubqueryCalcMem;
                                                                            }
                                                                            break;
                                                                        case "supportAddCalcMems":
                                                                            if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                                                                            {
                                                                                options |= PivotCacheDefinitionOptions.SupportAddCalcMems;
                                                                            }
                                                                            else
                                                                            {
                                                                                options &= ~PivotCacheDefinitionOptions.SupportAddCalcMems;
                                                                            }
                                                                            break;
                                                                        case "pivotCacheId":
                                                                            // pivotCacheId uses the unsigned parser because the
                                                                            // field is a uint.
                                                                            _pivotCacheId = Converter.ParseUInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                                                                            break;
                                                                    }
                                                                } while (reader.MoveToNextAttribute());
                                                                // Stored again because these flags were applied
                                                                // after _options was first assigned.
                                                                _options = options;
                                                            }

                                                            // isEmptyElement now refers to the inner element; a
                                                            // non-empty one is skipped so the walk resumes after
                                                            // it.
                                                            if (!isEmptyElement)
                                                            {
                                                                OpenXmlHelper.IgnoreReadingElement(reader);
                                                            }
                                                        }
                                                        else if (guid == EXT_2022_PIVOT_RICH_DATA)
                                                        {
                                                            (PivotCacheRecords records, bool staleData) = ReadPivotRichData(packagePart, context, reader);
                                                            // Records from the rich-data extension are kept
                                                            // together with its pivotIgnoreInvalidCache flag.
                                                            // The flag decides below whether the ordinary
                                                            // records relationship is still read, and it makes
                                                            // Export write the extension back.
                                                            _cacheRecords = records;
                                                            _pivotIgnoreInvalidCache = staleData;
                                                        }
                                                    }
                                                    else if (!isEmptyElement)
                                                    {
                                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                                    }
                                                    // Keeps reading ext nodes; only the extLst end tag
                                                    // stops this inner loop.
                                                    continue;
                                                case XmlNodeType.EndElement:
                                                    if (reader.LocalName == "extLst")
                                                    {
                                                        break;
                                                    }
                                                    continue;
                                                default:
                                                    continue;
                                            }
                                            // Reached only from the extLst end tag. Leaving here
                                            // lets the outer child loop continue with the next
                                            // sibling.
                                            break;
                                        }
                                    }
                                    break;
                                default:
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                            }
                        }

                        // The records relationship is read unless the rich-data extension already
                        // supplied records and flagged them with pivotIgnoreInvalidCache. When the
                        // flag is false, records from the relationship replace any that the
                        // extension loaded.
                        if (_cacheRecords == null || !_pivotIgnoreInvalidCache)
                        {
                            foreach (PackageRelationship relationship in packagePart.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheRecords"))
                            {
                                PackagePart recordsPackagePart = PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, relationship);
                                PackagePartReader<PivotCacheRecords> reader2 = context._xlsxReader.GetPackagePartReader<PivotCacheRecords>();
                                _cacheRecords = reader2.Load(recordsPackagePart, context, null);
                                // Only the first relationship of this type is used.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the children of the rich-data ext element up to its end tag. A richInfo id
        /// attribute names a relationship whose target part is loaded as records, and
        /// pivotIgnoreInvalidCache is read as a boolean; other children are skipped. Returns null
        /// records and false when richInfo is absent.
        /// </summary>
        private (PivotCacheRecords, bool) ReadPivotRichData(PackagePart packagePart, ImportContext context, XmlReader reader)
        {
            PivotCacheRecords cacheRecords = null;
            bool staleData = false;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.LocalName == "richInfo")
                        {
                            bool isEmptyElement = reader.IsEmptyElement;
                            if (reader.MoveToFirstAttribute())
                            {
                                do
                                {
                                    switch (reader.LocalName)
                                    {
                                        case "id":
                                            // The id is a relationship id on this definition part.
                                            // It is resolved to the records part and loaded with
                                            // the workbook reader's records loader.
                                            PackagePart recordsPackagePart = PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, reader.Value);
                                            PackagePartReader<PivotCacheRecords> packagePartReader = context._xlsxReader.GetPackagePartReader<PivotCacheRecords>();
                                            cacheRecords = packagePartReader.Load(recordsPackagePart, context, null);
                                            break;

                                        case "pivotIgnoreInvalidCache":
                                            staleData = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                            break;
                                    }
                                }
                                while (reader.MoveToNextAttribute());
                            }

                            if (!isEmptyElement)
                            {
                                OpenXmlHelper.IgnoreReadingElement(reader);
                            }
                        }
                        else
                        {
                            OpenXmlHelper.IgnoreReadingElement(reader);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // The first end tag met is the ext element's own, because richInfo and
                        // other children are consumed whole. The reader is left on it for the
                        // caller.
                        return (cacheRecords, staleData);
                    default:
                        continue;
                }
            }

            return (cacheRecords, staleData);
        }

        /// <summary>
        /// Builds a cache source from a cacheSource element. Only type values starting with 'w'
        /// create a WorksheetPivotCacheSource; other types leave it null. The first child whose
        /// name fits the created source's type is imported and returned. If none fits, or no source
        /// was created, the rest of the element is skipped and null is returned.
        /// </summary>
        private PivotCacheSource ReadPivotCacheSource(PackagePart packagePart, XmlReader reader)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            uint connectionId = 0;
            SpreadsheetPivotCacheSource pivotCacheSource = null;

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "connectionId":
                            connectionId = uint.Parse(reader.Value);
                            break;
                        case "type":
                            // Only the first character of type is compared, so worksheet selects
                            // the worksheet source.
                            switch (reader.Value[0])
                            {
                                case 'c':
                                    break;
                                case 'e':
                                    break;
                                case 'w':
                                    pivotCacheSource = new WorksheetPivotCacheSource();
                                    break;
                            }
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }

            if (!isEmptyElement)
            {
                if (pivotCacheSource != null)
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            break;
                        }

                        switch (reader.LocalName)
                        {
                            case "consolidation":
                                if (pivotCacheSource.Type == PivotCacheSourceType.Consolidation)
                                {
                                    pivotCacheSource.Import(packagePart, reader);
                                    reader.Read();
                                    return pivotCacheSource;
                                }
                                break;
                            case "worksheetSource":
                                if (pivotCacheSource.Type == PivotCacheSourceType.Worksheet)
                                {
                                    pivotCacheSource.Import(packagePart, reader);
                                    reader.Read();
                                    return pivotCacheSource;
                                }
                                break;
                        }
                    }
                }

                OpenXmlHelper.IgnoreReadingElement(reader);
                pivotCacheSource = null;
            }
            return pivotCacheSource;
        }

        /// <summary>
        /// Fills one hierarchy struct in the caller's array through ref, from its attributes and
        /// its fieldsUsage and groupLevels children; other children are skipped.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe void ReadPivotCacheHierarchy(XmlReader reader, char[] buffer, char* characters, ImportContext context, ref PivotCacheHierarchy pivotCacheHierarchy)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "uniqueName":
                            pivotCacheHierarchy._uniqueName = reader.Value;
                            break;
                        case "caption":
                            pivotCacheHierarchy._caption = reader.Value;
                            break;
                        case "measure":
                            pivotCacheHierarchy._measure = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "set":
                            pivotCacheHierarchy._set = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "parentSet":
                            pivotCacheHierarchy._parentSet = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                            break;
                        case "iconSet":
                            pivotCacheHierarchy._iconSet = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                            break;
                        case "attribute":
                            pivotCacheHierarchy._attribute = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "time":
                            pivotCacheHierarchy._time = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "keyAttribute":
                            pivotCacheHierarchy._keyAttribute = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "defaultMemberUniqueName":
                            pivotCacheHierarchy._defaultMemberUniqueName = reader.Value;
                            break;
                        case "allUniqueName":
                            pivotCacheHierarchy._allUniqueName = reader.Value;
                            break;
                        case "allCaption":
                            pivotCacheHierarchy._allCaption = reader.Value;
                            break;
                        case "dimensionUniqueName":
                            pivotCacheHierarchy._dimensionUniqueName = reader.Value;
                            break;
                        case "displayFolder":
                            pivotCacheHierarchy._displayFolder = reader.Value;
                            break;
                        case "measureGroup":
                            pivotCacheHierarchy._measureGroup = reader.Value;
                            break;
                        case "measures":
                            pivotCacheHierarchy._measures = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "count":
                            pivotCacheHierarchy._levelsCount = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                            break;
                        case "oneField":
                            pivotCacheHierarchy._oneField = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "memberValueDatatype":
                            pivotCacheHierarchy._memberValueDatatype = (ushort)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                            break;
                        case "unbalanced":
                            pivotCacheHierarchy._unbalanced = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "unbalancedGroup":
                            pivotCacheHierarchy._unbalancedGroup = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "hidden":
                            pivotCacheHierarchy._hidden = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }

            if (!isEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        break;
                    }

                    switch (reader.LocalName)
                    {
                        // Usage entries grow from capacity 2 by doubling. Each entry's x attribute
                        // is one integer, and only the first count entries are meaningful.
                        case "fieldsUsage":
                            {
                                isEmptyElement = reader.IsEmptyElement;
                                int count = 0;
                                int size = 2;
                                if (!isEmptyElement)
                                {
                                    int[] fieldUsages = new int[size];
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType != XmlNodeType.Element)
                                        {
                                            break;
                                        }

                                        if (count == size)
                                        {
                                            Array.Resize(ref fieldUsages, size <<= 1);
                                        }

                                        isEmptyElement = reader.IsEmptyElement;
                                        reader.MoveToAttribute("x");
                                        fieldUsages[count++] = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                                        // A non-empty fieldUsage element is stepped over by one
                                        // extra read, which expects its end tag to come right
                                        // after it.
                                        if (!isEmptyElement)
                                        {
                                            reader.Read();
                                        }
                                    }
                                    pivotCacheHierarchy._fieldsUsage = fieldUsages;
                                    pivotCacheHierarchy._fieldsUsageLength = count;
                                }
                            }
                            break;
                        case "groupLevels":
                            {
                                isEmptyElement = reader.IsEmptyElement;
                                int count = 0;
                                int size = 2;
                                if (!isEmptyElement)
                                {
                                    PivotGroupLevel[] groupLevels = new PivotGroupLevel[size];
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType != XmlNodeType.Element)
                                        {
                                            break;
                                        }

                                        if (count == size)
                                        {
                                            Array.Resize(ref groupLevels, size <<= 1);
                                        }
                                        ReadPivotGroupLevel(reader, buffer, characters, ref groupLevels[count++]);
                                    }

                                    pivotCacheHierarchy._groupLevels = groupLevels;
                                    pivotCacheHierarchy._groupLevelLength = count;
                                }
                            }
                            break;
                        default:
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills one group level struct from its attributes and its groups child, where each group
        /// is read by ReadPivotGroup; other children are skipped.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe void ReadPivotGroupLevel(XmlReader reader, char[] buffer, char* characters, ref PivotGroupLevel pivotGroupLevel)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "uniqueName":
                            pivotGroupLevel._uniqueName = reader.Value;
                            break;
                        case "caption":
                            pivotGroupLevel._caption = reader.Value;
                            break;
                        case "user":
                            pivotGroupLevel._user = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "customRollUp":
                            pivotGroupLevel._customRollUp = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }

            if (!isEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        break;
                    }

                    if (reader.LocalName == "groups")
                    {
                        isEmptyElement = reader.IsEmptyElement;
                        int count = 0;
                        int size = 2;
                        if (!isEmptyElement)
                        {
                            PivotGroup[] groups = new PivotGroup[size];
                            while (reader.Read())
                            {
                                if (reader.NodeType != XmlNodeType.Element)
                                {
                                    break;
                                }

                                if (count == size)
                                {
                                    Array.Resize(ref groups, size <<= 1);
                                }
                                ReadPivotGroup(reader, buffer, characters, ref groups[count++]);
                            }

                            pivotGroupLevel._groups = groups;
                            pivotGroupLevel._groupLength = count;
                        }
                    }
                    else
                    {
                        OpenXmlHelper.IgnoreReadingElement(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Reads one group and its groupMembers list. Each member's uniqueName and group flag are
        /// written straight into the slot at count.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe void ReadPivotGroup(XmlReader reader, char[] buffer, char* characters, ref PivotGroup pivotGroup)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "name":
                            pivotGroup._name = reader.Value;
                            break;
                        case "uniqueName":
                            pivotGroup._uniqueName = reader.Value;
                            break;
                        case "caption":
                            pivotGroup._caption = reader.Value;
                            break;
                        case "uniqueParent":
                            pivotGroup._uniqueParent = reader.Value;
                            break;
                        case "id":
                            pivotGroup._id = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }

            if (!isEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        break;
                    }

                    if (reader.LocalName == "groupMembers")
                    {
                        isEmptyElement = reader.IsEmptyElement;
                        int count = 0;
                        int size = 2;
                        if (!isEmptyElement)
                        {
                            PivotGroupMember[] groupMembers = new PivotGroupMember[size];
                            while (reader.Read())
                            {
                                if (reader.NodeType != XmlNodeType.Element)
                                {
                                    break;
                                }

                                if (count == size)
                                {
                                    Array.Resize(ref groupMembers, size <<= 1);
                                }

                                isEmptyElement = reader.IsEmptyElement;
                                if (reader.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        switch (reader.LocalName)
                                        {
                                            case "uniqueName":
                                                groupMembers[count]._uniqueName = reader.Value;
                                                break;
                                            case "group":
                                                groupMembers[count]._group = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                                break;
                                        }
                                    } while (reader.MoveToNextAttribute());
                                }

                                if (!isEmptyElement)
                                {
                                    reader.Read();
                                }
                                // count is advanced only after the member's attributes are stored
                                // in its slot.
                                count++;
                            }

                            pivotGroup._groupMembers = groupMembers;
                            pivotGroup._groupMemberLength = count;
                        }
                    }
                    else
                    {
                        OpenXmlHelper.IgnoreReadingElement(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a calculated item from its field and formula attributes and its pivotArea child,
        /// which is read with the shared pinned buffer. A later pivotArea child overwrites an
        /// earlier one.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe PivotCalculatedItem ReadPivotCalculatedItem(XmlReader reader, char[] buffer, char* characters, ImportContext context)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            PivotCalculatedItem pivotCalculatedItem = new PivotCalculatedItem();
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "field":
                            // The field attribute is the cache field position that this calculated
                            // item belongs to.
                            pivotCalculatedItem.Field = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                            break;
                        case "formula":
                            pivotCalculatedItem._formula = reader.Value;
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }

            if (!isEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        break;
                    }

                    if (reader.LocalName == "pivotArea")
                    {
                        PivotArea pivotArea = new PivotArea();
                        pivotArea.Import(reader, buffer, characters);
                        pivotCalculatedItem._pivotArea = pivotArea;
                    }
                    else
                    {
                        OpenXmlHelper.IgnoreReadingElement(reader);
                    }
                }
            }

            return pivotCalculatedItem;
        }

        /// <summary>
        /// Only the attributes of a calculated member are kept; all of its children are skipped.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe void ReadPivotCalculatedMember(XmlReader reader, char[] buffer, char* characters, ImportContext context, ref PivotCalculatedMember pivotCalculatedMember)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "name":
                            pivotCalculatedMember._name = reader.Value;
                            break;
                        case "mdx":
                            pivotCalculatedMember._mdx = reader.Value;
                            break;
                        case "memberName":
                            pivotCalculatedMember._memberName = reader.Value;
                            break;
                        case "hierarchy":
                            pivotCalculatedMember._hierarchy = reader.Value;
                            break;
                        case "parent":
                            pivotCalculatedMember._parent = reader.Value;
                            break;
                        case "solveOrder":
                            pivotCalculatedMember._solveOrder = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 0x7fff));
                            break;
                        case "set":
                            pivotCalculatedMember._set = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }

            if (!isEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        break;
                    }

                    OpenXmlHelper.IgnoreReadingElement(reader);
                }
            }
        }

        /// <summary>
        /// True once records exist, whether they were imported or loaded from the source.
        /// </summary>
        internal bool IsAvailable() => Records != null;

        /// <summary>
        /// Evaluates a calculated field over the records listed in the first intersectedCount
        /// entries of intersectedIndexes. The context's current error is saved and restored so a
        /// failure here doesn't carry into the caller's evaluation, and AllocValue is paired with
        /// DeallocValue. An error becomes an error PivotValue; otherwise the result is converted
        /// from the engine value. Needs the engine and context made by AddPivotTable.
        /// </summary>
        internal PivotValue GetCalculatedFieldValue(PivotCacheField cacheField, int[] intersectedIndexes, int intersectedCount, ICalculatedFieldCalculationContext calculatedFieldCalculationContext = null)
        {
            PivotTableEvaluationContext context = _evaluationContext;
            PivotTableFormulaEngine formulaEngine = _formulaEngine;

            CalcError oldError = context.Error;
            context.EnterCalculatedFieldContext(cacheField.FieldIndex, intersectedIndexes, intersectedCount, calculatedFieldCalculationContext);

            // The field caches its parsed expression; ClearExpression during index remapping
            // forces a new parse against the new positions.
            Expression expression = cacheField.GetExpression(formulaEngine);
            Value value = context.AllocValue();
            expression.EvaluateCore(context, value, false);

            PivotValue pivotValue;
            if (context.Error != CalcError.None)
            {
                pivotValue = new PivotValue(context.Error);
            }
            else
            {
                pivotValue = PivotValue.FromCalculatedValue(value);
            }

            context._calcError = oldError;
            context.DeallocValue();
            context.ExitCalculatedFieldContext();

            return pivotValue;
        }


        /// <summary>
        /// Turns the owner-relative item position into a cache item index, honoring IsOriginalItem.
        /// It then evaluates using the item's own calculated-item index and intersect bitmap.
        /// </summary>
        internal PivotValue GetCalculatedItemValueCore(CalculatedItemData calculatedItemData, ConsolidationFunction function)
        {
            int itemIndex = calculatedItemData.CalculatedItemParent.GetCacheItemIndex(calculatedItemData.ItemIndex, calculatedItemData.IsOriginalItem);
            return GetCalculatedItemValue(function, calculatedItemData.CalculatedField, itemIndex, calculatedItemData.CalculatedItemParent, calculatedItemData.CalculatedItemIndex, calculatedItemData.IntersectIndexBitmap);
        }

        /// <summary>
        /// Returns the value of one cache item of cacheField. For a group field, the result is the
        /// sum of the base items mapped to that group item; e.g. mapping [0, 1, 0] and group item 0
        /// sum base items 0 and 2. Otherwise, when the item is a calculated item (given by index or
        /// found by TryGetCalculatedItemIndex), its formula is evaluated. Anything else returns
        /// Empty, including a group with no numeric members or no mapping.
        /// </summary>
        internal PivotValue GetCalculatedItemValue(ConsolidationFunction function, PivotCacheField cacheField, int cacheItemIndex, ICalculatedItemOwner calculatedItemParent, int calculatedItemIndex, DynamicArray<int> intersectWithIndexBitmap)
        {
            //For group data field, calculate all the values belong to the group to get final value
            if (cacheField.IsGroupField)
            {
                var groupMapping = cacheField.GetMappingIndexes();
                if (groupMapping != null)
                {
                    double val = 0;
                    bool hasInternalNumbers = false;
                    int baseIndex = cacheField.BaseField;
                    PivotCacheField baseField = this[baseIndex];
                    // Resolved on the first matching base item and reused for the rest.
                    ICalculatedItemOwner baseFieldParent = null;
                    var context = _evaluationContext;
                    // Each matching base item is evaluated in its own calculated item context,
                    // recursing with index -1 so that a base item which is itself calculated gets
                    // looked up. The first error returned ends the sum, and non-numeric values are
                    // left out.
                    for (int i = 0; i < groupMapping.Length; i++)
                    {
                        if (groupMapping[i] == cacheItemIndex)
                        {
                            context.EnterCalculatedItemContext(baseFieldParent ?? (baseFieldParent = calculatedItemParent.GetCalculatedItemOwner(baseIndex)), baseField, i);
                            var calculatedItemValue = GetCalculatedItemValue(function, baseField, i, calculatedItemParent.GetCalculatedItemOwner(cacheField.BaseField), -1, intersectWithIndexBitmap);
                            context.ExitCalculatedItemContext();
                            switch (calculatedItemValue.Type)
                            {
                                case PivotValueType.Error:
                                    return calculatedItemValue;
                                case PivotValueType.Number:
                                    val += calculatedItemValue.Number;
                                    hasInternalNumbers = true;
                                    break;
                            }
                        }
                    }

                    if (hasInternalNumbers)
                    {
                        return new PivotValue(val);
                    }
                }
            }
            else if (calculatedItemIndex >= 0 || cacheField.TryGetCalculatedItemIndex(this, cacheItemIndex, out calculatedItemIndex))
            {
                PivotTableEvaluationContext context = _evaluationContext;
                PivotTableFormulaEngine formulaEngine = _formulaEngine;

                // Uses the same error save and restore and value pairing as
                // GetCalculatedFieldValue, but this path enters and exits no context itself.
                // calculatedItemIndex indexes the cache-wide calculated item list, not the field's
                // items.
                CalcError oldError = context.Error;
                PivotCalculatedItem calculatedItem = _calculatedItems._innerArray[calculatedItemIndex];
                Expression expression = calculatedItem.GetExpression(formulaEngine);
                Value value = context.AllocValue();
                expression.EvaluateCore(context, value, false);

                PivotValue pivotValue;
                if (context.Error != CalcError.None)
                {
                    pivotValue = new PivotValue(context.Error);
                }
                else
                {
                    pivotValue = PivotValue.FromCalculatedValue(value);
                }

                context._calcError = oldError;
                context.DeallocValue();
                return pivotValue;
            }

            return PivotValue.Empty;
        }

        /// <summary>
        /// Evaluates a cell where row and/or column calculated items meet. After ResolveOrder,
        /// rowCalculatedItemData holds whichever item has the higher calculated item index, and
        /// that item decides the value. A calculated data field is evaluated over that item's
        /// intersect bitmap, or over an empty set when neither side is given; otherwise the chosen
        /// item's value is computed. The context entered here is exited before returning.
        /// </summary>
        internal PivotValue GetCalculatedItemValue(CalculatedItemData rowCalculatedItemData, CalculatedItemData columnCalculatedItemData, PivotDataField dataField, ConsolidationFunction function)
        {
            var context = _evaluationContext;
            CalculatedItemData.ResolveOrder(ref rowCalculatedItemData, ref columnCalculatedItemData);
            context.EnterCalculatedItemContext(dataField.DataFieldIndex, function, rowCalculatedItemData, columnCalculatedItemData);
            (var cacheField, var pivotFieldIndex) = PivotTableHelper.GetCacheFieldFromDataField(this, dataField.DataFieldIndex);

            PivotValue resultValue;
            if (cacheField.IsCalculatedField)
            {
                // Without calculated item data this is a default array, which passes size 0 to the
                // evaluation.
                var calculatedFieldIntersectBitmap = rowCalculatedItemData?.IntersectIndexBitmap ?? default;
                resultValue = GetCalculatedFieldValue(cacheField, calculatedFieldIntersectBitmap._innerArray, calculatedFieldIntersectBitmap._size);
            }
            else if (rowCalculatedItemData != null)
            {
                if (columnCalculatedItemData != null)
                {
                    resultValue = GetCalculatedItemValueCore(rowCalculatedItemData, function);
                }
                else
                {
                    resultValue = GetCalculatedItemValueCore(rowCalculatedItemData, function);
                }
            }
            else
            {
                resultValue = PivotValue.Empty;
            }

            context.ExitCalculatedItemContext();

            return resultValue;
        }

        internal int GetPivotCalculatedItemIndex(PivotCalculatedItem calculatedItem)
        {
            return _calculatedItems.IndexOf(calculatedItem);
        }

        /// <summary>
        /// Returns the first calculated item whose IsMatch accepts this field's index and the cache
        /// item index, or -1. List order decides between several matches.
        /// </summary>
        internal int GetPivotCalculatedItemIndex(PivotCacheField cacheField, int cacheItemIndex)
        {
            int calculateItemLength = _calculatedItems.Length;
            if (calculateItemLength > 0)
            {
                int fieldIndex = cacheField.FieldIndex;
                for (int i = 0; i < calculateItemLength; i++)
                {
                    PivotCalculatedItem item = _calculatedItems._innerArray[i];
                    if (item.IsMatch(fieldIndex, cacheItemIndex))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        internal PivotCalculatedItem GetPivotCalculatedItem(int index)
        {
            return _calculatedItems._innerArray[index];
        }

        /// <summary>
        /// Finds a calculated item by item name. For each reference with item indexes, its first
        /// index is compared with the referenced field's index of name. The first calculated item
        /// with any matching reference is returned; null when none matches.
        /// </summary>
        internal PivotCalculatedItem GetPivotCalculatedItem(string name)
        {
            PivotCalculatedItem[] items = _calculatedItems._innerArray;
            for (int i = 0, count = _calculatedItems.Length; i < count; i++)
            {
                PivotCalculatedItem item = items[i];
                PivotArea pivotArea = item._pivotArea;
                for (int j = 0, referenceLength = pivotArea.ReferenceLength; j < referenceLength; j++)
                {
                    PivotAreaReference reference = pivotArea.GetReference(j);
                    if (reference._itemIndexes.Length > 0)
                    {
                        PivotCacheField cacheField = this[reference._field];
                        if (reference._itemIndexes._innerArray[0] == cacheField.IndexOfItem(name))
                        {
                            return item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a field name that is not yet used, compared case-insensitively. It tries
        /// prefixName alone first when tryWithoutSuffix is set, then prefixName2, prefixName3 and
        /// so on. Example: with fields Field and FIELD2 and prefix Field tried bare, Field and
        /// Field2 are taken, so the result is Field3.
        /// </summary>
        internal string GeneratePivotCacheFieldName(string prefixName, bool tryWithoutSuffix)
        {
            int numberSuffix = 2;
            string sourceName;
            while (true)
            {
                sourceName = tryWithoutSuffix ? prefixName : prefixName + numberSuffix.ToString(SpreadsheetHelper.InvariantCultureInfo);
                bool repeatFlag = false;
                for (int fieldIndex = 0, size = FieldCount; fieldIndex < size; fieldIndex++)
                {
                    if (string.Equals(this[fieldIndex].Name, sourceName, StringComparison.OrdinalIgnoreCase))
                    {
                        repeatFlag = true;
                        break;
                    }
                }

                if (!repeatFlag)
                {
                    break;
                }

                if (tryWithoutSuffix)
                {
                    tryWithoutSuffix = false;
                }
                else
                {
                    numberSuffix++;
                }
            }

            return sourceName;
        }
        #endregion Methods

        #endregion Internal Members

        #region Grouping

        /// <summary>
        /// Builds the labels of a numeric grouping. They are a leading "&lt;start" bucket (or a
        /// label that also takes blanks), one "low-high" label per interval step from startVal
        /// until endVal is reached, and a trailing "&gt;last" bucket. intervalVal returns the step
        /// actually used. Example with integer data, start 0, end 20 and interval 10: &lt;0, 0-9,
        /// 10-20, &gt;20.
        /// </summary>
        internal static PivotValue[] GenerateGroupNumberItems(PivotCacheDefinition pivotCache,
            int baseFieldIndex, bool isAutoStart, bool isAutoEnd, double startVal, double endVal, double absMaxVal,
            out double intervalVal, double? interval)
        {
            PivotCacheField baseField = pivotCache[baseFieldIndex];

            // Without a positive interval, the step is a power of ten one order below the
            // magnitude of absMaxVal. 250 gives 10^floor(2.398-1) = 10. Values up to 1 skip the
            // minus one, so 0.5 gives 10^floor(-0.301) = 0.1 and 1 gives 1.
            if (interval.HasValue == false || interval.Value <= 0)
            {
                intervalVal = Math.Pow(10, Math.Floor(absMaxVal > 1 ? Math.Log10(absMaxVal) - 1 : Math.Log10(absMaxVal)));
            }
            else
            {
                intervalVal = interval.Value;
            }

            // When the field has blanks, the first bucket also takes them. With an automatic start
            // it is labeled by the shared empty-value string; otherwise it is "<start" followed by
            // the localized or-empty text.
            bool hasEmptyValue = baseField.GetPivotSharedItemsAttributes(pivotCache, PivotSharedItemsAttributes.ContainsBlank);
            var resultValues = new DynamicArray<PivotValue>(0);
            if (hasEmptyValue)
            {
                resultValues.Add(new PivotValue(isAutoStart ? PivotTableCustomFilter.EMPTY_VALUE_STRING : "<" + startVal.ToString(SpreadsheetHelper.InvariantCultureInfo) + Localizer.ResourceStrings.GetLocalizedText("PivotValueType.OrEmpty.Text", null)));
            }
            else
            {
                resultValues.Add(new PivotValue("<" + startVal.ToString(SpreadsheetHelper.InvariantCultureInfo)));
            }

            double keyVal = startVal;

            bool noFilter;
            // Each step is rounded to the largest number of fraction digits among start, end and
            // step, so repeated addition of steps like 0.1 doesn't drift to values such as
            // 0.30000000000000004.
            int fractionLength = Math.Max(Grisu.GetFractionDigits(startVal, false, out noFilter), Math.Max(Grisu.GetFractionDigits(endVal, false, out noFilter), Grisu.GetFractionDigits(intervalVal, false, out noFilter)));
            // Integer data with no fractions gets closed ranges, whose upper bound is the next key
            // minus 1, e.g. 1-10, 11-20. A bucket that lands exactly on endVal keeps endVal as its
            // top.
            bool getClosedRange = fractionLength == 0 && baseField.GetPivotSharedItemsAttributes(pivotCache, PivotSharedItemsAttributes.ContainsInteger);
            //Create normal items (item1-item2)
            do
            {
                string keyStr = keyVal.ToString(SpreadsheetHelper.InvariantCultureInfo);
                keyVal = Math.Round(keyVal + intervalVal, fractionLength, MidpointRounding.AwayFromZero);
                // Example: start 1, end 30, step 10 on integers gives 1-10, 11-20, then 21-30 from
                // 31-1. The loop stops with keyVal 31, so the final label is >31.
                double upperVal = keyVal == endVal ? endVal : (getClosedRange ? keyVal - 1 : keyVal);
                resultValues.Add(new PivotValue(keyStr + "-" + upperVal.ToString(SpreadsheetHelper.InvariantCultureInfo)));
            }
            while (keyVal < endVal);

            //Create last item (>item2)
            resultValues.Add(new PivotValue(">" + keyVal.ToString(SpreadsheetHelper.InvariantCultureInfo)));
            return resultValues.ToArray();
        }

        /// <summary>
        /// Builds the labels, then attaches a numeric group to the base field with the interval
        /// actually used, which may be the computed default.
        /// </summary>
        internal void GroupNumberField(int baseFieldIndex, bool isAutoStart, bool isAutoEnd, double startVal, double endVal, double absMaxVal, double? interval)
        {
            PivotCacheField baseField = this[baseFieldIndex];
            PivotValue[] groupItems = GenerateGroupNumberItems(this, baseFieldIndex, isAutoStart, isAutoEnd, startVal, endVal, absMaxVal, out var intervalVal, interval);
            baseField.AddFieldGroup(new PivotFieldGroup(baseField.FieldIndex, startVal, endVal, isAutoStart, isAutoEnd, intervalVal, groupItems));
        }

        /// <summary>
        /// Ungrouping a group field just clears it and rebuilds the tables' items with sorting.
        /// Ungrouping a database field clears it and removes every group field based on it,
        /// scanning from the end because each removal shifts the later positions. When the field's
        /// ShowAll attribute is set, each table where the field is hidden shows it in place of the
        /// removed group field.
        /// </summary>
        internal void UngroupDatabaseField(PivotCacheField cacheField)
        {
            if (cacheField.IsGroupField)
            {
                cacheField.ClearFieldGroup();
                RebuildTablesFieldItems(cacheField, true);
            }
            else
            {
                cacheField.ClearFieldGroup();
                var fieldIndex = cacheField.FieldIndex;
                if (fieldIndex >= 0)
                {
                    var isShowing = cacheField.GetPivotSharedItemsAttributes(this, PivotSharedItemsAttributes.ShowAll);
                    int cacheFieldSize = _cacheFields.Length;
                    for (int cacheFieldIndex = cacheFieldSize - 1; cacheFieldIndex >= 0; cacheFieldIndex--)
                    {
                        PivotCacheField preparedToRemoveField = _cacheFields._innerArray[cacheFieldIndex];
                        if (preparedToRemoveField.IsGroupField && preparedToRemoveField.BaseField == fieldIndex)
                        {
                            RemoveCacheField(cacheFieldIndex, isShowing ? fieldIndex : -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the field at fieldIndex and renumbers the fields after it. ParentField links
        /// pointing above the removed position move down by one, and calculated fields drop their
        /// cached expressions because positions changed. Each table removes the matching pivot
        /// field; if showField is non-negative and hidden in that table, it takes the removed
        /// field's orientation and position.
        /// </summary>
        internal void RemoveCacheField(int fieldIndex, int showField)
        {
            _cacheFields.RemoveAt(fieldIndex);
            for (int i = 0, count = FieldCount; i < count; i++)
            {
                PivotCacheField cacheField = _cacheFields._innerArray[i];
                if (i >= fieldIndex)
                {
                    // Fields from the removed position onward moved down one slot, so FieldIndex
                    // is reset to match the new position.
                    cacheField.FieldIndex = i;
                }

                var oldParent = cacheField.ParentField;
                if (oldParent > fieldIndex)
                {
                    cacheField.ParentField = oldParent - 1;
                }

                if (cacheField.IsCalculatedField)
                {
                    cacheField.ClearExpression();
                }
            }

            for (int i = 0, count = Count; i < count; i++)
            {
                var pivotTable = GetPivotTable(i);
                (var orientation, var position) = pivotTable.RemovePivotField(fieldIndex);
                // RemovePivotField reports where the removed field sat, and that is where
                // showField is placed.
                if (showField >= 0 && pivotTable.GetField(showField).Orientation == PivotFieldOrientation.Hidden)
                {
                    pivotTable.ShowField(showField, orientation, position);
                }
            }
        }

        /// <summary>
        /// Calculated fields may only go to the data area, so they get no row, column or page drag
        /// options. Other fields also take compact, outline, subtotal and fill-down defaults from
        /// the table's options. customOptions are kept in both cases.
        /// </summary>
        private protected void AddPivotField(PivotTable pivotTable, PivotCacheField cacheField, PivotFieldOptions customOptions)
        {
            var options = customOptions;
            if (cacheField.IsCalculatedField)
            {
                options |= PivotFieldOptions.ShowDropDowns | PivotFieldOptions.DragToData | PivotFieldOptions.DragOff | PivotFieldOptions.TopAutoShow;
            }
            else
            {
                options |= PivotFieldOptions.ShowDropDowns | PivotFieldOptions.DragToRow | PivotFieldOptions.DragToCol | PivotFieldOptions.DragToPage | PivotFieldOptions.DragToData | PivotFieldOptions.DragOff | PivotFieldOptions.TopAutoShow;
                if ((pivotTable.Options & PivotTableOptions.Compact) != 0)
                {
                    options |= PivotFieldOptions.Compact;
                }
                if ((pivotTable.Options & PivotTableOptions.Outline) != 0)
                {
                    options |= PivotFieldOptions.Outline;
                }
                if ((pivotTable.Options & PivotTableOptions.SubtotalsOnTopDefault) != 0)
                {
                    options |= PivotFieldOptions.SubtotalTop;
                }
                if ((pivotTable.Options & PivotTableOptions.EnabledSubtotalsDefault) != 0)
                {
                    options |= PivotFieldOptions.DefaultSubtotal;
                }
                if ((pivotTable.Options & PivotTableOptions.FillDownLabelsDefault) != 0)
                {
                    options |= PivotFieldOptions.FillDownLabels;
                }
            }

            var pivotColumn = new PivotField(cacheField);
            pivotColumn.Options = options;
            int numberFormatId = cacheField.NumberFormatId;
            // A number format is copied only when positive; otherwise the pivot field keeps its
            // own.
            if (numberFormatId > 0)
            {
                pivotColumn.NumberFormatId = numberFormatId;
            }

            pivotTable.AddPivotField(pivotColumn);
        }

        /// <summary>
        /// Each table must have a pivot field at the cache field's index; sort is passed on to the
        /// rebuild.
        /// </summary>
        internal void RebuildTablesFieldItems(PivotCacheField cacheField, bool sort = false)
        {
            int cacheFieldIndex = cacheField.FieldIndex;
            int size = Count;
            for (int tableIndex = 0; tableIndex < size; tableIndex++)
            {
                PivotTable pivotTable = GetPivotTable(tableIndex);
                PivotField pivotField = pivotTable.GetFieldCore(cacheFieldIndex);
                pivotField.RebuildFieldItems(sort);
            }
        }

        /// <summary>
        /// Appends at the end so FieldIndex equals the new position, then gives each table a pivot
        /// field with no custom options.
        /// </summary>
        internal void Add(PivotCacheField cacheField)
        {
            cacheField.FieldIndex = _cacheFields.Length;
            _cacheFields.Add(cacheField);
            int count = Count;
            for (int tableIndex = 0; tableIndex < count; tableIndex++)
            {
                AddPivotField(GetPivotTable(tableIndex), cacheField, 0);
            }
        }

        /// <summary>
        /// Works like Add, but the new group field's pivot field takes the base pivot field's
        /// ShowAll setting and the table's blank-row default.
        /// </summary>
        internal void AddGroupField(PivotCacheField groupCacheField, int baseFieldIndex)
        {
            groupCacheField.FieldIndex = _cacheFields.Length;
            _cacheFields.Add(groupCacheField);
            for (int tableIndex = 0, pivotTableCount = Count; tableIndex < pivotTableCount; tableIndex++)
            {
                var pivotTable = GetPivotTable(tableIndex);
                var baseFieldOptions = pivotTable.GetField(baseFieldIndex).Options & PivotFieldOptions.ShowAll;
                if ((pivotTable.Options & PivotTableOptions.InsertBlankRowDefault) != 0)
                {
                    baseFieldOptions |= PivotFieldOptions.InsertBlankRow;
                }

                AddPivotField(pivotTable, groupCacheField, baseFieldOptions);
            }
        }

        /// <summary>
        /// Lets the source prepare its data for the workbook, then loads records only if none exist
        /// yet.
        /// </summary>
        internal void EnsureData(Workbook workbook)
        {
            if (_cacheSource != null)
            {
                _cacheSource.EnsureData(workbook);
                if (Records == null)
                {
                    LoadPivotCache();
                }
            }
        }
        #endregion Grouping

        #region CalculatedItem

        /// <summary>
        /// Adds a calculated item whose area has one reference: the given field and a single item
        /// index, with UseData set.
        /// </summary>
        internal void AddCalculatedItem(string formula, int fieldIndex, int itemIndex)
        {
            PivotAreaReference reference = PivotAreaReference.Default;
            reference._field = fieldIndex;
            reference._itemIndexes = new DynamicArray<int>(new int[] { itemIndex });

            PivotArea pivotArea = new PivotArea(PivotAreaOptions.UseData, new PivotAreaReference[] { reference });
            PivotCalculatedItem calculatedItem = new PivotCalculatedItem(formula, pivotArea);

            // An unset list has no inner array; it is created here on first use.
            if (_calculatedItems._innerArray == null)
            {
                _calculatedItems = new DynamicArray<PivotCalculatedItem>(1);
            }

            _calculatedItems.Add(calculatedItem);
        }

        /// <summary>
        /// Moves a calculated item from oldIndex to newIndex, shifting the items in between by one.
        /// Example: for [A, B, C, D, E], moving 1 to 3 copies C and D left to give [A, C, D, D, E],
        /// then puts B at 3 to give [A, C, D, B, E]. Every item in the affected range has its
        /// calculated item position changed.
        /// </summary>
        internal void ChangeCalculatedItemOrder(int oldIndex, int newIndex)
        {
            PivotCalculatedItem[] items = _calculatedItems._innerArray;
            PivotCalculatedItem item = items[oldIndex];
            int calculatedItemSize = _calculatedItems.Length;
            int start, end;
            if (oldIndex > newIndex)
            {
                start = newIndex;
                end = oldIndex;
                Array.Copy(items, newIndex, items, newIndex + 1, oldIndex - newIndex);
            }
            else
            {
                start = oldIndex;
                end = newIndex;
                Array.Copy(items, oldIndex + 1, items, oldIndex, newIndex - oldIndex);
            }

            items[newIndex] = item;
            for (int i = start; i <= end; i++)
            {
                PivotCalculatedItem tmp = items[i];
                for (int referenceIndex = 0, referenceLength = tmp._pivotArea.ReferenceLength; referenceIndex < referenceLength; referenceIndex++)
                {
                    PivotAreaReference reference = tmp._pivotArea.GetReference(referenceIndex);
                    // The caches of fields referenced by each moved item are cleared, because they
                    // depend on the calculated item positions.
                    this[reference._field].ClearCache();
                }
            }
        }

        /// <summary>
        /// Removes the calculated item for cacheItemIndex of cacheField. For each field it
        /// references, indexMapping maps old item indexes to new ones, with removed ones negative.
        /// Other calculated items' references to that field are rewritten with it and lose any
        /// removed entries. The item then leaves the list, the fields of later items are notified,
        /// each table drops the pivot item, and group fields up the ParentField chain lose the
        /// mapping entry, and the group item too if it becomes empty.
        /// </summary>
        internal void RemoveCalculateItem(PivotCacheField cacheField, int cacheItemIndex)
        {
            int calculatedItemIndex = GetPivotCalculatedItemIndex(cacheField, cacheItemIndex);
            if (calculatedItemIndex >= 0)
            {
                PivotArea pivotArea = _calculatedItems._innerArray[calculatedItemIndex]._pivotArea;
                for (int referenceIndex = 0, referenceLength = pivotArea.ReferenceLength; referenceIndex < referenceLength; referenceIndex++)
                {
                    PivotAreaReference reference = pivotArea.GetReference(referenceIndex);
                    int fieldIndex = reference._field;
                    PivotCacheField cachefield = this[fieldIndex];
                    int cacheItemSize = cachefield.ItemCount;
                    int[] indexMapping = ArrayHelper.Generate(cacheItemSize);
                    int[] itemIndexes = reference._itemIndexes._innerArray;
                    // Items are removed from the highest reference position down. Example: with 5
                    // items, removing 3 then 1 gives mapping [0, -1, 1, -2, 2]. Each removed index
                    // ends negative, and each other index drops by the number of removed items
                    // below it.
                    for (int referenceItemIndex = reference._itemIndexes._size - 1; referenceItemIndex >= 0; referenceItemIndex--)
                    {
                        int itemIndex = itemIndexes[referenceItemIndex];
                        // Removing the highest index first keeps the lower indexes valid when
                        // their turn comes.
                        cachefield.RemoveCalculatedItem(itemIndex);
                        indexMapping[itemIndex] = -1;
                        for (int i = itemIndex + 1; i < cacheItemSize; i++)
                        {
                            indexMapping[i]--;
                        }
                    }

                    for (int calculatedItemIndexToUpdate = 0, calculatedItemSizeToUpdate = _calculatedItems._size; calculatedItemIndexToUpdate < calculatedItemSizeToUpdate; calculatedItemIndexToUpdate++)
                    {
                        if (calculatedItemIndexToUpdate != calculatedItemIndex)
                        {
                            PivotArea pivotAreaToUpdate = _calculatedItems._innerArray[calculatedItemIndexToUpdate]._pivotArea;
                            for (int referenceIndexToUpdate = 0, referenceLengthToUpdate = pivotAreaToUpdate.ReferenceLength; referenceIndexToUpdate < referenceLengthToUpdate; referenceIndexToUpdate++)
                            {
                                PivotAreaReference referenceToUpdate = pivotAreaToUpdate.GetReference(referenceIndexToUpdate);
                                if (referenceToUpdate._field == fieldIndex)
                                {
                                    List<int> newItemIndexes = new List<int>();
                                    int[] oldItemIndexes = referenceToUpdate._itemIndexes._innerArray;
                                    for (int itemIndexToUpdate = 0, itemSizeToUpdate = referenceToUpdate._itemIndexes._size; itemIndexToUpdate < itemSizeToUpdate; itemIndexToUpdate++)
                                    {
                                        int itemIndex = indexMapping[oldItemIndexes[itemIndexToUpdate]];
                                        if (itemIndex >= 0)
                                        {
                                            newItemIndexes.Add(itemIndex);
                                        }
                                    }
                                    referenceToUpdate._itemIndexes = new DynamicArray<int>(newItemIndexes.ToArray());
                                    pivotAreaToUpdate.UpdateReference(referenceIndexToUpdate, referenceToUpdate);
                                }
                            }
                        }
                    }
                }

                _calculatedItems.RemoveAt(calculatedItemIndex);

                //Remove calculatedItem's reference for other cacheField
                for (int i = calculatedItemIndex, count = _calculatedItems.Length; i < count; i++)
                {
                    // Items after the removed one moved down by one, so their referenced fields
                    // are told which calculated item index was removed.
                    pivotArea = _calculatedItems._innerArray[i]._pivotArea;
                    for (int j = 0, referenceLength = pivotArea.ReferenceLength; j < referenceLength; j++)
                    {
                        PivotAreaReference reference = pivotArea.GetReference(0);
                        this[reference._field].OnRemoveCalculatedItem(calculatedItemIndex);
                    }
                }

                //Remove pivot item
                for (int i = 0, count = Count; i < count; i++)
                {
                    // Each table drops the pivot item for the removed cache item from the pivot
                    // field at the same cache position.
                    GetPivotTable(i).GetField(cacheField.FieldIndex).RemoveItem(cacheItemIndex);
                }

                //Update group items
                var baseFieldIndex = cacheField.ParentField;
                // Walks up the group levels. If no other item maps into the same group item, that
                // group item is removed from the group field and from every table. At each level
                // the mapping entry is removed and the group bitmaps are cleared.
                while (baseFieldIndex >= 0)
                {
                    var baseField = this[baseFieldIndex];
                    var mappings = baseField.GetMappingIndexes();
                    bool needDeletMapping = true;
                    // mappings is indexed by the child's cache item index and gives the group item
                    // that the child item falls into.
                    var oldGroupItemIndex = mappings[cacheItemIndex];
                    for (int i = 0; i < mappings.Length; i++)
                    {
                        if (i != cacheItemIndex && mappings[i] == oldGroupItemIndex)
                        {
                            needDeletMapping = false;
                            break;
                        }
                    }
                    if (needDeletMapping)
                    {
                        baseField.RemoveGroupValue(oldGroupItemIndex);
                        for (int i = 0, count = Count; i < count; i++)
                        {
                            GetPivotTable(i).GetField(baseField.FieldIndex).RemoveItem(oldGroupItemIndex);
                        }
                    }
                    baseField.RemoveMapIndex(cacheItemIndex);
                    baseField.ClearGroupCacheBitmap();
                    // Moves up one group level; the chain ends at -1.
                    baseFieldIndex = baseField.ParentField;
                }
            }
        }

        /// <summary>
        /// Rebuilds the group field's pivot items in every table after cache items were regrouped.
        /// cacheItemMapping gives each old item its new group item, or a negative value. Negative
        /// items collapse into a single pivot item for the group field's last cache item, added at
        /// most once per table. An empty pivot field is built from the child field's items and gets
        /// subtotals; a filled one keeps its existing order and its non-default items.
        /// </summary>
        internal void RebuildGroupFieldItems(PivotCacheField groupCacheField, int[] cacheItemMapping, Tuple<int, int, int>[] breakCacheItemMapping, PivotCacheField childCacheField)
        {
            groupCacheField.ClearGroupCacheBitmap();
            int pivotTableCount = Count;
            for (int pivotTableIndex = 0; pivotTableIndex < pivotTableCount; pivotTableIndex++)
            {
                PivotTable pivotTable = GetPivotTable(pivotTableIndex);
                PivotField pivotField = pivotTable.GetField(groupCacheField.FieldIndex);
                pivotField.ClearCacheData();
                pivotField.ClearFieldItemCache();
                bool addedCalculatedItemFieldItem = false;
                int directItemCount = pivotField.DirectFieldItemCount;
                if (directItemCount == 0)
                {
                    PivotField childField = pivotTable.GetField(childCacheField.FieldIndex);
                    for (int itemIndex = 0, itemSize = childField.GetDataFieldItemCount(); itemIndex < itemSize; itemIndex++)
                    {
                        PivotFieldItem item = childField.GetFieldItem(itemIndex);
                        int oldIndex = item.CacheItemIndex;
                        int newIndex = cacheItemMapping[oldIndex];
                        if (newIndex >= 0)
                        {
                            // Items copied from the child become plain items pointing at the new
                            // group item, with the CalculatedMember flag cleared.
                            item._options &= ~PivotFieldItemOptions.CalculatedMember;
                            item.CacheItemIndex = newIndex;
                            pivotField.Add(ref item);
                        }
                        else if (!addedCalculatedItemFieldItem)
                        {
                            // All unmapped child items share one item for the group field's last
                            // cache item, which is added only once.
                            PivotFieldItem calculatedItemFieldItem = pivotField.CreatePivotFieldItem(groupCacheField, groupCacheField.Count - 1);
                            pivotField.Add(ref calculatedItemFieldItem);
                            addedCalculatedItemFieldItem = true;
                        }
                    }

                    pivotField.GenerateSubtotalItems();
                }
                else
                {
                    // breakCacheItemMapping is indexed by old item and can split one old item into
                    // Item2 new items starting at Item1. Item3, when non-negative, places the
                    // last-item entry among them. Example: (4, 3, 1) yields items 4, last-item, 5,
                    // 6.
                    Tuple<int, int, int> breakItem = null;
                    DynamicArray<PivotFieldItem> newFieldItems = new DynamicArray<PivotFieldItem>(directItemCount);
                    for (int itemIndex = 0; itemIndex < directItemCount; itemIndex++)
                    {
                        PivotFieldItem item = pivotField.GetFieldItem(itemIndex);
                        // Items that are not of the default type are kept unchanged in their
                        // place.
                        if (item.Type != PivotItemType.Default)
                        {
                            newFieldItems.Add(item);
                            continue;
                        }
                        int newIndex = cacheItemMapping[item.CacheItemIndex];
                        if (newIndex >= 0)
                        {
                            item.CacheItemIndex = newIndex;
                            newFieldItems.Add(item);
                            continue;
                        }

                        if (breakCacheItemMapping != null && (breakItem = breakCacheItemMapping[item.CacheItemIndex]) != null)
                        {
                            int breakModifiedIndex = breakItem.Item1, breakModifiedCount = breakItem.Item2, breakOriginIndex = breakItem.Item3;
                            for (int i = 0; i < breakModifiedCount; i++)
                            {
                                var fieldItem = pivotField.CreatePivotFieldItem(groupCacheField, breakModifiedIndex + i);
                                newFieldItems.Add(fieldItem);
                            }

                            if (!addedCalculatedItemFieldItem && breakOriginIndex >= 0)
                            {
                                var fieldItem = pivotField.CreatePivotFieldItem(groupCacheField, groupCacheField.Count - 1);
                                newFieldItems.Insert(newFieldItems.Length - breakModifiedCount + breakOriginIndex, fieldItem);
                                addedCalculatedItemFieldItem = true;
                            }
                        }
                        else if (!addedCalculatedItemFieldItem)
                        {
                            var fieldItem = pivotField.CreatePivotFieldItem(groupCacheField, groupCacheField.Count - 1);
                            newFieldItems.Add(fieldItem);
                            addedCalculatedItemFieldItem = true;
                        }
                    }
                    pivotField.ReplaceFieldItems(newFieldItems);
                }
            }
        }

        /// <summary>
        /// For each table where fieldIndex is on neither rows nor columns but baseFieldIndex is,
        /// shows the field in the base field's orientation. It goes at overridePos when one is
        /// given, otherwise at the base field's position.
        /// </summary>
        internal void ShowField(int fieldIndex, int baseFieldIndex, int overridePos = -1)
        {
            for (int tableIndex = 0, pivotTableCount = Count; tableIndex < pivotTableCount; tableIndex++)
            {
                PivotTable pivotTable = GetPivotTable(tableIndex);
                PivotField field = pivotTable.GetField(fieldIndex);
                var fieldOrientation = field.Orientation;
                if (fieldOrientation != PivotFieldOrientation.Column && fieldOrientation != PivotFieldOrientation.Row)
                {
                    var baseField = pivotTable.GetField(baseFieldIndex);
                    var baseFieldOrientation = baseField.Orientation;
                    if (baseFieldOrientation == PivotFieldOrientation.Column || baseFieldOrientation == PivotFieldOrientation.Row)
                    {
                        pivotTable.ShowField(fieldIndex, baseField.Orientation, overridePos >= 0 ? overridePos : baseField.Position);
                    }
                }
            }
        }
        #endregion CalculatedItem

        /// <summary>
        /// Reads the name straight from the source, so it reflects the source's columns rather than
        /// the cache field names.
        /// </summary>
        internal string GetColumnName(int fieldIndex)
        {
            return _cacheSource.GetColumnName(fieldIndex);
        }
        /// <summary>
        /// Uses the same bit as SetOptions(SaveData, value); Export writes saveData as 0 when it is
        /// off.
        /// </summary>
        internal bool SaveData
        {
            get => (_options & PivotCacheDefinitionOptions.SaveData) != 0;
            set
            {
                if (value)
                {
                    _options |= PivotCacheDefinitionOptions.SaveData;
                }
                else
                {
                    _options &= ~PivotCacheDefinitionOptions.SaveData;
                }
            }
        }

        /// <summary>
        /// Uses the same bit as SetOptions(EnableRefresh, value); Export writes enableRefresh as 0
        /// when it is off.
        /// </summary>
        internal bool EnableRefresh
        {
            get => (_options & PivotCacheDefinitionOptions.EnableRefresh) != 0;
            set
            {
                if (value)
                {
                    _options |= PivotCacheDefinitionOptions.EnableRefresh;
                }
                else
                {
                    _options &= ~PivotCacheDefinitionOptions.EnableRefresh;
                }
            }
        }

        /// <summary>
        /// Passed to GetCalculatedFieldValue, which hands it to the evaluation context when
        /// entering a calculated field context; it exposes the table being calculated.
        /// </summary>
        internal interface ICalculatedFieldCalculationContext
        {
            PivotTable PivotTable { get; }
            PivotValue Calculate(PivotTableEvaluationContext context, PivotDataField dataField, ConsolidationFunction function);
        }

        /// <summary>
        /// Translates between an owner's item positions and cache item indexes and supplies the
        /// owner for a base field. The group branch of GetCalculatedItemValue uses the latter when
        /// it recurses into base items.
        /// </summary>
        internal interface ICalculatedItemOwner
        {
            PivotTable PivotTable { get; }

            int GetCacheItemIndex(int index, bool isOriginalItem);

            int GetItemIndexFromCacheItemIndex(int cacheItemIndex);

            ICalculatedItemOwner GetCalculatedItemOwner(int baseField);

            bool TryGetIndexBitmap(PivotCacheDefinition pivotCache, int index, bool isOriginalItem, out DynamicArray<int> bitmap);

            bool IsCalculatedItem(PivotCacheDefinition pivotCache, int index, bool isOriginalItem);
        }

        /// <summary>
        /// Describes one calculated item taking part in a cell: its owner, field, item position
        /// (original or not), calculated item index and record bitmaps. ResolveOrder compares
        /// CalculatedItemIndex to pick which of a row and a column item decides the value.
        /// </summary>
        internal sealed class CalculatedItemData
        {
            public ICalculatedItemOwner CalculatedItemParent;
            public PivotCacheField CalculatedField;
            public int ItemIndex;
            public int CalculatedItemIndex;
            public bool IsOriginalItem;
            public DynamicArray<int> IntersectIndexBitmap;
            public DynamicArray<int> ItemPathIndexBitmap;
            /// <summary>
            /// Set neither by the constructor nor by Clone, so it stays null unless assigned.
            /// </summary>
            public CalculatedItemData ParentCalculatedItemData;

            public CalculatedItemData(ICalculatedItemOwner calculatedItemParent, PivotCacheField calculatedField, int itemIndex, bool isOriginalItem, int calculatedItemIndex, DynamicArray<int> intersectIndexBitmap, DynamicArray<int> itemPathIndexBitmap)
            {
                CalculatedItemParent = calculatedItemParent;
                CalculatedField = calculatedField;
                ItemIndex = itemIndex;
                IsOriginalItem = isOriginalItem;
                CalculatedItemIndex = calculatedItemIndex;
                IntersectIndexBitmap = intersectIndexBitmap;
                ItemPathIndexBitmap = itemPathIndexBitmap;
            }

            /// <summary>
            /// Bitmaps are copied through their Clone methods, while the owner and field are shared
            /// with the original.
            /// </summary>
            internal CalculatedItemData Clone()
            {
                return new CalculatedItemData(CalculatedItemParent, CalculatedField, ItemIndex, IsOriginalItem, CalculatedItemIndex, IntersectIndexBitmap.Clone(), ItemPathIndexBitmap.Clone());
            }

            /// <summary>
            /// Puts the non-null item with the higher CalculatedItemIndex in data1. Example: data1
            /// at index 2 and data2 at index 5 are swapped. With data1 null, data2 moves to data1
            /// and data2 becomes null. Ties keep the given order.
            /// </summary>
            public static void ResolveOrder(ref CalculatedItemData data1, ref CalculatedItemData data2)
            {
                if (data1 != null)
                {
                    if (data2 != null && data2.CalculatedItemIndex > data1.CalculatedItemIndex)
                    {
                        Utils.Swap(ref data1, ref data2);
                    }
                }
                else if (data2 != null)
                {
                    data1 = data2;
                    data2 = null;
                }
            }
        }
    }
}
