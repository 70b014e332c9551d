/*
 * Gives slicer caches and their collection a one-based view by wrapping the zero-based
 * ISlicerCache and ISlicerCaches. SlicerCacheBase1 forwards its filter settings and clear
 * operations directly. It wraps its item, visible-item and slicer collections in their Base1
 * wrappers on each read, so positions inside them are one-based as well. SlicerCachesBase1 lowers
 * integer indexes and column indexes by one before forwarding, and wraps every cache it hands
 * back. Neither class keeps anything besides the wrapped reference.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// One-based wrapper over one slicer cache.
    /// </summary>
    internal sealed class SlicerCacheBase1: GrapeCity.Spreadsheet.Slicers.ISlicerCache
    {
        private GrapeCity.Spreadsheet.Slicers.ISlicerCache _slicerCache;
        public SlicerCacheBase1(GrapeCity.Spreadsheet.Slicers.ISlicerCache slicerCache)
        {
            _slicerCache = slicerCache;
        }

        public GrapeCity.Spreadsheet.Slicers.ISlicerItems SlicerItems
        {
            get
            {
                // SlicerItems, VisibleSlicerItems and Slicers each return a new wrapper over the
                // wrapped cache's collection on every read.
                return new SlicerItemsBase1(_slicerCache.SlicerItems);
            }
        }

        public GrapeCity.Spreadsheet.Slicers.ISlicers Slicers
        {
            get
            {
                return new SlicersBase1(_slicerCache.Slicers);
            }
        }

        public string SourceName
        {
            get
            {
                return _slicerCache.SourceName;
            }
        }

        public string Name
        {
            get
            {
                return _slicerCache.Name;
            }
            set
            {
                _slicerCache.Name = value;
            }
        }

        public bool RequireManualUpdate
        {
            get
            {
                return _slicerCache.RequireManualUpdate;
            }
            set
            {
                _slicerCache.RequireManualUpdate = value;
            }
        }

        public bool List
        {
            get
            {
                return _slicerCache.List;
            }
        }

        public int Index
        {
            get
            {
                // Shifted to one-based, as Sheet and Chart Index are.
                return _slicerCache.Index + 1;
            }
        }

        public bool FilterCleared
        {
            get
            {
                return _slicerCache.FilterCleared;
            }
        }

        public GrapeCity.Spreadsheet.Slicers.SlicerCrossFilterType CrossFilterType
        {
            get
            {
                return _slicerCache.CrossFilterType;
            }
            set
            {
                _slicerCache.CrossFilterType = value;
            }
        }

        /// <summary>
        /// Returned as the wrapped cache gives it, with no Base1 wrapper.
        /// </summary>
        public ITable ListObject
        {
            get
            {
                return _slicerCache.ListObject;
            }
        }

        public GrapeCity.Spreadsheet.Slicers.SlicerSort SortItems
        {
            get
            {
                return _slicerCache.SortItems;
            }
            set
            {
                _slicerCache.SortItems = value;
            }
        }

        public GrapeCity.Spreadsheet.Slicers.ISlicerItems VisibleSlicerItems
        {
            get
            {
                return new SlicerItemsBase1(_slicerCache.VisibleSlicerItems);
            }
        }

        public void ClearAllFilters()
        {
            _slicerCache.ClearAllFilters();
        }

        public void ClearDateFilter()
        {
            _slicerCache.ClearDateFilter();
        }

        public void ClearManualFilter()
        {
            _slicerCache.ClearManualFilter();
        }

        public void Delete()
        {
            _slicerCache.Delete();
        }
    }
    /// <summary>
    /// One-based wrapper over the workbook's slicer caches. The public indexer and Count duplicate
    /// the explicit ISlicerCaches members and behave the same way.
    /// </summary>
    internal sealed class SlicerCachesBase1 : GrapeCity.Spreadsheet.Slicers.ISlicerCaches
    {
        private GrapeCity.Spreadsheet.Slicers.ISlicerCaches _slicerCaches;
        public SlicerCachesBase1(GrapeCity.Spreadsheet.Slicers.ISlicerCaches slicerCaches)
        {
            _slicerCaches = slicerCaches;
        }

        public GrapeCity.Spreadsheet.Slicers.ISlicerCache this[int index]
        {
            get
            {
                // Index 1 fetches the wrapped cache at 0 and wraps it in a new SlicerCacheBase1.
                return new SlicerCacheBase1(_slicerCaches[index - 1]);
            }
        }

        GrapeCity.Spreadsheet.Slicers.ISlicerCache GrapeCity.Spreadsheet.Slicers.ISlicerCaches.this[int index]
        {
            get
            {
                return new SlicerCacheBase1(_slicerCaches[index - 1]);
            }
        }

        GrapeCity.Spreadsheet.Slicers.ISlicerCache GrapeCity.Spreadsheet.Slicers.ISlicerCaches.this[string name]
        {
            get
            {
                var slicerCache = _slicerCaches[name];
                // A missing name yields null rather than a wrapper around null.
                return slicerCache == null ? null : new SlicerCacheBase1(slicerCache);
            }
        }

        public int Count
        {
            get
            {
                return _slicerCaches.Count;
            }
        }

        int GrapeCity.Spreadsheet.Slicers.ISlicerCaches.Count
        {
            get
            {
                return _slicerCaches.Count;
            }
        }

        public GrapeCity.Spreadsheet.Slicers.ISlicerCache Add(ITable table, string columnName, string name, bool create)
        {
            // The column name is forwarded as given, and the new cache is wrapped before it is
            // returned.
            return new SlicerCacheBase1(_slicerCaches.Add(table, columnName, name, create));
        }

        public GrapeCity.Spreadsheet.Slicers.ISlicerCache Add(ITable table, int columnIndex, string name, bool create)
        {
            // The one-based column index is lowered by one, so columnIndex 1 selects the wrapped
            // column 0.
            return new SlicerCacheBase1(_slicerCaches.Add(table, columnIndex - 1, name, create));
        }
    }
}
