/*
 * Applies a lambda to each row (BYROW) or each column (any other function id) of a reference or
 * values array. It gathers the per-row or per-column results into a one-column or one-row array.
 * The lambda's first parameter is rebound to each slice in turn. The shared result value is used
 * to evaluate the lambda and, after the loop, to hold the finished array. An error from one slice
 * is stored in its item and cleared so the next slice still runs, while a plain value is passed to
 * the lambda once.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    using GrapeCity.CalcEngine;
    using System;
    using ValueType = GrapeCity.CalcEngine.ValueType;

    internal sealed class ByRowByColFunctionExpression : LambdaHelperFunctionExpression
    {
        public ByRowByColFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        private protected override void EvaluateCore(EvaluationContext context, int startArgValueIndex, DelegateValue @delegate, Value result, bool rebuild)
        {
            // Does nothing when an error is already pending in the context.
            if (context._calcError != CalcError.None)
                return;
            var value = context.GetValue(startArgValueIndex);
            ArrayConstants array;
            RangeReference reference;
            IReferenceSource source;
            int rowCount;
            int columnCount;
            switch (value._valueType)
            {
            case ValueType.Reference:
            case ValueType.AdjustableReference:
                reference = value.GetAccessibleReference(context);
                source = value.GetReferenceSource(context, 0);
                rowCount = reference.RowCount;
                columnCount = reference.ColumnCount;
                // BYROW builds a rowCount x 1 array; the other branch builds a 1 x columnCount
                // array.
                if (_function._functionId == BuiltinFunction.BYROW)
                {
                    array = result.CreateValuesArray(rowCount, 1);
                    var items = array._items;
                    var row = reference.Row;
                    // rangeReference keeps the full width of the input while its row bounds are
                    // narrowed to a single row on each pass.
                    var rangeReference = reference;
                    for (int i = 0; i < rowCount; i++)
                    {
                        // Example: for input rows 5 to 7, the passes get rows 5, 6 and 7, each
                        // spanning every column of the input.
                        rangeReference._topLeft._row = rangeReference._bottomRight._row = row + i;
                        @delegate._parameters[0].SetReference(rangeReference, source);
                        context.Evaluate(@delegate, result, rebuild);
                        // An error from the lambda becomes this item's value and is then cleared,
                        // so it does not stop later rows or carry into the final result.
                        if (context._calcError != CalcError.None)
                        {
                            items[i].SetValue(context._calcError);
                            context._calcError = CalcError.None;
                        }
                        else if (CanUseAsArrayItem(context, result))
                        {
                            result.AssignValue(context, ref items[i], false, true);
                        }
                        else
                        {
                            // When the lambda's output cannot be an array item, evaluation stops
                            // here and the array is never placed in result.
                            return;
                        }
                    }
                }
                else
                {
                    array = result.CreateValuesArray(1, columnCount);
                    var items = array._items;
                    var column = reference.Column;
                    var rangeReference = reference;
                    for (int i = 0; i < columnCount; i++)
                    {
                        rangeReference._topLeft._column = rangeReference._bottomRight._column = column + i;
                        @delegate._parameters[0].SetReference(rangeReference, source);
                        context.Evaluate(@delegate, result, rebuild);
                        if (context._calcError != CalcError.None)
                        {
                            items[i].SetValue(context._calcError);
                            context._calcError = CalcError.None;
                        }
                        else if (CanUseAsArrayItem(context, result))
                        {
                            result.AssignValue(context, ref items[i], false, true);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                // result held each lambda output during the loop, so the array is set into it only
                // after all slices are done.
                result.SetValue(array);
                break;
            case ValueType.ValuesArray:
                var sourceArray = value.GetValuesArray();
                rowCount = sourceArray._rowCount;
                columnCount = sourceArray._columnCount;
                if (_function._functionId == BuiltinFunction.BYROW)
                {
                    array = result.CreateValuesArray(rowCount, 1);
                    var items = array._items;
                    for (int i = 0; i < rowCount; i++)
                    {
                        // For a values array, the parameter gets each row's data as a value
                        // instead of a narrowed reference.
                        var sourceRow = sourceArray.GetRowData(i);
                        @delegate._parameters[0].SetValue(sourceRow);
                        context.Evaluate(@delegate, result, rebuild);
                        if (context._calcError != CalcError.None)
                        {
                            items[i].SetValue(context._calcError);
                            context._calcError = CalcError.None;
                        }
                        else if (CanUseAsArrayItem(context, result))
                        {
                            result.AssignValue(context, ref items[i], false, true);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {
                    array = result.CreateValuesArray(1, columnCount);
                    var items = array._items;
                    for (int i = 0; i < columnCount; i++)
                    {
                        var sourceColumn = sourceArray.GetColumnData(i);
                        @delegate._parameters[0].SetValue(sourceColumn);
                        // Like the other three loops, this call passes rebuild.
                        context.Evaluate(@delegate, result, rebuild);
                        if (context._calcError != CalcError.None)
                        {
                            items[i].SetValue(context._calcError);
                            context._calcError = CalcError.None;
                        }
                        else if (CanUseAsArrayItem(context, result))
                        {
                            result.AssignValue(context, ref items[i], false, true);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                result.SetValue(array);
                break;
            // Multi-area and 3D references are not split into slices and give #VALUE!.
            case ValueType.MultiReference:
            case ValueType.Reference3D:
                context.Error = CalcError.Value;
                break;
            default:
                // Any other value is bound to the parameter as it is and the lambda runs once, so
                // the result is its plain output, not an array.
                value.AssignValue(context, @delegate._parameters[0]);
                context.Evaluate(@delegate, result, rebuild);
                break;
            }
        }
    }
}
