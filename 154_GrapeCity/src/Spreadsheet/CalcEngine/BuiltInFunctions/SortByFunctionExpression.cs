/*
 * Reorders the rows or columns of an array by the values of one or more key arrays, each with an
 * ascending or descending order. EvaluateCore reads the size of the source, then walks the
 * remaining arguments with scratch values from the context's value stack. It checks that every key
 * is either one row as wide as the source or one column as tall as it, and that the keys never mix
 * the two shapes. Each accepted key's cells feed an IndirectCellValueComparer, and
 * MultipleComparer chains them so that a later key only decides ties left by earlier keys. Sort
 * orders positions with that chain, the source rows or columns are copied into a new array in that
 * order, and the scratch slots are released in the same count they were taken.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// SortBy function expression.
    /// </summary>
    internal sealed class SortByFunctionExpression : MultiArgumentsFunctionExpression
    {
        private const int SORT_ASCENDING = 1;

        private const int SORT_DESCENDING = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="SortByFunctionExpression"/> class.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <param name="args">The arguments.</param>
        public SortByFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// Rebuild pass: the same evaluation, but each argument is evaluated through
        /// EvaluateRebuild, and spilling is passed as allowed.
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
        /// Shared body for both passes; rebuild only selects which evaluation method is called on
        /// each argument.
        /// </summary>
        private void EvaluateCore(EvaluationContext context, Value result, bool rebuild, bool allowSpilling)
        {
            // An error already pending in the context stops evaluation before any stack slot is
            // allocated, so nothing needs releasing on this return.
            if (context._calcError != CalcError.None)
            {
                return;
            }

            Expression[] arguments = this._arguments;
            int length = arguments.Length;
            if (rebuild)
            {
                // The source is evaluated straight into result, which later receives the sorted
                // array.
                arguments[0].EvaluateRebuild(context, result);
            }
            else
            {
                arguments[0].EvaluateCore(context, result, true);
            }

            int rowCount;
            int columnCount;
            ArrayConstants sourceArray;
            // Only an in-memory array or a reference can be sorted; anything else, such as a
            // single number, gives InvalidValue.
            switch (((PrimitiveValue)result)._valueType)
            {
                case ValueType.ValuesArray:
                    sourceArray = result.GetValuesArray();
                    rowCount = sourceArray._rowCount;
                    columnCount = sourceArray._columnCount;
                    break;

                case ValueType.Reference:
                case ValueType.SpillingReference:
                    rowCount = result.GetRowCount(context, false);
                    columnCount = result.GetColumnCount(context);

                    var cal = ((SpreadEvaluationContext)context)._workbookSet._calcEngine;
                    // The referenced cells are made calculated before they are read later, but
                    // only when the engine's untouched node has a nonzero HeadExpressionRangeIndex
                    // or dynamic array expansion is available.
                    if (cal._untouchedCalcNode.HeadExpressionRangeIndex != 0 || cal.IsExpandingDynamicArrayAvailable())
                    {
                        (((PrimitiveValue)result)._refSource ?? context._contextRefSource).EnsureCalculated(context, result._row, result._column, result._row2, result._column2);
                    }
                    // For references the cells are fetched into a fresh array only after all keys
                    // pass validation, so sourceArray stays null until then.
                    sourceArray = null;
                    break;

                default:
                    context._calcError = CalcError.InvalidValue;
                    return;
            }

            bool requireSortingHorizontally = false;
            bool requireSortingVertically = false;
            // Collects one comparer per accepted key in argument order, which is also their
            // priority.
            var sortComparer = new MultipleComparer();
            int tempStackStartIndex;
            Value value;
            Value value2;

            // With only two arguments there is no order argument, so one stack slot is enough;
            // otherwise two adjacent slots hold the current key and the current order. The branch
            // taken here decides how many slots are freed at the end.
            if (length == 2)
            {
                tempStackStartIndex = -1;

                value = context.AllocValue();
                value2 = null;
            }
            else
            {
                tempStackStartIndex = context.AllocValue(2);

                value = context.GetValue(tempStackStartIndex);
                value2 = context.GetValue(tempStackStartIndex + 1);
            }

            // Ascending unless an order argument is read; when no order argument remains,
            // sortOrder keeps its current value.
            int sortOrder = 1;

            if (rebuild)
            {
                arguments[1].EvaluateRebuild(context, value);
            }
            else
            {
                arguments[1].EvaluateCore(context, value, true);
            }

            ArrayConstants values = null;
            bool failed = false;
            int argumentIndex = 2;
            // Each pass reads the order after the current key, validates the key and, if more
            // arguments remain, loads the next key into value and files the current key's
            // comparer. The last key's comparer is added after the loop. Example with arguments
            // (source, K1, -1, K2): pass one reads -1, checks K1, loads K2 and adds K1 descending;
            // pass two finds no order left, checks K2 and leaves the loop.
            while (true)
            {
                if (argumentIndex < length)
                {
                    if (rebuild)
                    {
                        arguments[argumentIndex].EvaluateRebuild(context, value2);
                    }
                    else
                    {
                        arguments[argumentIndex].EvaluateCore(context, value2, true);
                    }

                    var valueType2 = ((PrimitiveValue)value2)._valueType;
                    // A blank order counts as ascending; any other value is read as a number and
                    // converted with CastToInt.
                    if (valueType2 == ValueType.Blank)
                    {
                        sortOrder = 1;
                    }
                    else
                    {
                        sortOrder = context.CastToInt(((PrimitiveValue)value2).GetNumber(context, refAsArray: true));
                    }

                    // Only 1 and -1 are accepted; 0 or 2, for example, give InvalidValue and end
                    // the loop.
                    if ((sortOrder != 1) && (sortOrder != -1))
                    {
                        context.Error = CalcError.InvalidValue;
                        failed = true;
                        break;
                    }

                    argumentIndex++;
                }

                switch (((PrimitiveValue)value)._valueType)
                {
                    case ValueType.ValuesArray:
                        {
                            values = value.GetValuesArray();
                            // A one-row key sorts columns and must be as wide as the source; any
                            // other key must be a single column as tall as the source, and it
                            // sorts rows. Once one direction is chosen, a key of the other shape
                            // fails. Example: for a 3x2 source, a 1x2 key sorts columns and a 3x1
                            // key sorts rows.
                            if (values._rowCount == 1)
                            {
                                if (requireSortingVertically || (values._columnCount != columnCount))
                                {
                                    context.Error = CalcError.InvalidValue;
                                    failed = true;
                                    break;
                                }

                                requireSortingHorizontally = true;
                            }
                            else
                            {
                                if ((values._columnCount != 1) || requireSortingHorizontally || (values._rowCount != rowCount))
                                {
                                    context.Error = CalcError.InvalidValue;
                                    failed = true;
                                    break;
                                }

                                requireSortingVertically = true;
                            }

                            // The array is locked while its items serve as sort keys.
                            values.Lock();
                            break;
                        }
                    case ValueType.Reference:
                    case ValueType.SpillingReference:
                        {
                            int row = value.GetRowCount(context, false);
                            int column = value.GetColumnCount(context);
                            if (row == 1)
                            {
                                if (requireSortingVertically || (column != columnCount))
                                {
                                    context.Error = CalcError.InvalidValue;
                                    failed = true;
                                    break;
                                }

                                requireSortingHorizontally = true;
                            }
                            else
                            {
                                if ((column != 1) || requireSortingHorizontally || (row != rowCount))
                                {
                                    context.Error = CalcError.InvalidValue;
                                    failed = true;
                                    break;
                                }

                                requireSortingVertically = true;
                            }

                            // A reference key is copied into a new array of its own size, so its
                            // items can act as keys in the same way as an in-memory array.
                            values = value.CreateValuesArray(row, column);
                            (((PrimitiveValue)value)._refSource ?? context._contextRefSource).GetValue(context, value._row, value._column, value._row2, value._column2, values, true);
                            values.Lock();
                            // Reading the cells can set an error in the context, and that error
                            // ends the loop.
                            if (context._calcError != CalcError.None)
                            {
                                failed = true;
                            }
                            break;
                        }
                    case ValueType.Boolean:
                    case ValueType.Text:
                    case ValueType.Error:
                    case ValueType.Entity:
                    case ValueType.EntityCell:
                        {
                            // A single value gives no key array, so no comparer is built for it.
                            values = null;
                            break;
                        }

                    // A blank key gives InvalidValue, while kinds not listed here, such as
                    // reference lists, give a Null error.
                    case ValueType.Blank:
                        context.Error = CalcError.InvalidValue;
                        failed = true;
                        break;

                    default:
                        context.Error = CalcError.Null;
                        failed = true;
                        break;
                }

                // Stops on the first failure or once every argument has been consumed.
                if (failed || argumentIndex >= length)
                {
                    break;
                }

                // More arguments remain: the next key is loaded into value and skipped past, then
                // a comparer is built for the key just validated, with the order read for it.
                if (values != null)
                {
                    if (rebuild)
                    {
                        arguments[argumentIndex].EvaluateRebuild(context, value);
                    }
                    else
                    {
                        arguments[argumentIndex].EvaluateCore(context, value, true);
                    }

                    ++argumentIndex;

                    var comparer = new IndirectCellValueComparer(
                        StringComparison.CurrentCultureIgnoreCase,
                        new int[] { sortOrder },
                        context.ExcelDateTimeCompatible,
                        context._date1904,
                        values.GetArrayItems()
                    );
                    sortComparer.Add(comparer);
                }
            }

            if (!failed)
            {
                // The last validated key is not filed inside the loop, so its comparer is added
                // here.
                if (values != null)
                {
                    var comparer = new IndirectCellValueComparer(
                        StringComparison.CurrentCultureIgnoreCase,
                        new int[] { sortOrder },
                        context.ExcelDateTimeCompatible,
                        context._date1904,
                        values.GetArrayItems()
                    );
                    sortComparer.Add(comparer);
                }

                // Evaluating a key inside the loop can leave an error in the context without
                // failed being set, so the error is checked again before sorting.
                if (context._calcError == CalcError.None)
                {
                    int[] sortIndexes = null;
                    switch (((PrimitiveValue)result)._valueType)
                    {
                        case ValueType.ValuesArray:
                            sourceArray = result.GetValuesArray();
                            sourceArray.Lock();
                            // One position per column for a horizontal sort, one per row
                            // otherwise.
                            sortIndexes = this.Sort(requireSortingHorizontally ? columnCount : rowCount, sortComparer.GetOptimizedComparer());
                            break;

                        case ValueType.Reference:
                        case ValueType.SpillingReference:
                            // The referenced cells are fetched into a new array of the size
                            // measured earlier; this array is unlocked at the end.
                            sourceArray = result.CreateValuesArray(rowCount, columnCount);
                            sourceArray.Lock();
                            (((PrimitiveValue)result)._refSource ?? context._contextRefSource).GetValue(context, result._row, result._column, result._row2, result._column2, sourceArray, true);
                            sortIndexes = this.Sort(requireSortingHorizontally ? columnCount : rowCount, sortComparer.GetOptimizedComparer());
                            break;

                        default:
                            context.Error = CalcError.NA;
                            break;
                    }

                    // sortIndexes[i] names the source row or column that goes to position i of the
                    // result.
                    if (sortIndexes != null)
                    {
                        ArrayConstants destinationArray = result.CreateValuesArray(rowCount, columnCount);
                        if (requireSortingHorizontally)
                        {
                            for (int column = 0; column < columnCount; column++)
                            {
                                sourceArray.CopyColumn(sortIndexes[column], destinationArray, column);
                            }
                        }
                        else
                        {
                            CellValue[] items = sourceArray.GetArrayItems();
                            CellValue[] destinationItems = destinationArray.GetArrayItems();
                            // Items are stored row by row, with item (r, c) at r * columnCount +
                            // c; with a single column the row and the item index coincide, so
                            // single items are copied.
                            if (columnCount == 1)
                            {
                                for (int row = 0; row < rowCount; row++)
                                {
                                    destinationItems[row] = items[sortIndexes[row]];
                                }
                            }
                            else
                            {
                                int row = 0;
                                int destinationIndex = 0;
                                while (row < rowCount)
                                {
                                    // Copies a whole row as one block. Example: columnCount 3 and
                                    // sortIndexes[0] = 2 copy items 6..8 into destination items
                                    // 0..2.
                                    Array.Copy(items, sortIndexes[row] * columnCount, destinationItems, destinationIndex, columnCount);
                                    row++;
                                    destinationIndex += columnCount;
                                }
                            }
                        }

                        result.SetValue(destinationArray);
                    }
                }
            }

            // Unlocks the last key array only when value itself holds an array; a reference key or
            // a single value in value has nothing to unlock here.
            if (((PrimitiveValue)value)._valueType == ValueType.ValuesArray)
            {
                value.GetValuesArray().Unlock();
            }

            if (sourceArray != null)
            {
                sourceArray.Unlock();
            }

            // Frees exactly as many stack slots as were allocated above.
            if (tempStackStartIndex == -1)
            {
                context.DeallocValue();
            }
            else
            {
                context.DeallocValue(2);
            }
        }

        /// <summary>
        /// Returns row or column positions ordered by the comparer. Array.Sort is not stable, so
        /// the comparers below break ties by position, which keeps equal keys in source order. With
        /// a null comparer (no keys) the generated order is returned unsorted.
        /// </summary>
        private int[] Sort(int count, IComparer<int> sortComparer)
        {
            int[] array = ArrayHelper.Generate(count);
            if (sortComparer != null)
            {
                Array.Sort(array, sortComparer);
            }

            return array;
        }

        /// <summary>
        /// Adapts the base cell comparer to IComparer&lt;int&gt;, so Array.Sort can order positions
        /// within the key items instead of ordering the values themselves.
        /// </summary>
        internal sealed class IndirectCellValueComparer : Sort.CellValueComparer, IComparer<int>
        {
            public IndirectCellValueComparer(StringComparison stringComparison, int[] sortOrders, bool lotusCompatible, bool date1904, params CellValue[][] combinedKeys)
                : base(stringComparison, sortOrders, lotusCompatible, date1904, combinedKeys)
            {
            }

            int IComparer<int>.Compare(int x, int y)
            {
                return this.Compare(x, y, false);
            }
        }

        /// <summary>
        /// Wraps a lone key comparer and falls back to position order on ties; subtracting two
        /// positions cannot overflow because both are non-negative indexes.
        /// </summary>
        internal sealed class SingleComparer : IComparer<int>
        {
            private IComparer<int> _comparer;

            public SingleComparer(IComparer<int> comparer)
            {
                this._comparer = comparer;
            }

            public int Compare(int i1, int i2)
            {
                int num = this._comparer.Compare(i1, i2);
                if (num != 0)
                {
                    return num;
                }

                return i1 - i2;
            }
        }

        /// <summary>
        /// Chains key comparers by priority: the first nonzero result wins, and a full tie falls
        /// back to position order.
        /// </summary>
        private sealed class MultipleComparer : IComparer<int>
        {
            private DynamicArray<IComparer<int>> _comparers;

            public MultipleComparer()
            {
                this._comparers = new DynamicArray<IComparer<int>>(0);
            }

            public void Add(IComparer<int> comparer)
            {
                this._comparers.Add(comparer);
            }

            /// <summary>
            /// Expects at least one comparer; GetOptimizedComparer hands this instance out only
            /// when two or more are registered.
            /// </summary>
            public int Compare(int x, int y)
            {
                IComparer<int>[] comparerArray = this._comparers._innerArray;
                int num = comparerArray[0].Compare(x, y);
                if (num == 0)
                {
                    int index = 1;
                    int size = this._comparers._size;
                    while (index < size)
                    {
                        if ((num = comparerArray[index].Compare(x, y)) != 0)
                        {
                            return num;
                        }

                        index++;
                    }

                    return x - y;
                }

                return num;
            }

            /// <summary>
            /// Picks the cheapest comparer: null with no keys, a SingleComparer wrapper for one
            /// key, otherwise this chain.
            /// </summary>
            internal IComparer<int> GetOptimizedComparer()
            {
                switch (this._comparers._size)
                {
                    case 0:
                        return null;

                    case 1:
                        return new SortByFunctionExpression.SingleComparer(this._comparers._innerArray[0]);
                }

                return this;
            }
        }
    }
}
