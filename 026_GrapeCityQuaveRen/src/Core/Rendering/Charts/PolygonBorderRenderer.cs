/*
 * Fills each side of a box border as one four-point polygon in that side's own colour. A static
 * table maps each BoxSide to a builder. Each builder puts the two outer corners at start and end
 * and pulls the inner corners in by the neighbouring sides' widths, so adjacent sides meet along a
 * diagonal. Derived renderers reuse the table and override DrawBorder to change only the fill
 * colour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Renders solid border.
	/// </summary>
	internal class PolygonBorderRenderer : BorderRendererBase
	{
		protected static readonly Dictionary<BoxSide, Func<BoxDecoration, PointF, PointF, float, PointF[]>> EdgePolygonBuilders;

		static PolygonBorderRenderer()
		{
			EdgePolygonBuilders = new Dictionary<BoxSide, Func<BoxDecoration, PointF, PointF, float, PointF[]>>();
			EdgePolygonBuilders.Add(BoxSide.Left, BuildLeftEdge);
			EdgePolygonBuilders.Add(BoxSide.Right, BuildRightEdge);
			EdgePolygonBuilders.Add(BoxSide.Top, BuildTopEdge);
			EdgePolygonBuilders.Add(BoxSide.Bottom, BuildBottomEdge);
		}

		public virtual void DrawBorder(BoxDecoration boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide)
		{
			float lineWidth = boxInfo.BorderWidths[(int)boxSide];
			// There is no uniform-colour check here, so each side keeps its own colour.
			Color borderColor = boxInfo.BorderColors[(int)boxSide];
			PointF[] points = EdgePolygonBuilders[boxSide](boxInfo, start, end, lineWidth);
			using (BrushEx brush = canvas.CreateSolidBrush(borderColor))
			{
				canvas.FillPolygon(brush, points);
			}
		}

		/// <summary>
		/// The inner corners sit lineWidth to the right of the outer line, moved down by the
		/// index-0 width and up by the index-2 width, so the left side meets the top and bottom
		/// sides on a diagonal.
		/// </summary>
		protected static PointF[] BuildLeftEdge(BoxDecoration boxInfo, PointF start, PointF end, float lineWidth)
		{
			PointF[] points = new PointF[4];
			points[0].X = start.X;
			points[0].Y = start.Y;
			points[1].X = start.X + lineWidth;
			points[1].Y = start.Y + boxInfo.BorderWidths[0];
			points[2].X = end.X + lineWidth;
			points[2].Y = end.Y - boxInfo.BorderWidths[2];
			points[3].X = end.X;
			points[3].Y = end.Y;
			return points;
		}

		/// <summary>
		/// Same shape as the left edge, but the inner corners lie lineWidth to the left.
		/// </summary>
		protected static PointF[] BuildRightEdge(BoxDecoration boxInfo, PointF start, PointF end, float lineWidth)
		{
			PointF[] points = new PointF[4];
			points[0].X = start.X;
			points[0].Y = start.Y;
			points[1].X = start.X - lineWidth;
			points[1].Y = start.Y + boxInfo.BorderWidths[0];
			points[2].X = end.X - lineWidth;
			points[2].Y = end.Y - boxInfo.BorderWidths[2];
			points[3].X = end.X;
			points[3].Y = end.Y;
			return points;
		}

		/// <summary>
		/// With start (0,0), end (100,0), lineWidth 3, widths[3]=2 and widths[1]=5, the polygon is
		/// (0,0),(2,3),(95,3),(100,0).
		/// </summary>
		protected static PointF[] BuildTopEdge(BoxDecoration boxInfo, PointF start, PointF end, float lineWidth)
		{
			PointF[] points = new PointF[4];
			points[0].X = start.X;
			points[0].Y = start.Y;
			points[1].X = start.X + boxInfo.BorderWidths[3];
			points[1].Y = start.Y + lineWidth;
			points[2].X = end.X - boxInfo.BorderWidths[1];
			points[2].Y = end.Y + lineWidth;
			points[3].X = end.X;
			points[3].Y = end.Y;
			return points;
		}

		/// <summary>
		/// Mirrors the top edge, with the inner corners lineWidth above the outer line.
		/// </summary>
		protected static PointF[] BuildBottomEdge(BoxDecoration boxInfo, PointF start, PointF end, float lineWidth)
		{
			PointF[] points = new PointF[4];
			points[0].X = start.X;
			points[0].Y = start.Y;
			points[1].X = start.X + boxInfo.BorderWidths[3];
			points[1].Y = start.Y - lineWidth;
			points[2].X = end.X - boxInfo.BorderWidths[1];
			points[2].Y = end.Y - lineWidth;
			points[3].X = end.X;
			points[3].Y = end.Y;
			return points;
		}
	}
}
