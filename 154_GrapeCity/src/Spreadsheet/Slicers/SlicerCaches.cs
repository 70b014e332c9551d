/*
 * Workbook-wide registry of slicer caches and slicers. It keeps an ordered list of caches, which
 * gives their indexes, plus case-insensitive lookups of caches and slicers by name. Adding a cache
 * creates a workbook defined name for it and, for the first cache, the workbook's slicer-cache
 * extension; removing the last cache deletes that extension again. Caches whose last slicer was
 * detached move to a separate cutting collection until FindSlicerCache revives them. The name
 * helpers produce names that are unique among caches, slicers, tables, sheets and defined names.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Internals;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.Spreadsheet.Drawing;
namespace GrapeCity.Spreadsheet.Slicers
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class SlicerCaches : ISlicerCaches
    {
        /// <summary>
        /// Active caches by name, compared case-insensitively; it must agree with _caches and each
        /// cache's _name.
        /// </summary>
        Dictionary<string, SlicerCache> _cachesByName;

        /// <summary>
        /// Created lazily; holds caches detached from their last slicer, keyed by name, so they can
        /// be restored.
        /// </summary>
        Dictionary<string, SlicerCache> _cuttingCaches = null;

        /// <summary>
        /// Every slicer in the workbook by name, case-insensitive; slicer names must be unique
        /// across all caches.
        /// </summary>
        Dictionary<string, Slicer> _slicersByName;

        DynamicArray<SlicerCache> _caches;

        private readonly Workbook _workbook;
        /// <summary>
        /// Registers itself on the workbook as that workbook's slicer-cache collection.
        /// </summary>
        public SlicerCaches(Workbook workbook)
        {
            _workbook = workbook;
            _caches = new DynamicArray<SlicerCache>(0);
            _cachesByName = new Dictionary<string, SlicerCache>(StringComparer.OrdinalIgnoreCase);
            _slicersByName = new Dictionary<string, Slicer>(StringComparer.OrdinalIgnoreCase);
            workbook._slicerCaches = this;
        }

        internal Workbook Workbook => _workbook;

        public int Count => _caches.Length;

        ISlicerCache ISlicerCaches.this[string name] => this[name];

        ISlicerCache ISlicerCaches.this[int index] => _caches[index];

        public SlicerCache this[int index] => _caches[index];

        public SlicerCache this[string name]
        {
            get
            {
                return _cachesByName.TryGetValue(name, out SlicerCache cache) ? cache : null;
            }
        }

        /// <summary>
        /// The rename happens only if the new name is free across caches, tables, sheets and
        /// defined names, and the old key is still present. Because the check ignores case,
        /// changing only the case of a cache's own name (Slicer_A to slicer_a) is declined.
        /// </summary>
        internal void UpdateName(SlicerCache slicerCache, string newName)
        {
            if (CanCreateCacheName(newName))
            {
                if (_cachesByName.ContainsKey(newName))
                    return;

                if (_cachesByName.Remove(slicerCache.Name))
                {
                    slicerCache._name = newName;
                    _cachesByName.Add(newName, slicerCache);
                }
            }
        }

        /// <summary>
        /// Appends 1, 2, … directly to the base name until it is unused among caches only; if X is
        /// taken, it tries X1, then X2.
        /// </summary>
        internal string GenerateSlicerCacheName(string slicerCacheName)
        {
            int number = 1;
            string name = slicerCacheName;
            var ht = _cachesByName;
            while (ht.ContainsKey(name))
            {
                name = slicerCacheName + number.ToString(SpreadsheetHelper.InvariantCultureInfo);
                number++;
            }

            return name;
        }

        /// <summary>
        /// Appends a space and 1, 2, … until the name is used neither by a slicer nor by a shape on
        /// the given drawing; if Region is taken, it tries Region 1.
        /// </summary>
        internal string GenerateSlicerName(string slicerName, WorksheetDrawing worksheetDrawing)
        {
            int number = 1;
            string name = slicerName;
            var ht = _slicersByName;
            while (ht.ContainsKey(name) || worksheetDrawing.FindShape(name) != null)
            {
                name = slicerName + " " + number.ToString(SpreadsheetHelper.InvariantCultureInfo);
                number++;
            }

            return name;
        }

        /// <summary>
        /// Replaces line breaks and every character other than a letter, digit, dot, backslash or
        /// underscore with an underscore. It then adds the localized slicer prefix and an
        /// underscore. With Slicer as the prefix, Sales Q1 becomes Slicer_Sales_Q1, then
        /// Slicer_Sales_Q1_2 if that name cannot be used.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe string GenerateCacheName(string sourceName)
        {
            string s = sourceName.Replace("\r\n", "_");

            int i = 0;
            bool restart = true;

            while (restart)
            {
                restart = false;

                fixed (char* p = s)
                {
                    char* end = p + s.Length;

                    for (char* r = p + i; r < end; ++r)
                    {
                        char ch = *r;

                        if (ch == '.' || ch == '\\' || ch == '_' || Char.IsLetterOrDigit(ch))
                            continue;

                        // When no line break was replaced, s is still the caller's string and must
                        // not be written through the pointer. One managed Replace makes a copy,
                        // and scanning restarts just after the current character. Later characters
                        // are patched in place in that copy.
                        if (object.ReferenceEquals(s, sourceName))
                        {
                            s = s.Replace(ch, '_');
                            i = (int)(r - p + 1);
                            restart = true;
                            break;
                        }

                        *r = '_';
                    }
                }
            }

            int j = 2;
            string b = Workbook.WorkbookSet.Localizer.GetLocalizedText("Slicer.Text", "Slicer") + "_";
            string result = b + s;

            while (!CanCreateCacheName(result))
            {
                result = b + s + "_" + j.ToString(SpreadsheetHelper.InvariantCultureInfo);
                j++;
            }

            return result;

        }

        /// <summary>
        /// A cache name must not match, ignoring case, any cache, table, worksheet, defined name or
        /// external variable in the workbook.
        /// </summary>
        internal bool CanCreateCacheName(string cacheName)
        {
            var book = Workbook;

            return !_cachesByName.ContainsKey(cacheName)
                && !book.ContainsTable(cacheName)
                && !book._worksheets.ContainsKey(cacheName)
                && book._names.Get(cacheName, null) == null
                && !book._names.ContainsExternalVariable(cacheName);
        }

        internal bool CanCreateSlicerName(string slicerName)
        {
            return !_slicersByName.ContainsKey(slicerName);
        }

        /// <summary>
        /// Keeps the suggested name if it is non-empty and free. Otherwise it tries the cache name,
        /// then appends _2, _3 and so on; for a taken name with cache Slicer_Region free, it
        /// returns Slicer_Region.
        /// </summary>
        internal string GenerateSlicerName(string suggestedName, string slicerCacheName)
        {
            var names = _slicersByName;
            if (!String.IsNullOrEmpty(suggestedName) && !names.ContainsKey(suggestedName))
                return suggestedName;

            int number = 2;
            string name = slicerCacheName;

            while (names.ContainsKey(name))
            {
                name = slicerCacheName + "_" + number.ToString(SpreadsheetHelper.InvariantCultureInfo);
                number++;
            }

            return name;
        }

        /// <summary>
        /// Returns null for an empty source name or a column the table does not have. Without
        /// createNew and a name, an existing tabular cache on the same table and source column
        /// (case-insensitive) is reused. A given name must pass both the collection check and the
        /// formula-engine name check, where 0 means valid.
        /// </summary>
        ISlicerCache ISlicerCaches.Add(ITable listObject, string sourceName, string name, bool createNew)
        {
            if (string.IsNullOrEmpty(sourceName))
                return null;

            var table = (Table)listObject;

            if (!createNew && string.IsNullOrEmpty(name))
            {
                int n = _caches._size;
                var caches = _caches._innerArray;
                for (int i = 0; i < n; ++i)
                {
                    if (caches[i] is TabularSlicerCache tabularSlicerCache)
                    {
                        if (tabularSlicerCache.Table == table && String.Equals(tabularSlicerCache.SourceName, sourceName, StringComparison.OrdinalIgnoreCase))
                            return tabularSlicerCache;
                    }
                }
            }

            if (!table._columnNamesToIDs.TryGetValue(sourceName, out uint tableColumnId))
                return null;

            if (string.IsNullOrEmpty(name))
            {
                name = GenerateCacheName(sourceName);
            }
            else
            {
                if (!CanCreateCacheName(name))
                    return null;

                var worksheet = table.Worksheet;
                if (FormulaEngine.IsValidName(name, worksheet, worksheet._workbookSet._calcEngine.IsA1Reference) != 0)
                    return null;
            }
            
            if (!_cachesByName.TryGetValue(name, out var _))
            {
                var cache = new TabularSlicerCache(this, table, tableColumnId, name);
                Add(cache, true);

                return cache;
            }

            return null;

        }

        /// <summary>
        /// Same flow as the source-name overload, except that the column is chosen by position. An
        /// out-of-range index gives null, reuse is decided by IsMatched on the column index, and a
        /// generated name comes from the column's name.
        /// </summary>
        ISlicerCache ISlicerCaches.Add(ITable listObject, int columnIndex, string name, bool createNew)
        {
            Table table = (Table)listObject;

            if (columnIndex < 0 || columnIndex >= table.ColumnCount)
                return null;

            if (!createNew && string.IsNullOrEmpty(name))
            {
                int n = _caches._size;
                var caches = _caches._innerArray;
                for (int i = 0; i < n; ++i)
                {
                    if (caches[i] is TabularSlicerCache tabularSlicerCache)
                    {
                        if (tabularSlicerCache.Table == table && tabularSlicerCache.IsMatched((uint)columnIndex))
                            return tabularSlicerCache;
                    }
                }
            }

            if (string.IsNullOrEmpty(name))
            {
                name = GenerateCacheName(table._tableColumns[columnIndex]._name);
            }
            else
            {
                if (CanCreateCacheName(name))
                {
                    var worksheet = table.Worksheet;
                    if (FormulaEngine.IsValidName(name, worksheet, worksheet._workbookSet._calcEngine.IsA1Reference) != 0)
                        return null;
                }
                else
                    return null;
            }

            if (!_cachesByName.TryGetValue(name, out var _))
            {
                var cache = new TabularSlicerCache(this, table, table._tableColumns[columnIndex]._id, name);
                Add(cache, true);

                return cache;
            }

            return null;
        }
        
        /// <summary>
        /// Searches only the used part of the backing array; a cache not in the list gives -1.
        /// </summary>
        internal int GetIndex(SlicerCache slicerCache)
        {
            return Array.IndexOf(_caches._innerArray, slicerCache, 0, _caches._size);
        }

        /// <summary>
        /// Creates a defined name for the cache with the slicer expression and the
        /// workbook-parameter flag. Before the first cache is added, it also makes sure the
        /// workbook has the slicer-cache extension. Dictionary.Add throws if the name is already
        /// registered.
        /// </summary>
        internal void Add(SlicerCache slicerCache, bool createDefinedName)
        {
            string name = slicerCache.Name;

            if (createDefinedName)
            {
                Names names = Workbook._names;
                DefinedName definedName = (DefinedName)names.CreateInternal(name, (Expression)SlicerExpression.Instance, null, null, null);
                {
                    definedName._flags |= DefinedName.DefinedNameFlags.WorkbookParameter;

                    if (_caches._size == 0)
                    {
                        var extensions = ((IExtensibleObject<Workbook>)Workbook).Extensions;
                        BuiltInWorkbookExtension extension = extensions.Find<BuiltInWorkbookExtension>(BuiltInWorkbookExtension.SLICER_CACHES_2010_GUID);
                        if (extension == null)
                        {
                            extensions.Add(BuiltInWorkbookExtension.Create(BuiltInWorkbookExtension.SLICER_CACHES_2010_GUID));
                        }
                    }
                }

            
            }

            _cachesByName.Add(name, slicerCache);
            _caches.Add(slicerCache);
        }

        /// <summary>
        /// The defined name is deleted only if the cache was registered under its current name.
        /// Once the list is empty, the slicer-cache extension is removed, mirroring Add.
        /// </summary>
        internal void Remove(SlicerCache slicerCache, bool clearClipboardCutting = false)
        {
            string name = slicerCache.Name;

            // remove from the collection.
            if (_cachesByName.Remove(name))
            {
                // find the defined name to delete
                var definedName = (DefinedName)Workbook._names.GetInternal(name, null);
                definedName?.DeleteInternal();
            }

            _caches.Remove(slicerCache);

            if (_caches._size == 0)
            {
                var extensions = ((IExtensibleObject<Workbook>)Workbook).Extensions;
                BuiltInWorkbookExtension extension = extensions.Find<BuiltInWorkbookExtension>(BuiltInWorkbookExtension.SLICER_CACHES_2010_GUID);
                if (extension != null)
                {
                    extensions.Remove(extension);
                }
            }

            if (clearClipboardCutting)
            {
                _cuttingCaches?.Remove(name);
            }
        }

        /// <summary>
        /// Throws on a duplicate name; Attach checks GetSlicer first to avoid this.
        /// </summary>
        internal void AddSlicer(Slicer slicer)
        {
            _slicersByName.Add(slicer.Name, slicer);
        }

        internal bool RemoveSlicer(Slicer slicer)
        {
            var name = slicer.Name;
            return name != null && _slicersByName.Remove(name);
        }

        internal Slicer GetSlicer(string name)
        {
            return name != null && _slicersByName.TryGetValue(name, out var value) ? value : null;
        }

        /// <summary>
        /// Looks in the active caches first. With includeCutting, a parked cache of that name is
        /// re-added with a new defined name and taken out of the cutting collection.
        /// </summary>
        internal SlicerCache FindSlicerCache(string name, bool includeCutting = false)
        {
            var cache = this[name];

            if (cache == null && includeCutting)
            {
                Dictionary<string, SlicerCache> cuttingList = _cuttingCaches;
                if (cuttingList != null && cuttingList.TryGetValue(name, out var value))
                {
                    cache = value;
                    Add(cache, true);
                    cuttingList.Remove(name);
                }
            }

            return cache;
        }

        /// <summary>
        /// Creates the dictionary on first use. If a cache is already parked under the same name,
        /// the earlier one stays and the new one is ignored.
        /// </summary>
        internal void AddSlicerCacheToCuttingCollection(SlicerCache slicerCache)
        {
            Dictionary<string, SlicerCache> ht = _cuttingCaches;

            if (ht == null)
            {
                (_cuttingCaches = new Dictionary<string, SlicerCache>(StringComparer.OrdinalIgnoreCase)).Add(slicerCache.Name, slicerCache);
            }
            else
            {
                if (!ht.TryGetValue(slicerCache.Name, out _))
                {
                    ht.Add(slicerCache.Name, slicerCache);
                }
            }
        }

    }
}
