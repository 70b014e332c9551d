/*
 * Draws one side of a box border as two filled quadrilaterals: an outer strip half the side's
 * width wide and an inner strip covering the other half. One strip gets the side's colour and the
 * other a darker shade. A static table maps each BoxSide to a builder. Each builder computes both
 * strips from the edge's end points, the side's width and the neighbouring widths, and tapers them
 * at the corners. DrawBorder picks the colours, then fills the outer strip and after it the inner
 * one. Derived renderers reuse the table and change only which strip gets which colour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Renders groove border.
	/// </summary>
	internal class BeveledBorderRenderer : BorderRendererBase
	{
		/// <summary>
		/// Each function returns (outer strip, inner strip) for one side. DrawBorder indexes the
		/// table with boxSide, so a side missing from it throws KeyNotFoundException.
		/// </summary>
		protected static readonly Dictionary<BoxSide, Func<BoxDecoration, PointF, PointF, float, Tuple<PointF[], PointF[]>>> BevelPolygonBuilders;

		static BeveledBorderRenderer()
		{
			BevelPolygonBuilders = new Dictionary<BoxSide, Func<BoxDecoration, PointF, PointF, float, Tuple<PointF[], PointF[]>>>();
			BevelPolygonBuilders.Add(BoxSide.Left, BuildLeftBevel);
			BevelPolygonBuilders.Add(BoxSide.Right, BuildRightBevel);
			BevelPolygonBuilders.Add(BoxSide.Top, BuildTopBevel);
			BevelPolygonBuilders.Add(BoxSide.Bottom, BuildBottomBevel);
		}

		/// <summary>
		/// BorderWidths and BorderColors are indexed by the integer value of boxSide, and start and
		/// end are treated as the outer ends of the edge.
		/// </summary>
		public virtual void DrawBorder(BoxDecoration boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide)
		{
			float lineWidth = boxInfo.BorderWidths[(int)boxSide];
			Color borderColor = boxInfo.BorderColors[(int)boxSide];
			// If any of the four colours differs from this one, every side falls back to
			// Color.Gray, because each call runs the same check over all four entries.
			borderColor = boxInfo.BorderColors.All(x => x.Equals(borderColor)) ? borderColor : Color.Gray;
			// The pen only carries the current colour into the two brushes below; nothing is
			// stroked with it.
			using (PenEx pen = canvas.CreatePen(borderColor))
			{
				Color secondaryBorderColor = BorderRenderer2.DarkenColor(0.45, borderColor);
				// Left and top put the dark shade outside and the base colour inside; right and
				// bottom swap them.
				pen.Color = boxSide == BoxSide.Left || boxSide == BoxSide.Top ? secondaryBorderColor : borderColor;
				var points = BevelPolygonBuilders[boxSide](boxInfo, start, end, lineWidth);
				using (var brush = canvas.CreateSolidBrush(pen.Color))
				{
					canvas.FillPolygon(brush, points.Item1);
				}
				pen.Color = boxSide == BoxSide.Left || boxSide == BoxSide.Top ? borderColor : secondaryBorderColor;
				using (var brush = canvas.CreateSolidBrush(pen.Color))
				{
					canvas.FillPolygon(brush, points.Item2);
				}
			}
		}

		/// <summary>
		/// The outer strip runs from start.X to start.X + width/2; it is square at the top and cut
		/// at the bottom by half the index-2 width. The inner strip starts half the index-0 width
		/// down and ends the full index-2 width up. With start (0,0), end (0,100), width 4,
		/// widths[0]=2 and widths[2]=6, the outer strip is (0,0),(2,0),(2,97),(0,100) and the inner
		/// strip is (2,1),(4,1),(4,94),(2,97).
		/// </summary>
		protected static Tuple<PointF[], PointF[]> BuildLeftBevel(BoxDecoration boxInfo, PointF start, PointF end, float width)
		{
			PointF[] pointsPrimary = new PointF[4];
			PointF[] pointsSecondary = new PointF[4];
			pointsPrimary[0].X = start.X;
			pointsPrimary[0].Y = start.Y;
			pointsPrimary[1].X = start.X + width / 2;
			pointsPrimary[1].Y = start.Y;
			pointsPrimary[2].X = end.X + width / 2;
			pointsPrimary[2].Y = end.Y - (boxInfo.BorderWidths[2] / 2);
			pointsPrimary[3].X = end.X;
			pointsPrimary[3].Y = end.Y;

			pointsSecondary[0].X = start.X + (width / 2);
			pointsSecondary[0].Y = start.Y + (boxInfo.BorderWidths[0] / 2);
			pointsSecondary[1].X = start.X + width;
			pointsSecondary[1].Y = pointsSecondary[0].Y;
			pointsSecondary[2].X = end.X + width;
			pointsSecondary[2].Y = end.Y - boxInfo.BorderWidths[2];
			pointsSecondary[3].X = end.X + width / 2;
			pointsSecondary[3].Y = end.Y - boxInfo.BorderWidths[2] / 2;
			return new Tuple<PointF[], PointF[]>(pointsPrimary, pointsSecondary);
		}

		/// <summary>
		/// Mirrors the left builder toward negative X. The outer strip is cut at the top by half
		/// the index-0 width. The inner strip starts the full index-0 width down and ends half the
		/// index-2 width up.
		/// </summary>
		protected static Tuple<PointF[], PointF[]> BuildRightBevel(BoxDecoration boxInfo, PointF start, PointF end, float width)
		{
			PointF[] pointsPrimary = new PointF[4];
			PointF[] pointsSecondary = new PointF[4];
			pointsPrimary[0].X = start.X;
			pointsPrimary[0].Y = start.Y;
			pointsPrimary[1].X = start.X - width / 2;
			pointsPrimary[1].Y = start.Y + (boxInfo.BorderWidths[0] / 2);
			pointsPrimary[2].X = end.X - width / 2;
			pointsPrimary[2].Y = end.Y;
			pointsPrimary[3].X = end.X;
			pointsPrimary[3].Y = end.Y;

			pointsSecondary[0].X = start.X - (width / 2);
			pointsSecondary[0].Y = start.Y + (boxInfo.BorderWidths[0] / 2);
			pointsSecondary[1].X = start.X - width;
			pointsSecondary[1].Y = start.Y + boxInfo.BorderWidths[0];
			pointsSecondary[2].X = end.X - width;
			pointsSecondary[2].Y = end.Y - boxInfo.BorderWidths[2] / 2;
			pointsSecondary[3].X = end.X - width / 2;
			pointsSecondary[3].Y = end.Y - boxInfo.BorderWidths[2] / 2;
			return new Tuple<PointF[], PointF[]>(pointsPrimary, pointsSecondary);
		}

		/// <summary>
		/// Offsets go toward positive Y. With start (0,0), end (100,0), width 4, widths[3]=2 and
		/// widths[1]=6, the outer strip is (0,0),(0,2),(97,2),(100,0) and the inner strip is
		/// (1,2),(1,4),(94,4),(97,2).
		/// </summary>
		protected static Tuple<PointF[], PointF[]> BuildTopBevel(BoxDecoration boxInfo, PointF start, PointF end, float width)
		{
			PointF[] pointsPrimary = new PointF[4];
			PointF[] pointsSecondary = new PointF[4];
			pointsPrimary[0].X = start.X;
			pointsPrimary[0].Y = start.Y;
			pointsPrimary[1].X = start.X;
			pointsPrimary[1].Y = start.Y + width / 2;
			pointsPrimary[2].X = end.X - (boxInfo.BorderWidths[1] / 2);
			pointsPrimary[2].Y = end.Y + width / 2;
			pointsPrimary[3].X = end.X;
			pointsPrimary[3].Y = end.Y;

			pointsSecondary[0].X = start.X + (boxInfo.BorderWidths[3] / 2);
			pointsSecondary[0].Y = start.Y + (width / 2);
			pointsSecondary[1].X = start.X + (boxInfo.BorderWidths[3] / 2);
			pointsSecondary[1].Y = start.Y + width;
			pointsSecondary[2].X = end.X - boxInfo.BorderWidths[1];
			pointsSecondary[2].Y = end.Y + width;
			pointsSecondary[3].X = end.X - boxInfo.BorderWidths[1] / 2;
			pointsSecondary[3].Y = end.Y + width / 2;
			return new Tuple<PointF[], PointF[]>(pointsPrimary, pointsSecondary);
		}

		/// <summary>
		/// Offsets go toward negative Y. The outer strip is cut at the left by half the index-3
		/// width and is square at the right. The inner strip starts the full index-3 width in and
		/// ends half the index-1 width in.
		/// </summary>
		protected static Tuple<PointF[], PointF[]> BuildBottomBevel(BoxDecoration boxInfo, PointF start, PointF end, float width)
		{
			PointF[] pointsPrimary = new PointF[4];
			PointF[] pointsSecondary = new PointF[4];
			pointsPrimary[0].X = start.X;
			pointsPrimary[0].Y = start.Y;
			pointsPrimary[1].X = start.X + (boxInfo.BorderWidths[3] / 2);
			pointsPrimary[1].Y = start.Y - width / 2;
			pointsPrimary[2].X = end.X;
			pointsPrimary[2].Y = end.Y - width / 2;
			pointsPrimary[3].X = end.X;
			pointsPrimary[3].Y = end.Y;

			pointsSecondary[0].X = start.X + (boxInfo.BorderWidths[3] / 2);
			pointsSecondary[0].Y = start.Y - (width / 2);
			pointsSecondary[1].X = start.X + boxInfo.BorderWidths[3];
			pointsSecondary[1].Y = start.Y - width;
			pointsSecondary[2].X = end.X - boxInfo.BorderWidths[1] / 2;
			pointsSecondary[2].Y = end.Y - width;
			pointsSecondary[3].X = end.X - boxInfo.BorderWidths[1] / 2;
			pointsSecondary[3].Y = end.Y - width / 2;
			return new Tuple<PointF[], PointF[]>(pointsPrimary, pointsSecondary);
		}
	}
}
