/*
 * A range that also holds ranges. Clear, Contains and Add manage the set, and GetRanges fills a
 * list the caller supplies. BlockDeleting and PositionChanged take a range list and comparer to
 * update it after a rectangle is deleted or positions shift.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal interface ISelectionRangeSet : ISelectionRange
	{
		void Clear();
		bool Contains(ISelectionRange range);
		int Add(ISelectionRangeSet range);
		ISelectionRange Range { get; }
		ISearchableList<ISelectionRange> Ranges { get; }
		void GetRanges(IList<ISelectionRange> ranges);

		bool BlockDeleting(Rectangle rect, ISelectionRangeList list, IComparer<ISelectionRange> comparer);
		bool PositionChanged(int x, int y, int deltaX, int deltaY, ISelectionRangeList list, IComparer<ISelectionRange> comparer);
		int Index { get; }
	}
}
