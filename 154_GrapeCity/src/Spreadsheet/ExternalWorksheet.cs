/*
 * Represents a sheet of another workbook as the formulas of an owner workbook see it. When linked,
 * it shares the associated Worksheet's data storage and layout manager and registers itself in
 * that sheet's _externalWorksheets; Unlink copies the recorded cells into storage of its own.
 * _grabbedRanges records the regions formulas have read. Reads inside those regions, or any read
 * when no regions exist, come from _dataStorage; other reads go to the live sheet and are added to
 * the regions, or give #REF! when no sheet is linked. UpdateValuesFrom refreshes the recorded
 * regions from a worksheet and can notify the calc engine. As an IStructuredObject it reports an
 * undefined object with no columns or range.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.Storages;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A wrapper whose _workbook is the owner workbook, not the workbook the sheet comes from; that
    /// one is _externalWorkbook.
    /// </summary>
    [DebuggerDisplay("{Name, nq} {_workbook.Name}")]
    internal sealed class ExternalWorksheet : WorksheetBase, ICalcWorksheet, IReferenceSource, IComparable, IStructuredObject, IEquatable<IStructuredObject>
    {
        /// <summary>
        /// The external workbook this sheet belongs to; its IsMissing and IsLinked state choose the
        /// read path in GetValue.
        /// </summary>
        internal ExternalWorkbook _externalWorkbook;
        /// <summary>
        /// The open sheet this wrapper reads through; null while unlinked.
        /// </summary>
        internal Worksheet _associatedWorksheet;
        /// <summary>
        /// Regions already read by formulas. Link sets it to a fresh empty set and MarkRead creates
        /// it on demand; null means every read is served from _dataStorage.
        /// </summary>
        private MergedCellStorage _grabbedRanges;
        private int _worksheetIndex;
        internal bool _refreshError;

        /// <summary>
        /// A sheet of externalWorkbook as the formulas of ownerWorkbook see it. With an
        /// associated (open) worksheet it is linked to that sheet's live storage; otherwise it
        /// keeps its own storage for the cached values.
        /// </summary>
        internal ExternalWorksheet(Workbook ownerWorkbook, ExternalWorkbook externalWorkbook, int worksheetIndex, Worksheet associatedWorksheet, string name)
            : base(name, associatedWorksheet != null)
        {
            // Owner and workbook set come from the formula's workbook; a null owner leaves
            // _workbookSet null.
            _workbook = ownerWorkbook;
            _workbookSet = ownerWorkbook?._workbookSet;
            _externalWorkbook = externalWorkbook;
            _worksheetIndex = worksheetIndex;
            if (associatedWorksheet != null)
                Link(associatedWorksheet);
        }

        internal override bool IsExternalWorksheet()
        {
            return true;
        }

        string ICalcWorksheet.Name
        {
            get { return Name; }
        }

        public override string Name
        {
            // A linked sheet follows renames of the open sheet; the setter ignores assignments.
            get { return _associatedWorksheet?.Name ?? base.Name; }
            set
            {
            }
        }

        /// <summary>
        /// Expects a non-null sheet. Resets the read regions and shares the sheet's storage, so
        /// reads are live until Unlink.
        /// </summary>
        public void Link(Worksheet associatedWorksheet)
        {
            _grabbedRanges = new MergedCellStorage(1);
            _associatedWorksheet = associatedWorksheet;
            associatedWorksheet._externalWorksheets.Add(this);
            _dataStorage = associatedWorksheet._dataStorage;
            _layoutManager = associatedWorksheet._layoutManager;
        }

        /// <summary>
        /// Must be called only while linked. The grabbed copy is taken first, while _dataStorage
        /// still points at the shared storage; if the source sheet is disposed the copy is null and
        /// _dataStorage becomes null.
        /// </summary>
        public void Unlink()
        {
            _dataStorage = GetGrabbedDataStorage();
            _associatedWorksheet._externalWorksheets.Remove(this);
            _associatedWorksheet = null;
            _layoutManager = null;
        }

        /// <summary>
        /// Builds new storage holding only the recorded regions, copied at the same coordinates;
        /// the returned storage is empty when nothing was recorded.
        /// </summary>
        internal WorksheetDataStorage GetGrabbedDataStorage()
        {
            WorksheetDataStorage source = _dataStorage;
            if (source._worksheet != null && !source._worksheet.IsDisposed)
            {
                WorksheetDataStorage newDataStorage = new WorksheetDataStorage(this);
                if (_grabbedRanges != null && !_grabbedRanges.IsEmpty())
                {
                    AdjustExpressionData adjustData = new AdjustExpressionData();
                    foreach (var reference in _grabbedRanges)
                    {
                        source.Copy(
                            reference.Row,
                            reference.Column,
                            reference.Row,
                            reference.Column,
                            reference.RowCount,
                            reference.ColumnCount,
                            newDataStorage,
                            false,
                            true,
                            false,
                            ref adjustData,
                            true,
                            true,
                            true,
                            false,
                            Worksheet.CopyType.General,
                            PasteSpecialOperation.None);
                    }
                }

                return newDataStorage;
            }

            return null;
        }

        internal sealed override Workbook GetActualWorkbook()
        {
            return null;
        }

        internal sealed override Names GetNames()
        {
            return _externalWorkbook._names;
        }

        /// <summary>
        /// Delegates to the open sheet when linked, otherwise uses this sheet's own storage.
        /// </summary>
        void ICalcWorksheet.Inject(int cell1Row, int cell1Column, int cell2Row, int cell2Column, out InjectedValue cellValue1, out InjectedValue cellValue2)
        {
            var worksheet = _associatedWorksheet;
            if (worksheet != null)
            {
                worksheet.Inject(cell1Row, cell1Column, cell2Row, cell2Column,
                    out cellValue1, out cellValue2);
            }
            else
            {
                Inject(cell1Row, cell1Column, cell2Row, cell2Column,
                    out cellValue1, out cellValue2);
            }
        }

        void ICalcWorksheet.Reject(InjectedValue cellValue1, InjectedValue cellValue2)
        {
            var worksheet = _associatedWorksheet;
            if (worksheet != null)
            {
                worksheet.Reject(cellValue1, cellValue2);
            }
            else
            {
                Reject(cellValue1, cellValue2);
            }
        }

        /// <summary>
        /// Unlinked sheets report fixed sizes of 16384 columns and 1048576 rows; the setters ignore
        /// values.
        /// </summary>
        public sealed override int ColumnCount
        {
            get
            {
                var worksheet = _associatedWorksheet;
                if (worksheet == null)
                {
                    return 16384;
                }
                return worksheet.ColumnCount;
            }

            set
            {
            }
        }

        public sealed override int RowCount
        {
            get
            {
                var worksheet = _associatedWorksheet;
                if (worksheet == null)
                {
                    return 1048576;
                }
                return worksheet.RowCount;
            }

            set
            {
            }
        }

        /// <summary>
        /// An unlinked sheet has nothing to calculate and returns 0.
        /// </summary>
        internal override byte EnsureCalculated(SpreadEvaluationContext context, int row, int column, int row2, int column2,
            bool enableDynamicArray, bool notifyUI = false)
        {
            var worksheet = _associatedWorksheet;
            return worksheet == null ? (byte)0 : worksheet.EnsureCalculated(context, row, column, row2, column2, enableDynamicArray, notifyUI);
        }

        public bool Supports3DReference
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Uses the position in the open workbook's sheet list when linked, otherwise the position
        /// in the external workbook's array, which is -1 if absent.
        /// </summary>
        protected override int Get3DReferenceIndex()
        {
            if (IsLinked())
            {
                return _associatedWorksheet._workbook._worksheets.IndexOf(_associatedWorksheet);
            }
            return Array.IndexOf(_externalWorkbook._externalWorksheets, this);
        }

        /// <summary>
        /// When the linked sheet belongs to another workbook set than the engine's, the workbook
        /// and sheet are looked up by name in the engine's set, and so is the owner workbook.
        /// </summary>
        private protected override Expression GetReferenceExpression(FormulaEngine formulaEngine)
        {
            var linkedWorksheet = _associatedWorksheet;
            if (linkedWorksheet != null)
            {
                var engine = (SpreadsheetFormulaEngine)formulaEngine;
                var workbookSet = engine.WorkbookSet;
                if (!ReferenceEquals(linkedWorksheet._workbookSet, workbookSet))
                {
                    Worksheet worksheet = null;
                    var workbookName = linkedWorksheet._workbook.Name;
                    var worksheetName = linkedWorksheet.Name;
                    var workbook = workbookSet._workbooks[workbookName];
                    if (workbook != null)
                    {
                        worksheet = workbook._worksheets[worksheetName];
                    }
                    if (worksheet != null)
                    {
                        var ownerWorkbook = workbookSet._workbooks[_workbook.Name];
                        if (ownerWorkbook != null)
                        {
                            return new ExternalReferenceSourceExpression(ownerWorkbook.GetExternalWorksheet(worksheet));
                        }
                    }
                    // No matching sheet or owner workbook in the engine's set gives an undefined
                    // reference that keeps both names.
                    return new UndefinedReferenceSourceExpression(workbookName, worksheetName);
                }
            }
            return new ExternalReferenceSourceExpression(this);
        }

        internal override void GetValue(SpreadEvaluationContext context, int row, int column, PrimitiveValue result, bool directValue)
        {
            // Reads into a CellValue and copies it into the caller's PrimitiveValue.
            CellValue valueResult = new();
            GetValue(context, row, column, ref valueResult);
            result.SetValue(ref valueResult, directValue);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void GetStoredValue(SpreadEvaluationContext context, int row, int column, ref CellValue result)
        {
            var dataStorage = _dataStorage;
            // A column with no data yields a reset (empty) value.
            var columnData = dataStorage[column];
            if (columnData != null)
            {
                columnData.GetValue(context, row, ref result);
            }
            else
            {
                result.Reset();
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal override void GetValue(SpreadEvaluationContext context, int row, int column, ref CellValue result)
        {
            // For a missing, unlinked workbook only recorded cells still have cached values; any
            // other cell gives #REF!.
            if (_externalWorkbook.IsMissing && !_externalWorkbook.IsLinked())
            {
                var reference = _grabbedRanges;
                if (reference != null && reference.IsOverlap(row, column, row, column))
                {
                    GetStoredValue(context, row, column, ref result);
                }
                else
                {
                    result.SetValue(context.Error = CalcError.Reference);
                }
                return;
            }

            var grabbedRanges = _grabbedRanges;
            var dataStorage = _dataStorage;
            // A cell counts as bound only when both its row and column are bound in the data
            // manager; bound cells are never served from the cache nor recorded.
            var isBindingData = dataStorage.IsBindingData() && dataStorage._dataManager.IsColumnBound(column) && dataStorage._dataManager.IsRowBound(row);
            // A null region set means no tracking, so every unbound cell comes straight from
            // storage.
            if (!isBindingData && (grabbedRanges == null || grabbedRanges.IsOverlap(row, column, row, column)))
            {
                GetStoredValue(context, row, column, ref result);
            }
            else if (!isBindingData && context.IsAcceptedUntrackedExternalCell)
            {
                GetStoredValue(context, row, column, ref result);
                grabbedRanges.Merge(row, column, row, column);
            }
            else
            {
                // The cell has not been read yet: fetch it from the live sheet and record it, or
                // give #REF! when unlinked.
                var worksheet = _associatedWorksheet;
                if (worksheet != null)
                {
                    if (!isBindingData)
                    {
                        grabbedRanges.Merge(row, column, row, column);
                    }
                    worksheet.GetValue(context, row, column, ref result);
                }
                else
                {
                    result.SetValue(context.Error = CalcError.Reference);
                }
            }
        }

        /// <summary>
        /// Records a read cell, creating the region set on first use.
        /// </summary>
        internal void MarkRead(int row, int column)
        {
            var reference = _grabbedRanges;
            if (reference == null)
            {
                reference = new MergedCellStorage(1);
                _grabbedRanges = reference;
            }
            reference.Merge(row, column, row, column);
        }

        internal bool IsLinked()
        {
            return _associatedWorksheet != null;
        }

        internal bool ContainsDependents()
        {
            var reference = _grabbedRanges;
            // True when any region has been read or the storage holds bound data.
            return (reference != null && !reference.IsEmpty()) || _dataStorage.IsBindingData();
        }

        /// <summary>
        /// Requires a non-null region set. When IsOverlap reports no overlap, overlapping pieces
        /// are removed and the whole rectangle is merged in.
        /// </summary>
        internal void GrabData(int row, int column, int row2, int column2)
        {
            var reference = _grabbedRanges;
            if (!reference.IsOverlap(row, column, row2, column2))
            {
                reference.RemoveOverlap(row, column, row2, column2);
                reference.Merge(row, column, row2, column2);
            }
        }

        #region ICalcWorksheet Members

        bool ICalcWorksheet.IsReferredTo(ICalcWorksheet worksheet)
        {
            // True only for the exact associated sheet instance.
            return ReferenceEquals(_associatedWorksheet, worksheet);
        }

        bool ICalcWorksheet.IsLinkedWith(ICalcWorksheet worksheet)
        {
            // Casts the argument to Worksheet and defers to the open sheet; unlinked gives false.
            return _associatedWorksheet != null && _associatedWorksheet.IsLinkedWith((Worksheet)worksheet);
        }

        bool ICalcWorksheet.IsExternal()
        {
            return true;
        }

        /// <summary>
        /// Reports an undefined structured object: no columns (ids -1, names null), zero header and
        /// totals rows, and an empty range.
        /// </summary>
        bool IStructuredObject.IsUndefined()
        {
            return true;
        }

        int IStructuredObject.GetColumnId(string columnName)
        {
            return -1;
        }

        string IStructuredObject.GetColumnName(int id)
        {
            return null;
        }

        void IStructuredObject.SetColumnName(int index, string columnName)
        {
        }

        int IStructuredObject.GetColumnIndex(int id)
        {
            return -1;
        }

        #endregion ICalcWorksheet Members

        #region IEquatable<IStructuredObject> Members

        bool IEquatable<IStructuredObject>.Equals(IStructuredObject other)
        {
            // Never equal to any structured object.
            return false;
        }

        #endregion IEquatable<IStructuredObject> Members

        /// <summary>
        /// For each recorded region, clears the cached cells and then copies the same rectangle
        /// from the target sheet; with no region set nothing happens.
        /// </summary>
        internal void UpdateValuesFrom(Worksheet targetWorksheet, bool notifyCalcEngine)
        {
            var grabbedRanges = _grabbedRanges;
            if (grabbedRanges != null)
            {
                AdjustExpressionData adjustData = new AdjustExpressionData();
                var otherDataStorage = targetWorksheet._dataStorage;
                var dataStorage = _dataStorage;
                foreach (var reference in grabbedRanges)
                {
                    var row = reference.Row;
                    var col = reference.Column;
                    dataStorage.Clear(row, col, reference.RowCount, reference.ColumnCount, true, true, false, true);
                    otherDataStorage.Copy(
                        row,
                        col,
                        row,
                        col,
                        reference.RowCount,
                        reference.ColumnCount,
                        dataStorage,
                        false,
                        true,
                        false,
                        ref adjustData,
                        true,
                        true,
                        true,
                        false,
                        Worksheet.CopyType.General,
                        PasteSpecialOperation.None);
                }
                // Notifies dependents over the whole sheet, 0..RowCount-1 by 0..ColumnCount-1,
                // which for an unlinked sheet spans 1048576 rows by 16384 columns.
                if (notifyCalcEngine)
                {
                    targetWorksheet._workbookSet._calcEngine.NotifyDependencyTree(this,
                        0, 0, RowCount - 1, ColumnCount - 1, false, false);
                }
            }
        }

        void ICalcWorksheet.GetSpilledArrayReference(EvaluationContext context, int row, int column, Value result)
        {
            if (_associatedWorksheet != null)
            {
                _associatedWorksheet.GetSpilledArrayReference((SpreadEvaluationContext)context, row, column, result);
                // Reference results are rebound to this wrapper, so later reads go through the
                // external sheet.
                if (result.ValueType >= ValueType.Reference)
                {
                    result._refSource = this;
                }
            }
            else
            {
                // Without an open sheet no spill range can be found, so #SPILL! is reported.
                context.Error = CalcError.Spill;
            }
        }

        bool ICalcWorksheet.IsSpillable(int row, int column, int row2, int column2)
        {
            var associatedWorksheet = _associatedWorksheet;
            // Only a linked sheet can spill, and only where the open sheet allows it.
            return associatedWorksheet != null && ((ICalcWorksheet)associatedWorksheet).IsSpillable(row, column, row2, column2);
        }

        ICalcWorksheet ICalcWorksheet.RowHeader
        {
            get
            {
                return null;
            }
        }

        ICalcWorksheet ICalcWorksheet.ColumnHeader
        {
            get
            {
                return null;
            }
        }

        ICalcWorksheet ICalcWorksheet.ColumnFooter
        {
            get
            {
                return null;
            }
        }

        ICalcWorksheet ICalcWorksheet.OwnerWorksheet
        {
            get
            {
                return this;
            }
        }

        ICalcWorkbook ICalcWorksheet.Workbook
        {
            get
            {
                return _externalWorkbook;
            }
        }

        ICalcWorksheet ICalcWorksheet.AssociatedWorksheet
        {
            get
            {
                return _associatedWorksheet;
            }
        }

        bool ICalcWorksheet.Visible
        {
            get { return true; }
        }

        RangeReference IStructuredObject.Range
        {
            get
            {
                return RangeReference.EmptyInternal;
            }
        }

        int IStructuredObject.HeaderRowCount
        {
            get
            {
                return 0;
            }
        }

        int IStructuredObject.TotalsRowCount
        {
            get
            {
                return 0;
            }
        }

        IReferenceSource IStructuredObject.ReferenceSource
        {
            get
            {
                return this;
            }
        }

        IStructuredObject IStructuredObject.GetReplacedStructuredObj()
        {
            return null;
        }

        int ICalcWorksheet.GetDisplayNumberFormatId(int row, int column)
        {
            var worksheet = _associatedWorksheet;
            // Unlinked sheets report format id 0.
            return worksheet != null ? worksheet.GetDisplayNumberFormatId(row, column) : 0;
        }

        int ICalcWorksheet.LastNonEmptyRow()
        {
            // Uses the open sheet's storage when linked; otherwise the cached storage.
            return (_associatedWorksheet != null ? _associatedWorksheet._dataStorage : _dataStorage).LastNonEmptyRow();
        }

        RangeReference ICalcWorksheet.TrimDataRange(EvaluationContext context, RangeReference range)
        {
            var worksheet = _associatedWorksheet;
            // Unlinked sheets return the range (0,0,0,0) instead of trimming.
            return worksheet != null ? (RangeReference)worksheet.TrimDataRange(context, range) : new RangeReference(0, 0, 0, 0);
        }

        /// <summary>
        /// Same decision as the single-cell read, but on a rectangle. Being inside a defined name
        /// also forces reading from the cache, and only the top-left row and column are checked for
        /// binding.
        /// </summary>
        private protected override void GetValue(IEvaluationContext context, int row, int column, int row2, int column2, IValuesArray result, bool keepEmptyValue)
        {
            var ctx = (SpreadEvaluationContext)context;
            ArrayConstants ret = (ArrayConstants)result;
            if (_externalWorkbook.IsMissing && !_externalWorkbook.IsLinked())
            {
                var reference = _grabbedRanges;
                if (reference != null && reference.IsOverlap(row, column, row2, column2))
                {
                    WorksheetBase.GetValue(ctx, _dataStorage, row, column, row2, column2, false, (ArrayConstants)result, keepEmptyValue);
                    return;
                }
                context.Error = CalcError.Reference;
                return;
            }
            var grabbedRanges = _grabbedRanges;
            var dataStorage = _dataStorage;
            bool isBindingData = dataStorage.IsBindingData() && dataStorage._dataManager.IsColumnBound(column) && dataStorage._dataManager.IsRowBound(row);
            // Reads the whole rectangle from the cache when IsOverlap reports it against the
            // recorded regions.
            if (!isBindingData && (((SpreadEvaluationContext)context)._isInDefinedName || (grabbedRanges == null || grabbedRanges.IsOverlap(row, column, row2, column2))))
            {
                WorksheetBase.GetValue((SpreadEvaluationContext)context, _dataStorage, row, column, row2, column2, false, (ArrayConstants)result, keepEmptyValue);
                return;
            }
            var worksheet = _associatedWorksheet;
            if (worksheet != null)
            {
                if (!isBindingData)
                {
                    grabbedRanges.Merge(row, column, row2, column2);
                }
                // The live read passes the open sheet's binding state, and the rectangle is
                // recorded first unless bound.
                WorksheetBase.GetValue((SpreadEvaluationContext)context, worksheet._dataStorage, row, column, row2, column2, worksheet.IsBindingData(), (ArrayConstants)result, keepEmptyValue);
            }
            else
            {
                context.Error = CalcError.Reference;
            }
        }

        /// <summary>
        /// Variant that writes into spilledValues starting at writeIndex, following the same
        /// missing, cached and live cases.
        /// </summary>
        private protected override void GetValue(IEvaluationContext context, int row, int column, int row2, int column2, CellValue[] spilledValues, int writeIndex)
        {
            var ctx = (SpreadEvaluationContext)context;
            if (_externalWorkbook.IsMissing && !_externalWorkbook.IsLinked())
            {
                var reference = _grabbedRanges;
                if (reference != null && reference.IsOverlap(row, column, row2, column2))
                {
                    WorksheetBase.GetValue(ctx, _dataStorage, row, column, row2, column2, spilledValues, writeIndex);
                    return;
                }
                context.Error = CalcError.Reference;
                return;
            }
            var grabbedRanges = _grabbedRanges;
            var dataStorage = _dataStorage;
            bool isBindingData = dataStorage.IsBindingData() && dataStorage._dataManager.IsColumnBound(column) && dataStorage._dataManager.IsRowBound(row);
            if (!isBindingData && (ctx._isInDefinedName || (grabbedRanges == null || grabbedRanges.IsOverlap(row, column, row2, column2))))
            {
                WorksheetBase.GetValue(ctx, _dataStorage, row, column, row2, column2, spilledValues, writeIndex);
                return;
            }
            var worksheet = _associatedWorksheet;
            if (worksheet != null)
            {
                if (!isBindingData)
                {
                    grabbedRanges.Merge(row, column, row2, column2);
                }
                WorksheetBase.GetValue(ctx, worksheet._dataStorage, row, column, row2, column2, spilledValues, writeIndex);
            }
            else
            {
                context.Error = CalcError.Reference;
            }
        }

        /// <summary>
        /// A linked read records the cell through GrabData before taking the text from the open
        /// sheet; unlinked sheets use the base.
        /// </summary>
        internal override string GetTextCore(int row, int column)
        {
            var worksheet = _associatedWorksheet;
            if (worksheet != null)
            {
                GrabData(row, column, row, column);
                return worksheet.GetTextCore(row, column);
            }

            return base.GetTextCore(row, column);
        }
    }
}
