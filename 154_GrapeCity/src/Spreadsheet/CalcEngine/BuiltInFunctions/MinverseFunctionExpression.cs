/*
 * Computes the inverse of a square matrix (MINVERSE) by Gauss-Jordan elimination. The argument is
 * evaluated straight into result, and its shape is checked. Its numbers are read through
 * MmultFunctionExpression.InitializeArrays. The matrix is then reduced to diagonal form while
 * every row operation is repeated on an identity matrix. Each row is divided by its pivot, and the
 * n × n answer is written back into result. Any failure sets context.Error and jumps to endSub,
 * which restores _isCalculatingSingleCellFormula.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    sealed class MinverseFunctionExpression : OneArgumentFunctionExpression
    {
        public MinverseFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // The request is made unconditionally here. Its flag is written back at endSub on
            // every path, including each goto.
            var needToRebuild = context.RequestSingleCellEvaluating();
            if (rebuild)
            {
                Argument.EvaluateRebuild(context, result);
            }
            else
            {
                Argument.EvaluateCore(context, result, true);
            }

            int rowCount;
            switch (result._valueType)
            {
                case ValueType.TypedArray:
                case ValueType.Reference:
                case ValueType.ExternalReference:
                    // rowCount is assigned inside the comparison. A non-square shape, for example
                    // 2 × 3, gives #REF!.
                    if (result.GetColumnCount(context) != (rowCount = result.GetRowCount(context)))
                    {
                        context.Error = CalcError.Reference;
                        goto endSub;
                    }

                    break;
                case ValueType.MultiReference:
                    // Several areas cannot form one matrix, so #REF! is set. A 3D reference
                    // spanning more than one sheet gives #VALUE! instead.
                    context.Error = CalcError.Reference;
                    goto endSub;
                case ValueType.Reference3D:
                    if (result.Start3DReferenceIndex != result.End3DReferenceIndex)
                    {
                        context.Error = CalcError.Value;
                        goto endSub;
                    }

                    var range = result.GetAccessibleReference3D(context
                        , context.GetReferenceSource(result.Start3DReferenceIndex));
                    if (range.ColumnCount != (rowCount = range.RowCount))
                    {
                        context.Error = CalcError.Reference;
                        goto endSub;
                    }

                    break;
                default:
                    // A scalar is treated as a 1 × 1 matrix.
                    rowCount = 1;
                    break;
            }

            double[,] matrix = new double[rowCount, rowCount];
            double[,] matrix2 = new double[rowCount, rowCount];
            // The array allocated for matrix just above is replaced by the one InitializeArrays
            // returns.
            matrix = MmultFunctionExpression.InitializeArrays(rowCount, rowCount, result, context, GettingNumberOptions.Default);
            if (context.Error == CalcError.None)
            {
                if (rowCount == 1)
                {
                    // A 1 × 1 matrix inverts to its reciprocal, for example 4 gives 0.25.
                    result.SetValue(context, 1 / matrix[0, 0]);
                    goto endSub;
                }

                int i, j, k;

                for (i = 0; i < rowCount; ++i)
                {
                    for (j = 0; j < rowCount; ++j)
                    {
                        // matrix2 starts as the identity. It receives every row operation, so it
                        // ends as the inverse.
                        matrix2[i, j] = (i == j) ? 1 : 0;
                    }
                }
                for (k = 0; k < rowCount; ++k)
                {
                    // On a zero pivot, the first lower row with a nonzero entry in column k is
                    // swapped in. In matrix only columns from k onward are swapped, because
                    // earlier columns of both rows are already zero. If no such row exists, the
                    // matrix is singular and #N/A is set.
                    if (matrix[k, k] == 0)
                    {
                        bool success = false;

                        for (var i2 = k + 1; !success && i2 < rowCount; ++i2)
                        {
                            if (matrix[i2, k] == 0)
                            {
                                continue;
                            }
                            for (j = k; j < rowCount; ++j)
                            {
                                var tmp = matrix[k, j];
                                matrix[k, j] = matrix[i2, j];
                                matrix[i2, j] = tmp;
                            }
                            for (j = 0; j < rowCount; ++j)
                            {
                                var tmp = matrix2[k, j];
                                matrix2[k, j] = matrix2[i2, j];
                                matrix2[i2, j] = tmp;
                            }
                            success = true;
                        }

                        if (!success)
                        {
                            context.Error = CalcError.NotAvailable;
                            goto endSub;
                        }
                    }
                    // Clears column k from every other row. For example, with [[2,1],[4,3]] at k =
                    // 0, the factor for row 1 is 4/2 = 2, so row 1 becomes [0,1] and its identity
                    // row becomes [-2,1]. At k = 1, row 0 becomes [2,0] and [3,-1].
                    for (i = 0; i < rowCount; ++i)
                    {
                        if (i == k)
                        {
                            continue;
                        }
                        if (matrix[i, k] == 0)
                        {
                            continue;
                        }

                        var ll = matrix[i, k] / matrix[k, k];

                        // j starts at k because columns before k are already zero in the pivot
                        // row.
                        for (j = k; j < rowCount; ++j)
                        {
                            matrix[i, j] -= ll * matrix[k, j];
                        }
                        for (j = 0; j < rowCount; ++j)
                        {
                            matrix2[i, j] -= ll * matrix2[k, j];
                        }
                    }
                }
                // matrix is now diagonal, so dividing each row of matrix2 by its pivot finishes
                // the inverse. In the example above, row 0 becomes [1.5,-0.5] and row 1 stays
                // [-2,1].
                for (k = 0; k < rowCount; ++k)
                {
                    var tmp = matrix[k, k];
                    for (j = 0; j < rowCount; ++j)
                    {
                        matrix2[k, j] /= tmp;
                    }
                }

                // The values array is filled in row-major order, so item i × rowCount + j holds
                // entry i, j.
                var list = result.CreateValuesArray(rowCount, rowCount);
                var listArray = list.GetArrayItems();
                int count = 0;
                for (i = 0; i < rowCount; ++i)
                {
                    for (j = 0; j < rowCount; ++j)
                    {
                        listArray[count++].SetValue(matrix2[i, j]);
                    }
                }
                result.SetValue(list);
            }
        endSub:
            context._isCalculatingSingleCellFormula = needToRebuild;
        }
    }
}
