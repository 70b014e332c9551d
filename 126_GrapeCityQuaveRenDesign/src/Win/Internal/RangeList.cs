using System.Collections.Generic;
using System.Drawing;
using VelneNo.Common;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	/// <summary>
	/// Ranges are kept ordered by the comparer; both methods rely on that order to start near the
	/// changed point and stop early.
	/// </summary>
	internal class RangeList : RangeListBase<IDesignerRange>, IRangeList, IDesignerRangeList<IDesignerRange>
	{
		#region IRangeList Members

		/// <summary>
		/// Processing a range when its position changed
		/// </summary>
		/// <returns>true if the position changed</returns>
		public virtual bool PositionChanged(int x, int y, //changing point
			int deltaX, int deltaY, IComparer<IDesignerRange> comparer)
		{
			bool changed = false;
			int index;
			// A failed search leaves index at the insertion point, so step back one to include the
			// range just before the point.
			if (!FindLast(new PointRange(new Point(x, y), string.Empty), out index, comparer))
				index--;
			index = System.Math.Max(index, 0);
			while (index < Count)
			{
				var r = this[index];
				TextRange range = r.Range;
				Point p = range.StartPoint;
				// With no vertical shift, ranges starting on a later line cannot be affected, so
				// the scan ends here.
				if (deltaY == 0 && p.Y > y)
					break;
				if (RangePositionHelper.UpdatePos(x, y, deltaX, deltaY, ref p, false))
				{
					range.StartPoint = p;
					changed = true;
				}
				p = range.EndPoint;
				if (RangePositionHelper.UpdatePos(x, y, deltaX, deltaY, ref p, true))
				{
					range.EndPoint = p;
					changed = true;
				}
				// Nested ranges are updated too, and any change there also counts as a change.
				if (r.PositionChanged(x, y, deltaX, deltaY, comparer))
					changed = true;
				index++;
			}
			return changed;
		}

		/// <summary>
		/// processing a range when it should be removed from the list
		/// </summary>
		/// <returns>true when a range removed from the list</returns>
		public virtual bool BlockDeleting(Rectangle rect, IComparer<IDesignerRange> comparer)
		{
			bool removed = false;
			int index;
			if (FindLast(new PointRange(new Point(rect.Right, rect.Bottom), string.Empty), out index, comparer))
				index++;
			// Scanning runs backwards so RemoveAt does not shift ranges still to be visited.
			index = System.Math.Min(index, Count - 1);
			while (index >= 0)
			{
				var r = this[index];
				TextRange range = r.Range;
				if (range.EndPoint.Y < rect.Top)
					break;
				if (InsideRange(range.StartPoint, rect)
					&& InsideRange(new Point(System.Math.Max(range.EndPoint.X - 1, 0), range.EndPoint.Y), rect))
				{
					// Remove range if both start and end points of it are inside the rectangle
					RemoveAt(index);
					removed = true;
				}
				else
					r.BlockDeleting(rect, comparer);
				index--;
			}
			return removed;
		}

		#endregion

		#region IDesignerRangeList Members

		void IDesignerRangeList<IDesignerRange>.Sort(IComparer<IDesignerRange> comparer)
		{
			// Reimplementation of Sort method rids of boxing and unboxing of a generic parameter.
			Sort(comparer);
		}

		#endregion
	}
}
