/*
 * Immutable position in source text, made of an index, a line and a column. Equality and hashing
 * use only Index, so two locations with the same index but a different line or column compare
 * equal.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser
{
    [Serializable]
    public struct Location
    {
        #region ctor

        public Location(long index, long line, long column)
        {
           _index = index;
           _line = line;
           _column = column;
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Inclusive: a location with the same index counts as before.
        /// </summary>
        public bool Before(Location otherLocation)
        {
           return (Index <= otherLocation.Index) ? true : false;
        }

        public override string ToString()
        {
           return "(" + Convert.ToString(Column) + "," + Convert.ToString(Line) + ")";
        }

        public override bool Equals(object obj) 
        {
          if (obj is Location)
            return Equals((Location)obj); 

          return false;
        }

        public bool Equals(Location location)
        {
          return (location.Index == Index);
        }

        public override int GetHashCode() 
        {
          // Keeps the low 32 bits of Index, so indices that differ only above that range share a
          // hash.
          return (int)(Index & 0x00000000FFFFFFFF);
        }

        #endregion

        #region Properties

        private readonly long _index;
        public long Index
        {
          get { return _index; }
        }

        private readonly long _line;
        public long Line
        {
           get { return _line; }
        }

        private readonly long _column;
        public long Column
        {
           get { return _column; }
        }

        /// <summary>
        /// 如果line!=0&&column!=0，则正确;否则为错误位置
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Empty and any default Location have zero line and column, so they are never
                // valid.
                return ((Line != 0) && (Column != 0));
            }
        }
        #endregion

        /// <summary>
        /// Default value, with index, line and column all zero.
        /// </summary>
        public static readonly Location Empty;
    }
}
