/*
 * Caches the style data for a single worksheet range, a multi-range or a differential format, and
 * refreshes it lazily against the workbook style storage's version counter. Each constructor picks
 * the source. The range forms record the flattened style id of the first cell, while the
 * storage-only forms start without a range and may carry a differential format. UpdateStyles
 * compares the current id and version with the cached ones, and only on a change does it reload
 * _styleData and let the subclass rebuild its own data through UpdateLocalData. Dirty forces the
 * next reload, and NotifyStyleUIChanged pushes repaint and recalculation notices to whatever
 * target the object was built for.
 */
using System;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.API
{
    internal abstract class CacheableRangeStyleImpl
    {
        internal Range _worksheetRange;
        internal MultiRange _multiRange;
        internal Range[] _worksheetRanges;
        /// <summary>
        /// Storage version at which _styleData was last read; zero means stale.
        /// </summary>
        internal int _currentVersion;
        internal WorksheetStyleStorage _worksheetStyleStorage;
        internal WorkbookStyleStorage _workbookStyleStorage;
        /// <summary>
        /// Id the cache was built from: a flattened style id for ranges, or the DxfId when a
        /// differential format is set. A value of int.MinValue means there is nothing to load.
        /// </summary>
        internal int _namedStyleDataId;
        internal StyleData _styleData;
        internal IDxf _differentialFormat;
        internal bool _isExtendDxfStorage;
        internal bool _immutable;

        internal int Row
        {
            get { return _worksheetRange._row; }
        }

        internal int Column
        {
            get { return _worksheetRange._column; }
        }

        internal int Row2
        {
            get { return _worksheetRange._row2; }
        }

        internal int Column2
        {
            get { return _worksheetRange._column2; }
        }

        public CacheableRangeStyleImpl(bool immutable)
        {
            _immutable = immutable;
        }

        public CacheableRangeStyleImpl(Range worksheetRange)
        {
            _worksheetRange = worksheetRange;
            _workbookStyleStorage = (_worksheetStyleStorage = worksheetRange._worksheetStyleStorage).
                _workbookStyleStorage;
            // Negative row or column values are clamped to 0 so the id is read from an existing
            // cell position.
            _namedStyleDataId = worksheetRange._worksheet._styleStorage.
                GetFlattenStyleDataId(Math.Max(0, worksheetRange._row), Math.
                Max(0, worksheetRange._column));
        }

        public CacheableRangeStyleImpl(MultiRange multiRange)
        {
            _worksheetRange = null;

            // Only the first range supplies the storages and the starting style id, so the
            // multi-range must hold at least one range or the index throws.
            var firstRange = (_worksheetRanges = (_multiRange = multiRange)._ranges)[0];
            _workbookStyleStorage = (_worksheetStyleStorage = firstRange._worksheetStyleStorage).
                _workbookStyleStorage;
            _namedStyleDataId = firstRange._worksheet._styleStorage.
                GetFlattenStyleDataId(Math.Max(0, firstRange._row), Math.
                    Max(0, firstRange._column));
        }

        public CacheableRangeStyleImpl(WorkbookStyleStorage workbookStyleStorage)
            => _workbookStyleStorage = workbookStyleStorage;

        public CacheableRangeStyleImpl(Range worksheetRange, IDxf differentialFormat) :
            this(worksheetRange)
            => _differentialFormat = differentialFormat;

        public CacheableRangeStyleImpl(WorkbookStyleStorage workbookStyleStorage,
            IDxf differentialFormat, bool immutable, bool isExtendDxfStorage) :
            this(workbookStyleStorage)
        {
            _differentialFormat = differentialFormat;
            _immutable = immutable;
            _isExtendDxfStorage = isExtendDxfStorage;
        }

        protected abstract void UpdateLocalData();

        protected virtual void UpdateStyles()
        {
            var workbookStyleStorage = _workbookStyleStorage;
            var version = workbookStyleStorage.GetVersion();
            int id;
            
            // Differential formats bypass cell lookup and track their own DxfId, refreshing when
            // either the id or the storage version moves.
            if (_differentialFormat != null)
            {
                id = _differentialFormat.DxfId;
                if (id != _namedStyleDataId || _currentVersion != version)
                {
                    _namedStyleDataId = id;
                    // With an id of int.MinValue, _styleData keeps its previous value, but
                    // UpdateLocalData still runs and the version is still recorded.
                    if (id != int.MinValue)
                    {
                        // The flag selects which of the two workbook tables the id indexes.
                        _styleData = _isExtendDxfStorage?
                            workbookStyleStorage._extendDxfs.Get(id):
                            workbookStyleStorage._differentialFormats.Get(id);
                    }
                    UpdateLocalData();
                    _currentVersion = version;
                }
                return;
            }

            if (_worksheetRange != null)
            {
                id = _worksheetStyleStorage.GetFlattenStyleDataId(
                    _worksheetRange._row, _worksheetRange._column);
                // A changed cell style id calls Dirty, which zeroes _currentVersion so the version
                // test below succeeds even when the storage version itself is unchanged.
                if (id != _namedStyleDataId)
                {
                     Dirty();
                    _namedStyleDataId = id;
                }
            }
            else
            {
                var ranges = _worksheetRanges;
                if (ranges != null)
                {
                    id = _worksheetStyleStorage.GetFlattenStyleDataId(ranges[0]._row, ranges[0]._column);
                    if (id != _namedStyleDataId)
                    {
                        Dirty();
                        _namedStyleDataId = id;
                    }
                }
                else
                {
                    // With neither a range nor ranges, the stored id stays, and a reload happens
                    // only on a version change.
                    id = _namedStyleDataId;
                }
            }

            // Example: cached version 5 and storage version 5 with the same id means nothing
            // happens. If the id changed, Dirty sets 0, and 0 differs from 5, so the data reloads
            // and 5 is stored again.
            if (id != int.MinValue && _currentVersion != version)
            {
                _styleData = workbookStyleStorage._styleDatas.Get(id);
                UpdateLocalData();
                _currentVersion = version;
            }
        }

        protected void Dirty() => _currentVersion = 0;

        protected void NotifyStyleUIChanged(ActionCategory invalidateCategory = ActionCategory.General)
        {
            var workbookSet = _workbookStyleStorage._workbookSet;
            // Without an attached UI manager there is nothing to repaint, so neither painting nor
            // calculation is notified.
            if (!workbookSet._isUIManagerAttached)
                return;

            if(_worksheetRange != null)
            {
                // The layout flag is the Layout bit of the category, passed on so the calculation
                // engine knows whether sizes may have changed.
                _worksheetRange.NotifyPaintingChange2CalcEngine(
                    (invalidateCategory & ActionCategory.Layout) != 0);
                _worksheetRange.NotifyStyleUIChanged(invalidateCategory);
                return;
            }

            var worksheetRanges = _worksheetRanges;
            if(worksheetRanges != null)
            {
                var layout =(invalidateCategory & ActionCategory.Layout) != 0;
                for(var i = 0; i< worksheetRanges.Length; i++)
                {
                    worksheetRanges[i].NotifyPaintingChange2CalcEngine(layout);
                }

                // The active-sheet test uses only the first range's worksheet, and one
                // invalidation covers the whole boundary of the multi-range.
                var worksheet = worksheetRanges[0]._worksheet;
                if(worksheet == worksheet._workbook.ActiveSheet)
                {
                    var boundary = _multiRange.Boundary;

                    workbookSet._uiManager.Invalidate(worksheet,
                        boundary.Row, boundary.Column, boundary.Row2, boundary.Column2,
                        invalidateCategory);
                }

                return;
            }

            // With no range at all, a differential format tied to a worksheet repaints that entire
            // sheet. Otherwise the workbook is told that its visuals changed and the active sheet,
            // if any, is repainted whole.
            var andLayout = (invalidateCategory & ActionCategory.Layout) != 0;
            var ownerSheet = _differentialFormat?.Worksheet;
            if (ownerSheet != null)
            {
                if (andLayout && ownerSheet.IsDrawingObjectAvailable())
                    ownerSheet._drawing.InvalidateLayout(0, 0);

                // The -1 arguments are passed in place of a cell area, alongside the whole-sheet
                // invalidation that follows.
                ownerSheet.NotifyPaintingChange2CalcEngine(-1, -1, -1, -1, andLayout);
                workbookSet._uiManager.Invalidate(ownerSheet,
                    0, 0, ownerSheet._rowCount - 1, ownerSheet._columnCount - 1,
                    invalidateCategory);
            }
            else
            {
                var workbook = _workbookStyleStorage._workbook;
                workbook.NotifyVisualChanged();
                if((ownerSheet = workbook.ActiveSheet) != null)
                    workbookSet._uiManager.Invalidate(ownerSheet,
                        0, 0, ownerSheet._rowCount - 1, ownerSheet._columnCount - 1,
                        invalidateCategory);
            }
        }
    }
}
