using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace VelneNo.Common
{
	#region Range
	/// <summary>
	/// A text range from StartPoint to EndPoint; X is the column and Y the line. The static helpers
	/// move a point after a text edit and test a point against a deleted block.
	/// </summary>
	internal class Range : IRange
	{
		private Point startPoint;
		private Point endPoint;

		public Range()
		{}

		public Range(Point startPoint, Point endPoint)
		{
			this.startPoint = startPoint;
			this.endPoint = endPoint;
		}

		public Range(int x1, int y1, int x2, int y2) : this(new Point(x1, y1), new Point(x2, y2))
		{}

		public virtual Point StartPoint
		{
			get { return startPoint; }
			set { startPoint = value; }
		}

		public virtual Point EndPoint
		{
			get { return endPoint; }
			set { endPoint = value; }
		}

		public virtual Size Size
		{
			get { return new Size(EndPoint.X - StartPoint.X, EndPoint.Y - StartPoint.Y); }
			set { EndPoint = new Point(StartPoint.X + value.Width, StartPoint.Y + value.Height); }
		}

		public virtual bool IsEmpty
		{
			get { return StartPoint == EndPoint; }
		}

		public virtual object Clone()
		{
			return new Range(StartPoint, EndPoint);
		}

		/// <summary>
		/// Moves pt after an edit at (x, y). An insertion (deltaY &gt; 0, or deltaY = 0 and
		/// deltaX &gt; 0) ends at (x + deltaX, y + deltaY); a deletion removes the block from (x, y)
		/// to (x - deltaX, y - deltaY). Points on the line where the old block ends shift by both
		/// deltas, points on later lines by deltaY only, and deleted points go to (x, y). A point
		/// at (x, y) itself moves only when endPos is set, so a range grows at either edge.
		/// Returns true if pt moved.
		/// </summary>
		public static bool UpdatePos(int x, int y, int deltaX, int deltaY, ref Point pt, bool endPos)
		{
			if (pt.Y < y || (pt.Y == y && (pt.X < x || (pt.X == x && !endPos))))
				return false;
			int endX = x, endY = y;
			if (deltaY < 0 || (deltaY == 0 && deltaX < 0))
			{
				endX = x - deltaX;
				endY = y - deltaY;
				if (pt.Y < endY || (pt.Y == endY && pt.X < endX))
				{
					if (pt == new Point(x, y))
						return false;
					pt = new Point(x, y);
					return true;
				}
			}
			if (pt.Y == endY)
				pt.X += deltaX;
			pt.Y += deltaY;
			return deltaX != 0 || deltaY != 0;
		}

		public static bool UpdatePos(int x, int y, int deltaX, int deltaY, ref Point pt)
		{
			return UpdatePos(x, y, deltaX, deltaY, ref pt, false);
		}

		/// <summary>
		/// True if pt lies in the block from (rect.Left, rect.Top) up to, not including,
		/// (rect.Right, rect.Bottom).
		/// </summary>
		public static bool InsideRange(Point pt, Rectangle rect)
		{
			if (pt.Y < rect.Top || pt.Y > rect.Bottom)
				return false;
			if (pt.Y == rect.Top && pt.X < rect.Left)
				return false;
			return pt.Y < rect.Bottom || pt.X < rect.Right;
		}
	}
	#endregion

	#region SortList
	/// <summary>
	/// A list kept in the order of a comparer and searched by halving. A failed search gives the
	/// index where the item would go.
	/// </summary>
	internal class SortList<T> : List<T>, ISortList<T>
	{
		public SortList()
		{}

		private bool Find(Func<T, int> compare, bool last, out int index)
		{
			int lo = 0, hi = Count - 1;
			bool found = false;
			index = 0;
			while (lo <= hi)
			{
				int mid = (lo + hi) / 2;
				int c = compare(this[mid]);
				if (c == 0)
				{
					found = true;
					index = mid;
					if (last)
						lo = mid + 1;
					else
						hi = mid - 1;
				}
				else if (c < 0)
					lo = mid + 1;
				else
					hi = mid - 1;
			}
			if (!found)
				index = lo;
			return found;
		}

		public bool FindExact(T obj, out int index, IComparer<T> comparer)
		{
			return Find(item => comparer.Compare(item, obj), false, out index);
		}

		public bool FindFirst(T obj, out int index, IComparer<T> comparer)
		{
			return Find(item => comparer.Compare(item, obj), false, out index);
		}

		public bool FindLast(T obj, out int index, IComparer<T> comparer)
		{
			return Find(item => comparer.Compare(item, obj), true, out index);
		}

		public bool FindExact(object obj, out int index, IComparer comparer)
		{
			return Find(item => comparer.Compare(item, obj), false, out index);
		}

		public bool FindFirst(object obj, out int index, IComparer comparer)
		{
			return Find(item => comparer.Compare(item, obj), false, out index);
		}

		public bool FindLast(object obj, out int index, IComparer comparer)
		{
			return Find(item => comparer.Compare(item, obj), true, out index);
		}

		protected static bool InsideRange(Point pt, Rectangle rect)
		{
			return Range.InsideRange(pt, rect);
		}
	}
	#endregion
}
