/*
 * Represents a cell position as a row, a column and a CellRelation that tells which coordinates
 * are offsets from a context cell rather than fixed positions. ToAbsolute and ToRelative add a
 * context row and column to the relative axes, and DeapplyContextCell subtracts them again. The
 * Transpose methods swap the axes together with the two mixed relation kinds. Equality and
 * ordering use all three fields, while the hash uses only row and column. Several members change
 * the struct in place, so they only affect the variable they are called on.
 */
using System;
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine
{
    [Serializable]
    public struct CellReference : IEquatable<CellReference>, IComparable<CellReference>
    {
        /// <summary>
        /// Internal mutable counterpart of Empty; the static constructor sets both to the same
        /// int.MinValue sentinel.
        /// </summary>
        internal static CellReference EmptyInternal;
        public static readonly CellReference Empty;
        internal int _row;
        internal int _column;
        internal CellRelation _relation;

        static CellReference()
        {
            Empty = EmptyInternal = new CellReference(int.MinValue, int.MinValue, CellRelation.Absolute);
        }

        public CellReference(int row, int column)
        {
            this._row = row;
            this._column = column;
            this._relation = CellRelation.Absolute; // default type
        }

        public CellReference(int row, int column, CellRelation relation)
        {
            this._row = row;
            this._column = column;
            this._relation = relation;
        }

        /// <summary>
        /// Moves the cell from the source anchor (Row, Column) to the target anchor (ToRow,
        /// ToColumn) and swaps its axes. For an absolute reference, prow and pcol cancel the
        /// context, giving row = ToRow + (_column - Column) and column = ToColumn + (_row - Row).
        /// For example, anchors (0,0) and (10,20) turn (2,5) into (15,22). For a Relative reference
        /// they cancel the other way, so row 1, column 2 at context (5,7) becomes row 7, column 8,
        /// still Relative.
        /// </summary>
        internal CellReference Transpose(ref AdjustExpressionData adjustData)
        {
            int contextRow = adjustData.ContextRow;
            int contextColumn = adjustData.ContextColumn;
            int prow = contextRow - adjustData.ToRow + adjustData.Column;
            int pcol = contextColumn - adjustData.ToColumn + adjustData.Row;
            CellReference cr = ToRelative(pcol, prow);
            int col = contextRow + (cr.Column - prow);
            int row = contextColumn + (cr.Row - pcol);

            CellRelation relation = _relation;
            switch (relation)
            {
                case CellRelation.ColumnRelative: 
                    relation = CellRelation.RowRelative; 
                    break;

                case CellRelation.RowRelative:
                    relation = CellRelation.ColumnRelative;
                    break;
            }
            // The local col feeds the row argument and row feeds the column argument, which
            // completes the swap; each axis of a mixed reference follows the absolute or the
            // relative rule of the source axis that feeds it.
            cr = new CellReference(col, row, relation);
            return cr;
        }

        public CellRelation Relation
        {
            get { return this._relation; }
        }
        public int Column
        {
            get { return this._column; }
        }
        public int Row
        {
            get { return this._row; }
        }

        internal bool IsRowRelative()
        {
            return (byte)_relation > 1;
        }

        internal bool IsColumnRelative()
        {
            return (_relation & CellRelation.ColumnRelative) !=0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsEmpty()
        {
            // Only the row is checked, so any reference whose row is int.MinValue counts as empty,
            // whatever its column.
            return this._row == int.MinValue;
        }

        /// <summary>
        /// A relative axis holds an offset from the context cell and may be negative, so only
        /// absolute axes must be non-negative; for example, ColumnRelative row 3, column -2 is
        /// valid, while Absolute (3, -2) is not.
        /// </summary>
        internal bool IsValid()
        {
            switch (_relation)
            {
                case CellRelation.ColumnRelative:
                    return _row >= 0;

                case CellRelation.RowRelative:
                    return _column >= 0;

                case CellRelation.Relative: 
                    return true;

                default:
                    return (_row >= 0) && (_column >= 0);
            }
        }

        /// <summary>
        /// Compares the stored coordinates as they are, ignoring the relation, against zero and the
        /// source's row and column counts as exclusive upper bounds.
        /// </summary>
        internal bool IsAbsoluteValid(IReferenceSource source)
        {
            return (_row >= 0)  && (_column >= 0)  && (_row < source.RowCount)  && (_column < source.ColumnCount);
        }

        public static bool operator ==(CellReference cell1, CellReference cell2)
        {
            return (cell1._row == cell2._row) && (cell1._column == cell2._column) && (cell1._relation == cell2._relation);
        }

        public static bool operator !=(CellReference cell1, CellReference cell2)
        {
            return (cell1._row != cell2._row) || (cell1._column != cell2._column) || (cell1._relation != cell2._relation);
        }

        public bool Equals(CellReference other)
        {
            return (this._row == other._row) && (this._column == other._column) && (this._relation == other._relation);
        }

        public override bool Equals(object obj)
        {
            return (obj is CellReference) && this.Equals((CellReference)obj);
        }

        /// <summary>
        /// Ignores the relation, so references that differ only in relation share a hash while
        /// Equals still tells them apart; for example, row 2, column 3 gives 2 * 31 + 3 = 65, and
        /// the product wraps on overflow in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            return this._row * 0x1f + this._column;
        }

        /// <summary>
        /// In-place variant that swaps the two mixed relation kinds, so each relative flag stays
        /// with the coordinate it described; Absolute and Relative are left as they are.
        /// </summary>
        internal void Transpose()
        {
            int temp = _column;
            _column = _row;
            _row = temp;

            switch (_relation)
            {
                case CellRelation.ColumnRelative:
                    _relation = CellRelation.RowRelative;
                    break;

                case CellRelation.RowRelative:
                    _relation = CellRelation.ColumnRelative;
                    break;
            }
        }

        /// <summary>
        /// Orders by row, then column, then relation; extreme values such as Empty's int.MinValue
        /// against a positive row still compare with the right sign.
        /// </summary>
        public int CompareTo(CellReference other)
        {
            int res;
            if ((res = this._row.CompareTo(other._row)) != 0)
            {
                return res;
            }
            if ((res = this._column.CompareTo(other._column)) != 0)
            {
                return res;
            }
            return ((byte)_relation - (byte)other._relation);
        }

        /// <summary>
        /// Adds the context only to the relative axes and marks the result Absolute; for example,
        /// RowRelative row -1, column 5 at context (10, 2) gives Absolute (9, 5), and an Absolute
        /// reference comes back unchanged.
        /// </summary>
        public CellReference ToAbsolute(int contextRow, int contextColumn)
        {
            switch (_relation)
            {
                case CellRelation.RowRelative:
                    return new CellReference(_row + contextRow, _column, CellRelation.Absolute);

                case CellRelation.ColumnRelative:
                    return new CellReference(_row, _column + contextColumn, CellRelation.Absolute);

                case CellRelation.Relative:
                    return new CellReference(_row + contextRow, _column + contextColumn, CellRelation.Absolute);

                default:
                    return this;
            }
        }

        internal ExpressionFlags GetRefExpressionFlags()
        {
            switch (_relation)
            {
                case CellRelation.Absolute: 
                    return ExpressionFlags.AbsoluteReference;

                case CellRelation.Relative: 
                    return ExpressionFlags.RelativeReference;

                default: 
                    return ExpressionFlags.MixedReference;
            }
        }

        /// <summary>
        /// Applies the same per-relation rule as IsValid: only absolute axes must be non-negative,
        /// and a fully Relative reference always passes.
        /// </summary>
        internal bool IsCoverOneCell()
        {
            switch (_relation)
            {
                case CellRelation.Absolute:
                    return (_row >= 0) && (_column >= 0);

                case CellRelation.RowRelative:
                    return _column >= 0;

                case CellRelation.ColumnRelative:
                    return _row >= 0;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Shifts both coordinates whatever the relation and returns a new reference, whereas
        /// Offset does the same in place.
        /// </summary>
        internal CellReference Translate(int translateRow, int translateColumn)
        {
            return new CellReference(_row + translateRow, _column + translateColumn, _relation);
        }

        /// <summary>
        /// Uses the same arithmetic as ToAbsolute, but the result keeps the original relation, so
        /// it holds context-applied values while still marked relative.
        /// </summary>
        public CellReference ToRelative(int contextRow, int contextColumn)
        {
            switch (_relation)
            {
                case CellRelation.RowRelative:
                    return new CellReference(_row + contextRow, _column, _relation);

                case CellRelation.ColumnRelative:
                    return new CellReference(_row, _column + contextColumn, _relation);

                case CellRelation.Relative:
                    return new CellReference(_row + contextRow, _column + contextColumn, _relation);

                default:
                    return this;
            }
        }

        internal void Offset(int translateRow, int translateColumn)
        {
            _row += translateRow;
            _column += translateColumn;
        }

        /// <summary>
        /// Reverses ToRelative in place by subtracting the context from each relative axis and
        /// leaving absolute axes untouched; for example, Relative (12, 7) with context (10, 2)
        /// becomes (2, 5).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void DeapplyContextCell(int row, int column)
        {
            switch (_relation)
            {
                case CellRelation.ColumnRelative:
                    _column -= column;
                    break;

                case CellRelation.RowRelative:
                    _row -= row;
                    break;

                case CellRelation.Relative:
                    _row -= row;
                    _column -= column;
                    break;
            }
        }

        /// <summary>
        /// Cycles in place through Absolute, ColumnRelative, RowRelative and Relative, then back to
        /// Absolute, and returns the new kind; any other value also resets to Absolute.
        /// </summary>
        public CellRelation SwitchReferenceType()
        {
            CellRelation relation = _relation;
            switch (relation)
            {
                case CellRelation.Absolute : 
                    return (_relation = CellRelation.ColumnRelative);

                case CellRelation.ColumnRelative: 
                    return (_relation = CellRelation.RowRelative);

                case CellRelation.RowRelative : 
                    return (_relation = CellRelation.Relative);

                default :
                    return (_relation = CellRelation.Absolute);
            }
        }

        public void SwitchReferenceType(CellRelation newReferenceType)
        {
            _relation = newReferenceType;
        }
    }
}
