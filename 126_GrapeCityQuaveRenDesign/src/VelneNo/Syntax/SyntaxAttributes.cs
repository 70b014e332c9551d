/*
 * Keeps stored syntax attributes and syntax errors in step with text edits. PositionChanged shifts
 * stored points after an edit at (x, y) by deltaX and deltaY. BlockDeleting drops entries that
 * fall inside a deleted rectangle. Errors carry both a start and an end point, so both are
 * updated. The overloads that take a comparer use FindLast to start scanning near the edit point
 * rather than at the first entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Common;

namespace VelneNo.Syntax
{
	internal class SyntaxAttributes : SortList<ISyntaxAttribute>, ISyntaxAttributes
	{
		#region public methods

		public virtual bool PositionChanged(int x, int y, int deltaX, int deltaY)
		{
			bool isChanged = false;
			ISyntaxAttribute attr;
			for (int i = 0; i < Count; i++)
			{
				attr = this[i];
				Point pos = attr.Position;
				// A same-row edit cannot move anything on a later row, so the loop stops at the
				// first such entry; this relies on entries being ordered by row.
				if (deltaY == 0 && pos.Y > y)
				{
					break;
				}
				// The last flag is set only for scope-end attributes, so UpdatePos treats them
				// differently from other attributes.
				if (Common.Range.UpdatePos(x, y, deltaX, deltaY, ref pos, attr.Name == SyntaxConsts.DefinitionScopeEnd))
				{
					attr.Position = pos;
					isChanged = true;
				}
			}
			return isChanged;
		}

		public virtual bool BlockDeleting(Rectangle rect)
		{
			bool isChanged = false;
			// The loop walks backwards so that RemoveAt does not shift indices that have not been
			// visited yet.
			for (int i = Count - 1; i >= 0; i--)
			{
				if (InsideRange(this[i].Position, rect))
				{
					this.RemoveAt(i);
					isChanged = true;
				}
			}
			return isChanged;
		}

		#endregion

        #region interface members

        /// <summary>
        /// Both explicit interface members simply forward to the inherited sort.
        /// </summary>
        void ISyntaxAttributes.Sort()
        {
            this.Sort();
        }

        void ISortList<ISyntaxAttribute>.Sort(IComparer<ISyntaxAttribute> comparer)
        {
            Sort(comparer);
        }
        #endregion
    }

	internal class SyntaxErrors : SortList<ISyntaxError>, ISyntaxErrors
    {
		#region public methods

		public virtual bool PositionChanged(int x, int y, int deltaX, int deltaY)
		{
			bool isChanged = false;
			ISyntaxError error;
			for (int i = 0; i < Count; i++)
			{
				error = this[i];
				IRange range = error.Range;
				Point pos = range.StartPoint;
				if (deltaY == 0 && pos.Y > y)
				{
					break;
				}
				if (Common.Range.UpdatePos(x, y, deltaX, deltaY, ref pos, false))
				{
					range.StartPoint = pos;
					isChanged = true;
				}
				pos = range.EndPoint;
				// The end point is updated with the flag set to true, while the start point above
				// uses false.
				if (Common.Range.UpdatePos(x, y, deltaX, deltaY, ref pos, true))
				{
					range.EndPoint = pos;
					isChanged = true;
				}
			}
			return isChanged;
		}

		public virtual bool BlockDeleting(Rectangle rect)
		{
			bool isChanged = false;
			for (int i = Count - 1; i >= 0; i--)
			{
				IRange range = this[i].Range;
				if (InsideRange(range.StartPoint, rect))
				{
					// The end is tested one column back, clamped at 0, so an error ending at (5,3)
					// is tested at (4,3).
					if (InsideRange(new Point(Math.Max(range.EndPoint.X - 1, 0), range.EndPoint.Y), rect))
					{
						this.RemoveAt(i);
						isChanged = true;
					}
				}
			}
			return isChanged;
		}

		public virtual bool PositionChanged(int x, int y, int deltaX, int deltaY, IComparer<ISyntaxError> comparer)
		{
			bool isChanged = false;
			int index;
			// When there is no exact match, the index steps back one so that the entry just before
			// the edit point is also scanned; Math.Max then keeps the start at 0 or more.
			if(!this.FindLast(new SyntaxError(new Point(x, y)), out index, comparer))
				index--;
			for (int i = Math.Max(index, 0); i < Count; i++)
			{
				ISyntaxError error = this[i];
				Point pos = error.Position;
				Point end = error.Range.EndPoint;
				if (deltaY == 0 && pos.Y > y)
				{
					break;
				}
				if (UpdatePos(x, y, deltaX, deltaY, ref pos, false))
				{
					error.Position = pos;
					isChanged = true;
				}
				if (UpdatePos(x, y, deltaX, deltaY, ref end, true))
				{
					error.Range.EndPoint = end;
					isChanged = true;
				}
			}
			return isChanged;
		}

		public virtual bool BlockDeleting(Rectangle rect, IComparer<ISyntaxError> comparer)
		{
			bool isChanged = false;
			int index;
			if (this.FindLast(new SyntaxError(new Point(rect.Right, rect.Bottom)), out index, comparer))
				index++;
			// The scan runs backwards from the clamped index and stops once an error starts above
			// rect.Top.
			for (int i = Math.Min(index, Count - 1); i >= 0; i--)
			{
				ISyntaxError error = this[i];
				if (error.Position.Y < rect.Top)
					break;
				if (InsideRange(error.Position, rect) && InsideRange(error.Range.EndPoint, rect, true))
				{
					this.RemoveAt(i);
					isChanged = true;
				}
			}
			return isChanged;
		}

		public virtual bool FindErrorAt(Point position, bool exact, out int index, IComparer<ISyntaxError> comparer)
		{
			bool found = this.FindLast(new SyntaxError(position), out index, comparer);
			// In the non-exact case, a hit is also reported when the preceding error's range
			// contains the position, with both ends included. For example, an error from (2,1) to
			// (8,1) contains (5,1).
			if (!exact && !found)
			{
				index--;
				if (index >= 0 && index < Count)
				{
					ISyntaxError error = this[index];
					Point pos = error.Position;
					Point end = error.Range.EndPoint;
					if ((pos.Y < position.Y || (pos.Y == position.Y && pos.X <= position.X))
						&& (end.Y > position.Y || (end.Y == position.Y && end.X >= position.X)))
					{
						return true;
					}
				}
			}
			return found;
		}
        #endregion

        #region interface members
        void ISortList<ISyntaxError>.Sort(IComparer<ISyntaxError> comparer)
        {
            Sort(comparer);
        }
        #endregion
    }
}
