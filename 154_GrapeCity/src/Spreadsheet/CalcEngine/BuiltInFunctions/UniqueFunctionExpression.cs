/*
 * Evaluates a UNIQUE-style spreadsheet function. The first argument is a source array or
 * reference, an optional second logical compares whole columns instead of rows, and an optional
 * third logical keeps only entries that occur exactly once. Both evaluation entry points share one
 * routine, which evaluates the arguments and then sends the source value to an array path or a
 * worksheet-reference path based on its value type. Those paths read cells and feed them to one of
 * two private accumulators: UniqueData for lists of single values, and UniqueArrayData for whole
 * rows or columns compared element by element. Each accumulator then writes the kept entries into
 * the result as an array. The two static GetUniqueByRows methods also have a remove-duplicates
 * mode, in which each cell is compared by its formatted text. In that mode the methods leave the
 * result untouched and instead return an IntervalBitmap of the rows that repeat an earlier row.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;

/// <summary>
/// Function expression whose first argument is the source data; the overrides below tell the
/// evaluator how each argument index must be evaluated.
/// </summary>
internal sealed class UniqueFunctionExpression : MultiArgumentsFunctionExpression
{
    public UniqueFunctionExpression(Function function, Expression[] args)
        : base(function, args)
    {
    }

    /// <summary>
    /// Returns true only for argument index 1; every other index, the source at index 0 included,
    /// gets false.
    /// </summary>
    internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex,
        int firstArgResultIndex)
    {
        return expressionIndex == 1;
    }

    /// <summary>
    /// Every argument except the source at index 0 reports true, so only the optional flags are
    /// wrapped.
    /// </summary>
    internal override bool ShouldWrapBySingleFunction(int expressionIndex)
    {
        return expressionIndex != 0;
    }

    /// <summary>
    /// Implicit intersection applies to the optional flag arguments only, so a range given there is
    /// reduced to one value while the source keeps its full shape.
    /// </summary>
    internal override bool IsAppliedImplicitIntersection(int expressionIndex)
    {
        return expressionIndex != 0;
    }

    /// <summary>
    /// The source argument is always evaluated as an array formula, so a range or array reaches
    /// EvaluateCoreInternal whole rather than reduced to one cell.
    /// </summary>
    internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
    {
        return expressionIndex == 0;
    }


    /// <summary>
    /// Rebuild evaluation goes through the same routine as normal evaluation; the flag only
    /// switches which evaluate method is called on each argument.
    /// </summary>
    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
        EvaluateCoreInternal(context, result, true);
    }

    /// <summary>
    /// The allowSpilling parameter is not passed on; the shared routine always evaluates the
    /// arguments with spilling allowed.
    /// </summary>
    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
        EvaluateCoreInternal(context, result, false);
    }

    /// <summary>
    /// The source argument is evaluated straight into result, so result first holds the input and
    /// is later overwritten with the unique entries. The two optional flags share a single
    /// temporary value, and each flag is read before that value is reused. The by_col flag is
    /// always evaluated before the once_only flag.
    /// </summary>
    private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
    {
        // default logical[by_col] is FALSE
        bool byCol = false;
        // default once_only is false
        bool occursOnce = false;
        // Local copy of the argument array so the loops below read a local instead of the field.
        var arguments = _arguments;
        int argLength = arguments.Length;

        // The rebuild path mirrors the branch below, but it calls EvaluateRebuild on each argument
        // instead of EvaluateCore.
        if (rebuild)
        {
            arguments[0].EvaluateRebuild(context, result);
            if (argLength > 1)
            {
                // One temporary holds the by_col result and is then overwritten by the once_only
                // result, so a single allocation serves both flags.
                Value temp = context.AllocValue();
                arguments[1].EvaluateRebuild(context, temp);
                // byCol is taken from the temporary before it is reused for the next argument.
                byCol = temp.GetLogical(context, true);
                if (argLength > 2)
                {
                    arguments[2].EvaluateRebuild(context, temp);
                    occursOnce = temp.GetLogical(context, true);
                }

                // Pairs with the AllocValue call above, so the context's value allocations stay
                // balanced whether one or two flags were given.
                context.DeallocValue();
            }
        }
        else
        {
            arguments[0].EvaluateCore(context, result, true);
            if (argLength > 1)
            {
                Value temp = context.AllocValue();
                arguments[1].EvaluateCore(context, temp, true);

                byCol = temp.GetLogical(context, true);
                if (argLength > 2)
                {
                    arguments[2].EvaluateCore(context, temp, true);
                    occursOnce = temp.GetLogical(context, true);
                }

                context.DeallocValue();
            }
        }


        // Dispatch happens only when argument evaluation raised no calculation error; otherwise
        // the method returns and result stays as the arguments left it.
        if (context._calcError == 0)
            switch (result._valueType)
            {
                // An in-memory array, from an array literal or a computed expression, is processed
                // without touching worksheet storage.
                case ValueType.ValuesArray:
                    GetUniqueByArray(context, result, byCol, occursOnce);
                    return;
                // Single-area reference. The sheet comes from the reference's own source, or from
                // the context's sheet when that is null; an `as` cast that fails yields null,
                // which GetUniqueByReference turns into #REF!.
                case ValueType.Reference:
                case ValueType.MissingReference:
                    {
                        GetUniqueByReference(
                            (SpreadEvaluationContext)context,
                            (result._refSource ?? context._contextRefSource) as WorksheetBase, result, byCol,
                            occursOnce);
                        return;
                    }
                // A reference with several areas cannot be reduced and becomes #REF!. Any other
                // value type, such as a plain number, matches no case, so result is left as
                // evaluated.
                case ValueType.MultipleReference:
                case ValueType.MissingMultipleReference:
                    context.Error = CalcError.Ref;
                    break;
            }
    }

    /// <summary>
    /// Chooses the processing path from the shape of the referenced range, with bounds inclusive on
    /// both ends. A single column compared by columns, or a single row compared by rows, has only
    /// one entry, so the method returns and result keeps the source reference. A two-dimensional
    /// range is split into whole rows, or into whole columns when byColumn is set.
    /// </summary>
    private void GetUniqueByReference(SpreadEvaluationContext context, WorksheetBase worksheet, Value result,
        bool byColumn,
        bool occursOnce)
    {
        if (worksheet != null)
        {
            // Resolves result to the reference that can actually be read and takes its inclusive
            // row and column bounds.
            var rref = result.GetAccessibleReference(context);
            int row = rref.Row, row2 = rref.Row2,
                col = rref.Column, col2 = rref.Column2;


            // Single Column
            if (col == col2)
            {
                if (byColumn)
                {
                    return;
                }

                // Single column compared by rows: each cell is one entry, so the column-reader
                // overload is used with removeDuplicates false, which builds the result.
                GetUniqueByRows(context, worksheet, col, row, row2, occursOnce, false, result);
                return;
            }

            // Single Row
            if (row == row2)
            {
                if (byColumn)
                    GetUniqueByColumns(worksheet, row, col, col2, occursOnce, result);

                return;
            }


            if (byColumn)
            {
                // Rectangular range compared by columns: each column of the range becomes one
                // entry.
                GetUniqueByColumns(context, worksheet, row, col, row2, col2, occursOnce, result);
                return;
            }

            // Rectangular range compared by rows: each row becomes one entry, compared across all
            // its columns.
            GetUniqueByRows(context, worksheet, row, col, row2, col2, occursOnce, false, result);
            return;
        }

        // Reached only when the sheet could not be resolved to a WorksheetBase.
        context.Error = CalcError.Ref;
    }

    /// <summary>
    /// Scans one column block by block; each block holds a run of cells that share one storage
    /// type. When removeDuplicates is false, cell values are fed to a UniqueData and the result
    /// array is built, and the returned bitmap is null. When removeDuplicates is true, each cell is
    /// reduced to a key, usually its text from the cell formatter, paired with the number for
    /// numeric cells. Every row whose key was already seen is set in the returned bitmap, and
    /// result is left alone.
    /// </summary>
    internal static IntervalBitmap GetUniqueByRows(SpreadEvaluationContext context, WorksheetBase worksheet,
        int column,
        int row, int row2, bool occursOnce, bool removeDuplicates, Value result)
    {
        // Brings the formula cells in the column up to date before their cached values are read
        // below.
        worksheet._dataStorage.EnsureCalculated(context, row, column, row2, column,
            context._enableSpilledArray, false, true);

        var uniques = new UniqueData(worksheet, occursOnce, removeDuplicates);
        // The reader is a struct that Init prepares in place; Init returns the column's data, and
        // null means nothing is stored in that column.
        var reader = default(ColumnDataJumper);
        var colData = reader.Init(worksheet, column, column, row, row2, false, true);


        // With no stored data the whole range is blank, so a single blank entry is added. A second
        // AddEmpty marks blank as repeated when occursOnce is set. Example: rows 1 to 5 empty with
        // occursOnce gives _blank 1 and then 2, GenerateResult drops the blank, and the result is
        // #VALUE!.
        if (colData == null)
        {
            uniques.AddEmpty(); //AddEmptyRow
            if (occursOnce &&
                row != row2) //Add Second Row To Empty
                uniques.AddEmpty();
        }
        else
        {
            // A fresh GUID text serves as the key for empty cells in remove-duplicates mode. All
            // empty rows then share one string key, so the first empty row is kept and later ones
            // are marked. Random text of this form is unlikely to match any real cell text.
            string emptyStringReplacement = System.Guid.NewGuid().ToString();

            // Each block covers rows RowIndex through RowIndex2; its values sit in the typed array
            // from ArrayIndex for Length items.
            while (reader.MoveNextBlock())
                switch (reader.DataType)
                {
                    case ColumnData.DataType.Empty:
                        if (removeDuplicates)
                        {
                            // Each empty row is added on its own, with its row number, so repeated
                            // empty rows can be marked in the bitmap.
                            for (int r = reader.RowIndex; r <= reader.RowIndex2; r++) uniques.Add(emptyStringReplacement, r);
                        }
                        else
                        {
                            // Outside remove mode, each empty block adds blank once. A second call
                            // when the block spans more than one row marks blank as repeated for
                            // occursOnce. Two separate one-row empty blocks also reach the
                            // repeated state, through two calls.
                            uniques.AddEmpty(); //AddEmptyRow
                            if (occursOnce &&
                                reader.Length > 1) //Add Second Row To Empty
                                uniques.AddEmpty();
                        }


                        break;
                    case ColumnData.DataType.Object:
                        // Object cells are compared by their formatted text in remove mode and by
                        // ToString text otherwise, so they share the string lookup with text
                        // cells.
                        var objs = reader.GetObjectArray();
                        if (removeDuplicates)
                        {
                            // The cast to Worksheet gives access to per-cell formatters; a
                            // WorksheetBase of another type makes this cast throw
                            // InvalidCastException.
                            var ws = (Worksheet)worksheet;
                            // i walks the block's slice of the typed array while r walks the
                            // matching sheet rows in step, so each value is formatted with its own
                            // cell's formatter.
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                // The formatter is fetched per cell because number formats can
                                // differ row by row; Format with 0 returns the displayed text used
                                // as the key.
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format(objs[i], 0).Text;
                                uniques.Add(val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length) uniques.Add(objs[i++].ToString());
                        }


                        break;
                    case ColumnData.DataType.Boolean:
                        // Booleans are stored as bytes; only the byte value 255 is read as true,
                        // and any other byte as false.
                        var bools = reader.GetByteArray();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format(bools[i] == 255, 0).Text;
                                uniques.Add(val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length) uniques.Add(bools[i++] == 255);
                        }


                        break;
                    case ColumnData.DataType.Error:
                        // Error cells are stored as byte codes. In remove mode they are keyed by
                        // their formatted text through the string lookup; otherwise they go to the
                        // error bitmask by code.
                        var errors = reader.GetByteArray();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format((CalcError)errors[i], 0).Text;
                                uniques.Add(val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length)
                                uniques.Add((CalcError)errors[i++]);
                        }


                        break;
                    case ColumnData.DataType.SByte:
                        // Numeric blocks in remove mode are keyed by the pair of number and
                        // displayed text, so the same number shown in two different formats counts
                        // as two keys. Outside remove mode the value is widened to double and
                        // compared by number only.
                        var sbytes = reader.GetSByteArray();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format(sbytes[i], 0).Text;
                                uniques.Add(sbytes[i], val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length) uniques.Add(sbytes[i++]);
                        }


                        break;
                    case ColumnData.DataType.Byte:
                        // Unsigned bytes follow the same numeric pattern as the signed block
                        // above.
                        var bytes = reader.GetByteArray();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format(bytes[i], 0).Text;
                                uniques.Add(bytes[i], val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length) uniques.Add(bytes[i++]);
                        }


                        break;
                    case ColumnData.DataType.Int16:
                        // Int16 values follow the same numeric pattern; the value is widened to
                        // double for both the key and the comparison.
                        var shorts = reader.GetInt16Array();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format(shorts[i], 0).Text;
                                uniques.Add(shorts[i], val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length) uniques.Add(shorts[i++]);
                        }


                        break;
                    case ColumnData.DataType.UInt16:
                        // UInt16 values follow the same numeric pattern as the other integer
                        // blocks.
                        var ushorts = reader.GetUInt16Array();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format(ushorts[i], 0).Text;
                                uniques.Add(ushorts[i], val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length) uniques.Add(ushorts[i++]);
                        }


                        break;
                    case ColumnData.DataType.Int32:
                        // Int32 values follow the same numeric pattern; the number and its
                        // formatted text form the remove-mode key.
                        var ints = reader.GetInt32Array();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format(ints[i], 0).Text;
                                uniques.Add(ints[i], val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length) uniques.Add(ints[i++]);
                        }


                        break;
                    case ColumnData.DataType.UInt32:
                        // UInt32 values follow the same numeric pattern as the other integer
                        // blocks.
                        var uints = reader.GetUInt32Array();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format(uints[i], 0).Text;
                                uniques.Add(uints[i], val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length)
                                uniques.Add(uints[i++]);
                        }


                        break;
                    case ColumnData.DataType.Single:
                        // Single values are cast to double before formatting and keying, so they
                        // match double keys from other blocks that hold the same widened value.
                        var floats = reader.GetFloatArray();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format((double)floats[i], 0).Text;
                                uniques.Add((double)floats[i], val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length) uniques.Add(floats[i++]);
                        }


                        break;
                    case ColumnData.DataType.Double:
                        // Double values are used as they are, both for the tuple key and for the
                        // numeric lookup.
                        var doubles = reader.GetDoubleArray();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format(doubles[i], 0).Text;
                                uniques.Add(doubles[i], val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length) uniques.Add(doubles[i++]);
                        }


                        break;
                    case ColumnData.DataType.Int64:
                        // Int64 values are widened to double for the key and the comparison, like
                        // the smaller integer types.
                        var longs = reader.GetInt64Array();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format(longs[i], 0).Text;
                                uniques.Add(longs[i], val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length)
                                uniques.Add(longs[i++]);
                        }


                        break;
                    case ColumnData.DataType.UInt64:
                        // UInt64 values follow the same numeric pattern; the remove-mode key also
                        // carries the formatted text.
                        var ulongs = reader.GetUInt64Array();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format(ulongs[i], 0).Text;
                                uniques.Add(ulongs[i], val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length)
                                uniques.Add(ulongs[i++]); //possible precision loss
                        }


                        break;
                    case ColumnData.DataType.Decimal:
                        // Decimals are formatted from the decimal value but keyed and compared as
                        // double in both modes.
                        var decimals = reader.GetDecimalArray();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                string val = formatter.Format(decimals[i], 0).Text;
                                uniques.Add((double)decimals[i], val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length)
                                uniques.Add((double)decimals[i++]);
                        }


                        break;

                    case ColumnData.DataType.TimeSpan:
                        // TimeSpan cells are stored as tick counts in an Int64 array, which reuses
                        // the longs variable. Each count is rebuilt into a TimeSpan and converted
                        // to a sheet number, so durations compare like other numbers.
                        longs = reader.GetInt64Array();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                var timeSpan = new TimeSpan(longs[i]);
                                string val = formatter.Format(timeSpan, 0).Text;
                                uniques.Add(CalcHelper.ToNumber(timeSpan), val, r);

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length)
                                uniques.Add(CalcHelper.ToNumber(new TimeSpan(longs[i++])));
                        }


                        break;
                    case ColumnData.DataType.DateTime:
                        // DateTime cells are stored in DateTime.ToBinary form. The workbook's 1904
                        // date setting and the column's compatibility flag are passed to ToNumber,
                        // so equal dates map to the same sheet number.
                        bool date1904 = reader.ColumnData._worksheet._workbook._date1904;
                        var excelCompat = colData.ExcelDateTimeCompatible;
                        longs = reader.GetInt64Array();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                var dateTime = DateTime.FromBinary(longs[i]);
                                string val = formatter.Format(dateTime, 0).Text;
                                uniques.Add(CalcHelper.ToNumber(dateTime,
                                        date1904, excelCompat),
                                    val, r);
                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length)
                                uniques.Add(CalcHelper.ToNumber(DateTime.FromBinary(longs[i++]),
                                    date1904,
                                    excelCompat));
                        }

                        break;
                    case ColumnData.DataType.Char:
                        // Char cells are stored in an Int16 array. Each one is cast back to char
                        // and compared as a one-character string; remove mode uses that character
                        // directly, without a formatter.
                        shorts = reader.GetInt16Array();
                        if (removeDuplicates)
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                uniques.Add(((char)shorts[i]).ToString(), r);
                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length)
                                uniques.Add(((char)shorts[i++]).ToString());
                        }

                        break;
                    case ColumnData.DataType.String:
                        // String cells hold indexes into the workbook's shared string tables. A
                        // negative index is the bitwise complement of an index into the rich-text
                        // table, and only the plain Text of a rich-text entry is compared.
                        var sharedStrings = reader.ColumnData._worksheet._workbook._sharedStrings;
                        var stringStorage = sharedStrings._stringStorage;
                        var richTextStorage = sharedStrings._richTextStorage;
                        ints = reader.GetInt32Array();
                        if (removeDuplicates)
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            while (i != length)
                            {
                                int idx = ints[i];
                                // Example: idx -3 gives ~(-3) = 2, which reads rich-text entry 2;
                                // idx 3 reads plain string entry 3.
                                if (idx < 0)
                                {
                                    uniques.Add(richTextStorage._valueLookup[~idx].Text, r);
                                }
                                else
                                {
                                    uniques.Add(stringStorage._valueLookup[idx], r);
                                }

                                i++;
                                r++;
                            }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length)
                            {
                                int idx = ints[i];
                                if (idx < 0)
                                {
                                    uniques.Add(richTextStorage._valueLookup[~idx].Text);
                                }
                                else
                                {
                                    uniques.Add(stringStorage._valueLookup[idx]);
                                }

                                i++;
                            }
                        }


                        break;
                    case ColumnData.DataType.Formula:
                        // Formula cells are handled by their cached result type.
                        // Circular-reference detection is read once here and checked only in the
                        // non-remove branch.
                        bool detectingCircular = context._detectingCircularReferences;
                        var formulas = reader.GetFormulaDataArray();
                        if (removeDuplicates)
                        {
                            var ws = (Worksheet)worksheet;
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            int r = reader.RowIndex;

                            for (; i != length; i++, r++)
                                switch (formulas[i]._valueType)
                                {
                                    case FormulaData.ValueType.Zero:
                                        uniques.Add(0, r);
                                        break;
                                    // Numeric formula results are keyed by value and formatted
                                    // text, like the stored number blocks above.
                                    case FormulaData.ValueType.Number:
                                        {
                                            IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                            string val = formatter.Format(formulas[i].Value, 0).Text;
                                            uniques.Add(formulas[i].Value, val, r);
                                            break;
                                        }
                                    case FormulaData.ValueType.Logical:
                                        uniques.Add(formulas[i].Boolean, r);
                                        break;
                                    case FormulaData.ValueType.Error:
                                        // In this branch a formula error is keyed by its error
                                        // code, not by formatted text as stored error cells are.
                                        uniques.Add(formulas[i].Error, r);
                                        break;
                                    case FormulaData.ValueType.Text:
                                        uniques.Add(formulas[i].TextValue, r);
                                        break;
                                    // Formula dates use the context's 1904 and compatibility
                                    // settings rather than the column's.
                                    case FormulaData.ValueType.Date:
                                        {
                                            IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                            string val = formatter.Format(formulas[i].Date, 0).Text;
                                            uniques.Add(
                                                CalcHelper.ToNumber(formulas[i].Date, context._date1904,
                                                    context.ExcelDateTimeCompatible), val, r);
                                            break;
                                        }
                                    case FormulaData.ValueType.TimeSpan:
                                        {
                                            IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                            string val = formatter.Format(formulas[i].TimeSpan, 0).Text;
                                            uniques.Add(
                                                CalcHelper.ToNumber(formulas[i].TimeSpan), val, r);
                                            break;
                                        }
                                    // Only the first value of a spilled array is used. When that
                                    // value is a reference, #REF! is recorded for the row instead.
                                    case FormulaData.ValueType.SpilledArray:
                                        {
                                            var arrayRef = formulas[i].ArrayReference;
                                            if (arrayRef.FirstValue._valueType == ValueType.Reference)
                                            {
                                                uniques.Add(CalcError.Ref, r);
                                                break;
                                            }

                                            IFormatter formatter = ws.GetCellFormatter(r, colData.ColumnIndex);
                                            string val = formatter.Format(arrayRef.FirstValue.Box(), 0).Text;
                                            uniques.Add(ref arrayRef.FirstValue,
                                                val, r);
                                            break;
                                        }
                                    // A formula whose spill failed is recorded as #SPILL! for the
                                    // row.
                                    case FormulaData.ValueType.SpilledArrayError:
                                        uniques.Add(CalcError.Spill, r);
                                        break;
                                }
                        }
                        else
                        {
                            int i = reader.ArrayIndex, length = i + reader.Length;
                            while (i != length)
                            {
                                // A formula flagged as circular stops the scan at once. result is
                                // reset, the context is told a circular reference was found, and
                                // null is returned without building a result.
                                if (detectingCircular &&
                                    (formulas[i]._flags & FormulaData.FormulaDataFlags.CircularReference) != 0)
                                {
                                    result.Reset();
                                    context._circularDetected = true;
                                    return null;
                                }

                                switch (formulas[i]._valueType)
                                {
                                    // Zero and Null formula results are both recorded as the
                                    // single blank entry.
                                    case FormulaData.ValueType.Zero:
                                    case FormulaData.ValueType.Null:
                                        uniques.AddEmpty();
                                        break;
                                    case FormulaData.ValueType.Number:
                                        uniques.Add(formulas[i].Value);
                                        break;
                                    case FormulaData.ValueType.Logical:
                                        uniques.Add(formulas[i].Boolean);
                                        break;
                                    case FormulaData.ValueType.Error:
                                        uniques.Add(formulas[i].Error);
                                        break;
                                    case FormulaData.ValueType.Text:
                                        uniques.Add(formulas[i].TextValue);
                                        break;
                                    // An empty-text result is added as the text "", which is a
                                    // separate entry from blank.
                                    case FormulaData.ValueType.EmptyText:
                                        uniques.Add("");
                                        break;
                                    case FormulaData.ValueType.Date:
                                        uniques.Add(CalcHelper.ToNumber(formulas[i].Date, context._date1904,
                                            context.ExcelDateTimeCompatible));
                                        break;
                                    case FormulaData.ValueType.TimeSpan:
                                        uniques.Add(CalcHelper.ToNumber(formulas[i].TimeSpan));
                                        break;
                                    case FormulaData.ValueType.SpilledArray:
                                        // The first value of the spilled array goes through the
                                        // CellValue overload, which sends it to the lookup for its
                                        // type.
                                        var arrayRef = formulas[i].ArrayReference;
                                        if (arrayRef.FirstValue._valueType == ValueType.Reference)
                                        {
                                            uniques.Add(CalcError.Ref);
                                            break;
                                        }

                                        uniques.Add(ref arrayRef.FirstValue);
                                        break;
                                    case FormulaData.ValueType.SpilledArrayError:
                                        uniques.Add(CalcError.Spill);
                                        break;
                                    // Any other result type sets #VALUE! on the context, but the
                                    // loop carries on with the remaining cells.
                                    default:
                                        context.Error = CalcError.InvalidValue;
                                        break;
                                }

                                i++;
                            }
                        }

                        break;
                }
        }

        // Only the non-remove mode builds an array into result; remove-mode callers use the
        // returned bitmap instead.
        if (!removeDuplicates)
            uniques.GenerateResult(context, result);

        // null unless removeDuplicates was set, because UniqueData creates the bitmap only in that
        // mode.
        return uniques._duplicatedBitmap;
    }

    /// <summary>
    /// Treats each sheet row of the rectangle as one entry and compares it with every row kept so
    /// far. columnsData, when given, limits the comparison to those offsets within the row. In
    /// remove mode each cell is first turned into its formatted text, duplicate rows are set in the
    /// returned bitmap, and result is left alone.
    /// </summary>
    internal static IntervalBitmap GetUniqueByRows(SpreadEvaluationContext context, WorksheetBase worksheet,
        int row,
        int column, int row2, int column2, bool occursOnce, bool removeDuplicates, Value result, int[] columnsData = null)
    {
        var storage = worksheet._dataStorage;
        storage.EnsureCalculated(context, row, column, row2, column2, context._enableSpilledArray, false, true);

        // Entries are rows, so each buffer holds one row across the full width of the range.
        int width = column2 - column + 1;
        // The count array is sized to the number of rows, the most entries that can be kept.
        var dynamicArray = new UniqueArrayData(row2 - row + 1, occursOnce, columnsData, removeDuplicates);
        // The same buffer is refilled while rows turn out to be duplicates. A new buffer is
        // allocated only when Add keeps the current one, because the accumulator stores the array
        // itself.
        var buffer = new CellValue[width];
        bool isBinding = storage.IsBindingData();

        if (removeDuplicates)
        {
            for (int i = row; i <= row2; i++)
            {
                // Fills the buffer with row i's values from column through column2.
                storage.GetSpilledValueRange(i, column, column2, buffer, 0, false);

                var ws = (Worksheet)worksheet;
                for (int j = 0; j < width; j++)
                {
                    IFormatter formatter = ws.GetCellFormatter(i, column + j);
                    
                    var value = buffer[j];
                    string val;
                    // Blank cells become null text and unhandled types become "", so blanks
                    // compare equal only to other blanks.
                    switch (value._valueType)
                    {
                        case ValueType.Blank:
                            val = null;
                        break;
                        case ValueType.Error:
                            val = formatter.Format(value._error, 0).Text;
                        break;
                        case ValueType.Boolean:
                           val = formatter.Format(value.Logical, 0).Text;
                           break;
                        case ValueType.String:
                        val = formatter.Format(value._text, 0).Text;
                        break;
                        case ValueType.Number:
                        val = formatter.Format(value._number, 0).Text;
                        break;
                        case ValueType.Date:
                        val = formatter.Format(value._date, 0).Text;
                        break;
                        case ValueType.TimeSpan:
                        val = formatter.Format(value._timeSpan, 0).Text;
                        break;
                        case ValueType.Object:
                        case ValueType.SharedObject:
                            val = formatter.Format(value.Object, 0).Text;
                        break;
                        default:
                            val = "";
                        break;
                    
                    }
                    // Every cell is overwritten as a String holding its formatted text, so the row
                    // comparison is on displayed text rather than on raw values.
                    buffer[j]._valueType = ValueType.String;
                    buffer[j]._text = val;
                }

                // The row overload sets row i in the bitmap when the row matches an earlier one.
                if (dynamicArray.Add(buffer, i))
                    buffer = new CellValue[width];
            }
        }
        else
        {
            for (int i = row; i <= row2; i++)
            {
                storage.GetSpilledValueRange(i, column, column2, buffer, 0, true);

                // Outside remove mode rows are compared by their values as read from storage.
                if (dynamicArray.Add(buffer))
                    buffer = new CellValue[width];
            }

            // The result is built with the workbook set's calculation-engine context, not with the
            // context passed in.
            dynamicArray.GenerateResult(worksheet._workbookSet._calcEngine._evaluationContext, result);
        }
        

        return dynamicArray._duplicatedBitmap;
    }

    /// <summary>
    /// Treats each sheet column of the rectangle as one entry of height row2 - row + 1 and compares
    /// it with the columns kept so far; the kept columns are laid out side by side in the result.
    /// </summary>
    private void GetUniqueByColumns(SpreadEvaluationContext context, WorksheetBase worksheet, int row, int column,
        int row2,
        int column2, bool occursOnce, Value result)
    {
        var storage = worksheet._dataStorage;
        storage.EnsureCalculated(context, row, column, row2, column2, context._enableSpilledArray, false, true);


        int width = row2 - row + 1;
        // The count array is sized to the number of columns; there is no remove mode here, so no
        // bitmap is created.
        var dynamicArray = new UniqueArrayData(column2 - column + 1, occursOnce, false);
        var buffer = new CellValue[width];
        bool isBinding = storage.IsBindingData();

        for (int i = column; i <= column2; i++)
        {
            // Column data comes from the data-binding source when storage is bound, and from the
            // storage indexer otherwise.
            ColumnData colData = isBinding
                ? storage.GetDataBindingColumnData(i, row, row2, false, null, false)
                : storage[i];
            if (colData == null)
            {
                // A column with no data reads as all blanks; the buffer is reset because a reused
                // buffer can still hold the previous column's values.
                for (int j = 0; j < buffer.Length; j++)
                    buffer[j].Reset();
            }
            else
            {
                colData.GetSpilledValueRange(context, row, row2, buffer, true);
            }

            // The buffer is replaced only when the column was kept, because the accumulator holds
            // the array itself.
            if (dynamicArray.Add(buffer))
                buffer = new CellValue[width];
        }

        // byRows false makes each kept entry a column of the output.
        dynamicArray.GenerateResult(worksheet._workbookSet._calcEngine._evaluationContext, result, false);
    }

    /// <summary>
    /// Handles a one-row range compared by columns, where each cell is an entry. The cells are read
    /// one by one from storage and the output is laid out as a single row.
    /// </summary>
    private void GetUniqueByColumns(WorksheetBase worksheet, int row, int column, int column2, bool occursOnce,
        Value result)
    {
        var context = worksheet._workbookSet._calcEngine._evaluationContext;
        WorksheetDataStorage storage = worksheet._dataStorage;
        storage.EnsureCalculated(context, row, column, row, column2, context._enableSpilledArray, false, true);

        // One CellValue is reused for every cell; this is possible because the value-based Add
        // overloads copy what they keep into new CellValue instances.
        var buffer = default(CellValue);
        var uniques = new UniqueData(worksheet, occursOnce);
        for (int i = column; i <= column2; i++)
        {
            buffer.SetValue(storage.GetValue(row, i));
            uniques.Add(ref buffer);
        }

        uniques.GenerateResult(context, result, false);
    }

    /// <summary>
    /// Mirrors the reference path for in-memory arrays. Because columnCount is tested first, a 1x1
    /// array takes the single-column branch. A single column compared by columns, or a single row
    /// compared by rows, returns with result still holding the source array.
    /// </summary>
    private void GetUniqueByArray(EvaluationContext context, Value result, bool byColumn,
        bool occursOnce = false)
    {
        ArrayConstants arrayConstants = result.GetValuesArray();
        int columnCount = arrayConstants._columnCount;
        int rowCount = arrayConstants._rowCount;

        if (columnCount == 1)
        {
            if (byColumn)
                return;

            // The context's own sheet is passed here, so UniqueData.Add(ref CellValue) can read
            // the date settings for array date elements.
            var unique = new UniqueData(context._contextRefSource as WorksheetBase, occursOnce);
            // Elements are read straight from the array's item storage, covering Length elements
            // in all.
            var cells = arrayConstants.GetArrayItems();
            // ByRow
            for (int i = 0, length = arrayConstants.Length; i < length; i++)
                unique.Add(ref cells[i]);

            unique.GenerateResult(context, result);
        }
        else if (rowCount == 1)
        {
            // Single row compared by columns: each element is one entry, and the result is laid
            // out as a row.
            if (byColumn)
            {
                var unique = new UniqueData(context._contextRefSource as WorksheetBase, occursOnce);
                var cells = arrayConstants.GetArrayItems();
                for (int i = 0, length = arrayConstants.Length; i < length; i++)
                    unique.Add(ref cells[i]);

                unique.GenerateResult(context, result, false);
            }
        }
        else
        {
            if (byColumn)
            {
                // Two-dimensional array compared by columns: each column is copied into a buffer
                // of rowCount items and compared whole.
                var dynamicArray = new UniqueArrayData(columnCount, occursOnce);
                var buffer = new CellValue[rowCount];

                for (int i = 0; i < columnCount; i++)
                {
                    arrayConstants.GetColumnItems(i, buffer);
                    if (dynamicArray.Add(buffer))
                        buffer = new CellValue[rowCount];
                }

                dynamicArray.GenerateResult(context, result, false);
            }
            else
            {
                // Two-dimensional array compared by rows: each row is copied into a buffer of
                // columnCount items.
                var dynamicArray = new UniqueArrayData(rowCount, occursOnce);
                var buffer = new CellValue[columnCount];

                for (int i = 0; i < rowCount; i++)
                {
                    arrayConstants.GetRowItems(i, buffer);
                    if (dynamicArray.Add(buffer))
                        buffer = new CellValue[columnCount];
                }

                dynamicArray.GenerateResult(context, result);
            }
        }
    }


    /// <summary>
    /// Keeps the first occurrence of each distinct row or column in input order, with a count for
    /// each kept entry. Every new entry is compared against all entries kept so far, so the work
    /// grows with the number of entries times the number of kept entries.
    /// </summary>
    private struct UniqueArrayData
    {
        /// <summary>
        /// Rows that repeat an earlier entry; this field is null unless the struct was built for
        /// remove mode.
        /// </summary>
        internal IntervalBitmap _duplicatedBitmap;
        /// <summary>
        /// Occurrence count for each kept entry, by kept position; no more entries than
        /// entriesLength can ever be kept.
        /// </summary>
        private int[] _counts;
        private DynamicArray<CellValue[]> _uniqueValues;
        private bool _occursOnce;
        /// <summary>
        /// Offsets to compare within each entry; null means every position is compared.
        /// </summary>
        private int[] _columnsCheck;

        public UniqueArrayData(int entriesLength, bool occursOnce, bool removeDuplicates = false) : this(entriesLength, occursOnce, null, removeDuplicates)
        {
        }
        
        /// <summary>
        /// entriesLength must be at least the number of entries that will be added, because _counts
        /// is indexed by kept position.
        /// </summary>
        public UniqueArrayData(int entriesLength, bool occursOnce, int[] columnsData, bool removeDuplicates = false)
        {
            _counts = new int[entriesLength];
            _uniqueValues = new DynamicArray<CellValue[]>(0);
            _occursOnce = occursOnce;
            _duplicatedBitmap = removeDuplicates? new IntervalBitmap() : null;
            _columnsCheck = columnsData;
        }

        /// <summary>
        /// Returns true when the array was kept as a new entry; the caller must then stop reusing
        /// it. Returns false when it matched a kept entry, whose count goes up. Example: entries A,
        /// B, A give kept [A, B], counts [2, 1], and the third call returns false.
        /// </summary>
        public bool Add(CellValue[] array)
        {
            int length = _uniqueValues._size;
            if (length == 0)
            {
                _uniqueValues.Add(array);
                _counts[0] = 1;
                return true;
            }

            var innerArray = _uniqueValues._innerArray;

            for (int i = 0; i != length; i++)
                if (AreEquals(array, innerArray[i]))
                {
                    _counts[i]++;
                    return false;
                }

            _uniqueValues.Add(array);
            _counts[length] = 1;
            return true;
        }

        /// <summary>
        /// Remove-mode variant: a duplicate also sets its row in the bitmap, so it needs the bitmap
        /// created by the removeDuplicates constructor.
        /// </summary>
        public bool Add(CellValue[] array, int row)
        {
            if (Add(array))
                return true;
            _duplicatedBitmap.Set(row);
            return false;
        }

        

        /// <summary>
        /// With a column list, only those offsets are compared. Example: offsets {0, 2} make (1, x,
        /// 3) and (1, y, 3) equal. Without a list, every position of array1 is compared; both
        /// arrays have the same length because they come from buffers of one width.
        /// </summary>
        private bool AreEquals(CellValue[] array1, CellValue[] array2)
        {
            int[] columnsToCheck = _columnsCheck;
            if (columnsToCheck != null)
            {
                    int length = columnsToCheck.Length;
                    for (int j = 0; j < length; j++)
                    {
                        int idx = columnsToCheck[j];
                        if (!array1[idx].Equals(ref array2[idx])) 
                            return false;
                    }
                    return true;
            }
            
            for (int i = 0; i < array1.Length; i++)
                if (!array1[i].Equals(ref array2[i]))
                    return false;
            return true;
        }

        /// <summary>
        /// Under occursOnce, only entries whose count is exactly 1 remain. If no entries remain the
        /// error is #VALUE!; otherwise the kept entries are copied into a new array in result.
        /// </summary>
        internal void GenerateResult(EvaluationContext context, Value result, bool byRows = true)
        {
            var uniqueValues = _uniqueValues._innerArray;
            int length = _uniqueValues._size;
            if (_occursOnce)
            {
                var list = new DynamicArray<CellValue[]>(0);
                var counts = _counts;
                for (int i = 0; i != length; i++)
                    if(counts[i] == 1)
                        list.Add(uniqueValues[i]);
                uniqueValues = list._innerArray;
                length = list._size;
                
            }
            
            if (length == 0)
            {
                context.Error = CalcError.InvalidValue;
                return;
            }
            

            // Rows layout: entry k fills items k*columns through k*columns+columns-1. Example:
            // three kept rows of width 2 make a 3x2 array, and entry 1 occupies items 2 and 3.
            if (byRows)
            {
                int columns = uniqueValues[0].Length;
                var arrayConstants = result.CreateValuesArray(length, columns);
                var arrayItems = arrayConstants.GetArrayItems();
                int index = 0;
                var arrayIndex = 0;
                while (arrayIndex != length)
                {
                    Array.Copy(uniqueValues[arrayIndex], 0, arrayItems, index, columns);
                    arrayIndex++;
                    index += columns;
                }

                result.SetValue(arrayConstants);
            }
            else
            {
                // Columns layout: kept entry i becomes column i, and its j-th value is placed at
                // row j.
                int rows = uniqueValues[0].Length;
                var arrayConstants = result.CreateValuesArray(rows, length);
                for (int i = 0; i != length; i++)
                {
                    CellValue[] resultRow = uniqueValues[i];
                    for (int j = 0; j != rows; j++)
                        arrayConstants.SetArrayItem(j, i, ref resultRow[j]);
                }


                result.SetValue(arrayConstants);
            }
        }
    }

    /// <summary>
    /// Collects distinct single values in first-seen order. Each value type has its own lookup: a
    /// dictionary for numbers, a case-insensitive dictionary for strings, a bitmask for errors, two
    /// counters for booleans and a flag for blank. Markers record 1 for seen once and 2 for seen
    /// again. The row-taking overloads serve remove mode: they only record keys and mark repeats in
    /// the bitmap, and they never add to _spilledArray.
    /// </summary>
    private struct UniqueData
    {
        private const int TRUE_FIRST = 1;
        private const int FALSE_FIRST = 2;


        /// <summary>
        /// Rows whose key was seen before; created only in remove mode.
        /// </summary>
        internal IntervalBitmap _duplicatedBitmap;
        private WorksheetBase _worksheet;

        /// <summary>
        /// Maps each number to 1, or to 2 once it has been seen again under occursOnce.
        /// </summary>
        private Dictionary<double, byte> _numericLookup;
        /// <summary>
        /// Remove-mode keys pairing a number with its displayed text.
        /// </summary>
        private Dictionary<TupleCore<double,string>, byte> _numericLookupForRemoveDuplicates;
        /// <summary>
        /// Uses current-culture, case-insensitive comparison, so "abc" and "ABC" are one entry and
        /// the first casing is the one kept.
        /// </summary>
        private Dictionary<string, byte> _stringLookup;
        /// <summary>
        /// Distinct values in the order first seen; GenerateResult builds the output from this
        /// list.
        /// </summary>
        private DynamicArray<CellValue> _spilledArray;
        /// <summary>
        /// One bit per error code: code c sets bit 1 &lt;&lt; c.
        /// </summary>
        private int _errorLookup;
        private byte trueCount, falseCount;
        /// <summary>
        /// Per-code markers for errors, used only when occursOnce is set.
        /// </summary>
        private int[] _errorCounts;
        private bool _occursOnce;
        /// <summary>
        /// 0 when no blank has been seen, 1 after the first blank, 2 once a repeat is seen under
        /// occursOnce.
        /// </summary>
        private byte _blank;

        public UniqueData(WorksheetBase worksheet, bool occursOnce, bool removeDuplicates = false)
        {
            _worksheet = worksheet;
            _occursOnce = occursOnce;
            _numericLookup = new Dictionary<double, byte>();
            _numericLookupForRemoveDuplicates = new Dictionary<TupleCore<double, string>, byte>();
            _stringLookup = new Dictionary<string, byte>(StringComparer.CurrentCultureIgnoreCase);
            _spilledArray = new DynamicArray<CellValue>(0);
            _errorLookup = 0;
            _errorCounts = occursOnce ? new int[14] : null;
            _blank = falseCount = trueCount = 0;
            _duplicatedBitmap = removeDuplicates ? new IntervalBitmap() : null;
        }

        /// <summary>
        /// Only the first blank is stored; later calls just mark the repeat, and only when
        /// occursOnce is set.
        /// </summary>
        public void AddEmpty()
        {
            if (_blank != 0)
            {
                if (_occursOnce)
                    _blank = 2;
                return;
            }
            _blank = 1;
            _spilledArray.Add(default);
        }
        
        /// <summary>
        /// Example: adding 5 twice with occursOnce moves its marker from 1 to 2, so GenerateResult
        /// drops it; without occursOnce the marker stays 1 and 5 is kept once.
        /// </summary>
        public void Add(double val)
        {
            byte timesOccurs;
            if (_numericLookup.TryGetValue(val, out timesOccurs))
            {
                if (_occursOnce && timesOccurs == TRUE_FIRST)
                    _numericLookup[val] = FALSE_FIRST;
                return;
            }

            _numericLookup.Add(val, TRUE_FIRST);
            _spilledArray.Add(new CellValue(val));
        }
        
        /// <summary>
        /// Remove-mode numeric key: a repeat of the same number and text pair sets the row; a new
        /// pair is only recorded.
        /// </summary>
        public void Add(double val, string txt, int row)
        {
            var tuple = new TupleCore<double, string>(val, txt);
            if (_numericLookupForRemoveDuplicates.ContainsKey(tuple))
            {
                _duplicatedBitmap.Set(row);
                return;
            }
            _numericLookupForRemoveDuplicates.Add(tuple, TRUE_FIRST);
        }

        public void Add(string text)
        {
            byte timesOccurs;
            if (_stringLookup.TryGetValue(text, out timesOccurs))
            {
                if (_occursOnce && timesOccurs == TRUE_FIRST)
                    _stringLookup[text] = FALSE_FIRST;
                return;
            }

            _stringLookup.Add(text, TRUE_FIRST);
            _spilledArray.Add(new CellValue(text));
        }

        /// <summary>
        /// Remove-mode string key, compared by the same case-insensitive rules as the value path.
        /// </summary>
        public void Add(string text, int row)
        {
            if (_stringLookup.ContainsKey(text))
            {
                _duplicatedBitmap.Set(row);
                return;
            }

            _stringLookup.Add(text, TRUE_FIRST);
        }

        /// <summary>
        /// Errors are tracked by bit position. Example: code 3 tests bit 8; a second #-error with
        /// the same code sets marker 2 when occursOnce is set.
        /// </summary>
        public void Add(CalcError calcError)
        {
            int errorIndex = (byte)calcError;
            int errorBit = 1 << errorIndex;
            if ((_errorLookup & errorBit) != 0)
            {
                if (_occursOnce)
                    _errorCounts[errorIndex] = FALSE_FIRST;
                return;
            }

            _errorLookup |= errorBit;
            _spilledArray.Add(new CellValue(calcError));

            if (_occursOnce) 
                _errorCounts[errorIndex] = TRUE_FIRST;
        }
        
        public void Add(CalcError calcError, int row)
        {
            int errorIndex = (byte)calcError;
            int errorBit = 1 << errorIndex;
            if ((_errorLookup & errorBit) != 0)
            {
                _duplicatedBitmap.Set(row);
                return;
            }

            _errorLookup |= errorBit;
        }

        /// <summary>
        /// The counters move to 2 on any repeat, whether or not occursOnce is set, but only
        /// GenerateResult under occursOnce reads them.
        /// </summary>
        public void Add(bool val)
        {
            if (val)
            {
                if (trueCount == 0)
                {
                    trueCount = TRUE_FIRST;
                    _spilledArray.Add(new CellValue(true));
                    return;
                }

                trueCount = FALSE_FIRST;
            }
            else
            {
                if (falseCount == 0)
                {
                    falseCount = TRUE_FIRST;
                    _spilledArray.Add(new CellValue(false));
                    return;
                }

                falseCount = FALSE_FIRST;
            }
        }
        
        /// <summary>
        /// Remove-mode boolean: the first TRUE and the first FALSE are recorded, and every later
        /// one sets its row.
        /// </summary>
        public void Add(bool val, int row)
        {
            if (val)
            {
                if (trueCount == 0)
                {
                    trueCount = TRUE_FIRST;
                    return;
                }
                _duplicatedBitmap.Set(row);
            }
            else
            {
                if (falseCount == 0)
                {
                    falseCount = TRUE_FIRST;
                    return;
                }
                _duplicatedBitmap.Set(row);
            }
        }

        /// <summary>
        /// Sends a CellValue to the Add overload for its type; dates and durations become numbers,
        /// so they compare with numeric cells. Object, SharedObject and other types add nothing.
        /// </summary>
        public void Add(ref CellValue value)
        {
            switch (value._valueType)
            {
                case ValueType.Blank:
                    AddEmpty();
                    break;
                case ValueType.Error:
                    Add(value._error);
                    break;
                case ValueType.Boolean:
                    Add(value._boolean);
                    break;
                case ValueType.String:
                    Add(value._text);
                    break;
                case ValueType.Number:
                    Add(value._number);
                    break;
                case ValueType.Date:
                    // This needs a non-null _worksheet. The array path builds UniqueData with the
                    // context's own sheet for this reason.
                    SpreadEvaluationContext calcContext = _worksheet._workbook._workbookSet._calcEngine._evaluationContext;
                    Add(CalcHelper.ToNumber(value._date, calcContext._date1904, calcContext.ExcelDateTimeCompatible));
                    break;
                case ValueType.TimeSpan:
                    Add(CalcHelper.ToNumber(value._timeSpan));
                    break;
            }
        }
        
        /// <summary>
        /// Remove-mode counterpart of the overload above; blank values have no case here, so they
        /// record nothing.
        /// </summary>
        public void Add(ref CellValue value, string text, int row)
        {
            switch (value._valueType)
            {
                case ValueType.Error:
                    Add(value._error, row);
                    break;
                case ValueType.Boolean:
                    Add(value._boolean, row);
                    break;
                case ValueType.String:
                    Add(value._text, row);
                    break;
                case ValueType.Number:
                    Add(value._number, text, row);
                    break;
                case ValueType.Date:
                    SpreadEvaluationContext calcContext = _worksheet._workbook._workbookSet._calcEngine._evaluationContext;
                    Add(CalcHelper.ToNumber(value._date, calcContext._date1904, calcContext.ExcelDateTimeCompatible), text, row);
                    break;
                case ValueType.TimeSpan:
                    Add(CalcHelper.ToNumber(value._timeSpan), text, row);
                    break;
            }
        }

        /// <summary>
        /// Under occursOnce, walks the kept values and drops every one whose marker shows a repeat.
        /// Example: inputs 1, 2, 1 keep [1, 2] with markers {1: 2, 2: 1}, so the output is [2].
        /// Dates and durations were stored as numbers, so the Number case covers them.
        /// </summary>
        internal void GenerateResult(EvaluationContext context, Value result, bool byRows = true)
        {
            int length = _spilledArray._size;
            var cellValue = _spilledArray._innerArray;
            if (_occursOnce)
            {
                var numericLookup = _numericLookup;
                var stringLookup = _stringLookup;

                var list = new DynamicArray<CellValue>(0);
                for (int i = 0; i != length; i++)
                {
                    switch (cellValue[i]._valueType)
                    {
                        case ValueType.Blank:
                            if (_blank > 1)
                                continue;
                            break;

                        case ValueType.Error:
                            if (_errorCounts[(int)cellValue[i]._error] > 1)
                                continue;
                            break;

                        case ValueType.Boolean:
                            if (cellValue[i]._boolean)
                            {
                                if (trueCount > 1)
                                    continue;
                            }
                            else
                            {
                                if (falseCount > 1)
                                    continue;
                            }

                            break;

                        case ValueType.String:
                            if (stringLookup[cellValue[i]._text] > 1)
                                continue;
                            break;

                        case ValueType.Number:
                            if (numericLookup[cellValue[i]._number] > 1)
                                continue;
                            break;
                    }

                    list.Add(ref cellValue[i]);
                }

                length = list._size;
                cellValue = list._innerArray;
            }

            // When nothing is left, for example every value was repeated under occursOnce, the
            // result is #VALUE!.
            if (length == 0)
            {
                context.Error = CalcError.InvalidValue;
                return;
            }

            // The kept values form a single column when byRows is true, and a single row
            // otherwise.
            ArrayConstants arrayConstants = byRows
                ? new ArrayConstants(length, 1, cellValue, 1)
                : new ArrayConstants(1, length, cellValue, 1);

            result.SetValue(arrayConstants);
        }
    }
}
