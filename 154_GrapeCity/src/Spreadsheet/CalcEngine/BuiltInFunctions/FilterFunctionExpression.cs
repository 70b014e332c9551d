/*
 * Implements a filter function that keeps the rows or columns of a source (argument 0) whose
 * entries in a one-dimensional mask (argument 1) are true. If nothing is kept, it returns a
 * fallback (argument 2). The post-process base class calls StartPostProcess once to check shapes
 * and create the result, then calls CanProcessStep for each row or column and ProcessStep for each
 * kept one. EndPostProcess runs last. The processRows flag set at the start decides whether steps
 * are rows or columns, and all the steps append to the same DynamicArrayConstants held in the
 * result.
 */
using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class FilterFunctionExpression : PostProcessMultiArgumentsFunctionExpression
    {
        public FilterFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Only the mask argument, index 1, may be a single cell, gets a SINGLE wrapper, and uses
        /// implicit intersection.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return expressionIndex == 1;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return expressionIndex == 1;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return expressionIndex == 1;
        }

        /// <summary>
        /// Argument 2, the fallback value, is not resized; the source and mask are kept in step by
        /// the base class.
        /// </summary>
        protected override bool IsRequiredSynchronizeSize(int argumentIndex)
        {
            return argumentIndex != 2; // match required size.
        }

        protected override void StartPostProcess(EvaluationContext context, Value[] evaluatedArgs, Value result, ref bool processRows)
        {
            int sourceRows, sourceCols;
            // A scalar source counts as a 1×1 array.
            switch (evaluatedArgs[0]._valueType)
            {
                case ValueType.Array:
                case ValueType.Reference:
                case ValueType.MultiCell:
                    sourceRows = evaluatedArgs[0].GetRowCount(context, false);
                    sourceCols = evaluatedArgs[0].GetColumnCount(context);
                    break;

                default:
                    sourceRows = sourceCols = 1;
                    break;
            }

            int maskRows, maskCols;
            // The mask must be an array, range or multi-cell value, or a single logical or number;
            // text, blanks, errors and other types fail with InvalidOperation.
            switch (evaluatedArgs[1]._valueType)
            {
                case ValueType.Array:
                case ValueType.Reference:
                case ValueType.MultiCell:
                    maskRows = evaluatedArgs[1].GetRowCount(context, false);
                    maskCols = evaluatedArgs[1].GetColumnCount(context);
                    break;

                case ValueType.Logical:
                case ValueType.Number:
                    maskRows = maskCols = 1;
                    break;

                default:
                    context.Error = CalcError.InvalidOperation;
                    return;
            }

            // A mask with more than one row must be a single column whose row count equals the
            // source's, and it filters rows. For example, a 5×3 source with a 5×1 mask keeps rows
            // into a result 3 wide. A mask with both dimensions above 1 fails with
            // InvalidOperation.
            if (maskRows > 1)
            {
                if (maskCols > 1)
                {
                    context.Error = CalcError.InvalidOperation;
                    return;
                }
                else if (maskRows != sourceRows)
                {
                    context.Error = CalcError.Value;
                    return;
                }
                result.SetValue(new DynamicArrayConstants(sourceCols));
                processRows = true;
            }
            else
            {
                // A single-row mask, 1×1 included, filters columns and must be exactly as wide as
                // the source. Each kept column is stored as one row of the result, so the dynamic
                // array's width is the source's row count.
                if (maskCols != sourceCols)
                {
                    context.Error = CalcError.Value;
                    return;
                }
                result.SetValue(new DynamicArrayConstants(sourceRows));
                processRows = false;
            }
        }

        protected override bool CanProcessStep(EvaluationContext context, Value[] stepArgs, int index, int count)
        {
            // A step is kept only when its mask entry converts to logical true; the numbers 0 and
            // 1 work as false and true.
            return stepArgs[1].GetLogical(context, true, false);
        }

        protected override void ProcessStep(EvaluationContext context, ArrayConstants array, int index, bool isRow, Value result)
        {
            var resultArray = (DynamicArrayConstants)result.GetValuesArray();
            if (isRow)
            {
                // In row mode, the kept row is copied from the flat row-major item buffer starting
                // at index × column count.
                resultArray.Add(array._items, index * array._columnCount);
            }
            else
            {
                // In column mode, the column is first gathered into a temporary buffer of the
                // source's row count, then appended as one row.
                var columnValues = new CellValue[array._rowCount];
                array.GetColumnItems(index, columnValues);
                resultArray.Add(columnValues, 0);
            }
        }

        protected override void ProcessStep(EvaluationContext context, IReferenceSource source, int processingIndex, int index, int index2, bool isRow, Value result)
        {
            var resultArray = (DynamicArrayConstants)result.GetValuesArray();
            // AddRow reserves a new row in the result and returns where its items start, so the
            // source can write straight into the result buffer. The strip is fixed at
            // processingIndex and runs from index to index2, with the coordinate order swapped
            // between row and column mode.
            int columnOffset = resultArray.AddRow();
            if (isRow)
            {
                source.GetValue(context, processingIndex, index, processingIndex, index2, resultArray._items, columnOffset);
            }
            else
            {
                source.GetValue(context, index, processingIndex, index2, processingIndex, resultArray._items, columnOffset);
            }
        }

        protected override void EndPostProcess(EvaluationContext context, Value[] evaluatedArgs, Value result)
        {
            var resultArray = (DynamicArrayConstants)result.GetValuesArray();
            // When nothing passes the mask, the if-empty argument is returned; if it is missing or
            // empty, the result is a calculation error.
            if (resultArray.Length == 0)
            {
                var ifEmptyValue = evaluatedArgs.Length > 2 ? evaluatedArgs[2] : null;
                if (ifEmptyValue == null || ifEmptyValue._valueType == ValueType.Empty)
                {
                    context.Error = CalcError.Calc;
                    return;
                }
                else
                {
                    // The fallback replaces the whole result, including the empty dynamic array
                    // set at the start.
                    ifEmptyValue.CopyTo(result, true);
                }
            }
        }
    }
}
