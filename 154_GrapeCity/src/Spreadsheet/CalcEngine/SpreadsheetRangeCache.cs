/*
 * Caches lookups over a worksheet rectangle (_row, _column to _row2, _column2) and plugs that
 * cache into dependency tracking. For XLOOKUP and MATCH, FindEqualsForRest reads the worksheet's
 * column storage directly, walking columns left to right and blocks top to bottom and feeding each
 * value to AddCache until the searched value turns up; row and column report where it stopped. The
 * cache also calculates its rectangle once on demand, trims it to the data lazily and remembers
 * the last criteria match. TrackingCalcNode.Add gives it an ExpressionRangeIndex, StopTracking
 * registers the rectangle in the worksheet's dependency tree, and every SetDirty variant clears
 * the whole cache.
 */
using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.Spreadsheet.CalcEngine
{
    internal sealed class SpreadsheetRangeCache : RangeCache, ITrackingCellData, IExpressionRangeContainer
    {
        /// <summary>
        /// Bit 10, passed as the precedent flags when StopTracking registers the rectangle.
        /// </summary>
        internal const PrecedentFlags PRECEDENT_FLAGS = (PrecedentFlags)(1 << 10);
   
        #region Fields

        /// <summary>
        /// Single-entry memo: only the most recent criteria key and its bitmap are kept, and
        /// SetCriteriaMatch overwrites both.
        /// </summary>
        private CriteriaKey _lastMatchedKey;
        private IndexBitmap _lastMatchedBitmap;
        /// <summary>
        /// Set only after a calculation pass with no error; nothing in this class clears it, so
        /// later EnsureEvaluated calls skip the worksheet.
        /// </summary>
        private bool _ensureEvaluated;
        /// <summary>
        /// Reference.Empty marks the range as not yet trimmed; a trim that itself comes back empty
        /// is recomputed on every read.
        /// </summary>
        private Reference _trimDataRange;

        #endregion

        #region Constructor

        public SpreadsheetRangeCache(IReferenceSource source, int row, int column, int row2, int column2)
            : base(source, row, column, row2, column2)
        {
            _trimDataRange = Reference.Empty;
        }

        #endregion        

        #region Public methods

        internal byte EnsureEvaluated()
        {
            if (!_ensureEvaluated)
            {
                WorksheetBase worksheet = (WorksheetBase)_source;
                // Calculates the whole rectangle; a nonzero error is returned and leaves the flag
                // unset, so the next call tries again.
                byte error = worksheet.EnsureCalculated(_row, _column, _row2, _column2, true);
                if (error == 0)
                    _ensureEvaluated = true;
                return error;
            }
            return 0;
        }

        internal Reference TrimDataRange
        {
            get
            {
                if (_trimDataRange.IsEmpty())
                    _trimDataRange = ((WorksheetBase)_source).TrimDataRange(_row, _column, _row2, _column2);
                return _trimDataRange;
            }
        }

        #endregion        
        #region ITrackingCellData Members

        /// <summary>
        /// Zero means the cache was never registered, and StopTracking then does nothing.
        /// </summary>
        public int ExpressionRangeIndex { get; set; }

        DependentRangeTypes ITrackingCellData.Type =>
            DependentRangeTypes.Data;

        #endregion        
        #region ColumnData support for XLOOKUP and MATCH

        ColumnData IExpressionRangeContainer.ColumnData =>
            null;

        /// <summary>
        /// Scans column by column, starting at the given row and column. Columns with no stored
        /// data still go through AddCache with an empty value, so a search for an empty cell can
        /// find them. Row and column are left at the point where the scan stopped.
        /// </summary>
        private protected override GrapeCity.CalcEngine.CellReference FindEqualsForRest(ref CellValue find, bool xlookupCompatible, EvaluationContext context, ref int row, ref int column)
        {
            // Only Worksheet sources are scanned through column storage; any other source falls
            // through to the base search at the end.
            Worksheet worksheet = _source as Worksheet;
            if (worksheet != null)
            {
                // The two comparison modes use separate dictionaries, chosen here and filled by
                // AddCache.
                Dictionary<CellValue, ulong> lookup = xlookupCompatible ? _xlookupEquals : _lookupEquals;

                CellReference foundCellRef;
                SpreadEvaluationContext spreadContext = (SpreadEvaluationContext)context;
                int row2 = this._row2;
                int column2 = this._column2;
                CellValue expressionResult = default;
                WorksheetDataStorage dataStorage = worksheet._dataStorage;
                ColumnDataJumper jumper = default;
                // The first column resumes from the incoming row, which may sit in the middle of
                // the column after an earlier partial scan.
                ColumnData columnData = dataStorage[column];
                if (columnData != null)
                {
                    jumper.Init(columnData, row, row2);
                    foundCellRef = ProcessEqualsInColumn(ref find, xlookupCompatible, spreadContext, lookup, ref jumper, ref row, ref column);
                }
                else
                {
                    // A column with no storage at all is tried once, as a single empty value at
                    // the incoming row.
                    expressionResult.Reset();
                    foundCellRef = AddCache(ref find, xlookupCompatible, spreadContext, row, column, lookup, ref expressionResult);
                }
                if (foundCellRef.IsEmpty())
                {
                    // Nothing was found in this column, so the scan steps right; past column2 the
                    // whole range is spent.
                    column++;
                    if (column > column2)
                        return CellReference.Empty;
                }
                else
                    return foundCellRef;

                // Every later column starts again at the rectangle's top row.
                row = this._row;
                // The jumper returns column data at or after column, up to column2, or null; on
                // null, row and column are parked on the bottom-right corner to show the scan
                // finished.
                if ((columnData = jumper.Init(worksheet, column, column2, row, row2, false, true)) == null)
                {
                    row = row2;
                    column = column2;
                    return CellReference.Empty;
                }
                
                // Starting one column to the left lets the loop catch a gap before the first
                // returned column. Example: column is 5 and the jumper returns column 7, so 7 > 5
                // and one empty value is tried at column 5, row _row; column 6 gets no call of its
                // own.
                int previousColumn = column - 1;
                while(true)
                {
                    column = columnData.ColumnIndex;
                    if(column > previousColumn + 1)
                    {
                        expressionResult.Reset();
                        foundCellRef = AddCache(ref find, xlookupCompatible, spreadContext, row, previousColumn + 1, lookup, ref expressionResult);
                        if (!foundCellRef.IsEmpty())
                            return foundCellRef;
                    }
                    jumper.Init(columnData, row, row2);
                    foundCellRef = ProcessEqualsInColumn(ref find, xlookupCompatible, spreadContext, lookup, ref jumper, ref row, ref column);
                    if (!foundCellRef.IsEmpty())
                        return foundCellRef;
                    // Remembers this column for the next gap check and resets row before moving
                    // on; a null next column ends the search with Empty.
                    previousColumn = columnData.ColumnIndex;
                    row = this._row;                    
                    columnData = jumper.MoveNextNonEmptyColumn();
                    if (columnData == null)
                        return CellReference.Empty;
                }
            }
            return base.FindEqualsForRest(ref find, xlookupCompatible, context, ref row, ref column);
        }

        /// <summary>
        /// Goes through the column's blocks in row order and returns the first cell that AddCache
        /// accepts. Returns Empty when the column is used up.
        /// </summary>
        private CellReference ProcessEqualsInColumn(ref CellValue find, bool xlookupCompatible, SpreadEvaluationContext context, Dictionary<CellValue, ulong> lookup, ref ColumnDataJumper jumper, ref int row, ref int column)
        {
            CellValue cellValue = default;
            CellReference foundCellRef;
            ColumnData columnData = jumper.ColumnData;
            while (jumper.MoveNextBlock())
            {
                // row tracks the current cell and, being passed by reference, tells the caller
                // where the scan stopped.
                row = jumper.RowIndex;
                switch (jumper.DataType)
                {
                    case ColumnData.DataType.Empty:
                        // An empty block costs one AddCache call at its first row, however many
                        // rows it spans.
                        cellValue.Reset();
                        foundCellRef = AddCache(ref find, xlookupCompatible, context, row, column, lookup, ref cellValue);
                        if (!foundCellRef.IsEmpty())
                            return foundCellRef;
                        break;
                    case ColumnData.DataType.String:
                        {
                            // String cells hold indexes into the workbook's shared-string storage;
                            // ArrayIndex and Length give this block's slice, and row advances in
                            // step with the index.
                            GenericStorage<string> stringStorage = columnData._worksheet._workbook._sharedStrings._stringStorage;
                            int[] stringIndexes = jumper.GetInt32Array();
                            int endIndex = jumper.ArrayIndex + jumper.Length;
                            for (int index = jumper.ArrayIndex; index < endIndex; index++, row++)
                            {
                                cellValue.SetValue(stringStorage.Get(stringIndexes[index]));
                                foundCellRef = AddCache(ref find, xlookupCompatible, context, row, column, lookup, ref cellValue);
                                if (!foundCellRef.IsEmpty())
                                    return foundCellRef;
                            }
                            break;
                        }
                    case ColumnData.DataType.Formula:
                        {
                            // Snapshot of _version, so a cache fill during GetValue can be
                            // detected.
                            ulong version = _version;
                            int endRow = row + jumper.Length;
                            for (; row < endRow; row++)
                            {
                                columnData.GetValue(context, row, ref cellValue);
                                // After a fill, the dictionary may already answer the query:
                                // ulong.MaxValue maps to EmptyInternal, and any other entry packs
                                // the row in the high 32 bits and the column in the low 32, so
                                // 0x0000000500000002 gives row 5, column 2. Without an entry, the
                                // scan continues under the new version.
                                if (_version != version)
                                {
                                    // The cache was filled while evaluating the formula
                                    if (lookup.TryGetValue(find, out ulong cachedCell))
                                        return cachedCell == ulong.MaxValue
                                            ? GrapeCity.CalcEngine.CellReference.EmptyInternal
                                            : new GrapeCity.CalcEngine.CellReference((int)(cachedCell >> 32), (int)cachedCell);
                                    version = _version;
                                }
                                // The value compared is the one the jumper reads for this row,
                                // replacing what GetValue left in cellValue.
                                cellValue.SetValue(jumper.GetValue(row));
                                foundCellRef = AddCache(ref find, xlookupCompatible, context, row, column, lookup, ref cellValue);
                                if (!foundCellRef.IsEmpty())
                                    return foundCellRef;
                            }
                            break;
                        }
                    default:
                        {
                            int endRow = row + jumper.Length;
                            for (; row < endRow; row++)
                            {
                                columnData.GetValue(context, row, ref cellValue);
                                cellValue.SetValue(jumper.GetValue(row));
                                foundCellRef = AddCache(ref find, xlookupCompatible, context, row, column, lookup, ref cellValue);
                                if (!foundCellRef.IsEmpty())
                                    return foundCellRef;
                            }
                            break;
                        }
                }
            }
            return CellReference.Empty;
        }

        #endregion        
        #region IExpressionRangeContainer Members

        void ITrackingCellData.AdjustExpressions(ref AdjustExpressionData adjustData)
        { }

        int IExpressionRangeContainer.GetColumnIndex() => -1;
        ExpressionRangeType IExpressionRangeContainer.Type => ExpressionRangeType.Unknown;

        Workbook IExpressionRangeContainer.GetWorkbook() =>
            !(_source is WorksheetBase worksheet) ? null : worksheet._workbook;

        public Worksheet GetWorksheet() =>
            !(_source is Worksheet worksheet) ? null : worksheet;

        void IExpressionRangeContainer.OnDefinedNameUpdated(Expression newExpression)
        {}

        /// <summary>
        /// Every dirty notification clears the whole cache, whatever rows it names; the row
        /// arguments and the dependency data are not used.
        /// </summary>
        void IExpressionRangeContainer.SetDirty(int startRow, int endRow, bool directProcess, bool movingUntouched) =>
            Clear();
        void IExpressionRangeContainer.SetDirty(int startRow, int endRow, bool directProcess, bool movingUntouched, ref int nextExprRangeIndex) =>
            Clear();
        void IExpressionRangeContainer.SetDirty(int startRow, int endRow, ref DependentCellsData dependentCellsData, bool movingUntouched) =>
            Clear();
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void IExpressionRangeContainer.SetDirtyRebuild(int startRow, int endRow, ref DependentCellsData dependentCellsData) =>
            Clear();
        void IExpressionRangeContainer.SetDirty4SpillErrorCells(int startRow, int endRow, ref DependentCellsData dependentCellsData, bool movingUntouched) =>
            Clear();
        void IExpressionRangeContainer.SetDirty(int rowIndex, bool movingUntouched) =>
            Clear();
        bool IExpressionRangeContainer.SetDirty(int rowIndex, ref DependentCellsData dependentCellsData)
        {
            Clear();
            return true;
        }
        void IExpressionRangeContainer.SetDirtyOnly(int startRow, int endRow, bool collapseFirstSpilledColumn) =>
            Clear();
        void ITrackingCellData.StopTracking()
        {
            // Only a registered cache (nonzero index) whose source is a Worksheet hands its full
            // rectangle and index to the worksheet's dependency tree; otherwise nothing happens.
            int exprRangeIndex = this.ExpressionRangeIndex;
            if (exprRangeIndex != 0)
            {
                Worksheet worksheet = GetWorksheet();
                if (worksheet != null)
                {
                    worksheet._dependencyTree.AddSolidDependency(this._row, this._column, this._row2, this._column2, PRECEDENT_FLAGS, exprRangeIndex);
                }
            }
        }
        #endregion        
        #region Criteria
        
        /// <summary>
        /// Returns the stored bitmap only when a key has been stored (a default key has a null
        /// Value) and both the value and the criteria reference match; otherwise null.
        /// </summary>
        public IndexBitmap FindCriteriaMatch(ref CriteriaKey key) =>
            _lastMatchedKey.Value != null && _lastMatchedKey.Equals(ref key) ? _lastMatchedBitmap : null;

        public void SetCriteriaMatch(ref CriteriaKey key, IndexBitmap data)
        {
            // Value is a reference type, so the stored key shares the caller's Value object, and
            // later changes to that object also change the stored key.
            _lastMatchedKey = key;
            _lastMatchedBitmap = data;
        }

        public struct CriteriaKey
        {
            public Value Value;
            public RangeReferenceWithSource CriteriaRef;

            public CriteriaKey(Value value, RangeReferenceWithSource criteriaRef)
            {
                Value = value;
                CriteriaRef = criteriaRef;
            }

            /// <summary>
            /// Reuses the key's own Value object, creating it on first use, and copies the incoming
            /// value into it rather than keeping the caller's object.
            /// </summary>
            public void SetData(EvaluationContext context, Value value, RangeReferenceWithSource criteriaRef)
            {
                if (Value == null)
                    Value = new Value();
                value.AssignValue(context, Value, false);
                CriteriaRef = criteriaRef;
            }

            public bool Equals(ref CriteriaKey other) =>
                Value.Equals(other.Value) && CriteriaRef.Equals(ref other.CriteriaRef);

            /// <summary>
            /// Copies Value into a new object, so the clone is unaffected by later SetData calls on
            /// this key; CriteriaRef is copied as is.
            /// </summary>
            public CriteriaKey Clone()
            {
                Value newValue = new();
                Value.AssignValue(newValue);
                return new CriteriaKey(newValue, CriteriaRef);
            }
        }

        #endregion
    }
}
