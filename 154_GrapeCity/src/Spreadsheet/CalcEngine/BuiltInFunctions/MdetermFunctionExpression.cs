/*
 * Evaluates MDETERM. The single argument is evaluated and checked to be square, copied into a
 * double matrix, and reduced by Gaussian elimination with row swaps. The determinant is the signed
 * product of the diagonal. A scalar is treated as a 1×1 matrix whose determinant is the value
 * itself. A non-square shape or a multi-area reference sets CalcError.Value, and the single-cell
 * flag requested at the start is written back on each exit path.
 */
using System;

using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    sealed class MdetermFunctionExpression : OneArgumentFunctionExpression
    {
        public MdetermFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {

        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            bool requestedSingleCell = context.RequestSingleCellEvaluating();
            if (rebuild)
            {
                Argument.EvaluateRebuild(context, result);
            }
            else
            {
                Argument.EvaluateCore(context, result, /*allowSpilling*/ true);
            }
            int size;

            switch (result._valueType)
            {
                case ValueType.ValuesArray:
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    // Row and column counts must match, so a 2×3 range or array fails with
                    // CalcError.Value. For a square input, size is its row count.
                    size = result.GetRowCount(context, false);
                    if (result.GetColumnCount(context) != size)
                    {
                        context.Error = CalcError.Value;
                        context._isCalculatingSingleCellFormula = requestedSingleCell;
                        return;
                    }
                    break;

                case ValueType.MultiReference:
                    context.Error = CalcError.Value;
                    context._isCalculatingSingleCellFormula = requestedSingleCell;
                    return;
                // Any other value kind is taken as one number, giving a 1×1 matrix.
                default:
                    size = 1;
                    break;
            }
            double[,] mtx = new double[size, size];
            // InitializeArrays returns the filled matrix, which replaces the one allocated on the
            // line above. It is used only if context.Error is still clear.
            mtx = MmultFunctionExpression.InitializeArrays(size, size, result, context, GettingNumberOptions.Default);
            if (context.Error == CalcError.None)
            {
                if (size == 1)
                {
                    result.SetValue(context, mtx[0, 0]);
                }
                else
                {
                    double det = 1.0;

                    // Elimination runs column by column up to the second-to-last one. Each pass
                    // zeroes the entries below the pivot mtx[i, i].
                    for (int i = 0; i < size - 1; i++)
                    {
                        // A zero pivot is replaced by swapping in the first lower row that has a
                        // non-zero entry in this column, and each swap flips the determinant's
                        // sign. Columns before i are already zero in both rows, so only columns i
                        // onward are exchanged.
                        if (mtx[i, i] == 0)
                        {
                            bool swapDone = false;
                            for (int k = i + 1; !swapDone && k < size; k++)
                            {
                                if (mtx[k, i] != 0)
                                {
                                    for (int j = i; j < size; j++)
                                    {
                                        double t = mtx[i, j];
                                        mtx[i, j] = mtx[k, j];
                                        mtx[k, j] = t;
                                    }
                                    det *= -1.0;
                                    swapDone = true;
                                }
                            }
                            if (!swapDone)
                            {
                                result.SetValue(context, 0.0d);
                            }
                        }
                        // Subtracting dTemp times row i from row j leaves the determinant
                        // unchanged. For [[2,1],[4,5]], dTemp is 2 and row 1 becomes [0,3].
                        for (int j = i + 1; j < size; j++)
                        {
                            if (mtx[j, i] != 0)
                            {
                                double dTemp = mtx[j, i] / mtx[i, i];
                                for (int k = i; k < size; k++)
                                {
                                    mtx[j, k] -= dTemp * mtx[i, k];
                                }
                            }
                        }
                    }
                    // The matrix is now upper triangular, so the determinant is the swap sign
                    // times the diagonal product. [[2,1],[4,5]] gives 2 × 3 = 6. [[0,2],[3,4]] is
                    // swapped to [[3,4],[0,2]] and gives -1 × 3 × 2 = -6.
                    for (int i = 0; i < size; i++)
                    {
                        det *= mtx[i, i];
                    }
                    result.SetValue(context, det);
                }
            }
            context._isCalculatingSingleCellFormula = requestedSingleCell;
        }
        /// <summary>
        /// This override and the next answer false for every argument index, so the argument is
        /// neither wrapped by a single function nor implicitly intersected.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }
    }
}
