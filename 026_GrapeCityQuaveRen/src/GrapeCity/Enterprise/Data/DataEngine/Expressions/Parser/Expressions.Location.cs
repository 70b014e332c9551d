/*
 * Represents an immutable position in parsed text as a character index, line and column. A zero
 * line or column, as in the default Empty value, marks the position invalid. Equality, hashing and
 * ordering use Index alone, so two locations with the same index match even if their line and
 * column differ.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser
{
	[Serializable]
	public struct Location
	{
		private readonly long _index;
		private readonly long _line;
		private readonly long _column;

		public static readonly Location Empty;

		public Location( long index,long line,long column )
		{
			this._index = index;
			this._line = line;
			this._column = column;
		}

		public long Index
		{
			get
			{
				return this._index;
			}
		}

		public long Line
		{
			get
			{
				return this._line;
			}
		}

		public long Column
		{
			get
			{
				return this._column;
			}
		}

		public bool IsValid
		{
			get
			{
				return this.Line != ( ( long )0 ) && this.Column != ( ( long )0 );
			}
		}

		/// <summary>
		/// Inclusive: a location counts as being before itself.
		/// </summary>
		public bool Before( Location otherLocation )
		{
			return this.Index <= otherLocation.Index;
		}

		public override string ToString()
		{
			return "(" + Convert.ToString( this.Column ) + "," + Convert.ToString( this.Line ) + ")";
		}

		public override bool Equals( object obj )
		{
			return obj is Location && this.Equals( ( Location )obj );
		}

		public bool Equals( Location location )
		{
			return location.Index == this.Index;
		}

		public override int GetHashCode()
		{
			// Keeps the low 32 bits of Index; for example, 4294967301 hashes to 5.
			return ( int )( this.Index & ( ( long )0xffffffff ) );
		}

		static Location()
		{
		}

	}
}
