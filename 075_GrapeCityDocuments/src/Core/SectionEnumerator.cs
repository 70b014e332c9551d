/*
 * Yields, in order, the sections whose range overlaps the given range by scanning the owner body's
 * section chain from one end. Each step moves one link from the current section and compares its
 * range with the target.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace GrapeCity.Documents.Core
{
	using Word;

	/// <summary>
	/// Walks the sections that overlap a range, forward with MoveNext or backward with RestartBackward. A
	/// null current means "not started", so Reset only has to clear it.
	/// </summary>
	internal class SectionEnumerator : ContentSource<Section>, IEnumerator<Section>, IDisposable, IEnumerator
	{
		public SectionEnumerator(RangeBase range)
		{
			rng = range;
			sectionColl = false;
		}

		public Section Current => current;

		public bool RestartForward()
		{
			Reset();
			return MoveNext();
		}
		public bool RestartBackward()
		{
			Reset();
			return Prev();
		}

		public bool MoveNext()
		{
			// When sectionColl is set, forward movement runs the backward scan instead.
			if (sectionColl)
				return Prev();

			current = current == null ? rng.OwnerBody.Start.StartSection : current.Next;

			while (current != null)
			{
				var compRes = current.GetRange().CompareLocationWith(rng);
				// Sections are met in document order, so once one lies after the range no later
				// one can overlap, and the scan ends with false.
				if (compRes == LocationRelation.After)
					break;

				if (compRes == LocationRelation.Before)
				{
					current = current.Next;
					continue;
				}

				// The next call resumes from current.Next and checks that section again.
				return true;
			}

			return false;
		}

		public void Reset()
		{
			current = null;
		}

		public void Dispose()
		{
			rng = null;
			current = null;
		}

		private bool Prev()
		{
			current = current == null ? rng.OwnerBody.End.EndSection : current.Previous;

			while (current != null)
			{
				var compRes = current.GetRange().CompareLocationWith(rng);

				// This mirrors MoveNext: while walking backward, the first section found before
				// the range ends the scan.
				if (compRes == LocationRelation.Before)
					break;

				if (compRes == LocationRelation.After)
				{
					current = current.Previous;
					continue;
				}

				return true;
			}

			return false;
		}

		object IEnumerator.Current => current;

		private bool sectionColl;
		private RangeBase rng;
		private Section current;
	}
}
