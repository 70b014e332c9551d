using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model
{
  /// <summary>
  /// Integer numbers range.
  /// </summary>
  [Serializable]
  public struct Range
  {
    /// <summary>
    /// Parsing separator character
    /// </summary>
		private const char SplitCharacter = '-';

		/// <summary>
		/// Range start
		/// </summary>
		public readonly int Start;

		/// <summary>
		/// Range length
		/// </summary>
		public readonly int Length;

    /// <summary>
    /// End value.
    /// </summary>
    public int End
    {
      // An open range keeps Length at int.MaxValue so that Start + Length - 1 cannot overflow.
      get { return Length == int.MaxValue ? int.MaxValue : Start + Length - 1; }
    }

		/// <summary>
		/// Initializes a new instance of the <see cref="Range"/> structure, representing a
		/// single value.
		/// </summary>
		/// <param name="value">Value.</param>
		public Range(int value) : this(value, 1) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="Range"/> structure.
		/// </summary>
		/// <param name="start">Start value.</param>
		/// <param name="length">Range length. <c>null</c> for an infinite range.</param>
		public Range(int start, int? length)
		{
			if (start < 0)
				throw new ArgumentException("Positive value or 0 is expected");
			if (length.HasValue && length.Value <= 0)
				throw new ArgumentException("Positive length is expected");
			Start = start;
			// An open range gets a length of int.MaxValue, which End reports as int.MaxValue
			// whatever the start.
			Length = length ?? int.MaxValue;
		}

		/// <summary>
		/// Checks if <paramref name="value"/> is within the range.
		/// </summary>
		/// <param name="value">Value.</param>
		/// <returns>True if <paramref name="value"/> is within this range.</returns>
		public bool Contains(int value)
		{
			// End is inclusive, so Range(3, 2) contains 3 and 4.
			return value >= Start && value <= End;
		}

    /// <summary>
    /// Returns true if this range is empty.
    /// </summary>
    public bool IsEmpty { get { return Equals(Empty); } }

    /// <summary>
    /// Returns true if the range ends with a sequence that has no end (or the end
    /// is at <see cref="int.MaxValue"/>).
    /// </summary>
    public bool IsEndOpen { get { return End == int.MaxValue; } }

		/// <inheritdoc />
		public override bool Equals(object o)
		{
			if (o == null) return false;
			if (!(o is Range)) return false;
			return Equals((Range) o);
		}

		/// <inheritdoc />
		public bool Equals(Range other)
		{
			// Empty is default(Range) with Start 0 and Length 0, so IsEmpty is true only for that
			// exact pair.
			return other.Start == Start && other.Length == Length;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Because of operator precedence this is (Start * 397) ^ (Length + 1).
			return Start * 397 ^ Length + 1;
		}

		/// <inheritdoc />
		public override string ToString()
		{
			return IsEmpty ? "(empty)" : string.Format("{0} - {1}", Start, End);
		}

		/// <summary>
		/// Parses a string into a <see cref="Range"/> structure.
		/// </summary>
		/// <param name="input">Input.</param>
		/// <param name="isZeroBased">
		/// <c>true</c> if a value without the lower boundary specified means 0, othewise 1.
		/// </param>
		/// <returns>Obtained range.</returns>
		/// <remarks>
		/// Input is expected to have one of these formats:
		/// <list type="pair">
		///   <term>"Value"</term>
		///   <description>
		///     A <see cref="Range"/> containing only <c>"Value"</c> element will be returned.
		///   </description>
		/// </list>
		/// <list type="pair">
		/// <term>"LowerBound-UpperBound"</term>
		/// <description>
		///   A <see cref="Range"/> with specified boundaries will be returned (<c>upper
		///   bound</c> may point to a value before <c>lower</c> one).
		/// </description>
		/// </list>
		/// <list type="pair">
		/// <term>"LowerBound-"</term>
		/// <description>
		///   A <see cref="Range"/> starting from <c>lower bound</c> to infinity
		///   (<see cref="int.MaxValue"/>) will be returned.
		/// </description>
		/// </list>
		/// <list type="pair">
		/// <term>"-UpperBound</term>
		/// <description>
		///   A <see cref="Range"/> from 1 to <c>upper bound</c> will be returned, or from 0
		///   to <c>upper bound</c> if <paramref name="isZeroBased"/> is <c>true</c>.
		/// </description>
		/// </list>
		/// </remarks>
		/// <exception cref="ArgumentException">
		/// Thrown when input cannot be parsed.
		/// </exception>
		public static Range Parse(string input, bool isZeroBased)
		{
			if (string.IsNullOrEmpty(input))
				return Empty;

			// Each side is trimmed, and an empty side becomes null. A non-numeric side makes
			// int.Parse throw FormatException, not ArgumentException.
			var bounds = input.Trim().Split(SplitCharacter).Select(i =>
			{
				if (!string.IsNullOrEmpty(i))
					return (int?) int.Parse(i.Trim());
				return null;
			}).ToArray();

			if (bounds.Length > 2 || bounds.Length == 0)
				throw new ArgumentException("Incorrect range");
			// A single value such as "7" gives Range(7, 1); a lone blank makes .Value throw.
			if (bounds.Length == 1)
				return new Range(bounds[0].Value);
			if (!bounds[0].HasValue && !bounds[1].HasValue)
				throw new ArgumentException("Incorrect range");
			var start = bounds[0] ?? (isZeroBased ? 0 : 1);
			var end = bounds[1] ?? int.MaxValue;
			if (!bounds[1].HasValue)
				return new Range(start, null);
			// The bounds may come in reverse order, so "5-2" gives start 2 and length 4, covering
			// 2 to 5.
			var length = Math.Abs(start - end) + 1;
			return new Range(Math.Min(start, end), length);
		}

    /// <summary>
    /// Shifts the range.
    /// </summary>
    /// <param name="original">Original range</param>
    /// <param name="shift">Shift.</param>
    /// <returns>Shifted range.</returns>
    public static Range Translate(Range original, int shift)
    {
      // If a negative shift moves the start below 0, the part before 0 is cut off. For example
      // Start 2, Length 5 shifted by -4 gives Start 0, Length 3.
      var s = original.Start + shift;
      var l = original.Length;
      if (s < 0)
      {
        l += s;
        s = 0;
      }
      // An open range stays open after the shift instead of keeping its old length.
      if (original.IsEndOpen)
        return new Range(s, null);
	    if (l <= 0)
	      return Empty;
	    return new Range(s, l);
    }

		/// <summary>
    /// Returns range for given bounds.
		/// </summary>
		/// <param name="start">Start value.</param>
    /// <param name="end">End value. <see cref="int.MaxValue"/> for an infinite end.</param>
		/// <returns>Range object.</returns>
    public static Range For(int start, int end)
    {
      // start > end gives Empty.
      if (start > end)
        return Empty;
      return new Range(start, end - start == int.MaxValue ? (int?) null : end - start + 1);
    }

    /// <summary>
    /// Empty range.
    /// </summary>
    public static readonly Range Empty = new Range();
  }

  /// <summary>
  /// <see cref="Model.Range"/> extensions.
  /// </summary>
  internal static class RangeExtensions
  {
    /// <summary>
    /// Checks if two ranges have common part.
    /// </summary>
    /// <param name="r1">Range 1.</param>
    /// <param name="r2">Range 2.</param>
    /// <returns>True if ranges intersect.</returns>
    public static bool Intersects(this Range r1, Range r2)
    {
			return r1.Start <= r2.End && r2.Start <= r1.End;
    }

    /// <summary>
    /// Finds intersection of two ranges.
    /// </summary>
    /// <param name="r1">Range 1.</param>
    /// <param name="r2">Range 2.</param>
    /// <returns>Intersection range or <see cref="Range.Empty"/>.</returns>
    public static Range Intersect(this Range r1, Range r2)
    {
      // Ranges that do not overlap yield Empty through For.
      return Range.For(Math.Max(r1.Start, r2.Start), Math.Min(r1.End, r2.End));
    }

    /// <summary>
    /// Shifts the range.
    /// </summary>
    /// <param name="r1">Original range.</param>
    /// <param name="d">Shift number, positive or negative.</param>
    /// <returns>Translated range.</returns>
    public static Range Shift(this Range r1, int d)
    {
      return Range.Translate(r1, d);
    }

    /// <summary>
    /// Removes one range from another.
    /// </summary>
    /// <param name="r1">Range 1.</param>
    /// <param name="r2">Range 2.</param>
    /// <returns>Array of ranges (from 0 to 2 items).</returns>
    public static Range[] Subtract(this Range r1, Range r2)
    {
      var a = Range.Empty;
      var b = Range.Empty;
      // The part of r1 before r2 is kept, and then the part of r1 after r2.
      if (r2.Start > r1.Start)
        a = Range.For(r1.Start, Math.Min(r1.End, r2.Start - 1));
      if (r2.End < r1.End)
        b = Range.For(Math.Max(r1.Start, r2.End + 1), r1.End);
      if (!a.IsEmpty)
        return b.IsEmpty ? new[] {a} : new[] {a, b};
			return b.IsEmpty ? new Range[0] : new[] {b};
    }

    /// <summary>
    /// Enumerates all the integer numbers in this range.
    /// </summary>
    /// <param name="r">Range.</param>
    /// <returns>Enumerable of integers.</returns>
    public static IEnumerable<int> Points(this Range r)
    {
		// The count is Length, so very large open ranges produce a huge sequence.
		return r.IsEmpty ? Enumerable.Empty<int>() : Enumerable.Range(r.Start, r.Length);
    }
  }
}
