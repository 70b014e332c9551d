/*
 * Wraps a SharpCells workbook for the Excel page exporter, loading it either from a
 * compound-document stream or from a file path. The stream constructor reads the "Workbook" stream
 * of the storage as an Excel7 BIFF file, then marks the data read only before wrapping it. Both
 * constructors also wrap the sheet collection and switch the workbook to a custom palette. The
 * remaining members pass calls to the library, mostly to manage workbook-level names: adding,
 * renaming, removing, listing and shifting them, plus row grouping on the first sheet.
 */
using GrapeCity.CompoundDocument;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.IO;
using GrapeCity.SharpCells.MSApi;
using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator
{
    internal class Workbook
    {
        protected readonly global::GrapeCity.SharpCells.Workbook _workbook;
        private readonly Worksheets _worksheets;

        internal Workbook(Stream stream)
        {
            var outerStorage = GrapeCity.CompoundDocument.Storage.OpenStorage(stream);
            try
            {
                // The workbook data lives in a stream named "Workbook" inside the compound
                // storage; the storage itself is closed in the finally block even when reading
                // fails.
                using (var workstream = outerStorage.OpenStream("Workbook"))
                {
                    var reader = new global::GrapeCity.SharpCells.Implementation.Biff.WorkbookReadDirector(new global::GrapeCity.SharpCells.Implementation.Biff.WorkbookReader());
                    var context = new global::GrapeCity.SharpCells.Implementation.Biff.WorkbookContext(null) { Workbook = new global::GrapeCity.SharpCells.Implementation.WorkbookData() };
                    // Runtime optimization of the number-format, XF and font tables is turned off
                    // before the read.
                    context.Workbook.NumberFormatTable.RuntimeOptimization = false;
                    context.Workbook.XfTable.RuntimeOptimization = false;
                    context.Workbook.FontTable.RuntimeOptimization = false;
                    var manager = global::GrapeCity.SharpCells.Implementation.Biff.SerializationManager.GetManager(global::GrapeCity.SharpCells.FileFormat.Excel7, workstream);
                    reader.Read(manager, context);
                    // Read-only is set only after reading finishes, so the reader can still fill
                    // the data.
                    context.Workbook.ReadOnly = true;
                    _workbook = new global::GrapeCity.SharpCells.Workbook(context.Workbook);
                    _worksheets = new Worksheets(_workbook.Worksheets);
                    UseDefaultPalette = false; // because we are going to use excel 2007 formats and can change theme 
                }
            }
            finally
            {
                outerStorage.Close();
            }
        }

        internal Workbook(string path)
        {
            _workbook = new global::GrapeCity.SharpCells.Workbook(path);
            _worksheets = new Worksheets(_workbook.Worksheets);
            UseDefaultPalette = false; // because we are going to use excel 2007 formats and can change theme 
        }

        #region Public Members

        internal void SaveToStream(Stream stream, Uri uri)
        {
            _workbook.SaveToStream(stream, uri);
        }

        internal void Close()
        {
            _workbook.Close(false);
        }

        internal Worksheets Worksheets
        {
            get { return _worksheets; }
        }

        public void AddRange(string name, List<Cell> cells)
        {
            // Index 0 of the wrapper collection maps to the library's sheet 1, so the name always
            // refers to the first sheet. When no cells are given, no range is built and no name is
            // added.
            var range = _worksheets[0].BuildRangesFromCells(cells);
            if (range != null)
                _workbook.Names.Add(name, range);
        }

        internal void RemoveRange(string rangeName)
        {
            var name = _workbook.Names[rangeName];
            _workbook.Names.Remove(name);
        }

        internal string FullName
        {
            get { return _workbook.FullName; }
        }

        internal bool ReadOnlyRecommended
        {
            get { return _workbook.ReadOnlyRecommended; }
            set { _workbook.ReadOnlyRecommended = value; }
        }

        internal bool UseDefaultPalette
        {
            // Inverts the library flag, so setting this to false in the constructors turns the
            // custom palette on.
            get { return !_workbook.Colors.UseCustomPalette; }
            set { _workbook.Colors.UseCustomPalette = !value; }
        }

        internal void SetWriteProtectPassword(string password)
        {
            _workbook.SetWriteProtectPassword(password);
        }

        internal List<Range> GetAllNamedRanges(Worksheet worksheet)
        {
            var namedRanges = new List<Range>();
            // Every workbook name is wrapped against the given worksheet, whatever sheet its range
            // belongs to.
            foreach (global::GrapeCity.SharpCells.Name name in _workbook.Names)
                namedRanges.Add(worksheet.CreateNamedRange(name.RefersToRange, name.TheName));
            return namedRanges;
        }

        internal void RenameNamedRange(string oldName, string newName)
        {
            var name = _workbook.Names[oldName];
            // Unknown names are skipped without error.
            if (name != null)
                name.TheName = newName;
        }

        internal void CreateNamedRange(Worksheet worksheet, string newName, Range refersToRange)
        {
            // Converts a start-plus-size range into end positions: row 3 with a height of 4 gives
            // rows 3 to 6.
            var range = worksheet.CreateRangeImpl(refersToRange.RowNumber, refersToRange.RowNumber + refersToRange.RowsHeight - 1,
                refersToRange.ColumnNumber, refersToRange.ColumnNumber + refersToRange.ColumnWidth - 1);
            _workbook.Names.Add(newName, range);
        }

        internal void RemoveNamedRange(string oldName)
        {
            _workbook.Names.Remove(_workbook.Names[oldName]);
        }

        internal void MoveNamedRanges(int originRow, int distance)
        {
            // The library's name collection is indexed from 1, so the loop runs from 1 to Count
            // inclusive.
            for (int i = 1; i <= _workbook.Names.Count; i++)
            {
                var name = _workbook.Names[i];
                // Only names starting strictly below originRow move; a name starting on originRow
                // itself keeps its position.
                if (name.RefersToRange.Row > originRow)
                {
                    name.RefersToRange = name.RefersToRange.Offset(distance, 0);
                }
            }
        }

        internal void CreateRowsGrouping(int topRow, int bottomRow, bool collapsed)
        {
            // Grouping always targets the first worksheet of the underlying workbook.
            var rowRange = new RowsRange(_workbook.impl.Worksheets[0], topRow,
                bottomRow);
            (rowRange as global::GrapeCity.SharpCells.MSApi.Range).Group();
            if (collapsed)
            {
                rowRange.Collapse();
            }
        }

        #endregion Public Members
    }
}
