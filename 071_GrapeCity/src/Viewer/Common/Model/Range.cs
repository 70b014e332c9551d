/*
 * Inclusive integer interval stored as Start and Length, where a Length of Int32.MaxValue marks an
 * open end. Parse reads text such as "3-7", Translate shifts a range while clamping at zero, and
 * For builds one from inclusive bounds; the default value serves as Empty.
 */
using System;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model
{
	public struct Range
	{
		const char SplitCharacter = '-';
		public readonly int Start;
		public readonly int Length;

		public int End
		{
			// Inclusive last index: Start 3 and Length 5 give 7; an open range reports
			// Int32.MaxValue instead of adding to it.
			get { return Length == Int32.MaxValue ? Int32.MaxValue : Start + Length - 1; }
		}

		public Range( int value )
			: this( value, 1 )
		{
		}

		public Range( int start, int? length )
		{
			if ( start < 0 )
				throw new ArgumentException( "Positive value or 0 is expected" );

			if ( length.HasValue && length.Value <= 0 )
				throw new ArgumentException( "Positive length is expected" );

			Start = start;
			// A missing length makes the range open-ended; any Start gets length Int32.MaxValue.
			var len = length ?? Int32.MaxValue;
			Length = len;
		}

		public bool Contains( int value )
		{
			return value >= Start && value <= End;
		}

		/// <summary>
		/// Empty is default(Range), with Start 0 and Length 0, which the constructor cannot produce
		/// because it rejects a zero length.
		/// </summary>
		public static readonly Range Empty;
		public bool IsEmpty
		{
			get { return Equals( Empty ); }
		}

		public bool IsEndOpen
		{
			get { return End == Int32.MaxValue; }
		}

		public override bool Equals( object o )
		{
			if ( o == null )
				return false;
			if ( !( o is Range ) )
				return false;
			return Equals( (Range)o );
		}

		public bool Equals( Range other )
		{
			return other.Start == Start && other.Length == Length;
		}

		public override int GetHashCode()
		{
			return Start * 397 ^ Length + 1;
		}

		public override string ToString()
		{
			return IsEmpty ? "(empty)" : String.Format( "{0} - {1}", Start, End );
		}

		public static Range Parse( string input, bool isZeroBased )
		{
			if ( String.IsNullOrEmpty( input ) )
				return Empty;

			// Splitting on the dash means negative numbers cannot be written; an empty side
			// becomes null.
			int?[] items = input.Trim()
					.Split( new char[] { SplitCharacter } )
					.Select( i => String.IsNullOrEmpty( i ) ? (int?)null : Int32.Parse( i.Trim() ) )
					.ToArray();
			if ( items.Length == 0 || items.Length > 2 )
				throw new ArgumentException( "Incorrect range" );

			if ( items.Length == 1 )
				return new Range( items[ 0 ].Value );

			if ( !items[ 0 ].HasValue && !items[ 1 ].HasValue )
				throw new ArgumentException( "Incorrect range" );

			// A missing start defaults to 0 or 1 depending on isZeroBased, so "-5" read as
			// zero-based gives 0 to 5.
			var start = items[ 0 ] ?? ( isZeroBased ? 0 : 1 );
			var end = items[ 1 ] ?? Int32.MaxValue;
			if ( !items[ 1 ].HasValue )
				return new Range( start, null );

			// Reversed bounds are accepted: "7-3" gives Start 3 and length 5.
			int length = Math.Abs( start - end ) + 1;
			return new Range( Math.Min( start, end ), length );
		}

		/// <summary>
		/// Return new <see cref="Range"/> translated by <paramref name="shift"/>.
		/// The value of new <see cref="Start"/> will never be less than 0.
		/// </summary>
		/// <returns>Shifted range.</returns>
		public static Range Translate( Range original, int shift )
		{
			int start = original.Start + shift;
			int length = original.Length;
			// Shifting below zero also shortens the range: Start 2, Length 5 and shift -4 give
			// start -2, so length becomes 3 and start 0.
			if ( start < 0 )
			{
				length += start;
				start = 0;
			}

			if ( original.IsEndOpen )
				return new Range( start, null );

			if ( length <= 0 )
				return Empty;

			return new Range( start, length );
		}

		public static Range For( int start, int end )
		{
			// For(3, 5) gives Start 3 and Length 3; a start past the end yields Empty.
			if ( start >= end + 1 ) return Empty;
			return new Range( start, end - start + 1 );
		}
	}
}
