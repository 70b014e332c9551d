/*
 * Keeps a workbook's pivot cache definitions in insertion order and hands out their numeric ids.
 * Add attaches each definition to the workbook and either assigns a fresh id or, for imported
 * ones, raises the _latestGenerateCacheId watermark so later ids land above those already in use.
 * The public Create overloads turn a table, a range or a reference string into a
 * WorksheetPivotCacheSource and build a definition with one cache field per column; Create itself
 * never calls Add. OnChangeTableRange passes table range changes on to the definitions that read
 * from that table.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.PivotTables
{
    sealed class PivotCaches : IPivotCaches
    {
        private DynamicArray<SpreadsheetPivotCacheDefinition> _items;
        private Workbook _workbook;

        /// <summary>
        /// The highest id generated or imported so far; new ids always start above it.
        /// </summary>
        private uint _latestGenerateCacheId;
        internal PivotCaches(Workbook workbook)
        {
            _items = new DynamicArray<SpreadsheetPivotCacheDefinition>(0);
            _workbook = workbook;
        }

        /// <summary>
        /// When undoing, definitions are matched to the table by name rather than by reference, and
        /// their Table is rebound to the passed instance. Otherwise only definitions holding this
        /// exact Table object are told that its range changed.
        /// </summary>
        internal void OnChangeTableRange(Table table, bool undoing = false)
        {
            for (int index = 0, count = Count; index < count; index++)
            {
                var spreadsheetPivotCacheDefinition = this[index];
                if (undoing)
                {
                    if (spreadsheetPivotCacheDefinition.Table.Name == table.Name)
                    {
                        spreadsheetPivotCacheDefinition.Table = table;
                    }
                }
                else if (spreadsheetPivotCacheDefinition.Table == table)
                {
                    spreadsheetPivotCacheDefinition.OnChangeTableRange();
                }
            }
        }

        internal void Add(SpreadsheetPivotCacheDefinition pivotCacheDef, bool generateId)
        {
            pivotCacheDef.Attach(_workbook);
            if (generateId)
            {
                pivotCacheDef.PivotCacheId = GenerateCacheId();
            }
            else
            {
                // Keeps the watermark at the largest imported id, so importing ids 5 then 2 leaves
                // it at 5 and the next generated id is 6 or higher.
                _latestGenerateCacheId = Math.Max(pivotCacheDef.PivotCacheId, this._latestGenerateCacheId);
            }

            _items.Add(pivotCacheDef);
        }

        /// <summary>
        /// A linear search that returns the first definition with the id, or null when none has it.
        /// </summary>
        internal SpreadsheetPivotCacheDefinition Find(uint id)
        {
            for (int i = 0; i < _items._size; i++)
            {
                if (_items._innerArray[i].PivotCacheId == id)
                {
                    return _items._innerArray[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Counts up from the watermark and skips any id already held; with watermark 2 and
        /// existing ids 3 and 4, it tries 3, then 4, returns 5 and stores 5 as the new watermark.
        /// </summary>
        private uint GenerateCacheId()
        {
            var length = _items.Length;
            var items = _items._innerArray;
            var result = _latestGenerateCacheId;

            bool used;
            do
            {
                result++;
                used = false;
                for (int i = 0; i < length; i++)
                {
                    if (items[i].PivotCacheId == result)
                    {
                        used = true;
                        break;
                    }
                }
            }
            while (used);

            _latestGenerateCacheId = result;
            return result;
        }

        internal void Import(IO.OpenXml.ImportContext context, SpreadsheetPivotCacheDefinition pivotCacheDef)
        {
            Add(pivotCacheDef, false);
            // Runs after Add, once the definition is attached, to update reference counts in the
            // workbook's number format storage.
            pivotCacheDef.UpdateNumFmtRefCount(context.Workbook._styles._workbookStyleStorage._numberFormats);
        }

        public IPivotCache Create(ITable table)
        {
            return Create(new WorksheetPivotCacheSource((Table)table));
        }

        public IPivotCache Create(IRange range)
        {
            var worksheet = range.Worksheet as Worksheet;
            var r = new Reference(range.Row, range.Column, range.Row2, range.Column2);
            return Create(new WorksheetPivotCacheSource(worksheet, r));
        }

        public IPivotCache Create(string range)
        {
            var worksheet = _workbook.ActiveSheet;
            // The string is resolved against the active sheet from base cell 0,0, in whichever
            // reference style the calc engine is set to.
            var reference = UIHelper.ParseReference(worksheet, 0, 0, range, worksheet.WorkbookSet._calcEngine.IsA1Reference);
            return Create(
                new WorksheetPivotCacheSource(reference.WorksheetInternal, new Reference(reference.Row, reference.Column, reference.Row2, reference.Column2)));
        }

        /// <summary>
        /// Returns null as soon as any column has a null or empty name, before the cache fields are
        /// stored on the definition. With zero columns it returns a definition with no fields.
        /// </summary>
        internal IPivotCache Create(WorksheetPivotCacheSource cacheSource)
        {
            var columnCount = cacheSource.ColumnCount;
            var cacheFields = new SpreadsheetPivotCacheField[columnCount];
            var cacheDef = new SpreadsheetPivotCacheDefinition(cacheSource);
            for (int i = 0; i < columnCount; i++)
            {
                cacheFields[i] = new SpreadsheetPivotCacheField(i);
                var cacheFieldName = cacheSource.GetColumnName(i);
                if (string.IsNullOrEmpty(cacheFieldName))
                {
                    return null;
                }
            }
            cacheDef._cacheFields = new DynamicArray<PivotCacheField>(cacheFields);
            cacheDef.SaveData = true;
            cacheDef.EnableRefresh = true;
            cacheDef.RefreshedVersion = cacheDef.CreatedVersion = 8;
            cacheDef.MinRefreshableVersion = 3;
            return cacheDef;
        }

        /// <summary>
        /// Runs the same column-name test as Create without returning a definition, so callers can
        /// check a source first; a source with zero columns passes.
        /// </summary>
        internal bool CanCreate(WorksheetPivotCacheSource cacheSource)
        {
            var columnCount = cacheSource.ColumnCount;
            var cacheFields = new SpreadsheetPivotCacheField[columnCount];
            var cacheDef = new SpreadsheetPivotCacheDefinition(cacheSource);
            for (int i = 0; i < columnCount; i++)
            {
                cacheFields[i] = new SpreadsheetPivotCacheField(i);
                var cacheFieldName = cacheSource.GetColumnName(i);
                if (string.IsNullOrEmpty(cacheFieldName))
                {
                    return false;
                }
            }
            return true;
        }

        internal void Remove(SpreadsheetPivotCacheDefinition pivotCache)
        {
            _items.Remove(pivotCache);
        }

        internal SpreadsheetPivotCacheDefinition this[int index] => _items._innerArray[index];
        public int Count => _items._size;

        IPivotCache IPivotCaches.this[int index] => this[index];
    }
}
