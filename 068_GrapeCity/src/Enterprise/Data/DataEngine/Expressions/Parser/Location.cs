/*
 * An immutable position in parsed source: a character offset plus a line and a column. IsValid
 * needs a non-zero line and a non-zero column, so the zero-filled default and Empty are both
 * invalid. Equality and hashing use only Index, so positions with the same offset are equal even
 * if their line or column differ.
 */
using System;

namespace GrapeCity.Enterprise.Data.Expressions.Parser
{
    [Serializable]
    public struct Location
    {
        readonly long _index;
        readonly long _line;
        readonly long _column;

        public static readonly Location Empty = new Location();

        public Location(long index, long line, long column)
        {
            _index = index;
            _line = line;
            _column = column;
        }

        public long Index { get { return _index; } }
        public long Line { get { return _line; } }
        public long Column { get { return _column; } }

        public bool IsValid { get { return Line != 0 && Column != 0; } }

        /// <summary>
        /// Inclusive: a location counts as before itself and before any location with the same
        /// index.
        /// </summary>
        public bool Before(Location otherLocation)
        {
            return Index <= otherLocation.Index;
        }

        public override string ToString()
        {
            return "(" + Convert.ToString(Column) + "," + Convert.ToString(Line) + ")";
        }


        public override bool Equals(object obj)
        {
            return (obj is Location) && Equals((Location) obj);
        }

        public bool Equals(Location location)
        {
            return location.Index == Index;
        }

        public override int GetHashCode()
        {
            // Keeps the low 32 bits of the index.
            return (int) (Index & 0xFFFFFFFF);
        }
    }
}
