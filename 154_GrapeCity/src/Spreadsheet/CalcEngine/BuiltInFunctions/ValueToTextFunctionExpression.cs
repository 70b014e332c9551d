/*
 * Evaluates a spreadsheet function that turns its first argument into text. An optional second
 * argument selects mode 0 or mode 1, and mode 1 passes strings, and errors from Div0 upward,
 * through ArrayToTextFunctionExpression.EncodeStrict. EvaluateCore and EvaluateRebuild both call
 * EvaluateCoreInternal, which evaluates the arguments, reduces the mode to 0, 1 or the marker -1,
 * and branches on the first value's type. Scalars become text directly, or, for a multi-cell mode
 * with spilling on, go through ValueToMultiTexts and ValueToText. Arrays and range references
 * produce an output array broadcast against a multi-cell mode, and out-of-range cells are set to
 * CalcError.Address.
 */
using System;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.CalcEngine.BuiltInFunctions;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Sealed expression node for the text conversion, taking one or two argument expressions. The
    /// overrides ShouldReevaluateInSingleCell, IsSingleCellAllowable and
    /// IsAppliedImplicitIntersection all return false. The node does its own shape matching between
    /// the value and the mode.
    /// </summary>
    internal sealed class ValueToTextFunctionExpression : MultiArgumentsFunctionExpression
    {
        //constant
        private const int CONCISE = 0;
        /// <summary>
        /// Only 0 and 1 are accepted as mode values. EvaluateCoreInternal stores -1 in its mode
        /// variable as a marker when the mode spans several cells, holds an error, or is a number
        /// other than 0 or 1. In the last two cases secondValue is rewritten to hold the error. The
        /// local isConcise flag is true for STRICT, and that flag is what triggers EncodeStrict.
        /// </summary>
        private const int STRICT = 1;

        /// <summary>
        /// The base class keeps the expressions in _arguments. Index 0 is the value to convert and
        /// index 1, when present, is the mode.
        /// </summary>
        public ValueToTextFunctionExpression(Function function, Expression[] arguments) : base(function, arguments)
        {
        }

        /// <summary>
        /// Forwards to the shared routine with rebuild false, so the arguments are evaluated
        /// through EvaluateCore. The context must be a SpreadEvaluationContext; any other type
        /// makes the cast throw InvalidCastException.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            this.EvaluateCoreInternal((SpreadEvaluationContext)context, result, false);
        }

        /// <summary>
        /// Same routine with rebuild true, so each argument is evaluated through EvaluateRebuild
        /// instead of EvaluateCore. Everything after argument evaluation is shared.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            this.EvaluateCoreInternal((SpreadEvaluationContext)context, result, true);
        }

        /// <summary>
        /// Returns false for every context.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            return false;
        }

        /// <summary>
        /// Evaluates both arguments, the first into result and the second into a scratch
        /// secondValue. It then turns the mode into 0, 1 or -1 and writes text, an error, or an
        /// array of texts back into result. result serves as input and output: it first holds the
        /// first argument's value and is then overwritten by the outcome. Argument errors are
        /// captured into the values themselves and context._calcError is reset, so later steps
        /// treat errors as data rather than as an aborted evaluation.
        /// </summary>
        private void EvaluateCoreInternal(SpreadEvaluationContext context, Value result, bool rebuild)
        {
            // An error already pending on the context leaves result untouched and allocates
            // nothing, so no DeallocValue is owed on this exit.
            if (context._calcError != CalcError.None) return;

            // Because && short-circuits, RequestSingleCellEvaluating runs only during an array
            // formula or when spilling is enabled; otherwise the flag is false. The flag is
            // written back to context._isCalculatingSingleCellFormula on both later exits, but
            // only while an array formula is being calculated.
            bool isSingleCellFormula = (context.IsCalculatingArrayFormula || context._enableSpilledArray) && context.RequestSingleCellEvaluating();

            // With one argument there is no scratch value and the mode defaults to 0 below. A
            // second argument gets a value from the context pool. It is matched by one
            // DeallocValue, either on the Reference early return or after the main switch.
            // DeallocValue takes no argument, and the nested allocations in this class are
            // released before this one.
            Value secondValue = _arguments.Length == 1 ? null : context.AllocValue();

            // The two branches differ only in how each argument is evaluated; the switch further
            // down handles array and reference results as well as scalars.
            if (rebuild)
            {
                _arguments[0].EvaluateRebuild(context, result);
                // An error from the first argument becomes the value of result and the context
                // flag is cleared. The second argument is still evaluated, and the switch then
                // turns the error into text or passes it on.
                if (context._calcError != CalcError.None)
                {
                    result.SetValue(context._calcError);
                    context._calcError = CalcError.None;
                }
                if (secondValue != null)
                {
                    _arguments[1].EvaluateRebuild(context, secondValue);
                }
                // This test sits outside the secondValue check, but the flag was already cleared
                // after the first argument. It can therefore only fire after the second argument
                // has been evaluated, when secondValue is non-null.
                if (context._calcError != CalcError.None)
                {
                    secondValue.SetValue(context._calcError);
                    context._calcError = CalcError.None;
                }
            }
            else
            {
                // Same capture steps as the rebuild branch, using EvaluateCore with spilling
                // allowed for both arguments.
                _arguments[0].EvaluateCore(context, result, true);
                if (context._calcError != CalcError.None)
                {
                    result.SetValue(context._calcError);
                    context._calcError = CalcError.None;
                }
                if (secondValue != null)
                {
                    _arguments[1].EvaluateCore(context, secondValue, true);
                }
                if (context._calcError != CalcError.None)
                {
                    secondValue.SetValue(context._calcError);
                    context._calcError = CalcError.None;
                }
            }

            // secondValueInt ends as 0, 1 or -1 for the scalar paths. frow2 and fcol2 keep the
            // mode's shape and stay 1 by 1 unless the mode is an array or a reference instance.
            int secondValueInt;
            int frow2 = 1, fcol2 = 1;

            // One argument means mode 0, so isConcise stays false and no strict encoding is
            // applied.
            if (secondValue == null)
            {
                secondValueInt = CONCISE;
            }
            else
            {
                // Only array and reference-instance modes record a shape; other types keep 1 by 1
                // and are read as a number below.
                switch (secondValue._valueType)
                {
                    case ValueType.Array:
                    case ValueType.ReferenceInstance:
                    case ValueType.ReferenceBoxInstance:
                        frow2 = secondValue.GetRowCount(context, false);
                        fcol2 = secondValue.GetColumnCount(context);
                        break;
                    // A mode of type Reference or NumberAndReference ends the evaluation. The
                    // error goes onto context.Error (Reference for Reference, Value for
                    // NumberAndReference) rather than into result. secondValue is released and the
                    // single-cell flag is restored before returning.
                    case ValueType.NumberAndReference:
                    case ValueType.Reference:
                        context.Error = (secondValue._valueType == ValueType.Reference ? CalcError.Reference : CalcError.Value);
                        // Releases secondValue here, because the release after the main switch is
                        // not reached on this path.
                        context.DeallocValue();
                        if (context.IsCalculatingArrayFormula)
                        {
                            context._isCalculatingSingleCellFormula = isSingleCellFormula;
                        }
                        // result is left holding the first argument's value; the error is reported
                        // only through context.Error.
                        return;
                }

                // A mode that spans more than one cell, or already holds an error, is marked -1. A
                // multi-cell mode is resolved cell by cell later, and an error mode is copied into
                // the output.
                if (frow2 != 1 || fcol2 != 1 || secondValue._valueType == ValueType.Error)
                {
                    secondValueInt = -1;
                }
                else
                {
                    // Negative numbers are marked -1 without being cast; other numbers go through
                    // CastToInt. Example: a mode of -1 gives -1, which then fails the 0-or-1 test
                    // below, so secondValue becomes CalcError.Value.
                    double number = secondValue.GetNumber(context, true);
                    secondValueInt = (number >= 0 ? context.CastToInt(number) : -1);
                    // A conversion error from GetNumber or CastToInt is stored in secondValue, so
                    // the switch treats the mode as an error value.
                    if (context._calcError != CalcError.None)
                    {
                        secondValueInt = -1;
                        secondValue.SetValue(context._calcError);
                        context._calcError = CalcError.None;
                    }
                    else if (secondValueInt != CONCISE && secondValueInt != STRICT)
                    {
                        // Any other integer, for example 2, is rejected the same way: the marker
                        // becomes -1 and secondValue now holds CalcError.Value.
                        secondValueInt = -1;
                        secondValue.SetValue(CalcError.Value);
                    }
                }
            }

            // Scratch cell value reused by the array and reference loops for each item read.
            var result1Val = new CellValue();
            // True only for mode 1, and it decides whether EncodeStrict is applied. With the
            // marker -1 it is false, and the multi-cell loops set it again for each cell.
            bool isConcise = (secondValueInt == STRICT);
            // A multi-cell mode is the -1 marker with a shape larger than 1 by 1. An error mode is
            // also -1 but stays 1 by 1, so it is not multi. Example: a mode of 3 rows by 1 column
            // gives secondIsMulti true, secondIsRow true and secondIsCol false.
            bool secondIsMulti = (secondValueInt == -1 && (frow2 > 1 || fcol2 > 1));
            // secondIsRow is set for a one-column mode and later pins the mode's column index to
            // 0. secondIsCol is set for a one-row mode and pins its row index to 0. This lets one
            // column or row of modes be reused across the other dimension.
            bool secondIsRow = secondIsMulti && fcol2 == 1;
            bool secondIsCol = secondIsMulti && frow2 == 1;

            // Dispatches on the first argument's value. For each scalar type, a multi-cell mode
            // with spilling enabled expands to one output cell per mode cell. Failing that, an
            // error mode wins; otherwise the value is converted directly.
            switch (result._valueType)
            {
                // For an error value as the first argument, SetErrorText returns the mode's error,
                // or CalcError.Value, when the mode is -1. Otherwise it returns the mapped text of
                // this error.
                case ValueType.Error:
                    if (secondIsMulti && context._enableSpilledArray)
                    {
                        this.ValueToMultiTexts(context, result, secondValue, result);
                        break;
                    }
                    this.SetErrorText(result, secondValue, secondValueInt, isConcise, result._error);
                    break;
                // An empty value becomes empty text. When the mode is an error, the mode is -1, so
                // SetErrorText passes that error through instead.
                case ValueType.Empty:
                    if (secondIsMulti && context._enableSpilledArray)
                    {
                        this.ValueToMultiTexts(context, result, secondValue, result);
                        break;
                    }
                    else if (secondValue != null && secondValue._valueType == ValueType.Error)
                    {
                        this.SetErrorText(result, secondValue, secondValueInt, isConcise, secondValue._error);
                        break;
                    }
                    else
                    {
                        result.SetValue("");
                        break;
                    }
                // Strings are the only scalar type that still honours a multi-cell mode when
                // spilling is disabled.
                case ValueType.String:
                    if (secondIsMulti)
                    {
                        if (context._enableSpilledArray)
                        {
                            this.ValueToMultiTexts(context, result, secondValue, result);
                            break;
                        }
                        // Without spilling, GetNumber is applied to the whole multi-cell mode to
                        // obtain one mode for the single result.
                        secondValueInt = context.CastToInt(secondValue.GetNumber(context, true));
                        if (secondValueInt != CONCISE && secondValueInt != STRICT)
                        {
                            // Here secondValueInt holds the cast number rather than -1, so
                            // SetErrorText writes the mapped text of CalcError.Value instead of an
                            // error value. If the cast number is itself -1, the error value
                            // CalcError.Value is written.
                            this.SetErrorText(result, secondValue, secondValueInt, isConcise, CalcError.Value);
                            break;
                        }
                        // The resolved mode replaces the earlier false, so mode 1 encodes the
                        // string below.
                        isConcise = (secondValueInt == STRICT);
                    }
                    if (secondValue != null && secondValue._valueType == ValueType.Error)
                    {
                        this.SetErrorText(result, secondValue, secondValueInt, isConcise, secondValue._error);
                        break;
                    }
                    else
                    {
                        // In mode 1 the string in result is encoded in place. In mode 0 result
                        // already holds the final text, so nothing is written.
                        if (isConcise)
                        {
                            ArrayToTextFunctionExpression.EncodeStrict(result);
                        }
                        break;
                    }
                // Booleans become the TRUE or FALSE text from BuiltInDatas; the mode does not
                // change the text because booleans are not strict-encoded.
                case ValueType.Boolean:
                    if (secondIsMulti && context._enableSpilledArray)
                    {
                        this.ValueToMultiTexts(context, result, secondValue, result);
                        break;
                    }
                    else if (secondValue != null && secondValue._valueType == ValueType.Error)
                    {
                        this.SetErrorText(result, secondValue, secondValueInt, isConcise, secondValue._error);
                        break;
                    }
                    else
                    {
                        result.SetValue(result._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE);
                        break;
                    }
                // Numbers, dates, time spans and objects are formatted by the context and are not
                // strict-encoded in either mode. When the mode spans several cells but spilling is
                // off, neither earlier branch is taken and the value is formatted directly.
                case ValueType.Number:
                    if (secondIsMulti && context._enableSpilledArray)
                    {
                        this.ValueToMultiTexts(context, result, secondValue, result);
                        break;
                    }
                    else if (secondValue != null && secondValue._valueType == ValueType.Error)
                    {
                        this.SetErrorText(result, secondValue, secondValueInt, isConcise, secondValue._error);
                        break;
                    }
                    else
                    {
                        result.SetValue(context.Format(result._number));
                        break;
                    }
                case ValueType.DateTime:
                    if (secondIsMulti && context._enableSpilledArray)
                    {
                        this.ValueToMultiTexts(context, result, secondValue, result);
                        break;
                    }
                    else if (secondValue != null && secondValue._valueType == ValueType.Error)
                    {
                        this.SetErrorText(result, secondValue, secondValueInt, isConcise, secondValue._error);
                        break;
                    }
                    else
                    {
                        result.SetValue(context.Format(result._date));
                        break;
                    }
                case ValueType.TimeSpan:
                    if (secondIsMulti && context._enableSpilledArray)
                    {
                        this.ValueToMultiTexts(context, result, secondValue, result);
                        break;
                    }
                    else if (secondValue != null && secondValue._valueType == ValueType.Error)
                    {
                        this.SetErrorText(result, secondValue, secondValueInt, isConcise, secondValue._error);
                        break;
                    }
                    else
                    {
                        result.SetValue(context.Format(result._timeSpan));
                        break;
                    }
                case ValueType.Object:
                    if (secondIsMulti && context._enableSpilledArray)
                    {
                        this.ValueToMultiTexts(context, result, secondValue, result);
                        break;
                    }
                    else if (secondValue != null && secondValue._valueType == ValueType.Error)
                    {
                        this.SetErrorText(result, secondValue, secondValueInt, isConcise, secondValue._error);
                        break;
                    }
                    else
                    {
                        result.SetValue(context.Format(result._obj));
                        break;
                    }
                // A plain Reference produces output only through the multi-cell spill path, where
                // ValueToText writes CalcError.Reference into each cell. Otherwise the error is
                // raised on the context and result keeps its value.
                case ValueType.Reference:
                    if (secondIsMulti && context._enableSpilledArray)
                    {
                        this.ValueToMultiTexts(context, result, secondValue, result);
                        break;
                    }
                    context.Error = CalcError.Reference;
                    break;
                // An array as the first argument is converted item by item into a new array of
                // texts, broadcast against a multi-cell mode.
                case ValueType.Array:
                    {
                        // A one-row or one-column source array is repeated along that dimension to
                        // meet the mode's shape.
                        ArrayConstants array = result.GetValuesArray();
                        int arrayRow = array._rowCount, arrayCol = array._columnCount;
                        bool isResultCol = (arrayCol == 1), isResultRow = (arrayRow == 1);

                        // The output array is created on the same result value that still holds
                        // the source. The lock is held across that call, and the loop below keeps
                        // reading from array after result has been given the new one.
                        array.Lock();

                        // A single-row source takes the mode's row count; otherwise the output
                        // takes the larger of the two, and likewise for columns. Example: a 3 by 1
                        // source with a 1 by 4 mode gives 3 rows and 4 columns, each row repeating
                        // its one item. With a scalar mode, frow2 and fcol2 are 1, so the output
                        // matches the source.
                        int text2Row = (isResultRow ? frow2 : Math.Max(arrayRow, frow2));
                        int text2Col = (isResultCol ? fcol2 : Math.Max(arrayCol, fcol2));

                        var text2Obj = result.CreateValuesArray(text2Row, text2Col);

                        array.Unlock();

                        // Per-cell mode items are read into this extra scratch value. It is
                        // allocated only for a multi-cell mode and released right after the loop,
                        // before secondValue.
                        Value secondValue2 = (secondIsMulti ? context.AllocValue() : null);                               
                        for (int row = 0; row < text2Row; row ++)
                        {
                            for (int col = 0; col < text2Col; col ++)
                            {
                                // A one-row source is read at row 0 for every output row, and a
                                // one-column source at column 0. Positions past the source's own
                                // size get CalcError.Address, which happens when both sizes exceed
                                // 1 but differ. Example: a 2 by 3 source with a 4 by 3 mode leaves
                                // output rows 2 and 3 as CalcError.Address.
                                int row0 = (isResultRow ? 0 : row);
                                int col0 = (isResultCol ? 0 : col);
                                if (row0 >= arrayRow || col0 >= arrayCol)
                                {
                                    text2Obj.SetArrayItem(row, col, CalcError.Address);
                                    continue;
                                }
                                // The item is loaded into result1Val. A wrapped primitive string
                                // is replaced by its text, so it is formatted and encoded as a
                                // string.
                                result1Val = array.GetArrayItemRef(row0, col0);
                                if (result1Val._valueType == ValueType.Object)
                                {
                                    if (result1Val._obj is IReadonlyPrimitiveValue primVal && primVal.ValueType == PrimitiveValueType.String)
                                    {
                                        result1Val.SetValue(primVal.GetText(null, false));
                                    }
                                }
                                // A single-valued mode marked -1 is an error or a rejected mode,
                                // so every output cell takes that error, or CalcError.Value.
                                if (!secondIsMulti && secondValueInt == -1)
                                {
                                    text2Obj.SetArrayItem(row, col, secondValue._valueType == ValueType.Error ? secondValue._error : CalcError.Value);
                                    continue;
                                }
                                // The item is formatted before the mode is checked. With a
                                // multi-cell mode, a bad mode item still discards this text and
                                // stores an error instead.
                                var v = context.Format(ref result1Val);

                                if (secondIsMulti)
                                {
                                    // The mode item is picked with the same broadcasting as the
                                    // source: a one-column mode is read at column 0 and a one-row
                                    // mode at row 0. Positions outside the mode get
                                    // CalcError.Address.
                                    int row2 = (secondIsCol ? 0 : row);
                                    int col2 = (secondIsRow ? 0 : col);
                                    if (row2 >= frow2 || col2 >= fcol2)
                                    {
                                        text2Obj.SetArrayItem(row, col, CalcError.Address);
                                        continue;
                                    }
                                    // Each mode item must convert to 0 or 1. A conversion error is
                                    // stored in the output cell and the flag is cleared so the
                                    // loop carries on; other numbers give CalcError.Value.
                                    secondValue.GetArrayItem(context, row2, col2, secondValue2, true);
                                    secondValueInt = context.CastToInt(secondValue2.GetNumber(context, true));
                                    if (context._calcError != CalcError.None)
                                    {
                                        text2Obj.SetArrayItem(row, col, context._calcError);
                                        context._calcError = CalcError.None;
                                        continue;
                                    }
                                    if (secondValueInt != CONCISE && secondValueInt != STRICT)
                                    {
                                        text2Obj.SetArrayItem(row, col, CalcError.Value);
                                        continue;
                                    }
                                    // isConcise carries over between cells, but in the multi-cell
                                    // path it is set again here before every use.
                                    isConcise = (secondValueInt == STRICT);
                                }
                                // In mode 1, strings and errors whose enum value is at least
                                // CalcError.Div0 are encoded. Numbers, booleans and lower errors
                                // keep the plain formatted text.
                                text2Obj.SetArrayItem(row, col, isConcise && (result1Val._valueType == ValueType.String || (result1Val._valueType == ValueType.Error && result1Val._error >= CalcError.Div0)) ? ArrayToTextFunctionExpression.EncodeStrict(v) : v);
                            }
                        }
                        // Matches the AllocValue of secondValue2, which happens only for a
                        // multi-cell mode.
                        if (secondIsMulti)
                        {
                            context.DeallocValue();
                        }
                        // Replaces result with the array of texts.
                        result.SetValue(text2Obj);
                    }
                    break;
                // Any other type goes through SetErrorText with CalcError.Value. A -1 mode gives
                // an error value; otherwise the mapped text of CalcError.Value is written.
                default:
                    this.SetErrorText(result, secondValue, secondValueInt, isConcise, CalcError.Value);
                    break;
                // A reference to a range is read cell by cell into a new array of texts. The
                // source and range are captured from result first. Later, result is overwritten as
                // scratch storage for mode items and only receives the output at the end.
                case ValueType.ReferenceInstance:
                case ValueType.ReferenceBoxInstance:
                    {
                        // errorSecondWithValue means a single mode that is an error, including a
                        // mode that was rejected above and rewritten to CalcError.Value. Every
                        // output cell then gets that error.
                        bool errorSecondWithValue = !(secondIsMulti) && secondValue != null && secondValue._valueType == ValueType.Error;
                        // arg1IsCol and arg1IsRow flag a one-column or one-row range. Such ranges
                        // are repeated along that dimension and are always handled by the general
                        // path further down.
                        bool arg1IsCol = (result.GetColumnCount(context) == 1), arg1IsRow = (result.GetRowCount(context, false) == 1);
                        var arg1RefObj = result.GetReferenceSource(context, 0);
                        // The accessible range supplies the first and last row and column, and the
                        // counts that size the output.
                        var arg1Range = result.GetAccessibleReference(context);

                        int arg1Row = arg1Range.Row, arg1Col = arg1Range.Column, arg1Row2 = arg1Range.Row2, arg1Col2 = arg1Range.Column2, rowCount = arg1Range.RowCount, colCount = arg1Range.ColumnCount;

                        ArrayConstants resultObj;
                        // With marker -1, the output takes the larger of range and mode in each
                        // dimension. The read area uses the smaller size only when both exceed 1;
                        // a size of 1 on either side is broadcast, so the larger is read. Example:
                        // a 3 by 2 range with a 1 by 4 mode gives a 3 by 4 output and a 3 by 2
                        // read area, and columns 2 and 3 are set to CalcError.Address.
                        if (secondValueInt == -1)
                        {
                            int maxRowCount = Math.Max(rowCount, frow2), maxColCount = Math.Max(colCount, fcol2);
                            int minRowCount = (rowCount == 1 || frow2 == 1 ? maxRowCount : Math.Min(rowCount, frow2));
                            int minColCount = (colCount == 1 || fcol2 == 1 ? maxColCount : Math.Min(colCount, fcol2));
                            // The output is created on result while result still holds the
                            // reference; arg1RefObj and arg1Range were captured just before.
                            resultObj = result.CreateValuesArray(maxRowCount, maxColCount);
                            // Pads the extra columns of the rows that are read, when the mode and
                            // the range are both wider than one column but differ in width.
                            if (minColCount < maxColCount)
                            {
                                for (int row = 0; row < minRowCount; row++)
                                {
                                    for (int col = minColCount; col < maxColCount; col++)
                                    {
                                        resultObj.GetArrayItemRef(row, col).SetValue(CalcError.Address);
                                    }
                                }
                            }
                            // Pads the full rows below the read area, when the mode and the range
                            // both have more than one row but differ in height.
                            if (minRowCount < maxRowCount)
                            {
                                for (int row = minRowCount; row < maxRowCount; row++)
                                {
                                    for (int col = 0; col < maxColCount; col++)
                                    {
                                        resultObj.GetArrayItemRef(row, col).SetValue(CalcError.Address);
                                    }
                                }
                            }
                            // The last row and column are moved to match the read area. For a
                            // one-row or one-column range this can lie past the range's own end.
                            // The general path checks against arg1Range before reading and repeats
                            // the single row or column.
                            arg1Row2 = arg1Row + minRowCount - 1;
                            arg1Col2 = arg1Col + minColCount - 1;
                        }
                        else
                        {
                            // A valid scalar mode gives an output exactly the size of the range.
                            resultObj = result.CreateValuesArray(rowCount, colCount);
                        }

                        // The column-data path is taken only for a Worksheet source whose range
                        // has more than one row and more than one column. It walks stored column
                        // blocks through ColumnDataJumper instead of fetching each cell through
                        // the reference source.
                        if (!arg1IsCol && !arg1IsRow && arg1RefObj is Worksheet arg1Sheet)
                        {
                            // curColNumber tracks the last column filled. It starts one before the
                            // first column, so gaps between the columns returned by the jumper can
                            // be filled.
                            int curColNumber = arg1Col - 1;
                            var fastDataEnumerator = new ColumnDataJumper();
                            // Init returns the first column's data or null. The loop runs while a
                            // column is returned, and MoveNextNonEmptyColumn advances it. With
                            // null at once, only the trailing fill after the loop runs.
                            var currentData = fastDataEnumerator.Init(arg1Sheet, arg1Col, arg1Col2, arg1Row, arg1Row2, false, true);
                            while (currentData != null)
                            {
                                int colNumber = currentData.ColumnIndex;
                                // Columns between the previous one and this one are not visited by
                                // the jumper. Each of their rows is filled with empty text, or
                                // with the mode's error when the mode is a single error. Example:
                                // with data returned for columns 3 and 6, columns 4 and 5 are
                                // filled here before column 6 is read.
                                if (++curColNumber < colNumber)
                                {
                                    // colOfsMax is the last row offset of the read area, so the
                                    // inner loops cover every row.
                                    int colOfsMax = arg1Row2 - arg1Row;
                                    do
                                    {
                                        // colOfs is the output column of the skipped column,
                                        // counted from the range's first column.
                                        int colOfs = curColNumber - arg1Col;
                                        if (errorSecondWithValue)
                                        {
                                            for (int rowOfs = 0; rowOfs <= colOfsMax; rowOfs++)
                                            {
                                                resultObj.GetArrayItemRef(rowOfs, colOfs).SetValue(secondValue._error);
                                            }
                                        }
                                        else
                                        {
                                            for (int rowOfs = 0; rowOfs <= colOfsMax; rowOfs++)
                                            {
                                                resultObj.GetArrayItemRef(rowOfs, colOfs).SetValue("");
                                            }
                                        }
                                    } while (++curColNumber < colNumber);
                                }
                                // Output column shared by every block of this column.
                                int colOfs2 = colNumber - arg1Col;
                                // Each block is a run of rows stored with one data type.
                                // ArrayIndex and Length give its slice of the typed storage array,
                                // and RowIndex gives its first sheet row.
                                while (fastDataEnumerator.MoveNextBlock())
                                {
                                    switch (fastDataEnumerator.DataType)
                                    {
                                        case ColumnData.DataType.Object:
                                            {
                                                var arr = fastDataEnumerator.GetObjectArray();
                                                // rowOfsDiff turns a storage index into a sheet row.
                                                // Example: ArrayIndex 5 and RowIndex 12 give
                                                // rowOfsDiff 7, so index 5 is row 12, and with
                                                // arg1Row 10 the output row offset is 2.
                                                int arrayIndex = fastDataEnumerator.ArrayIndex, arrayIndexMax = (arrayIndex + fastDataEnumerator.Length), rowOfsDiff = (fastDataEnumerator.RowIndex - arrayIndex);
                                                while (arrayIndex < arrayIndexMax)
                                                {
                                                    int row = (arrayIndex + rowOfsDiff), rowOfs = (row - arg1Row);
                                                    if (secondIsMulti)
                                                    {
                                                        // The mode item is read into result, which serves as
                                                        // scratch here. A one-column mode is read at column
                                                        // 0 and a one-row mode at row 0. The same pattern
                                                        // repeats in every typed case below.
                                                        secondValue.GetArrayItem(context, (secondIsCol ? 0 : rowOfs), (secondIsRow ? 0 : colOfs2), result, true);
                                                        secondValueInt = context.CastToInt(result.GetNumber(context, true));
                                                        if (context._calcError != CalcError.None)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(context._calcError);
                                                            context._calcError = CalcError.None;
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                        // Mode 0 or 1 sets isConcise for this item; any
                                                        // other number writes CalcError.Value for this cell
                                                        // only and moves on.
                                                        switch (secondValueInt)
                                                        {
                                                            case CONCISE:
                                                                isConcise = false;
                                                                break;
                                                            case STRICT:
                                                                isConcise = true;
                                                                break;
                                                            default:
                                                                resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(CalcError.Value);
                                                                arrayIndex++;
                                                                continue;
                                                        }
                                                    }
                                                    else if (errorSecondWithValue)
                                                    {
                                                        // A single error mode replaces every cell with that
                                                        // error.
                                                        resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(secondValue._error);
                                                        arrayIndex++;
                                                        continue;
                                                    }
                                                    // Object items are formatted and, in mode 1,
                                                    // strict-encoded whatever the object holds.
                                                    var v = context.Format(arr[arrayIndex]);
                                                    if (isConcise)
                                                    { 
                                                        v = ArrayToTextFunctionExpression.EncodeStrict(v);
                                                    }
                                                    resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(v);
                                                    arrayIndex++;
                                                }
                                            }
                                            break;
                                        // For stored booleans, a byte of 255 gives the TRUE text
                                        // and any other byte gives FALSE. The mode is still
                                        // validated per cell, but isConcise is not updated because
                                        // booleans are not encoded.
                                        case ColumnData.DataType.Boolean:
                                            {
                                                var arr = fastDataEnumerator.GetByteArray();
                                                int arrayIndex = fastDataEnumerator.ArrayIndex, arrayIndexMax = (arrayIndex + fastDataEnumerator.Length), rowOfsDiff = (fastDataEnumerator.RowIndex - arrayIndex);
                                                while (arrayIndex < arrayIndexMax)
                                                {
                                                    int row = (arrayIndex + rowOfsDiff), rowOfs = (row - arg1Row);
                                                    if (secondIsMulti)
                                                    {
                                                        secondValue.GetArrayItem(context, (secondIsCol ? 0 : rowOfs), (secondIsRow ? 0 : colOfs2), result, true);
                                                        secondValueInt = context.CastToInt(result.GetNumber(context, true));
                                                        if (context._calcError != CalcError.None)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(context._calcError);
                                                            context._calcError = CalcError.None;
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                        if (secondValueInt != CONCISE && secondValueInt != STRICT)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(CalcError.Value);
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                    }
                                                    else if (errorSecondWithValue)
                                                    {
                                                        resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(secondValue._error);
                                                        arrayIndex++;
                                                        continue;
                                                    }
                                                    resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(arr[arrayIndex] == 255 ? BuiltInDatas.TRUE : BuiltInDatas.FALSE);
                                                    arrayIndex++;
                                                }
                                            }
                                            break;
                                        // Stored errors become their mapped text; in mode 1, those
                                        // from CalcError.Div0 upward are strict-encoded.
                                        case ColumnData.DataType.Error:
                                            {
                                                var arr = fastDataEnumerator.GetCalcErrorArray();
                                                int arrayIndex = fastDataEnumerator.ArrayIndex, arrayIndexMax = (arrayIndex + fastDataEnumerator.Length), rowOfsDiff = (fastDataEnumerator.RowIndex - arrayIndex);
                                                while (arrayIndex < arrayIndexMax)
                                                {
                                                    int row = (arrayIndex + rowOfsDiff), rowOfs = (row - arg1Row);
                                                    if (secondIsMulti)
                                                    {
                                                        secondValue.GetArrayItem(context, (secondIsCol ? 0 : rowOfs), (secondIsRow ? 0 : colOfs2), result, true);
                                                        secondValueInt = context.CastToInt(result.GetNumber(context, true));
                                                        if (context._calcError != CalcError.None)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(context._calcError);
                                                            context._calcError = CalcError.None;
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                        switch (secondValueInt)
                                                        {
                                                            case CONCISE:
                                                                isConcise = false;
                                                                break;
                                                            case STRICT:
                                                                isConcise = true;
                                                                break;
                                                            default:
                                                                resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(CalcError.Value);
                                                                arrayIndex++;
                                                                continue;
                                                        }
                                                    }
                                                    else if (errorSecondWithValue)
                                                    {
                                                        resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(secondValue._error);
                                                        arrayIndex++;
                                                        continue;
                                                    }
                                                    var v = arr[arrayIndex];
                                                    // ERROR_2_STRING_MAP is indexed by the error's enum
                                                    // value.
                                                    var text = (FormulaEngine.ERROR_2_STRING_MAP[(int)v]);
                                                    if (isConcise && v >= CalcError.Div0)
                                                    {
                                                        text = ArrayToTextFunctionExpression.EncodeStrict(text);
                                                    }
                                                    resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(text);
                                                    arrayIndex++;
                                                }
                                            }
                                            break;
                                        // Int32, Single, Double and Int64 blocks share one shape:
                                        // the mode is only validated, and the number is formatted
                                        // without encoding.
                                        case ColumnData.DataType.Int32:
                                            {
                                                var arr = fastDataEnumerator.GetInt32Array();
                                                int arrayIndex = fastDataEnumerator.ArrayIndex, arrayIndexMax = (arrayIndex + fastDataEnumerator.Length), rowOfsDiff = (fastDataEnumerator.RowIndex - arrayIndex);
                                                while (arrayIndex < arrayIndexMax)
                                                {
                                                    int row = (arrayIndex + rowOfsDiff), rowOfs = (row - arg1Row);
                                                    if (secondIsMulti)
                                                    {
                                                        secondValue.GetArrayItem(context, (secondIsCol ? 0 : rowOfs), (secondIsRow ? 0 : colOfs2), result, true);
                                                        secondValueInt = context.CastToInt(result.GetNumber(context, true));
                                                        if (context._calcError != CalcError.None)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(context._calcError);
                                                            context._calcError = CalcError.None;
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                        if (secondValueInt != CONCISE && secondValueInt != STRICT)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(CalcError.Value);
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                    }
                                                    else if (errorSecondWithValue)
                                                    {
                                                        resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(secondValue._error);
                                                        arrayIndex++;
                                                        continue;
                                                    }
                                                    var v = context.Format(arr[arrayIndex]);
                                                    resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(v);
                                                    arrayIndex++;
                                                }
                                            }
                                            break;
                                        case ColumnData.DataType.Single:
                                            {
                                                var arr = fastDataEnumerator.GetFloatArray();
                                                int arrayIndex = fastDataEnumerator.ArrayIndex, arrayIndexMax = (arrayIndex + fastDataEnumerator.Length), rowOfsDiff = (fastDataEnumerator.RowIndex - arrayIndex);
                                                while (arrayIndex < arrayIndexMax)
                                                {
                                                    int row = (arrayIndex + rowOfsDiff), rowOfs = (row - arg1Row);
                                                    if (secondIsMulti)
                                                    {
                                                        secondValue.GetArrayItem(context, (secondIsCol ? 0 : rowOfs), (secondIsRow ? 0 : colOfs2), result, true);
                                                        secondValueInt = context.CastToInt(result.GetNumber(context, true));
                                                        if (context._calcError != CalcError.None)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(context._calcError);
                                                            context._calcError = CalcError.None;
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                        if (secondValueInt != CONCISE && secondValueInt != STRICT)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(CalcError.Value);
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                    }
                                                    else if (errorSecondWithValue)
                                                    {
                                                        resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(secondValue._error);
                                                        arrayIndex++;
                                                        continue;
                                                    }
                                                    var v = context.Format(arr[arrayIndex]);
                                                    resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(v);
                                                    arrayIndex++;
                                                }
                                            }
                                            break;
                                        case ColumnData.DataType.Double:
                                            {
                                                var arr = fastDataEnumerator.GetDoubleArray();
                                                int arrayIndex = fastDataEnumerator.ArrayIndex, arrayIndexMax = (arrayIndex + fastDataEnumerator.Length), rowOfsDiff = (fastDataEnumerator.RowIndex - arrayIndex);
                                                while (arrayIndex < arrayIndexMax)
                                                {
                                                    int row = (arrayIndex + rowOfsDiff), rowOfs = (row - arg1Row);
                                                    if (secondIsMulti)
                                                    {
                                                        secondValue.GetArrayItem(context, (secondIsCol ? 0 : rowOfs), (secondIsRow ? 0 : colOfs2), result, true);
                                                        secondValueInt = context.CastToInt(result.GetNumber(context, true));
                                                        if (context._calcError != CalcError.None)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(context._calcError);
                                                            context._calcError = CalcError.None;
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                        if (secondValueInt != CONCISE && secondValueInt != STRICT)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(CalcError.Value);
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                    }
                                                    else if (errorSecondWithValue)
                                                    {
                                                        resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(secondValue._error);
                                                        arrayIndex++;
                                                        continue;
                                                    }
                                                    var v = context.Format(arr[arrayIndex]);
                                                    resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(v);
                                                    arrayIndex++;
                                                }
                                            }
                                            break;
                                        case ColumnData.DataType.Int64:
                                            {
                                                var arr = fastDataEnumerator.GetInt64Array();
                                                int arrayIndex = fastDataEnumerator.ArrayIndex, arrayIndexMax = (arrayIndex + fastDataEnumerator.Length), rowOfsDiff = (fastDataEnumerator.RowIndex - arrayIndex);
                                                while (arrayIndex < arrayIndexMax)
                                                {
                                                    int row = (arrayIndex + rowOfsDiff), rowOfs = (row - arg1Row);
                                                    if (secondIsMulti)
                                                    {
                                                        secondValue.GetArrayItem(context, (secondIsCol ? 0 : rowOfs), (secondIsRow ? 0 : colOfs2), result, true);
                                                        secondValueInt = context.CastToInt(result.GetNumber(context, true));
                                                        if (context._calcError != CalcError.None)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(context._calcError);
                                                            context._calcError = CalcError.None;
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                        if (secondValueInt != CONCISE && secondValueInt != STRICT)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(CalcError.Value);
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                    }
                                                    else if (errorSecondWithValue)
                                                    {
                                                        resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(secondValue._error);
                                                        arrayIndex++;
                                                        continue;
                                                    }
                                                    var v = context.Format(arr[arrayIndex]);
                                                    resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(v);
                                                    arrayIndex++;
                                                }
                                            }
                                            break;
                                        // DateTime blocks are stored as Int64 and restored with
                                        // DateTime.FromBinary before formatting; the mode is only
                                        // validated.
                                        case ColumnData.DataType.DateTime:
                                            {
                                                var arr = fastDataEnumerator.GetInt64Array();
                                                int arrayIndex = fastDataEnumerator.ArrayIndex, arrayIndexMax = (arrayIndex + fastDataEnumerator.Length), rowOfsDiff = (fastDataEnumerator.RowIndex - arrayIndex);
                                                while (arrayIndex < arrayIndexMax)
                                                {
                                                    int row = (arrayIndex + rowOfsDiff), rowOfs = (row - arg1Row);
                                                    if (secondIsMulti)
                                                    {
                                                        secondValue.GetArrayItem(context, (secondIsCol ? 0 : rowOfs), (secondIsRow ? 0 : colOfs2), result, true);
                                                        secondValueInt = context.CastToInt(result.GetNumber(context, true));
                                                        if (context._calcError != CalcError.None)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(context._calcError);
                                                            context._calcError = CalcError.None;
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                        if (secondValueInt != CONCISE && secondValueInt != STRICT)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(CalcError.Value);
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                    }
                                                    else if (errorSecondWithValue)
                                                    {
                                                        resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(secondValue._error);
                                                        arrayIndex++;
                                                        continue;
                                                    }
                                                    var v = context.Format(DateTime.FromBinary(arr[arrayIndex]));
                                                    resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(v);
                                                    arrayIndex++;
                                                }
                                            }
                                            break;
                                        // String blocks hold indices into shared string storage.
                                        // They are resolved to text and strict-encoded in mode 1.
                                        case ColumnData.DataType.String:
                                            {
                                                // The shared string storage is taken from the
                                                // workbook of the column being read.
                                                var valStrStorage = currentData._worksheet._workbook._sharedStrings._stringStorage;
                                                var arr = fastDataEnumerator.GetInt32Array();
                                                int arrayIndex = fastDataEnumerator.ArrayIndex, arrayIndexMax = (arrayIndex + fastDataEnumerator.Length), rowOfsDiff = (fastDataEnumerator.RowIndex - arrayIndex);
                                                while (arrayIndex < arrayIndexMax)
                                                {
                                                    int row = (arrayIndex + rowOfsDiff), rowOfs = (row - arg1Row);
                                                    if (secondIsMulti)
                                                    {
                                                        secondValue.GetArrayItem(context, (secondIsCol ? 0 : rowOfs), (secondIsRow ? 0 : colOfs2), result, true);
                                                        secondValueInt = context.CastToInt(result.GetNumber(context, true));
                                                        if (context._calcError != CalcError.None)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(context._calcError);
                                                            context._calcError = CalcError.None;
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                        switch (secondValueInt)
                                                        {
                                                            case CONCISE:
                                                                isConcise = false;
                                                                break;
                                                            case STRICT:
                                                                isConcise = true;
                                                                break;
                                                            default:
                                                                resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(CalcError.Value);
                                                                arrayIndex++;
                                                                continue;
                                                        }
                                                    }
                                                    else if (errorSecondWithValue)
                                                    {
                                                        resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(secondValue._error);
                                                        arrayIndex++;
                                                        continue;
                                                    }
                                                    var v = valStrStorage.Get(arr[arrayIndex]);
                                                    if (isConcise)
                                                    {
                                                        v = ArrayToTextFunctionExpression.EncodeStrict(v);
                                                    }
                                                    resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(v);
                                                    arrayIndex++;
                                                }
                                            }
                                            break;
                                        // Empty blocks have no storage array. Each row becomes
                                        // empty text or the mode's error. With a multi-cell mode,
                                        // each row gets an error or empty text depending on that
                                        // row's mode item.
                                        case ColumnData.DataType.Empty:
                                            if (secondIsMulti)
                                            {
                                                int arrayIndex = fastDataEnumerator.ArrayIndex, arrayIndexMax = (arrayIndex + fastDataEnumerator.Length), rowOfsDiff = (fastDataEnumerator.RowIndex - arrayIndex);
                                                while (arrayIndex < arrayIndexMax)
                                                {
                                                    int row = (arrayIndex + rowOfsDiff), rowOfs = (row - arg1Row);
                                                    if (secondIsMulti)
                                                    {
                                                        secondValue.GetArrayItem(context, (secondIsCol ? 0 : rowOfs), (secondIsRow ? 0 : colOfs2), result, true);
                                                        secondValueInt = context.CastToInt(result.GetNumber(context, true));
                                                        if (context._calcError != CalcError.None)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(context._calcError);
                                                            context._calcError = CalcError.None;
                                                        }
                                                        else if (secondValueInt != CONCISE && secondValueInt != STRICT)
                                                        {
                                                            resultObj.GetArrayItemRef(row - arg1Row, colOfs2).SetValue(CalcError.Value);
                                                        }
                                                        else
                                                        {
                                                            resultObj.GetArrayItemRef(row - arg1Row, colOfs2).SetValue("");
                                                        }
                                                    }
                                                    arrayIndex++;
                                                }
                                            }
                                            else if (errorSecondWithValue)
                                            {
                                                // Rows are walked by sheet row here, since there is
                                                // no storage index to translate.
                                                int row = fastDataEnumerator.RowIndex, maxRow = row + fastDataEnumerator.Length;
                                                while (row < maxRow)
                                                {
                                                    resultObj.GetArrayItemRef(row - arg1Row, colOfs2).SetValue(secondValue._error);
                                                    row++;
                                                }
                                            }
                                            else
                                            {
                                                int row = fastDataEnumerator.RowIndex, maxRow = (row + fastDataEnumerator.Length);
                                                while (row < maxRow)
                                                {
                                                    resultObj.GetArrayItemRef(row - arg1Row, colOfs2).SetValue("");
                                                    row++;
                                                }
                                            }
                                            break;
                                        // Other storage types are read one cell at a time through
                                        // currentData.GetValue and then handled by their value
                                        // type.
                                        default:
                                            {
                                                int arrayIndex = fastDataEnumerator.ArrayIndex, arrayIndexMax = (arrayIndex + fastDataEnumerator.Length), rowOfsDiff = (fastDataEnumerator.RowIndex - arrayIndex);
                                                while (arrayIndex < arrayIndexMax)
                                                {
                                                    int row = (arrayIndex + rowOfsDiff), rowOfs = (row - arg1Row);
                                                    if (secondIsMulti)
                                                    {
                                                        secondValue.GetArrayItem(context, (secondIsCol ? 0 : rowOfs), (secondIsRow ? 0 : colOfs2), result, true);
                                                        secondValueInt = context.CastToInt(result.GetNumber(context, true));
                                                        if (context._calcError != CalcError.None)
                                                        {
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(context._calcError);
                                                            context._calcError = CalcError.None;
                                                            arrayIndex++;
                                                            continue;
                                                        }
                                                        switch (secondValueInt)
                                                        {
                                                            case CONCISE:
                                                                isConcise = false;
                                                                break;
                                                            case STRICT:
                                                                isConcise = true;
                                                                break;
                                                            default:
                                                                resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(CalcError.Value);
                                                                arrayIndex++;
                                                                continue;
                                                        }
                                                    }
                                                    else if (errorSecondWithValue)
                                                    {
                                                        resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(secondValue._error);
                                                        arrayIndex++;
                                                        continue;
                                                    }
                                                    // GetValue loads the cell at this sheet row into the
                                                    // reusable result1Val.
                                                    currentData.GetValue(context, row, ref result1Val);
                                                    switch (result1Val._valueType)
                                                    {
                                                        case ValueType.Empty:
                                                            // An empty cell found this way resets the output
                                                            // item, while the Empty block case writes empty
                                                            // text.
                                                            resultObj.GetArrayItemRef(rowOfs, colOfs2).Reset();
                                                            arrayIndex++;
                                                            continue;
                                                        // Strings and errors follow the same encoding rules
                                                        // as the typed blocks; every other value is
                                                        // formatted without encoding.
                                                        case ValueType.String:
                                                            {
                                                                var v = context.Format(ref result1Val);
                                                                if (isConcise)
                                                                {
                                                                    v = ArrayToTextFunctionExpression.EncodeStrict(v);
                                                                }
                                                                resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(v);
                                                                arrayIndex++;
                                                            }
                                                            continue;
                                                        case ValueType.Error:
                                                            {
                                                                var text = (FormulaEngine.ERROR_2_STRING_MAP[(int)result1Val._error]);
                                                                if (isConcise && result1Val._error >= CalcError.Div0)
                                                                {
                                                                    text = ArrayToTextFunctionExpression.EncodeStrict(text);
                                                                }
                                                                resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(text);
                                                                arrayIndex++;
                                                            }
                                                            continue;
                                                    }
                                                    var v3 = context.Format(ref result1Val);
                                                    resultObj.GetArrayItemRef(rowOfs, colOfs2).SetValue(v3);
                                                    arrayIndex++;
                                                }
                                            }
                                            break;
                                    }
                                }
                                // Moves to the next column returned by the jumper; any columns
                                // skipped are filled at the top of the loop.
                                currentData = fastDataEnumerator.MoveNextNonEmptyColumn();
                            }
                            // Fills the columns after the last one returned, up to the read area's
                            // last column. With a multi-cell mode, each cell's mode item is still
                            // validated, giving an error or empty text.
                            if (++curColNumber <= arg1Col2)
                            {
                                int colOfsMax = arg1Row2 - arg1Row;
                                if (secondIsMulti)
                                {
                                    do
                                    {
                                        int colOfs = curColNumber - arg1Col;
                                        for (int rowOfs = 0; rowOfs <= colOfsMax; rowOfs++)
                                        {
                                            secondValue.GetArrayItem(context, (secondIsCol ? 0 : rowOfs), (secondIsRow ? 0 : colOfs), result, true);
                                            secondValueInt = context.CastToInt(result.GetNumber(context, true));
                                            if (context._calcError != CalcError.None)
                                            {
                                                resultObj.SetArrayItem(rowOfs, colOfs, context._calcError);
                                                context._calcError = CalcError.None;
                                            }
                                            else if (secondValueInt != CONCISE && secondValueInt != STRICT)
                                            {
                                                resultObj.SetArrayItem(rowOfs, colOfs, CalcError.Value);
                                            }
                                            else
                                            {
                                                resultObj.GetArrayItemRef(rowOfs, colOfs).SetValue("");
                                            }
                                        }
                                    } while (++curColNumber <= arg1Col2);
                                }
                                else if (errorSecondWithValue)
                                {
                                    do
                                    {
                                        int colOfs = curColNumber - arg1Col;
                                        for (int rowOfs = 0; rowOfs <= colOfsMax; rowOfs++)
                                        {
                                            resultObj.GetArrayItemRef(rowOfs, colOfs).SetValue(secondValue._error);
                                        }
                                    } while (++curColNumber <= arg1Col2);
                                }
                                else
                                {
                                    do
                                    {
                                        int colOfs = curColNumber - arg1Col;
                                        for (int rowOfs = 0; rowOfs <= colOfsMax; rowOfs++)
                                        {
                                            resultObj.GetArrayItemRef(rowOfs, colOfs).SetValue("");
                                        }
                                    } while (++curColNumber <= arg1Col2);
                                }
                            }
                        }
                        else
                        {
                            // The general path reads each cell through the reference source. It
                            // handles one-row and one-column ranges and sources that are not a
                            // Worksheet.
                            if (secondIsMulti)
                            {
                                for (int row = arg1Row; row <= arg1Row2; row++)
                                {
                                    int row2 = (row - arg1Row);

                                    for (int col = arg1Col; col <= arg1Col2; col++)
                                    {
                                        int col2 = (col - arg1Col);
                                        // A one-row range repeats its row and a one-column range
                                        // repeats its column, matching the broadcast sizing above.
                                        // A position past the range's real end gets
                                        // CalcError.Address without being read.
                                        int row3 = (arg1IsRow ? arg1Row : row);
                                        int col3 = (arg1IsCol ? arg1Col : col);
                                        if (row3 > arg1Range.Row2 || col3 > arg1Range.Column2)
                                        {
                                            result1Val.SetValue(CalcError.Address);
                                        }
                                        else
                                            arg1RefObj.GetValue(context, row3, col3, ref result1Val);
                                        // The mode item goes into result as scratch. As in the
                                        // array case, a conversion error or a number other than 0
                                        // or 1 stores an error in the cell.
                                        secondValue.GetArrayItem(context, secondIsCol ? 0 : row2, secondIsRow ? 0 : col2, result, true);
                                        secondValueInt = context.CastToInt(result.GetNumber(context, true));
                                        if (context._calcError != CalcError.None)
                                        {
                                            resultObj.SetArrayItem(row2, col2, context._calcError);
                                            context._calcError = CalcError.None;
                                        }
                                        else if (secondValueInt != CONCISE && secondValueInt != STRICT)
                                        {
                                            resultObj.SetArrayItem(row2, col2, CalcError.Value);
                                        }
                                        else
                                        {
                                            // A wrapped primitive string is unwrapped so it counts
                                            // as a string for encoding.
                                            if (result1Val._valueType == ValueType.Object)
                                            {
                                                if (result1Val._obj is IReadonlyPrimitiveValue primVal && primVal.ValueType == PrimitiveValueType.String) 
                                                {
                                                    result1Val.SetValue(primVal.GetText(null, false));
                                                }
                                            }
                                            var v = context.Format(ref result1Val);
                                            // Mode 1 is tested directly on the item's mode number
                                            // here. Strings and errors from CalcError.Div0 upward
                                            // are encoded.
                                            if (secondValueInt == STRICT)
                                            {
                                                resultObj.SetArrayItem(row2, col2, (result1Val._valueType == ValueType.String || (result1Val._valueType == ValueType.Error && result1Val._error >= CalcError.Div0)) ? ArrayToTextFunctionExpression.EncodeStrict(v) : v);
                                            }
                                            else
                                            {
                                                resultObj.SetArrayItem(row2, col2, v);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (errorSecondWithValue)
                            {
                                // A single error mode fills the whole output with that error
                                // without reading the range.
                                for (int row = arg1Row; row <= arg1Row2; row++)
                                {
                                    int row2 = (row - arg1Row);

                                    for (int col = arg1Col; col <= arg1Col2; col++)
                                    {
                                        int col2 = (col - arg1Col);

                                        resultObj.SetArrayItem(row2, col2, secondValue._error);
                                    }
                                }
                            }
                            else if (isConcise)
                            {
                                // With a single mode of 1, each cell is read, unwrapped and
                                // formatted. Strings and errors from CalcError.Div0 upward are
                                // then encoded.
                                for (int row = arg1Row; row <= arg1Row2; row++)
                                {
                                    int row2 = (row - arg1Row);

                                    for (int col = arg1Col; col <= arg1Col2; col++)
                                    {
                                        int col2 = (col - arg1Col);

                                        arg1RefObj.GetValue(context, arg1IsRow ? arg1Row : row, arg1IsCol ? arg1Col : col, ref result1Val);
                                        if (result1Val._valueType == ValueType.Object)
                                        {
                                            if (result1Val._obj is IReadonlyPrimitiveValue primVal && primVal.ValueType == PrimitiveValueType.String)
                                            {
                                                result1Val.SetValue(primVal.GetText(null, false));
                                            }
                                        }
                                        var v = context.Format(ref result1Val);
                                        resultObj.SetArrayItem(row2, col2, (result1Val._valueType == ValueType.String || (result1Val._valueType == ValueType.Error && result1Val._error >= CalcError.Div0)) ? ArrayToTextFunctionExpression.EncodeStrict(v) : v);
                                    }
                                }
                            }
                            else
                            {
                                // With a single mode of 0, each cell is read and formatted with no
                                // encoding.
                                for (int row = arg1Row; row <= arg1Row2; row++)
                                {
                                    int row2 = (row - arg1Row);

                                    for (int col = arg1Col; col <= arg1Col2; col++)
                                    {
                                        int col2 = (col - arg1Col);

                                        arg1RefObj.GetValue(context, arg1IsRow ? arg1Row : row, arg1IsCol ? arg1Col : col, ref result1Val);
                                        resultObj.SetArrayItem(row2, col2, context.Format(ref result1Val));
                                    }
                                }
                            }
                        }
                        // A 1 by 1 outcome is stored as its single item, so a one-cell reference
                        // gives a scalar text rather than a one-item array.
                        if (resultObj._rowCount == 1 && resultObj._columnCount == 1)
                        {
                            result.SetValue(ref resultObj._items[0]); //set first element for single cell
                        }
                        else
                        {
                            result.SetValue(resultObj);
                        }
                    }
                    break;
            }

            // Releases secondValue. secondValue2 and the scratch value in ValueToMultiTexts were
            // already released inside their own steps.
            if (secondValue != null)
            {
                context.DeallocValue();
            }
            // Writes the flag computed at the start back to the context, as the Reference early
            // return does.
            if (context.IsCalculatingArrayFormula)
            {
                context._isCalculatingSingleCellFormula = isSingleCellFormula;
            }

        }

        /// <summary>
        /// Writes the outcome of an error-like case into result. When secondValueInt is -1, the
        /// result is an error value: the mode's own error or CalcError.Value. secondValue is then
        /// non-null, because one argument always gives mode 0. Otherwise the result is the text of
        /// errorVal, strict-encoded when isConcise is set and errorVal is at least CalcError.Div0.
        /// </summary>
        private void SetErrorText(Value result, Value secondValue, int secondValueInt, bool isConcise, CalcError errorVal)
        {
            if (secondValueInt == -1)
            {
                result.SetValue(secondValue._valueType == ValueType.Error ? secondValue._error : CalcError.Value);
            }
            else
            {
                result.SetValue(isConcise && errorVal >= CalcError.Div0 ? ArrayToTextFunctionExpression.EncodeStrict(FormulaEngine.ERROR_2_STRING_MAP[(int)errorVal]) : FormulaEngine.ERROR_2_STRING_MAP[(int)errorVal]);
            }
        }

        /// <summary>
        /// Builds one output cell per mode cell, shaped like the mode, by calling ValueToText for
        /// each position. It uses a pooled scratch value that is released before result is
        /// replaced. Every caller passes the same Value as value1 and result, so value1's fields
        /// are read per cell after CreateValuesArray has been called on that value.
        /// </summary>
        private void ValueToMultiTexts(SpreadEvaluationContext context, Value value1, Value value2, Value result)
        {
            // The shape comes from value2. In every call, value1 is a single value of a scalar
            // type or of type Reference.
            int row1 = value2.GetRowCount(context, false), col1 = value2.GetColumnCount(context);
            var resultObj = result.CreateValuesArray(row1, col1);
            var tmpValue = context.AllocValue();
            for (int row = 0; row < row1; row++) 
            {
                for (int col = 0; col < col1; col++)
                {
                    ValueToText(context, value1, value2, row, col, tmpValue);
                    // AssignValue stores the scratch outcome in the output item before the scratch
                    // is reused for the next cell.
                    tmpValue.AssignValue(context, ref resultObj.GetArrayItemRef(row, col), false, true);
                }
            }
            context.DeallocValue();
            result.SetValue(resultObj);
        }

        /// <summary>
        /// Converts value1 under the mode item at rowOfs and colOfs, writing the outcome into
        /// result. Example: a Number with mode item 0 gives the formatted number, and with mode
        /// item 2 it gives CalcError.Value. A Div0 error with mode item 1 gives the mapped Div0
        /// text passed through EncodeStrict.
        /// </summary>
        private void ValueToText(SpreadEvaluationContext context, Value value1, Value value2, int rowOfs, int colOfs, Value result)
        {
            // result doubles as scratch for the mode item. A conversion error becomes this cell's
            // error value and the flag is cleared.
            value2.GetArrayItem(context, rowOfs, colOfs, result, true);
            int value2Int = context.CastToInt(result.GetNumber(context, true));
            if (context._calcError != CalcError.None)
            {
                result.SetValue(context._calcError);
                context._calcError = CalcError.None;
                return;
            }

            // This isConcise is local and set from this cell's mode item only.
            bool isConcise = (value2Int == STRICT);
            CalcError errorVal;

            switch (value1._valueType)
            {
                // An error value is rendered as text by the shared ending, once the mode item is
                // known to be 0 or 1.
                case ValueType.Error:
                    if (value2Int != CONCISE && value2Int != STRICT)
                    {
                        result.SetValue(CalcError.Value);
                        return;
                    }
                    errorVal = value1._error;
                    break;
                // For the remaining scalar types, a mode error is rendered as its text and an
                // invalid mode item gives CalcError.Value. Otherwise the value is converted as in
                // the single-cell paths of EvaluateCoreInternal.
                case ValueType.Empty:
                    if (value2 != null && value2._valueType == ValueType.Error)
                    {
                        errorVal = value2._error;
                    }
                    else
                    {
                        if (value2Int != CONCISE && value2Int != STRICT)
                        {
                            result.SetValue(CalcError.Value);
                            return;
                        }
                        result.SetValue("");
                        return;
                    }
                    break;
                case ValueType.String:
                    if (value2 != null && value2._valueType == ValueType.Error)
                    {
                        errorVal = value2._error;
                    }
                    else
                    {
                        if (value2Int != CONCISE && value2Int != STRICT)
                        {
                            result.SetValue(CalcError.Value);
                            return;
                        }
                        // The string is placed in result and, in mode 1, encoded in place.
                        result.SetValue(value1._text);
                        if (isConcise)
                        {
                            ArrayToTextFunctionExpression.EncodeStrict(result);
                        }
                        return;
                    }
                    break;
                case ValueType.Boolean:
                    if (value2 != null && value2._valueType == ValueType.Error)
                    {
                        errorVal = value2._error;
                    }
                    else
                    {
                        if (value2Int != CONCISE && value2Int != STRICT)
                        {
                            result.SetValue(CalcError.Value);
                            return;
                        }
                        result.SetValue(value1._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE);
                        return;
                    }
                    break;
                case ValueType.Number:
                    if (value2 != null && value2._valueType == ValueType.Error)
                    {
                        errorVal = value2._error;
                    }
                    else
                    {
                        if (value2Int != CONCISE && value2Int != STRICT)
                        {
                            result.SetValue(CalcError.Value);
                            return;
                        }
                        result.SetValue(context.Format(value1._number));
                        return;
                    }
                    break;
                case ValueType.DateTime:
                    if (value2 != null && value2._valueType == ValueType.Error)
                    {
                        errorVal = value2._error;
                    }
                    else
                    {
                        if (value2Int != CONCISE && value2Int != STRICT)
                        {
                            result.SetValue(CalcError.Value);
                            return;
                        }
                        result.SetValue(context.Format(value1._date));
                        return;
                    }
                    break;
                case ValueType.TimeSpan:
                    if (value2 != null && value2._valueType == ValueType.Error)
                    {
                        errorVal = value2._error;
                    }
                    else
                    {
                        if (value2Int != CONCISE && value2Int != STRICT)
                        {
                            result.SetValue(CalcError.Value);
                            return;
                        }
                        result.SetValue(context.Format(value1._timeSpan));
                        return;
                    }
                    break;
                case ValueType.Object:
                    if (value2 != null && value2._valueType == ValueType.Error)
                    {
                        errorVal = value2._error;
                    }
                    else
                    {
                        if (value2Int != CONCISE && value2Int != STRICT)
                        {
                            result.SetValue(CalcError.Value);
                            return;
                        }
                        result.SetValue(context.Format(value1._obj));
                        return;
                    }
                    break;
                // A plain Reference cannot be turned into text here and yields CalcError.Reference
                // for the cell.
                case ValueType.Reference:
                    result.SetValue(CalcError.Reference);
                    return;
                // Unhandled types fall through to the text of CalcError.Value.
                default:
                    errorVal = CalcError.Value;
                    break;
            }
            // Shared ending for error cases: the error's mapped text, strict-encoded in mode 1
            // when the error is at least CalcError.Div0.
            result.SetValue(isConcise && errorVal >= CalcError.Div0 ? ArrayToTextFunctionExpression.EncodeStrict(FormulaEngine.ERROR_2_STRING_MAP[(int)errorVal]) : FormulaEngine.ERROR_2_STRING_MAP[(int)errorVal]);
        }

        /// <summary>
        /// Returns false for every argument index and context.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every argument index.
        /// </summary>
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// Guesses the result type from the first argument alone. A range reference spanning more
        /// than one cell reports a range-reference result. Everything else, including a single-cell
        /// range, reports a primitive value.
        /// </summary>
        internal override ExpressionFlags GuessReturnTypeCore()
        {
            var arg1 = _arguments[0];
            while (true)
            {
                switch (arg1._exprType)
                {
                    // A binary simple cell reference is unwrapped to its right-hand expression,
                    // and the loop inspects that instead.
                    case ExpressionTypes.BinarySimpleCellReference:
                        break;
                    case ExpressionTypes.RangeReference:
                        {
                            var node = (RangeReferenceExpression)arg1;
                            // A range whose top-left and bottom-right corners differ covers
                            // several cells. The chosen flag is masked with
                            // ExpressionFlags.ReturnTypeMask before being returned.
                            if (!node.ConstantValue._topLeft.Equals(node.ConstantValue._bottomRight)) //not single cell range reference
                                return (ExpressionFlags.ReturnTypeMask & ExpressionFlags.ReturnTypeRangeReference);
                            return (ExpressionFlags.ReturnTypeMask & ExpressionFlags.ReturnTypePrimitiveValue);
                        }
                    default:
                        return (ExpressionFlags.ReturnTypeMask & ExpressionFlags.ReturnTypePrimitiveValue);
                }
                // The double cast assumes a BinarySimpleCellReference node is a
                // SourceOperatorExpression that is also a BinaryOperatorExpression; any other
                // object makes the cast throw InvalidCastException.
                arg1 = ((BinaryOperatorExpression)(SourceOperatorExpression)arg1)._rightExpr; //go to cell part of the reference
            }
        }
    }
}
