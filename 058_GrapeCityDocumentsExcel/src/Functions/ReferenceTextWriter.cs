/*
 * Builds the text of a cell reference piece by piece by appending to a caller's StringBuilder: the
 * sheet prefix, column letters, a prefix with an optional bracketed index, and a row number with
 * an optional '$'. ANCHORARRAY is also here: it resolves its reference, looks up the spill range
 * anchored at that cell, and widens the reference to the spill's size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel.Functions
{
    #region u

    /// <summary>
    /// セル参照の文字列表記を組み立てる。
    /// </summary>
    internal static class ReferenceTextWriter
    {
        public static void AppendSheetPrefix(StringBuilder builder, string sheetName)
        {
            // A null or empty sheet name writes nothing, not even the '!'; in the quoted form, any
            // quote inside the name is doubled.
            if (sheetName != null && 0 < sheetName.Length)
            {
                if (CellReference.IsValidName(sheetName))
                {
                    builder.Append("'");
                    builder.Append(sheetName.Replace("'", "''"));
                    builder.Append("'");
                }
                else
                {
                    builder.Append(sheetName);
                }
                builder.Append("!");
            }
        }

        /// <summary>
        /// Columns are 1-based letters in bijective base 26, and each letter is inserted at start
        /// so the most significant letter ends up first. For 28, (27 % 26) gives 'B', then column
        /// becomes 1, which gives 'A' in front, for "AB". A column of 0 or less writes only the
        /// optional '$'.
        /// </summary>
        public static void AppendColumnLetters(StringBuilder builder, int column, bool relative)
        {
            if (!relative)
            {
                builder.Append("$");
            }
            int start = builder.Length;
            for (; column > 0; column = (column - 1) / 26)
            {
                builder.Insert(start, ((char)('A' + (column - 1) % 26)).ToString());
            }
        }

        /// <summary>
        /// A relative index of 0 writes the prefix alone; a relative -2 with prefix "R" gives
        /// "R[-2]"; an absolute index is written directly after the prefix.
        /// </summary>
        public static void AppendNamedIndex(StringBuilder builder, string prefix, int index, bool relative)
        {
            builder.Append(prefix);
            if (relative)
            {
                if (index != 0)
                {
                    builder.Append("[");
                    builder.Append(index.ToString(InvariantFormats.e.i));
                    builder.Append("]");
                }
            }
            else
            {
                builder.Append(index);
            }
        }

        public static void AppendRowNumber(StringBuilder builder, int row, bool relative)
        {
            if (!relative)
            {
                builder.Append("$");
            }
            builder.Append(row);
        }
    }

    /// <summary>
    /// ANCHORARRAY関数
    /// </summary>
    internal class AnchorArrayFunction : ReferenceFunction
    {
        public AnchorArrayFunction()
            : base(new string[] { "AnchorArray" })
        {
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        public override IEnumerable<CellReference> EnumerateResults(EvalContext context, ArgumentReader c)
        {
            CalcReferenceBase a = c.EvaluateAt(context, 0);
            // Arguments that are not references yield no result at all.
            if (a.RefKind == ReferenceKind2.Reference)
            {
                CellReference sourceRange = a.Ranges.First();
                CalcRange dummy = new CalcRange(context.Context, true);
                dummy.SetReference(sourceRange);
                CalcError error = CalcError.None;
                CellReference r = dummy.GetRanges(context.Sheet.Name, ref error).First();
                // The spill range is looked up at the top-left cell of the first resolved range.
                // When it covers more than one cell, the yielded reference takes its size: a 5x2
                // spill anchored at C3 gives C3:D7.
                CellRange4 r2 = context.Sheet.GetSpillRange(r.Row, r.Column);
                if (r2.IsEmpty)
                {
                    context.Error = CalcError.Ref;
                }
                if (r2.RowCount > 1 || r2.ColumnCount > 1)
                {
                    CellReference r3 = new CellReference();
                    r3.SheetIndex = r.SheetIndex;
                    r3.Flags = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.Range;
                    r3.Row = r.Row;
                    r3.Column = r.Column;
                    r3.LastRow = r3.Row + r2.RowCount - 1;
                    r3.LastColumn = r3.Column + r2.ColumnCount - 1;
                    r3.SheetName = r.SheetName;
                    r = r3;
                }
                yield return r;
            }
        }
    }
    #endregion
}
