/*
 * Represents a rectangular cell range as two corner cell references, top-left and bottom-right,
 * each holding a row, a column and a relation flag that says which of its coordinates are offsets
 * from a context cell. A row or column of -1 marks an omitted coordinate, so the same struct can
 * also hold whole-row, whole-column and single-corner references, and many members treat -1
 * specially. The members fall into four groups: predicates that classify the reference, in-place
 * edits that shift or clip coordinates when rows or columns are inserted or removed, conversions
 * that resolve relative parts against a context row and column, and set operations such as union,
 * intersection and containment. Because this is a struct, the void methods change only the
 * variable they are called on, not any copy held elsewhere. RangeReferenceWithSource pairs a
 * reference with the IReferenceSource it belongs to, so the pair can be compared and hashed as a
 * unit.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine {
    /// <summary>
    /// Represents a reference to cell range.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{FormulaEngine.UnparseA1Reference(this),nq}")]
    public struct RangeReference : IEquatable<RangeReference>, IComparable<RangeReference> {
        /// <summary>
        /// Represents an empty range reference.
        /// </summary>
        public readonly static RangeReference Empty;
        /// <summary>
        /// Mutable copy of the empty value that internal code returns, for example from
        /// IntersectWith when two ranges do not meet; the public Empty is a readonly copy of it.
        /// </summary>
        internal static RangeReference EmptyInternal;
        /// <summary>
        /// Corner fields are read and written directly by internal code, which is why most members
        /// here use _row, _column and _relation rather than the public properties.
        /// </summary>
        internal CellReference _topLeft;
        internal CellReference _bottomRight;

        /// <summary>
        /// Both corners must be set before Empty is assigned, because assigning a struct copies it;
        /// copying first would leave Empty with default corners instead of
        /// CellReference.EmptyInternal.
        /// </summary>
        static RangeReference() {
            EmptyInternal._topLeft = CellReference.EmptyInternal;
            EmptyInternal._bottomRight = CellReference.EmptyInternal;
            Empty = EmptyInternal;
        }

        /// <summary>
        /// Gets top left cell reference of the range.
        /// </summary>
        /// <value>Returned value can be empty.</value>
        public CellReference TopLeft {
            get {
                return _topLeft;
            }
        }

        /// <summary>
        /// Gets bottom right cell reference of the range.
        /// </summary>
        /// <value>Returned value can be empty.</value>
        public CellReference BottomRight {
            get {
                return _bottomRight;
            }
        }

        /// <summary>
        /// Combines both corners' relations with bitwise OR, so a relative flag on either corner
        /// makes the result differ from Absolute and the method return false.
        /// </summary>
        internal bool IsAbsolute() {
            return (_topLeft._relation | _bottomRight._relation) == CellRelation.Absolute;
        }

        /// <summary>
        /// Uses bitwise AND, so the result equals Relative only when both corners carry every flag
        /// that Relative has.
        /// </summary>
        internal bool IsRelative() {
            return (_topLeft._relation & _bottomRight._relation) == CellRelation.Relative;
        }

        /// <summary>
        /// A range whose corners have different relations, or whose corners are only partly
        /// relative, counts as mixed.
        /// </summary>
        internal bool IsMixedReference() {
            return !this.IsAbsolute() && !this.IsRelative();
        }

        /// <summary>
        /// A missing bottom-right corner is never valid, even when the top-left cell is; when the
        /// top-left check fails, whole-row and whole-column forms are still accepted because their
        /// -1 marker is meant to fail the per-cell check.
        /// </summary>
        internal bool IsValid() {
            if (_bottomRight.IsEmpty())
                return false;
            if (_topLeft.IsValid()) {
                return _bottomRight.IsValid();
            } else {
                return this.IsWholeColumn || this.IsWholeRow;
            }
        }

        /// <summary>
        /// Requires a single-corner reference whose row is negative and whose relation value is
        /// numerically below RowRelative.
        /// </summary>
        internal bool IsLetterOnly() {
            return _bottomRight.IsEmpty() && _topLeft._row < 0 && _topLeft._relation < CellRelation.RowRelative;
        }

        /// <summary>
        /// Bit value 1 is the flag the code tests as column-relative here, in Create and in
        /// Reorder; this holds only when both corners have that bit set.
        /// </summary>
        internal bool IsColumnRelative() {
            return ((byte)_topLeft._relation & (byte)_bottomRight._relation & 1) != 0;
        }

        /// <summary>
        /// Aggressive inlining asks the JIT to inline this small wrapper; the work itself is done
        /// by CellReference.DeapplyContextCell on each corner.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void DeapplyContextCell(int row, int column) {
            _topLeft.DeapplyContextCell(row, column);
            _bottomRight.DeapplyContextCell(row, column);
        }

        /// <summary>
        /// ANDs the two relations before comparing, so both corners must have a value that keeps
        /// the combined result at or above RowRelative.
        /// </summary>
        internal bool IsRowRelative() {
            return ((byte)_topLeft._relation & (byte)_bottomRight._relation) >= (byte)CellRelation.RowRelative;
        }

        /// <summary>
        /// True only when neither corner has the RowRelative bit, meaning both rows are fixed
        /// indices.
        /// </summary>
        internal bool IsRowAbsolute() {
            return (((byte)_topLeft._relation | (byte)_bottomRight._relation) & (byte)CellRelation.RowRelative) == 0;
        }

        /// <summary>
        /// ORs the relations, so a single row-relative corner is enough for this to return true.
        /// </summary>
        internal bool ContainsRowRelative() {
            return ((byte)_topLeft._relation | (byte)_bottomRight._relation) >= (byte)CellRelation.RowRelative;
        }

        /// <summary>
        /// Checks the coordinates against the size of the given source, handling the two
        /// omitted-axis forms first: a whole column checks only columns and a whole row checks only
        /// rows. Column indices are accepted up to and including source.ColumnCount, while row
        /// indices must stay below source.RowCount.
        /// </summary>
        internal bool IsValid(IReferenceSource source) {
            if (_topLeft._row == -1 && (_topLeft._relation & CellRelation.RowRelative) == 0) {
                return _topLeft._column >= 0 && _topLeft._column <= source.ColumnCount && _bottomRight._column >= 0 && _bottomRight._column <= source.ColumnCount;
            }
            if (_topLeft._column == -1 && (_topLeft._relation & CellRelation.ColumnRelative) == 0) {
                return _topLeft._row >= 0 && _topLeft._row < source.RowCount && _bottomRight._row >= 0 && _bottomRight._row < source.RowCount;
            }
            // General case: all four coordinates must lie in range. With RowCount 100, a range
            // with rows 0..99 passes and one with a bottom row of 100 fails.
            return _topLeft._row >= 0 && _topLeft._row < source.RowCount &&
                _topLeft._column >= 0 && _topLeft._column <= source.ColumnCount &&
                _bottomRight._row >= 0 && _bottomRight._row < source.RowCount &&
                _bottomRight._column >= 0 && _bottomRight._column <= source.ColumnCount;
        }

        /// <summary>
        /// Gets zero-based column of the top left cell.
        /// </summary>
        /// <value>-1 if column is omitted.</value>
        public int Column {
            get {
                return _topLeft._column;
            }
        }

        /// <summary>
        /// Gets zero-based row of the top left cell.
        /// </summary>
        /// <value>-1 if row is omitted.</value>
        public int Row {
            get {
                return _topLeft._row;
            }
        }

        /// <summary>
        /// Gets zero-based column of the bottom right cell.
        /// </summary>
        /// <value>-1 if column is omitted.</value>
        public int Column2 {
            get {
                return _bottomRight._column;
            }
        }

        /// <summary>
        /// Gets zero-based row of the bottom right cell.
        /// </summary>
        /// <value>-1 if row is omitted.</value>
        public int Row2 {
            get {
                return _bottomRight._row;
            }
        }

        /// <summary>
        /// Gets relation position of top left column and row.
        /// </summary>
        public CellRelation Relation {
            get {
                return _topLeft._relation;
            }
        }

        /// <summary>
        /// Gets relation position of bottom right column and row.
        /// </summary>
        public CellRelation Relation2 {
            get {
                return _bottomRight._relation;
            }
        }

        /// <summary>
        /// Each corner transposes itself through CellReference.Transpose; the two corners are not
        /// exchanged.
        /// </summary>
        internal void Transpose() {
            this._topLeft.Transpose();
            this._bottomRight.Transpose();
        }

        /// <summary>
        /// The &gt;= 0 check keeps a whole-row reference, whose columns are both -1, from counting
        /// as a single column.
        /// </summary>
        internal bool IsSingleColumn {
            get {
                return _bottomRight._column >= 0 && _bottomRight._column == _topLeft._column;
            }
        }

        /// <summary>
        /// The &gt;= 0 check keeps a whole-column reference, whose rows are both -1, from counting
        /// as a single row.
        /// </summary>
        internal bool IsSingleRow {
            get {
                return _bottomRight._row >= 0 && _bottomRight._row == _topLeft._row;
            }
        }

        /// <summary>
        /// Returns true if the reference points to a whole row.
        /// </summary>
        public bool IsWholeRow {
            // A column of -1 means "omitted" only when it is not column-relative; with the
            // relative flag set, -1 is an offset of one column left of the context cell, which the
            // context conversions add to the context column.
            get {
                return _topLeft._column == -1 && (_topLeft._relation & CellRelation.ColumnRelative) == 0;
            }
        }

        /// <summary>
        /// Returns true if the reference points to a whole column.
        /// </summary>
        public bool IsWholeColumn {
            get {
                // Same rule as IsWholeRow applied to the row: -1 with the row-relative flag is an
                // offset, not an omitted row.
                return _topLeft._row == -1 && (_topLeft._relation & CellRelation.RowRelative) == 0;
            }
        }

        /// <summary>
        /// A single-corner reference (empty bottom-right, as ToRelative can produce) counts as one
        /// cell; equal corners count too, unless both are omitted-axis markers, such as a whole row
        /// whose corners are both at column -1.
        /// </summary>
        public bool IsOneCell() {
            return _bottomRight.IsEmpty() || (_bottomRight._row == _topLeft._row && _bottomRight._column == _topLeft._column && !IsWholeRow && !IsWholeColumn);
        }

        /// <summary>
        /// Adjusts the rows for deleting count rows starting at row, where row2 is the last deleted
        /// row. Example: range rows 5..10 and deleting rows 4..6 (row 4, count 3) puts the top
        /// inside the band and the bottom below it, so the top snaps to 4 and the bottom becomes 7.
        /// A range lying wholly inside the band gets both rows set to -1, and a range wholly below
        /// the band shifts up by count.
        /// </summary>
        internal void RemoveRows(int row, int count) {
            int row2 = row + count - 1;
            if (_topLeft._row >= row) {
                if (_topLeft._row <= row2) {
                    if (_bottomRight._row > row2) {
                        _topLeft._row = row;
                        _bottomRight._row -= count;
                    } else {
                        _topLeft._row = _bottomRight._row = -1;
                    }
                } else {
                    _topLeft._row -= count;
                    _bottomRight._row -= count;
                }
            } else if (_bottomRight._row > row2) {
                _bottomRight._row -= count;
            } else if (_bottomRight._row >= row) {
                _bottomRight._row = row - 1;
            }
        }

        /// <summary>
        /// Same clipping and shifting as RemoveRows, applied to columns; for example, columns 3..8
        /// with columns 2..4 deleted become 2..5.
        /// </summary>
        internal void RemoveColumns(int column, int count) {
            int column2 = column + count - 1;
            if (_topLeft._column >= column) {
                if (_topLeft._column <= column2) {
                    if (_bottomRight._column > column2) {
                        _topLeft._column = column;
                        _bottomRight._column -= count;
                    } else {
                        _topLeft._column = _bottomRight._column = -1;
                    }
                } else {
                    _topLeft._column -= count;
                    _bottomRight._column -= count;
                }
            } else if (_bottomRight._column > column2) {
                _bottomRight._column -= count;
            } else if (_bottomRight._column >= column) {
                _bottomRight._column = column - 1;
            }
        }

        /// <summary>
        /// Rows inserted at or above the top shift the whole range; rows inserted below the top
        /// only grow the bottom. The bottom is moved only when the insertion point is at or above
        /// it.
        /// </summary>
        internal void InsertRows(int row, int count) {
            // Example: with rows 5..10, inserting 2 rows at 7 gives 5..12, and inserting 2 rows at
            // 5 gives 7..12. An omitted row of -1 stays -1 for any non-negative insertion point.
            if (_topLeft._row >= row) {
                _topLeft._row += count;
            }
            if (_bottomRight._row >= row) {
                _bottomRight._row += count;
            }
        }

        /// <summary>
        /// Same rule as InsertRows for columns: columns 2..4 with 3 columns inserted at 3 become
        /// 2..7, and an omitted -1 column is left alone for any non-negative insertion point.
        /// </summary>
        internal void InsertColumns(int column, int count) {
            if (_topLeft._column >= column) {
                _topLeft._column += count;
            }
            if (_bottomRight._column >= column) {
                _bottomRight._column += count;
            }
        }

        /// <summary>
        /// Offsets the range relatively.
        /// </summary>
        /// <param name="translateRows">The rows offset.</param>
        /// <param name="translateColumns">The columns offset.</param>
        public void Offset(int translateRows, int translateColumns) {
            // All four coordinates move whatever their relation, and omitted -1 markers move too,
            // so a whole-row reference no longer has -1 columns after a non-zero column offset.
            _topLeft._row += translateRows;
            _topLeft._column += translateColumns;
            _bottomRight._row += translateRows;
            _bottomRight._column += translateColumns;
        }

        /// <summary>
        /// Replaces the omitted axis with the full sheet extent: a whole column gets rows
        /// 0..rowCount-1 and a whole row gets columns 0..columnCount-1. The -1 marker is gone
        /// afterwards, so IsWholeColumn and IsWholeRow return false. The whole-column case is
        /// tested first; relations are not changed.
        /// </summary>
        internal void ToNormalRange(int rowCount, int columnCount) {
            if (this.IsWholeColumn) {
                _topLeft._row = 0;
                _bottomRight._row = rowCount - 1;
            } else if (this.IsWholeRow) {
                _topLeft._column = 0;
                _bottomRight._column = columnCount - 1;
            }
        }

        /// <summary>
        /// Moves only the coordinates that are fixed indices and leaves relative offsets alone:
        /// Absolute moves row and column, ColumnRelative moves only the row, RowRelative moves only
        /// the column, and Relative matches no case and stays put. Example: a ColumnRelative corner
        /// at (3, -1) offset by (2, 5) becomes (5, -1).
        /// </summary>
        internal void OffsetAbsolute(int translateRows, int translateColumns) {
            switch (this._topLeft._relation) {
                case CellRelation.Absolute:
                    this._topLeft._row += translateRows;
                    this._topLeft._column += translateColumns;
                    break;
                case CellRelation.ColumnRelative:
                    this._topLeft._row += translateRows;
                    break;
                case CellRelation.RowRelative:
                    this._topLeft._column += translateColumns;
                    break;
            }
            switch (this._bottomRight._relation) {
                case CellRelation.Absolute:
                    this._bottomRight._row += translateRows;
                    this._bottomRight._column += translateColumns;
                    break;
                case CellRelation.ColumnRelative:
                    this._bottomRight._row += translateRows;
                    break;
                case CellRelation.RowRelative:
                    this._bottomRight._column += translateColumns;
                    break;
            }
        }

        /// <summary>
        /// Performs the same expansion as ToNormalRange, turning an omitted row or column axis into
        /// the full 0..count-1 span.
        /// </summary>
        internal void RemoveRowColumnReferences(int rowCount, int columnCount) {
            if (this.IsWholeColumn) {
                _topLeft._row = 0;
                _bottomRight._row = rowCount - 1;
            } else if (this.IsWholeRow) {
                _topLeft._column = 0;
                _bottomRight._column = columnCount - 1;
            }
        }

        /// <summary>
        /// Converts the current range reference to an absolute reference from the relative one.
        /// </summary>
        /// <param name="contextRow">The zero-based row which is used as the context row to convert relative references to absolute ones.</param>
        /// <param name="contextColumn">The zero-based column which is used as the context column to convert relative references to absolute ones.</param>
        public RangeReference ToAbsolute(int contextRow, int contextColumn) {
            // Resolves each corner by adding contextRow to relative rows and contextColumn to
            // relative columns, copying fixed coordinates as they are, then returns an
            // all-Absolute range ordered so that row <= row2 and column <= column2. Example: a
            // Relative top-left of (-1, -1) with an Absolute bottom-right of (2, 2) and context
            // (5, 5) resolves to (4, 4) and (2, 2), and the result is rows 2..4, columns 2..4.
            int row;
            int column;
            switch (_topLeft._relation) {
                case CellRelation.RowRelative:
                    row = _topLeft._row + contextRow;
                    column = _topLeft._column;
                    break;
                case CellRelation.ColumnRelative:
                    row = _topLeft._row;
                    column = _topLeft._column + contextColumn;
                    break;
                case CellRelation.Relative:
                    row = _topLeft._row + contextRow;
                    column = _topLeft._column + contextColumn;
                    break;
                default:
                    row = _topLeft._row;
                    column = _topLeft._column;
                    break;
            }
            int row2;
            int column2;
            // A single-corner reference resolves to a one-cell range with both corners on the
            // resolved cell.
            if (_bottomRight.IsEmpty()) {
                return new RangeReference(row, column, row, column);
            }
            switch (_bottomRight._relation) {
                case CellRelation.RowRelative:
                    row2 = _bottomRight._row + contextRow;
                    column2 = _bottomRight._column;
                    break;
                case CellRelation.ColumnRelative:
                    row2 = _bottomRight._row;
                    column2 = _bottomRight._column + contextColumn;
                    break;
                case CellRelation.Relative:
                    row2 = _bottomRight._row + contextRow;
                    column2 = _bottomRight._column + contextColumn;
                    break;
                default:
                    row2 = _bottomRight._row;
                    column2 = _bottomRight._column;
                    break;
            }
            // Each axis is ordered on its own, so a range can be flipped on rows only, on columns
            // only, or on both.
            if (row <= row2) {
                if (column > column2) {
                    return new RangeReference(row, column2, row2, column);
                } else {
                    return new RangeReference(row, column, row2, column2);
                }
            } else if (column > column2) {
                return new RangeReference(row2, column2, row, column);
            } else {
                return new RangeReference(row2, column, row, column2);
            }
        }

        /// <summary>
        /// Converts the current range reference to a relative reference from the absolute one.
        /// </summary>
        /// <param name="contextRow">The zero-based row which is used as the context row to convert relative references to absolute ones.</param>
        /// <param name="contextColumn">The zero-based column which is used as the context column to convert relative references to absolute ones.</param>
        /// <remarks>
        /// It can reorder row/row2, column/column2 to make row is less than or equals to row2 also column is less than or equals to column2. 
        /// </remarks>
        public RangeReference ToRelative(int contextRow, int contextColumn) {
            // The corners are copied into locals and resolved against the context the same way as
            // in ToAbsolute, but each result corner keeps relation flags instead of becoming
            // Absolute. When an axis is flipped, the flag for that axis goes with the coordinate
            // it belongs to, so the relation of a new corner can take its row flag from one old
            // corner and its column flag from the other.
            var this_topLeft = _topLeft;
            var this_bottomRight = _bottomRight;
            int row, column;
            switch (this_topLeft._relation) {
                case CellRelation.RowRelative:
                    row = this_topLeft._row + contextRow;
                    column = this_topLeft._column;
                    break;
                case CellRelation.ColumnRelative:
                    row = this_topLeft._row;
                    column = this_topLeft._column + contextColumn;
                    break;
                case CellRelation.Relative:
                    row = this_topLeft._row + contextRow;
                    column = this_topLeft._column + contextColumn;
                    break;
                default:
                    row = this_topLeft._row;
                    column = this_topLeft._column;
                    break;
            }
            int row2, column2;
            // A single-corner reference keeps its empty bottom-right, with the resolved top-left
            // carrying the original top-left relation.
            if (this_bottomRight.IsEmpty()) {
                return new RangeReference(new CellReference(row, column, _topLeft._relation), CellReference.EmptyInternal);
            }
            switch (this_bottomRight._relation) {
                case CellRelation.RowRelative:
                    row2 = this_bottomRight._row + contextRow;
                    column2 = this_bottomRight._column;
                    break;
                case CellRelation.ColumnRelative:
                    row2 = this_bottomRight._row;
                    column2 = this_bottomRight._column + contextColumn;
                    break;
                case CellRelation.Relative:
                    row2 = this_bottomRight._row + contextRow;
                    column2 = this_bottomRight._column + contextColumn;
                    break;
                default:
                    row2 = this_bottomRight._row;
                    column2 = this_bottomRight._column;
                    break;
            }
            // Example for a column-only flip: with a top-left of (1, 5, ColumnRelative) and a
            // bottom-right of (3, 2, Absolute), the new top-left is (1, 2) and takes the row flag
            // from the old top-left and the column flag from the old bottom-right, which gives
            // Absolute. The new bottom-right is (3, 5) with ColumnRelative.
            if (column > column2) {
                if (row > row2) {
                    // Both axes are flipped, so the corners simply trade places together with
                    // their whole relations.
                    return new RangeReference(row2, column2, this_bottomRight._relation, row, column, this_topLeft._relation);
                } else {
                    return new RangeReference(row, column2, this_topLeft._relation & CellRelation.RowRelative | this_bottomRight._relation & CellRelation.ColumnRelative, row2, column, this_bottomRight._relation & CellRelation.RowRelative | this_topLeft._relation & CellRelation.ColumnRelative);
                }
            } else if (row > row2) {
                // Row-only flip: the new top-left keeps the old top-left's column flag with the
                // old bottom-right's row flag, and the new bottom-right gets the opposite mix.
                return new RangeReference(row2, column, this_topLeft._relation & CellRelation.ColumnRelative | this_bottomRight._relation & CellRelation.RowRelative, row, column2, this_bottomRight._relation & CellRelation.ColumnRelative | this_topLeft._relation & CellRelation.RowRelative);
            } else {
                return new RangeReference(row, column, _topLeft._relation, row2, column2, _bottomRight._relation);
            }
        }

        /// <summary>
        /// Resolves both corners against the context like ToAbsolute but keeps the corner order and
        /// both relations unchanged. There is no special case for an empty bottom-right: it is
        /// resolved by its own relation like any other corner.
        /// </summary>
        public RangeReference ToContextWithoutReorder(int contextRow, int contextColumn) {
            int row, column;
            switch (_topLeft._relation) {
                case CellRelation.RowRelative:
                    row = _topLeft._row + contextRow;
                    column = _topLeft._column;
                    break;
                case CellRelation.ColumnRelative:
                    row = _topLeft._row;
                    column = _topLeft._column + contextColumn;
                    break;
                case CellRelation.Relative:
                    row = _topLeft._row + contextRow;
                    column = _topLeft._column + contextColumn;
                    break;
                default:
                    row = _topLeft._row;
                    column = _topLeft._column;
                    break;
            }
            int row2, column2;
            switch (_bottomRight._relation) {
                case CellRelation.RowRelative:
                    row2 = _bottomRight._row + contextRow;
                    column2 = _bottomRight._column;
                    break;
                case CellRelation.ColumnRelative:
                    row2 = _bottomRight._row;
                    column2 = _bottomRight._column + contextColumn;
                    break;
                case CellRelation.Relative:
                    row2 = _bottomRight._row + contextRow;
                    column2 = _bottomRight._column + contextColumn;
                    break;
                default:
                    row2 = _bottomRight._row;
                    column2 = _bottomRight._column;
                    break;
            }
            return new RangeReference(row, column, _topLeft._relation, row2, column2, _bottomRight._relation);
        }

        /// <summary>
        /// Apply relative to absolute transformation when the reference type of a reference equals relative to the column or row (or both).
        /// </summary>
        internal void ApplyContext(int contextRow, int contextColumn) {
            // Works in place: each relative corner gets the context added to its relative
            // coordinates and is then marked Absolute, so calling this twice does not add the
            // context twice. Absolute corners are untouched, and the corners are not reordered.
            switch (_topLeft._relation) {
                case CellRelation.RowRelative:
                    _topLeft._row += contextRow;
                    _topLeft._relation = CellRelation.Absolute;
                    break;
                case CellRelation.ColumnRelative:
                    _topLeft._column += contextColumn;
                    _topLeft._relation = CellRelation.Absolute;
                    break;
                case CellRelation.Relative:
                    _topLeft._row += contextRow;
                    _topLeft._column += contextColumn;
                    _topLeft._relation = CellRelation.Absolute;
                    break;
            }
            switch (_bottomRight._relation) {
                case CellRelation.RowRelative:
                    _bottomRight._row += contextRow;
                    _bottomRight._relation = CellRelation.Absolute;
                    break;
                case CellRelation.ColumnRelative:
                    _bottomRight._column += contextColumn;
                    _bottomRight._relation = CellRelation.Absolute;
                    break;
                case CellRelation.Relative:
                    _bottomRight._row += contextRow;
                    _bottomRight._column += contextColumn;
                    _bottomRight._relation = CellRelation.Absolute;
                    break;
            }
        }

        /// <summary>
        /// Converts the reference to an absolute reference.
        /// </summary>
        public RangeReference ToAbsolute() {
            // Drops only the relation flags: coordinates are copied exactly as stored and are not
            // resolved against any context, so a relative offset is read as a fixed index
            // afterwards.
            return new RangeReference(_topLeft._row, _topLeft._column, _bottomRight._row, _bottomRight._column);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        public bool Equals(RangeReference other) {
            // Compares corner by corner through CellReference.Equals, so two ranges with the same
            // coordinates but different relations are equal only if CellReference.Equals says so.
            return _topLeft.Equals(other._topLeft) && _bottomRight.Equals(other._bottomRight);
        }

        /// <summary>
        /// Taking the argument by ref avoids copying the struct; the comparison is the same as in
        /// the value overload.
        /// </summary>
        internal bool Equals(ref RangeReference other) {
            return _topLeft.Equals(other._topLeft) && _bottomRight.Equals(other._bottomRight);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        public override bool Equals(object obj) {
            // A null argument or a boxed value of any other type gives false; a boxed
            // RangeReference is unboxed and compared by value.
            return (obj is RangeReference) ? Equals((RangeReference)obj) : false;
        }

        /// <summary>
        /// Serves as the default hash function.
        /// </summary>
        public override int GetHashCode() {
            // The hash is built from the same two corners that Equals compares, so equal ranges
            // produce equal hashes; multiplying by 31 keeps swapped corners from always hashing
            // alike.
            return _topLeft.GetHashCode() * 31 + _bottomRight.GetHashCode();
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        public int CompareTo(RangeReference other) {
            // Orders lexicographically: by top-left first, and by bottom-right only when the
            // top-left corners compare equal.
            int r = _topLeft.CompareTo(other._topLeft);
            if (r != 0) {
                return r;
            } else {
                return _bottomRight.CompareTo(other._bottomRight);
            }
        }

        /// <summary>
        /// Returns an Boolean value indicating whether this reference is empty.
        /// </summary>
        public bool IsEmpty() {
            // Only a reference with both corners empty is empty; a single-corner reference with an
            // empty bottom-right is not.
            return _topLeft.IsEmpty() && _bottomRight.IsEmpty();
        }

        /// <summary>
        /// Inclusive span: columns 2..4 give 3. The stored values are used as they are, so a whole
        /// row with columns -1..-1 gives 1.
        /// </summary>
        internal int ColumnCount {
            get {
                return _bottomRight._column - _topLeft._column + 1;
            }
        }

        /// <summary>
        /// Inclusive span: rows 5..10 give 6; omitted -1 rows are not treated specially.
        /// </summary>
        internal int RowCount {
            get {
                return _bottomRight._row - _topLeft._row + 1;
            }
        }

        /// <summary>
        /// An inclusive test on all four sides using the stored coordinates; -1 markers are
        /// compared as plain numbers.
        /// </summary>
        internal bool Contains(int row, int column) {
            return _topLeft._row <= row && _topLeft._column <= column && _bottomRight._row >= row && _bottomRight._column >= column;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeReference"/> structure with the same row and column using the specified relative position to row and column.
        /// </summary>
        /// <param name="row">An integer that represets zero-based row inside the worksheet.</param>
        /// <param name="column">An integer that represets zero-based column inside the worksheet.</param>
        /// <param name="position">A CellRelation value that specifies relative position of a reference.</param>
        public RangeReference(int row, int column, CellRelation position) {
            // Both corners get the same cell and relation, so the bottom-right is not empty and
            // IsOneCell is satisfied by the coordinate comparison.
            _bottomRight = _topLeft = new CellReference(row, column, position);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeReference"/> structure with the specified row and column.
        /// </summary>
        /// <param name="row">An integer that represets zero-based row inside the worksheet.</param>
        /// <param name="column">An integer that represets zero-based column inside the worksheet.</param>
        /// <param name="row2">An integer that represets zero-based row inside the worksheet.</param>
        /// <param name="column2">An integer that represets zero-based column inside the worksheet.</param>
        public RangeReference(int row, int column, int row2, int column2)
            : this() {
            // Chaining to this() zero-initialises the struct first; both corners are then made
            // Absolute with no reordering.
            _topLeft = new CellReference(row, column, CellRelation.Absolute);
            _bottomRight = new CellReference(row2, column2, CellRelation.Absolute);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeReference"/> structure with the specified row and column using the specified relative position to row and column.
        /// </summary>
        /// <param name="row">An integer that represets zero-based row inside the worksheet.</param>
        /// <param name="column">An integer that represets zero-based column inside the worksheet.</param>
        /// <param name="topLeftPosition">A CellRelation value that specifies relative position of a reference.</param>
        /// <param name="row2">An integer that represets zero-based row inside the worksheet.</param>
        /// <param name="column2">An integer that represets zero-based column inside the worksheet.</param>
        /// <param name="bottomRightPosition">CellRelation value that specifies relative position of a reference.</param>
        public RangeReference(int row, int column, CellRelation topLeftPosition, int row2, int column2, CellRelation bottomRightPosition) {
            // Stores the coordinates exactly as given; use Create when the corners may arrive out
            // of order.
            _topLeft = new CellReference(row, column, topLeftPosition);
            _bottomRight = new CellReference(row2, column2, bottomRightPosition);
        }

        /// <summary>
        /// Swaps rows only when row &gt; row2 and both rows are of the same kind, either both fixed
        /// or both offsets, because a fixed index and a context offset cannot be ordered by
        /// comparing their numbers. Columns follow the same rule using bit 1. Example: (5, 1,
        /// Absolute, 2, 3, Absolute) becomes rows 2..5, columns 1..3.
        /// </summary>
        internal static RangeReference Create(int row, int column, CellRelation topLeftPosition, int row2, int column2, CellRelation bottomRightPosition) {
            if (row > row2 && ((byte)topLeftPosition & (byte)CellRelation.RowRelative) == ((byte)bottomRightPosition & (byte)CellRelation.RowRelative)) {
                Utils.Swap(ref row, ref row2);
            }
            if (column > column2 && ((byte)topLeftPosition & 1) == ((byte)bottomRightPosition & 1)) {
                Utils.Swap(ref column, ref column2);
            }
            return new RangeReference(row, column, topLeftPosition, row2, column2, bottomRightPosition);
        }

        /// <summary>
        /// Applies the same swap rule to two ready-made corners: only row or column values whose
        /// relative flags agree are exchanged, while each corner keeps its own relation.
        /// </summary>
        internal static RangeReference Create(CellReference topLeft, CellReference bottomRight) {
            if (topLeft._row > bottomRight._row && ((byte)topLeft._relation & (byte)CellRelation.RowRelative) == ((byte)bottomRight._relation & (byte)CellRelation.RowRelative)) {
                Utils.Swap(ref topLeft._row, ref bottomRight._row);
            }
            if (topLeft._column > bottomRight._column && ((byte)topLeft._relation & 1) == ((byte)bottomRight._relation & 1)) {
                Utils.Swap(ref topLeft._column, ref bottomRight._column);
            }
            return new RangeReference(topLeft, bottomRight);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeReference"/> structure with the two specified cells.
        /// </summary>
        public RangeReference(CellReference topLeft, CellReference bottomRight)
            : this(topLeft._row, topLeft._column, topLeft._relation, bottomRight._row, bottomRight._column, bottomRight._relation) {
        }

        /// <summary>
        /// Grows the range to include the given cell, ignoring relations. Example: rows 3..6 with a
        /// cell in row 8 become 3..8, and with a cell in row 1 become 1..6. The bottom is only
        /// checked when the cell is below the top row.
        /// </summary>
        internal void UnionContextless(ref CellReference cellRef) {
            var row = _topLeft._row;
            if (row >= cellRef._row)
                _topLeft._row = cellRef._row;
            else if (_bottomRight._row < cellRef._row)
                _bottomRight._row = cellRef._row;

            var column = _topLeft._column;
            if (column >= cellRef._column)
                _topLeft._column = cellRef._column;
            else if (_bottomRight._column < cellRef._column)
                _bottomRight._column = cellRef._column;
        }

        /// <summary>
        /// Merges another range into this one axis by axis. If this range has a negative top row,
        /// that row is kept and row2 becomes -1; if the other has a negative top row, both rows
        /// become -1. Either way an omitted axis on either side keeps that axis omitted. Otherwise
        /// the result takes the smaller top and the larger bottom, so rows 2..5 merged with 4..9
        /// give 2..9. Columns follow the same rules, and relations are left unchanged.
        /// </summary>
        internal void Union(RangeReference rangeReference) {
            int row = _topLeft._row;
            int row2;
            if (row < 0)
                row2 = -1;
            else if (rangeReference._topLeft._row < 0) {
                row = row2 = -1;
            }
            else {
                if (row > rangeReference._topLeft._row)
                    row = rangeReference._topLeft._row;
                if ((row2 = _bottomRight._row) < rangeReference._bottomRight._row)
                    row2 = rangeReference._bottomRight._row;
            }

            int column = _topLeft._column;
            int column2;
            if (column < 0)
                column2 = -1;
            else if (rangeReference._topLeft._column < 0) {
                column = column2 = -1;
            }
            else {
                if (column > rangeReference._topLeft._column)
                    column = rangeReference._topLeft._column;
                if ((column2 = _bottomRight._column) < rangeReference._bottomRight._column)
                    column2 = rangeReference._bottomRight._column;
            }

            _topLeft._row = row; _topLeft._column = column;
            _bottomRight._row = row2; _bottomRight._column = column2;
        }

        /// <summary>
        /// Same merge as Union(RangeReference), with the other range passed by ref so it is not
        /// copied.
        /// </summary>
        internal void Union(ref RangeReference rangeReference) {
            int row = _topLeft._row;
            int row2;
            if (row < 0)
                row2 = -1;
            else if (rangeReference._topLeft._row < 0) {
                row = row2 = -1;
            }
            else {
                if (row > rangeReference._topLeft._row)
                    row = rangeReference._topLeft._row;
                if ((row2 = _bottomRight._row) < rangeReference._bottomRight._row)
                    row2 = rangeReference._bottomRight._row;
            }

            int column = _topLeft._column;
            int column2;
            if (column < 0)
                column2 = -1;
            else if (rangeReference._topLeft._column < 0) {
                column = column2 = -1;
            }
            else {
                if (column > rangeReference._topLeft._column)
                    column = rangeReference._topLeft._column;
                if ((column2 = _bottomRight._column) < rangeReference._bottomRight._column)
                    column2 = rangeReference._bottomRight._column;
            }

            _topLeft._row = row; _topLeft._column = column;
            _bottomRight._row = row2; _bottomRight._column = column2;
        }

        /// <summary>
        /// Plain bounding-box merge with no handling of omitted axes: a -1 top on either side
        /// becomes the new top, and a bottom of -1 is only replaced by a larger value.
        /// </summary>
        internal void UnionContextless(ref RangeReference rangeReference) {
            if (_topLeft._row > rangeReference._topLeft._row)
                _topLeft._row = rangeReference._topLeft._row;
            if (_topLeft._column > rangeReference._topLeft._column)
                _topLeft._column = rangeReference._topLeft._column;
            if (_bottomRight._row < rangeReference._bottomRight._row)
                _bottomRight._row = rangeReference._bottomRight._row;
            if (_bottomRight._column < rangeReference._bottomRight._column)
                _bottomRight._column = rangeReference._bottomRight._column;
        }

        /// <summary>
        /// Returns intersection of two objects. 
        /// If intersection doesn't exist, returns empty range on NaN position.
        /// </summary>
        public RangeReference IntersectWith(ref RangeReference range) {
            // Computes the overlap as the larger of the tops and the smaller of the bottoms per
            // axis, and returns EmptyInternal as soon as an axis comes out with top > bottom; the
            // result is always all-Absolute. The branch depends only on this range's top-left
            // relation.
            int row;
            int column;
            int row2;
            int column2;

            if (_topLeft._relation == CellRelation.Absolute) {
                row = Math.Max(_topLeft._row, range._topLeft._row);
                row2 = Math.Min(_bottomRight._row, range._bottomRight._row);
                // An omitted axis on one side makes the minimum -1, so the maximum is taken
                // instead to use the other range's bound. Example: a whole column (rows -1..-1)
                // intersected with rows 3..7 gives a top of 3 and a minimum of -1, replaced by 7,
                // so the rows come out as 3..7.
                if (row2 == -1) {
                    row2 = Math.Max(_bottomRight._row, range._bottomRight._row);
                }
                if (row > row2) {
                    return EmptyInternal;
                }
                column = Math.Max(_topLeft._column, range._topLeft._column);
                column2 = Math.Min(_bottomRight._column, range._bottomRight._column);
                if (column2 == -1) {
                    column2 = Math.Max(_bottomRight._column, range._bottomRight._column);
                }
                if (column > column2) {
                    return EmptyInternal;
                }
            }
            else {
                // Outside the Absolute branch there is no -1 substitution, so the coordinates are
                // intersected as plain numbers.
                row = Math.Max(_topLeft._row, range._topLeft._row);
                row2 = Math.Min(_bottomRight._row, range._bottomRight._row);
                if (row > row2) {
                    return EmptyInternal;
                }
                column = Math.Max(_topLeft._column, range._topLeft._column);
                column2 = Math.Min(_bottomRight._column, range._bottomRight._column);
                if (column > column2) {
                    return EmptyInternal;
                }
            }
            return new RangeReference(row, column, row2, column2);
        }

        /// <summary>
        /// Translate reference.
        /// </summary>
        internal RangeReference Translate(int translateRow, int translateColumn, CellRelation position) {
            // Returns a shifted copy and gives both corners the supplied relation in place of
            // their own.
            return new RangeReference(_topLeft._row + translateRow, _topLeft._column + translateColumn, position, _bottomRight._row + translateRow, _bottomRight._column + translateColumn, position);
        }

        /// <summary>
        /// Translate reference.
        /// </summary>
        internal RangeReference Translate(int translateRow, int translateColumn) {
            // Returns a shifted copy that keeps each corner's own relation; this value is not
            // changed.
            return new RangeReference(_topLeft._row + translateRow, _topLeft._column + translateColumn, _topLeft._relation, _bottomRight._row + translateRow, _bottomRight._column + translateColumn, _bottomRight._relation);
        }

        /// <summary>
        /// The in-place counterpart of Translate with a relation: shifts all four coordinates and
        /// replaces both corners' relations with position.
        /// </summary>
        internal void Offset(int translateRow, int translateColumn, CellRelation position) {
            _topLeft = new CellReference(_topLeft._row + translateRow, _topLeft._column + translateColumn, position);
            _bottomRight = new CellReference(_bottomRight._row + translateRow, _bottomRight._column + translateColumn, position);
        }

        /// <summary>
        /// Tests each axis for overlap separately, treating only the argument's -1 top row or
        /// column as matching every row or column; a -1 on this range is compared as a plain
        /// number.
        /// </summary>
        public bool IsIntersected(ref RangeReference rangeReference) {
            return (_topLeft._row <= rangeReference._bottomRight._row && _bottomRight._row >= rangeReference._topLeft._row || rangeReference.Row == -1) &&
                (_topLeft._column <= rangeReference._bottomRight._column && _bottomRight._column >= rangeReference._topLeft._column || rangeReference.Column == -1);
        }

        /// <summary>
        /// A plain inclusive rectangle overlap test with no special meaning for -1.
        /// </summary>
        public bool IsIntersected(int row, int column, int row2, int column2) {
            return _topLeft._row <= row2 && _bottomRight._row >= row && _topLeft._column <= column2 && _bottomRight._column >= column;
        }

        /// <summary>
        /// Row-only form of the inclusive overlap test.
        /// </summary>
        internal bool IsRowIntersected(int row, int row2) {
            return _topLeft._row <= row2 && _bottomRight._row >= row;
        }

        /// <summary>
        /// Column-only form of the inclusive overlap test.
        /// </summary>
        internal bool IsColumnIntersected(int column, int column2) {
            return _topLeft._column <= column2 && _bottomRight._column >= column;
        }

        /// <summary>
        /// Tests whether a single column lies inside this range's column span.
        /// </summary>
        internal bool IsColumnIntersected(int column) {
            return _topLeft._column <= column && _bottomRight._column >= column;
        }

        /// <summary>
        /// True when this range lies entirely inside the argument on both axes; an argument top row
        /// or column of -1 leaves that axis unrestricted. Example: rows 3..4 inside a whole column
        /// (row -1) with columns 0..5, and columns 1..2 here, gives true.
        /// </summary>
        internal bool IsOverlapped(ref RangeReference rangeReference) {
            return (rangeReference.Row == -1 || rangeReference.Row <= _topLeft._row && _bottomRight._row <= rangeReference.Row2) &&
                                    (rangeReference.Column == -1 || rangeReference.Column <= _topLeft._column && _bottomRight._column <= rangeReference.Column2);
        }

        /// <summary>
        /// The same containment test, taking the outer bounds as separate values, where row or
        /// column -1 means unrestricted.
        /// </summary>
        internal bool IsOverlapped(int row, int column, int row2, int column2) {
            return (row == -1 || row <= _topLeft._row && _bottomRight._row <= row2) &&
                                    (column == -1 || column <= _topLeft._column && _bottomRight._column <= column2);
        }

        /// <summary>
        /// The in-place counterpart of Create: swaps the row values only when both row-relative
        /// bits agree and the column values only when bit 1 agrees. Each corner keeps its own
        /// relation, so only the numbers move.
        /// </summary>
        internal void Reorder() {
            var rtRow = _topLeft._row;
            var rtRelation = _topLeft._relation;
            var rtColumn = _topLeft._column;

            var rbRow = _bottomRight._row;
            var rbRelation = _bottomRight._relation;
            var rbColumn = _bottomRight._column;

            if (rtRow > rbRow && ((byte)rtRelation & (byte)CellRelation.RowRelative) == ((byte)rbRelation & (byte)CellRelation.RowRelative)) {
                if (rtColumn > rbColumn && ((byte)rtRelation & 1) == ((byte)rbRelation & 1)) {
                    _topLeft._row = rbRow;
                    _topLeft._column = rbColumn;
                    _bottomRight._row = rtRow;
                    _bottomRight._column = rtColumn;
                } else {
                    _topLeft._row = rbRow;
                    _bottomRight._row = rtRow;
                }
            } else if (rtColumn > rbColumn && ((byte)rtRelation & 1) == ((byte)rbRelation & 1)) {
                _topLeft._column = rbColumn;
                _bottomRight._column = rtColumn;
            }
        }

        /// <summary>
        /// Reorders <see cref="TopLeft"/> and <see cref="BottomRight"/> if it doesn't hold: <see cref="Row"/> &lt;= <see cref="Row2"/> or <see cref="Column"/> &lt;= <see cref="Column2"/>.
        /// </summary>
        public void ReorderAbsolute() {
            // Swaps unconditionally on each axis, ignoring relations, so it is only suitable when
            // every coordinate is a fixed index.
            if (_topLeft._row > _bottomRight._row) {
                var row = _topLeft._row;
                _topLeft._row = _bottomRight._row;
                _bottomRight._row = row;
            }
            if (_topLeft._column > _bottomRight._column) {
                var column = _topLeft._column;
                _topLeft._column = _bottomRight._column;
                _bottomRight._column = column;
            }
        }

        /// <summary>
        /// Cycles both corners to the next relation, chosen from the top-left relation, and returns
        /// the new value. A normal range goes Absolute, ColumnRelative, RowRelative, Relative and
        /// back to Absolute. A whole row alternates between Absolute and RowRelative, because
        /// IsWholeRow requires its omitted column to stay non-relative. While it remains a whole
        /// column, a whole column alternates between Absolute and ColumnRelative. Corners that had
        /// different relations end up with the same one.
        /// </summary>
        public CellRelation SwitchReferenceType() {
            switch (_topLeft._relation) {
                case CellRelation.Absolute:
                    if (this.IsWholeRow) {
                        return _topLeft._relation = (_bottomRight._relation = CellRelation.RowRelative);
                    }
                    return _topLeft._relation = (_bottomRight._relation = CellRelation.ColumnRelative);
                case CellRelation.ColumnRelative:
                    if (this.IsWholeColumn) {
                        return _topLeft._relation = (_bottomRight._relation = CellRelation.Absolute);
                    }
                    return _topLeft._relation = (_bottomRight._relation = CellRelation.RowRelative);
                case CellRelation.RowRelative:
                    if (this.IsWholeRow) {
                        return _topLeft._relation = (_bottomRight._relation = CellRelation.Absolute);
                    }
                    return _topLeft._relation = (_bottomRight._relation = CellRelation.Relative);
                default:
                    return _topLeft._relation = (_bottomRight._relation = CellRelation.Absolute);
            }
        }

        /// <summary>
        /// Any non-Absolute request is narrowed to RowRelative for a whole row and to
        /// ColumnRelative for a whole column, so the relative flag never falls on the omitted axis
        /// that IsWholeRow and IsWholeColumn test; the whole-row check comes first.
        /// </summary>
        public void SwitchReferenceType(CellRelation newReferenceType) {
            if (newReferenceType != CellRelation.Absolute) {
                if (this.IsWholeRow) {
                    newReferenceType = CellRelation.RowRelative;
                }
                else if (this.IsWholeColumn) {
                    newReferenceType = CellRelation.ColumnRelative;
                }
            }
            _topLeft._relation = _bottomRight._relation = newReferenceType;
        }

        /// <summary>
        /// Raises the caller's running row and column to this range's bottom-right when it is
        /// larger, so repeated calls over many ranges leave the largest extent in the two ref
        /// variables.
        /// </summary>
        internal void MaximizeRange(ref int row, ref int column) {
            if (row < Row2)
                row = Row2;
            if (column < Column2)
                column = Column2;
        }

        /// <summary>
        /// The reverse of IsOverlapped: true when this range encloses the argument on each axis,
        /// with this range's -1 top row or column meaning that axis is unrestricted.
        /// </summary>
        internal bool Overlaps(ref RangeReference rangeReference) {
            return (Row == -1 || Row <= rangeReference.Row && Row2 >= rangeReference.Row2) &&
                (Column == -1 || Column <= rangeReference.Column && Column2 >= rangeReference.Column2);
        }

        /// <summary>
        /// Copies out the four coordinates only; the relations are not returned.
        /// </summary>
        internal void Extract(ref int row, ref int column, ref int row2, ref int column2) {
            row = Row;
            column = Column;
            row2 = Row2;
            column2 = Column2;
        }
    }

    /// <summary>
    /// Equality needs both the same source object and an equal reference; the hash uses only Ref,
    /// so equal pairs always hash alike, while equal ranges from different sources share a hash.
    /// </summary>
    internal struct RangeReferenceWithSource : IEquatable<RangeReferenceWithSource> {
        public IReferenceSource Source;
        public RangeReference Ref;

        public RangeReferenceWithSource(IReferenceSource source, RangeReference @ref) {
            Source = source;
            Ref = @ref;
        }

        public bool Equals(ref RangeReferenceWithSource other) {
            // Comparing the interface values with == compares object references, so two different
            // source objects never match even if they describe the same data.
            return Source == other.Source && Ref.Equals(ref other.Ref);
        }

        public bool Equals(RangeReferenceWithSource other) {
            // Forwards to the ref overload so both overloads use one comparison.
            return this.Equals(ref other);
        }

        public override int GetHashCode() {
            return Ref.GetHashCode();
        }
    }
}
