using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using CalcValue = GrapeCity.CalcEngine.Value;
using CalcValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// One formula cell of a column's formula heap: the index of its expression range, its
    /// calculation state and its last evaluated value. The struct lives in arrays and is copied
    /// with Array.Copy, so it holds no state outside its fields; an array result (an array formula,
    /// a spill anchor) is kept in <see cref="ArrayReference"/>, a class, so copies share it.
    /// </summary>
    internal struct FormulaData
    {
        /// <summary>
        /// The kind of the evaluated value. The order matters: kinds up to <see cref="Number"/> count
        /// as numbers (table totals), and kinds from <see cref="Array"/> (11) on hold an
        /// <see cref="ArrayReference"/>.
        /// </summary>
        internal enum ValueType : byte
        {
            Null,
            Zero,
            Number,
            Date,
            TimeSpan,
            Logical,
            Error,
            Text,
            EmptyText,
            Reference,
            Object,
            Array,
            SpilledArrayError,
            SpilledArray,
        }

        /// <summary>
        /// Calculation state and settings of a formula cell. <see cref="UndefinedValue"/> is 16 and
        /// <see cref="CALCULATION_SETTINGS"/> is 0x4300 (17152): the bits a formula keeps when it is
        /// stored again (ColumnData keeps 17152, or 16896 = 0x4200 for a filled range).
        /// </summary>
        [Flags]
        internal enum FormulaDataFlags : ushort
        {
            None = 0,
            Calculated = 0x1,
            Calculating = 0x2,
            CircularReference = 0x4,
            FullStackCalculating = 0x8,
            UndefinedValue = 0x10,
            FullStackError = 0x20,
            /// <summary>The cell holds a value spilled from an anchor above or to the left.</summary>
            SpilledArray = 0x40,
            SpillError = 0x80,
            /// <summary>The cell belongs to a data table ({=TABLE()}).</summary>
            Table = 0x100,
            TableCalculationFormula = 0x200,
            Rebuild = 0x400,
            BeingDependentTraced = 0x800,
            IsArray = 0x1000,
            Injected = 0x2000,
            TableInputValue = 0x4000,

            Circular = CircularReference,
            SpilledCell = SpilledArray,
            EvaluatedValue = Calculated,
            CalculationState = Calculated | Calculating | CircularReference,
            EvaluatedValueMask = CalculationState | FullStackCalculating | FullStackError | SpilledArray | SpillError,
            CALCULATION_SETTINGS = Table | TableCalculationFormula | TableInputValue,
        }

        /// <summary>
        /// Results of <see cref="Calculate"/>: 2 means the formula was queued for the full-stack
        /// pass (the evaluation went too deep), 3 that it spilled (callers re-read the storage).
        /// </summary>
        internal static class CalculationResult
        {
            internal const byte Calculated = 0;
            internal const byte CircularReference = 1;
            internal const byte Error = 2;
            internal const byte SpilledDynamicArray = 3;
            // read by ColumnData's GetValue switch; Calculate returns it on no path
            internal const byte InvalidReference = 4;
        }

        /// <summary>
        /// Results of <see cref="EnsureCalculated"/>: 1 a circular reference, 2 the evaluation that
        /// asked must stop (the formula went to the full-stack pass).
        /// </summary>
        internal static class CalculateResult
        {
            internal const byte OK = 0;
            internal const byte CircularReference = 1;
            internal const byte CancelRequested = 2;
        }

        // Not readonly: TryGetFormulaDataRef returns it by reference when a row holds no formula.
        internal static FormulaData Empty;

        internal int _exprRangeIndex;
        internal FormulaDataFlags _flags;
        internal ValueType _valueType;
        internal bool Boolean;
        internal CalcError Error;
        internal double Value;
        internal long _ticks;
        internal string TextValue;
        internal object Obj;
        internal global::CellRange ArrayReference;

        internal DateTime Date
        {
            get { return new DateTime(_ticks); }
            set { _ticks = value.Ticks; }
        }

        internal TimeSpan TimeSpan
        {
            get { return new TimeSpan(_ticks); }
            set { _ticks = value.Ticks; }
        }

        /// <summary>
        /// The error code as the file formats write it.
        /// </summary>
        internal byte ByteValue
        {
            get { return (byte)Error; }
        }

        /// <summary>
        /// A spilled cell holds a value of its anchor's array, not a formula of its own.
        /// </summary>
        internal bool IsSpilledCell
        {
            get { return (_flags & FormulaDataFlags.SpilledArray) != 0; }
        }

        internal bool IsActualFormula()
        {
            return (_flags & FormulaDataFlags.SpilledArray) == 0;
        }

        internal bool IsCalculated
        {
            get { return (_flags & FormulaDataFlags.Calculated) != 0; }
        }

        internal bool IsCalculating
        {
            get { return (_flags & FormulaDataFlags.Calculating) != 0; }
        }

        internal static FormulaData FromNumber(double value)
        {
            FormulaData data = default(FormulaData);
            data.SetNumber(value);
            return data;
        }

        private void SetNumber(double value)
        {
            ClearReferences();
            Value = value;
            _valueType = ValueType.Number;
        }

        private void ClearReferences()
        {
            TextValue = null;
            Obj = null;
            ArrayReference = null;
        }

        internal void SetExpressionRangeIndex(int exprRangeIndex, bool setTableIndex)
        {
            _exprRangeIndex = exprRangeIndex;
            if (setTableIndex)
                _flags |= FormulaDataFlags.Table;
            else
                _flags &= ~FormulaDataFlags.Table;
        }

        internal void SetCustomValue(object value)
        {
            ClearReferences();
            Obj = value;
            _valueType = ValueType.Object;
        }

        // Typed forms of SetValue (values read from the column heaps); every number kind is stored
        // as a double.
        internal void SetValue(double value)
        {
            SetNumber(value);
        }

        internal void SetValue(bool value)
        {
            ClearReferences();
            Boolean = value;
            _valueType = ValueType.Logical;
        }

        internal void SetValue(CalcError value)
        {
            ClearReferences();
            Error = value;
            _valueType = ValueType.Error;
        }

        internal void SetValue(string value)
        {
            ClearReferences();
            if (string.IsNullOrEmpty(value))
            {
                _valueType = ValueType.EmptyText;
            }
            else
            {
                TextValue = value;
                _valueType = ValueType.Text;
            }
        }

        internal void SetValue(DateTime value)
        {
            ClearReferences();
            Date = value;
            _valueType = ValueType.Date;
        }

        internal void SetValue(TimeSpan value)
        {
            ClearReferences();
            TimeSpan = value;
            _valueType = ValueType.TimeSpan;
        }

        /// <summary>
        /// Takes the value (and the calculation state) of another formula cell, keeping this cell's
        /// expression.
        /// </summary>
        internal void SetValue(ref FormulaData source)
        {
            int exprRangeIndex = _exprRangeIndex;
            this = source;
            _exprRangeIndex = exprRangeIndex;
        }

        /// <summary>
        /// Stores an evaluated value. An empty value takes the context's empty-cell kind (Zero when
        /// Excel compatible), an array keeps its first item as the shown value.
        /// </summary>
        internal void SetValue(SpreadEvaluationContext context, ref CellValue value)
        {
            ClearReferences();
            switch (value._valueType)
            {
                case CalcValueType.Empty:
                    _valueType = context != null ? context.EMPTY_CELL_EVALUATED_TYPE : ValueType.Null;
                    return;
                case CalcValueType.Error:
                    Error = value._error;
                    _valueType = ValueType.Error;
                    return;
                case CalcValueType.Logical:
                    Boolean = value._boolean;
                    _valueType = ValueType.Logical;
                    return;
                case CalcValueType.Text:
                    if (string.IsNullOrEmpty(value._text))
                    {
                        _valueType = ValueType.EmptyText;
                    }
                    else
                    {
                        TextValue = value._text;
                        _valueType = ValueType.Text;
                    }
                    return;
                case CalcValueType.Number:
                    Value = value._number;
                    _valueType = ValueType.Number;
                    return;
                case CalcValueType.DateTime:
                    Date = value._date;
                    _valueType = ValueType.Date;
                    return;
                case CalcValueType.TimeSpan:
                    TimeSpan = value._timeSpan;
                    _valueType = ValueType.TimeSpan;
                    return;
                case CalcValueType.Object:
                    Obj = value._obj;
                    _valueType = ValueType.Object;
                    return;
                case CalcValueType.ValuesArray:
                    if (value._valuesArray != null && value._valuesArray._rowCount > 0 && value._valuesArray._columnCount > 0)
                    {
                        var array = value._valuesArray;
                        ArrayReference = new global::CellRange(array, 0, 0, array._rowCount - 1, array._columnCount - 1);
                        _valueType = ValueType.Array;
                        return;
                    }
                    goto default;
                case CalcValueType.Reference:
                    if (value._refSource is WorksheetBase worksheet)
                    {
                        var range = value._range;
                        ArrayReference = new global::CellRange(worksheet, range.Row, range.Column, range.Row2, range.Column2);
                        _valueType = ValueType.Reference;
                        return;
                    }
                    goto default;
                default:
                    Error = CalcError.Value;
                    _valueType = ValueType.Error;
                    return;
            }
        }

        /// <summary>
        /// Stores one value of a spill in a cell below or right of the anchor.
        /// </summary>
        internal void SetSpilledValue(SpreadEvaluationContext context, ref CellValue value, bool markEvaluated)
        {
            SetValue(context, ref value);
            _flags = (_flags & FormulaDataFlags.CALCULATION_SETTINGS) | FormulaDataFlags.SpilledArray
                | (markEvaluated ? FormulaDataFlags.Calculated : FormulaDataFlags.UndefinedValue);
        }

        /// <summary>
        /// Makes the cell a spill cell of exprRangeIndex whose value is not set yet (the spill
        /// writes it with SetSpilledValue); only the data table settings of the flags are kept.
        /// </summary>
        internal void PrepareSpilledArray(int exprRangeIndex)
        {
            ClearReferences();
            _valueType = ValueType.Null;
            _exprRangeIndex = exprRangeIndex;
            _flags = (_flags & FormulaDataFlags.CALCULATION_SETTINGS) | FormulaDataFlags.SpilledArray | FormulaDataFlags.UndefinedValue;
        }

        /// <summary>
        /// Forgets the evaluated value: the cell reads as Null until it is calculated again.
        /// </summary>
        internal void ResetEvaluatedValue(FormulaDataFlags flags)
        {
            ClearReferences();
            _valueType = ValueType.Null;
            _flags = (_flags & ~FormulaDataFlags.EvaluatedValueMask) | flags;
        }

        internal void GetSpilledDynamicArraySize(out int rowCount, out int columnCount)
        {
            if (_valueType == ValueType.SpilledArray && ArrayReference != null)
            {
                rowCount = ArrayReference.RowCount;
                columnCount = ArrayReference.ColumnCount;
            }
            else
            {
                rowCount = columnCount = 1;
            }
        }

        /// <summary>
        /// The expression of the dynamic array this spilled cell belongs to; row and column are
        /// moved to its anchor.
        /// </summary>
        internal Expression GetDynamicArrayExpression(ColumnData columnData, ref int row, ref int column)
        {
            var expressionRanges = columnData._worksheet._workbookSet._calcEngine._expressionRanges;
            ref ExpressionRange range = ref expressionRanges[_exprRangeIndex];
            row = range._startRow;
            column = range.Container.ColumnData.ColumnIndex;
            return range.Expression;
        }

        /// <summary>
        /// Takes the cell's row out of its expression range, so the formula is no longer
        /// calculated; the evaluated value stays in the cell (ClearFormulaOnly copies it out next).
        /// </summary>
        internal void ClearExpressionOnly(WorkbookSet workbookSet, int rowIndex)
        {
            workbookSet._calcEngine.ClearAndKeepPrecedents(_exprRangeIndex, rowIndex, rowIndex);
        }

        /// <summary>
        /// Called when the formula of this cell is removed: its spill is cleared and its precedents
        /// are dropped.
        /// </summary>
        internal void DisposeExpression(WorkbookSet workbookSet, int rowIndex)
        {
            var calcEngine = workbookSet._calcEngine;
            if (_valueType == ValueType.SpilledArray && ArrayReference != null)
            {
                ColumnData columnData = calcEngine._expressionRanges[_exprRangeIndex].Container.ColumnData;
                columnData.ClearSpilledRange(rowIndex, ref this, false, false);
            }
            ClearReferences();
        }

        /// <summary>
        /// Makes sure the cell holds a calculated value before an evaluation reads it: 0 when it
        /// does, 1 for a circular reference (the cell is being calculated further up the stack),
        /// 2 when the reading evaluation must stop.
        /// </summary>
        internal byte EnsureCalculated(SpreadEvaluationContext context, ColumnData columnData, int row)
        {
            switch (_flags & (FormulaDataFlags.Calculated | FormulaDataFlags.CircularReference))
            {
                case FormulaDataFlags.Calculated:
                    return CalculateResult.OK;
                case FormulaDataFlags.Calculated | FormulaDataFlags.CircularReference:
                    return CalculateResult.CircularReference;
            }
            if ((_flags & FormulaDataFlags.Calculating) != 0)
                return CalculateResult.CircularReference;

            var calcEngine = columnData._worksheet._workbookSet._calcEngine;
            if ((_flags & FormulaDataFlags.UndefinedValue) == 0
                && !calcEngine.IsAutoCalculation(columnData._worksheet, true, (_flags & FormulaDataFlags.Table) != 0))
                return CalculateResult.OK;

            switch (Calculate(calcEngine, context, columnData, row, true, true, true))
            {
                case CalculationResult.CircularReference:
                    return CalculateResult.CircularReference;
                case CalculationResult.Error:
                    return CalculateResult.CancelRequested;
                default:
                    return CalculateResult.OK;
            }
        }

        /// <summary>
        /// Evaluates the cell's expression and stores the result (see <see cref="CalculationResult"/>).
        /// Evaluating can calculate other cells and reallocate this column's heap, so the result is
        /// written to the cell as found in the storage afterwards.
        /// </summary>
        /// <param name="trackDependentRange">Evaluate in a context of its own (the calculation loop has entered one); the precedents found are recorded either way.</param>
        /// <param name="allowSpilling">An array result may spill into the cells below and to the right.</param>
        /// <param name="notifyUI">Tell an attached UI that the cell changed.</param>
        internal byte Calculate(CalculationEngine calcEngine, SpreadEvaluationContext context, ColumnData columnData, int row,
            bool trackDependentRange = true, bool allowSpilling = true, bool notifyUI = true)
        {
            WorksheetBase worksheet = columnData._worksheet;
            int column = columnData.ColumnIndex;
            if (context._contextStackCount >= SpreadEvaluationContext.MAX_EVALUATE_STACK_COUNT)
            {
                // Too deep: the cell waits for the full-stack pass, and the evaluations above it stop.
                context.PushFullStackEntry(ref this, row);
                context.FullStack = true;
                return CalculationResult.Error;
            }

            int exprRangeIndex = _exprRangeIndex;
            Expression expression = calcEngine._expressionRanges[exprRangeIndex].Expression;
            _flags = (_flags & ~(FormulaDataFlags.Calculated | FormulaDataFlags.CircularReference | FormulaDataFlags.UndefinedValue))
                | FormulaDataFlags.Calculating;

            if (trackDependentRange)
                context.EnterContext(worksheet, row, column, true);
            var result = new CalcValue();
            expression.EvaluateRebuild(context, result);
            int precedentCount = context.PrecedentNodeLength;
            if (precedentCount != 0)
                calcEngine.AddDependencies(worksheet, exprRangeIndex, row, context.PrecedentNodes, precedentCount, ref context.SortedPrecedentNodes, false, PrecedentFlags.None);
            bool circular = context._circularDetected;
            bool fullStack = context.FullStack;
            CalcError error = context._calcError;
            if (trackDependentRange)
                context.ExitContext(true);

            ref FormulaData cell = ref worksheet._dataStorage[column].GetFormulaDataRef(row);
            cell._flags &= ~(FormulaDataFlags.Calculating | FormulaDataFlags.FullStackCalculating);
            if (fullStack)
            {
                context.PushFullStackEntry(ref cell, row);
                return CalculationResult.Error;
            }

            byte outcome = CalculationResult.Calculated;
            if (error != CalcError.None)
            {
                cell.ClearReferences();
                cell.Error = error;
                cell._valueType = ValueType.Error;
            }
            else
            {
                while (result._valueType >= CalcValueType.Reference || result._valueType == CalcValueType.Name)
                {
                    CalcValueType before = result._valueType;
                    result.ReadValueFromNonPrimitiveWithoutRefChecking(context);
                    if (result._valueType == before)
                        break;
                }
                var cellValue = new CellValue();
                cellValue.SetValue(result);
                cell.SetValue(context, ref cellValue);
                if (cell._valueType == ValueType.Array)
                    outcome = cell.StoreArray(context, worksheet, row, column, allowSpilling);
            }

            cell._flags |= FormulaDataFlags.Calculated;
            if (circular)
            {
                cell._flags |= FormulaDataFlags.CircularReference;
                if (outcome == CalculationResult.Calculated)
                    outcome = CalculationResult.CircularReference;
            }
            if (notifyUI && worksheet._workbookSet._isUIManagerAttached)
                worksheet._workbookSet._uiManager.AppendDataChanged(worksheet, row, column, row, column, GrapeCity.Spreadsheet.UI.ActionCategory.Data);
            return outcome;
        }

        /// <summary>
        /// An array result spills when dynamic arrays are on and the cells it needs are free (else the
        /// anchor shows #SPILL!); without dynamic arrays the cell shows the array's first value.
        /// </summary>
        private byte StoreArray(SpreadEvaluationContext context, WorksheetBase worksheet, int row, int column, bool allowSpilling)
        {
            global::CellRange array = ArrayReference;
            if (!context._enableSpilledArray)
            {
                SetValue(context, ref array.FirstValue);
                return CalculationResult.Calculated;
            }
            int row2 = row + array.RowDelta;
            int column2 = column + array.ColumnDelta;
            array.AssignArray(row, column, array.ArrayValues);
            if (!allowSpilling || !worksheet.IsSpillable(row, column, row2, column2, _exprRangeIndex, out _))
            {
                _valueType = ValueType.SpilledArrayError;
                return CalculationResult.Calculated;
            }
            _valueType = ValueType.SpilledArray;
            if (row2 != row || column2 != column)
                worksheet._dataStorage.SetSpilledArrayFromValues(context, row, column, row2, column2, array, true);
            context.SpilledDynamicArray = true;
            return CalculationResult.SpilledDynamicArray;
        }
    }
}
