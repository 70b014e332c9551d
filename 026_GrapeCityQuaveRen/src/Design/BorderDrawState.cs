using System.Drawing;

namespace GrapeCity.QuaveRen.Design
{
	internal static partial class Utils
	{
		/// <summary>
		/// One side of a rounded border as RenderBorder draws it: the side's start point and the radii
		/// of the corners its arcs belong to (fromRadius, toRadius, as GetRadiusesForBorder gives them:
		/// Top TL/TR, Right TR/BR, Bottom BR/BL, Left BL/TL). The derive methods give the squares that
		/// bound the two corner arcs, and the straight part between them, which stops half a radius
		/// short of each corner where its arc ends.
		/// </summary>
		private sealed class BorderDrawState
		{
			public Point from;
			public int fromRadius;
			public int toRadius;

			/// <summary>Top: the arcs' squares sit at the left end and one radius left of the right end.</summary>
			public void ShiftEndX(Point from, Point to, out Point fromDerived, out Point toDerived)
			{
				fromDerived = from;
				toDerived = new Point(to.X - toRadius, to.Y);
			}

			/// <summary>Top: the line between the top-left and top-right arcs.</summary>
			public void ShiftBothXByHalfRadii(Point from, Point to, out Point fromDerived, out Point toDerived)
			{
				fromDerived = new Point(from.X + fromRadius / 2, from.Y);
				toDerived = new Point(to.X - toRadius / 2, to.Y);
			}

			/// <summary>Left: the bottom-left arc's square sits one radius above the bottom end, the top-left one at the top end.</summary>
			public void SwapAndShiftStartY(Point from, Point to, out Point fromDerived, out Point toDerived)
			{
				fromDerived = new Point(to.X, to.Y - fromRadius);
				toDerived = from;
			}

			/// <summary>Left: the line between the top-left (toRadius) and bottom-left (fromRadius) arcs.</summary>
			public void ShiftBothYByHalfRadii(Point from, Point to, out Point fromDerived, out Point toDerived)
			{
				fromDerived = new Point(from.X, from.Y + toRadius / 2);
				toDerived = new Point(to.X, to.Y - fromRadius / 2);
			}

			/// <summary>Bottom: the bottom-right arc's square sits diagonally in from the right end, the bottom-left one above the left end.</summary>
			public void ShiftCrossDiagonal(Point from, Point to, out Point fromDerived, out Point toDerived)
			{
				fromDerived = new Point(to.X - fromRadius, to.Y - fromRadius);
				toDerived = new Point(from.X, from.Y - toRadius);
			}

			/// <summary>Bottom: the line between the bottom-left (toRadius) and bottom-right (fromRadius) arcs.</summary>
			public void ShiftBothXByOppositeHalfRadii(Point from, Point to, out Point fromDerived, out Point toDerived)
			{
				fromDerived = new Point(from.X + toRadius / 2, from.Y);
				toDerived = new Point(to.X - fromRadius / 2, to.Y);
			}

			/// <summary>Right: the top-right arc's square sits one radius left of the top end, the bottom-right one diagonally in from the bottom end.</summary>
			public void ShiftStartFromAnchorAndEndDiagonal(Point from, Point to, out Point fromDerived, out Point toDerived)
			{
				fromDerived = new Point(from.X - fromRadius, from.Y);
				toDerived = new Point(to.X - toRadius, to.Y - toRadius);
			}

			/// <summary>Right: the line between the top-right (fromRadius) and bottom-right (toRadius) arcs.</summary>
			public void ShiftBothYByOppositeHalfRadii(Point from, Point to, out Point fromDerived, out Point toDerived)
			{
				fromDerived = new Point(from.X, from.Y + fromRadius / 2);
				toDerived = new Point(to.X, to.Y - toRadius / 2);
			}
		}
	}
}
