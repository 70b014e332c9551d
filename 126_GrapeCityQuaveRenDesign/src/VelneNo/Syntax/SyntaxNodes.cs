/*
 * Keeps syntax nodes in a sorted list and updates them when text is edited. PositionChanged starts
 * near the edit point, located with the comparer, and shifts node start and end points through
 * Range.UpdatePos before passing the edit on to each node. BlockDeleting walks backward from a
 * rectangle's bottom-right corner and removes nodes lying wholly inside it. It passes the
 * rectangle on to the nodes it keeps.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using VelneNo.Common;

namespace VelneNo.Syntax
{
	internal class SyntaxNodes : SortList<ISyntaxNode>,ISyntaxNodes
	{
		void ISortList<ISyntaxNode>.Sort(IComparer<ISyntaxNode> comparer)
		{
			Sort(comparer);
		}

		public virtual bool PositionChanged(int x, int y, int deltaX, int deltaY, IComparer<ISyntaxNode> comparer)
		{
			bool rt = false;

			int index;
			// With no node exactly at (x, y), the scan steps back one so that a preceding node,
			// which may span the edit, is also updated.
			if (!this.FindLast(new SyntaxNode(new Point(x, y), string.Empty), out index, comparer))
				index--;
			for (int i = Math.Max(index, 0), n = this.Count; i < n; i++)
			{
				ISyntaxNode item = this[i];
				IRange re = item.Range;
				Point p = re.StartPoint;
				// With no line shift, the scan stops at the first node starting below the edit
				// line, relying on the sort order.
				if (deltaY == 0 && p.Y > y)
					break;

				if (Range.UpdatePos(x, y, deltaX, deltaY, ref p))
				{
					re.StartPoint = p;
					rt = true;
				}
				p = re.EndPoint;
				if (Range.UpdatePos(x, y, deltaX, deltaY, ref p, true))
				{
					re.EndPoint = p;
					rt = true;
				}
				if (item.PositionChanged(x, y, deltaX, deltaY, comparer))
					rt = true;
			}

			return rt;
		}

		public virtual bool BlockDeleting(Rectangle rect, IComparer<ISyntaxNode> comparer)
		{
			bool rt = false;
			int index;
			if (this.FindLast(new SyntaxNode(new Point(rect.Right, rect.Bottom), string.Empty), out index, comparer))
				index++;

			// The scan runs backward, so RemoveAt(i) never shifts items that are still to be
			// visited.
			for (int i = Math.Min(index, Count - 1); i >= 0; i--)
			{
				ISyntaxNode item = this[i];
				IRange re = item.Range;
				if (re.EndPoint.Y < rect.Top)
					break;

				// The end is tested one column back, clamped at zero, so the node's last covered
				// column must lie in the rectangle.
				if (InsideRange(re.StartPoint, rect) && InsideRange(new Point(Math.Max(re.EndPoint.X - 1, 0), re.EndPoint.Y), rect))
				{
					this.RemoveAt(i);
					rt = true;
					continue;
				}

				// Nodes only partly covered stay in the list, and the deletion is handed to them.
				item.BlockDeleting(rect, comparer);
			}

			return rt;
		}
	}
}
