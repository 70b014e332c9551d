/*
 * Draws the four sides of a box border onto an IDrawingCanvas in solid, dashed, dotted, double and
 * the 3D styles groove, ridge, inset and outset, and finds the first and last boxes covered by a
 * layout range. Each public Draw*Border method creates one pen, picks shades with DarkenColor and
 * splits the width into one or two strokes. It passes each stroke to a private Draw*Line method,
 * which sets the pen's alignment and width, strokes the band so its outer edge lies on the given
 * line, and can add triangular 45 degree end caps. The only state shared between these calls is
 * that pen, which the border method recolours between strokes. The box helpers walk an IPaged
 * block's SortedChildren in step with a BoxStatus and its ChildStates.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
	/// <summary>
	/// DrawingHelper
	/// </summary>
	internal sealed class DrawingHelper
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="DrawingHelper"/> class
		/// </summary>
		private DrawingHelper()
		{
		}
		#endregion

		/// <summary>
		/// Draws a top border
		/// </summary>
		/// <param name="start">Start point</param>
		/// <param name="end">End point</param>
		/// <param name="width">Width</param>
		/// <param name="color">Color</param>
		/// <param name="borderStyle">Border style</param>
		/// <param name="canvas">Graphics object to draw on</param>
		/// <param name="draw45Cap">'true' to draw 45 degree cap</param>
		internal static void DrawTopBorder(PointF start, PointF end, float width, Color color, BorderStyle borderStyle, IDrawingCanvas canvas, bool draw45Cap)
		{
			// The pen lives for the whole switch and is disposed when it ends. Every stroke reuses
			// it, so each branch sets its colour or dash style before drawing, and DrawTopLine
			// resets the width on every call.
			using (var pen = canvas.CreatePen(ToColorEx(color)))
			{
				switch (borderStyle)
				{
					case BorderStyle.Double:
						pen.DashStyle = PenStyleEx.Solid;
						// Below 3 units there is no room for two strokes and a gap, so the double
						// style falls back to a single full-width solid line.
						if (width < 3)
						{
							DrawTopLine(pen, width, start, end, canvas);
						}
						else
						{
							// Adding 0.5 before the int cast rounds to the nearest whole unit,
							// with a floor of 1. For width 5, width2 = (int)2.0 = 2, width1 = 2
							// and spaceBetween = 1. For width 3 all three are 1. The first stroke
							// drawn is spaceBetween thick at the outer edge, the gap is width1 and
							// the second stroke is width2, so the three always sum to width.
							float width2 = (int)(width * 0.3 + 0.5);
							if (width2 < 1)
								width2 = 1;

							float width1 = (int)(width * 0.3 + 0.5);
							if (width1 < 1)
								width1 = 1;
							float spaceBetween = width - width2 - width1;
							DrawTopLine(pen, spaceBetween, start, end, canvas);

							// Adjust start and end points
							start.Y += spaceBetween + width1;
							end.Y = start.Y;
							// Double strokes never get triangle caps, because the five-argument
							// overload passes false. Instead, the inner stroke is shortened at
							// each end by the same amount it moved inward, so its ends fall on the
							// corner diagonal. The direction test keeps the shortening inward
							// whichever way the segment runs.
							if (draw45Cap == true)
							{
								if (start.X < end.X)
								{
									start.X += (spaceBetween + width1);
									end.X -= (spaceBetween + width1);
								}
								else
								{
									start.X -= (spaceBetween + width1);
									end.X += (spaceBetween + width1);
								}
							}
							DrawTopLine(pen, width2, start, end, canvas);
						}
						break;
					case BorderStyle.Groove:
						// The 3D styles split the width into an outer and an inner band in
						// different shades. For a top groove the outer band is the 0.75 darkened
						// shade and the inner band is the plain colour. The right and bottom sides
						// use other pairings, so opposite sides contrast.
						var halfDarkerColor = DarkenColor(0.75, color);
						pen.Color = ToColorEx(halfDarkerColor);
						// Only a width of exactly 1 gets a single stroke, in the outer shade. Any
						// other width, including one below 1, is split into two bands.
						if (width == 1)
						{
							DrawTopLine(pen, 1, start, end, canvas);
						}
						else
						{
							// For width 4 the offset is 2, so the outer band covers Y to Y+2 and
							// the inner band, after the shift below, covers Y+2 to Y+4.
							float offset = width / 2;
							DrawTopLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftY = offset;
							// With caps, the inner band's ends are first pulled in by offset, and
							// then its own DrawTopLine call pulls them in by its width again. This
							// makes its slanted ends continue the outer band's diagonal.
							if (draw45Cap == true)
							{
								if (start.X < end.X)
								{
									start.X += offset;
									end.X -= offset;
								}
								else
								{
									start.X -= offset;
									end.X += offset;
								}
							}
							pen.Color = ToColorEx(color);
							start.Y += shiftY;
							end.Y += shiftY;
							DrawTopLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Ridge:
						// Ridge on top uses the lighter 0.25 darkening for the outer band and 0.5
						// for the inner band.
						pen.Color = ToColorEx(DarkenColor(0.25, color));
						if (width == 1)
						{
							DrawTopLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawTopLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftY = offset;
							if (draw45Cap == true)
							{
								if (start.X < end.X)
								{
									start.X += offset;
									end.X -= offset;
								}
								else
								{
									start.X -= offset;
									end.X += offset;
								}
							}
							pen.Color = ToColorEx(DarkenColor(0.5, color));
							start.Y += shiftY;
							end.Y += shiftY;
							DrawTopLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Inset:
						// Inset on top uses the darkest 0.75 shade outside and 0.5 inside.
						pen.Color = ToColorEx(DarkenColor(0.75, color));
						if (width == 1)
						{
							DrawTopLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawTopLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftY = offset;
							if (draw45Cap == true)
							{
								if (start.X < end.X)
								{
									start.X += offset;
									end.X -= offset;
								}
								else
								{
									start.X -= offset;
									end.X += offset;
								}
							}
							pen.Color = ToColorEx(DarkenColor(0.5, color));
							start.Y += shiftY;
							end.Y += shiftY;
							DrawTopLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Outset:
						// Outset on top uses 0.25 outside and the unchanged colour inside.
						pen.Color = ToColorEx(DarkenColor(0.25, color));
						if (width == 1)
						{
							DrawTopLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawTopLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftY = offset;
							if (draw45Cap == true)
							{
								if (start.X < end.X)
								{
									start.X += offset;
									end.X -= offset;
								}
								else
								{
									start.X -= offset;
									end.X += offset;
								}
							}
							pen.Color = ToColorEx(color);
							start.Y += shiftY;
							end.Y += shiftY;
							DrawTopLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Dashed:
						// Dashed, dotted and the default draw one full-width stroke through the
						// five-argument overload, so these styles never get 45 degree caps.
						pen.DashStyle = PenStyleEx.Dash;
						DrawTopLine(pen, width, start, end, canvas);
						break;
					case BorderStyle.Dotted:
						pen.DashStyle = PenStyleEx.Dot;
						DrawTopLine(pen, width, start, end, canvas);
						break;
					// Any style value not matched above is drawn as a solid line of the full
					// width.
					default:
						pen.DashStyle = PenStyleEx.Solid;
						DrawTopLine(pen, width, start, end, canvas);
						break;
				}
			}
		}

		/// <summary>
		/// Draws one horizontal band with no end caps.
		/// </summary>
		private static void DrawTopLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas)
		{
			DrawTopLine(pen, width, start, end, canvas, false);
		}

		private static void DrawTopLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas, bool draw45cap)
		{
			// Set on every call because the pen is shared between strokes.
			pen.Alignment = PenAlignment.Inset;
			// With caps, start moves right and end moves left by the band width, and the triangles
			// drawn below fill the freed ends.
			if (draw45cap)
			{
				start.X += width;
				end.X -= width;
			}
			pen.Width = width;
			// Centring the pen width/2 below the given Y makes the stroke cover Y to Y+width. The
			// given line is therefore the outer edge, and the top border grows down into the box.
			start.Y += width / 2;
			end.Y = start.Y;
			//The point of intersection of the perpendiculars should be located 
			//at the intersection of the outer edge of the borders
			canvas.DrawLine(pen, ToPointFEx(start), ToPointFEx(end));
			// Worked example: for start (0,0), end (100,0) and width 4, the line runs from x 4 to
			// 96 over y 0 to 4. The triangles are (0,0),(4,0),(4,4) and (96,0),(100,0),(96,4), so
			// together they form a trapezoid 100 wide at the outer edge and 92 wide at the inner
			// edge.
			if (draw45cap)
			{
				// Returns Y to the outer edge so the triangles share the band's outer side.
				start.Y -= width / 2;
				end.Y = start.Y;
				using (var brush = canvas.CreateSolidBrush(pen.Color))
				{
					var points = new PointF[4];
					points[0].X = start.X - width;
					points[0].Y = start.Y;
					points[1].X = start.X;
					points[1].Y = start.Y;
					points[2].X = start.X;
					points[2].Y = start.Y + width;
					// Repeats the first point so the polygon is closed explicitly.
					points[3] = points[0];
					canvas.FillPolygon(brush, ToPointsFEx(points));
					points[0].X = end.X;
					points[0].Y = end.Y;
					points[1].X = end.X + width;
					points[1].Y = end.Y;
					points[2].X = end.X;
					points[2].Y = end.Y + width;
					points[3] = points[0];
					canvas.FillPolygon(brush, ToPointsFEx(points));
				}
			}
		}

		/// <summary>
		/// Draws a left border
		/// </summary>
		/// <param name="start">Start point</param>
		/// <param name="end">End point</param>
		/// <param name="width">Width</param>
		/// <param name="color">Color</param>
		/// <param name="borderStyle">Border style</param>
		/// <param name="canvas">Graphics object to draw on</param>
		/// <param name="draw45Cap">'true' to draw 45 degree cap</param>
		internal static void DrawLeftBorder(PointF start, PointF end, float width, Color color, BorderStyle borderStyle, IDrawingCanvas canvas, bool draw45Cap)
		{
			using (var pen = canvas.CreatePen(ToColorEx(color)))
			{
				switch (borderStyle)
				{
					case BorderStyle.Double:
						pen.DashStyle = PenStyleEx.Solid;
						// Same split as the top double border, but across X: the inner stroke
						// moves right and is shortened along Y.
						if (width < 3)
						{
							DrawLeftLine(pen, width, start, end, canvas);
						}
						else
						{
							float width2 = (int)(width * 0.3 + 0.5);
							if (width2 < 1)
								width2 = 1;

							float width1 = (int)(width * 0.3 + 0.5);
							if (width1 < 1)
								width1 = 1;
							float spaceBetween = width - width2 - width1;
							DrawLeftLine(pen, spaceBetween, start, end, canvas);

							// Adjust start and end points
							start.X += spaceBetween + width1;
							end.X = start.X;
							if (draw45Cap == true)
							{
								if (start.Y < end.Y)
								{
									start.Y += (spaceBetween + width1);
									end.Y -= (spaceBetween + width1);
								}
								else
								{
									start.Y -= (spaceBetween + width1);
									end.Y += (spaceBetween + width1);
								}
							}
							DrawLeftLine(pen, width2, start, end, canvas);
						}
						break;
					case BorderStyle.Groove:
						// The left side uses the same shade pairs as the top side for every 3D
						// style.
						var halfDarkerColor = DarkenColor(0.75, color);
						pen.Color = ToColorEx(halfDarkerColor);
						if (width == 1)
						{
							DrawLeftLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawLeftLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftX = offset;
							if (draw45Cap == true)
							{
								if (start.Y < end.Y)
								{
									start.Y += offset;
									end.Y -= offset;
								}
								else
								{
									start.Y -= offset;
									end.Y += offset;
								}
							}
							pen.Color = ToColorEx(color);
							// Moves the inner band right, into the box, by half the width.
							start.X += shiftX;
							end.X += shiftX;
							DrawLeftLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Ridge:
						pen.Color = ToColorEx(DarkenColor(0.25, color));
						if (width == 1)
						{
							DrawLeftLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawLeftLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftX = offset;
							if (draw45Cap == true)
							{
								if (start.Y < end.Y)
								{
									start.Y += offset;
									end.Y -= offset;
								}
								else
								{
									start.Y -= offset;
									end.Y += offset;
								}
							}
							pen.Color = ToColorEx(DarkenColor(0.5, color));
							start.X += shiftX;
							end.X += shiftX;
							DrawLeftLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Inset:
						pen.Color = ToColorEx(DarkenColor(0.75, color));
						if (width == 1)
						{
							DrawLeftLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawLeftLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftX = offset;
							if (draw45Cap == true)
							{
								if (start.Y < end.Y)
								{
									start.Y += offset;
									end.Y -= offset;
								}
								else
								{
									start.Y -= offset;
									end.Y += offset;
								}
							}
							pen.Color = ToColorEx(DarkenColor(0.5, color));
							start.X += shiftX;
							end.X += shiftX;
							DrawLeftLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Outset:
						pen.Color = ToColorEx(DarkenColor(0.25, color));
						if (width == 1)
						{
							DrawLeftLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawLeftLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftX = offset;
							if (draw45Cap == true)
							{
								if (start.Y < end.Y)
								{
									start.Y += offset;
									end.Y -= offset;
								}
								else
								{
									start.Y -= offset;
									end.Y += offset;
								}
							}
							pen.Color = ToColorEx(color);
							start.X += shiftX;
							end.X += shiftX;
							DrawLeftLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Dashed:
						pen.DashStyle = PenStyleEx.Dash;
						DrawLeftLine(pen, width, start, end, canvas);
						break;
					case BorderStyle.Dotted:
						pen.DashStyle = PenStyleEx.Dot;
						DrawLeftLine(pen, width, start, end, canvas);
						break;
					default:
						pen.DashStyle = PenStyleEx.Solid;
						DrawLeftLine(pen, width, start, end, canvas);
						break;
				}
			}
		}

		private static void DrawLeftLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas)
		{
			DrawLeftLine(pen, width, start, end, canvas, false);
		}

		private static void DrawLeftLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas, bool draw45cap)
		{
			// Set on every call because the pen is shared between strokes.
			pen.Alignment = PenAlignment.Inset;
			// With caps, the band is shortened by its width at the start and end along Y.
			if (draw45cap)
			{
				start.Y += width;
				end.Y -= width;
			}
			pen.Width = width;
			// Centring width/2 right of the given X makes the stroke cover X to X+width, so the
			// given line is the left outer edge.
			start.X += width / 2;
			end.X = start.X;
			//The point of intersection of the perpendiculars should be located 
			//at the intersection of the outer edge of the borders
			canvas.DrawLine(pen, ToPointFEx(start), ToPointFEx(end));
			// For start (0,0), end (0,100) and width 4, the triangles are (0,-4),(0,0),(4,0) above
			// the shortened start and (0,96),(0,100),(4,96) at its end. The start triangle lies
			// before the shortened start, on the outer edge.
			if (draw45cap)
			{
				start.X -= width / 2;
				end.X = start.X;
				using (var brush = canvas.CreateSolidBrush(pen.Color))
				{
					var points = new PointF[4];
					points[0].X = start.X;
					points[0].Y = start.Y - width;
					points[1].X = start.X;
					points[1].Y = start.Y;
					points[2].X = start.X + width;
					points[2].Y = start.Y;
					points[3] = points[0];
					canvas.FillPolygon(brush, ToPointsFEx(points));
					points[0].X = end.X;
					points[0].Y = end.Y;
					points[1].X = end.X;
					points[1].Y = end.Y + width;
					points[2].X = end.X + width;
					points[2].Y = end.Y;
					points[3] = points[0];
					canvas.FillPolygon(brush, ToPointsFEx(points));
				}
			}
		}

		/// <summary>
		/// Draws a right border
		/// </summary>
		/// <param name="start">Start point</param>
		/// <param name="end">End point</param>
		/// <param name="width">Width</param>
		/// <param name="color">Color</param>
		/// <param name="borderStyle">Border style</param>
		/// <param name="canvas">Graphics object to draw on</param>
		/// <param name="draw45Cap">'true' to draw 45 degree cap</param>
		internal static void DrawRightBorder(PointF start, PointF end, float width, Color color, BorderStyle borderStyle, IDrawingCanvas canvas, bool draw45Cap)
		{
			using (var pen = canvas.CreatePen(ToColorEx(color)))
			{
				switch (borderStyle)
				{
					case BorderStyle.Double:
						pen.DashStyle = PenStyleEx.Solid;
						if (width < 3)
						{
							DrawRightLine(pen, width, start, end, canvas);
						}
						else
						{
							// Same rounding as the other double borders. For width 10, width2 =
							// width1 = (int)3.5 = 3 and spaceBetween = 4.
							float width2 = (int)(width * 0.3 + 0.5);
							if (width2 < 1)
								width2 = 1;

							float width1 = (int)(width * 0.3 + 0.5);
							if (width1 < 1)
								width1 = 1;
							float spaceBetween = width - width2 - width1;
							DrawRightLine(pen, spaceBetween, start, end, canvas);

							// Adjust start and end points
							start.X -= spaceBetween + width1;
							end.X = start.X;
							if (draw45Cap == true)
							{
								if (start.Y < end.Y)
								{
									start.Y += (spaceBetween + width1);
									end.Y -= (spaceBetween + width1);
								}
								else
								{
									start.Y -= (spaceBetween + width1);
									end.Y += (spaceBetween + width1);
								}
							}
							DrawRightLine(pen, width2, start, end, canvas);
						}
						break;
					case BorderStyle.Groove:
						// The right side reverses the top/left pairing for groove: the plain
						// colour is outside and the 0.75 shade is inside.
						pen.Color = ToColorEx(color);
						if (width == 1)
						{
							DrawRightLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawRightLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftX = offset;
							if (draw45Cap == true)
							{
								if (start.Y < end.Y)
								{
									start.Y += offset;
									end.Y -= offset;
								}
								else
								{
									start.Y -= offset;
									end.Y += offset;
								}
							}
							var halfDarkerColor = DarkenColor(0.75, color);
							pen.Color = ToColorEx(halfDarkerColor);
							// Moves the inner band left, into the box.
							start.X -= shiftX;
							end.X -= shiftX;
							DrawRightLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Ridge:
						// Ridge on the right uses 0.5 outside and 0.25 inside, the reverse of top
						// and left.
						pen.Color = ToColorEx(DarkenColor(0.5, color));
						if (width == 1)
						{
							DrawRightLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawRightLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftX = offset;
							if (draw45Cap == true)
							{
								if (start.Y < end.Y)
								{
									start.Y += offset;
									end.Y -= offset;
								}
								else
								{
									start.Y -= offset;
									end.Y += offset;
								}
							}
							pen.Color = ToColorEx(DarkenColor(0.25, color));
							start.X -= shiftX;
							end.X -= shiftX;
							DrawRightLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Inset:
						// Inset on the right uses the plain colour outside and 0.25 inside.
						pen.Color = ToColorEx(color);
						if (width == 1)
						{
							DrawRightLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawRightLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftX = offset;
							if (draw45Cap == true)
							{
								if (start.Y < end.Y)
								{
									start.Y += offset;
									end.Y -= offset;
								}
								else
								{
									start.Y -= offset;
									end.Y += offset;
								}
							}
							pen.Color = ToColorEx(DarkenColor(0.25, color));
							start.X -= shiftX;
							end.X -= shiftX;
							DrawRightLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Outset:
						// Outset on the right uses 0.5 outside and 0.75 inside.
						pen.Color = ToColorEx(DarkenColor(0.5, color));
						if (width == 1)
						{
							DrawRightLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawRightLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftX = offset;
							if (draw45Cap == true)
							{
								if (start.Y < end.Y)
								{
									start.Y += offset;
									end.Y -= offset;
								}
								else
								{
									start.Y -= offset;
									end.Y += offset;
								}
							}
							pen.Color = ToColorEx(DarkenColor(0.75, color));
							start.X -= shiftX;
							end.X -= shiftX;
							DrawRightLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Dashed:
						pen.DashStyle = PenStyleEx.Dash;
						DrawRightLine(pen, width, start, end, canvas);
						break;
					case BorderStyle.Dotted:
						pen.DashStyle = PenStyleEx.Dot;
						DrawRightLine(pen, width, start, end, canvas);
						break;
					default:
						pen.DashStyle = PenStyleEx.Solid;
						DrawRightLine(pen, width, start, end, canvas);
						break;
				}
			}
		}

		private static void DrawRightLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas)
		{
			DrawRightLine(pen, width, start, end, canvas, false);
		}

		private static void DrawRightLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas, bool draw45cap)
		{
			// Set on every call because the pen is shared between strokes.
			pen.Alignment = PenAlignment.Inset;
			if (draw45cap)
			{
				start.Y += width;
				end.Y -= width;
			}
			pen.Width = width;
			// Centring width/2 left of the given X makes the stroke cover X-width to X, so the
			// given line is the right outer edge.
			start.X -= width / 2;
			end.X = start.X;
			//The point of intersection of the perpendiculars should be located 
			//at the intersection of the outer edge of the borders
			canvas.DrawLine(pen, ToPointFEx(start), ToPointFEx(end));
			// The triangles mirror the left side's, pointing toward smaller X. For X 100 and width
			// 4, the start triangle is (100,Y-4),(100,Y),(96,Y).
			if (draw45cap)
			{
				start.X += width / 2;
				end.X = start.X;
				using (var brush = canvas.CreateSolidBrush(pen.Color))
				{
					var points = new PointF[4];
					points[0].X = start.X;
					points[0].Y = start.Y - width;
					points[1].X = start.X;
					points[1].Y = start.Y;
					points[2].X = start.X - width;
					points[2].Y = start.Y;
					points[3] = points[0];
					canvas.FillPolygon(brush, ToPointsFEx(points));
					points[0].X = end.X;
					points[0].Y = end.Y;
					points[1].X = end.X;
					points[1].Y = end.Y + width;
					points[2].X = end.X - width;
					points[2].Y = end.Y;
					points[3] = points[0];
					canvas.FillPolygon(brush, ToPointsFEx(points));
				}
			}
		}

		/// <summary>
		/// Draws a bottom border
		/// </summary>
		/// <param name="start">Start point</param>
		/// <param name="end">End point</param>
		/// <param name="width">Width</param>
		/// <param name="color">Color</param>
		/// <param name="borderStyle">Border style</param>
		/// <param name="canvas">Graphics object to draw on</param>
		/// <param name="draw45Cap">'true' to draw 45 degree cap</param>
		internal static void DrawBottomBorder(PointF start, PointF end, float width, Color color, BorderStyle borderStyle, IDrawingCanvas canvas, bool draw45Cap)
		{
			using (var pen = canvas.CreatePen(ToColorEx(color)))
			{
				switch (borderStyle)
				{
					case BorderStyle.Double:
						pen.DashStyle = PenStyleEx.Solid;
						if (width < 3)
						{
							DrawBottomLine(pen, width, start, end, canvas);
						}
						else
						{
							// Same split as the top double border, but mirrored upward.
							float width2 = (int)(width * 0.3 + 0.5);
							if (width2 < 1)
								width2 = 1;

							float width1 = (int)(width * 0.3 + 0.5);
							if (width1 < 1)
								width1 = 1;
							float spaceBetween = width - width2 - width1;
							DrawBottomLine(pen, spaceBetween, start, end, canvas);

							// Adjust start and end points
							start.Y -= spaceBetween + width1;
							end.Y = start.Y;
							if (draw45Cap == true)
							{
								if (start.X < end.X)
								{
									start.X += (spaceBetween + width1);
									end.X -= (spaceBetween + width1);
								}
								else
								{
									start.X -= (spaceBetween + width1);
									end.X += (spaceBetween + width1);
								}
							}
							DrawBottomLine(pen, width2, start, end, canvas);
						}
						break;
					case BorderStyle.Groove:
						// The bottom side uses the same shade pairs as the right side for every 3D
						// style.
						pen.Color = ToColorEx(color);
						if (width == 1)
						{
							DrawBottomLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawBottomLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftY = offset;
							if (draw45Cap == true)
							{
								if (start.X < end.X)
								{
									start.X += offset;
									end.X -= offset;
								}
								else
								{
									start.X -= offset;
									end.X += offset;
								}
							}
							var halfDarkerColor = DarkenColor(0.75, color);
							pen.Color = ToColorEx(halfDarkerColor);
							// Moves the inner band up, into the box.
							start.Y -= shiftY;
							end.Y -= shiftY;
							DrawBottomLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Ridge:
						pen.Color = ToColorEx(DarkenColor(0.5, color));
						if (width == 1)
						{
							DrawBottomLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawBottomLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftY = offset;
							if (draw45Cap == true)
							{
								if (start.X < end.X)
								{
									start.X += offset;
									end.X -= offset;
								}
								else
								{
									start.X -= offset;
									end.X += offset;
								}
							}
							pen.Color = ToColorEx(DarkenColor(0.25, color));
							start.Y -= shiftY;
							end.Y -= shiftY;
							DrawBottomLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Inset:
						pen.Color = ToColorEx(color);
						if (width == 1)
						{
							DrawBottomLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawBottomLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftY = offset;
							if (draw45Cap == true)
							{
								if (start.X < end.X)
								{
									start.X += offset;
									end.X -= offset;
								}
								else
								{
									start.X -= offset;
									end.X += offset;
								}
							}
							pen.Color = ToColorEx(DarkenColor(0.25, color));
							start.Y -= shiftY;
							end.Y -= shiftY;
							DrawBottomLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Outset:
						pen.Color = ToColorEx(DarkenColor(0.5, color));
						if (width == 1)
						{
							DrawBottomLine(pen, 1, start, end, canvas);
						}
						else
						{
							float offset = width / 2;
							DrawBottomLine(pen, offset, start, end, canvas, draw45Cap);
							float shiftY = offset;
							if (draw45Cap == true)
							{
								if (start.X < end.X)
								{
									start.X += offset;
									end.X -= offset;
								}
								else
								{
									start.X -= offset;
									end.X += offset;
								}
							}
							pen.Color = ToColorEx(DarkenColor(0.75, color));
							start.Y -= shiftY;
							end.Y -= shiftY;
							DrawBottomLine(pen, width - offset, start, end, canvas, draw45Cap);
						}
						break;
					case BorderStyle.Dashed:
						pen.DashStyle = PenStyleEx.Dash;
						DrawBottomLine(pen, width, start, end, canvas);
						break;
					case BorderStyle.Dotted:
						pen.DashStyle = PenStyleEx.Dot;
						DrawBottomLine(pen, width, start, end, canvas);
						break;
					default:
						pen.DashStyle = PenStyleEx.Solid;
						DrawBottomLine(pen, width, start, end, canvas);
						break;
				}
			}
		}

		private static void DrawBottomLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas)
		{
			DrawBottomLine(pen, width, start, end, canvas, false);
		}

		private static void DrawBottomLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas, bool draw45cap)
		{
			// Set on every call because the pen is shared between strokes.
			pen.Alignment = PenAlignment.Inset;
			if (draw45cap)
			{
				start.X += width;
				end.X -= width;
			}
			pen.Width = width;
			// Centring width/2 above the given Y makes the stroke cover Y-width to Y, so the given
			// line is the bottom outer edge.
			start.Y -= width / 2;
			end.Y = start.Y;
			//The point of intersection of the perpendiculars should be located 
			//at the intersection of the outer edge of the borders
			canvas.DrawLine(pen, ToPointFEx(start), ToPointFEx(end));
			// The triangles mirror the top side's upward. For start (0,100) and width 4, the start
			// triangle is (0,100),(4,100),(4,96).
			if (draw45cap)
			{
				start.Y += width / 2;
				end.Y = start.Y;
				using (var brush = canvas.CreateSolidBrush(pen.Color))
				{
					var points = new PointF[4];
					points[0].X = start.X - width;
					points[0].Y = start.Y;
					points[1].X = start.X;
					points[1].Y = start.Y;
					points[2].X = start.X;
					points[2].Y = start.Y - width;
					points[3] = points[0];
					canvas.FillPolygon(brush, ToPointsFEx(points));
					points[0].X = end.X;
					points[0].Y = end.Y;
					points[1].X = end.X + width;
					points[1].Y = end.Y;
					points[2].X = end.X;
					points[2].Y = end.Y - width;
					points[3] = points[0];
					canvas.FillPolygon(brush, ToPointsFEx(points));
				}
			}
		}

		/// <summary>
		/// Return a darker color 
		/// </summary>
		/// <param name="factor">backColor is deduced from the color value by this factor</param>
		private static Color DarkenColor(double factor, Color color)
		{
			// Computes a darker shade by subtracting a fraction of each channel from itself.
			int red = (int)color.R;
			int green = (int)color.G;
			int blue = (int)color.B;
			// The amount to remove is each channel times factor, truncated. For factor 0.75 and
			// (200,100,40) the amounts are 150, 75 and 30. A larger factor therefore gives a
			// darker result.
			int redBack = (int)((double)(red) * factor);
			int greenBack = (int)((double)(green) * factor);
			int blueBack = (int)((double)(blue) * factor);
			if (red == 0 && redBack > 0)
			{
				greenBack += redBack;
				blueBack += redBack;
			}
			if (green == 0 && greenBack > 0)
			{
				redBack += greenBack;
				blueBack += greenBack;
			}
			if (blue == 0 && blueBack > 0)
			{
				redBack += blueBack;
				greenBack += blueBack;
			}
			// Clamps each channel at 0 after the subtraction. The 0.75 example gives (50,25,10).
			red -= redBack;
			if (red < 0)
				red = 0;
			green -= greenBack;
			if (green < 0)
				green = 0;
			blue -= blueBack;
			if (blue < 0)
				blue = 0;
			// The three-argument FromArgb returns an opaque colour, so any alpha in the input is
			// dropped.
			return Color.FromArgb(red, green, blue);
		}

		/// <summary>
		/// Return a lighter color 
		/// </summary>
		/// <param name="factor">backColor is deduced from the color value by this factor</param>
		private static Color LightenColor(double factor, Color color)
		{
			int red = (int)color.R;
			int green = (int)color.G;
			int blue = (int)color.B;
			// The amount to add is each channel times factor, truncated, and is added to the
			// channel and clamped at 255.
			int redBack = (int)((double)(red) * factor);
			int greenBack = (int)((double)(green) * factor);
			int blueBack = (int)((double)(blue) * factor);
			// A channel already at 255 cannot grow, so its amount is added to the other two
			// channels instead. For factor 0.5 and (255,100,0) the amounts start at 127, 50 and 0.
			// Red pushes 127 onto green and blue, which gives (255,255,127) after clamping.
			if (red == 255 && redBack > 0)
			{
				greenBack += redBack;
				blueBack += redBack;
			}
			if (green == 255 && greenBack > 0)
			{
				redBack += greenBack;
				blueBack += greenBack;
			}
			if (blue == 255 && blueBack > 0)
			{
				redBack += blueBack;
				greenBack += blueBack;
			}
			red += redBack;
			if (red > 255)
				red = 255;
			green += greenBack;
			if (green > 255)
				green = 255;
			blue += blueBack;
			if (blue > 255)
				blue = 255;
			return Color.FromArgb(red, green, blue);
		}

		/// <summary>
		/// True only when the status is BoxLayoutStatus.All. No other value counts.
		/// </summary>
		internal static bool IsLastBoxInRange(BoxStatus boxStatus)
		{
			return boxStatus.LayoutStatus == BoxLayoutStatus.All;
		}

		internal static bool IsFirstBoxInRange(Box box, BoxStatus boxStatus)
		{
			// Complete and None are never treated as the first box of a range.
			if (boxStatus.LayoutStatus == BoxLayoutStatus.Complete ||
				boxStatus.LayoutStatus == BoxLayoutStatus.None)
				return false;

			// For a paged box that has children and child states, the answer comes from its first
			// sorted child and the first child state, recursively.
			if ((box is IPaged) && ((IPaged)box).SortedChildren.Count > 0 &&
				boxStatus.HasChildren)
			{
				return IsFirstBoxInRange(((IPaged)box).SortedChildren[0], boxStatus.ChildStates[0]);
			}
			else
				if (boxStatus.StartPosition == 0 || boxStatus.LayoutStatus == BoxLayoutStatus.All)
					return true;
			return false;
		}

		internal static Box FirstBoxHandled(IPaged block, BoxStatus boxStatus)
		{
			IPaged innerBlock;
			// Indexes ChildStates separately from i, because it only advances for paged children
			// that have their own children.
			var childStates = 0;
			for (var i = 0; i < block.SortedChildren.Count; i++)
			{
				innerBlock = block.SortedChildren[i] as IPaged;
				// The count check stops the child-state index from running past ChildStates when
				// there are fewer states than paged children.
				if (innerBlock != null && innerBlock.SortedChildren.Count > 0 && boxStatus.HasChildren && boxStatus.ChildStates.Count > childStates)
				{
					BoxStatus innerStatus = boxStatus.ChildStates[childStates];
					// Child states marked Complete or None are skipped, and the search moves on to
					// the next child.
					if (innerStatus.LayoutStatus == BoxLayoutStatus.Complete || innerStatus.LayoutStatus == BoxLayoutStatus.None)
					{
						childStates++;
						continue;
					}
					else
					{
						// The first paged child with an active state decides the result through
						// recursion, with no position check.
						return FirstBoxHandled(innerBlock, innerStatus);
					}
				}
				// Other children are returned if their index lies in StartPosition..EndPosition.
				// Under All, only the lower bound applies.
				if (i >= boxStatus.StartPosition)
					if (i <= boxStatus.EndPosition || boxStatus.LayoutStatus == BoxLayoutStatus.All)
						return block.SortedChildren[i];
			}
			// With no match, the block itself is returned. The as cast yields null if the block is
			// not a Box.
			return block as Box;
		}

		internal static Box LastBoxHandled(IPaged block, BoxStatus boxStatus)
		{
			IPaged innerBlock;
			// If ChildStates is empty, this starts at -1. The childStates >= 0 guard then stops
			// any index from being used.
			var childStates = boxStatus.ChildStates.Count - 1;
			// Mirrors FirstBoxHandled, walking children and child states from the end backwards.
			for (var i = block.SortedChildren.Count - 1; i >= 0; i--)
			{
				innerBlock = block.SortedChildren[i] as IPaged;
				// The childStates >= 0 test stops the index once earlier states are used up.
				if (innerBlock != null && innerBlock.SortedChildren.Count > 0 && boxStatus.HasChildren && childStates >= 0 && boxStatus.ChildStates.Count > childStates)
				{
					BoxStatus innerStatus = boxStatus.ChildStates[childStates];
					if (innerStatus.LayoutStatus == BoxLayoutStatus.Complete || innerStatus.LayoutStatus == BoxLayoutStatus.None)
					{
						childStates--;
						continue;
					}
					else
					{
						// The last paged child with an active state decides the result, with no
						// position check.
						return LastBoxHandled(innerBlock, innerStatus);
					}
				}
				// Uses the same position window as FirstBoxHandled, so the match is the highest
				// child index inside it.
				if (i >= boxStatus.StartPosition)
					if (i <= boxStatus.EndPosition || boxStatus.LayoutStatus == BoxLayoutStatus.All)
						return block.SortedChildren[i];
			}
			// Falls back to the block, or to null when the block is not a Box.
			return block as Box;
		}

		private static ColorEx ToColorEx(Color color)
		{
			// Copies all four channels, so the alpha is kept, unlike DarkenColor's output.
			return ColorEx.FromArgb(color.A, color.R, color.G, color.B);
		}

		private static PointFEx ToPointFEx(PointF point)
		{
			return new PointFEx(point.X, point.Y);
		}

		private static PointFEx[] ToPointsFEx(PointF[] points)
		{
			// Converts element by element into an array of the same length, so the closing
			// repeated point of a polygon is kept.
			PointFEx[] points1 = new PointFEx[points.Length];
			for (int i = 0; i < points.Length; i++)
				points1[i] = new PointFEx(points[i].X, points[i].Y);
			return points1;
		}
	}
}
