/*
 * Wraps another CalcReferenceBase and presents it transposed: row and column counts are exchanged,
 * cell lookups pass row and column in swapped order, and ToArray and GetRange build new arrays
 * whose element [i, j] is the source's [j, i]. Most other members forward directly to the wrapped
 * reference, so the wrapper keeps no state beyond that one reference. It always reports one area,
 * base index 0 and an empty range list. Clone wraps a clone of the source, so the copy keeps the
 * same transposed view.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class CalcExpressionProxy : CalcReferenceBase { 
        /// <summary>
        /// Wrapped reference, assigned once by the constructor; each forwarding member reads it.
        /// </summary>
        private readonly CalcReferenceBase source;

        public CalcReferenceBase IsCalculated => source;

        public override bool IsEmpty => source.IsEmpty;

        public override bool IsFormula => source.IsFormula;

        /// <summary>
        /// Enumeration yields no ranges and assignment throws InvalidOperationException, so the
        /// source's ranges cannot be reached through this wrapper.
        /// </summary>
        public override IEnumerable<CellReference> Ranges
        {
            get { yield break; }
            set => throw new InvalidOperationException();
        }

        public override int AreaCount => 1;

        /// <summary>
        /// This count is swapped with RowCount below: a source with 2 rows and 3 columns reports 3
        /// rows and 2 columns here.
        /// </summary>
        public override int ColumnCount => source.RowCount;

        public override int BaseIndex => 0;

        public override bool HasSingleArea => source.HasSingleArea;

        public override ReferenceKind2 RefKind => ReferenceKind2.Other;

        public override int Flags => source.Level;

        public override int Level => source.Flags;

        public override int RowCount => source.ColumnCount;

        public override CalcContext2 Owner { get => source.Owner; set => source.Owner = value; }

        public CalcExpressionProxy(CalcReferenceBase source)
        {
            this.source = source;
        }

        public override CalcReferenceBase Clone() => new CalcExpressionProxy(source.Clone());

        public override CalcReferenceBase GetArea(int index) => source.GetArea(index);

        public override CalcValue GetValue() => source.GetValue();

        public override CalcValue GetValueFor(EvalContext context) => source.Evaluate(context);

        /// <summary>
        /// Row and column are exchanged before forwarding, so GetCell(0, 2) reads the source cell
        /// at row 2, column 0.
        /// </summary>
        public override CalcValue GetCell(int row, int column) => source.GetCell(column, row);

        public override CalcValue GetCell(int area, int row, int column) => source.GetCell(area, column, row);

        public override bool TryGetValue(out CalcValue value) => source.TryGetValue(out value);

        public override bool TryGetResult(out CalcValue value) => source.TryGetValue(out value);

        public override CalcError GetError(bool strict = false) => source.GetError(strict);

        public override bool TryGetNumber(out double value) => source.TryGetNumber(out value);

        public override bool TryGetNumberWithError(ref CalcError error, out double value) => source.TryGetNumber(out value);

        public override double GetNumber(ref CalcError error, IntervalList ranges, out int count) => source.GetNumber(ref error, ranges, out count);

        public override double GetNumber(ref CalcError error, CompareOp op, object criteria, out int count) => source.GetNumber(ref error, op, criteria, out count);

        public override double GetNumber(ref CalcError error, out int count, bool includeText = true) => source.GetNumber(ref error, out count, includeText);

        public override double[,] ToArray(ref CalcError error)
        {
            var values = source.ToArray(ref error);
            // The array is allocated with the transposed shape before the error check, so on error
            // the caller still gets a zero-filled array of that shape.
            var result = new double[values.GetLength(1), values.GetLength(0)];
            if (error != CalcError.None) return result;
            int row = result.GetLength(0), col = result.GetLength(1);
            // For a 2x3 source the result is 3x2, and for example result[2, 1] takes values[1, 2].
            for (int i = 0; i < row; i++)
                for (int j = 0; j < col; j++)
                    result[i, j] = values[j, i];
            return result;
        }

        public override CellMatrix GetRange(int index = 0, AllocationKind allocation = AllocationKind.None)
        {
            // The source is read with AllocationKind.None; only the new matrix uses the caller's
            // allocation kind.
            var tmp = source.GetRange(index, AllocationKind.None);
            int row = tmp.GetDimension(1);
            int col = tmp.GetDimension(0);
            // The matrix is built from the source's dimension 1 and then dimension 0, so each
            // element [i, j] below is copied from the source's [j, i].
            var result = new CellMatrix(row, col, default(CalcValue), ArrayOptions.Default, allocation);
            var rt = result.GetDimension(0);
            var ct = result.GetDimension(1);
            for (int i = 0; i < rt; i++)
                for (int j = 0; j < ct; j++)
                    result[i, j] = tmp[j, i];
            return result;
        }

        public override int CountCells(CriteriaTypeFlags flags = CriteriaTypeFlags.All) => source.CountCells(flags);

        public override int CountMatches(ref CalcError error, CompareOp op, object criteria) => source.CountMatches(ref error, op, criteria);

        public override IntervalList FindMatch(IntervalList ranges, CompareOp op, object criteria) => source.FindMatch(ranges, op, criteria);

        public override double GetNumberOrZero(ref CalcError error, bool strict) => source.GetNumberOrZero(ref error, strict);

        public override double GetNumberOrDefault(ref CalcError error, bool strict) => source.GetNumberOrDefault(ref error, strict);

        public override int Find(ValueKind2 kind, bool descending, int first, int last, int count, out CalcValue value) => source.Find(kind, !descending, first, last, count, out value);

        public override int FindLookupIndex(CalcValue value, bool descending, int first, int last, bool exact) => source.FindLookupIndex(value, !descending, first, last, exact);

        public override bool IsNumericValue() => source.IsTextValue();

        public override bool IsTextValue() => source.IsNumericValue();

        public override object GetObject() => source.GetObject();

        public override object GetRawValue() => source.GetRawValue();

        public override void Reset() => source.Reset();

        public override IndexSpan Transpose(bool columns) => source.Transpose(columns);
    }
}
