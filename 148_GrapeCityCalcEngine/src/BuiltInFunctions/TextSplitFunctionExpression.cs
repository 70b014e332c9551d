/*
 * Splits one text value into a one-row array on column delimiters, or into a two-dimensional array
 * when row delimiters are given, padding short rows. EvaluateAsMultiCells reads its arguments in
 * this order: text, column delimiters, row delimiters, ignore-empty flag, match mode and pad. It
 * uses GetDelimiters to turn each delimiter argument into a string array, then sorts each array
 * longest first and drops row delimiters that also appear among the column delimiters. Match mode
 * selects a case-insensitive Regex split whose pattern comes from BuildRegExSplitDelimiter;
 * otherwise String.Split does ordinal splitting. RemoveEmptyEntries gives the Regex path the same
 * empty-piece removal that StringSplitOptions.RemoveEmptyEntries gives String.Split.
 */
using System;
using System.Text.RegularExpressions;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class TextSplitFunctionExpression : MultiArgumentsFunctionExpression2
    {
        public TextSplitFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// Only the text, ignore-empty and match-mode arguments may be reduced to one value; every
        /// other index returns false, including the pad at index 5.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            switch(expressionIndex)
            {
                // text
                case 0:
                // ignore_empty / match_mode
                case 3:
                case 4:
                    return true;
               // otherwise
               default:
                   return false;
            }
        }

        /// <summary>
        /// Both delimiter arguments are always evaluated as arrays, so a range or array constant
        /// can supply several delimiters at once; every other index returns false.
        /// </summary>
        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
        {
            switch (expressionIndex)
            {
                default:
                    return false;
                case 1:
                case 2:
                    return true;
            }
        }

        /// <summary>
        /// Joins the escaped delimiters into one alternation pattern, e.g. {"ab", "."} gives
        /// "ab|\.". A null or empty list yields "".
        /// </summary>
        private string BuildRegExSplitDelimiter(string[] delimiters)
        {
            int count = delimiters == null ? 0 : delimiters.Length;

            if (count == 0)
                return "";

            var builder = StringBuilderCache.Acquire();

            // Decrementing first lets the loop put a '|' after every delimiter except the last,
            // which is appended alone afterwards, so the pattern never ends in an empty
            // alternative.
            count--;

            for (int i = 0; i < count; ++i)
            {
                // Escaping makes characters such as '.', '|' or '(' in a delimiter match literally
                // instead of acting as regex syntax.
                builder.Append(Regex.Escape(delimiters[i]));
                builder.Append('|');
            }
            builder.Append(Regex.Escape(delimiters[count]));

            return StringBuilderCache.GetStringAndRelease(builder);
        }

        /// <summary>
        /// Returns the non-empty pieces, e.g. {"", "a", "", "b"} gives count 2. The returned array
        /// is the DynamicArray's buffer and may be longer than count, so callers must bound their
        /// loops by count and not by Length.
        /// </summary>
        private string[] RemoveEmptyEntries(string[] texts, out int count)
        {
            int length = texts.Length;
            int index = 0;

            // Leading empty pieces are skipped before anything is allocated, so an all-empty input
            // returns null with count 0.
            while (index < length && string.IsNullOrEmpty(texts[index]))
                index++;

            if (index < length)
            {
                var builder = new DynamicArray<string>(0);
                do
                {
                    var item = texts[index];
                    if (!string.IsNullOrEmpty(item))
                        builder.Add(texts[index]);

                    index++;
                }
                while (index < length);

                count = builder._size;
                return builder._innerArray;
            }
            else
            {
                count = 0;
                return null;
            }
        }

        private void ReorderDelimiters(string[] delimiters)
        {
            // Sorts in place, longest delimiter first, by way of CompareDelimiter.
            Array.Sort(delimiters, CompareDelimiter);
        }

        /// <summary>
        /// Orders longer delimiters first, so a delimiter containing another always precedes it.
        /// </summary>
        private int CompareDelimiter(string a, string b)
        {
            // Comparing b to a reverses the usual order, giving descending length. Array.Sort is
            // not stable, so delimiters of equal length end up in no particular order.
            return b.Length.CompareTo(a.Length);
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            var text = context.GetValue(startIndex).GetText(context, true);

            var column_delimiters = GetDelimiters(context, context.GetValue(startIndex + 1), true);
            if(column_delimiters != null)
            {
                var count = column_delimiters.Length;
                for (int i = 0; i < count; ++i)
                {
                    // A column delimiter list that contains any empty string fails with #VALUE!
                    // before anything is split.
                    if(string.IsNullOrEmpty(column_delimiters[i]))
                    {
                        context.Error = CalcError.Value;
                        return;
                    }
                }

                // Order matters because both the Regex alternation and String.Split use the
                // earliest listed delimiter that matches at a position. For example, {",", ",,"}
                // becomes {",,", ","}, so "a,,b" splits into "a","b" rather than "a","","b".
                if(count > 1)
                    ReorderDelimiters(column_delimiters);
            }

            var expressions_count = ExpressionCount;

            var row_delimiters = expressions_count > 2 ? GetDelimiters(context, context.GetValue(startIndex + 2), true) : null;
            if (row_delimiters != null)
            {
                if (column_delimiters != null)
                {
                    var column_count = column_delimiters.Length;
                    var count = row_delimiters.Length;
                    // The array is compacted in place: after a removal the next element has
                    // shifted into slot i, so i is only advanced when nothing was removed. For
                    // example, row {";", ","} with column {","} leaves count 1.
                    for (int i = 0; i < count; /* */)
                    {
                        if (Array.IndexOf(column_delimiters, row_delimiters[i], 0, column_count) >= 0)
                        {
                            var next_index = i + 1;
                            if (next_index < count)
                                Array.Copy(row_delimiters, i + 1, row_delimiters, i, count - next_index);
                            count--;
                        }
                        else
                            i++;
                    }
                    // If every row delimiter was also a column delimiter, row_delimiters becomes
                    // null and the text is split into columns only.
                    if (count != row_delimiters.Length)
                    {
                        if (count == 0)
                            row_delimiters = null;
                        else
                            Array.Resize(ref row_delimiters, count);
                    }
                }

                if (row_delimiters != null && row_delimiters.Length > 1)
                    ReorderDelimiters(row_delimiters);
            }

            // Omitted flags default to false, which keeps empty pieces and splits with ordinal
            // String.Split.
            var ignoreEmpty = expressions_count > 3 ? context.GetValue(startIndex + 3).GetLogical(context, true) : false;
            var matchMode = expressions_count > 4 ? context.GetValue(startIndex + 4).GetLogical(context, true) : false;

            // The patterns are built only in match mode; a null delimiter list yields an empty
            // pattern.
            var column_delimiters_regex = matchMode ? BuildRegExSplitDelimiter(column_delimiters) : null;
            var row_delimiters_regex = matchMode ? BuildRegExSplitDelimiter(row_delimiters) : null;

            // The pad defaults to #N/A and becomes 0 when the argument is present but empty.
            // Arrays, multi-area and 3-D references fail with #VALUE!, while a single-cell
            // reference is read as its value.
            CellValue pad = CellValue.NotAvailable;
            if (expressions_count > 5)
            {
                var value = context.GetValue(startIndex + 5);
                switch(value._valueType)
                {
                    case ValueType.Empty:
                        pad = CellValue.Zero;
                        break;
                    case ValueType.ValuesArray:
                    case ValueType.MultiReference:
                    case ValueType.Reference3D:
                        context.Error = CalcError.Value;
                        return;
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        if (!value.IsReferredOneCell())
                        {
                            context.Error = CalcError.Value;
                            return;
                        }
                        goto default;
                    default:
                        value.AssignValue(context, ref pad, false, true);
                        break;
                }
            }

            // This check runs after the pad is read, so an invalid pad reports its own #VALUE!
            // first. Empty text, or no delimiter of either kind, gives #VALUE!.
            if (string.IsNullOrEmpty(text) || (column_delimiters == null && row_delimiters == null))
            {
                context.Error = CalcError.Value;
                return;
            }

            ArrayConstants resultValue;
            // With only column delimiters the result is one row holding count columns.
            if (row_delimiters == null)
            {
                string[] texts;
                int count;
                // Regex.Split never returns an empty array, but removing empty entries can leave
                // count 0 with texts null. That case is #CALC!.
                if(matchMode)
                {
                    texts = Regex.Split(text, column_delimiters_regex, RegexOptions.IgnoreCase);
                    if (ignoreEmpty)
                        texts = RemoveEmptyEntries(texts, out count);
                    else
                        count = texts.Length;
                    if (count == 0)
                    {
                        context.Error = CalcError.Calc;
                        return;
                    }
                }
                else
                {
                    // String.Split with a string array compares ordinally and case-sensitively,
                    // unlike the IgnoreCase regex. With RemoveEmptyEntries it can return an empty
                    // array, e.g. text "," split on ",", which gives #CALC!.
                    var options = ignoreEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None;
                    texts = text.Split(column_delimiters, options);
                    count = texts.Length;
                    if(count == 0)
                    {
                        context.Error = CalcError.Calc;
                        return;
                    }
                }

                resultValue = result.CreateValuesArray(1, count);
                var items = resultValue._items;
                for (int i = 0; i < count; ++i)
                    items[i].SetValue(texts[i]);
            }
            else
            {
                // Two-level path: the text is first split into rows, then each row is split on the
                // column delimiters.
                int maxColumn = 0;
                int count;
                string[] rowTexts;
                if(matchMode)
                {
                    rowTexts = Regex.Split(text, row_delimiters_regex, RegexOptions.IgnoreCase);
                    if(ignoreEmpty)
                        rowTexts = RemoveEmptyEntries(rowTexts, out count);
                    else
                        count = rowTexts.Length;
                }
                else
                {
                    var options = ignoreEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None;
                    rowTexts = text.Split(row_delimiters, options);
                    count = rowTexts.Length;
                }

                // strings and counts are indexed by size, the number of rows kept, not by i, so
                // rows dropped by ignore-empty leave no gaps. counts exists only in match mode
                // because the array from RemoveEmptyEntries can be longer than its real count.
                var strings = new string[count][];
                var counts = matchMode ? new int[count] : null;
                var columnRegex = matchMode ? new Regex(column_delimiters_regex, RegexOptions.IgnoreCase | RegexOptions.Compiled) : null;
                // Without column delimiters each row piece becomes one cell of a single-column
                // result.
                if(column_delimiters == null)
                {
                    // A count of 0 arises only when ignore-empty removed every row piece.
                    if (count == 0)
                    {
                        context.Error = CalcError.Calc;
                        return;
                    }
                    resultValue = result.CreateValuesArray(count, maxColumn = 1);
                    var items = resultValue._items;
                    for(int i = 0; i < count; ++i)
                        items[i].SetValue(rowTexts[i]);
                }
                else
                {
                    int size = 0;
                    var options = ignoreEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None;
                    for (int i = 0; i < count; ++i)
                    {
                        string[] texts;
                        if (matchMode)
                        {
                            texts = columnRegex.Split(rowTexts[i]);
                            if(ignoreEmpty)
                            {
                                int n;
                                texts = RemoveEmptyEntries(texts, out n);
                                // A row whose pieces are all empty is skipped entirely rather than
                                // turned into a row of padding.
                                if (n == 0)
                                    continue;
                                counts[size] = n;
                            }
                            else
                                counts[size] = texts.Length;
                            maxColumn = Math.Max(maxColumn, counts[size]);
                        }
                        else
                        {
                            texts = rowTexts[i].Split(column_delimiters, options);
                            if (ignoreEmpty && texts.Length == 0)
                                continue;
                            maxColumn = Math.Max(maxColumn, texts.Length);
                        }

                        strings[size] = texts;
                        size++;
                    }
                    // Every row vanished under ignore-empty, which gives #CALC!.
                    if (size == 0)
                    {
                        context.Error = CalcError.Calc;
                        return;
                    }

                    // Items are stored row-major, row i starting at i * maxColumn, and shorter
                    // rows are filled with the pad. For example, "a,b;c" split on "," and ";"
                    // gives {a,b; c,#N/A}.
                    resultValue = result.CreateValuesArray(size, maxColumn);
                    var items = resultValue._items;
                    for (int i = 0; i < size; ++i)
                    {
                        int pos = i * maxColumn;
                        var texts = strings[i];
                        int count_column = matchMode ? counts[i] : texts.Length;
                        int index = 0;
                        for (; index < count_column; ++index)
                        {
                            items[pos].SetValue(texts[index]);
                            pos++;
                        }
                        if (index < maxColumn)
                            ArrayHelper.Fill(items, pad, pos, maxColumn - index);
                    }
                }
            }

            result.SetValue(resultValue);
        }

        /// <summary>
        /// Converts a delimiter argument into a string array, or returns null for an empty argument
        /// or after an error is set. emptyAsError makes empty text or empty cells fail with
        /// #VALUE!.
        /// </summary>
        internal static string[] GetDelimiters(EvaluationContext context, Value value, bool emptyAsError)
        {
            string text;
            switch (value._valueType)
            {
                default:
                    text = value.GetText(context, true);
                    // If the conversion to text set an error, null is returned and the error stays
                    // on the context.
                    if (context._calcError != CalcError.None)
                        return null;
                    break;
                case ValueType.Empty:
                    return null;
                case ValueType.Text:
                    text = value._text;
                    if (emptyAsError && string.IsNullOrEmpty(text))
                    {
                        context.Error = CalcError.Value;
                        return null;
                    }
                    break;
                case ValueType.ValuesArray:
                    {
                        var array = value.GetValuesArray();
                        var count = array._rowCount * array._columnCount;
                        var result = new DynamicArray<string>(count);
                        var items = array._items;
                        for (int i = 0; i < count; ++i)
                        {
                            text = items[i].GetText(context);
                            result.Add(text);
                        }
                        // Returns null when the array had no items or when any item conversion set
                        // an error.
                        return result._size == 0 || context._calcError != CalcError.None ? null : result.ToArray();
                    }
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    {
                        var range = value.GetReference();
                        var source = value.GetReferenceSource(context, 0);
                        var result = new DynamicArray<string>(range.RowCount * range.ColumnCount);
                        CellValue cell = new CellValue();
                        // The loops go column by column, so a range A1:B2 yields A1, A2, B1, B2 in
                        // that order.
                        for (int col = range.Column, col2 = range.Column2; col <= col2; ++col)
                        {
                            for (int row = range.Row, row2 = range.Row2; row <= row2; ++row)
                            {
                                source.GetValue(context, row, col, ref cell);
                                switch(cell._valueType)
                                {
                                    // An empty cell, or an empty text cell that jumps here, fails
                                    // with #VALUE! when emptyAsError is set; otherwise it
                                    // contributes an empty string.
                                    case ValueType.Empty:
                                        if(emptyAsError)
                                        {
                                            context.Error = CalcError.Value;
                                            return null;
                                        }
                                        text = "";
                                        break;
                                    case ValueType.Text:
                                        text = cell._text;
                                        if(emptyAsError && string.IsNullOrEmpty(text))
                                            goto case ValueType.Empty;
                                        break;
                                    default:
                                        text = cell.GetText(context);
                                        break;
                                }

                                result.Add(text);
                            }
                        }
                        return result._size == 0 || context._calcError != CalcError.None ? null : result.ToArray();
                    }
                case ValueType.Object:
                    // An object that wraps a text primitive gives one delimiter; any other object
                    // returns null without setting an error.
                    if(value._obj is IReadonlyPrimitiveValue o && o.ValueType == PrimitiveValueType.Text)
                        return new[] { o.GetText(null, true) };
                    return null;
                case ValueType.Error:
                    // The argument's own error is copied to the context, so it propagates as the
                    // function's result.
                    context.Error = value._error;
                    return null;
            }

            return new[] { text };
        }
    }
}
