/*
 * Implements MATCH in a three-argument form and a two-argument form that fixes the match type at
 * 1. Both forms pass through FindPosition, which turns error inputs into error codes, searches
 * down a single column or across a single row with MatchIndex, and changes the 0-based hit into a
 * 1-based position. OFFSET resolves a single-area base reference, shifts its top-left corner by
 * the row and column offsets, and applies an optional height and width, where negative values
 * extend up or left. The resulting bounds are checked before the workbook builds the new
 * reference.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    #region m

    /// <summary>
    /// MATCH関数
    /// </summary>
    internal class MatchFunction : NumberFunction
    {
        public MatchFunction()
            : base(new string[] { "MATCH" })
        {
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element, ArgumentValueFlags.Value, ArgumentValueFlags.Number });
        }

        /// <summary>
        /// FindPosition reports problems through its ref parameter, and only a set error is copied
        /// to the context; the number is returned either way, and it is 0 on every error path.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader c)
        {
            CalcError error = CalcError.None;
            CalcValue val = c.GetScalarAt(context, 0);
            CalcReferenceBase lookupArray = c.EvaluateAt(context, 1);
            double matchType = c.GetNumberAt(context, 2);

            double result = FindPosition(ref error, val, lookupArray, matchType);

            if (error != CalcError.None)
                context.Error = error;

            return result;
        }

        /// <summary>
        /// MATCH関数の本体。
        /// 検索値が見つからない場合は#NAエラーを返す。
        /// 0～の値を返す。-1は返さない。
        /// </summary>
        static public double FindPosition(ref CalcError error, CalcValue val, CalcReferenceBase lookupArray, double matchType)
        {
            // An error value used as the lookup value is passed on as the result's error.
            if (val.RawType == ValueKind2.Error)
            {
                error = val.ErrorValue;
                return 0d;
            }
            // A missing lookup array, or one with any area count other than 1, gives #N/A.
            if (lookupArray == null || lookupArray.AreaCount != 1)
            {
                error = CalcError.NA;
                return 0d;
            }
            // This branch maps the lookup array's value category to an error: an error passes
            // through, text gives #VALUE! and the other listed kinds give #N/A. A category not
            // listed falls through to the search.
            if (lookupArray.IsVolatile)
            {
                switch (lookupArray.ValueCategory)
                {
                    case ValueKind2.Error:
                        error = lookupArray.ErrorValue;
                        return 0d;
                    case ValueKind2.Text:
                        error = CalcError.Value;
                        return 0d;
                    case ValueKind2.Empty:
                    case ValueKind2.Number:
                    case ValueKind2.Logical:
                    case ValueKind2.UserDefined:
                        error = CalcError.NA;
                        return 0d;
                }
            }
            // Because error is passed by reference, an error the caller set before the call also
            // stops the search here.
            if (error != CalcError.None)
                return 0d;

            int rowIndex = -1;
            // A single column is searched downward and a single row across, and a 1x1 array takes
            // the column branch. An array with more than one row and more than one column is never
            // searched, so rowIndex stays -1 and the result is #N/A.
            if (lookupArray.ColumnCount == 1)
            {
                rowIndex = lookupArray.MatchIndex(val, true, 0, (int)matchType);
            }
            else if (lookupArray.RowCount == 1)
            {
                rowIndex = lookupArray.MatchIndex(val, false, 0, (int)matchType);
            }
            if (rowIndex == -1 && error == CalcError.None)
            {
                error = CalcError.NA;
            }
            // A miss of -1 becomes 0 with #N/A, and a hit at 0-based index 2 returns 3.
            return rowIndex + 1;
        }
    }

    /// <summary>
    /// MATCH関数
    /// </summary>
    internal class MatchAscendingFunction : NumberFunction
    {
        public MatchAscendingFunction()
            : base(new string[] { "MATCH" })
        {
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element, ArgumentValueFlags.Value });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader c)
        {
            CalcError error = CalcError.None;
            CalcValue val = c.GetScalarAt(context, 0);
            CalcReferenceBase lookupArray = c.EvaluateAt(context, 1);
            // The two-argument form always searches with match type 1.
            double matchType = 1;

            double result = MatchFunction.FindPosition(ref error, val, lookupArray, matchType);

            if (error != CalcError.None)
                context.Error = error;

            return result;
        }
    }

    /// <summary>
    /// OFFSET関数
    /// </summary>
    internal class OffsetFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        /// <summary>
        /// Height and width are declared with NaN, which EvaluateResult treats as keeping the base
        /// reference's size.
        /// </summary>
        public OffsetFunction()
            : base(new string[] { "OFFSET" })
        {
            FixedArguments = new OperandList(new Operand[] {
                new Operand(ArgumentValueFlags.Value),
                new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number, double.NaN, false, false),
                new Operand(ArgumentValueFlags.Number, double.NaN, false, false)
            });
            IsVolatile2 = true;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader c)
        {
            CalcReferenceBase arrayValue = c.EvaluateAt(context, 0); // 基準セル
            double rows = c.GetNumberAt(context, 1); // 行
            double cols = c.GetNumberAt(context, 2); // 列
            double height = c.GetNumberAt(context, 3); // 高さ
            double width = c.GetNumberAt(context, 4); // 幅

            // The base must be a single-area reference, so constants and arrays give #VALUE!. When
            // a base exists, an empty CalcRange owned by it is returned instead of null.
            if (arrayValue == null || arrayValue.RefKind != ReferenceKind2.Reference || arrayValue.AreaCount != 1)
            {
                context.Error = CalcError.Value;
                return arrayValue == null ? null : new CalcRange(arrayValue.Owner, true);
            }

            CalcError error = CalcError.None;
            // Only the first range of the resolved base is used; its top-left corner and its size
            // drive everything below.
            CellReference r = arrayValue.GetRanges(context.Sheet.Name, ref error).FirstOrDefault();
            if (error != CalcError.None)
            {
                context.Error = error;
                return new CalcRange(arrayValue.Owner, true);
            }

            // 計算結果の左上の座標
            int rowOffset = r.Row + (int)rows;
            int colOffset = r.Column + (int)cols;

            // The shifted top-left corner must lie within rows 0 to 1048575 and columns 0 to
            // 16383, otherwise the result is #REF!.
            if (rowOffset < 0 || colOffset < 0 || rowOffset >= 1048576 || colOffset >= 16384)
            {
                context.Error = CalcError.Ref;
                return new CalcRange(arrayValue.Owner, true);
            }

            int w = r.ColumnCount;
            int h = r.RowCount;

            // A given height or width replaces the base size and is truncated to an int.
            if (!double.IsNaN(height))
                h = (int)height;

            if (!double.IsNaN(width))
                w = (int)width;

            // A negative height ends the range at the shifted row. For example, rowOffset 10 with
            // height -3 moves rowOffset to 8 and sets the height to 3, which gives rows 8 to 10.
            // With rowOffset 1 and height -3, the sum -1 is negative, so the result is #REF!.
            if (h < 0)
            {
                if (h + rowOffset + 1 < 0)
                {
                    context.Error = CalcError.Ref;
                    return new CalcRange(arrayValue.Owner, true);
                }
                else
                {
                    rowOffset += (h + 1);
                    h = -h;
                }
            }

            if (w < 0)
            {
                if (w + colOffset + 1 < 0)
                {
                    context.Error = CalcError.Ref;
                    return new CalcRange(arrayValue.Owner, true);
                }
                else
                {
                    colOffset += (w + 1);
                    w = -w;
                }
            }

            // A zero height or width, or a range that runs past the last row or column, gives
            // #REF!.
            if (h <= 0 || w <= 0 || rowOffset + h > 1048576 || colOffset + w > 16384)
            {
                context.Error = CalcError.Ref;
                return new CalcRange(arrayValue.Owner, true);
            }

            // The new reference keeps the base's sheet fields and covers Row..Row+h-1 and
            // Column..Column+w-1 as a row-and-column range.
            CellReference rr = new CellReference()
            {
                SheetIndex = r.SheetIndex,
                SheetName = r.SheetName,
                EndSheetName = r.EndSheetName,
                Flags = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.Range,
                Row = rowOffset,
                Column = colOffset,
                LastRow = rowOffset + h - 1,
                LastColumn = colOffset + w - 1
            };

            // The workbook builds the result from the computed reference, and its owner is set to
            // the current calculation context.
            CalcReferenceBase result = context.Sheet.Workbook.CreateFormula(rr, false);
            result.Owner = context.Context;
            result.Transpose(true);
            return result;
        }
    }

    #endregion

}
