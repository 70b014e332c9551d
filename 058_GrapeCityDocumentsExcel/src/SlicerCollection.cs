/*
 * Presents the slicers of one slicer cache as a collection. Each access creates a fresh Slicer2
 * wrapper bound to the worksheet named by the record's TargetName. The indexers, Count and Add
 * refresh the workbook's fonts first, but enumeration does not. Add checks its arguments,
 * registers a new record in the target sheet's slicer context under this cache's name, and places
 * a text-box shape at the given position.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class SlicerCollection : ISlicers, System.Collections.IEnumerable
    {
        private readonly IWorkbook _workbook;
        private readonly SlicerCache3 _slicerCache;

        public SlicerCollection(IWorkbook workbook, SlicerCache3 slicerCache)
        {
            _workbook = workbook;
            _slicerCache = slicerCache;
        }

        public ISlicer this[int index]
        {
            get
            {
                ((Workbook)_workbook).WorkbookModel.RefreshFonts();
                // Wrappers are not cached, so two reads of the same index return different Slicer2
                // objects over the same record.
                IWorksheet worksheet = _workbook.Worksheets[this._slicerCache.Slicers[index].TargetName];
                return new Slicer2(worksheet, this._slicerCache.Slicers[index]);
            }
        }

        public ISlicer this[string name]
        {
            get
            {
                ((Workbook)_workbook).WorkbookModel.RefreshFonts();
                IWorksheet worksheet = _workbook.Worksheets[this._slicerCache.Slicers[name].TargetName];
                return new Slicer2(worksheet, this._slicerCache.Slicers[name]);
            }
        }

        public int Count
        {
            get
            {
                ((Workbook)_workbook).WorkbookModel.RefreshFonts();
                return this._slicerCache.Slicers.Count;
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            for (int i = 0; i < this._slicerCache.Slicers.Count; i++)
            {
                IWorksheet worksheet = _workbook.Worksheets[this._slicerCache.Slicers[i].TargetName];
                yield return new Slicer2(worksheet, this._slicerCache.Slicers[i]);
            }
        }

        public ISlicer Add(IWorksheet worksheet, string name, string caption, double top, double left, double width, double height)
        {
            if (worksheet == null)
            {
                throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionSlicerNoWorksheet2);
            }
            // Zero is allowed for position and size; only negative values are rejected. All checks
            // run before any state changes, so a rejected call adds nothing.
            if (top < 0.0 || left < 0.0 || width < 0.0 || height < 0.0)
            {
                throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionSlicerInvalidSize2);
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionSlicerInvalidName2);
            }
            ((Workbook)_workbook).WorkbookModel.RefreshFonts();
            Worksheet2 sheet = (Worksheet2)worksheet;
            // The record is created before the shape. AddTextBox takes left before top, the
            // reverse of this method's parameter order.
            SlicerCache4 slicerInfo = (SlicerCache4)sheet.Core.SlicerContext.oi.Add(name, caption, _slicerCache.Name);
            sheet.Core.Shapes.AddTextBox(slicerInfo, left, top, width, height);
            return new Slicer2(worksheet, slicerInfo);
        }
    }
}
