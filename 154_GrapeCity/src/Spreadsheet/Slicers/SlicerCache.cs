/*
 * Base class for a slicer cache, which holds the sort order, cross-filter mode and the slicers
 * that display its items. Derived classes supply the items, filtering and sorting through the
 * abstract members. This class maps display positions to item indexes through a lazily built
 * sorted-index array. Any change that affects ordering drops that array and tells every attached
 * slicer. Slicers join through Attach, which also registers them in the owning SlicerCaches by
 * name. Delete and Detach remove slicers and, when needed, the cache itself from that collection.
 */
using System;
using GrapeCity.CalcEngine;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Drawing;
namespace GrapeCity.Spreadsheet.Slicers
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public abstract class SlicerCache : ISlicerCache, ISlicerItems, ISlicers
    {
        /// <summary>
        /// Cached display order, where entry i is the item index shown at position i. Null means it
        /// has not been built yet or has been invalidated by SetSortOrder or ClearSortedItems.
        /// </summary>
        private int[] _sortedIndexes;

        internal SlicerCaches _slicerCaches;

        internal DynamicArray<Slicer> _usingSlicers;

        internal string _name;

        internal string _sourceName;

        internal SlicerSort _sortOrder;

        internal SlicerCrossFilterType _crossFilter;

        internal bool _customListSort;

        /// <summary>
        /// New caches start with no slicers, the ShowItemsWithDataAtTop cross filter and custom
        /// list sorting turned on; the sort order keeps its zero default.
        /// </summary>
        public SlicerCache(SlicerCaches slicerCaches)
        {
            _slicerCaches = slicerCaches;
            _usingSlicers = new DynamicArray<Slicer>(0);
            _crossFilter = SlicerCrossFilterType.ShowItemsWithDataAtTop;
            _customListSort = true;

        }

        /// <summary>
        /// Builds the index array on first use and keeps it until invalidated. For the two
        /// data-aware cross-filter modes it is always generated. In other modes it is generated
        /// only when the sort order is not the enum's zero value; otherwise null is returned, which
        /// callers treat as the identity mapping.
        /// </summary>
        private protected int[] SortedIndexes
        {
            get
            {
                int[] indexes = _sortedIndexes;
                if (indexes == null)
                {
                    switch (_crossFilter)
                    {
                        case SlicerCrossFilterType.ShowItemsWithDataAtTop:
                        case SlicerCrossFilterType.HideButtonsWithNoData:
                            break;
                        default:
                            if (_sortOrder == 0)
                                return indexes;

                            break;
                    }
                    return _sortedIndexes = GenerateDataSortedIndexes();
                }

                return indexes;
            }
        }

        private protected abstract bool IsAvailable();

        public abstract object SaveUndoState();

        public abstract void RestoreUndoState(object state);

        private protected abstract int[] GenerateDataSortedIndexes();

        protected internal abstract int SlicerItemCount { get; }

        protected internal abstract int SlicerVisibleItemCount { get; }

        abstract internal bool RequireManualUpdate { get; set; }

        public abstract bool FilterCleared { get; }

        public abstract ISlicerItems VisibleSlicerItems { get; }

        /// <summary>
        /// Turns a display position into an item index. In the two data-aware modes the array is
        /// indexed directly. In other modes a null array leaves the index unchanged. Example: with
        /// SortedIndexes {2, 0, 1}, position 0 maps to item 2.
        /// </summary>
        private protected int MapItemIndex(int index)
        {
            switch (_crossFilter)
            {
                case SlicerCrossFilterType.ShowItemsWithDataAtTop:
                case SlicerCrossFilterType.HideButtonsWithNoData:
                    return SortedIndexes[index];
                default:
                    int[] r = SortedIndexes;
                    return (r != null) ? r[index] : index;
            }
        }

        private protected abstract ISlicerItem GetSlicerItem(string name);

        private protected abstract ISlicerItem GetSlicerItem(int index);

        public abstract void ClearAllFilters();

        private protected abstract void DeleteCore();

        internal abstract bool LoadAfterImport(Workbook workbook);

        public abstract void Select(params int[] indexes);

        public abstract void Select(int start, int end, bool reverse);

        public abstract void InitializeBatching();

        public abstract void TerminateBatching(bool applyFilter);

        /// <summary>
        /// The default writes nothing; derived caches override this to add their own extension XML.
        /// </summary>
        internal virtual void ExportExtensionData(XmlWriter writer, ExportContext context)
        {
            // do nothing
        }

        private protected abstract SlicerCache CreateInstance(SlicerCaches slicerCaches);

        public SlicerSort SortItems
        {
            get => _sortOrder;
            set => SetSortOrder(value);
        }

        /// <summary>
        /// Unlike the public SortItems, this interface setter also redraws every attached slicer,
        /// but only when the order actually changed.
        /// </summary>
        SlicerSort ISlicerCache.SortItems
        {
            get => _sortOrder;
            set
            {
                if (SetSortOrder(value))
                {
                    for (int i = 0, c = _usingSlicers.Length; i < c; ++i)
                    {
                        _usingSlicers[i].NotifyUI(true, true, true);
                    }
                }
            }
        }
  
        /// <summary>
        /// Returns true only for a real change, and drops the cached order so the next
        /// SortedIndexes read rebuilds it under the new sort.
        /// </summary>
        bool SetSortOrder(SlicerSort sortOrder)
        {
            if (sortOrder != _sortOrder)
            {
                _sortedIndexes = null;
                _sortOrder = sortOrder;
                return true;
            }

            return false;
        }

        ISlicerItems ISlicerCache.SlicerItems => this;

        int ISlicerItems.Count => SlicerItemCount;

        ISlicers ISlicerCache.Slicers => this;

        int ISlicers.Count => _usingSlicers.Length;

        /// <summary>
        /// The base cache is reused as is; derived caches can override this to return a cache bound
        /// to another workbook.
        /// </summary>
        internal virtual SlicerCache Retarget(Workbook workbook) => this;
   
        ISlicer ISlicers.this[int index] => _usingSlicers[index];

        /// <summary>
        /// Returns null when IsAvailable reports false or the workbook uses the shape engine. A
        /// negative x or y is replaced by the active cell's position, measured as the distance from
        /// the sheet origin to that cell. A negative width or height becomes 192 or 264.
        /// </summary>
        ISlicer ISlicers.Add(IWorksheet sheet, string name, string caption, int x, int y, int width, int height)
        {
            if (!IsAvailable())
                return null;

            var worksheet = (Worksheet)sheet;

            if (worksheet._workbook.CompatibleFeatures.ShapeEngine)
                return null;
            
            if (x < 0 || y < 0)
            {
                worksheet._view.GetActiveCell(out var row, out var col);
                AnchorPoint ap = new(row, 0, col, 0);
                worksheet.Drawing.GetDistance(ref AnchorPoint.Origin, ref ap, out double fx, out double fy);

                if (x < 0)
                    x = (int)fx;

                if (y < 0)
                    y = (int)fy;
            }

            if (width < 0)
                width = 192;
            if (height < 0)
                height = 264;

            string sourceName = SourceName;
            // The name starts from the given name, else the source name, and is made unique by the
            // workbook collection. The start anchor stores the position as offsets from row 0 and
            // column 0, clamped to at least 0. The end anchor stores the height and width, each at
            // least 1.
            Slicer slicer = new()
            {
                Name = _slicerCaches.GenerateSlicerName(name ?? sourceName, sourceName ?? _name),
                Caption = caption ?? sourceName,
                _startAnchorPoint = new AnchorPoint(0, Math.Max(0, y), 0, Math.Max(0, x)),
                _endAnchorPoint = new AnchorPoint(0, Math.Max(1, (int)height), 0, Math.Max(1, (int)width)),
                _placement = Placement.FreeFloating,
            };
            // The slicer is attached before Init and AddSlicer, so it already knows its cache and
            // is registered by name when the drawing receives it.
            Attach(slicer);
            slicer.Init(worksheet);
            worksheet.Drawing.AddSlicer(slicer, true, true);
            return slicer;
        }

        /// <summary>
        /// Data, filter, item-count and delete changes invalidate the display order. The method
        /// returns true only if a cached array was actually dropped; other reasons return false.
        /// </summary>
        private protected virtual bool SetDirtyCore(ChangeReasons reason)
        {
            switch (reason)
            {
                case ChangeReasons.Data:
                case ChangeReasons.Filter:
                case ChangeReasons.ItemCount:
                case ChangeReasons.Delete:
                    return ClearSortedItems();
            }

            return false;
        }

        private protected virtual bool ClearSortedItems()
        {
            if (_sortedIndexes != null)
            {
                _sortedIndexes = null;
                return true;
            }
            else
                return false;
        }

        internal enum ChangeReasons
        {
            General,
            Header,
            Data,
            Filter,
            ItemCount,
            Delete,
            ClearAllItems,
            Slicer,
        }

        /// <summary>
        /// Attached slicers are notified only when SetDirtyCore reports a change. In the base
        /// class, a reason that arrives while no order is cached reaches no slicer.
        /// </summary>
        internal void SetDirty(ChangeReasons reason, bool notifyUI = true)
        {
            if (SetDirtyCore(reason))
            {
                int c = _usingSlicers._size;
                if (c != 0)
                {
                    var items = this._usingSlicers._innerArray;

                    for (int i = 0; i < c; ++i)
                    {
                        items[i].OnSlicerCacheChanged(reason, notifyUI);
                    }
                }
                
            }
        }

        virtual public string SourceName => _sourceName; 

        /// <summary>
        /// Once a cache has a name and belongs to a collection, renaming goes through UpdateName so
        /// the dictionary key stays in step. That call can decline, leaving _name as it was. The
        /// first naming, or a cache with no collection, assigns the field directly.
        /// </summary>
        internal void SetName(string value)
        {
            if (_slicerCaches != null && !string.IsNullOrEmpty(_name))
            {
                _slicerCaches.UpdateName(this, value);
            }
            else
            {
                _name = value;
            }
        }

        public string Name
        {
            get => _name; 
            // After the cache is renamed, any workbook defined name found under the old name is
            // given the new one as well.
            set
            {
                var oldName = _name;

                SetName(value);

                if (oldName != null)
                {
                    DefinedName name = (DefinedName)_slicerCaches.Workbook.Names[oldName, null];

                    name?.SetName(value);
                }
            }
        }

        bool ISlicerCache.RequireManualUpdate
        {
            get => RequireManualUpdate;

            set
            {
                if (RequireManualUpdate != value)
                {
                    RequireManualUpdate = value;
                    NotifyUI();
                }
            }
        }

        internal void NotifyUI()
        {

            int c = _usingSlicers._size;
            var items = this._usingSlicers._innerArray;

            for (int i = 0; i != c; ++i)
            {
                items[i].NotifyUI(true, true, true);
            }

        }

        internal virtual void DisableFiltering()
        {
        }

        virtual public bool List => false;
 
        int ISlicerCache.Index => _slicerCaches.GetIndex(this);

        /// <summary>
        /// Changing the mode first drops the cached order and notifies slicers with the Data
        /// reason, so the array is rebuilt for the new mode. A final redraw follows.
        /// </summary>
        public SlicerCrossFilterType CrossFilterType
        {
            get => _crossFilter;
            set
            {
                if (_crossFilter != value)
                {
                    SetDirty(ChangeReasons.Data);

                    _crossFilter = value;

                    NotifyUI();
                }
            }
        }

        bool ISlicerCache.List => false;

        ITable ISlicerCache.ListObject => ListObject;

        /// <summary>The source table of a table slicer's cache; null for other caches.</summary>
        internal virtual Table ListObject => null;

        ISlicerItem ISlicerItems.this[string name] => GetSlicerItem(name);
 
        /// <summary>
        /// A null array gives null. Otherwise each name is looked up on its own and the results are
        /// wrapped in order, so the list keeps the caller's positions.
        /// </summary>
        ISlicerItem ISlicerItems.Range(params string[] names)
        {
            if (names == null)
                return null;
            int length = names.Length;
            ISlicerItem[] items = new ISlicerItem[length];
            for (int i = 0; i != length; ++i)
            {
                items[i] = GetSlicerItem(names[i]);
            }

            return new MultipleSlicerItems(items);
        }

        ISlicer ISlicers.this[string name] => FindSlicer(name);
 
        /// <summary>
        /// A linear, case-insensitive search over the attached slicers that returns the first
        /// match, or null.
        /// </summary>
        private ISlicer FindSlicer(string name)
        {
            int c = _usingSlicers._size;

            if (c != 0)
            {
                var items = this._usingSlicers._innerArray;

                for (int i = 0; i != c; ++i)
                {
                    if (String.Equals(items[i].Name, name, StringComparison.OrdinalIgnoreCase))
                        return items[i];
                }
            }

            return null;
        }
        
        /// <summary>
        /// Uses the same position-to-item mapping as MapItemIndex before fetching the item.
        /// </summary>
        public ISlicerItem this[int index]
        {
            get
            {
                switch (_crossFilter)
                {
                    case SlicerCrossFilterType.ShowItemsWithDataAtTop:
                    case SlicerCrossFilterType.HideButtonsWithNoData:
                        return GetSlicerItem(SortedIndexes[index]);
                    default:
                        int[] a = SortedIndexes;
                        return GetSlicerItem((a == null) ? index : a[index]);
                }
            }
        }

        void ISlicerCache.Delete()
        {
            Delete(true, true);
        }

        /// <summary>
        /// Walks the slicers from last to first, which keeps the remaining indexes valid if
        /// deleting one detaches it from this list. Slicers with no drawing or on a disposed
        /// worksheet are skipped. The cache then deletes its own data and leaves the collection,
        /// also dropping any cut-clipboard entry under its name.
        /// </summary>
        internal void Delete(bool notifyUI, bool fireEvent)
        {
            var items = this._usingSlicers._innerArray;
            int c = this._usingSlicers._size;
            if (c > 0)
            {
                for (int i = c - 1; i >= 0; i--)
                {
                    var slicer = items[i];
                    var worksheetDrawing = slicer.WorksheetDrawing;
                    if (worksheetDrawing != null && !worksheetDrawing.Worksheet.IsDisposed)
                    {
                        items[i]._parent.Delete(notifyUI, fireEvent, true, true);
                    }
                }
            }

            this.DeleteCore();
            _slicerCaches.Remove(this, true);
        }

        /// <summary>
        /// The slicer always points back to this cache. It is added to this list and the workbook's
        /// slicer map only if no slicer of that name (case-insensitive) is registered yet, because
        /// the map rejects duplicate keys.
        /// </summary>
        internal void Attach(Slicer slicer)
        {
            slicer._slicerCache = this;
            if (_slicerCaches.GetSlicer(slicer.Name) == null)
            {
                _usingSlicers.Add(slicer);
                _slicerCaches.AddSlicer(slicer);
            }
        }

        /// <summary>
        /// Does nothing unless the slicer was attached here. When removeSlicerCache is set and the
        /// last slicer leaves, the cache leaves the active collection but is parked in the cutting
        /// collection, so FindSlicerCache can later bring it back.
        /// </summary>
        internal void Detach(Slicer slicer, bool removeSlicerCache)
        {
            if (_usingSlicers.Remove(slicer))
            {
                _slicerCaches.RemoveSlicer(slicer);

                if (removeSlicerCache)
                {
                    if (_usingSlicers.Length == 0)
                    {
                        _slicerCaches.Remove(this);
                        _slicerCaches.AddSlicerCacheToCuttingCollection(this);
                    }
                }
            }
        }

        void ISlicerCache.ClearDateFilter()
        {
            ClearAllFilters();
        }

        void ISlicerCache.ClearManualFilter()
        {
            ClearAllFilters();
        }

        /// <summary>
        /// Copies only the source name, cross filter, custom-sort flag and sort order. The name,
        /// slicers and cached order are not carried over. With no target worksheet the clone has no
        /// owning collection.
        /// </summary>
        internal virtual SlicerCache Clone(Worksheet targetWorksheet, bool cloneRelatedObjects)
        {
            var cloned = CreateInstance(targetWorksheet == null ? null : targetWorksheet._workbook.SlicerCaches);

            cloned._sourceName = _sourceName;
            cloned._crossFilter = _crossFilter;
            cloned._customListSort = _customListSort;
            cloned._sortOrder = _sortOrder;

            return cloned;
        }
    }
}
