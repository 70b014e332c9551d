/*
 * Represents a sheet-qualified reference that is already known to yield a fixed error. Normal
 * evaluation just reports that error. Rebuild still registers the referenced cells as precedents
 * when the sheet is known. Inside an array formula, the error is shaped to the referenced area,
 * and positions outside that area get #N/A.
 */
using System;

namespace GrapeCity.CalcEngine
{
    internal sealed class SourceErrorOperatorExpression : SourceOperatorExpression
    {
        /// <summary>
        /// The error reported by every evaluation; it also takes part in hashing and equality.
        /// </summary>
        private CalcError _error;

        public SourceErrorOperatorExpression(Expression leftExpr, Expression rightExpr, CalcError error)
            : base(leftExpr, rightExpr)
        {
            _error = error;
            AddFlags(ExpressionFlags.Constant | ExpressionFlags.Number | ExpressionFlags.Text);
        }

        public override int GetHashCode()
        {
            return MathOptimizer.ComputeHash(
                MathOptimizer.ComputeHash(23,
                    _leftExpr.GetHashCode(),
                    _rightExpr.GetHashCode()),
                    (byte)(_error));
        }

        public override bool Equals(Expression other)
        {
            if (object.ReferenceEquals(this, other))
                return true;
            if (_exprType == other._exprType && _exprFlags == other._exprFlags)
            {
                SourceErrorOperatorExpression errorExpr = other as SourceErrorOperatorExpression;
                if (errorExpr != null && _error == errorExpr._error)
                {
                    return _leftExpr.Equals(errorExpr._leftExpr) &&
                        _rightExpr.Equals(errorExpr._rightExpr) &&
                        string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal) &&
                        string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
                }
            }
            return false;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // The error is reported through the context, and result is not touched.
            context.Error = _error;
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            CellValue cellValue;

            if (_leftExpr._exprType == ExpressionTypes.ReferenceSource)
            {
                IReferenceSource leftRefSource = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue;

                // Precedents are recorded only for a resolved, defined sheet, so the dependencies
                // are kept even though the value is an error.
                if (leftRefSource != null && !leftRefSource.IsUndefined())
                    _rightExpr.EvaluatePrecedents(context, result);
            }

            if (context.IsCalculatingArrayFormula)
            {
                ExpressionTypes rightExprType = _rightExpr._exprType;
                RangeReference rangeRef;
                int refRows;
                int refColumns;

                switch (rightExprType)
                {
                    case ExpressionTypes.CellReference:
                        // A single cell gives the error only at the array's top-left position,
                        // where both offsets are zero; every other position falls through to #N/A.
                        if (context._arrayRowOffset == 0 && context._arrayColumnOffset == 0)
                        {
                            context.Error = _error;
                            return;
                        }
                        break;

                    case ExpressionTypes.RangeReference:
                        // Relative parts are made absolute against the formula's cell before the
                        // sizes are counted.
                        rangeRef = ((ConstantExpression<RangeReference>)_rightExpr).ConstantValue.ToAbsolute(
                            context._contextRow, context._contextColumn);
                        int startRow = rangeRef._topLeft._row;
                        int endRow;
                        // A row of -1 marks a whole-column reference, taken as rows 0 to 1048575,
                        // which gives 1048576 rows by the count below.
                        if (startRow == -1)
                        {
                            startRow = 0;
                            endRow = 1048575;
                        }
                        else
                        {
                            endRow = rangeRef._bottomRight._row;
                        }
                        refRows = endRow - startRow + 1;
                        if (refRows > context._arrayRowOffset)
                        {
                            int startColumn = rangeRef._topLeft._column;
                            int endColumn;
                            // A column of -1 likewise means a whole row, taken as columns 0 to
                            // 16383, which gives 16384 columns.
                            if (startColumn == -1)
                            {
                                startColumn = 0;
                                endColumn = 16383;
                            }
                            else
                            {
                                endColumn = rangeRef._bottomRight._column;
                            }
                            refColumns = endColumn - startColumn + 1;

                            if (refColumns > context._arrayColumnOffset)
                            {
                                // The current offsets lie inside the range, so an array the size
                                // of the whole range is filled with the error. For example, B2:C4
                                // gives 3 rows by 2 columns: offsets (1, 1) get a 3x2 error array,
                                // while a row offset of 3 fails the row test and gets #N/A.
                                ArrayConstants values = result.CreateValuesArray(refRows, refColumns);
                                cellValue = new CellValue(_error);
                                ArrayHelper.Fill(values._items, cellValue, 0, values.Length);
                                result.SetValue(values);
                                return;
                            }
                        }
                        break;

                    default:
                        context.Error = _error;
                        return;
                }
                // Reached when the position lies outside the referenced area, or for a single cell
                // away from the top-left position.
                context.Error = CalcError.NA;
            }
            else
            {
                context.Error = _error;
            }
        }

        /// <summary>
        /// This expression counts as no reference at all.
        /// </summary>
        internal override int GetReferenceCount()
        {
            return 0;
        }

        protected internal override Expression Clone(FormulaEngine engine)
        {
            Expression res = new SourceErrorOperatorExpression(_leftExpr, _rightExpr, _error);
            res._prefixWhitespace = _prefixWhitespace;
            res._suffixWhitespace = _suffixWhitespace;
            return res;
        }

        /// <summary>
        /// This expression is never auto-indented, whatever the width limits.
        /// </summary>
        internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings,
            Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
        {
            return false;
        }
    }
}
