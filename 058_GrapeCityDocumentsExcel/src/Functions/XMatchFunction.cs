/*
 * Implements XMATCH and INDEX in one-index, row-and-column and area forms. XMatchPosition rejects
 * bad keys, modes and shapes, searches one row or column with FindIndex, and returns a 1-based
 * position. For a reference argument, INDEX builds a new CellReference offset from the first
 * range; for an array argument, it copies values into a new CellMatrix. Index 0 stands for a whole
 * row or column. The row-and-column and area forms share ExtractRange, and the area form first
 * picks one area of a multi-area reference.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    #region j

    /// <summary>
    /// XMATCH関数
    /// </summary>
    internal class XMatchFunction : NumberFunction
    {
        public XMatchFunction()
            : base(new string[] { "XMATCH" })
        {
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element, ArgumentValueFlags.Value, ArgumentValueFlags.Number, ArgumentValueFlags.Number });
            IsRangeResult = true;
        }

        /// <summary>
        /// Both mode arguments are truncated to int before validation, so 1.7 counts as 1.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader c)
        {
            CalcError error = CalcError.None;
            CalcValue val = c.GetScalarAt(context, 0);
            CalcReferenceBase lookupArray = c.EvaluateAt(context, 1);
            double matchMode = c.GetNumberAt(context, 2);
            double searchMode = c.GetNumberAt(context, 3);

            double result = XMatchPosition(ref error, val, lookupArray, (int)matchMode, (int)searchMode);

            if (error != CalcError.None)
                context.Error = error;

            return result;
        }

        /// <summary>
        /// XMATCH関数の処理。0～の値を返す。
        /// </summary>
        static public double XMatchPosition(ref CalcError error, CalcValue flexKey, CalcReferenceBase lookupArray, int matchMode, int searchMode)
        {
            // An error value used as the search key is returned as the error.
            if (flexKey.RawType == ValueKind2.Error)
            {
                error = flexKey.ErrorValue;
                return 0d;
            }
            if (lookupArray == null)
            {
                error = CalcError.Value;
                return 0d;
            }
            // A constant lookup argument holding an error passes that error through.
            if (lookupArray.RefKind == ReferenceKind2.Const && lookupArray.ValueType == ValueKind2.Error)
            {
                error = lookupArray.ErrorValue;
                return 0d;
            }
            // Only match modes 0, -1, 1 and 2 and search modes 1, -1, 2 and -2 are accepted; any
            // other value gives #VALUE!.
            if (matchMode != 0 && matchMode != -1 && matchMode != 1 && matchMode != 2)
            {
                error = CalcError.Value;
                return 0d;
            }
            if (searchMode != 1 && searchMode != -1 && searchMode != 2 && searchMode != -2)
            {
                error = CalcError.Value;
                return 0d;
            }
            // The shape check runs before the area check, so a two-dimensional argument gives
            // #VALUE! and only a vector spread over several areas gives #N/A.
            if (lookupArray.RowCount > 1 && lookupArray.ColumnCount > 1)
            {
                error = CalcError.Value;         // 2次元では#Value!
                return 0d;
            }
            if (lookupArray.AreaCount > 1)
            {
                error = CalcError.NA;
                return 0d;
            }
            // For example, match mode 2 with search mode 2 or -2 is rejected here with #VALUE!.
            if (matchMode == 2 && searchMode != 1 && searchMode != -1)  // ワイルドカードでは二分検索禁止
            {
                error = CalcError.Value;
                return 0d;
            }
            int result = -1;
            // A 1x1 array takes the column branch, and a vector is searched along its only long
            // axis.
            if (lookupArray.ColumnCount == 1)
            {
                result = lookupArray.FindIndex(flexKey, true, 0, matchMode, searchMode);
            }
            else if (lookupArray.RowCount == 1)
            {
                result = lookupArray.FindIndex(flexKey, false, 0, matchMode, searchMode);
            }

            if (result == -1 && error == CalcError.None)
            {
                error = CalcError.NA;
            }
            // A miss of -1 returns 0 with #N/A, and a 0-based hit at index 4 returns 5.
            return result + 1;
        }
    }

    /// <summary>
    /// INDEX関数
    /// </summary>
    internal class IndexSingleFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public IndexSingleFunction()
            : base(new string[] { "INDEX" })
        {
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value, ArgumentValueFlags.Number });
            IsRangeResult = true;
            ResultFormat = ArrayFormulaFlags.LookResultAsSingleValueInDynamicArrayFormula;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader c)
        {
            CalcError error = CalcError.None;
            CalcReferenceBase referenceArray = c.EvaluateAt(context, 0);
            double row = c.GetNumberAt(context, 1);
            // An empty CalcRange owned by the host is the result on every error path of this
            // method.
            CalcRange result = new CalcRange(c.Host, true);
            if (context.Error != CalcError.None)
                return result;
            // The index becomes 0-based, and 0 maps to -1, which means the whole vector. A -1
            // argument becomes -2 and gives #VALUE!.
            int rowInt = (int)row - 1;
            if (rowInt < -1)
            {
                context.Error = CalcError.Value;
                return result;
            }
            // For a single column, or a 1x1 array, the index counts rows.
            if (referenceArray.ColumnCount == 1)        // 縦ベクトル
            {
                if (rowInt >= referenceArray.RowCount)
                {
                    context.Error = CalcError.Ref;
                    return result;
                }
                if (rowInt == -1)
                {
                    // An index of 0 returns the argument object itself.
                    return referenceArray;
                }
                // For a reference, a one-cell reference is built at the first range's top-left row
                // plus the index, in the same column and sheet. For an array, the value is copied
                // instead.
                if (referenceArray.RefKind == ReferenceKind2.Reference)
                {
                    CellReference a = referenceArray.GetRanges(context.Sheet.Name, ref error).FirstOrDefault();
                    CellReference r = new CellReference();
                    r.SheetIndex = a.SheetIndex;
                    r.SheetName = a.SheetName;
                    r.EndSheetName = a.EndSheetName;
                    r.Row = a.Row + rowInt;
                    r.Column = a.Column;
                    result.Ranges = new CellReference[] { r };
                }
                else
                {
                    result.OnValue(referenceArray.GetCell(rowInt, 0));
                }
                return result;
            }
            // For a single row, the same index counts columns.
            if (referenceArray.RowCount == 1)        // 横ベクトル
            {
                if (rowInt >= referenceArray.ColumnCount)
                {
                    context.Error = CalcError.Ref;
                    return result;
                }
                if (rowInt == -1)
                {
                    return referenceArray;
                }
                if (referenceArray.RefKind == ReferenceKind2.Reference)
                {
                    CellReference a = referenceArray.GetRanges(context.Sheet.Name, ref error).FirstOrDefault();
                    CellReference r = new CellReference();
                    r.SheetIndex = a.SheetIndex;
                    r.SheetName = a.SheetName;
                    r.EndSheetName = a.EndSheetName;
                    r.Row = a.Row;
                    r.Column = a.Column + rowInt;
                    result.Ranges = new CellReference[] { r };
                }
                else
                {
                    result.OnValue(referenceArray.GetCell(0, rowInt));
                }
                return result;
            }
            // 2次元配列から取得
            if (referenceArray.AreaCount == 0)
            {
                context.Error = CalcError.Null;
                return result;
            }
            if (referenceArray.RefKind == ReferenceKind2.Reference)
            {
                context.Error = CalcError.Ref;
                return result;
            }
            if (rowInt >= referenceArray.RowCount)
            {
                context.Error = CalcError.Ref;
                return result;
            }
            int columns = referenceArray.ColumnCount;
            CellMatrix array = null;
            // Index 0 copies the whole array; otherwise one row is copied into a 1-by-columns
            // matrix.
            if (rowInt == -1)   // 列モードですべて
            {
                int rows = referenceArray.RowCount;
                array = new CellMatrix(rows, columns, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < columns; j++)
                    {
                        array[i, j] = referenceArray.GetCell(i, j);
                    }
                }
            }
            else // 指定した行を取得
            {
                array = new CellMatrix(1, columns, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                for (int j = 0; j < columns; j++)
                {
                    array[0, j] = referenceArray.GetCell(rowInt, j);
                }
            }
            result.OnArea(array);
            if (error != CalcError.None)
            {
                context.Error = error;
            }

            return result;
        }
    }

    /// <summary>
    /// INDEX関数
    /// </summary>
    internal class IndexRowColumnFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public IndexRowColumnFunction()
            : base(new string[] { "INDEX" })
        {
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value, ArgumentValueFlags.Number, ArgumentValueFlags.Number });
            IsRangeResult = true;
            ResultFormat = ArrayFormulaFlags.LookResultAsSingleValueInDynamicArrayFormula;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader c)
        {
            CalcError error = CalcError.None;
            CalcReferenceBase referenceArray = c.EvaluateAt(context, 0);
            double row = c.GetNumberAt(context, 1);
            double column = c.GetNumberAt(context, 2);
            // An argument error returns an empty range before ExtractRange runs.
            if (context.Error != CalcError.None)
                return new CalcRange(context.Context, true);
            CalcReferenceBase result = ExtractRange(context, ref error, referenceArray, row, column);

            if (error != CalcError.None)
                context.Error = error;

            return result;
        }

        /// <summary>
        /// 行・列を値で絞り込む。0の場合は、次元をそのままにして、対応する次元すべてを表す。
        /// </summary>
        /// <param name="context">コンテキスト。</param>
        /// <param name="error">エラー。</param>
        /// <param name="referenceArray">配列。</param>
        /// <param name="row">行番号(1～)。取得しない場合は0。</param>
        /// <param name="column">列番号(1～)。取得しない場合は0。</param>
        /// <returns>選択結果。</returns>
        public static CalcReferenceBase ExtractRange(EvalContext context, ref CalcError error,
            CalcReferenceBase referenceArray, double row, double column)
        {
            // Both indices become 0-based, where -1 means every row or every column along that
            // axis. The empty result here is owned by the argument's owner.
            CalcRange result = new CalcRange(referenceArray.Owner, true);
            int rowInt = (int)row - 1;
            int columnInt = (int)column - 1;
            // An index below 0 gives #VALUE!, unless an error is already set.
            if (rowInt < -1 || columnInt < -1)
            {
                if (error == CalcError.None)
                    error = CalcError.Value;
                return result;
            }
            // An index past the argument's size gives #REF!. For a 3x2 range, column 3 becomes 2,
            // which is not less than 2.
            if (rowInt >= referenceArray.RowCount || columnInt >= referenceArray.ColumnCount)
            {
                if (error == CalcError.None)
                    error = CalcError.Ref;
                return result;
            }
            if (rowInt == -1 && columnInt == -1)
            {
                // 行番号も列番号も0の場合、元の参照配列をそのまま返す。
                return referenceArray;
            }

            // 1次元, 2次元
            if (referenceArray.RefKind == ReferenceKind2.Reference)
            {
                // Any error from resolving the reference is left in error for the caller to copy
                // to the context.
                CellReference a = referenceArray.GetRanges(context.Sheet.Name, ref error).FirstOrDefault();
                CellReference r = new CellReference();
                r.SheetIndex = a.SheetIndex;
                r.SheetName = a.SheetName;
                r.EndSheetName = a.EndSheetName;
                if (rowInt > -1 && columnInt > -1)
                {
                    // 両方指定
                    r.Row = a.Row + rowInt;
                    r.Column = a.Column + columnInt;
                }
                else if (rowInt == -1)
                {
                    // 行を-1、列を指定
                    r.Column = r.LastColumn = a.Column + columnInt;
                    if ((a.Flags & ReferenceFlags.Row) == ReferenceFlags.Row)
                    {
                        r.Row = a.Row;
                        r.LastRow = a.LastRow;
                    }
                }
                else
                {
                    // 行を指定、列を-1を指定
                    r.Row = r.LastRow = a.Row + rowInt;
                    if ((a.Flags & ReferenceFlags.Column) == ReferenceFlags.Column)
                    {
                        r.Column = a.Column;
                        r.LastColumn = a.LastColumn;
                    }

                }
                result.Ranges = new CellReference[] { r };
            }
            else
            {
                // For arrays, both indices give a single value, a column index alone gives a
                // rows-by-1 copy, and a row index alone gives a 1-by-columns copy.
                if (rowInt > -1 && columnInt > -1)
                {
                    // 両方指定
                    result.OnValue(referenceArray.GetCell(rowInt, columnInt));
                }
                else if (rowInt == -1)
                {
                    // 行を-1、列を指定
                    int rows = referenceArray.RowCount;
                    CellMatrix array = new CellMatrix(rows, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                    for (int i = 0; i < rows; i++)
                    {
                        array[i, 0] = referenceArray.GetCell(i, columnInt);
                    }
                    result.OnArea(array);
                }
                else
                {
                    // 行を指定、列を-1を指定
                    int columns = referenceArray.ColumnCount;
                    CellMatrix array = new CellMatrix(1, columns, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                    for (int j = 0; j < columns; j++)
                    {
                        array[0, j] = referenceArray.GetCell(rowInt, j);
                    }
                    result.OnArea(array);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// INDEX関数
    /// </summary>
    internal class IndexAreaFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public IndexAreaFunction()
            : base(new string[] { "INDEX" })
        {
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value, ArgumentValueFlags.Number, ArgumentValueFlags.Number, ArgumentValueFlags.Number });
            IsRangeResult = true;
            ResultFormat = ArrayFormulaFlags.LookResultAsSingleValueInDynamicArrayFormula;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader c)
        {
            CalcError error = CalcError.None;
            CalcReferenceBase referenceArray = c.EvaluateAt(context, 0);
            double row = c.GetNumberAt(context, 1);
            double column = c.GetNumberAt(context, 2);
            double area = c.GetNumberAt(context, 3);
            // ここでは0～のエリアとしてあつかう。
            if (context.Error != CalcError.None)
                return new CalcRange(context.Context, true);
            // The area number is 1-based: 0 or less gives #VALUE!, and a number past AreaCount
            // gives #REF!.
            int areaInt = (int)area - 1;
            if (areaInt < 0)
            {
                context.Error = CalcError.Value;
                return new CalcRange(c.Host, true);
            }
            if (areaInt >= referenceArray.AreaCount)
            {
                context.Error = CalcError.Ref;
                return new CalcRange(c.Host, true);
            }

            // The row and column indices are applied within the chosen area, so they count from
            // that area's own top-left corner.
            CalcReferenceBase result = IndexRowColumnFunction.ExtractRange(context, ref error, referenceArray.GetArea(areaInt), row, column);

            if (error != CalcError.None)
                context.Error = error;

            return result;
        }
    }
    #endregion

}
