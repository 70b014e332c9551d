/*
 * Holds one formula operand in one of four modes chosen by kind: a scalar constant or constant
 * matrix (Const), a list of cell references turned lazily into per-area operands (Reference), a
 * list of already-built area operands (Other), or an entry table (Lambda). The On* setters,
 * SetNumbers, SetReferences, SetReference, the Ranges setter and the EntryTable setter switch the
 * mode. EnsureAreas builds the Reference areas on first use. Reset, the two stepping methods and
 * the TryGet methods share one cursor, so a walk starts with Reset. Aggregates such as sums,
 * counts, matches and extremes either scan the matrix or call each area and combine the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace GrapeCity.Documents.Excel
{
    internal class CalcRange : CalcReferenceBase
    {
        /// <summary>
        /// Selects which storage fields below are read. The On* setters and SetNumbers set Const.
        /// SetReferences, SetReference and the Ranges setter set Reference. OnChild can set Other,
        /// and the EntryTable setter sets Lambda.
        /// </summary>
        private ReferenceKind2 kind;
        /// <summary>
        /// Object stored by SetBoxed next to an object-table index in constant. Every value setter
        /// clears it, so it lasts only until the next value is stored.
        /// </summary>
        private object boxedValue;
        /// <summary>
        /// Scalar value used in Const mode while matrix is null.
        /// </summary>
        private CalcValue constant;
        /// <summary>
        /// When non-null in Const mode, every reader uses it instead of constant.
        /// </summary>
        private CellMatrix matrix;
        /// <summary>
        /// Row position of the Const cursor. After TryGetValue or TryGetNumber it sits one column
        /// past the cell just returned.
        /// </summary>
        private int rowIndex;
        /// <summary>
        /// Column position of the Const cursor. For a scalar constant, a value of 1 marks the
        /// single value as already taken by TryGetValue or TryGetNumber.
        /// </summary>
        private int columnIndex;
        /// <summary>
        /// True while the stepping methods have not yet yielded their first position. The first
        /// call clears it and returns true without moving, so a walk always includes (0,0).
        /// </summary>
        private bool atStart;
        /// <summary>
        /// Reference-mode source list. EnsureAreas turns each entry into one area operand, keeping
        /// the order.
        /// </summary>
        private List<CellReference> references;
        /// <summary>
        /// Per-area operands. EnsureAreas builds them in Reference mode, and OnChild fills them in
        /// Other mode, where EnsureAreas leaves them untouched.
        /// </summary>
        private List<CalcReferenceBase> areas;
        /// <summary>
        /// Index of the area the cursor is on. EnsureAreas sets it to -1 when there are no
        /// references, and an exhausted TryGet walk leaves it at areas.Count.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// Area operand that the stepping, GetValue, GetCell and count properties read from. It is
        /// null when no area exists.
        /// </summary>
        private CalcReferenceBase currentArea;
        private CalcContext2 owner;
        /// <summary>
        /// Set to false whenever references change, so the next EnsureAreas rebuilds areas from the
        /// current list.
        /// </summary>
        private bool areasResolved;
        private Argument entryTable;
        public object BoxedValue
        {
            get
            {
                return boxedValue;
            }
        }
        public override CalcContext2 Owner
        {
            get
            {
                return owner;
            }
            set
            {
                // Goes through the property even in the constructor, when areas is still null.
                // Hence the null check below.
                this.owner = value;
                if (areas != null)
                {
                    // Areas that are already built receive the new owner, so they evaluate against
                    // the same context as this operand.
                    foreach (CalcReferenceBase area in this.areas)
                    {
                        area.Owner = owner;
                    }
                }
            }
        }
        public override ReferenceKind2 RefKind
        {
            get
            {
                return kind;
            }
        }
        public override bool IsVolatile
        {
            get
            {
                // True only for a scalar Const value. A matrix constant, references, areas and an
                // entry table all give false.
                return this.kind == ReferenceKind2.Const && matrix == null;
            }
        }
        public override bool HasSingleArea
        {
            get
            {
                // With more than one reference this reports true. With exactly one, it reports
                // true only if the area under the cursor spans more than one row or column; a
                // single cell gives false. Example: one reference to a 3x1 block gives RowCount 3,
                // so the result is true.
                if (this.kind == ReferenceKind2.Reference)
                {
                    if (references.Count > 1)
                    {
                        return true;
                    }
                    if (references.Count == 0)
                    {
                        return false;
                    }
                    // RowCount and ColumnCount call EnsureAreas and read the area under the
                    // cursor, which is area 0 right after resolution.
                    if (this.RowCount > 1 || this.ColumnCount > 1)
                    {
                        return true;
                    }
                    return false;
                }
                // Other and Lambda modes reach this line as well, and give true only if a matrix
                // is still stored.
                return this.matrix != null;
            }
        }
        public override bool IsEmpty
        {
            get
            {
                // Reports true in every mode; no field is read.
                return true;
            }
        }
        public override bool IsFormula
        {
            get
            {
                // False only in Reference mode when some reference has IsRowSpanFixed false. An
                // empty reference list and every other mode give true.
                if (this.kind == ReferenceKind2.Reference)
                {
                    foreach (CellReference reference in references)
                    {
                        if (!reference.IsRowSpanFixed)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
        public override IEnumerable<CellReference> Ranges
        {
            get
            {
                // Iterator: yields the stored references lazily, and only in Reference mode. Every
                // other mode yields an empty sequence.
                if (this.kind == ReferenceKind2.Reference)
                {
                    foreach (CellReference reference in references)
                    {
                        yield return reference;
                    }
                }
            }
            set
            {
                // Reuses the existing list. The references are copied out of value, so later
                // changes to the caller's sequence do not reach this operand.
                if (this.references == null)
                {
                    references = new List<CellReference>();
                }
                else
                {
                    this.references.Clear();
                }
                foreach (CellReference reference in value)
                {
                    this.references.Add(reference);
                }
                this.kind = ReferenceKind2.Reference;
                // Marks the areas stale so EnsureAreas rebuilds them from the new list on next
                // use.
                areasResolved = false;
            }
        }
        public override int AreaCount
        {
            get
            {
                // Reference mode counts references, not resolved areas. Every other mode,
                // including Other with several areas, reports 1.
                if (this.kind == ReferenceKind2.Reference)
                {
                    return this.references.Count;
                }
                return 1;
            }
        }
        public override int BaseIndex
        {
            get
            {
                if (this.kind == ReferenceKind2.Reference)
                {
                    // Resolves first, so a fresh list reports 0, or -1 when it is empty.
                    EnsureAreas();
                    return currentIndex;
                }
                return 0;
            }
        }
        public override int Flags
        {
            get
            {
                // Returns the row position of the Const cursor.
                return rowIndex;
            }
        }
        public override int Level
        {
            get
            {
                // Returns the column position of the Const cursor.
                return columnIndex;
            }
        }
        public override int RowCount
        {
            get
            {
                // A scalar constant counts as 1x1. A matrix reports its first dimension.
                if (this.kind == ReferenceKind2.Const)
                {
                    if (matrix != null)
                    {
                        return this.matrix.GetDimension(0);
                    }
                    return 1;
                }
                // Outside Const mode the count comes from whichever area the cursor is on. It is 0
                // when no area has been made current, for example with an empty reference list.
                EnsureAreas();
                if (currentArea == null)
                {
                    return 0;
                }
                return currentArea.RowCount;
            }
        }
        public override int ColumnCount
        {
            get
            {
                // Same scheme as RowCount, using the matrix's second dimension or the current
                // area's width.
                if (this.kind == ReferenceKind2.Const)
                {
                    if (matrix != null)
                    {
                        return this.matrix.GetDimension(1);
                    }
                    return 1;
                }
                EnsureAreas();
                if (currentArea == null)
                {
                    return 0;
                }
                return currentArea.ColumnCount;
            }
        }
        public CalcRange(CalcContext2 owner, bool option = true)
        {
            // Assigned through the property so any existing areas would receive the owner. areas
            // is still null here, so only the field is set.
            this.Owner = owner;
        }
        public override void Reset()
        {
            // Const mode rewinds the cursor to (0,0) and re-arms atStart, so the next stepping
            // call yields (0,0).
            if (this.kind == ReferenceKind2.Const)
            {
                this.rowIndex = 0;
                this.columnIndex = 0;
                this.atStart = true;
                return;
            }
            // Other modes resolve areas if needed and rewind to the first area, resetting that
            // area's own cursor. With no areas, the cursor is left as it is.
            EnsureAreas();
            if (this.areas.Count > 0)
            {
                currentIndex = 0;
                currentArea = this.areas[0];
                currentArea.Reset();
            }
        }
        public override bool IsNumericValue()
        {
            // Steps the Const cursor in row-major order: the first call after Reset stays on
            // (0,0). Each later call moves one column right, wrapping to the next row. Example for
            // 2x2: true at (0,0), (0,1), (1,0), (1,1), then false with the cursor back at (0,0)
            // and atStart set again for a new pass.
            if (this.kind == ReferenceKind2.Const)
            {
                if (this.atStart)
                {
                    this.atStart = false;
                    return true;
                }
                // A scalar has a single position, so the second call ends the pass and re-arms for
                // the next one.
                if (matrix == null)
                {
                    atStart = true;
                    return false;
                }
                if (this.columnIndex < matrix.GetDimension(1) - 1)
                {
                    columnIndex++;
                    return true;
                }
                if (this.rowIndex < matrix.GetDimension(0) - 1)
                {
                    rowIndex++;
                    columnIndex = 0;
                    return true;
                }
                rowIndex = 0;
                columnIndex = 0;
                atStart = true;
                return false;
            }
            // Area modes step the current area first. When it is exhausted, the cursor moves to
            // the next area.
            if (currentArea == null)
            {
                return false;
            }
            if (currentArea.IsNumericValue())
            {
                return true;
            }
            // Past the last area the walk wraps back to area 0, resets it and reports the end of
            // the pass.
            if (currentIndex >= areas.Count - 1)
            {
                currentIndex = 0;
                currentArea = areas[0];
                currentArea.Reset();
                return false;
            }
            currentIndex++;
            currentArea = areas[currentIndex];
            currentArea.Reset();
            // Takes the new area's first step so the cursor already sits on its first cell.
            // Without this, the caller's next GetValue would read a cell the area had not yet
            // stepped onto.
            currentArea.IsNumericValue();
            return true;
        }
        public override bool IsTextValue()
        {
            // Same walk as IsNumericValue but column-major, with rows advancing fastest. Example
            // for 2x2: (0,0), (1,0), (0,1), (1,1), then false and re-armed. TryGetNumberWithError
            // and TryGetResult depend on this order.
            if (this.kind == ReferenceKind2.Const)
            {
                if (this.atStart)
                {
                    this.atStart = false;
                    return true;
                }
                if (matrix == null)
                {
                    atStart = true;
                    return false;
                }
                if (this.rowIndex < matrix.GetDimension(0) - 1)
                {
                    rowIndex++;
                    return true;
                }
                if (this.columnIndex < matrix.GetDimension(1) - 1)
                {
                    columnIndex++;
                    rowIndex = 0;
                    return true;
                }
                rowIndex = 0;
                columnIndex = 0;
                atStart = true;
                return false;
            }
            if (currentArea == null)
            {
                return false;
            }
            // Area modes follow the same area-to-area handoff as IsNumericValue, using this
            // column-major step on each area.
            if (currentArea.IsTextValue())
            {
                return true;
            }
            if (currentIndex >= areas.Count - 1)
            {
                currentIndex = 0;
                currentArea = areas[0];
                currentArea.Reset();
                return false;
            }
            currentIndex++;
            currentArea = areas[currentIndex];
            currentArea.Reset();
            currentArea.IsTextValue();
            return true;
        }
        public override CalcError GetError(bool raw = false)
        {
            // Returns the first error found. The matrix is scanned row by row, and raw chooses
            // RawType over Type for the test. A scalar is checked once. Without an error the
            // result is None.
            if (this.kind == ReferenceKind2.Const)
            {
                if (matrix != null)
                {
                    var rows = matrix.GetDimension(0);
                    var columns = matrix.GetDimension(1);
                    for (var i = 0; i < rows; i++)
                    {
                        for (var j = 0; j < columns; j++)
                        {
                            var x = matrix[i, j];
                            if ((raw ? x.RawType : x.Type) == ValueKind2.Error)
                            {
                                return x.ErrorValue;
                            }
                        }
                    }
                }
                else if ((raw ? constant.RawType : constant.Type) == ValueKind2.Error)
                {
                    return constant.ErrorValue;
                }
            }
            else
            {
                // Area modes report Null when there are no areas. Otherwise they return the first
                // area whose own GetError is not None, in area order.
                EnsureAreas();
                if (areas.Count == 0)
                {
                    return CalcError.Null;
                }
                foreach (var x in this.areas)
                {
                    var v = x.GetError(raw);
                    if (v != CalcError.None)
                    {
                        return v;
                    }
                }
            }
            return CalcError.None;
        }
        public override bool TryGetValue(out CalcValue value)
        {
            // Advances the shared cursor to the next value and leaves it one step past the value
            // returned. Call Reset before the first use.
            value = default(CalcValue);
            if (this.kind == ReferenceKind2.Const)
            {
                if (matrix != null)
                {
                    var rows = matrix.GetDimension(0);
                    var columns = matrix.GetDimension(1);
                    // Matrix cells of type Empty are skipped. The walk is row-major and resumes
                    // from the saved rowIndex and columnIndex on the next call.
                    while (this.rowIndex < rows)
                    {
                        while (this.columnIndex < columns)
                        {
                            if (this.matrix[rowIndex, columnIndex].Type != ValueKind2.Empty)
                            {
                                value = this.matrix[rowIndex, columnIndex];
                                this.columnIndex++;
                                return true;
                            }
                            this.columnIndex++;
                        }
                        this.columnIndex = 0;
                        this.rowIndex++;
                    }
                }
                else if (rowIndex == 0 && columnIndex == 0)
                {
                    value = this.constant;
                    this.columnIndex++;
                    return true;
                }
            }
            else
            {
                // Pulls values from the current area until it runs dry, then resets and moves to
                // the next one. After the last area it returns false with currentIndex equal to
                // areas.Count and currentArea still on the last area.
                while (true)
                {
                    if (currentArea.TryGetValue(out value))
                    {
                        return true;
                    }
                    currentIndex++;
                    if (currentIndex >= areas.Count)
                    {
                        return false;
                    }
                    currentArea = areas[currentIndex];
                    currentArea.Reset();
                }
            }
            return false;
        }
        public override bool TryGetNumber(out double value)
        {
            // Same walk as TryGetValue but yields only Number cells. Text, logical, error and
            // empty cells are passed over without any message.
            if (this.kind == ReferenceKind2.Const)
            {
                if (matrix != null)
                {
                    var rows = matrix.GetDimension(0);
                    var columns = matrix.GetDimension(1);
                    while (this.rowIndex < rows)
                    {
                        while (this.columnIndex < columns)
                        {
                            var x = this.matrix[rowIndex, columnIndex];
                            if (x.Type == ValueKind2.Number)
                            {
                                value = x.NumberValue;
                                this.columnIndex++;
                                return true;
                            }
                            this.columnIndex++;
                        }
                        this.columnIndex = 0;
                        this.rowIndex++;
                    }
                }
                else if (rowIndex == 0 && columnIndex == 0)
                {
                    if (constant.Type == ValueKind2.Number)
                    {
                        value = constant.NumberValue;
                        columnIndex++;
                        return true;
                    }
                    columnIndex++;
                }
            }
            else
            {
                // Delegates to each area's TryGetNumber in turn, resetting each new area before
                // reading it.
                while (true)
                {
                    if (currentArea.TryGetNumber(out value))
                    {
                        return true;
                    }
                    ++currentIndex;
                    if (currentIndex >= areas.Count)
                    {
                        return false;
                    }
                    currentArea = areas[currentIndex];
                    currentArea.Reset();
                }
            }
            value = 0;
            return false;
        }
        public override bool TryGetNumberWithError(ref CalcError error, out double value)
        {
            // Steps the cursor with the column-major IsTextValue and reads each position through
            // GetValue. It returns the first number found. An error cell is kept only if error was
            // still None, and the scan then goes on.
            while (this.IsTextValue())
            {
                var v = this.GetValue();
                if (v.Type == ValueKind2.Number)
                {
                    value = v.NumberValue;
                    return true;
                }
                if (v.Type == ValueKind2.Error && error == CalcError.None)
                {
                    error = v.ErrorValue;
                }
            }
            // Reached once the stepping pass ends. Because stepping re-arms itself, a later call
            // starts a fresh pass from the beginning.
            value = 0;
            return false;
        }
        public override bool TryGetResult(out CalcValue value)
        {
            // Same column-major scan as TryGetNumberWithError, but it returns the first value of
            // any type other than Empty.
            while (this.IsTextValue())
            {
                var v = this.GetValue();
                if (v.Type != ValueKind2.Empty)
                {
                    value = v;
                    return true;
                }
            }
            value = default(CalcValue);
            return false;
        }
        public override CalcValue GetValue()
        {
            // Reads the value at the cursor without moving it. For a scalar the cursor position is
            // not used.
            if (this.kind == ReferenceKind2.Const)
            {
                if (this.matrix != null)
                {
                    return this.matrix[rowIndex, columnIndex];
                }
                return this.constant;
            }
            if (this.kind == ReferenceKind2.Lambda)
            {
                // Lambda mode holds no value and yields a default CalcValue.
                return default(CalcValue);
            }
            EnsureAreas();
            if (this.currentArea == null)
            {
                // No current area, for example with an empty reference list, gives a Null error
                // value instead of throwing.
                return new CalcValue() { ErrorValue = CalcError.Null };
            }
            return currentArea.GetValue();
        }
        public override CalcValue GetValueFor(EvalContext context)
        {
            // Gives one value for implicit single-value use, independent of the cursor. A matrix
            // constant yields its top-left cell.
            if (this.kind == ReferenceKind2.Const)
            {
                if (this.matrix != null)
                {
                    return this.matrix[0, 0];
                }
                return this.constant;
            }
            if (this.kind == ReferenceKind2.Reference)
            {
                // No references gives Null, and more than one gives Value. Exactly one is
                // evaluated in context through its resolved area.
                if (this.references.Count == 0)
                {
                    return new CalcValue() { ErrorValue = CalcError.Null };
                }
                if (this.references.Count > 1)
                {
                    return new CalcValue() { ErrorValue = CalcError.Value };
                }
                EnsureAreas();
                return this.areas[0].Evaluate(context);
            }
            if (this.kind == ReferenceKind2.Lambda)
            {
                // Lambda mode cannot be reduced to a value and yields a Calc error.
                return new CalcValue() { ErrorValue = CalcError.Calc };
            }
            // Other mode behaves like Reference mode: several areas give Value, and a single area
            // is evaluated.
            if (areas.Count > 1)
            {
                return new CalcValue() { ErrorValue = CalcError.Value };
            }
            return this.areas[0].Evaluate(context);
        }
        public override CalcReferenceBase GetArea(int areaIndex)
        {
            if (this.kind == ReferenceKind2.Const)
            {
                // A Const operand is its own single area, so only index 0 is accepted.
                if (areaIndex != 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(areaIndex));
                }
                return this;
            }
            EnsureAreas();
            // Resolves the areas, then bounds-checks the index against the built areas and throws
            // when it is outside them.
            if (areaIndex < 0 || areaIndex >= areas.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(areaIndex));
            }
            return this.areas[areaIndex];
        }
        public override CalcValue GetCell(int row, int col)
        {
            if (this.kind == ReferenceKind2.Const)
            {
                if (matrix != null)
                {
                    // Coordinates beyond the matrix yield an NA value instead of throwing.
                    // Example: on a 2x3 matrix, GetCell(2,0) gives NA and GetCell(1,2) returns the
                    // stored cell.
                    if (row >= matrix.GetDimension(0) || col >= matrix.GetDimension(1))
                    {
                        return new CalcValue() { ErrorValue = CalcError.NA };
                    }
                    return this.matrix[row, col];
                }
                if (row == 0 && col == 0)
                {
                    return this.constant;
                }
                // A scalar answers only (0,0). Any other position throws ArgumentException naming
                // row if row is non-zero, otherwise col.
                if (row != 0)
                {
                    throw new ArgumentException(nameof(row));
                }
                throw new ArgumentException(nameof(col));
            }
            if (this.kind == ReferenceKind2.Lambda)
            {
                return new CalcValue() { ErrorValue = CalcError.Value };
            }
            EnsureAreas();
            // Area modes read from the area under the cursor and throw when none is current.
            if (this.currentArea == null)
            {
                throw new ArgumentException("_currentValue");
            }
            return currentArea.GetCell(row, col);
        }
        public override CalcValue GetCell(int row, int col, int area)
        {
            if (this.kind == ReferenceKind2.Const)
            {
                // Unlike the two-argument overload, a matrix constant is indexed here without the
                // NA bounds check. The area index is applied directly to the area list.
                if (area != 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(area));
                }
                if (matrix != null)
                {
                    return this.matrix[row, col];
                }
                if (row == 0 && col == 0)
                {
                    return this.constant;
                }
                if (row != 0)
                {
                    throw new ArgumentException(nameof(row));
                }
                throw new ArgumentException(nameof(col));
            }
            if (this.kind == ReferenceKind2.Lambda)
            {
                return new CalcValue() { ErrorValue = CalcError.Value };
            }
            EnsureAreas();
            return this.areas[area].GetCell(row, col);
        }
        public override double GetNumber(ref CalcError error, IntervalList regions, out int count)
        {
            // Sums the Number cells that lie inside regions and counts them. An error already
            // present on entry returns 0 at once with count 0.
            var q = 0.0;
            count = 0;
            if (error != CalcError.None)
            {
                return q;
            }
            if (this.kind == ReferenceKind2.Const)
            {
                if (matrix != null)
                {
                    // Tracks the row of the kept error. An error cell replaces it only if it lies
                    // on a smaller row. Example: errors met at row 5, then row 2, then row 3 leave
                    // the row-2 error.
                    var firstErrorRow = int.MaxValue;
                    // Each TextSpan gives a half-open column range [Start, End), and its Formats
                    // give half-open row ranges. So only cells in those row and column
                    // intersections are read.
                    foreach (TextSpan span in regions)
                    {
                        for (var col = span.Start; col < span.End; ++col)
                        {
                            foreach (IndexSpan rows in span.Formats)
                            {
                                for (var row = rows.Start; row < rows.End; ++row)
                                {
                                    var u = matrix[row, col];
                                    if (u.Type == ValueKind2.Number)
                                    {
                                        q += u.NumberValue;
                                        ++count;
                                    }
                                    else if (u.Type == ValueKind2.Error)
                                    {
                                        if (error == CalcError.None || row < firstErrorRow)
                                        {
                                            error = u.ErrorValue;
                                            firstErrorRow = row;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A scalar is converted through ValueConversion.ToNumber, which may set error.
                    // count is left at 0 in this overload.
                    q = ValueConversion.ToNumber(constant, ref error, base.Context, base.Calc);
                }
            }
            else
            {
                if (this.kind == ReferenceKind2.Lambda)
                {
                    error = CalcError.Value;
                    return 0d;
                }
                // An empty reference list reports Null. The error argument is still None at this
                // point because of the check at entry.
                if (this.kind == ReferenceKind2.Reference && this.references.Count == 0)
                {
                    error = CalcError.Null;
                    return 0d;
                }
                EnsureAreas();
                // Each area adds its partial sum and count. The areas share error by ref, so an
                // error set by one area is visible to the next.
                foreach (CalcReferenceBase area in areas)
                {
                    var v = 0;
                    q += area.GetNumber(ref error, regions, out v);
                    count += v;
                }
            }
            return q;
        }
        public override double GetNumber(ref CalcError error, CompareOp op, object criteria, out int count)
        {
            var q = 0.0;
            count = 0;
            // Only the area list is used. Each area applies op and criteria itself and returns its
            // own sum and count, which are added together.
            EnsureAreas();
            foreach (CalcReferenceBase area in areas)
            {
                var v = 0;
                q += area.GetNumber(ref error, op, criteria, out v);
                count += v;
            }
            return q;
        }
        public override double GetNumber(ref CalcError error, out int count, bool c = true)
        {
            // Sums every Number cell and counts them, keeping the first error met in row-major
            // order. Unlike the regions overload, an error on entry does not stop the scan.
            var q = 0.0;
            count = 0;
            if (this.kind == ReferenceKind2.Const)
            {
                if (matrix != null)
                {
                    var r = 0;
                    var v9 = 0;
                    var v = matrix.GetDimension(0);
                    var v0 = matrix.GetDimension(1);
                    var s = matrix.DefaultValue;
                    var t = s.RawType;
                    // When the default value is neither Number nor Error, or is the number zero,
                    // only the CellView window is scanned. Cells outside it are skipped and add
                    // nothing to the sum or to count. Example: a 1000x1 matrix with an Empty
                    // default and a window of rows 10 to 12 reads 3 cells.
                    if ((t != ValueKind2.Number && t != ValueKind2.Error)
                        || (t == ValueKind2.Number && s.NumberValue == 0d))
                    {
                        var d = matrix.CellView;
                        r = d.RowStart;
                        v = r + d.RowExtent;
                        v9 = d.ColumnStart;
                        v0 = v9 + d.ColumnExtent;
                    }
                    for (var i = r; i < v; ++i)
                    {
                        for (var j = v9; j < v0; ++j)
                        {
                            var u = matrix[i, j];
                            var u9 = u.Type;
                            if (u9 == ValueKind2.Number)
                            {
                                q += u.NumberValue;
                                ++count;
                            }
                            else if (u9 == ValueKind2.Error)
                            {
                                if (error == CalcError.None)
                                {
                                    error = u.ErrorValue;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A scalar contributes its converted value, and count is 1 even when the
                    // conversion fails.
                    q = ValueConversion.ToNumber(constant, ref error, base.Context, base.Calc);
                    count = 1;
                }
            }
            else
            {
                if (this.kind == ReferenceKind2.Lambda)
                {
                    error = CalcError.Value;
                    return 0;
                }
                // An empty reference list reports Null, but only if no error was already set.
                if (this.references.Count == 0)
                {
                    if (error == CalcError.None)
                    {
                        error = CalcError.Null;
                    }
                    return 0;
                }
                EnsureAreas();
                foreach (CalcReferenceBase area in this.areas)
                {
                    var c9 = 0;
                    q += area.GetNumber(ref error, out c9, true);
                    count += c9;
                }
            }
            return q;
        }
        public override double[,] ToArray(ref CalcError error)
        {
            // Sized from RowCount and ColumnCount before anything else. Non-number cells stay 0,
            // and an incoming error returns this zero array unchanged.
            var q = new double[this.RowCount, this.ColumnCount];
            if (error != CalcError.None)
            {
                return q;
            }
            if (this.kind == ReferenceKind2.Const)
            {
                if (this.matrix != null)
                {
                    var r = 0;
                    var s = 0;
                    var v = matrix.GetDimension(0);
                    var v0 = matrix.GetDimension(1);
                    var t = matrix.DefaultValue;
                    var u = t.RawType;
                    // Uses the same window rule as GetNumber: a default that is neither Number nor
                    // Error, or is numeric zero, restricts the copy to the CellView window.
                    if ((u != ValueKind2.Number && u != ValueKind2.Error)
                        || (u == ValueKind2.Number && t.NumberValue == 0d))
                    {
                        var d = this.matrix.CellView;
                        r = d.RowStart;
                        v = r + d.RowExtent;
                        s = d.ColumnStart;
                        v0 = s + d.ColumnExtent;
                    }
                    for (var i = r; i < v; ++i)
                    {
                        for (var j = s; j < v0; ++j)
                        {
                            var x = this.matrix[i, j];
                            var x0 = x.Type;
                            if (x0 == ValueKind2.Number)
                            {
                                q[i, j] = x.NumberValue;
                            }
                            else if (x0 == ValueKind2.Error)
                            {
                                // The first error cell stops the copy and returns the partly
                                // filled array with that error set.
                                error = x.ErrorValue;
                                return q;
                            }
                        }
                    }
                }
                else if (constant.Type == ValueKind2.Number)
                {
                    q[0, 0] = constant.NumberValue;
                }
                else if (constant.Type == ValueKind2.Error)
                {
                    error = constant.ErrorValue;
                }
            }
            else
            {
                // An empty reference list sets Null and returns the array sized from RowCount and
                // ColumnCount. Both are 0 when no area exists.
                if (references.Count == 0)
                {
                    error = CalcError.Null;
                    return q;
                }
                EnsureAreas();
                // Only the first area is converted, and its own array is returned in place of q.
                return areas[0].ToArray(ref error);
            }
            return q;
        }
        public override void OnClear()
        {
            if (this.kind == ReferenceKind2.Const && this.matrix != null)
            {
                // Only a matrix held in Const mode is released. The field itself keeps its value.
                this.matrix.Release();
            }
        }
        public override CellMatrix GetRange(int areaIndex = 0, AllocationKind allocation = AllocationKind.None)
        {
            if (this.kind == ReferenceKind2.Const)
            {
                if (this.matrix != null)
                {
                    // Returns the stored matrix itself, not a copy, so writes through the result
                    // change this operand.
                    return this.matrix;
                }
                var v = RowCount;
                var v0 = ColumnCount;
                // A scalar is wrapped in a 1x1 matrix, as RowCount and ColumnCount are both 1 in
                // that case.
                var v9 = new CellMatrix(v, v0, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                v9[0, 0] = constant;
                return v9;
            }
            if (this.kind == ReferenceKind2.Lambda)
            {
                // Lambda mode yields a 1x1 matrix holding a Calc error.
                var v = 1;
                var v0 = 1;
                var v9 = new CellMatrix(v, v0, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                v9[0, 0] = new CalcValue() { ErrorValue = CalcError.Calc };
                return v9;
            }
            if (this.references.Count == 0)
            {
                var v = RowCount;
                var v0 = ColumnCount;
                var v9 = new CellMatrix(v, v0, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                v9[0, 0] = new CalcValue() { ErrorValue = CalcError.Null };
                return v9;
            }
            else
            {
                EnsureAreas();
                // Returns the requested area's matrix, asking that area for its area 0 with the
                // given allocation kind.
                return this.areas[areaIndex].GetRange(0, allocation);
            }
        }
        public override int CountCells(CriteriaTypeFlags flags = CriteriaTypeFlags.All)
        {
            var q = 0;
            // With All, this returns the total number of cells: the matrix cell count, 1 for a
            // scalar, 0 for Lambda or no references, otherwise the sum over the areas.
            if (flags == CriteriaTypeFlags.All)
            {
                if (this.kind == ReferenceKind2.Const)
                {
                    if (this.matrix != null)
                    {
                        q = this.matrix.CellCount;
                    }
                    else
                    {
                        q = 1;
                    }
                }
                else
                {
                    if (this.kind == ReferenceKind2.Lambda)
                    {
                        return 0;
                    }
                    if (this.references.Count > 0)
                    {
                        EnsureAreas();
                        foreach (CalcReferenceBase area in areas)
                        {
                            q += area.CountCells(CriteriaTypeFlags.All);
                        }
                    }
                }
                return q;
            }
            // For specific flags, the Const path walks values with Reset and TryGetValue. This
            // moves the shared cursor, so any walk in progress is lost.
            if (this.kind == ReferenceKind2.Const)
            {
                var v = 0;
                CalcValue v0;
                Reset();
                while (TryGetValue(out v0))
                {
                    // v counts the values the walk visited. TryGetValue skips Empty matrix cells,
                    // so those cells are not visited here.
                    ++v;
                    switch (v0.Type)
                    {
                        case ValueKind2.Empty:
                            if ((flags & CriteriaTypeFlags.Empty) == CriteriaTypeFlags.Empty)
                            {
                                ++q;
                            }
                            break;
                        case ValueKind2.Number:
                            if ((flags & CriteriaTypeFlags.Number) == CriteriaTypeFlags.Number)
                            {
                                ++q;
                            }
                            break;
                        case ValueKind2.Text:
                            {
                                // If every Text bit is requested, all text counts. If only part of
                                // them is requested, the text is tested for emptiness and counted
                                // only when that part is EmptyText for an empty string or
                                // NonEmptyText for a non-empty one.
                                var v9 = flags & CriteriaTypeFlags.Text;
                                if (v9 == CriteriaTypeFlags.Text)
                                {
                                    ++q;
                                }
                                else if (v9 != 0)
                                {
                                    if (string.IsNullOrEmpty(v0.GetText(base.Context)))
                                    {
                                        if (v9 == CriteriaTypeFlags.EmptyText)
                                        {
                                            ++q;
                                        }
                                        break;
                                    }
                                    if (v9 == CriteriaTypeFlags.NonEmptyText)
                                    {
                                        ++q;
                                    }
                                }
                                break;
                            }
                        case ValueKind2.Logical:
                            if ((flags & CriteriaTypeFlags.Logical) == CriteriaTypeFlags.Logical)
                            {
                                ++q;
                            }
                            break;
                        case ValueKind2.Error:
                            if ((flags & CriteriaTypeFlags.Error) == CriteriaTypeFlags.Error)
                            {
                                ++q;
                            }
                            break;
                    }
                }
                if ((flags & CriteriaTypeFlags.Empty) == CriteriaTypeFlags.Empty)
                {
                    // Adds back the Empty cells the walk skipped, as the total cell count minus
                    // the visited ones. Example: a 3x1 matrix [5, Empty, "a"] with Number and
                    // Empty flags visits 2 cells and counts 1, then adds 3-2, giving 2.
                    q += CountCells(CriteriaTypeFlags.All) - v;
                }
            }
            else
            {
                if (this.kind == ReferenceKind2.Lambda)
                {
                    return 0;
                }
                if (this.references.Count > 0)
                {
                    EnsureAreas();
                    foreach (CalcReferenceBase area in areas)
                    {
                        // Each area applies the same flags, and the counts are added.
                        q += area.CountCells(flags);
                    }
                }
            }
            return q;
        }
        public override int CountMatches(ref CalcError error, CompareOp op, object criteria)
        {
            var d = false;
            // NotEqualsTo is counted as EqualsTo and then complemented at the end. Because of
            // this, Matches never receives NotEqualsTo from here.
            if (op == CompareOp.NotEqualsTo)
            {
                d = true;
                op = CompareOp.EqualsTo;
            }
            var q = 0;
            if (this.kind == ReferenceKind2.Const)
            {
                if (this.matrix != null)
                {
                    for (var i = 0; i < this.matrix.GetDimension(0); ++i)
                    {
                        for (var j = 0; j < this.matrix.GetDimension(1); ++j)
                        {
                            // Every matrix cell is tested with the owner's culture formats,
                            // including empty cells, which never match.
                            if (Matches(ref error, matrix[i, j], op, criteria, this.Owner.Culture))
                            {
                                q++;
                            }
                        }
                    }
                }
                else if (Matches(ref error, constant, op, criteria, this.Owner.Culture))
                {
                    ++q;
                }
            }
            else
            {
                if (this.kind == ReferenceKind2.Lambda)
                {
                    // Lambda mode returns 0 before the complement step, even for NotEqualsTo.
                    return 0;
                }
                // No references gives 0 and reports Null if no error was already set.
                if (this.references.Count == 0)
                {
                    if (error == CalcError.None)
                    {
                        error = CalcError.Null;
                    }
                    return 0;
                }
                EnsureAreas();
                foreach (CalcReferenceBase v in areas)
                {
                    q += v.CountMatches(ref error, op, criteria);
                }
            }
            if (d)
            {
                // Complement against all cells, so empty cells and cells of another type count as
                // not equal. Example: 4 cells with 1 match give 3.
                return CountCells(CriteriaTypeFlags.All) - q;
            }
            return q;
        }
        public override IntervalList FindMatch(IntervalList regions, CompareOp op, object criteria)
        {
            // Const mode does not support this search and throws NotSupportedException.
            if (this.kind == ReferenceKind2.Const)
            {
                throw new NotSupportedException();
            }
            if (references.Count > 0)
            {
                EnsureAreas();
                // Only the first area is searched. An empty reference list gives an empty interval
                // list.
                return areas[0].FindMatch(regions, op, criteria);
            }
            return new IntervalList();
        }
        private bool Matches(ref CalcError error, CalcValue value, CompareOp op, object criteria, InvariantFormats formats)
        {
            // Compares only when the value's type fits the criteria's runtime type: a number with
            // a double, text with a string, a logical with a bool, an error with a CalcError. Any
            // other pairing, and every Empty value, gives false.
            if (value.Type == ValueKind2.Number)
            {
                if (criteria is double)
                {
                    if (CriteriaEvaluator.CompareNumbers(op, value.NumberValue, (double)criteria))
                    {
                        return true;
                    }
                }
            }
            else if (value.Type == ValueKind2.Text)
            {
                if (criteria is string)
                {
                    var q = value.GetText(base.Context);
                    if (CriteriaEvaluator.CompareStrings(op, q, (string)criteria))
                    {
                        return true;
                    }
                }
                else if (criteria is double)
                {
                    // Text against a numeric criterion is tried only for equality, by reading the
                    // text as a number in the given formats.
                    if (op == CompareOp.EqualsTo)
                    {
                        if (CriteriaEvaluator.MatchNumericText(op, value.GetText(base.Context), (double)criteria, formats))
                        {
                            return true;
                        }
                    }
                }
            }
            else if (value.Type == ValueKind2.Logical)
            {
                if (criteria is bool)
                {
                    if (CriteriaEvaluator.CompareLogicals(op, value.LogicalValue, (bool)criteria))
                    {
                        return true;
                    }
                }
            }
            else if (value.Type == ValueKind2.Error)
            {
                if (criteria is CalcError)
                {
                    if (CriteriaEvaluator.CompareErrors(op, value.ErrorValue, (CalcError)criteria))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public override double GetNumberOrZero(ref CalcError error, bool b)
        {
            // Despite the name, this returns the largest number found. NaN means none has been
            // seen yet, so an operand with no numbers returns NaN.
            var q = double.NaN;
            if (this.kind == ReferenceKind2.Const)
            {
                if (matrix != null)
                {
                    // Scans the whole matrix when the default value is Number or Error. Otherwise
                    // it scans only the CellView window, so numeric-zero defaults outside the
                    // window take part in the maximum.
                    this.GetBounds(out var v, out var v0, out var v9, out var v99, ValueKind2.Number, ValueKind2.Error);
                    for (var i = v; i < v9; ++i)
                    {
                        for (var j = v0; j < v99; ++j)
                        {
                            var s = matrix[i, j];
                            if (s.Type == ValueKind2.Number)
                            {
                                var t = s.NumberValue;
                                if (double.IsNaN(q) || q < t)
                                {
                                    q = t;
                                }
                            }
                            else if (s.Type == ValueKind2.Error && s.ErrorValue != CalcError.None)
                            {
                                // Each error cell overwrites error, so the last one in row-major
                                // order is kept.
                                error = s.ErrorValue;
                            }
                        }
                    }
                }
                else
                {
                    q = ValueConversion.ToNumber(constant, ref error, base.Context, base.Calc);
                }
            }
            else
            {
                if (this.kind == ReferenceKind2.Lambda)
                {
                    error = CalcError.Value;
                    return 0;
                }
                if (this.references.Count == 0)
                {
                    if (error == CalcError.None)
                    {
                        error = CalcError.Null;
                    }
                    // An empty reference list returns NaN with Null, while Lambda mode returns 0
                    // with Value.
                    return q;
                }
                EnsureAreas();
                foreach (CalcReferenceBase area in areas)
                {
                    // Takes the maximum over the areas' results and ignores areas that report NaN.
                    // Example: area results NaN, 3 and 7 give 7.
                    var r = area.GetNumberOrZero(ref error, b);
                    if (!double.IsNaN(r))
                    {
                        if (double.IsNaN(q) || q < r)
                        {
                            q = r;
                        }
                    }
                }
            }
            return q;
        }
        public override double GetNumberOrDefault(ref CalcError error, bool b)
        {
            // Mirror of GetNumberOrZero that keeps the smallest number instead. It has the same
            // NaN start, bounds rule and last-error-wins handling.
            var q = double.NaN;
            if (this.kind == ReferenceKind2.Const)
            {
                if (matrix != null)
                {
                    this.GetBounds(out var v, out var v0, out var v9, out var v99, ValueKind2.Number, ValueKind2.Error);
                    for (var i = v; i < v9; ++i)
                    {
                        for (var j = v0; j < v99; ++j)
                        {
                            var s = matrix[i, j];
                            if (s.Type == ValueKind2.Number)
                            {
                                var t = s.NumberValue;
                                if (double.IsNaN(q) || q > t)
                                {
                                    q = t;
                                }
                            }
                            else if (s.Type == ValueKind2.Error && s.ErrorValue != CalcError.None)
                            {
                                error = s.ErrorValue;
                            }
                        }
                    }
                }
                else
                {
                    q = ValueConversion.ToNumber(constant, ref error, base.Context, base.Calc);
                }
            }
            else
            {
                if (this.kind == ReferenceKind2.Lambda)
                {
                    error = CalcError.Value;
                    return 0;
                }
                if (this.references.Count == 0)
                {
                    if (error == CalcError.None)
                    {
                        error = CalcError.Null;
                    }
                    return q;
                }
                EnsureAreas();
                foreach (CalcReferenceBase area in areas)
                {
                    // Takes the minimum over the areas' non-NaN results. Example: area results 4,
                    // NaN and -2 give -2.
                    var r = area.GetNumberOrDefault(ref error, b);
                    if (!double.IsNaN(r))
                    {
                        if (double.IsNaN(q) || q > r)
                        {
                            q = r;
                        }
                    }
                }
            }
            return q;
        }
        private void GetBounds(out int firstRow, out int firstColumn, out int lastRow, out int lastColumn, ValueKind2 e, ValueKind2 f)
        {
            // Produces half-open row and column bounds for a matrix scan. The whole matrix is used
            // unless the default value's raw kind is neither e nor f, in which case the bounds
            // shrink to the CellView window. Example: a 100x100 matrix with an Empty default and a
            // window starting at row 2 with extent 3 scans rows 2 to 4.
            firstRow = 0;
            firstColumn = 0;
            lastRow = matrix.GetDimension(0);
            lastColumn = matrix.GetDimension(1);
            var v0 = matrix.DefaultValue.RawType;
            if (v0 != e && v0 != f)
            {
                var v9 = matrix.CellView;
                firstRow = v9.RowStart;
                lastRow = firstRow + v9.RowExtent;
                firstColumn = v9.ColumnStart;
                lastColumn = firstColumn + v9.ColumnExtent;
            }
        }
        public override object GetObject()
        {
            // Converts cell values with ToObject.
            return GetObjectCore(false);
        }
        public override object GetRawValue()
        {
            // Converts cell values with ToBoxedValue.
            return GetObjectCore(true);
        }
        private object GetObjectCore(bool raw)
        {
            // A matrix becomes an object[,] of the same shape, converted cell by cell. A scalar
            // becomes a single object. The raw flag only chooses between ToBoxedValue and
            // ToObject.
            if (this.kind == ReferenceKind2.Const)
            {
                if (matrix != null)
                {
                    var v = matrix.GetDimension(0);
                    var v0 = matrix.GetDimension(1);
                    var v9 = new object[v, v0];
                    if (raw)
                    {
                        for (var i = 0; i < v; ++i)
                        {
                            for (var j = 0; j < v0; ++j)
                            {
                                var s = matrix[i, j];
                                var o = s.ToBoxedValue(base.Context);
                                v9[i, j] = o;
                            }
                        }
                    }
                    else
                    {
                        for (var i = 0; i < v; ++i)
                        {
                            for (var j = 0; j < v0; ++j)
                            {
                                var s = matrix[i, j];
                                var o = s.ToObject(base.Context);
                                v9[i, j] = o;
                            }
                        }
                    }
                    return v9;
                }
                if (raw)
                {
                    return constant.ToBoxedValue(base.Context);
                }
                return constant.ToObject(base.Context);
            }
            else
            {
                if (this.kind == ReferenceKind2.Lambda)
                {
                    // Lambda mode and an empty reference list return the CalcError value itself as
                    // the object.
                    return CalcError.Value;
                }
                if (this.references.Count == 0)
                {
                    return CalcError.Null;
                }
                EnsureAreas();
                // Area modes return a list with one converted object per area, in area order.
                var v = new List<object>();
                if (raw)
                {
                    foreach (CalcReferenceBase area in this.areas)
                    {
                        v.Add(area.GetRawValue());
                    }
                }
                else
                {
                    foreach (CalcReferenceBase area in this.areas)
                    {
                        v.Add(area.GetObject());
                    }
                }
                return v;
            }
        }
        public override void OnReset()
        {
            // Each scalar setter writes one value into constant, drops any matrix and boxed value,
            // and switches to Const. The cursor is not touched, so call Reset before walking the
            // new value.
            this.constant.Clear();
            this.matrix = null;
            this.boxedValue = null;
            this.kind = ReferenceKind2.Const;
        }
        public override void OnNumber(double value)
        {
            this.constant.NumberValue = value;
            this.matrix = null;
            this.boxedValue = null;
            this.kind = ReferenceKind2.Const;
        }
        public override void OnText(string value)
        {
            this.constant.TextValue = value;
            this.matrix = null;
            this.boxedValue = null;
            this.kind = ReferenceKind2.Const;
        }
        public override void OnLogical(bool value)
        {
            this.constant.LogicalValue = value;
            this.matrix = null;
            this.boxedValue = null;
            this.kind = ReferenceKind2.Const;
        }
        public override void OnError(CalcError value)
        {
            this.constant.ErrorValue = value;
            this.matrix = null;
            this.boxedValue = null;
            this.kind = ReferenceKind2.Const;
        }
        public override void OnValue(CalcValue value)
        {
            this.constant = value;
            this.matrix = null;
            this.boxedValue = null;
            this.kind = ReferenceKind2.Const;
        }
        public override void OnArea(CellMatrix value)
        {
            // Keeps the given matrix itself, not a copy. constant stays as it was but is ignored
            // while a matrix is set.
            this.matrix = value;
            this.boxedValue = null;
            this.kind = ReferenceKind2.Const;
        }
        public void SetNumbers(double[,] values)
        {
            // The double array is converted into a CellMatrix, which then serves as the Const
            // matrix.
            this.matrix = ArrayExtensions.ToCellMatrix(values);
            this.boxedValue = null;
            this.kind = ReferenceKind2.Const;
        }
        public void SetReferences(IEnumerable<CellReference> values)
        {
            // Takes a snapshot with ToList. The areas are rebuilt lazily by EnsureAreas.
            this.references = values.ToList();
            this.areasResolved = false;
            this.matrix = null;
            this.boxedValue = null;
            this.kind = ReferenceKind2.Reference;
        }
        public void SetReference(CellReference reference)
        {
            // A single reference still goes into a fresh list, so AreaCount gives 1 and
            // EnsureAreas builds one area.
            this.references = new List<CellReference>();
            this.references.Add(reference);
            this.areasResolved = false;
            this.matrix = null;
            this.boxedValue = null;
            this.kind = ReferenceKind2.Reference;
        }
        public override void OnChild(EvalContext context, CalcReferenceBase child)
        {
            // Adopts the result of a child operand. A missing child becomes an empty default
            // value.
            if (child == null)
            {
                this.OnValue(default(CalcValue));
                return;
            }
            // Cleared up front because the Reference and Other branches below do not go through a
            // setter that clears it.
            this.boxedValue = null;
            {
                if (child.RefKind == ReferenceKind2.Reference)
                {
                    var r = CalcError.None;
                    // A reference child hands over its ranges, resolved against the current
                    // sheet's name. The error reported by GetRanges is not kept.
                    this.Ranges = child.GetRanges(context.Sheet.Name, ref r);
                    return;
                }
            }
            if (child.RefKind == ReferenceKind2.Other)
            {
                if (this.areas == null)
                {
                    this.areas = new List<CalcReferenceBase>();
                }
                else
                {
                    this.areas.Clear();
                }
                {
                    // For a CalcRange child, its area objects are added directly, so both operands
                    // share the same area instances. The kind becomes Other, and EnsureAreas will
                    // not rebuild these areas.
                    if (child is CalcRange v)
                    {
                        this.areas.AddRange(v.areas);
                    }
                    else
                    {
                        this.areas.Add(child);
                    }
                }
                this.kind = ReferenceKind2.Other;
                return;
            }
            {
                if (child is CalcRange v && v.BoxedValue != null)
                {
                    // A boxed child value is stored again through SetBoxed, which adds the object
                    // to the owner's object table under this operand.
                    SetBoxed(v.BoxedValue);
                    return;
                }
            }
            {
                if (child is CalcRange v && v.matrix != null)
                {
                    // The child's matrix is cloned, so later changes to the child's matrix do not
                    // reach this operand.
                    this.OnArea(v.matrix.Clone());
                    return;
                }
            }
            // Any other child is evaluated in context and kept as a scalar constant.
            this.OnValue(child.Evaluate(context));
        }
        public void SetBoxed(object value)
        {
            // A null object gives a default value with no object-table entry.
            var q = default(CalcValue);
            if (value != null)
            {
                // The object is added to the owner locale's object table. The returned index is
                // stored in the value's UserIndex.
                var v = this.Owner.Locale.ObjectTable.Add(value, 1);
                q.UserIndex = v;
            }
            this.OnValue(q);
            // Must come after OnValue, because OnValue resets boxedValue to null.
            this.boxedValue = value;
        }
        public override IndexSpan Transpose(bool value)
        {
            // Starts from the full span [0, int.MaxValue) and narrows it to the overlap of every
            // area's span: the largest start and the smallest end. Example: areas giving [2,10)
            // and [5,20) produce [5,10). Const mode returns the full span.
            var q = new IndexSpan() { End = int.MaxValue };
            if (this.kind == ReferenceKind2.Const)
            {
                return q;
            }
            EnsureAreas();
            foreach (CalcReferenceBase area in areas)
            {
                var v = area.Transpose(value);
                if (q.Start < v.Start)
                {
                    q.Start = v.Start;
                }
                if (q.End > v.End)
                {
                    q.End = v.End;
                }
            }
            return q;
        }
        public override CalcReferenceBase Clone()
        {
            // The copy shares the owner, gets its own copies of the matrix, the reference list and
            // every area, and continues the walk from the same cursor. It starts with no boxed
            // value and no entry table.
            var q = new CalcRange(owner, true);
            q.kind = this.kind;
            q.areasResolved = this.areasResolved;
            q.constant = this.constant;
            if (this.matrix != null)
            {
                q.matrix = this.matrix.Clone();
            }
            q.rowIndex = this.rowIndex;
            q.columnIndex = this.columnIndex;
            q.atStart = this.atStart;
            if (this.references != null)
            {
                q.references = new List<CellReference>();
                foreach (CellReference u in this.references)
                {
                    q.references.Add(u);
                }
            }
            if (this.areas != null)
            {
                q.areas = new List<CalcReferenceBase>();
                foreach (CalcReferenceBase r in this.areas)
                {
                    q.areas.Add(r.Clone());
                }
            }
            q.currentIndex = this.currentIndex;
            if (this.currentArea != null)
            {
                // The clone points at its own cloned area rather than at this instance's area.
                // An index left past the end by an exhausted walk maps to the last area.
                q.currentArea = q.areas[Math.Min(q.currentIndex, q.areas.Count - 1)];
            }
            return q;
        }
        private void EnsureAreas()
        {
            // Builds areas only in Reference mode and only when they are stale. Later calls return
            // at once until a reference setter marks them stale again.
            if (this.kind == ReferenceKind2.Reference && this.areasResolved == false)
            {
                if (this.areas == null)
                {
                    this.areas = new List<CalcReferenceBase>();
                }
                else
                {
                    this.areas.Clear();
                }
                foreach (CellReference r in this.references)
                {
                    // Each reference becomes an operand made by the owner's locale. The operand
                    // gets this owner and a Transpose(true) call before it is stored.
                    var v = this.Owner.Locale.CreateFormula(r, true);
                    v.Owner = this.owner;
                    v.Transpose(true);
                    this.areas.Add(v);
                }
                // The cursor starts on the first area. With no references it becomes -1 and null,
                // which the count and value readers treat as empty.
                if (this.areas.Count > 0)
                {
                    this.currentIndex = 0;
                    this.currentArea = this.areas[0];
                }
                else
                {
                    this.currentIndex = -1;
                    this.currentArea = null;
                }
                this.areasResolved = true;
            }
        }
        public override Argument EntryTable
        {
            get
            {
                return this.entryTable;
            }
            set
            {
                // Setting an entry table switches to Lambda mode. Most readers then return Value
                // or Calc errors, zero counts, or defaults.
                this.entryTable = value;
                this.kind = ReferenceKind2.Lambda;
            }
        }
        public override CalcReferenceBase[] GetChildren(Orientation3 orientation, EvalContext context)
        {
            // Splits the operand's values into one Const child per row or per column, each holding
            // a new 1xN or Nx1 matrix copied from GetRange, which is area 0 in reference modes.
            // Example: a 2x3 range split by Row gives 2 children of 1x3; any other orientation
            // gives 3 children of 2x1.
            var r = this.GetRange();
            if (orientation == Orientation3.Row)
            {
                var q = new CalcReferenceBase[this.RowCount];
                for (var i = 0; i < this.RowCount; ++i)
                {
                    var s = new CellMatrix(1, this.ColumnCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                    for (var j = 0; j < this.ColumnCount; ++j)
                    {
                        s[0, j] = r[i, j];
                    }
                    var child = new CalcRange(this.Owner, true);
                    child.OnArea(s);
                    q[i] = child;
                }
                return q;
            }
            else
            {
                var q = new CalcReferenceBase[this.ColumnCount];
                for (var i = 0; i < this.ColumnCount; ++i)
                {
                    var s = new CellMatrix(this.RowCount, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                    for (var j = 0; j < this.RowCount; ++j)
                    {
                        s[j, 0] = r[j, i];
                    }
                    var child = new CalcRange(this.Owner, true);
                    child.OnArea(s);
                    q[i] = child;
                }
                return q;
            }
        }
    }
}
