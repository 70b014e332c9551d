/*
 * Holds a row and column pair as a comparable, equatable value, with implicit conversions to and
 * from the CalcEngine struct of the same name. Empty uses int.MinValue as a sentinel, and ToString
 * delegates to FormulaEngine.UnparseA1Reference.
 */
using GrapeCity.CalcEngine;
using System;

namespace GrapeCity.Spreadsheet
{
    [Serializable]
    public struct CellReference : IComparable<CellReference>, IEquatable<CellReference>
    {
        /// <summary>
        /// Both coordinates are int.MinValue, but IsEmpty checks only the row.
        /// </summary>
        public readonly static CellReference Empty = new CellReference(int.MinValue,int.MinValue);

        int _row, _column;

        public bool IsEmpty() {
            return _row == int.MinValue;
        }

        internal bool Equals(int row,int column) {
            return _row ==row && _column == column;
        }

        public CellReference(int row, int column)
        {
            _row = row;
            _column = column;
        }

        public static bool operator ==(CellReference cell1, CellReference cell2)
        {
            return cell1._row == cell2._row && cell1._column == cell2._column;
        }

        public static bool operator !=(CellReference cell1, CellReference cell2)
        {
            return cell1._row != cell2._row || cell1._column != cell2._column;
        }

        /// <summary>
        /// Both conversions copy Row and Column into a new value, so no state is shared.
        /// </summary>
        public static implicit operator GrapeCity.CalcEngine.CellReference(CellReference reference)
        {
            return new GrapeCity.CalcEngine.CellReference(reference.Row, reference.Column);
        }

        public static implicit operator CellReference(GrapeCity.CalcEngine.CellReference reference)
        {
            return new CellReference(reference.Row, reference.Column);
        }

        public int Row {
            get {
                return _row;
            }
            internal set {
                _row = value;
            }
        }
        public int Column {
            get
            {
                return _column;
            }
            internal set {
                _column = value;
            }
        }

        /// <summary>
        /// Orders by row, then column. Far-apart values such as Empty against a positive row
        /// still compare with the right sign.
        /// </summary>
        public int CompareTo(CellReference other)
        {
            int diff;
            if ((diff = _row.CompareTo(other._row)) != 0) return diff;
            return _column.CompareTo(other._column);
        }

        public override int GetHashCode()
        {
            // XOR of the two coordinates, so equal references give equal hashes, as Equals
            // requires.
            return (_row ^ _column);
        }

        public override bool Equals(object obj)
        {
            if (obj is CellReference)
            {
                var cr = (CellReference)obj;
                return (_row == cr._row && _column == cr._column);
            }
            return false;
        }

        internal bool Equals(ref CellReference other) {
            return _row == other._row && _column == other._column;
        }

        public bool Equals(CellReference other) {
            return _row == other._row && _column == other._column;
        }

        public override string ToString()
        {
            return FormulaEngine.UnparseA1Reference(_row, _column);
        }
        /// <summary>
        /// Changes this struct in place. Called on a copy, such as a value read from a property, it
        /// leaves the original unchanged. Translate returns a new value instead.
        /// </summary>
        public void Offset(int translateRows, int translateColumns)
        {
            _row += translateRows;
            _column += translateColumns;
        }

        internal CellReference Translate(int translateRow, int translateColumn)
        {
            return new CellReference(_row + translateRow, _column + translateColumn);
        }
    }
}
