/*
 * Turns the first argument (a scalar, an in-memory array or a cell range) into a single text
 * value, in one of two modes set by the optional second argument. Mode 0 formats every item and
 * joins them with the list separator plus a space. Mode 1 builds a braced text that uses the
 * engine's column and row separators and quotes text items through EncodeStrict. A one-cell
 * reference is first read into its value, and the loop then handles it as a scalar. The overrides
 * at the end make the base class always evaluate the first argument as an array with no implicit
 * intersection, while the mode argument may be a single cell.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class ArrayToTextFunctionExpression : MultiArgumentsFunctionExpression
    {
        public ArrayToTextFunctionExpression(Function function, Expression[] arguments) : base(function, arguments)
        {
        }
        /// <summary>
        /// Wraps text in double quotes and doubles any quote inside it, so a"b becomes "a""b". A
        /// null input returns null rather than the text of two quotes.
        /// </summary>
        internal static string EncodeStrict(string text)
        {
            if (text == null)
            {
                return null;
            }
            // The search lets text without quotes skip the Replace allocation.
            if (text.IndexOf('"') >= 0)
            {
                text = text.Replace("\"", "\"\"");
            }
            return "\"" + text + "\"";
        }
        /// <summary>
        /// Quotes a Value's text in place through the string overload; a Value whose _text is null
        /// is left as it is.
        /// </summary>
        internal static void EncodeStrict(Value value)
        {
            var str = value._text;
            if (str != null)
            {
                value.SetValue(ArrayToTextFunctionExpression.EncodeStrict(str));
            }
        }
        /// <summary>
        /// Reads the arguments from the context starting at startIndex and, on success, writes the
        /// text into result. Argument failures go to context.Error instead.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var value = context.GetValue(startIndex);
            var valueType = value._valueType;
            // An error in the first argument becomes the function's error before the mode is even
            // read.
            if (valueType == ValueType.Error)
            {
                context.Error = value._error;
                return;
            }
            // With only one argument the mode defaults to 0.
            var formatValue = _arguments.Length == 1 ? null : context.GetValue(startIndex + 1);
            int mode;
            if (formatValue == null)
            {
                mode = 0;
            }
            else
            {
                var dblMode = formatValue.GetNumber(context, true);
                // Negative numbers are forced to -1 so the check below rejects them. Other numbers
                // go through CastToInt, and only a result of 0 or 1 is accepted; anything else is
                // a Value error.
                mode = dblMode >= 0 ? context.CastToInt(dblMode) : -1;
                if (mode != 0 && mode != 1)
                {
                    context.Error = CalcError.Value;
                    return;
                }
            }
            // A scratch cell that the array and range loops refill by ref for every item.
            CellValue item = default;
            bool isStrict = mode == 1;
            var formulaEngine = context.GetFormulaEngine();
            char separator;
            char rowSeparator;
            // Strict mode needs both a column separator and a row separator. Non-strict mode
            // flattens all rows into one list, so it only uses the list separator.
            if (isStrict)
            {
                separator = formulaEngine._columnSeparator;
                rowSeparator = formulaEngine._rowSeparator;
            }
            else
            {
                separator = formulaEngine._listSeparator;
                rowSeparator = '\0';
            }
            string text;
            bool encodeText;
            // The loop normally runs once. It repeats only after a one-cell reference has been
            // read into value, so that the new value type is dispatched again.
            while (true)
            {
                valueType = value._valueType;
                switch (valueType)
                {
                    // The first pass never reaches this case, because of the earlier check. It is
                    // reached when a dereferenced single cell holds an error, and that error
                    // becomes the result value rather than context.Error.
                    case ValueType.Error:
                        result.SetValue(value._error);
                        return;
                    // Only text is marked for quoting. Logical values, numbers, dates and time
                    // spans are written exactly as formatted.
                    case ValueType.Text:
                        text = value._text;
                        encodeText = true;
                        break;
                    case ValueType.Logical:
                        text = value._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE;
                        encodeText = false;
                        break;
                    case ValueType.Number:
                        text = context.Format(value._number);
                        encodeText = false;
                        break;
                    case ValueType.DateTime:
                        text = context.Format(value._date);
                        encodeText = false;
                        break;
                    case ValueType.TimeSpan:
                        text = context.Format(value._timeSpan);
                        encodeText = false;
                        break;
                    case ValueType.Object:
                        {
                            text = context.Format(value._obj);
                            // An object is quoted only when it is a read-only primitive whose own
                            // type is text.
                            encodeText = value._obj is IReadonlyPrimitiveValue primitive && primitive.ValueType == PrimitiveValueType.Text;
                        }
                        break;
                    case ValueType.Reference3D:
                        // A 3D reference ends evaluation with a Reference error.
                        context.Error = CalcError.Reference;
                        return;
                    case ValueType.ValuesArray:
                        {
                            var valuesArray = value.GetValuesArray();
                            // maxRow and maxColumn are inclusive last indices, so an array of 2
                            // rows and 3 columns gives 1 and 2.
                            var maxRow = valuesArray._rowCount - 1;
                            var maxColumn = valuesArray._columnCount - 1;
                            var builder = StringBuilderCache.Acquire(16);

                            // Each row is written in two steps. The inner loop stops one column
                            // short so that separators fall only between items, and the last
                            // column is written after the loop. The row separator is added after
                            // every row except the last. For example, a 2×2 array of 1, a, 2, b
                            // with ',' and ';' becomes {1,"a";2,"b"}.
                            if (isStrict)
                            {
                                builder.Append('{');
                                for (int row = 0; row <= maxRow; row++)
                                {
                                    for (int column = 0; column < maxColumn; column++)
                                    {
                                        item = valuesArray.GetArrayItemRef(row, column);
                                        text = context.Format(ref item);
                                        // Text items are quoted, and so are errors whose code
                                        // compares at or above CalcError.Value. Errors with a
                                        // lower code are written unquoted.
                                        if (item._valueType == ValueType.Text || item._valueType == ValueType.Error && item._error >= CalcError.Value)
                                        {
                                            builder.Append(EncodeStrict(context.Format(ref item)));
                                        }
                                        else
                                        {
                                            builder.Append(text);
                                        }
                                        builder.Append(separator);
                                    }
                                    item = valuesArray.GetArrayItemRef(row, maxColumn);
                                    text = context.Format(ref item);
                                    if (item._valueType == ValueType.Text || item._valueType == ValueType.Error && item._error >= CalcError.Value)
                                    {
                                        builder.Append(EncodeStrict(text));
                                    }
                                    else
                                    {
                                        builder.Append(text);
                                    }
                                    if (row != maxRow)
                                    {
                                        builder.Append(rowSeparator);
                                    }
                                }
                                builder.Append('}');
                                // GetStringAndRelease hands the builder back to the cache, so the
                                // builder must not be used after this call.
                                result.SetValue(context, StringBuilderCache.GetStringAndRelease(builder));
                                return;
                            }
                            // Every item is followed by the separator and a space, and the final
                            // pair is cut off by ToString(0, length - 2). For example, 1, 2, 3
                            // with ',' builds "1, 2, 3, " and returns "1, 2, 3".
                            for (int row = 0; row <= maxRow; row++)
                            {
                                for (int column = 0; column <= maxColumn; column++)
                                {
                                    builder.Append(context.Format(ref valuesArray.GetArrayItemRef(row, column)));
                                    builder.Append(separator);
                                    builder.Append(' ');
                                }
                            }
                            var length = builder.Length;
                            // The length check avoids a negative length in ToString when nothing
                            // was appended.
                            result.SetValue(context, length == 0 ? "" : builder.ToString(0, length - 2));
                            // This path calls ToString first and then releases the builder
                            // separately, whereas the strict path does both in one call.
                            StringBuilderCache.Release(builder);
                            return;
                        }
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        {
                            IReferenceSource source;
                            RangeReference reference;
                            int startRow, startColumn;
                            int maxRow, maxColumn;
                            // source supplies the cell values and reference gives the inclusive
                            // bounds of the accessible range.
                            source = value.GetReferenceSource(context);
                            reference = value.GetAccessibleReference(context);
                            startRow = reference.Row; startColumn = reference.Column;
                            maxRow = reference.Row2; maxColumn = reference.Column2;
                            // For a single-cell range, the cell's value replaces the content of
                            // value and the loop runs again. The cell is therefore formatted as a
                            // scalar, for example {5} in strict mode rather than a one-item range.
                            if (startRow == maxRow && startColumn == maxColumn)
                            {
                                value.ReadValueFromNonPrimitive(context, true);
                                continue;
                            }
                            var builder = StringBuilderCache.Acquire(16);

                            if (isStrict)
                            {
                                builder.Append('{');
                                for (int row = startRow; row <= maxRow; row++)
                                {
                                    for (int column = startColumn; column < maxColumn; column++)
                                    {
                                        source.GetValue(context, row, column, ref item);
                                        text = context.Format(ref item);
                                        valueType = item._valueType;
                                        // An object that wraps a read-only primitive is classified
                                        // by the primitive's own type, cast to ValueType. This is
                                        // how a wrapped text value gets quoted like plain text.
                                        if (valueType == ValueType.Object && item._obj is IReadonlyPrimitiveValue primitive)
                                        {
                                            valueType = (ValueType)primitive.ValueType;
                                        }
                                        if (valueType == ValueType.Text || valueType == ValueType.Error && item._error >= CalcError.Value)
                                        {
                                            builder.Append(EncodeStrict(text));
                                        }
                                        else
                                        {
                                            builder.Append(text);
                                        }
                                        builder.Append(separator);
                                    }
                                    source.GetValue(context, row, maxColumn, ref item);
                                    text = context.Format(ref item);
                                    valueType = item._valueType;
                                    if (valueType == ValueType.Object && item._obj is IReadonlyPrimitiveValue primitive2)
                                    {
                                        valueType = (ValueType)primitive2.ValueType;
                                    }
                                    if (valueType == ValueType.Text || valueType == ValueType.Error && item._error >= CalcError.Value)
                                    {
                                        builder.Append(EncodeStrict(text));
                                    }
                                    else
                                    {
                                        builder.Append(text);
                                    }
                                    if (row != maxRow)
                                    {
                                        builder.Append(rowSeparator);
                                    }
                                }
                                builder.Append('}');
                                result.SetValue(context, StringBuilderCache.GetStringAndRelease(builder));
                                return;
                            }
                            // The non-strict range path flattens and trims in the same way as the
                            // array path above.
                            for (int row = startRow; row <= maxRow; row++)
                            {
                                for (int column = startColumn; column <= maxColumn; column++)
                                {
                                    source.GetValue(context, row, column, ref item);
                                    builder.Append(context.Format(ref item));
                                    builder.Append(separator);
                                    builder.Append(' ');
                                }
                            }
                            var length = builder.Length;
                            result.SetValue(context, length == 0 ? "" : builder.ToString(0, length - 2));
                            StringBuilderCache.Release(builder);
                            return;
                        }
                    default:
                        context.Error = CalcError.Value;
                        return;
                }
                // A scalar in strict mode is wrapped in braces and quoted only when encodeText is
                // set, so the text hi gives {"hi"} and the number 5 gives {5}. In non-strict mode
                // the formatted text is returned unchanged.
                result.SetValue(context, isStrict ? "{" + (encodeText ? EncodeStrict(text) : text) + "}" : text);
                return;
            }
        }

        /// <summary>
        /// Only argument index 1, the mode, may be reduced to a single cell.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => expressionIndex == 1;
        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => expressionIndex != 0 && base.ShouldWrapBySingleFunction(expressionIndex);
        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => false;
        /// <summary>
        /// Argument 0 is always evaluated as an array, so ranges and arrays reach the Reference and
        /// ValuesArray cases intact.
        /// </summary>
        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex) => expressionIndex == 0;
    }
}
