/*
 * Reorders the rows of an array, or its columns when the fourth argument is true, by one or more
 * key positions with matching ascending or descending orders. EvaluateCore evaluates the source
 * into result, then turns the optional index and order arguments into integer lists through
 * GetOneDimensionNumberArray. It requires positive indexes, which it makes zero-based, orders of 1
 * or -1, and two lists of equal length. The source is materialized as an array, Sort builds one
 * key vector per index and orders positions with the cell comparer, and the rows or columns are
 * copied in that order into a new array that replaces result.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Sort function expression.
    /// </summary>
    internal sealed class SortFunctionExpression : MultiArgumentsFunctionExpression
    {
        private const int SORT_ASCENDING = 1;

        private const int SORT_DESCENDING = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="SortFunctionExpression"/> class.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <param name="args">The arguments.</param>
        public SortFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// Rebuild pass: the same evaluation, with each argument evaluated through EvaluateRebuild.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            this.EvaluateCore(context, result, true, true);
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            this.EvaluateCore(context, result, false, allowSpilling);
        }

        /// <summary>
        /// One stack slot is reused in turn for the index, order and direction arguments, and it is
        /// freed before the source is inspected.
        /// </summary>
        private void EvaluateCore(EvaluationContext context, Value result, bool rebuild, bool allowSpilling)
        {
            Expression[] arguments = this._arguments;
            int length = arguments.Length;
            if (rebuild)
            {
                arguments[0].EvaluateRebuild(context, result);
            }
            else
            {
                arguments[0].EvaluateCore(context, result, true);
            }

            int[] sortIndexes = null;
            int[] sortOrders = null;
            bool byColumns = false;
            if (length > 1)
            {
                Value value = context.AllocValue();

                if (rebuild)
                {
                    arguments[1].EvaluateRebuild(context, value);
                }
                else
                {
                    arguments[1].EvaluateCore(context, value, true);
                }

                sortIndexes = this.GetOneDimensionNumberArray(context, value);
                if (sortIndexes == null)
                {
                    context.Error = CalcError.InvalidValue;
                }
                else
                {
                    bool validIndexes = true;
                    for (int i = 0; i < sortIndexes.Length; i++)
                    {
                        int index = sortIndexes[i];
                        // Indexes are one-based; zero or a negative value fails, and valid ones
                        // are shifted down by one. Example: {2, 1} becomes {1, 0}.
                        if (index <= 0)
                        {
                            context.Error = CalcError.InvalidValue;
                            validIndexes = false;
                            break;
                        }

                        sortIndexes[i] = index - 1;
                    }

                    if (validIndexes)
                    {
                        if (length > 2)
                        {
                            if (rebuild)
                            {
                                arguments[2].EvaluateRebuild(context, value);
                            }
                            else
                            {
                                arguments[2].EvaluateCore(context, value, true);
                            }

                            // Parsed the same way as the indexes; each order must then be exactly
                            // 1 or -1.
                            sortOrders = this.GetOneDimensionNumberArray(context, value);
                            if (sortOrders == null)
                            {
                                context.Error = CalcError.InvalidValue;
                            }
                            else
                            {
                                bool validOrders = true;
                                for (int j = 0; j < sortOrders.Length; j++)
                                {
                                    if ((sortOrders[j] != 1) && (sortOrders[j] != -1))
                                    {
                                        context.Error = CalcError.InvalidValue;
                                        validOrders = false;
                                        break;
                                    }
                                }

                                // The direction flag is read only when all orders are valid.
                                if (validOrders && length > 3)
                                {
                                    if (rebuild)
                                    {
                                        arguments[3].EvaluateRebuild(context, value);
                                    }
                                    else
                                    {
                                        arguments[3].EvaluateCore(context, value, true);
                                    }

                                    // Read as a logical; true means the indexes pick key rows and
                                    // the columns are reordered.
                                    byColumns = ((PrimitiveValue)value).GetLogical(context, true);
                                }
                            }
                        }
                        else
                        {
                            // Without an order argument every key is ascending, with one entry per
                            // index.
                            sortOrders = new int[sortIndexes.Length];
                            for (int k = 0; k < sortOrders.Length; k++)
                            {
                                sortOrders[k] = 1;
                            }
                        }
                    }
                }

                context.DeallocValue();
            }
            else
            {
                // With only the source argument, index 0 is the single ascending key.
                sortIndexes = new int[1];
                sortOrders = new int[] { 1 };
            }

            // sortOrders is null whenever sortIndexes is, so testing it first keeps the length
            // comparison from reading a null list. Example: indexes {1, 2} with orders {-1} fail
            // on length.
            if ((sortOrders == null) || (sortIndexes.Length != sortOrders.Length))
            {
                context.Error = CalcError.InvalidValue;
                return;
            }

            // Errors set while parsing, such as an invalid order, stop here.
            if (context._calcError != CalcError.None)
            {
                return;
            }

            int sortableCount;
            ArrayConstants sourceArray;
            switch (((PrimitiveValue)result)._valueType)
            {
                case ValueType.ValuesArray:
                    sourceArray = result.GetValuesArray();
                    // Keys are rows when sorting by columns, so each index must be below the row
                    // count; otherwise it must be below the column count. Example: a 5x3 array
                    // sorted by rows accepts indexes 0..2.
                    sortableCount = byColumns ? sourceArray._rowCount : sourceArray._columnCount;
                    for (int m = 0; m < sortIndexes.Length; m++)
                    {
                        if (sortIndexes[m] >= sortableCount)
                        {
                            context.Error = CalcError.InvalidValue;
                            return;
                        }
                    }

                    sortIndexes = this.Sort(sourceArray, sortIndexes, sortOrders, byColumns, context.ExcelDateTimeCompatible, context.Date1904);
                    break;

                case ValueType.Reference:
                case ValueType.SpillingReference:
                    // Bounds are checked against the new array's size before any cell is fetched,
                    // so a bad index returns without reading the range.
                    sourceArray = result.CreateValuesArray(result.GetRowCount(context, false), result.GetColumnCount(context));
                    sortableCount = byColumns ? sourceArray._rowCount : sourceArray._columnCount;
                    for (int n = 0; n < sortIndexes.Length; n++)
                    {
                        if (sortIndexes[n] >= sortableCount)
                        {
                            context.Error = CalcError.InvalidValue;
                            return;
                        }
                    }

                    (((PrimitiveValue)result)._refSource ?? context._contextRefSource).GetValue(context, result._row, result._column, result._row2, result._column2, sourceArray, true);
                    sortIndexes = this.Sort(sourceArray, sortIndexes, sortOrders, byColumns, context.ExcelDateTimeCompatible, context.Date1904);
                    break;

                // A list of references cannot be sorted and gives a Null error.
                case ValueType.ReferenceList:
                    context.Error = CalcError.Null;
                    return;

                default:
                    // A single value is left as it is; only the default key, one index equal to 0,
                    // is accepted for it.
                    if ((sortIndexes.Length > 1) || (sortIndexes[0] != 0))
                    {
                        context.Error = CalcError.InvalidValue;
                    }
                    return;
            }

            int rowCount = sourceArray._rowCount;
            int columnCount = sourceArray._columnCount;
            // Lock returns the array's mode, which is written back once copying is done.
            byte mode = sourceArray.Lock();
            ArrayConstants sortedArrayConstants = result.CreateValuesArray(rowCount, columnCount);
            if (byColumns)
            {
                // Column-wise: destination column c takes the whole source column sortIndexes[c].
                for (int column = 0; column < columnCount; column++)
                {
                    sourceArray.CopyColumn(sortIndexes[column], sortedArrayConstants, column);
                }
            }
            else
            {
                // Row-wise: each destination row is a block copy of source row sortIndexes[row] in
                // the row-major layout, where item (r, c) sits at r * columnCount + c.
                CellValue[] arrayItems = sourceArray.GetArrayItems();
                CellValue[] sortedItems = sortedArrayConstants.GetArrayItems();
                int row = 0;
                int destinationIndex = 0;
                while (row < rowCount)
                {
                    Array.Copy(arrayItems, sortIndexes[row] * columnCount, sortedItems, destinationIndex, columnCount);
                    row++;
                    destinationIndex += columnCount;
                }
            }

            sourceArray._mode = mode;
            result.SetValue(sortedArrayConstants);
        }

        /// <summary>
        /// Converts an index or order operand into a flat integer list; a null return, with an
        /// error set, means the operand is not one-dimensional or cannot be converted. Blank gives
        /// {1}, and a single value gives one converted number. A one-row or one-column array or
        /// reference is flattened. A two-dimensional one falls through to InvalidValue, and a
        /// reference list gives Null.
        /// </summary>
        private int[] GetOneDimensionNumberArray(EvaluationContext context, Value operand)
        {
            int[] numArray;
            switch (((PrimitiveValue)operand)._valueType)
            {
                case ValueType.Blank:
                    numArray = new int[] { 1 };
                    return numArray;

                case ValueType.Number:
                case ValueType.Boolean:
                case ValueType.Text:
                case ValueType.Error:
                case ValueType.Entity:
                case ValueType.EntityCell:
                case ValueType.EntityRecord:
                    numArray = new int[] { context.CastToInt(((PrimitiveValue)operand).GetNumber(context, true)) };
                    return numArray;

                case ValueType.ValuesArray:
                    {
                        ArrayConstants valuesArray = operand.GetValuesArray();
                        int rowCount = valuesArray._rowCount;
                        // numRows holds the column count; the array qualifies when either
                        // dimension is 1, and the item count is then their product.
                        int numRows = valuesArray._columnCount;
                        if ((rowCount == 1) || (numRows == 1))
                        {
                            numArray = new int[rowCount * numRows];
                            rowCount *= numRows;
                            CellValue[] itemArray = valuesArray.GetArrayItems();
                            numArray = new int[rowCount];
                            for (int i = 0; i < rowCount; i++)
                            {
                                numArray[i] = context.CastToInt(itemArray[i].GetNumber(context));
                            }

                            return numArray;
                        }

                        break;
                    }
                case ValueType.Reference:
                case ValueType.SpillingReference:
                    {
                        // Cells are read one at a time over the accessible range, left to right
                        // and then top to bottom, and each is converted with CastToInt.
                        RangeReference accessibleReference = operand.GetAccessibleReference(context);
                        if ((accessibleReference.RowCount == 1) || (accessibleReference.ColumnCount == 1))
                        {
                            numArray = new int[accessibleReference.RowCount * accessibleReference.ColumnCount];
                            CellValue val = default(CellValue);
                            IReferenceSource valueSource = ((PrimitiveValue)operand)._refSource ?? context._contextRefSource;
                            int itemIndex = 0;
                            int row = accessibleReference.Row;
                            int lastRow = accessibleReference.Row2;
                            while (row <= lastRow)
                            {
                                int column = accessibleReference.Column;
                                int lastColumn = accessibleReference.Column2;
                                while (column <= lastColumn)
                                {
                                    context.GetValue(valueSource, row, column, ref val);
                                    numArray[itemIndex++] = context.CastToInt(val.GetNumber(context));
                                    column++;
                                }

                                row++;
                            }

                            return numArray;
                        }

                        break;
                    }
                case ValueType.ReferenceList:
                    context.Error = CalcError.Null;
                    return null;
            }

            context.Error = CalcError.InvalidValue;
            return null;
        }

        /// <summary>
        /// Builds one key vector per index: a row of the array when byColumns is set (length
        /// columnCount), a column otherwise (length rowCount). The identity positions
        /// 0..dimensionCount-1 are sorted with a comparer over all keys and orders, so result[i] is
        /// the source position that goes to place i. Example: a 3x2 array with index {1} sorts rows
        /// 0..2 by the second column.
        /// </summary>
        private int[] Sort(ArrayConstants arrayConstants, int[] sortIndexes, int[] sortOrders, bool byColumns, bool lotusCompatible, bool date1904)
        {
            int length = sortIndexes.Length;
            CellValue[][] keys = new CellValue[length][];

            int dimensionCount;
            if (byColumns)
            {
                dimensionCount = arrayConstants._columnCount;
                for (int i = 0; i < length; i++)
                {
                    keys[i] = new CellValue[dimensionCount];
                    arrayConstants.GetRowItems(sortIndexes[i], keys[i]);
                }
            }
            else
            {
                dimensionCount = arrayConstants._rowCount;
                for (int j = 0; j < length; j++)
                {
                    keys[j] = new CellValue[dimensionCount];
                    arrayConstants.GetColumnItems(sortIndexes[j], keys[j]);
                }
            }

            IComparer<int> cellComparer = new Sort.CellValueComparer(StringComparison.CurrentCultureIgnoreCase, sortOrders, lotusCompatible, date1904, keys);
            int[] result = new int[dimensionCount];
            for (int k = 0; k < result.Length; k++)
            {
                result[k] = k;
            }

            Array.Sort(result, cellComparer);
            return result;
        }

        /// <summary>
        /// Both implicit intersection passes return the expression unchanged, so its arguments keep
        /// their full range form.
        /// </summary>
        internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
        {
            return this;
        }

        internal override Expression RemoveImplicitIntersectionOperatorIfNoNeeded(FormulaEngine engine)
        {
            return this;
        }
    }
}
