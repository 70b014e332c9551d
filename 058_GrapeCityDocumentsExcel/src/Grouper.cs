/*
 * Two CalcReferenceBase types for the calculation engine. MultiAreaReference spreads one
 * CellReference over several ReferenceRange areas, one per sheet when Transpose rebuilds them. It
 * answers queries either by combining every area (sums, counts, max, min, first error) or by
 * walking the areas one at a time as a cursor. LazyReference wraps one ReferenceRange for a table
 * region; its Transpose may resolve the real target and set an error flag that each guarded query
 * checks before delegating. Both pass their Owner on to their inner ranges.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    #region MultiAreaReference
    /// <summary>
    /// Aggregate methods loop over every area, while cursor methods move through the areas in order
    /// and rewind to the first area once the last one is used up; cursor methods such as
    /// TryGetNumber and IsNumericValue read the current area directly, so Reset, the f property or
    /// an earlier step must have set it.
    /// </summary>
    internal class MultiAreaReference : CalcReferenceBase
    {
        public CellReference definition;
        private int _i;
        private ReferenceRange _f;

        /// <summary>
        /// Holds the owner as a RangeCursor; the Owner setter fills it and Transpose reads its
        /// Locale sheets.
        /// </summary>
        public RangeCursor IsCalculated { get; private set; }

        public override CalcContext2 Owner
        {
            get
            {
                return IsCalculated;
            }
            // An owner that is not a RangeCursor becomes null through the as cast, and that same
            // value is pushed to every existing area so they share this reference's owner.
            set
            {
                IsCalculated = value as RangeCursor;
                if (Functions != null)
                {
                    foreach (var func in Functions)
                    {
                        func.Owner = IsCalculated;
                    }
                }
            }
        }

        public override int AreaCount
        {
            get
            {
                return Functions.Count;
            }
        }

        /// <summary>
        /// Current area, created lazily: the first read calls Reset, which selects area 0, so
        /// Flags, Level, RowCount, ColumnCount, GetValue and GetCell(x, y) report the first area
        /// until a cursor method moves on.
        /// </summary>
        private ReferenceRange f
        {
            get
            {
                if (_f == null)
                {
                    Reset();
                }
                return _f;
            }
        }

        public override int Flags
        {
            get
            {
                return f.Flags;
            }
        }

        public override int Level
        {
            get
            {
                return f.Level;
            }
        }

        public override int RowCount
        {
            get
            {
                return f.RowCount;
            }
        }

        public override int ColumnCount
        {
            get
            {
                return f.ColumnCount;
            }
        }

        public override int BaseIndex
        {
            get
            {
                return _i;
            }
        }

        public override bool IsEmpty
        {
            get
            {
                return definition.IsAbsolute;
            }
        }

        public override bool IsFormula
        {
            get
            {
                return definition.IsRowSpanFixed;
            }
        }
        public override bool HasSingleArea => true;

        public override ReferenceKind2 RefKind
        {
            get
            {
                return ReferenceKind2.Reference;
            }
        }

        /// <summary>
        /// Enumerates only the single definition, not the per-sheet areas; assigning ranges is
        /// refused with InvalidOperationException.
        /// </summary>
        public override IEnumerable<CellReference> Ranges
        {
            get
            {
                yield return definition;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Per-area ranges in sheet order, filled by Transpose when spillOverFlow is set; it starts
        /// empty, so AreaCount is 0 and Reset cannot run until it has entries.
        /// </summary>
        private List<ReferenceRange> Functions = new List<ReferenceRange>();
        public MultiAreaReference(CellReference reference)
        {
            definition = reference;
        }

        /// <summary>
        /// Copies every area and the current area and keeps the same index, so the clone resumes
        /// the walk at the same position.
        /// </summary>
        public override CalcReferenceBase Clone()
        {
            var rg = new MultiAreaReference(definition);
            if (Functions != null)
            {
                rg.Functions = new List<ReferenceRange>();
                foreach (var func in (Functions))
                {
                    rg.Functions.Add(func.Clone() as ReferenceRange);
                }
            }
            rg._i = _i;
            if (_f != null)
            {
                rg._f = _f.Clone() as ReferenceRange;
            }
            return rg;
        }

        public override CalcReferenceBase GetArea(int index)
        {
            return Functions[index];
        }

        /// <summary>
        /// Reads the current area, which is the first one until a cursor method advances.
        /// </summary>
        public override CalcValue GetValue()
        {
            return f.GetValue();
        }

        /// <summary>
        /// A multi-area reference gives #VALUE! for any evaluation context.
        /// </summary>
        public override CalcValue GetValueFor(EvalContext context)
        {
            return new CalcValue { ErrorValue = CalcError.Value };
        }
        public override CalcValue GetCell(int x, int y)
        {
            return f.GetCell(x, y);
        }

        /// <summary>
        /// The third argument picks the area, so GetCell(1, 2, 3) reads cell (1, 2) of the fourth
        /// area; an index at or past AreaCount throws from the list.
        /// </summary>
        public override CalcValue GetCell(int x, int y, int i)
        {
            return Functions[i].GetCell(x, y);
        }

        /// <summary>
        /// Returns the largest non-NaN result across areas and NaN when every area yields NaN:
        /// areas returning 3, NaN and 7 give 7. Looping over a copy of Functions means a change to
        /// the list during the loop cannot invalidate the enumerator.
        /// </summary>
        public override double GetNumberOrZero(ref CalcError error, bool propagate)
        {
            double max = double.NaN;
            foreach (var g in new List<ReferenceRange>(Functions))
            {
                var m = g.GetNumberOrZero(ref error, propagate);
                if (!double.IsNaN(m))
                {
                    if (double.IsNaN(max) || max < m)
                    {
                        max = m;
                    }
                }
            }
            return max;
        }

        /// <summary>
        /// Counterpart of GetNumberOrZero that keeps the smallest non-NaN result: areas returning
        /// 3, NaN and 7 give 3, and all NaN gives NaN.
        /// </summary>
        public override double GetNumberOrDefault(ref CalcError error, bool propagate)
        {
            double min = double.NaN;
            foreach (var g in new List<ReferenceRange>(Functions))
            {
                var m = g.GetNumberOrDefault(ref error, propagate);
                if (!double.IsNaN(m))
                {
                    if (double.IsNaN(min) || min > m)
                    {
                        min = m;
                    }
                }
            }
            return min;
        }

        /// <summary>
        /// Cursor step: reads from the current area until it runs out, then moves to the next area,
        /// resets it and tries it once. Past the last area it rewinds to area 0 and returns false,
        /// so the next walk starts fresh. Each call advances at most one area.
        /// </summary>
        public override bool TryGetValue(out CalcValue result)
        {
            if (_f != null && _f.TryGetValue(out result))
            {
                return true;
            }
            if (_i == Functions.Count - 1)
            {
                Reset();
            }
            else
            {
                _i++;
                _f = Functions[_i];
                _f.Reset();
                if (_f.TryGetValue(out result))
                {
                    return true;
                }
            }
            result = default(CalcValue);
            return false;
        }

        /// <summary>
        /// Same walk as TryGetValue but over TryGetResult, including the rewind after the last
        /// area.
        /// </summary>
        public override bool TryGetResult(out CalcValue result)
        {
            if (_f != null && _f.TryGetResult(out result))
            {
                return true;
            }
            if (_i == Functions.Count - 1)
            {
                Reset();
            }
            else
            {
                _i++;
                _f = Functions[_i];
                _f.Reset();
                if (_f.TryGetResult(out result))
                {
                    return true;
                }
            }
            result = default(CalcValue);
            return false;
        }

        /// <summary>
        /// Returns the first error in area order, and CalcError.None when no area reports one or
        /// the list is empty.
        /// </summary>
        public override CalcError GetError(bool execFunction)
        {
            foreach (var g in new List<ReferenceRange>(Functions))
            {
                var e = g.GetError(execFunction);
                if (e != CalcError.None)
                {
                    return e;
                }
            }
            return CalcError.None;
        }

        /// <summary>
        /// Unlike TryGetValue, keeps advancing until some area yields a number and does not rewind
        /// at the end; once the index passes the last area it stays there until Reset is called.
        /// </summary>
        public override bool TryGetNumber(out double value)
        {
            while (true)
            {
                if (_f.TryGetNumber(out value))
                {
                    return true;
                }
                _i++;
                if (_i >= Functions.Count)
                {
                    break;
                }
                _f = Functions[_i];
                _f.Reset();
            }
            value = 0;
            return false;
        }

        /// <summary>
        /// Uses IsTextValue as the loop test: that call returns true while the current area still
        /// has text or right after it advances to the next area, and false after rewinding from the
        /// last area, which ends the loop.
        /// </summary>
        public override bool TryGetNumberWithError(ref CalcError error, out double value)
        {
            while ((IsTextValue()))
            {
                if (_f.TryGetNumberWithError(ref error, out value))
                {
                    return true;
                }
            }
            value = 0;
            return false;
        }
        /// <summary>
        /// Adds up per-area sums and counts: areas giving 5 with count 2 and 3 with count 1 return
        /// 8 with count 3. The same error reference is handed to each area in turn.
        /// </summary>
        public override double GetNumber(ref CalcError error, IntervalList criteria, out int count)
        {
            double sum = 0;
            count = 0;
            foreach (var g in new List<ReferenceRange>(Functions))
            {
                int c;
                sum += g.GetNumber(ref error, criteria, out c);
                count += c;
            }
            return sum;
        }

        /// <summary>
        /// Same per-area summing as the IntervalList overload, here with a comparison criterion.
        /// </summary>
        public override double GetNumber(ref CalcError error, CompareOp criteria, object calcCritData, out int count)
        {
            double sum = 0;
            count = 0;
            foreach (var g in new List<ReferenceRange>(Functions))
            {
                int c;
                sum += g.GetNumber(ref error, criteria, calcCritData, out c);
                count += c;
            }
            return sum;
        }

        /// <summary>
        /// Same per-area summing, passing ignoreText through to each area.
        /// </summary>
        public override double GetNumber(ref CalcError error, out int count, bool ignoreText = true)
        {
            double sum = 0;
            count = 0;
            foreach (var g in new List<ReferenceRange>(Functions))
            {
                int c;
                sum += g.GetNumber(ref error, out c, ignoreText);
                count += c;
            }
            return sum;
        }

        /// <summary>
        /// Only the first area is converted; the other areas do not appear in the array.
        /// </summary>
        public override double[,] ToArray(ref CalcError error)
        {
            return Functions[0].ToArray(ref error);
        }

        /// <summary>
        /// Here left is used as the area index, and the chosen area is read with 0 as its own first
        /// argument.
        /// </summary>
        public override CellMatrix GetRange(int left = 0, AllocationKind option = AllocationKind.None)
        {
            CheckArea(left);
            return Functions[left].GetRange(0, option);
        }

        /// <summary>
        /// Adds the cell counts of all areas, so a reference spanning three sheets counts its cells
        /// on each sheet.
        /// </summary>
        public override int CountCells(CriteriaTypeFlags kinds = CriteriaTypeFlags.All)
        {
            int count = 0;
            foreach (var g in new List<ReferenceRange>(Functions))
            {
                count += g.CountCells(kinds);
            }
            return count;
        }

        /// <summary>
        /// Totals the matches of the same criterion across all areas.
        /// </summary>
        public override int CountMatches(ref CalcError error, CompareOp criteria, object calcCritData)
        {
            int n = 0;
            foreach (var g in new List<ReferenceRange>(Functions))
            {
                n += g.CountMatches(ref error, criteria, calcCritData);
            }
            return n;
        }

        /// <summary>
        /// Searches the first area only.
        /// </summary>
        public override IntervalList FindMatch(IntervalList list, CompareOp criteria, object calcCritData)
        {
            return Functions[0].FindMatch(list, criteria, calcCritData);
        }

        /// <summary>
        /// Reports true while the current area does; at the last area it rewinds and returns false.
        /// Otherwise it moves to the next area, resets it and returns true whatever that area
        /// reports, so a caller looping on this method is carried into the next area.
        /// </summary>
        public override bool IsNumericValue()
        {
            if (_f.IsNumericValue())
            {
                return true;
            }
            else if (_i == Functions.Count - 1)
            {
                Reset();
                return false;
            }
            _i++;
            _f = Functions[_i];
            _f.Reset();
            _f.IsNumericValue();
            return true;
        }

        /// <summary>
        /// Same advance-and-rewind pattern as IsNumericValue; TryGetNumberWithError uses it as its
        /// loop test.
        /// </summary>
        public override bool IsTextValue()
        {
            if (_f.IsTextValue())
            {
                return true;
            }
            else if (_i == Functions.Count - 1)
            {
                Reset();
                return false;
            }
            _i++;
            _f = Functions[_i];
            _f.Reset();
            _f.IsTextValue();
            return true;
        }

        /// <summary>
        /// Returns a List&lt;object&gt; with one entry per area in order rather than a single
        /// value; with no areas the list is empty.
        /// </summary>
        public override object GetObject()
        {
            var list = new List<object>();
            foreach (var g in Functions)
            {
                list.Add(g.GetObject());
            }
            return list;
        }

        /// <summary>
        /// Same per-area list shape as GetObject, holding raw values.
        /// </summary>
        public override object GetRawValue()
        {
            var list = new List<object>();
            foreach (var g in Functions)
            {
                list.Add(g.GetRawValue());
            }
            return list;
        }

        /// <summary>
        /// Rewinds the cursor to area 0 and resets that area; needs at least one area, since
        /// Functions[0] on an empty list throws ArgumentOutOfRangeException.
        /// </summary>
        public override void Reset()
        {
            _i = 0;
            _f = Functions[0];
            _f.Reset();
        }
        /// <summary>
        /// With spillOverFlow, rebuilds the areas as one ReferenceRange per sheet from
        /// definition.SheetName through EndSheetName in workbook order, each given this owner. It
        /// then returns the intersection of all area spans: spans [2, 10] and [5, 20] give [5, 10],
        /// and no areas give [0, int.MaxValue].
        /// </summary>
        public override IndexSpan Transpose(bool spillOverFlow)
        {
            IndexSpan ai;
            if (spillOverFlow)
            {
                var book = IsCalculated.Locale.Sheets;
                int i0 = book.IndexOf(book[definition.SheetName]);
                int i1 = book.IndexOf(book[definition.EndSheetName]);
                // Clearing first drops areas from an earlier call, so repeated calls do not add
                // the same sheets twice.
                Functions.Clear();
                for (int i = i0; i <= i1; i++)
                {
                    var local = definition;
                    local.SheetName = book[i].Name;
                    // Each area names only book[i], with no end sheet.
                    local.EndSheetName = null;
                    var r = ReferenceRange.Create(local, false);
                    r.Owner = Owner;
                    Functions.Add(r);
                }
            }
            ai = default(IndexSpan);
            ai.Start = 0;
            ai.End = int.MaxValue;
            foreach (var f in Functions)
            {
                var a = f.Transpose(spillOverFlow);
                // Raising Start and lowering End keeps only the rows shared by every area.
                if (ai.Start < a.Start)
                {
                    ai.Start = a.Start;
                }
                if (ai.End > a.End)
                {
                    ai.End = a.End;
                }
            }
            return ai;
        }
    }
    #endregion MultiAreaReference

    #region LazyReference
    /// <summary>
    /// Every guarded query first checks _isReferenceError and, when it is set, returns
    /// _errorResult, NaN, zero, -1, false, null or an empty result instead of asking the wrapped
    /// range. The flag is set only by Transpose and ResolveTarget, and Clone copies it.
    /// </summary>
    internal class LazyReference : CalcReferenceBase
    {
        ReferenceRange _reference;
        private bool _isReferenceError;
        /// <summary>
        /// Together with _endRow, bounds the allowed rows as a half-open range [_startRow,
        /// _endRow), since Transpose tests row &gt;= _endRow; ResolveTarget replaces both.
        /// </summary>
        private int _startRow;
        private int _endRow;
        private readonly string _tableName;
        private readonly TableRegion2 _region;
        private readonly string _firstColumnName;
        private readonly string _lastColumnName;

        public RangeCursor IsCalculated { get; set; }

        public override CalcContext2 Owner
        {
            get
            {
                return IsCalculated;
            }
            // Passes the same cursor to the wrapped range through its IsEmptyCell property; a
            // non-RangeCursor owner becomes null.
            set
            {
                IsCalculated = value as RangeCursor;
                _reference.IsEmptyCell = IsCalculated;
            }
        }

        public override ReferenceKind2 RefKind
        {
            get
            {
                return ReferenceKind2.Reference;
            }
        }

        public override bool HasSingleArea
        {
            get
            {
                return _reference.HasSingleArea;
            }
        }

        public override bool IsEmpty
        {
            get
            {
                return _reference.IsEmpty;
            }
        }

        public override bool IsFormula
        {
            get
            {
                return _reference.IsFormula;
            }
        }

        public override IEnumerable<CellReference> Ranges
        {
            get
            {
                return _reference.Ranges;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        public override int AreaCount
        {
            get
            {
                return _reference.AreaCount;
            }
        }

        public override int BaseIndex
        {
            get
            {
                return _reference.BaseIndex;
            }
        }

        public override int Flags
        {
            get
            {
                return _reference.Flags;
            }
        }

        public override int Level
        {
            get
            {
                return _reference.Level;
            }
        }

        public override int RowCount
        {
            get
            {
                return _reference.RowCount;
            }
        }

        public override int ColumnCount
        {
            get
            {
                return _reference.ColumnCount;
            }
        }

        /// <summary>
        /// Result used while the flag is set; it starts as #VALUE!, and Transpose switches it to
        /// #REF! for an error reference or back to #VALUE! for a row outside the table rows.
        /// </summary>
        private CalcValue _errorResult = new CalcValue { ErrorValue = CalcError.Value };
        /// <summary>
        /// -1 unless the constructor supplies another value; Transpose resolves the target only
        /// when this is greater than 0.
        /// </summary>
        private readonly int _tableIndex = -1;

        /// <summary>
        /// Keeps the table description for later resolution and wraps the given reference at once,
        /// so queries can delegate before any resolution.
        /// </summary>
        public LazyReference(int tableIndex, string tableName, TableRegion2 region, string firstColumnName, string lastColumnName, CellReference reference, int startRow, int endRow)
        {
            _tableIndex = tableIndex;
            _tableName = tableName;
            _region = region;
            _firstColumnName = firstColumnName;
            _lastColumnName = lastColumnName;
            _reference = ReferenceRange.Create(reference, false);
            _startRow = startRow;
            _endRow = endRow;
        }

        public override void Reset()
        {
            _reference.Reset();
        }

        /// <summary>
        /// With the error flag set, searches return -1 and a default result without touching the
        /// wrapped range.
        /// </summary>
        public override int Find(ValueKind2 kind, bool exact, int start, int end, int step, out CalcValue result)
        {
            if (_isReferenceError)
            {
                result = default(CalcValue);
                return -1;
            }
            return _reference.Find(kind, exact, start, end, step, out result);
        }

        public override int FindLookupIndex(CalcValue value, bool exact, int start, int end, bool descending)
        {
            if (_isReferenceError)
            {
                return -1;
            }
            return _reference.FindLookupIndex(value, exact, start, end, descending);
        }

        public override bool IsNumericValue()
        {
            if (_isReferenceError)
            {
                return false;
            }
            return _reference.IsNumericValue();
        }

        public override bool IsTextValue()
        {
            if (_isReferenceError)
            {
                return false;
            }
            return _reference.IsTextValue();
        }

        public override CalcError GetError(bool execFunction)
        {
            if (_isReferenceError)
            {
                return CalcError.Ref;
            }
            return _reference.GetError(execFunction);
        }

        public override bool TryGetNumber(out double value)
        {
            if (_isReferenceError)
            {
                value = 0;
                return false;
            }
            return _reference.TryGetNumber(out value);
        }

        /// <summary>
        /// Reports the stored error through the ref parameter and returns null instead of an array.
        /// </summary>
        public override double[,] ToArray(ref CalcError error)
        {
            if (_isReferenceError)
            {
                error = _errorResult.ErrorValue;
                return null;
            }
            return _reference.ToArray(ref error);
        }

        /// <summary>
        /// Returns a 1 by 1 matrix holding the stored error, so callers still receive a cell to
        /// read.
        /// </summary>
        public override CellMatrix GetRange(int left = 0, AllocationKind option = AllocationKind.None)
        {
            if (_isReferenceError)
            {
                var matrix = new CellMatrix(1, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                matrix[0, 0] = new CalcValue { ErrorValue = _errorResult.ErrorValue };
                return matrix;
            }
            return _reference.GetRange(left, option);
        }

        public override bool TryGetNumberWithError(ref CalcError error, out double value)
        {
            if (_isReferenceError)
            {
                value = 0;
                return false;
            }
            return _reference.TryGetNumberWithError(ref error, out value);
        }

        public override bool TryGetValue(out CalcValue result)
        {
            if (_isReferenceError)
            {
                result = default(CalcValue);
                return false;
            }
            return _reference.TryGetValue(out result);
        }

        public override bool TryGetResult(out CalcValue result)
        {
            if (_isReferenceError)
            {
                result = default(CalcValue);
                return false;
            }
            return _reference.TryGetResult(out result);
        }

        public override CalcValue GetValue()
        {
            if (_isReferenceError)
            {
                return _errorResult;
            }
            return _reference.GetValue();
        }

        public override CalcValue GetValueFor(EvalContext context)
        {
            if (_isReferenceError)
            {
                return _errorResult;
            }
            return _reference.GetValueFor(context);
        }

        /// <summary>
        /// An error already present in error is kept; only CalcError.None is replaced by the stored
        /// error, and an empty range array is returned.
        /// </summary>
        public override IEnumerable<CellReference> GetRanges(string name, ref CalcError error)
        {
            if (_isReferenceError)
            {
                if (error == CalcError.None)
                {
                    error = _errorResult.ErrorValue;
                }
                return new CellReference[0];
            }
            return _reference.GetRanges(name, ref error);
        }

        public override CalcReferenceBase GetArea(int index)
        {
            return _reference.GetArea(index);
        }

        public override CalcValue GetCell(int x, int y)
        {
            if (_isReferenceError)
            {
                return _errorResult;
            }
            return _reference.GetCell(x, y);
        }

        public override CalcValue GetCell(int x, int y, int i)
        {
            if (_isReferenceError)
            {
                return _errorResult;
            }
            return _reference.GetCell(x, y, i);
        }

        /// <summary>
        /// All three GetNumber overloads follow the same rule: keep an existing error, otherwise
        /// record the stored one, and return 0 with count 0.
        /// </summary>
        public override double GetNumber(ref CalcError error, IntervalList criteria, out int count)
        {
            if (_isReferenceError)
            {
                if (error == CalcError.None)
                {
                    error = _errorResult.ErrorValue;
                }
                count = 0;
                return 0;
            }
            return _reference.GetNumber(ref error, criteria, out count);
        }

        public override double GetNumber(ref CalcError error, CompareOp criteria, object calcCritData, out int count)
        {
            if (_isReferenceError)
            {
                if (error == CalcError.None)
                {
                    error = _errorResult.ErrorValue;
                }
                count = 0;
                return 0;
            }
            return _reference.GetNumber(ref error, criteria, calcCritData, out count);
        }

        public override double GetNumber(ref CalcError error, out int count, bool ignoreText = true)
        {
            if (_isReferenceError)
            {
                if (error == CalcError.None)
                {
                    error = _errorResult.ErrorValue;
                }
                count = 0;
                return 0;
            }
            return _reference.GetNumber(ref error, out count, ignoreText);
        }

        /// <summary>
        /// On error returns NaN, after recording the stored error only if none was set yet.
        /// </summary>
        public override double GetNumberOrZero(ref CalcError error, bool propagate)
        {
            if (_isReferenceError)
            {
                if (error == CalcError.None)
                {
                    error = _errorResult.ErrorValue;
                }
                return double.NaN;
            }
            return _reference.GetNumberOrZero(ref error, propagate);
        }

        public override double GetNumberOrDefault(ref CalcError error, bool propagate)
        {
            if (_isReferenceError)
            {
                if (error == CalcError.None)
                {
                    error = _errorResult.ErrorValue;
                }
                return double.NaN;
            }
            return _reference.GetNumberOrDefault(ref error, propagate);
        }

        public override int CountCells(CriteriaTypeFlags kinds = CriteriaTypeFlags.All)
        {
            if (_isReferenceError)
            {
                return 0;
            }
            return _reference.CountCells(kinds);
        }

        public override int CountMatches(ref CalcError error, CompareOp criteria, object calcCritData)
        {
            if (_isReferenceError)
            {
                if (error == CalcError.None)
                {
                    error = _errorResult.ErrorValue;
                }
                return 0;
            }
            return _reference.CountMatches(ref error, criteria, calcCritData);
        }

        /// <summary>
        /// Returns the boxed CalcError value itself in place of a cell object.
        /// </summary>
        public override object GetObject()
        {
            if (_isReferenceError)
            {
                return _errorResult.ErrorValue;
            }
            return _reference.GetObject();
        }

        public override object GetRawValue()
        {
            if (_isReferenceError)
            {
                return _errorResult.ErrorValue;
            }
            return _reference.GetRawValue();
        }

        public override IntervalList FindMatch(IntervalList list, CompareOp criteria, object calcCritData)
        {
            if (_isReferenceError)
            {
                return new IntervalList();
            }
            return _reference.FindMatch(list, criteria, calcCritData);
        }

        /// <summary>
        /// Optionally resolves the table target, then computes the row span. An error reference
        /// sets #REF! and returns [0, int.MaxValue]; a reference that is not row-relative delegates
        /// to the wrapped range. Otherwise the current row is tested against [_startRow, _endRow):
        /// with bounds 5 and 15, row 3 gives [0, 5], row 20 gives [15, int.MaxValue], and row 8
        /// with a wrapped span [2, 20] gives [5, 15].
        /// </summary>
        public override IndexSpan Transpose(bool spillOverFlow)
        {
            if (spillOverFlow && _tableIndex > 0)
            {
                ResolveTarget();
            }
            var result = new IndexSpan { Start = 0, End = int.MaxValue };
            if (_reference.Reference.IsError)
            {
                _isReferenceError = true;
                _errorResult = new CalcValue { ErrorValue = CalcError.Ref };
                return result;
            }
            if (!_reference.Reference.IsRowRelative)
            {
                result = _reference.Transpose(spillOverFlow);
            }
            else
            {
                int row = IsCalculated.RowOffset + IsCalculated.ExtraRowOffset;
                // The flag is set before the range tests and cleared only on the in-range path, so
                // both out-of-range outcomes leave #VALUE! in effect.
                _isReferenceError = true;
                _errorResult = new CalcValue { ErrorValue = CalcError.Value };
                if (row < _startRow)
                {
                    result.End = _startRow;
                }
                else if (row >= _endRow)
                {
                    result.Start = _endRow;
                }
                else
                {
                    result = _reference.Transpose(spillOverFlow);
                    if (result.Start < _startRow)
                    {
                        result.Start = _startRow;
                    }
                    if (result.End > _endRow)
                    {
                        result.End = _endRow;
                    }
                    _isReferenceError = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds from the wrapped range's current Reference, so a resolved target carries over,
        /// and assigns IsCalculated.Copy() separately to the clone and to its wrapped range; the
        /// error state is carried over as is.
        /// </summary>
        public override CalcReferenceBase Clone()
        {
            var clone = new LazyReference(_tableIndex, _tableName, _region, _firstColumnName, _lastColumnName, _reference.Reference, _startRow, _endRow);
            if (IsCalculated != null)
            {
                clone.IsCalculated = (RangeCursor)IsCalculated.Copy();
                clone._reference.IsEmptyCell = (RangeCursor)IsCalculated.Copy();
            }
            clone._errorResult = _errorResult;
            clone._isReferenceError = _isReferenceError;
            return clone;
        }

        /// <summary>
        /// Asks the owner's Locale to resolve the table area, replacing the wrapped range and row
        /// bounds: start 4 with count 10 gives rows [4, 14). The new range gets this owner, and the
        /// flag follows the resolved reference's IsError. IsCalculated must be set, since its
        /// Locale is read first.
        /// </summary>
        public void ResolveTarget()
        {
            int start = 0;
            int count = 0;
            CellReference target = IsCalculated.Locale.ResolveAreaRef(_tableIndex, _tableName, _region, _firstColumnName, _lastColumnName, out start, out count);
            _reference = ReferenceRange.Create(target, false);
            _startRow = start;
            _endRow = start + count;
            _reference.Owner = IsCalculated;
            _isReferenceError = _reference.Reference.IsError;
        }

        public override CalcReferenceBase[] GetChildren(Orientation3 orientation, EvalContext context)
        {
            return _reference.GetChildren(orientation, context);
        }
    }
    #endregion LazyReference

}
