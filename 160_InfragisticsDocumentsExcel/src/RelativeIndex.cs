namespace Infragistics.Documents.Excel
{
    using System;
    using Infragistics.Documents.Excel.Sorting;

	/// <summary>
	/// Represents an index that is relative to the upper left corner of a <see cref="WorksheetRegion"/>  
	/// </summary>
	/// <remarks>
	/// <para class="body">
	/// These are used to reference rows or columns in operations on a region.
	/// </para>
	/// </remarks>
    public class RelativeIndex : ISortable, IEquatable<RelativeIndex>, IComparable<RelativeIndex>
	{
		#region Member Variables

		/// <summary>
		/// The index
		/// </summary>
		private readonly int _index;
        /// <summary>
        /// Cached at construction because the index never changes. It equals the hash of the plain
        /// int, so a RelativeIndex and an int of the same value hash alike.
        /// </summary>
        private int _hashCode;

		#endregion // Member Variables

		#region Constructor

		/// <summary>
		/// Initializes a new instance of <see cref="RelativeIndex"/> 
		/// </summary>
		/// <param name="index">The index</param>
		public RelativeIndex( int index )
		{
			// Negative indexes are rejected, and zero is the first row or column of the region.
			// The upper bound is only checked by ValidateInRegion.
			if ( index < 0 )
				throw new ArgumentOutOfRangeException();

			_index = index;
            _hashCode = index.GetHashCode();
		}

		#endregion // Constructor

		#region Base class overrides

		/// <summary>
		/// Compares the specified object to the current index
		/// </summary>
		/// <param name="obj">Object to compare</param>
		/// <returns>True if the specified object is the same as the current instance.</returns>
		public override bool Equals( object obj )
		{
			if ( obj is RelativeIndex )
				return ((RelativeIndex)obj)._index == _index;
			
			// A boxed int of the same value also counts as equal, which matches the hash code
			// taken from the int.
			if ( obj is int )
				return _index == (int)obj;

			// Any other object, including null, falls back to reference equality and compares
			// unequal.
			return base.Equals( obj );
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
            return this._hashCode;
		}

		/// <summary>
		/// Returns the string representation of this instance.
		/// </summary>
		public override string ToString()
		{
			return _index.ToString();
		}

		#endregion // Base class overrides

		#region Properties

		/// <summary>
		/// Gets the zero based index of this instance.
		/// </summary>
		public int Index
		{
			get
			{
				return _index;
			}
		}

        #endregion // Properties

        #region Methods

        internal void ValidateInRegion(WorksheetRegion region, WorksheetSortType sortType = WorksheetSortType.Rows)
        {
            if (region == null)
                throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_NoRegionHasBeenSpecified"));

            // Sorting rows makes the index pick a column, so it is checked against Width. Sorting
            // columns checks it against Height.
            if (sortType == WorksheetSortType.Rows)
            {
                // Out-of-range indexes are tolerated while the owning worksheet is loading. A
                // region with no worksheet is always checked.
                if( _index >= region.Width && 
                    (region.Worksheet == null || !region.Worksheet.IsLoading) )
                    throw new IndexOutOfRangeException(Utilities.GetString("LE_ArgumentOutOfRange_RelativeColumnIndex"));
            }
            else
            {
                if( _index >= region.Height && 
                    (region.Worksheet == null || !region.Worksheet.IsLoading) )
                    throw new IndexOutOfRangeException(Utilities.GetString("LE_ArgumentOutOfRange_RelativeRowIndex"));
            }
        }
        #endregion // Methods

        #region IEquatable<RelativeIndex> Members

        bool IEquatable<RelativeIndex>.Equals( RelativeIndex other )
        {
            return this._index == other._index;
        }

        #endregion

        #region IComparable<RelativeIndex> Members

        /// <summary>
        /// Compares this instance to the specified relative index.
        /// </summary>
        /// <param name="obj">The relative index to compare to.</param>
        /// <returns>
        /// Less than zero if this instance orders before <paramref name="obj"/> or <paramref name="obj"/> is null. Zero if this 
        /// instance has the same ordering as <paramref name="obj"/>. Greater than zero if this instance orders after 
        /// <paramref name="obj"/>.
        /// </returns>
        public int CompareTo( RelativeIndex obj )
        {
            // Null orders after every instance, so nulls sort to the end.
            if (obj == null)
            {
                return -1;
            }

            return this._index.CompareTo(obj._index);
        }

        #endregion
    }
}
