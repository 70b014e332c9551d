namespace GrapeCity.Win.Text
{
	using System;
	using System.Globalization;
	using System.Diagnostics;

	/// <summary>
	/// Specifies the character position in input.
	/// </summary>
	[DebuggerDisplay("SegmentIndex={SegmentIndex}, Offset={Offset}")]
	internal struct CharPosition
	{
		/// <summary>
		/// Shared mutable static field, not readonly: assigning it changes the value every caller
		/// compares against and returns as the invalid position.
		/// </summary>
		public static CharPosition Empty = new CharPosition(-1, -1);

		private int _segmentIndex;
		private int _offset;

		/// <summary>
		/// Initializes a new instance of the <see cref="CharPosition"/> structure.
		/// </summary>
		/// <param name="segmentIndex">The index of the segment that contains a character.</param>
		/// <param name="offset">The index of the character in the segment.</param>
		public CharPosition(int segmentIndex, int offset)
		{
			// -1 is allowed for both parts because simple mode uses segment -1 with a real offset,
			// and Empty uses -1 for both.
			if (segmentIndex < -1)
			{
				throw new ArgumentOutOfRangeException("segmentIndex", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "segmentIndex", segmentIndex, -1));
			}
			if (offset < -1)
			{
				throw new ArgumentOutOfRangeException("offset", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "offset", offset, -1));
			}
			_segmentIndex = segmentIndex;
			_offset = offset;
		}

		/// <summary>
		/// Gets or sets the index of the segment that contains a character.
		/// </summary>
		public int SegmentIndex
		{
			get
			{
				return _segmentIndex;
			}
			
			set
			{
				if (value < -1)
				{
					throw new ArgumentOutOfRangeException("SegmentIndex", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "SegmentIndex", value.ToString(CultureInfo.CurrentCulture), -1));
				}
				_segmentIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets the index of the character in the segment.
		/// </summary>
		public int Offset
		{
			get
			{
				return _offset;
			}

			set
			{
				if (value < -1)
				{
					throw new ArgumentOutOfRangeException("Offset", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "Offset", value.ToString(CultureInfo.CurrentCulture), -1));
				}
				_offset = value;
			}
		}

		/// <summary>
		/// Gets whether the current instance is empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// True only when both parts are -1, since the setters and constructor reject
				// anything below -1. A position such as (-1, 3), used in simple mode, is not
				// empty.
				return _segmentIndex <= -1 && !(_offset > -1);
			}
		}

		/// <summary>
		/// Converts character index to <see cref="CharPosition"/>.
		/// </summary>
		/// <param name="charSpaceIndex">The index of a character.</param>
		/// <param name="segments">A group of segments.</param>
		/// <param name="arbiter">An <see cref="IArbiter"/> that specifies an arbiter type.</param>
		/// <returns>An instance of the <see cref="CharPosition"/> structure that represents the converted character index.</returns>
		public static CharPosition FromCharSpaceIndex(int charSpaceIndex, ISegments segments, IArbiter arbiter)
		{
			if (segments == null)
			{
				throw new ArgumentNullException("segments");
			}
			if (arbiter == null)
			{
				arbiter = Segments.DefaultArbiter;
			}

			// Determine invalid case.
			if (charSpaceIndex <= -1 || charSpaceIndex > segments.Text.Length)
			{
				return Empty;
			}
			
			// In simple input mode.
			if (segments.IsSimpleMode)
			{
				return new CharPosition(-1, charSpaceIndex);
			}
			
			int offset = 0;
			int segmentOffset = 0;

			// Search segments.
			for (int i = 0; i < segments.Children.Count; i++)
			{
				int currentSegmentLength = segments.Children[i].Length;
				// Strictly inside segment i. Example: lengths 3, 0, 2 with index 4 skip 3 and 0,
				// then land at (2, 1).
				if (charSpaceIndex < segmentOffset + currentSegmentLength)
				{
					offset = charSpaceIndex - segmentOffset;
					return new CharPosition(i, offset);
				}
				
				// The index sits exactly on the end of segment i, so it could belong to the end of
				// i or the start of a following segment. The arbiter decides which.
				if (charSpaceIndex == segmentOffset + currentSegmentLength)
				{
					// The last segment.
					if (arbiter == null)
					{
						offset =  currentSegmentLength;
						return new CharPosition(i, offset);
					}

					// Return the current segment whenever the next segment is allowed based on the rule of an arbiter.
					int suitableSegmentIndex = i;
					// Walk forward past zero-length segments following segment i. A segment the
					// arbiter rejects against the current choice becomes the new choice. The first
					// non-empty segment ends the walk, so the caret never skips over real text.
					for (int j = i + 1; j < segments.Children.Count; j++)
					{
						if (!arbiter.Arbitrate(segments.Children[suitableSegmentIndex], segments.Children[j]))
						{
							suitableSegmentIndex = j;
						}
						// next segment
						if (segments.Children[j].Length != 0)
						{
							break;
						}
					}
					// Kept on segment i means the caret is at its end; moved to a later segment
					// means it is at that segment's start. Example: lengths 3 and 2 with index 3
					// give (0, 3) or (1, 0).
					if (suitableSegmentIndex == i)
					{
						offset =  currentSegmentLength;
					}
					else
					{
						offset = 0;
					}
					return new CharPosition(suitableSegmentIndex, offset);
				}

				segmentOffset += currentSegmentLength;
			}

			// not found
			return Empty;
		}

		/// <summary>
		/// Converts a <see cref="CharPosition"/> value to character index.
		/// </summary>
		/// <param name="charPosition">An instance of the <see cref="CharPosition"/> structure that represents the character to be converted.</param>
		/// <param name="segments">An instance of the <see cref="ISegments"/> interface that contains a character specified by the <paramref name="charPosition"/>.</param>
		/// <returns>The converted index value. If the <paramref name="segments"/> is null, then returns -1.</returns>
		public static int ToCharSpaceIndex(CharPosition charPosition, ISegments segments)
		{
			if (segments == null)
			{
				return -1;
			}

			// Determint valid case.
			if (charPosition.IsEmpty)
			{
				return -1;
			}

			// In simple input mode.
			if (segments.IsSimpleMode)
			{
				// Simple mode has no children, so the segment must be -1 and the offset is the
				// index itself, up to and including the length.
				if (charPosition.SegmentIndex == -1 && charPosition.Offset <= segments.Length)
				{
					return charPosition.Offset;
				}
				return -1;
			}
			
			// Invalid case.
			if (charPosition.SegmentIndex == -1 
				|| charPosition.SegmentIndex >= segments.Children.Count 
				|| charPosition.Offset >  segments.Children[charPosition.SegmentIndex].Length)
			{
				return -1;
			}
		
			int charSpaceIndex = 0;
			// Sums the lengths of all earlier segments, then adds the offset. Example: lengths 3,
			// 0, 2 with (2, 1) give 3 + 0 + 1 = 4.
			for (int i = 0; i < charPosition.SegmentIndex; i++)
			{
				charSpaceIndex += segments.Children[i].Length;
			}
			charSpaceIndex += charPosition.Offset;
			return charSpaceIndex;
		}

		#region Overrides
		
		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>A hash code for the object.</returns>
		public override int GetHashCode()
		{
			// Equal positions give equal hashes. XOR makes swapped pairs like (1, 2) and (2, 1)
			// collide, which is allowed.
			return SegmentIndex ^ Offset;
		}

		/// <summary>
		/// Returns a value indicating whether this instance is equal to a specified object.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj is CharPosition)
			{
				CharPosition cp2 = (CharPosition)obj;
				return (SegmentIndex == cp2.SegmentIndex && Offset == cp2.Offset);
			}

			return false;
		}

		#endregion

		#region Operators

		/// <summary>
		/// Determines whether the specified instances are equal.
		/// </summary>
		/// <param name="cp1">The first <see cref="CharPosition"/> instance to be tested.</param>
		/// <param name="cp2">The second <see cref="CharPosition"/> instance to be tested.</param>
		/// <returns>This method returns true if the instances are equal; otherwise, it returns false.</returns>
		public static bool operator ==(CharPosition cp1, CharPosition cp2)
		{
			return (cp1.SegmentIndex == cp2.SegmentIndex && cp1.Offset == cp2.Offset);
		}

		/// <summary>
		/// Determines whether the specified instances are differ.
		/// </summary>
		/// <param name="cp1">The first <see cref="CharPosition"/> instance to be tested.</param>
		/// <param name="cp2">The second <see cref="CharPosition"/> instance to be tested.</param>
		/// <returns>This method returns true if the instances are differ; otherwise, it returns false.</returns>
		public static bool operator !=(CharPosition cp1, CharPosition cp2)
		{
			return (cp1.SegmentIndex != cp2.SegmentIndex || cp1.Offset != cp2.Offset);
		}

		/// <summary>
		/// Determines whether the first instance is greater than the second instance.
		/// </summary>
		/// <param name="cp1">The first <see cref="CharPosition"/> instance to be tested.</param>
		/// <param name="cp2">The second <see cref="CharPosition"/> instance to be tested.</param>
		/// <returns>This method returns true if the first instance is greater than the second instance; otherwise, it returns false.</returns>
		public static bool operator >(CharPosition cp1, CharPosition cp2)
		{
			// Ordering compares the segment first and the offset only within the same segment. A
			// boundary written as (i, end) therefore sorts before (i + 1, 0) even though both map
			// to the same character index.
			if (cp1.SegmentIndex > cp2.SegmentIndex)
			{
				return true;
			}
			else if (cp1.SegmentIndex == cp2.SegmentIndex && cp1.Offset > cp2.Offset)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Determines whether the first instance is less than the second instance.
		/// </summary>
		/// <param name="cp1">The first <see cref="CharPosition"/> instance to be tested.</param>
		/// <param name="cp2">The second <see cref="CharPosition"/> instance to be tested.</param>
		/// <returns>This method returns true if the first instance is less than the second instance; otherwise, it returns false.</returns>
		public static bool operator <(CharPosition cp1, CharPosition cp2)
		{
			if (cp1.SegmentIndex < cp2.SegmentIndex)
			{
				return true;
			}
			else if (cp1.SegmentIndex == cp2.SegmentIndex && cp1.Offset < cp2.Offset)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Determines whether the first instance is greater than or equal to the second instance.
		/// </summary>
		/// <param name="cp1">The first <see cref="CharPosition"/> instance to be tested.</param>
		/// <param name="cp2">The second <see cref="CharPosition"/> instance to be tested.</param>
		/// <returns>This method returns true if the first instance is greater than or equal to the second instance; otherwise, it returns false.</returns>
		public static bool operator >=(CharPosition cp1, CharPosition cp2)
		{
			if (cp1.SegmentIndex > cp2.SegmentIndex)
			{
				return true;
			}
			else if (cp1.SegmentIndex == cp2.SegmentIndex && cp1.Offset >= cp2.Offset)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether the first instance is less than or equal to the second instance.
		/// </summary>
		/// <param name="cp1">The first <see cref="CharPosition"/> instance to be tested.</param>
		/// <param name="cp2">The second <see cref="CharPosition"/> instance to be tested.</param>
		/// <returns>This method returns true if the first instance is less than or equal to the second instance; otherwise, it returns false.</returns>
		public static bool operator <=(CharPosition cp1, CharPosition cp2)
		{
			if (cp1.SegmentIndex < cp2.SegmentIndex)
			{
				return true;
			}
			else if (cp1.SegmentIndex == cp2.SegmentIndex && cp1.Offset <= cp2.Offset)
			{
				return true;
			}
			return false;
		}
		#endregion
	}
}
