/*
 * Holds a mutable start and length span whose End is derived. Normalize turns a negative length
 * into a forward span, and Overlaps, Intersect and Union normalize both inputs before comparing.
 */
using System;

namespace GrapeCity.Framework.Views.Controls.Documents {
	/// <summary>
	/// define text range strcuture.
	/// </summary>
	[Serializable, System.Diagnostics.DebuggerDisplay("Start={Start}, Lenght={Length}")]
	internal struct TextRange {
		public int Start;
		public int Length;
		public int End {
			get { return Start + Length; }
			// Setting End keeps Start and recomputes Length, which becomes negative if the new end
			// lies before Start.
			set { Length = value - Start; }
		}
		public TextRange(int start, int length) {
			Start = start;
			Length = length;
		}
		/// <summary>
		/// Example: start 5 with length -3 becomes start 2 with length 3, covering the same
		/// characters.
		/// </summary>
		public static TextRange Normalize(TextRange range) {
			//if range length is <0, make it to >0;
			if (range.Length < 0) {
				range.Length = -range.Length;
				range.Start -= range.Length;
			}
			return range;
		}

		public static TextRange FromBounds(int start, int end) {
			return new TextRange(start, end - start);
		}

		public bool Overlaps(TextRange range) {
			TextRange rng1, rng2;
			rng1 = Normalize(this);
			rng2 = Normalize(range);
			// The comparisons are strict, so ranges that only touch (one's End equals the other's
			// Start) do not overlap.
			return rng1.Start < rng2.End && rng1.End > rng2.Start;
		}

		public static TextRange Intersect(TextRange left, TextRange right) {
			left = Normalize(left);
			right = Normalize(right);
            //if right.End <= start in left, or right.Start >= left.End that it is not intersect.
            if (left.Start >= right.End || left.End <= right.Start) return new TextRange();
			return FromBounds(left.Start > right.Start ? left.Start : right.Start, left.End < right.End ? left.End : right.End);
		}

		/// <summary>
		/// The result spans both ranges and also any gap between them.
		/// </summary>
		public static TextRange Union(TextRange left, TextRange right) {
			left = Normalize(left);
			right = Normalize(right);
			return FromBounds(left.Start < right.Start ? left.Start : right.Start, left.End > right.End ? left.End : right.End);
		}
	}
}
