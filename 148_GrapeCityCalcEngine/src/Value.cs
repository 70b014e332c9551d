/*
 * Holds one calculation value: any primitive kind inherited from PrimitiveValue, or a values
 * array, a single rectangular reference, a list of ranges, or one range spanning a run of sheets.
 * The same four integer fields are shared by the reference kinds, so _valueType decides how _row,
 * _column, _row2 and _column2 are read. Most readers turn a reference into one cell, either by
 * implicit intersection with the context cell or, during array or single-cell evaluation, by
 * adding the context's array offsets. Many methods rewrite the instance in place, so callers that
 * still need the original reference must copy it first. EvaluationContext supplies the fallback
 * reference source, the current cell, array offsets and a shared error slot.
 */
using System;
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine
{
    internal class Value : PrimitiveValue, IValue, IEquatable<Value>
    {
        /// <summary>
        /// Shared instance built once in the static constructor below.
        /// </summary>
        public static Value Empty;

        static Value()
        {
            Empty = new Value();
        }

        public Value()
            : base()
        {
        }

        #region Operations


        #region IValue methods

        /// <summary>
        /// Explicit interface view of the discriminator that every switch in this class branches
        /// on; outside callers see the same kind the methods here act on.
        /// </summary>
        ValueType IValue.ValueType
        {
            get { return _valueType; }
        }

        /// <summary>
        /// Only the first _rangeRefCount entries are meaningful, because the array is reused and
        /// grown beyond the count when references are added. For Reference3D only entry 0 is read,
        /// and it holds the one range that is repeated on every sheet.
        /// </summary>
        internal RangeReference[] _rangeReferences;
        internal int _rangeRefCount;//Value.MultiReferenceの場合のReference数

        /// <summary>
        /// A value of -1 here marks a reference that spans every row of its source; readers below
        /// replace it with 0 and set _row2 to RowCount - 1 before using the bounds.
        /// </summary>
        internal int _row;//Value.Referenceの場合は行参照、Value.MultiReferenceの場合はRangeReference[0]の先頭行、Value.Reference3Dの場合は開始シートインデックス.
        /// <summary>
        /// A value of -1 here marks a reference that spans every column of its source; readers
        /// below replace it with 0 and set _column2 to ColumnCount - 1.
        /// </summary>
        internal int _column;//Value.Referenceの場合は列参照、Value.MultiReferenceの場合はRangeReference[0]の先頭列、Value.Reference3Dの場合は終了シートインデックス.
        internal int _row2;//Value.Referenceの場合は行参照2、Value.MultiReferenceの場合はRangeReference[0]の末尾行.
        internal int _column2;//Value.Referenceの場合は列参照2、Value.MultiReferenceの場合はRangeReference[0]の末尾列.

        /// <summary>
        /// Alias of _row, so a Reference3D cannot also carry a row bound; writing either name
        /// overwrites the other.
        /// </summary>
        internal int Start3DReferenceIndex
        {
            get { return _row; }
            set { _row = value; }
        }

        /// <summary>
        /// Alias of _column, paired with Start3DReferenceIndex; the two indices give an inclusive
        /// run of sheets.
        /// </summary>
        internal int End3DReferenceIndex
        {
            get { return _column; }
            set { _column = value; }
        }

        /// <summary>
        /// Writes the element at (rowOffset, columnOffset) into result. Scalar kinds ignore the
        /// offsets, so one scalar fills every position of an array calculation. For a reference the
        /// offsets are added to the top-left cell; for example, a reference to rows 4..9 in column
        /// 2 with offsets (1, 0) reads cell (5, 2). No bounds check is made here, so callers must
        /// keep the offsets inside the range.
        /// </summary>
        internal void AssignArrayItem(EvaluationContext context, int rowOffset, int columnOffset, Value result)
        {
            for (; ; )
            {
                switch (_valueType)
                {
                    case ValueType.Error: result.SetValue(_error); return;
                    case ValueType.Logical: result.SetValue(_boolean); return;
                    case ValueType.Text: result.SetValue(_text); return;
                    case ValueType.Number: result.SetValue(_number); return;
                    case ValueType.DateTime: result.SetValue(_date); return;
                    case ValueType.TimeSpan: result.SetValue(_timeSpan); return;
                    case ValueType.Delegate: result.SetValue(_delegate); return;
                    case ValueType.Object: result.SetCustomValue(_obj); return;
                    case ValueType.MultiReference:
                    case ValueType.Reference3D:
                        // A list of ranges or a multi-sheet range has no single element position,
                        // so it becomes #VALUE!.
                        result.SetValue(CalcError.Value);
                        return;
                    case ValueType.ValuesArray:
                        // Clears the array result held so that the element is written into a value
                        // no longer tied to its previous array.
                        result.ReleaseArrayConstants();
                        result.SetValue(ref _valuesArray.GetArrayItemRef(rowOffset, columnOffset));
                        return;
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        // For a whole-column reference the row offset is used as an absolute row,
                        // because the rows start at 0; a whole-row reference treats the column
                        // offset the same way.
                        if (_row == -1)
                        {
                            context.GetValue(_refSource, rowOffset, _column + columnOffset, result);
                        }
                        else if (_column == -1)
                        {
                            context.GetValue(_refSource, _row + rowOffset, columnOffset, result);
                        }
                        else
                        {
                            context.GetValue(_refSource, _row + rowOffset, _column + columnOffset, result);
                        }
                        if (result._valueType >= ValueType.ValuesArray)
                            //valueが非Primitive値の場合は展開を続けます.
                            continue;
                        return;
                    default: result.Reset(); return;
                }
            }
        }

        /// <summary>
        /// Same element lookup as the overload above, but it fills a CellValue passed by reference.
        /// Delegates and objects go through properties, and an array element replaces result as a
        /// whole instead of being copied field by field.
        /// </summary>
        internal void AssignArrayItem(EvaluationContext context, int rowOffset, int columnOffset, ref CellValue result)
        {
            for (; ; )
            {
                switch (_valueType)
                {
                    case ValueType.Error: result.SetValue(_error); return;
                    case ValueType.Logical: result.SetValue(_boolean); return;
                    case ValueType.Text: result.SetValue(_text); return;
                    case ValueType.Number: result.SetValue(_number); return;
                    case ValueType.DateTime: result.SetValue(_date); return;
                    case ValueType.TimeSpan: result.SetValue(_timeSpan); return;
                    case ValueType.Delegate: result.Delegate = _delegate; return;
                    case ValueType.Object: result.Object = _obj; return;
                    case ValueType.MultiReference:
                    case ValueType.Reference3D:
                        result.SetValue(CalcError.Value);
                        return;
                    case ValueType.ValuesArray:
                        // The array's element overwrites result as a whole, so nothing that result
                        // held before survives.
                        result = _valuesArray.GetArrayItemRef(rowOffset, columnOffset);
                        return;
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        // The same whole-column and whole-row handling as in the Value overload:
                        // an offset on a -1 axis is taken as an absolute index from 0.
                        if (_row == -1)
                        {
                            context.GetValue(_refSource, rowOffset, _column + columnOffset, ref result);
                        }
                        else if (_column == -1)
                        {
                            context.GetValue(_refSource, _row + rowOffset, columnOffset, ref result);
                        }
                        else
                        {
                            context.GetValue(_refSource, _row + rowOffset, _column + columnOffset, ref result);
                        }
                        if (result._valueType >= ValueType.ValuesArray)
                            continue;
                        return;
                    default: result.Reset(); return;
                }
            }
        }

        /// <summary>
        /// Element lookup that only handles arrays and references itself and sends every other
        /// kind, including list and multi-sheet references, to the single-argument AssignValue.
        /// directValue is passed through to context.GetValue so the caller controls how the cell is
        /// read.
        /// </summary>
        internal void GetArrayItem(EvaluationContext context, int rowOffset, int columnOffset, Value result, bool directValue = false)
        {
            for (; ; )
            {
                switch (_valueType)
                {
                    case ValueType.ValuesArray:
                        result.SetValue(ref _valuesArray.GetArrayItemRef(rowOffset, columnOffset));
                        return;
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        // As in AssignArrayItem, a -1 row or column means the offset is used
                        // directly as the absolute index on that axis.
                        if (_row == -1)
                        {
                            context.GetValue(_refSource, rowOffset, _column + columnOffset, result, directValue);
                        }
                        else if (_column == -1)
                        {
                            context.GetValue(_refSource, _row + rowOffset, columnOffset, result, directValue);
                        }
                        else
                        {
                            context.GetValue(_refSource, _row + rowOffset, _column + columnOffset, result, directValue);
                        }
                        if (result._valueType >= ValueType.ValuesArray)
                            continue;
                        return;
                    default:
                        AssignValue(result);
                        return;
                }
            }
        }

        /// <summary>
        /// Returns the position rather than the content for references: result becomes a one-cell
        /// reference on the same source. For example, a reference with top-left (3, 2) and offsets
        /// (1, 0) yields a reference to cell (4, 2); a whole-column reference with row offset 7
        /// yields row 7. Arrays give their element and other kinds are copied through AssignValue.
        /// </summary>
        internal void ExtractArrayItem(EvaluationContext context, int rowOffset, int columnOffset, Value result)
        {
            switch (_valueType)
            {
                case ValueType.ValuesArray:
                    result.SetValue(ref _valuesArray.GetArrayItemRef(rowOffset, columnOffset));
                    return;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    if (_row == -1)
                    {
                        // Whole-column reference: the row offset is already absolute, so only the
                        // column is shifted.
                        columnOffset += _column;
                    }
                    else if (_column == -1)
                    {
                        rowOffset += _row;
                    }
                    else
                    {
                        rowOffset += _row;
                        columnOffset += _column;
                    }
                    result.SetReference(rowOffset, columnOffset, rowOffset, columnOffset, _refSource);
                    return;
                default:
                    AssignValue(result);
                    return;
            }
        }

        /// <summary>
        /// Reuses the array this value already holds when it is a mode-0 array, resizing it in
        /// place; the caller then gets the same object, so this value's array content changes with
        /// it. Any other state gets a new array.
        /// </summary>
        internal ArrayConstants CreateValuesArray(int rowCount, int columnCount)
        {
            if (_valueType == ValueType.ValuesArray && _valuesArray != null && _valuesArray._mode == 0)
            {
                var va = _valuesArray;
                va.Resize(rowCount, columnCount);
                return va;
            }
            return new ArrayConstants(rowCount, columnCount);
        }

        /// <summary>
        /// Same reuse rule as the overload above, with the new contents taken from values.
        /// </summary>
        internal ArrayConstants CreateValuesArray(int rowCount, int columnCount, CellValue[] values)
        {
            if (_valueType == ValueType.ValuesArray && _valuesArray != null && _valuesArray._mode == 0)
            {
                var va = _valuesArray;
                va.Resize(rowCount, columnCount, values);
                return va;
            }
            return new ArrayConstants(rowCount, columnCount, values, 0);
        }

        /// <summary>
        /// Widens rowCount and columnCount to cover this argument's shape and never shrinks them.
        /// For example, running totals of 3 by 1 and a reference of 2 by 4 leave 3 by 4. Scalars
        /// return without changing anything, so they fit any shape.
        /// </summary>
        internal void UpdateArrayDimensions(EvaluationContext context, ref int rowCount, ref int columnCount)
        {
            int rc, cc;
            switch (_valueType)
            {
                // Array dimensions are read straight from the array; references go through
                // GetRowCount and GetColumnCount so whole-row and whole-column spans use the
                // source's size.
                case ValueType.ValuesArray:
                    rc = _valuesArray._rowCount;
                    cc = _valuesArray._columnCount;
                    break;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    rc = GetRowCount(context);
                    cc = GetColumnCount(context);
                    break;
                default:
                    return;
            }

            if (rc > rowCount)
                rowCount = rc;
            if (cc > columnCount)
                columnCount = cc;
        }

        /// <summary>
        /// Reduces this value to one number, rewriting the instance as it goes: references are
        /// replaced by the cell they point to and the loop runs again on the result. Failures set
        /// context.Error and return 0, so the caller must check the error rather than the returned
        /// number.
        /// </summary>
        public double GetOneCellAvailableNumberExceptLogical(EvaluationContext context)
        {
            // Set once the value came from a cell, so an empty cell counts as 0 while an empty
            // argument given directly is #N/A.
            var fetch = false;
            for (; ; )
            {
                switch (_valueType)
                {
                    // Logical values are refused rather than read as 1 or 0, and a list of ranges
                    // cannot name one cell; both turn this value into #VALUE!.
                    case ValueType.Logical:
                    case ValueType.MultiReference:
                        SetValue(CalcError.Value);
                        context.Error = CalcError.Value;
                        return 0;
                    case ValueType.Empty:
                        if (fetch)
                            return 0;
                        context.Error = CalcError.NotAvailable;
                        return 0;
                    case ValueType.Error:
                        context.Error = _error;
                        return 0;
                    case ValueType.Text:
                        // Text is tried as a number first and then as a date, with
                        // context._dblValue used as the shared output slot for both attempts; text
                        // that is neither gives #VALUE!.
                        if (context.TryConvertToDouble(_text, ref context._dblValue) ||
                            context.TryConvertToDateTime(_text, ref context._dblValue))
                        {
                            return context._dblValue;
                        }
                        context.Error = CalcError.Value;
                        return 0;
                    case ValueType.Number:
                        return _number;
                    case ValueType.DateTime:
                        // Date serial numbers depend on the context's 1904 and compatibility
                        // settings, so the same date can yield different numbers in different
                        // contexts.
                        return _date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible);
                    case ValueType.TimeSpan:
                        return _timeSpan.ToNumber();
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        // A whole-row or whole-column reference is first expanded to real bounds;
                        // it is accepted only when the expanded range is a single cell, such as a
                        // whole column on a source with one row.
                        if (_row == -1 || _column == -1)
                        {
                            var range = GetAccessibleReference(context);
                            if (range.Row != range.Row2 || range.Column != range.Column2)
                            {
                                SetValue(CalcError.Value);
                                context.Error = CalcError.Value;
                                return 0;
                            }
                            else
                            {
                                // Replaces this reference with the cell's content; the value's own
                                // source is preferred, with the context source used when none is
                                // set.
                                context.GetValue(ReferenceSource ?? context._contextRefSource, range.Row, range.Column, this);
                                fetch = true;
                                continue;
                            }
                        }
                        // A one-cell reference is read through the intersection logic and the loop
                        // then handles whatever kind the cell held.
                        if (_row == _row2 && _column == _column2)
                        {
                            AssignValueFromReference(context, this);
                            fetch = true;
                            continue;
                        }
                        SetValue(CalcError.Value);
                        context.Error = CalcError.Value;
                        return 0;
                    // An array is reduced by context.AssignValue into this same instance and
                    // checked again; fetch stays unchanged on this path.
                    case ValueType.ValuesArray:
                        AssignValue(context, this);
                        continue;
                    case ValueType.Reference3D:
                        // A multi-sheet reference is accepted only for one sheet and one cell; it
                        // becomes a plain reference on that sheet's source and is then read like
                        // any other cell.
                        if (Start3DReferenceIndex == End3DReferenceIndex && _rangeReferences[0].IsOneCell())
                        {
                            SetReference(new CellReference(_rangeReferences[0].Row, _rangeReferences[0].Column), context.GetReferenceSource(Start3DReferenceIndex));
                            AssignValueFromReference(context, this);
                            continue;
                        }
                        SetValue(CalcError.Value);
                        context.Error = CalcError.Value;
                        return 0;
                    default:
                        //相対計算の場合Valueはシートオブジェクトなどの可能性があるので参照を含めてValueTypeはあまり意味をなさない.
                        context.Error = CalcError.NotAvailable;
                        return 0;
                }
            }
        }

        /// <summary>
        /// Text counterpart of the number reader above with the same loop and error rules; it
        /// returns an empty string on every failure. Numbers are formatted by the context, dates
        /// and times by the context culture, and unlike the number reader there is no separate path
        /// for whole-row or whole-column references.
        /// </summary>
        public string GetOneCellAvailableTextExceptLogical(EvaluationContext context)
        {
            var fetch = false;
            for (; ; )
            {
                switch (_valueType)
                {
                    case ValueType.Logical:
                    case ValueType.MultiReference:
                        SetValue(CalcError.Value);
                        context.Error = CalcError.Value;
                        return "";
                    case ValueType.Empty:
                        if (fetch)
                        {
                            return "";
                        }
                        context.Error = CalcError.NotAvailable;
                        return "";
                    case ValueType.Error:
                        context.Error = _error;
                        return "";
                    case ValueType.Text:
                        return _text;
                    case ValueType.Number:
                        return context.ConvertToString(_number);
                    case ValueType.DateTime:
                        return Convert.ToString(_date, context.Culture);
                    case ValueType.TimeSpan:
                        return Convert.ToString(_timeSpan, context.Culture);
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        // Only a reference whose stored bounds are a single cell is read; any
                        // larger range becomes #VALUE!.
                        if (_row == _row2 && _column == _column2)
                        {
                            AssignValueFromReference(context, this);
                            fetch = true;
                            continue;
                        }
                        SetValue(CalcError.Value);
                        context.Error = CalcError.Value;
                        return "";
                    case ValueType.ValuesArray:
                        AssignValue(context, this);
                        continue;
                    case ValueType.Reference3D:
                        if (Start3DReferenceIndex == End3DReferenceIndex && _rangeReferences[0].IsOneCell())
                        {
                            SetReference(new CellReference(_rangeReferences[0].Row, _rangeReferences[0].Column), context.GetReferenceSource(Start3DReferenceIndex));
                            AssignValueFromReference(context, this);
                            continue;
                        }
                        SetValue(CalcError.Value);
                        context.Error = CalcError.Value;
                        return "";
                    default:
                        //相対計算の場合Valueはシートオブジェクトなどの可能性があるので参照を含めてValueTypeはあまり意味をなさない.
                        context.Error = CalcError.NotAvailable;
                        return "";
                }
            }
        }

        /// <summary>
        /// Replaces a non-primitive value with a primitive one in place. When the context already
        /// holds an error, the value becomes that error instead of being read.
        /// </summary>
        internal void ReadValueFromNonPrimitive(EvaluationContext context, bool directValue = false)
        {
            if (context._calcError == CalcError.Success)
            {
                switch (_valueType)
                {
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        AssignValueFromReference(context, this, directValue);
                        return;

                    case ValueType.ValuesArray:
                        // The array is reduced into this value by the context, which decides which
                        // element an array argument stands for.
                        context.AssignValue(_valuesArray, this);
                        return;

                    case ValueType.MultiReference:
                    case ValueType.Reference3D:
                        SetValue(CalcError.Value);
                        context.Error = CalcError.Value;
                        return;

                    // ArrayReference is left as it is here and no error is raised.
                    case ValueType.ArrayReference:
                        //■ここでは通常の（単一）参照であるATTrackingReference同様の値の展開しか行わない.
                        break;
                }
            }
            else
            {
                // During an array formula, a reference whose array position runs past its end
                // reports #N/A rather than the error already held in the context.
                if (context.IsCalculatingArrayFormula && (_valueType==ValueType.Reference ||_valueType==ValueType.AdjustableReference))
                {
                    //配列計算参照がオーバーフローする場合は"#N/A"を返す.
                    if (CheckIfNotAvailable(context))
                    {
                        SetValue(CalcError.NotAvailable);
                        return;
                    }
                }
                //■可能性としては上記ValueTypeとなる.
                SetValue(context._calcError);
            }
        }

        /// <summary>
        /// Same dereferencing as ReadValueFromNonPrimitive but without looking at the context's
        /// current error first, and with a reader that skips the intersection check in normal mode.
        /// Kinds not listed are left unchanged.
        /// </summary>
        internal void ReadValueFromNonPrimitiveWithoutRefChecking(EvaluationContext context)
        {
            switch (_valueType)
            {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    AssignValueFromReferenceWithoutRefChecking(context, this);
                    return;

                case ValueType.ValuesArray:
                    context.AssignValue(_valuesArray, this);
                    return;

                case ValueType.MultiReference:
                case ValueType.Reference3D:
                    SetValue(CalcError.Value);
                    context.Error = CalcError.Value;
                    return;
            }
            //■可能性としては上記ValueTypeのみとなる.
        }

        /// <summary>
        /// Tests whether the array position for this reference lies past its last row or column
        /// and, if so, records #N/A in the context. For example, rows 2..4 with array row offset 3
        /// give r = 5, which is past 4. A single row or column is never shifted, so it repeats for
        /// every offset and never fails on that axis.
        /// </summary>
        internal bool CheckIfNotAvailable(EvaluationContext context)
        {
            //配列要素参照位置
            int r = _row == _row2 ? _row : _row + context._arrayRowOffset;
            int c = _column == _column2 ? _column : _column + context._arrayColumnOffset;

            if (r > _row2 || c > _column2)
            {
                context._calcError = CalcError.NotAvailable;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Narrows this reference in place to the one cell it meets on the context cell's row or
        /// column, turning it into a plain Reference. A whole row or column is first expanded to
        /// the source's size. Calling it again on the resulting single cell leaves that cell
        /// unchanged.
        /// </summary>
        internal void ToImplicitIntersectionReference(EvaluationContext context)
        {
            //何度目かの暗黙的交差は正常に通る.
            if (_row == -1)
            {
                if (_column == -1)
                {
                    var refSource = _refSource ?? context._contextRefSource;
                    _row = _column = 0;
                    _row2 = refSource.RowCount - 1;
                    _column2 = refSource.ColumnCount - 1;
                }
                else
                {
                    var refSource = _refSource ?? context._contextRefSource;
                    _row = 0;
                    _row2 = refSource.RowCount - 1;
                }
            }
            else if (_column == -1)
            {
                var refSource = _refSource ?? context._contextRefSource;
                _column = 0;
                _column2 = refSource.ColumnCount - 1;
            }

            // For a single row or column the stored index is kept; otherwise the context cell
            // supplies it. For example, rows 1..9 in column 1 read from context row 4 become cell
            // (4, 1); from context row 12 the value becomes #VALUE!.
            int row = _row == _row2 ? _row : context._contextRow;
            int column = _column == _column2 ? _column : context._contextColumn;

            if (_row <= row && row <= _row2 && _column <= column && column <= _column2)
            {
                _row = _row2 = row;
                _column = _column2 = column;
                _valueType = ValueType.Reference;
            }
            else
            {
                SetValue(CalcError.Value);
            }
        }

        /// <summary>
        /// Like ToImplicitIntersectionReference but it takes the cell from
        /// GetImplicitIntersecedCellReference, so array and single-cell evaluation use array
        /// offsets instead of the context cell. The rows and columns are set directly to that cell
        /// without a limit check.
        /// </summary>
        internal void ToImplicitIntersecedCellReference(EvaluationContext context)
        {
            var cellRef = GetImplicitIntersecedCellReference(context);
            if (!cellRef.IsEmpty())
            {
                _valueType = ValueType.Reference;
                //ImplicitIntersectionの際に展開時に行、列数の上限値チェックはしない.
                //暗黙的交差はセル参照の場合の一回だけ起こることだから.
                //セル参照が展開中に存在しない場合はここに来ない.
                //組み込み関数のArgumentsGenerator、もしくは、個別のValue=>Valueの
                //数学関数のみが暗黙的交差を行うのだから数式定義名などとも発火タイミングが異なる.
                _row = _row2 = cellRef._row;
                _column = _column2 = cellRef._column;
            }
            else
            {
                // The error depends on the mode: array formulas get #N/A in both the value and the
                // context, single-cell evaluation gets #N/A in the value only, and ordinary
                // implicit intersection gets #VALUE!.
                if (context.IsCalculatingArrayFormula)
                {
                    SetValue(CalcError.NotAvailable);
                    context._calcError = CalcError.NotAvailable;
                }
                else if (IsSingleCellsEvaluating)
                {
                    SetValue(CalcError.NotAvailable);
                }
                else
                {
                    SetValue(CalcError.Value);
                }
            }
        }

        /// <summary>
        /// Works out, without changing this value, the one cell this reference stands for in the
        /// current mode, or CellReference.EmptyInternal when there is none. A whole row or column
        /// is expanded to the source's size in local copies.
        /// </summary>
        internal CellReference GetImplicitIntersecedCellReference(EvaluationContext context)
        {
            int top = _row;
            int bottom = _row2;
            int left = _column;
            int right = _column2;

            if (top == -1)
            {
                if (left == -1)
                {
                    var refSource = _refSource ?? context._contextRefSource;
                    top = left = 0;
                    bottom = refSource.RowCount - 1;
                    right = refSource.ColumnCount - 1;
                }
                else
                {
                    var refSource = _refSource ?? context._contextRefSource;
                    top = 0;
                    bottom = refSource.RowCount - 1;
                }
            }
            else if (left == -1)
            {
                var refSource = _refSource ?? context._contextRefSource;
                left = 0;
                right = refSource.ColumnCount - 1;
            }

            // Array mode: a multi-row or multi-column axis is shifted by the array offset from its
            // top or left edge, and a single row or column repeats. Only the far edge is checked,
            // since the offsets start at the near edge.
            if (context.IsCalculatingArrayFormula)
            {
                //配列＋暗黙的交差する場合
                var r = top == bottom ? top : top + context._arrayRowOffset;
                var c = left == right ? left : left + context._arrayColumnOffset;
                if (r <= bottom && c <= right)
                {
                    return new CellReference(r, c);
                }
                else
                {
                    return CellReference.EmptyInternal;
                }
            }
            else if (IsSingleCellsEvaluating)
            {
                //現在計算中の数式と異なる、セル数式から参照している場合
                var r = top == bottom ? top : top + context._arrayRowOffset;
                var c = left == right ? left : left + context._arrayColumnOffset;
                if (r <= bottom && c <= right)
                {
                    return new CellReference(r, c);
                }
                else
                {
                    return CellReference.EmptyInternal;
                }
            }
            else
            {
                // Ordinary mode intersects with the context cell, so both edges are checked; for
                // example, columns 2..5 read from context column 7 give no cell.
                var r = top == bottom ? top : context._contextRow;
                var c = left == right ? left : context._contextColumn;

                if (top <= r && r <= bottom && left <= c && c <= right)
                {
                    return new CellReference(r, c);
                }
                else
                {
                    return CellReference.EmptyInternal;
                }
            }
        }

        /// <summary>
        /// A reference read as an array is read (GetNumber's refAsArray, SORTBY's order argument): the cell at the
        /// array offsets, a one-row or one-column reference repeating, #N/A past its end; other kinds are returned as they are.
        /// </summary>
        internal Value ReadReferenceAsArray(EvaluationContext context)
        {
            if (_valueType != ValueType.Reference && _valueType != ValueType.AdjustableReference)
                return this;
            // The expanded bounds are kept in locals, so this value is left unchanged, unlike the
            // private readers below.
            var source = _refSource ?? context._contextRefSource;
            int row = _row, row2 = _row2, column = _column, column2 = _column2;
            if (row == -1) { row = 0; row2 = source.RowCount - 1; }
            if (column == -1) { column = 0; column2 = source.ColumnCount - 1; }
            // For example, rows 10..12 with array row offset 1 read row 11, offset 3 gives row 13
            // and so #N/A, and a single-row reference reads the same row at every offset.
            int r = row == row2 ? row : row + context._arrayRowOffset;
            int c = column == column2 ? column : column + context._arrayColumnOffset;
            var result = new Value();
            if (r <= row2 && c <= column2)
                context.GetValue(_refSource, r, c, result);
            else
                result.SetValue(CalcError.NotAvailable);
            return result;
        }

        /// <summary>
        /// Reads the one cell this reference stands for into target, which may be this same
        /// instance. The whole-row and whole-column bounds are written back into the fields, so
        /// after the call the reference no longer reads as -1.
        /// </summary>
        private void AssignValueFromReference(EvaluationContext context, Value target, bool directValue = false)
        {
            if (_row == -1)
            {
                if (_column == -1)
                {
                    IReferenceSource refSource;
                    _row = _column = 0;
                    _row2 = (refSource = (_refSource ?? context._contextRefSource)).RowCount - 1;
                    _column2 = refSource.ColumnCount - 1;
                }
                else
                {
                    _row = 0;
                    _row2 = (_refSource ?? context._contextRefSource).RowCount - 1;
                }
            }
            else if (_column == -1)
            {
                _column = 0;
                _column2 = (_refSource ?? context._contextRefSource).ColumnCount - 1;
            }

            // Array formulas read the element at the array offsets; a position past the end is
            // #N/A in both target and context, which ReadValueFromNonPrimitive later relies on.
            if (context.IsCalculatingArrayFormula)
            {
                //常に配列計算部分の参照なので配列要素の参照と一致

                //配列要素参照位置
                int r = _row == _row2 ? _row : _row + context._arrayRowOffset;
                int c = _column == _column2 ? _column : _column + context._arrayColumnOffset;

                if (r <= _row2 && c <= _column2)
                {
                    context.GetValue(_refSource, r, c, target, directValue);
                }
                else
                {
                    target.SetValue(CalcError.NotAvailable);
                    context._calcError = CalcError.NotAvailable;
                }
            }
            else if (IsSingleCellsEvaluating)
            {
                //配列要素参照位置
                int r = _row == _row2 ? _row : _row + context._arrayRowOffset;
                // Single-cell evaluation uses the same offset rule but marks only target with #N/A
                // and leaves the context error alone.
                int c = _column == _column2 ? _column : _column + context._arrayColumnOffset;

                if (r <= _row2 && c <= _column2)
                {
                    context.GetValue(_refSource, r, c, target, directValue);
                }
                else
                {
                    target.SetValue(CalcError.NotAvailable);
                }
            }
            else
            {
                // Outside array work the context cell picks the row or column, and a context cell
                // outside the range gives #VALUE! in target.
                int r = _row == _row2 ? _row : context._contextRow;
                int c = _column == _column2 ? _column : context._contextColumn;
                if (_row <= r && r <= _row2 && _column <= c && c <= _column2)
                {
                    context.GetValue(_refSource, r, c, target, directValue);
                }
                else
                {
                    target.SetValue(CalcError.Value);
                }
            }
        }

        /// <summary>
        /// CellValue twin of the reader above with the same expansion and the same three modes.
        /// Target is written in place through the reference parameter and there is no directValue
        /// option.
        /// </summary>
        private void AssignValueFromReference(EvaluationContext context, ref CellValue target)
        {
            if (_row == -1)
            {
                if (_column == -1)
                {
                    IReferenceSource refSource;
                    _row = _column = 0;
                    _row2 = (refSource = (_refSource ?? context._contextRefSource)).RowCount - 1;
                    _column2 = refSource.ColumnCount - 1;
                }
                else
                {
                    _row = 0;
                    _row2 = (_refSource ?? context._contextRefSource).RowCount - 1;
                }
            }
            else if (_column == -1)
            {
                _column = 0;
                _column2 = (_refSource ?? context._contextRefSource).ColumnCount - 1;
            }

            if (context.IsCalculatingArrayFormula)
            {
                //配列要素参照位置
                int r = _row == _row2 ? _row : _row + context._arrayRowOffset;
                int c = _column == _column2 ? _column : _column + context._arrayColumnOffset;

                if (r <= _row2 && c <= _column2)
                {
                    context.GetValue(_refSource, r, c, ref target);
                }
                else
                {
                    target.SetValue(CalcError.NotAvailable);
                    context._calcError = CalcError.NotAvailable;
                }
            }
            else if (IsSingleCellsEvaluating)
            {
                //配列要素参照位置
                int r = _row == _row2 ? _row : _row + context._arrayRowOffset;
                int c = _column == _column2 ? _column : _column + context._arrayColumnOffset;

                if (r <= _row2 && c <= _column2)
                {
                    context.GetValue(_refSource, r, c, ref target);
                }
                else
                {
                    target.SetValue(CalcError.NotAvailable);
                }
            }
            else
            {
                int r = _row == _row2 ? _row : context._contextRow;
                int c = _column == _column2 ? _column : context._contextColumn;

                if (_row <= r && r <= _row2 && _column <= c && c <= _column2)
                {
                    context.GetValue(_refSource, r, c, ref target);
                }
                else
                {
                    target.SetValue(CalcError.Value);
                }
            }
        }

        /// <summary>
        /// Reader used by ReadValueFromNonPrimitiveWithoutRefChecking. The array and single-cell
        /// modes match the checked reader, except that the context error is set through
        /// SetErrorDirect.
        /// </summary>
        private void AssignValueFromReferenceWithoutRefChecking(EvaluationContext context, Value target)
        {
            if (_row == -1)
            {
                _row = 0;
                IReferenceSource refSource;
                _row2 = (refSource = (_refSource ?? context._contextRefSource)).RowCount - 1;

                if (_column == -1)
                {
                    _column = 0;
                    _column2 = refSource.ColumnCount - 1;
                }
            }
            else if (_column == -1)
            {
                IReferenceSource refSource;
                _column = 0;
                _column2 = (refSource = (_refSource ?? context._contextRefSource)).ColumnCount - 1;
            }

            if (context.IsCalculatingArrayFormula)
            {
                //配列要素参照位置
                int r = _row == _row2 ? _row : _row + context._arrayRowOffset;
                int c = _column == _column2 ? _column : _column + context._arrayColumnOffset;

                if (r <= _row2 && c <= _column2)
                {
                    context.GetValue(_refSource, r, c, target);
                }
                else
                {
                    target.SetValue(CalcError.NotAvailable);
                    context.SetErrorDirect(CalcError.NotAvailable);
                }
            }
            else if (IsSingleCellsEvaluating)
            {
                //配列要素参照位置
                int r = _row == _row2 ? _row : _row + context._arrayRowOffset;
                int c = _column == _column2 ? _column : _column + context._arrayColumnOffset;

                if (r <= _row2 && c <= _column2)
                {
                    context.GetValue(_refSource, r, c, target);
                }
                else
                {
                    target.SetValue(CalcError.NotAvailable);
                }
            }
            else
            {
                // In ordinary mode no intersection is done: the top-left cell is read whatever the
                // context cell is.
                context.GetValue(_refSource, _row, _column, target);
            }
        }

        /// <summary>
        /// このValueを結果値に複製します。
        /// </summary>
        /// <param name="result">結果値</param>
        /// <param name="transfer">転送フラグ</param>
        internal void CopyTo(Value result, bool transfer = false)
        {
            // Kinds missing from the switch, such as ArrayReference, fall through to #N/A at the
            // end.
            switch (_valueType)
            {
                case ValueType.Empty: result.Reset(); return;
                case ValueType.Error: result.SetValue(_error); return;
                case ValueType.Logical: result.SetValue(_boolean); return;
                case ValueType.Text: result.SetValue(_text); return;
                case ValueType.Number: result.SetValue(_number); return;
                case ValueType.DateTime: result.SetValue(_date); return;
                case ValueType.TimeSpan: result.SetValue(_timeSpan); return;
                case ValueType.ValuesArray:
                    var va = _valuesArray;
                    // A mode-0 array is shared with result rather than copied; with transfer set,
                    // this value lets go of it and becomes Empty, so only result holds the array
                    // afterwards.
                    if (va._mode == 0)
                    {
                        result.SetValue(va);
                        if (transfer)
                        {
                            _valuesArray = null;//参照のリセット.
                            _valueType = ValueType.Empty;//_valueTypeの変更.
                        }
                    }
                    else
                    {
                        // Arrays in any other mode are copied element by element into an array
                        // that result may reuse from its own storage.
                        var newva = result.CreateValuesArray(va._rowCount, va._columnCount);
                        va.CopyTo(newva);
                        result.SetValue(newva);
                    }
                    return;
                // Bounds and source are copied as they are, including any -1 markers, and an
                // AdjustableReference arrives in result as a plain Reference.
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    result._refSource = _refSource;
                    result._row = _row;
                    result._column = _column;
                    result._row2 = _row2;
                    result._column2 = _column2;
                    result._valueType = ValueType.Reference;
                    return;
                // result is given the same range array object, not a copy, so later changes
                // through either value are seen by both.
                case ValueType.MultiReference:
                    result._refSource = _refSource;
                    result._rangeRefCount = _rangeRefCount;
                    result._rangeReferences = _rangeReferences;
                    result._valueType = ValueType.MultiReference;
                    return;
                case ValueType.Reference3D:
                    result._refSource = _refSource;
                    result._rangeRefCount = _rangeRefCount;
                    result._rangeReferences = _rangeReferences;
                    result.Start3DReferenceIndex = Start3DReferenceIndex;
                    result.End3DReferenceIndex = End3DReferenceIndex;
                    result._valueType = ValueType.Reference3D;
                    return;
                case ValueType.Object:
                    result.SetCustomValue(_obj);
                    return;
                case ValueType.Delegate:
                    result.SetValue(_delegate);
                    return;
            }
            result.SetValue(CalcError.NotAvailable);
        }

        /// <summary>
        /// Reads the cell at top-left plus the offsets, with no intersection; an offset that passes
        /// the last row or column gives #N/A. For example, rows 0..4 with row offset 5 give r = 5
        /// and so #N/A. Whole rows or columns are expanded and written back into the fields first.
        /// </summary>
        private void AssignValueFromReference(EvaluationContext context, int rowOffset, int columnOffset, Value operand)
        {
            if (_row == -1)
            {
                IReferenceSource refSource;
                _row = 0;
                _row2 = (refSource = _refSource ?? context._contextRefSource).RowCount - 1;

                if (_column == -1)
                {
                    _column = 0;
                    _column2 = refSource.ColumnCount - 1;
                }
            }
            else if (_column == -1)
            {
                _column = 0;
                _column2 = (_refSource ?? context._contextRefSource).ColumnCount - 1;
            }

            int r = _row + rowOffset;
            int c = _column + columnOffset;

            // context.GetValue receives _refSource even when it is null, so the context decides
            // how to read a null source.
            if (r <= _row2 && c <= _column2)
            {
                //参照先IReferenceSourceがArrayConstみたいな物かCellReferenceSourceか
                //ExcelReferenceSourceかで挙動が異なる.なので、_refSourceで判定すべき.
                context.GetValue(_refSource, r, c, operand);
            }
            else
            {
                operand.SetValue(CalcError.NotAvailable);
            }
        }

        #endregion


        /// <summary>
        /// Writes this value's scalar form into target. Empty becomes zero, and references are
        /// resolved through the mode-dependent intersection reader.
        /// </summary>
        internal void AssignValue(EvaluationContext context, Value target, bool catchError = true)
        {
            switch (_valueType)
            {
                case ValueType.Empty: target.SetZero(); return;
                case ValueType.Error:
                    // With catchError the error is also stored in context.Error, so the enclosing
                    // calculation sees it; without it only target carries the error.
                    if(catchError)
                    target.SetValue(context.Error = _error);
                    else
                        target.SetValue(_error);
                    return; 
                case ValueType.Logical: target.SetValue(_boolean); return;
                case ValueType.Text: target.SetValue(_text); return;
                case ValueType.DateTime: target.SetValue(_date); return;
                case ValueType.TimeSpan: target.SetValue(_timeSpan); return;
                case ValueType.Number: target.SetValue(_number); return;
                case ValueType.Object: target.SetCustomValue(_obj); return;
                case ValueType.Delegate: target.SetValue(_delegate); return;
                case ValueType.ValuesArray: context.AssignValue(_valuesArray, target); return;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    AssignValueFromReference(context, target);
                    return;
                // A list of ranges is narrowed to its first range: target becomes a reference to
                // it and then resolves itself in place. A multi-sheet reference does the same on
                // its start sheet.
                case ValueType.MultiReference:
                    target.SetReference(_rangeReferences[0], _refSource);
                    target.AssignValueFromReference(context, target);
                    return;
                case ValueType.Reference3D:
                    target.SetReference(_rangeReferences[0], context.GetReferenceSource(Start3DReferenceIndex));
                    target.AssignValueFromReference(context, target);
                    return;
            }
        }

        /// <summary>
        /// CellValue form of AssignValue. emptyAsZero applies both to an Empty value and to an
        /// empty cell reached through a reference. Any kind not listed, including list and
        /// multi-sheet references, becomes #VALUE!.
        /// </summary>
        internal void AssignValue(EvaluationContext context, ref CellValue target, bool catchError = true, bool emptyAsZero=true)
        {
            switch (_valueType)
            {
                case ValueType.Empty:
                    if (emptyAsZero)
                        target.SetZero();
                    else
                        target.Reset();
                    return;
                case ValueType.Error:
                    if (catchError)
                        target.SetValue(context.Error = _error);
                    else
                        target.SetValue(_error);
                    return;
                case ValueType.Logical: target.SetValue(_boolean); return;
                case ValueType.Text: target.SetValue(_text); return;
                case ValueType.DateTime: target.SetValue(_date); return;
                case ValueType.TimeSpan: target.SetValue(_timeSpan); return;
                case ValueType.Number: target.SetValue(_number); return;
                case ValueType.Object: target.Object = _obj; return;
                case ValueType.Delegate: target.Delegate = _delegate; return;
                case ValueType.ValuesArray: context.AssignValue(_valuesArray, ref target); return;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    AssignValueFromReference(context, ref target);
                    // The empty check runs after the cell is read, because an empty cell only
                    // shows up once the reference is resolved.
                    if (emptyAsZero && target._valueType == ValueType.Empty)
                    {
                        target.SetZero();
                    }
                    return;
                default:
                    if (catchError)
                    {
                        //参考までに：Excelは参照が配列の場合も#VALUE!を返す.
                        target.SetValue(context.Error = CalcError.Value);
                    }
                    else
                    {
                        target.SetValue(CalcError.Value);
                    }
                    return;
            }
        }

        /// <summary>
        /// Offset form of AssignValue: references read top-left plus the offsets and arrays are
        /// read at the offsets by the context. Unlike the other overloads, an error is always also
        /// written into context.Error.
        /// </summary>
        internal void AssignValue(EvaluationContext context, int rowOffset, int columnOffset, Value target)
        {
            switch (_valueType)
            {
                case ValueType.Empty: target.SetZero(); return;
                case ValueType.Error: target.SetValue(_error); context.Error = _error; return;
                case ValueType.Logical: target.SetValue(_boolean); return;
                case ValueType.Text: target.SetValue(_text); return;
                case ValueType.DateTime: target.SetValue(_date); return;
                case ValueType.TimeSpan: target.SetValue(_timeSpan); return;
                case ValueType.Number: target.SetValue(_number); return;
                case ValueType.Object: target.SetCustomValue(_obj); return;
                case ValueType.Delegate: target.SetValue(_delegate); return;
                case ValueType.ValuesArray: context.AssignValue(_valuesArray, target, rowOffset, columnOffset); return;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    AssignValueFromReference(context, rowOffset, columnOffset, target);
                    return;
                case ValueType.MultiReference:
                    target.SetReference(_rangeReferences[0], _refSource);
                    target.AssignValueFromReference(context, rowOffset, columnOffset, target);
                    return;
                case ValueType.Reference3D:
                    target.SetReference(_rangeReferences[0], context.GetReferenceSource(Start3DReferenceIndex));
                    target.AssignValueFromReference(context, rowOffset, columnOffset, target);
                    return;
            }
        }

        #endregion

        #region query value type

        /// <summary>
        /// Interface entry that goes to the reusing CreateValuesArray, so an existing mode-0 array
        /// may be resized and returned.
        /// </summary>
        IValuesArray IValue.CreateValuesArray(int rowCount, int columnCount)
        {
            return CreateValuesArray(rowCount, columnCount);
        }

        /// <summary>
        /// Returns null for every kind other than ValuesArray, so a stale _valuesArray left in
        /// another kind is never handed out.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal ArrayConstants GetValuesArray()
        {
            if (_valueType != ValueType.ValuesArray)
            {
                return null;
            }
            return _valuesArray;
        }

        /// <summary>
        /// Boxes the primitive content for outside callers; references of every kind return null.
        /// </summary>
        public override object GetValue()
        {
            switch (_valueType)
            {
                case ValueType.Error: return _error;
                case ValueType.Logical: return _boolean;
                case ValueType.Text: return _text;
                case ValueType.Number: return _number;
                case ValueType.DateTime: return _date;
                case ValueType.TimeSpan: return _timeSpan;
                case ValueType.Object: return _obj;
                case ValueType.ValuesArray: return _valuesArray;
                // A delegate is not handed out; callers get the CalcError.Calc error in its place.
                case ValueType.Delegate: return CalcError.Calc;
            }
            return null;
        }

        #endregion

        #region get/set

        /// <summary>
        /// Drops only the array link and leaves _valueType as it is, so the caller must set a new
        /// value right after, as AssignArrayItem does.
        /// </summary>
        internal void ReleaseArrayConstants()
        {
            _valuesArray = null;
        }

        internal void SetValue(ArrayConstants valuesArray)
        {
            _valuesArray = valuesArray;
            _valueType = ValueType.ValuesArray;
        }

        /// <summary>
        /// Copies a non-primitive value's fields into this one. The kind is written first, inside
        /// the switch expression, and only the fields that kind uses are copied.
        /// </summary>
        internal void SetNonPrimitiveValue(EvaluationContext context, Value value)
        {
            switch (_valueType = value._valueType)//valueはすぐ捨てられることが多いので一旦変更する.
            {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    _row = value._row;
                    _column = value._column;
                    _column2 = value._column2;
                    _row2 = value._row2;
                    // A reference with no source is bound to the current context source at copy
                    // time, so it keeps pointing at that sheet even if the context changes later.
                    _refSource = value._refSource ?? context._contextRefSource;
                    break;
                case ValueType.MultiReference:
                    _rangeRefCount = value._rangeRefCount;
                    _rangeReferences = value._rangeReferences;
                    _refSource = value._refSource ?? context._contextRefSource;
                    break;
                case ValueType.ValuesArray:
                    _valuesArray = value._valuesArray;
                    break;
                case ValueType.Reference3D:
                    _rangeRefCount = value._rangeRefCount;
                    _rangeReferences = value._rangeReferences;
                    Start3DReferenceIndex = value.Start3DReferenceIndex;
                    End3DReferenceIndex = value.End3DReferenceIndex;
                    // The workbook stored by Set3DReference is copied as it is, with no fallback.
                    _refSource = value._refSource;
                    break;
            }
        }

        /// <summary>
        /// Copies any PrimitiveValue into this one; the primitive kinds copy one field and set the
        /// kind to match.
        /// </summary>
        internal sealed override void SetValue(EvaluationContext context, PrimitiveValue value)
        {
            switch (value._valueType)
            {
                case ValueType.Empty:
                    _valueType = value._valueType;
                    return;
                case ValueType.Error:
                    _error = value._error;
                    _valueType = value._valueType;
                    return;
                case ValueType.Logical:
                    _boolean = value._boolean;
                    _valueType = value._valueType;
                    return;
                case ValueType.Text:
                    _text = value._text;
                    _valueType = value._valueType;
                    return;
                case ValueType.Number:
                    _number = value._number;
                    _valueType = value._valueType;
                    return;
                case ValueType.DateTime:
                    _date = value._date;
                    _valueType = value._valueType;
                    return;
                case ValueType.TimeSpan:
                    _timeSpan = value._timeSpan;
                    _valueType = value._valueType;
                    return;
                case ValueType.Object:
                    _obj = value._obj;
                    _valueType = value._valueType;
                    return;
                case ValueType.Delegate:
                    _delegate = value._delegate;
                    _valueType = value._valueType;
                    return;
                default:
                    // Every non-primitive kind is handled by SetNonPrimitiveValue, so such values
                    // must be Value instances for the cast to succeed.
                    SetNonPrimitiveValue(context, (Value)value);
                    return;
            }
        }

        #endregion

        #region reference

        /// <summary>
        /// Raw stored count, meaningful only for list and multi-sheet references; the interface
        /// version further down reports per kind instead.
        /// </summary>
        public int ReferenceCount
        {
            get { return _rangeRefCount; }
        }

        public IReferenceSource ReferenceSource
        {
            get { return _refSource; }
        }

        /// <summary>
        /// Counts sources per kind: one for the single-reference kinds, and for Reference3D a
        /// figure computed from the sheet indices stored in _row and _column.
        /// </summary>
        public int ReferenceSourceCount
        {
            get
            {
                switch (_valueType)
                {
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                    case ValueType.ArrayReference:
                        return 1;
                    case ValueType.Reference3D:
                        return _column - _row;
                    default:
                        return 0;
                }
            }
        }

        public IReferenceSource GetReferenceSource(IEvaluationContext context) => GetReferenceSource(context, 0);

        /// <summary>
        /// Returns the source for one index. Single references only have index 0, falling back to
        /// the context source when none is set.
        /// </summary>
        public IReferenceSource GetReferenceSource(IEvaluationContext context, int index)
        {
            switch (_valueType)
            {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                case ValueType.ArrayReference:
                    return index == 0 ? _refSource ?? context.ReferenceSource : null;
                case ValueType.Reference3D:
                    // Indices outside the start and end sheets give null; inside, the workbook
                    // stored by Set3DReference is asked for that sheet.
                    return index < _row || index > _column ? null : ((ICalcWorkbook)_refSource).GetReferenceSource(index);
            }
            return null;
        }

        internal void SetReferenceSource(IReferenceSource refSource)
        {
            _refSource = refSource;
        }

        /// <summary>
        /// Interface callers always get the full row count, without excluding empty rows.
        /// </summary>
        int IValue.GetRowCount(IEvaluationContext context)
        {
            return GetRowCount((EvaluationContext)context, false);
        }

        /// <summary>
        /// 参照（この値には配列も含まれます）の行数を取得します。
        /// </summary>
        /// <param name="context">現在の評価コンテキスト</param>
        /// <param name="excludeEmptyRows">空行を省くかどうか。</param>
        /// <returns>参照の行数</returns>
        internal int GetRowCount(EvaluationContext context, bool excludeEmptyRows = false)
        {
            // Returns -1 with context.Error set for kinds that have no rows; an Error value passes
            // its own error on.
            switch (_valueType)
            {
                case ValueType.ValuesArray: return _valuesArray._rowCount;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    if (_row == -1)
                    {
                        var refSource = _refSource ?? context._contextRefSource;
                        // With excludeEmptyRows a whole-column reference on a worksheet stops
                        // after the last non-empty row, so a column with data in rows 0..41 counts
                        // as 42 rows instead of the sheet's full height.
                        if (excludeEmptyRows && refSource is ICalcWorksheet worksheet)
                        {
                            return worksheet.LastNonEmptyRow() + 1;
                        }
                        else
                        {
                            return refSource.RowCount;
                        }
                    }
                    return _row2 - _row + 1;
                case ValueType.Error:
                    context.Error = _error;
                    return -1;
                default:
                    context.Error = CalcError.Value;
                    return -1;
            }
        }

        /// <summary>
        /// Size used for shape matching: arrays and references report their rows, and every other
        /// kind counts as one row without raising an error.
        /// </summary>
        internal int GetVerticalCount(EvaluationContext context)
        {
            switch (_valueType)
            {
                case ValueType.ValuesArray:
                    return _valuesArray._rowCount;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    if (_row == -1)
                    {
                        return (_refSource ?? context._contextRefSource).RowCount;
                    }
                    return _row2 - _row + 1;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Interface entry for the column count; it goes to the internal method below with the
        /// context cast to EvaluationContext.
        /// </summary>
        int IValue.GetColumnCount(IEvaluationContext context)
        {
            return GetColumnCount((EvaluationContext)context);
        }

        /// <summary>
        /// 参照（この値には配列も含まれます）の列数を取得します。
        /// </summary>
        /// <param name="context">現在の評価コンテキスト</param>
        /// <returns></returns>
        internal int GetColumnCount(EvaluationContext context)
        {
            // Column counterpart of GetRowCount, with no option to skip empty columns; it returns
            // -1 and sets the context error for kinds without columns.
            switch (_valueType)
            {
                case ValueType.ValuesArray: return _valuesArray._columnCount;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    if (_column == -1)
                    {
                        return (_refSource ?? context._contextRefSource).ColumnCount;
                    }
                    return _column2 - _column + 1;
                case ValueType.Error:
                    context.Error = _error;
                    return -1;
                default:
                    context.Error = CalcError.Value;
                    return -1;
            }
        }

        /// <summary>
        /// Column counterpart of GetVerticalCount: scalars count as one column and no error is
        /// raised.
        /// </summary>
        internal int GetHorizontalCount(EvaluationContext context)
        {
            switch (_valueType)
            {
                case ValueType.ValuesArray:
                    return _valuesArray._columnCount;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    if (_column == -1)
                    {
                        return (_refSource ?? context._contextRefSource).ColumnCount;
                    }
                    return _column2 - _column + 1;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// 参照が列全体か行全体の場合に、列全体なら1行目、行全体なら1列目から全体参照に修正します。
        /// </summary>
        /// <param name="source">参照元</param>
        public void ApplyAccessibleReference(IReferenceSource source)
        {
            // Expands whole-row and whole-column bounds in place using the given source. Any
            // negative value, not just -1, is treated as the whole axis here.
            if (_row < 0)
            {
                if (_column < 0)
                {
                    _row = 0;
                    _row2 = source.RowCount - 1;
                    _column = 0;
                    _column2 = source.ColumnCount - 1;
                }
                else
                {
                    _row = 0;
                    _row2 = source.RowCount - 1;
                }
            }
            else if (_column < 0)
            {
                _column = 0;
                _column2 = source.ColumnCount - 1;
            }
        }

        /// <summary>
        /// 指定された座標がその参照の範囲に含まれているかどうかを返します。
        /// </summary>
        /// <param name="contextRow">行位置</param>
        /// <param name="contextColumn">列位置</param>
        /// <returns></returns>
        internal bool ContainsCell(int contextRow, int contextColumn)
        {
            // A whole-column reference with _row at -1 accepts every non-negative row without
            // checking _row2, and the same applies to columns. For example, with _row -1 and
            // columns 3..3, cell (500, 3) is contained and cell (500, 4) is not.
            return _row <= contextRow && (_row2 >= contextRow || _row == -1) && _column <= contextColumn && (_column2 >= contextColumn || _column == -1);
        }

        /// <summary>
        /// Returns real bounds for this reference without changing it, expanding whole rows or
        /// columns to the source's size. An empty source sets #REF! and returns (0, 0, 0, 0).
        /// </summary>
        public RangeReference GetAccessibleReference(EvaluationContext context)
        {
            int top = _row;
            int left = _column;

            if (top < 0)
            {
                var refSource = _refSource ?? context._contextRefSource;
                var rc = refSource.RowCount;
                if (rc == 0)
                {
                    context.Error = CalcError.Reference;
                    return new RangeReference(0, 0, 0, 0);
                }
                if (left < 0)
                {
                    var cc = refSource.ColumnCount;
                    if (cc == 0)
                    {
                        context.Error = CalcError.Reference;
                        return new RangeReference(0, 0, 0, 0);
                    }
                    return new RangeReference(0, 0, rc - 1, cc - 1);
                }
                return new RangeReference(0, left, rc - 1, _column2);
            }
            else if (left < 0)
            {
                var refSource = _refSource ?? context._contextRefSource;
                var cc = refSource.ColumnCount;
                if (cc == 0)
                {
                    context.Error = CalcError.Reference;
                    return new RangeReference(0, 0, 0, 0);
                }
                return new RangeReference(top, 0, _row2, cc - 1);
            }
            return new RangeReference(top, left, _row2, _column2);
        }

        /// <summary>
        /// Same expansion as GetAccessibleReference, applied to the range kept in
        /// _rangeReferences[0] of a multi-sheet reference.
        /// </summary>
        public RangeReference GetAccessibleReference3D(EvaluationContext context, IReferenceSource _refSource)
        {
            var arRef = _rangeReferences[0];

            int top = arRef.Row;
            int left = arRef.Column;

            if (top < 0)
            {
                // The parameter hides the field of the same name, so the fallback here uses the
                // source passed in for the chosen sheet, not this value's workbook.
                var refSource = _refSource ?? context._contextRefSource;
                var rc = refSource.RowCount;
                if (rc == 0)
                {
                    context.Error = CalcError.Reference;
                    return new RangeReference(0, 0, 0, 0);
                }
                if (left < 0)
                {
                    var cc = refSource.ColumnCount;
                    if (cc == 0)
                    {
                        context.Error = CalcError.Reference;
                        return new RangeReference(0, 0, 0, 0);
                    }
                    return new RangeReference(0, 0, rc - 1, cc - 1);
                }
                return new RangeReference(0, left, rc - 1, arRef.Column2);
            }
            else if (left < 0)
            {
                var refSource = _refSource ?? context._contextRefSource;
                var cc = refSource.ColumnCount;
                if (cc == 0)
                {
                    context.Error = CalcError.Reference;
                    return new RangeReference(0, 0, 0, 0);
                }
                return new RangeReference(top, 0, arRef.Row2, cc - 1);
            }
            return new RangeReference(top, left, arRef.Row2, arRef.Column2);
        }

        /// <summary>
        /// 指定されたインデックスの参照を取得します。アクティブシート参照専用
        /// </summary>
        /// <param name="context">現在の評価コンテキスト</param>
        /// <param name="index">参照のインデックス</param>
        /// <returns></returns>
        public RangeReference GetAccessibleMultiReference(EvaluationContext context, int index)
        {
            // Shared failure path: it records #REF! when a context is present and returns the
            // empty range marker.
            RangeReference ReferenceError()
            {
                if (context != null)
                    context.Error = CalcError.Reference;
                return RangeReference.EmptyInternal;
            }

            int row, column, row2, column2;
            // A list of ranges takes the range at index; every other kind uses its own bounds and
            // ignores index.
            if (_valueType == ValueType.MultiReference)
            {
                if (index >= _rangeRefCount)
                {
                    return ReferenceError();
                }
                var re = _rangeReferences[index];
                row = re.Row;
                column = re.Column;
                row2 = re.Row2;
                column2 = re.Column2;
            }
            else
            {
                row = _row;
                column = _column;
                row2 = _row2;
                column2 = _column2;
            }

            // A source with no rows or no columns gives a bound of -1, which is reported as #REF!
            // instead of producing an inverted range.
            if (row < 0)
            {
                var refSource = _refSource ?? context._contextRefSource;
                row2 = refSource.RowCount - 1;
                if (row2 < 0)
                {
                    return ReferenceError();
                }
                row = 0;
                if (column < 0)
                {
                    column2 = refSource.ColumnCount - 1;
                    if (column2 < 0)
                    {
                        return ReferenceError();
                    }
                    column = 0;
                }
            }
            else if (column < 0)
            {
                var refSource = _refSource ?? context._contextRefSource;
                column2 = refSource.ColumnCount - 1;
                if (column2 < 0)
                {
                    return ReferenceError();
                }
                column = 0;
            }
            return new RangeReference(row, column, row2, column2);
        }

        /// <summary>
        /// Interface accessor by index: a single reference only answers index 0, a list uses its
        /// entries, and a multi-sheet reference answers for each sheet in its run. Anything else
        /// sets #REF!.
        /// </summary>
        RangeReference IValue.GetAccessibleReference(IEvaluationContext context, int index)
        {
            switch (_valueType)
            {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    if (index == 0)
                        return GetAccessibleReference((EvaluationContext)context);
                    break;
                case ValueType.MultiReference:
                    return GetAccessibleMultiReference((EvaluationContext)context, index);
                case ValueType.Reference3D:
                    var start = Start3DReferenceIndex;
                    // Casting to uint makes an index below the start sheet wrap to a large number,
                    // so one comparison rejects indices on both sides. For example, with sheets
                    // 2..4, index 1 is rejected and index 3 gives 1, which is within 2.
                    if ((uint)(index - start) <= End3DReferenceIndex - start)
                    {
                        var ctx = (EvaluationContext)context;
                        return GetAccessibleReference3D(ctx, ctx.GetReferenceSource(index));
                    }
                    break;
            }
            context.Error = CalcError.Reference;
            return RangeReference.EmptyInternal;
        }

        /// <summary>
        /// 参照が単数参照（Value.Reference、あるいは、ValueType.MultiReferece、ValueType.Reference3Dで値が１つ）の場合の参照を取得します。
        /// </summary>
        /// <returns></returns>
        public RangeReference GetReference()
        {
            // Builds the range straight from the fields, so -1 markers for whole rows or columns
            // are passed through unchanged.
            return new RangeReference(_row, _column, _row2, _column2);
        }

        /// <summary>
        /// 指定されたインデックスの参照を取得します。
        /// </summary>
        /// <param name="context">現在の評価コンテキスト</param>
        /// <param name="index">参照のインデックス</param>
        /// <returns></returns>
        public RangeReference GetReference(EvaluationContext context, int index)
        {
            // Index is checked only against the count, so entries past _rangeRefCount in a larger
            // reused array are never returned.
            if (index < _rangeRefCount)
            {
                return _rangeReferences[index];
            }
            else
            {
                context.Error = CalcError.Reference;
                return RangeReference.EmptyInternal;
            }
        }

        /// <summary>
        /// The start and end sheets are stored as indices in _row and _column and looked up through
        /// the context on each call.
        /// </summary>
        public IReferenceSource GetStart3DReferenceSource(EvaluationContext context)
        {
            return context.GetReferenceSource(_row);
        }

        public IReferenceSource GetEnd3DReferenceSource(EvaluationContext context)
        {
            return context.GetReferenceSource(_column);
        }

        /// <summary>
        /// 参照数全てを指定の配列にコピーします.
        /// </summary>
        /// <param name="context">現在の評価コンテキスト</param>
        /// <param name="array">コピー先の配列</param>
        /// <param name="index">コピー先の開始インデックス</param>
        public void GetReference(EvaluationContext context, RangeReference[] array, int index)
        {
            // Copies exactly _rangeRefCount entries into array from index; the caller must provide
            // enough room. A value with no stored ranges sets #REF! and copies nothing.
            if (_rangeRefCount > 0)
                Array.Copy(_rangeReferences, 0, array, index, _rangeRefCount);
            else
                context.Error = CalcError.Reference;
        }

        /// <summary>
        /// 全参照の考えられる限りの和集合を返します.
        /// </summary>
        /// <returns></returns>
        public RangeReference GetUnionReference()
        {
            // Starts from the first range and unions each following one into it, giving one range
            // that covers every entry. Single references return their own bounds and other kinds
            // return the empty marker.
            if (_valueType == ValueType.MultiReference)
            {
                var rangeRef = _rangeReferences[0];
                for (var index = 1; index < _rangeRefCount; index++)
                {
                    rangeRef.Union(ref _rangeReferences[index]);
                }
                return rangeRef;
            }
            else if (_valueType == ValueType.Reference || _valueType == ValueType.AdjustableReference)
            {
                return GetReference();
            }
            return RangeReference.EmptyInternal;
        }

        /// <summary>
        /// Non-list kinds ignore index and return their own bounds.
        /// </summary>
        RangeReference IValue.GetReference(IEvaluationContext context, int index)
        {
            if (_valueType == ValueType.MultiReference)
                return GetReference((EvaluationContext)context, index);
            else
                return GetReference();
        }

        /// <summary>
        /// Second source for a multi-sheet reference, meaning its end sheet; other kinds have none
        /// and return null.
        /// </summary>
        IReferenceSource IValue.GetReferenceSource2(IEvaluationContext context)
        {
            if (_valueType == ValueType.Reference3D)
            {
                return ((EvaluationContext)context).GetReferenceSource(_column);
            }
            return null;
        }

        /// <summary>
        /// Unlike GetReferenceSource above, a multi-sheet reference answers with its start sheet
        /// and a null context is tolerated.
        /// </summary>
        IReferenceSource IValue.GetReferenceSource(IEvaluationContext context)
        {
            switch (_valueType)
            {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                case ValueType.ArrayReference:
                    return _refSource ?? context?.ReferenceSource;
                case ValueType.Reference3D:
                    return ((EvaluationContext)context)?.GetReferenceSource(_row);
            }
            return null;
        }

        /// <summary>
        /// Interface entry for copying every stored range into the caller's array; it uses the same
        /// count and #REF! rule as GetReference with an array.
        /// </summary>
        void IValue.CopyReferenceTo(IEvaluationContext context, RangeReference[] array, int index)
        {
            GetReference((EvaluationContext)context, array, index);
        }

        /// <summary>
        /// 新しく参照を追加します。
        /// </summary>
        /// <param name="context">現在の評価コンテキスト</param>
        public void AddMultipleReferences(EvaluationContext context, RangeReference[] references, int length, IReferenceSource refSource = null)
        {
            // Appends ranges to this value, turning it into a list of ranges if it was any other
            // kind; in that case the count restarts at 0 but an existing array is reused.
            if (!(_valueType == ValueType.MultiReference))
            {
                _rangeRefCount = 0;
                _valueType = ValueType.MultiReference;
            }

            int start = _rangeRefCount;
            _rangeRefCount += length;

            if (_rangeRefCount > 0)
            {
                if (_rangeReferences == null)
                {
                    _rangeReferences = new RangeReference[_rangeRefCount];
                }
                else if (_rangeRefCount > _rangeReferences.Length)
                {
                    // Growth rule: up to two entries the array is sized exactly, above that to at
                    // least double. For example, a 2-slot array receiving a third range grows to
                    // max(3, 4) = 4 slots.
                    Array.Resize(ref _rangeReferences, _rangeRefCount <= 2 ? _rangeRefCount : Math.Max(_rangeRefCount, _rangeReferences.Length << 1));
                }

                for (int i = 0; i < length; ++i)
                {
                    // Relative ranges are made absolute against the context cell, so stored
                    // entries no longer depend on where the formula is evaluated.
                    _rangeReferences[start++] = references[i].IsAbsolute() ? references[i] : references[i].ToAbsolute(context._contextRow, context._contextColumn);
                }
            }

            // The source is replaced only when one is given; otherwise the earlier source,
            // possibly null, stays.
            if (refSource != null)
            {
                _refSource = refSource;
            }
        }


        /// <summary>
        /// 新しくひとつ参照を追加します。
        /// </summary>
        /// <param name="context">現在の評価コンテキスト</param>
        public void AddMultipleReferences(EvaluationContext context, RangeReference reference)
        {
            // Single-range form of the append above, with the same kind switch, growth rule and
            // conversion to absolute, but the source is never changed.
            if (!(_valueType == ValueType.MultiReference))
            {
                _rangeRefCount = 0;
                _valueType = ValueType.MultiReference;
            }

            int start = _rangeRefCount;
            _rangeRefCount++;

            if (_rangeRefCount > 0)
            {
                if (_rangeReferences == null)
                {
                    _rangeReferences = new RangeReference[_rangeRefCount];
                }
                else if (_rangeRefCount > _rangeReferences.Length)
                {
                    Array.Resize(ref _rangeReferences, _rangeRefCount <= 2 ? _rangeRefCount : Math.Max(_rangeRefCount, _rangeReferences.Length << 1));
                }

                _rangeReferences[start++] = reference.IsAbsolute() ? reference : reference.ToAbsolute(context._contextRow, context._contextColumn);
            }
        }

        /// <summary>
        /// Marks both corners of one stored range absolute in place, so later conversions against a
        /// context cell leave it as it is.
        /// </summary>
        internal void MakeAbsoluteReference(int index)
        {
            _rangeReferences[index]._topLeft._relation = CellRelation.Absolute;
            _rangeReferences[index]._bottomRight._relation = CellRelation.Absolute;
        }

        /// <summary>
        /// Sets a plain rectangular reference from the range's corners. Every SetReference form
        /// overwrites all four bounds, so any multi-sheet indices held in _row and _column are
        /// lost.
        /// </summary>
        public void SetReference(RangeReference reference, IReferenceSource refSource)
        {
            _refSource = refSource;
            _valueType = ValueType.Reference;
            _row = reference._topLeft._row;
            _column = reference._topLeft._column;
            _row2 = reference._bottomRight._row;
            _column2 = reference._bottomRight._column;
        }

        public void SetReference(int row, int column, int row2, int column2, IReferenceSource refSource)
        {
            _refSource = refSource;
            _valueType = ValueType.Reference;
            _row = row;
            _column = column;
            _row2 = row2;
            _column2 = column2;
        }

        /// <summary>
        /// One-cell reference: both corners get the same row and column.
        /// </summary>
        public void SetReference(int row, int column, IReferenceSource refSource)
        {
            _refSource = refSource;
            _valueType = ValueType.Reference;
            _row = row; _row2 = row;
            _column = column; _column2 = column;
        }

        /// <summary>
        /// このValueを配列参照として渡した、ATTracking（ダイナミック配列等）の場合の要素参照の場合のSetReference
        /// </summary>
        /// <param name="reference"></param>
        /// <param name="refSource"></param>
        public void SetAdjustableReference(RangeReference reference, IReferenceSource refSource)
        {
            // Same as SetReference but the kind becomes AdjustableReference; readers in this class
            // treat both kinds the same way, and CopyTo turns it back into Reference.
            _refSource = refSource;
            _valueType = ValueType.AdjustableReference;
            _row = reference._topLeft._row;
            _column = reference._topLeft._column;
            _row2 = reference._bottomRight._row;
            _column2 = reference._bottomRight._column;
        }


        /// <summary>
        /// A relative range is resolved against the context cell before it is stored, since the
        /// plain SetReference stores corners as given.
        /// </summary>
        void IValue.SetReference(IEvaluationContext context, RangeReference rangeRef, IReferenceSource refSource)
        {
            if (rangeRef.IsAbsolute() == false)
                rangeRef.ApplyContext(context.ContextRow, context.ContextColumn);
            SetReference(rangeRef, refSource);
        }

        /// <summary>
        /// Leaves the source null, so every reader falls back to the context source at the time it
        /// runs.
        /// </summary>
        public void SetReference(CellReference reference)
        {
            _refSource = null;
            _valueType = ValueType.Reference;
            _row = _row2 = reference._row;
            _column = _column2 = reference._column;
        }

        public void SetAdjustableReference(CellReference reference)
        {
            _refSource = null;
            _valueType = ValueType.AdjustableReference;
            _row = _row2 = reference._row;
            _column = _column2 = reference._column;
        }

        public void SetReference(CellReference reference, IReferenceSource refSource)
        {
            _refSource = refSource;
            _valueType = ValueType.Reference;
            _row = _row2 = reference._row;
            _column = _column2 = reference._column;
        }

        /// <summary>
        /// A relative cell is made absolute against the context cell before being stored.
        /// </summary>
        void IValue.SetReference(IEvaluationContext context, CellReference cellRef, IReferenceSource refSource)
        {
            if (cellRef._relation != CellRelation.Absolute)
                cellRef = cellRef.ToAbsolute(context.ContextRow, context.ContextColumn);
            SetReference(cellRef, refSource);
        }

        void IValue.SetValue(IValuesArray valuesArray)
        {
            SetValue((ArrayConstants)valuesArray);
        }

        /// <summary>
        /// Per-kind count for outside callers: one for single and multi-sheet references, the
        /// stored count for lists, and zero for non-references.
        /// </summary>
        int IValue.ReferenceCount
        {
            get
            {
                switch (_valueType)
                {
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                    case ValueType.Reference3D:
                        return 1;
                    case ValueType.MultiReference:
                        return _rangeRefCount;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Returns the array field whatever the current kind is.
        /// </summary>
        IValuesArray IValue.GetValuesArray()
        {
            return _valuesArray;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        IDelegate IValue.GetDelegate()
        {
            // Returns null unless the kind is Delegate, so a delegate field left over from an
            // earlier kind is never handed out.
            if (_valueType != ValueType.Delegate)
            {
                return null;
            }
            return _delegate;
        }

        /// <summary>
        /// Replaces this value with a list of length ranges on one source. The count and kind are
        /// set before validation, so a failing entry leaves the value as a list with context.Error
        /// set to #REF!.
        /// </summary>
        public void SetMultipleReferences(EvaluationContext context, RangeReference[] rangeRefs, int length, IReferenceSource source)
        {
            // With no source given the context source is used as is; a given source is passed to
            // the context, which may replace it with the one it actually reads from.
            var refSource = source == null ? context._contextRefSource : source;
            if (source != null)
            {
                context.ReflectActualReferenceSource(ref refSource);
            }

            _rangeRefCount = length;
            _valueType = ValueType.MultiReference;
            _refSource = refSource;
            var arr = _rangeReferences;
            // The existing array is reused when it is large enough; otherwise it is resized to
            // exactly length.
            if (arr == null || arr.Length < length)
            {
                Array.Resize(ref arr, length);
                _rangeReferences = arr;
            }
            for (int index = 0; index < length; ++index)
            {
                if (rangeRefs[index].IsAbsolute())
                {
                    arr[index] = rangeRefs[index];
                }
                else
                {
                    // Ranges that are not absolute are passed through ToRelative with the context
                    // cell before validation.
                    arr[index] = rangeRefs[index].ToRelative(context._contextRow, context._contextColumn);
                }
                // An out-of-bounds range is wrapped to the source's size only when the context
                // allows wrapping and the wrapped range passes ProcessReference; any other failure
                // stops the loop with #REF!.
                if (!context.IsValidReference(ref arr[index], refSource))
                {
                    if (context._indexesWrappingEnabled)
                    {
                        CalcHelper.WrapReference(ref arr[index], refSource.RowCount, refSource.ColumnCount);
                        if (context.ProcessReference(ref arr[index], refSource))
                        {
                            continue;
                        }
                    }
                    context.Error = CalcError.Reference;
                    return;
                }
            }
        }

        void IValue.SetReference(IEvaluationContext context, RangeReference[] rangeRefs, IReferenceSource refSource)
        {
            SetMultipleReferences((EvaluationContext)context, rangeRefs, rangeRefs.Length, refSource);
        }

        void IValue.SetReference(IEvaluationContext context, RangeReference rangeRef, IReferenceSource startRefSource, IReferenceSource endRefSource)
        {
            Set3DReference((EvaluationContext)context, rangeRef, startRefSource, endRefSource);
        }

        /// <summary>
        /// One-range form of SetMultipleReferences with the same source choice, conversion and
        /// validation; it writes into slot 0 and keeps any larger existing array.
        /// </summary>
        public void SetMultipleReferences(EvaluationContext context, RangeReference reference, IReferenceSource source)
        {
            var refSource = source == null ? context._contextRefSource : source;
            if (source != null)
            {
                context.ReflectActualReferenceSource(ref refSource);
            }
            _rangeRefCount = 1;
            _valueType = ValueType.MultiReference;
            _refSource = refSource;
            var arr = _rangeReferences;
            if (arr == null || arr.Length == 0)
            {
                arr = new[] { reference.IsAbsolute() ? reference : reference.ToRelative(context._contextRow, context._contextColumn) };
                _rangeReferences = arr;
            }
            else
            {
                arr[0] = reference.IsAbsolute() ? reference : reference.ToRelative(context._contextRow, context._contextColumn);
            }
            if (!context.IsValidReference(ref arr[0], refSource))
            {
                if (context._indexesWrappingEnabled)
                {
                    CalcHelper.WrapReference(ref arr[0], refSource.RowCount, refSource.ColumnCount);
                    if (context.ProcessReference(ref arr[0], refSource))
                    {
                        return;
                    }
                }
                context.Error = CalcError.Reference;
            }
        }

        /// <summary>
        /// Builds a reference to the same range on a run of sheets. Missing sources, or sources
        /// that do not support this, turn the value into a #REF! error instead.
        /// </summary>
        public void Set3DReference(EvaluationContext context, RangeReference reference, IReferenceSource startRefSource, IReferenceSource endRefSource)
        {
            if (startRefSource == null || endRefSource == null || !startRefSource.Supports3DReference || !endRefSource.Supports3DReference)
            {
                context.Error = CalcError.Reference;
                _error = CalcError.Reference;
                _valueType = ValueType.Error;
                return;
            }
            // The list setup must come first: it validates the range against the start sheet and
            // stores it in slot 0, and the following lines then replace its source and kind with
            // the workbook and Reference3D.
            SetMultipleReferences(context, reference, startRefSource);
            // The start sheet is cast to ICalcWorksheet to reach its workbook, which
            // GetReferenceSource later casts back when looking up each sheet.
            _refSource = ((ICalcWorksheet)startRefSource).Workbook;
            _valueType = ValueType.Reference3D;
            Start3DReferenceIndex = startRefSource.Get3DReferenceIndex();
            End3DReferenceIndex = endRefSource.Get3DReferenceIndex();
        }


        #endregion

        #region others

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsNonPrimitiveValue()
        {
            // Relies on every non-primitive kind being ordered at or after ValuesArray in
            // ValueType.
            return _valueType >= ValueType.ValuesArray;
        }

        /// <summary>
        /// Asks the worksheet to trim this reference to its data; any other source, or any kind
        /// other than a single reference, gives the empty range marker.
        /// </summary>
        internal RangeReference TrimDataRange(EvaluationContext context)
        {
            switch (_valueType)
            {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    //正確にはSheetReferenceSourceでない場合はTrimDataRangeできないと思うが、SheetReferenceSourceが近似形状であった場合は
                    //正しいキャストではない可能性があるので、refSourceのなんらかの方法で判定が必要.
                    if ((_refSource ?? context._contextRefSource) is ICalcWorksheet refSource)
                    {
                        return refSource.TrimDataRange(context, GetReference());
                    }
                    break;
            }
            return RangeReference.EmptyInternal;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsReferredOneCell()
        {
            // Whole-row and whole-column markers are excluded by the non-negative checks, so a -1
            // bound never counts as one cell.
            switch (_valueType)
            {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    return _row >= 0 && _row == _row2 && _column >= 0 && _column == _column2;
                case ValueType.Reference3D:
                    return Start3DReferenceIndex == End3DReferenceIndex && _rangeReferences[0].IsOneCell();
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsDirectReferenceType()
        {
            // True only for the two single-reference kinds; lists and multi-sheet references are
            // excluded.
            switch (_valueType)
            {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// When set, the readers above use array offsets instead of the context cell and mark only
        /// their target with #N/A on overflow.
        /// </summary>
        internal bool IsSingleCellsEvaluating;
        /// <summary>
        /// Returns the instance to a neutral state: it becomes Empty, drops its array and range
        /// links so no array or range array is shared with a later use, and leaves single-cell
        /// mode.
        /// </summary>
        internal void ReleaseInSingleCellsEvaluating()
        {
            _valueType = ValueType.Empty;//(SS.m.cs内_valuesArrayがAssignArrayItemにて_valuesArrayが直接作成され返したものだが、他から参照されていない場合プールに戻すと上書きされてしまうために参照を切る必要がある).
            _valuesArray = null;
            _rangeReferences = null;
            IsSingleCellsEvaluating = false;
        }

        /// <summary>
        /// 引数の型に応じて、AssignValueしたValueを返します.
        /// </summary>
        /// <param name="context">計算コンテキスト</param>
        /// <returns></returns>
        public IPrimitiveValue GetPrimitiveValue(IEvaluationContext context)
        {
            // Resolves in place and returns this same instance, so the caller's Value is changed
            // by the call.
            if (IsNonPrimitiveValue())
            {
                ReadValueFromNonPrimitive((EvaluationContext)context);
            }
            return this;
        }

        /// <summary>
        /// Clears the kind and the fields that hold objects such as text, sources, ranges and
        /// arrays; the object and delegate fields are left as they are.
        /// </summary>
        public void Reset()
        {
            _valueType = ValueType.Empty;
            _text = null;
            _refSource = null;
            _rangeReferences = null;
            _valuesArray = null;
        }

        /// <summary>
        /// Loads a .NET array as a values array: a one-dimensional array of n items becomes n rows
        /// by 1 column, and a two-dimensional array keeps its shape. Any other rank returns false
        /// and leaves this value unchanged.
        /// </summary>
        public bool SetArrayValues(Array array)
        {
            int rank = array.Rank;
            switch (rank)
            {
                case 1:
                    var count = array.Length;
                    var cotnstans = new ArrayConstants(count, 1);
                    for (var i = 0; i < count; i++)
                    {
                        cotnstans.SetArrayItem(i, 0, array.GetValue(i));
                    }
                    SetValue(cotnstans);
                    return true;
                case 2:
                    // Sizes are taken as upper bound plus one and items are read from index 0.
                    var rowcount = array.GetUpperBound(0) + 1;
                    var columncount = array.GetUpperBound(1) + 1;
                    var constans = new ArrayConstants(rowcount, columncount);
                    for (var r = 0; r < rowcount; r++)
                    {
                        for (var c = 0; c < columncount; c++)
                        {
                            constans.SetArrayItem(r, c, array.GetValue(r, c));
                        }
                    }
                    SetValue(constans);
                    return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Equality by kind and content: values of different kinds are never equal, and kinds not
        /// listed, such as Empty, are equal to any value of the same kind.
        /// </summary>
        public bool Equals(Value other)
        {
            if (_valueType != other._valueType)
            {
                return false;
            }

            switch (_valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Error:
                    return _error == other._error;
                case GrapeCity.CalcEngine.ValueType.Logical:
                    return _boolean == other._boolean;
                case GrapeCity.CalcEngine.ValueType.Text:
                    return _text == other._text;
                case GrapeCity.CalcEngine.ValueType.Number:
                    return _number == other._number;
                case GrapeCity.CalcEngine.ValueType.DateTime:
                    return _date == other._date;
                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    return _timeSpan == other._timeSpan;
                case GrapeCity.CalcEngine.ValueType.Integer:
                    return _integer == other._integer;
                case GrapeCity.CalcEngine.ValueType.Image:
                case GrapeCity.CalcEngine.ValueType.Delegate:
                case GrapeCity.CalcEngine.ValueType.Object:
                case GrapeCity.CalcEngine.ValueType.ValuesArray:
                    return _obj == other._obj;
                case GrapeCity.CalcEngine.ValueType.Reference:
                case GrapeCity.CalcEngine.ValueType.AdjustableReference:
                    // References compare only their four bounds, not their sources, so the same
                    // range on two sheets counts as equal.
                    return _row == other._row && _column == other._column && _row2 == other._row2 && _column2 == other._column2;
                case GrapeCity.CalcEngine.ValueType.MultiReference:
                    {
                        // Lists are equal only with the same count and matching ranges entry by
                        // entry, in order.
                        var refCount = _rangeRefCount;
                        if (refCount == other._rangeRefCount)
                        {
                            var refs1 = _rangeReferences;
                            var refs2 = other._rangeReferences;
                            for (var i = 0; i < refCount; i++)
                            {
                                if (!(refs1[i]).Equals(ref refs2[i]))
                                {
                                    return false;
                                }
                            }
                            return true;
                        }
                    }
                    return false;
                case GrapeCity.CalcEngine.ValueType.Reference3D:
                    //refCountは1であるので調べなくていい
                    if (_refSource != other._refSource)
                    {
                        return false;
                    }
                    // After the workbook check the multi-sheet reference is compared through the
                    // shared bounds fields, which for this kind hold the start and end sheet
                    // indices.
                    goto case GrapeCity.CalcEngine.ValueType.Reference;
                default:
                    return true;
            }
        }
    }
}
