/*
 * Applies a lambda across array arguments, one call per result cell. Each argument's dimensions
 * are measured first, and the result array is sized to the largest row count and the largest
 * column count. For each cell, every parameter is bound to the matching item of its argument. If
 * the cell lies outside a smaller argument, it gets #N/A and no call is made. Per-cell lambda
 * errors are stored in that cell and cleared, so the remaining cells are still computed. A 1×1
 * outcome is unwrapped to a single value.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class MapFunctionExpression: LambdaHelperFunctionExpression
    {
        public MapFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        #region methods

        private protected override void EvaluateCore(EvaluationContext context, int startArgValueIndex, DelegateValue @delegate, Value result, bool rebuild)
        {
            // Arguments sit on the context value stack from startArgValueIndex, one per delegate
            // parameter. Maxima start at 1, so scalars count as 1×1.
            int paramCount = @delegate.ParameterCount;
            int maxRows = 1;
            int maxColumns = 1;

            int[] argRows = new int[paramCount];
            int[] argColumns = new int[paramCount];
            for(int i = 0; i < paramCount; i++)
            {
                var val = context.GetValue(startArgValueIndex + i);
                var valType = val._valueType;
                if (valType == ValueType.Reference || valType == ValueType.AdjustableReference)
                {
                    // This error is not occured in original function.
                    // CalcEngine can not properly treat Reference value in context of Reference arguments.
                    context.Error = CalcError.Value;
                    return;
                }

                argRows[i] = 1;
                argColumns[i] = 1;

                // Sizes start at 1×1 and are updated from the value. For example, a 3×1 argument
                // and a 1×2 argument make the result 3×2.
                val.UpdateArrayDimensions(context, ref argRows[i], ref argColumns[i]);
                if(maxRows < argRows[i]) maxRows = argRows[i];
                if(maxColumns < argColumns[i]) maxColumns = argColumns[i];
            }

            var args = @delegate._parameters;
            // k walks resultItems in row-major order, in step with the nested row and column
            // loops.
            int k = 0;

            var arrayResult = result.CreateValuesArray(maxRows, maxColumns);
            var resultItems = arrayResult._items;
            for(int row = 0; row < maxRows; row++)
            {
                for(int col = 0; col < maxColumns; col++)
                {
                    bool outOfRange = false;
                    for (int i = 0; i < paramCount; i++)
                    {
                        // Any argument smaller than the current position makes the cell #N/A. With
                        // the 3×1 and 1×2 example, only cell (0,0) is within both arguments. Cell
                        // (0,1) is past the first argument's single column, and cell (1,0) is past
                        // the second argument's single row.
                        if (row >= argRows[i] || col >= argColumns[i])
                        {
                            resultItems[k].SetValue(CalcError.NotAvailable);
                            outOfRange = true;
                            break;
                        }
                        else
                        {
                            var val = context.GetValue(startArgValueIndex + i);
                            // The item at (row, col) is extracted into the delegate's parameter
                            // value args[i] before the call.
                            val.ExtractArrayItem(context, row, col, args[i]);
                        }
                    }

                    if (!outOfRange)
                    {
                        // The same result Value is reused for every call, and its content is
                        // copied into the cell right after.
                        context.Evaluate(@delegate, result, rebuild);
                        // Recording the error in the cell and clearing _calcError keeps one
                        // failing cell from stopping the rest.
                        if (context._calcError != CalcError.None)
                        {
                            resultItems[k].SetValue(context._calcError);
                            context._calcError = CalcError.None;
                        }
                        else
                        {
                            result.AssignValue(context, ref resultItems[k], false, true); // Ignore evaluated values even if value is spilled.
                        }
                    }

                    // k advances for #N/A cells as well, so every slot stays aligned with its
                    // (row, col).
                    k++;
                }
            }

            // A 1×1 map returns the lone item itself rather than a one-cell array.
            if(maxRows == 1 && maxColumns == 1)
            {
                result.SetValue(ref resultItems[0], true);
            }
            else
            {
                result.SetValue(arrayResult);
            }
        }
        #endregion
    }
}
