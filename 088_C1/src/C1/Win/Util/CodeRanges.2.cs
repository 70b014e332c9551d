using System;
using System.Collections.Generic;

namespace C1.Win.Util
{
	// presorted List of CodeRange structures used for Unicode support. 
	internal partial class CodeRanges : List<CodeRange>, ICloneable
	{
		// find a code range containing the character; returns whether it was
		// found and the index of the found or next upper range.
		private bool find(ushort character, out int range)
		{
			// For an empty list the insertion point is 0.
			if(0 == Count)
			{
				range	= 0;
				return false;
			}

			int begin = 0;
			int end = Count - 1;

			do
			{	
				// Computing the midpoint from the difference keeps begin + end from overflowing.
				range = (end-begin)/2 + begin;

				// check whether the character is inside range
				CodeRange r = this[range];

				if(character>=r._first && character<=r._last)
				{
					return true;
				}

				// A character just below a range widens that range instead of being reported
				// absent. For example, [5..9] plus 4 becomes [4..9].
				if(r._first-1 == character)
				{
					// CodeRange is a reference type here, so r aliases the list entry and this
					// edits the stored range.
					r._first = character;

					// if we have full closure join these two ranges
					if(range>0 && (this[range]._first - this[range-1]._last)<=1)
					{
						this[range-1]._last = this[range]._last;
						this.RemoveAt(range);
						--range;
					}

					return true;
				}

				// Example: [5..9] plus 10 becomes [5..10], and it joins a following [11..15] into
				// [5..15].
				if(r._last+1 == character)
				{
					r._last = character;

					// if we have full closure join these two ranges
					if(range<Count-1 && (this[range+1]._first - this[range]._last)<=1)
					{
						this[range+1]._first = this[range]._first;
						this.RemoveAt(range);
					}

					return true;
				}

				// continue searching
				if(r._last<character)
					begin=range+1;
				else
					end=range-1;
			}while(begin<=end);

			// When nothing is found, begin is the index where a new range keeps the list sorted.
			range = begin;
			return false;
		}

		// cut characters from the existing ranges or add the range.
		// Not all the ranges must exist, some of them (or all) may have been
		// absent in this collection.
		private void cut(ushort first, ushort last)
		{
			int firstI;
			// find can widen or merge ranges, so lastI is looked up only after the first lookup
			// has changed the list.
			bool existsFirst = find(first, out firstI);

			int lastI;
			bool existsLast = find(last, out lastI);

			if(existsFirst) // first is present in an existing range, we need only cut end of the range
			{
				if(existsLast)
					last = this[lastI]._last;
				else
					--lastI; // otherwise we need also cut the range containing the last character

				// remove ranges inbetween
				for(int i=0; i<lastI-firstI; i++)
					this.RemoveAt(firstI+1);

				this[firstI]._last = last;
				return;
			}
				
			// last is present in an existing range, we need only cut beginning of the range
			if(existsLast)
			{
				// Example: [10..12], [20..30] plus [5..25] becomes [5..30].
				this[lastI]._first = first;

				// remove ranges inbetween
				for(int i=0; i<lastI-firstI; i++)
					this.RemoveAt(firstI);

				return;
			}

			// neither first nor last are present in codepages, but the range might be inbetween of some
			if(firstI == lastI) // no characters in range, just add it
			{
				// No range lies between first and last, so inserting at firstI keeps the order.
				Insert(firstI, new CodeRange(first, last));
				return;
			}

			// replace range [firstI, lastI] with [first, last]

			if(lastI>firstI)
				--lastI;

			// remove ranges inbetween
			for(int i=0; i<lastI-firstI; i++)
				this.RemoveAt(firstI+1);

			this[firstI]._first = first;
			this[firstI]._last  = last;
		}

		/// <summary>
		/// A null array throws. An empty one adds nothing.
		/// </summary>
		public void Add(char[] chars)
		{
			for(int i=0; i<chars.Length; i++) 
				Add(chars[i]);
		}
		
		public void Add(string s)
		{
			for(int i=0; i<s.Length; i++) 
				Add(s[i]);
		}

		/// <summary>
		/// A duplicate character changes nothing. A character next to a range extends that range
		/// instead of adding a new one.
		/// </summary>
		public void Add(char c)
		{
			int pos;
			if(!find(c, out pos))
				Insert(pos, new CodeRange(c));
		}

		public void Add(CodeRange cr)
		{
			cut(cr._first, cr._last);
		}

		public void Add(char first, char last)
		{
			cut(first, last);
		}

		/// <summary>
		/// Appends without merging or sorting. The caller must add ranges in ascending,
		/// non-overlapping order, or the binary search in find fails.
		/// </summary>
		public void AddNoCheck(CodeRange cr)
		{
			base.Add(cr);
		}

		public void Add(System.Collections.Generic.IEnumerable<CodeRange> crs)
		{
			foreach(CodeRange cr in crs)
				Add(cr);
		}

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion
	}
}
