/*
 * Paints box borders one side at a time on an IDrawingCanvas, shades colors, walks layout box
 * status trees and loads images. Each border method creates a pen from the color and chooses a
 * style. It then hands one or two bands to its side's private line helper. That helper sets the
 * pen width and shifts the stroke by half its width, so the band grows inward from the given outer
 * edge. It can also fill triangles at both ends, tapering the band along a 45-degree diagonal.
 * DarkenColor supplies the shades for the two-tone styles; the box methods read BoxStatus trees to
 * find the first or last box a range handled, and GetImage resolves an image source to an
 * ImageInfo or null.
 */
using System;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
	/// <summary>
	/// Class with drawing functions.
	/// </summary>
	internal sealed class DrawingHelper
	{
		/// <summary>
		/// Construct.
		/// </summary>
		private DrawingHelper()
		{
		}

		#region Borders

		/// <summary>
		/// Drawing top border of box.
		/// </summary>
		/// <param name="start">Start point of border.</param>
		/// <param name="end">End point of border.</param>
		/// <param name="width">Border width.</param>
		/// <param name="color">Border color.</param>
		/// <param name="borderStyle">Border style.</param>
		/// <param name="canvas">Drawing device.</param>
		/// <param name="draw45Cap">Draw 45 cap.</param>
		internal static void DrawTopBorder(
			PointF start,
			PointF end,
			float width,
			Color color,
			BorderStyle borderStyle,
			IDrawingCanvas canvas,
			bool draw45Cap)
		{
			// One pen serves every band of this border and is disposed when the switch ends; each
			// case sets its Color or DashStyle, and DrawTopLine sets its Width, so every call
			// draws with whatever was set last. start and end are PointF structs passed by value,
			// so the shifts made here never reach the caller, and each DrawTopLine call gets its
			// own copy.
			using (var pen = canvas.CreatePen(color))
			{
				switch (borderStyle)
				{
					// Double splits the width into an outer line, a gap and an inner line; below 3
					// there is no room for that, so one solid line of the full width is drawn
					// instead.
					case BorderStyle.Double:
						pen.DashStyle = PenStyleEx.Solid;
						if (width < 3)
						{
							DrawTopLine(pen, width, start, end, canvas);
						}
						else
						{
							// width1 (inner line) and width2 (gap) are each 30 percent of width
							// rounded to the nearest integer, at least 1, and the outer line takes
							// the rest. For width 5: width1 = (int)(1.5 + 0.5) = 2, width2 = 2,
							// width3 = 1; for width 10 they are 3, 3 and 4.
							var width1 = (int)(width * 0.3 + 0.5);
							if (width1 < 1)
							{
								width1 = 1;
							}

							var width2 = (int)(width * 0.3 + 0.5);
							if (width2 < 1)
							{
								width2 = 1;
							}

							var width3 = width - width1 - width2;

							// The outer line starts on the given edge and is drawn without end
							// caps.
							DrawTopLine(pen, width3, start, end, canvas);

							// Moving down by the outer line plus the gap puts the inner line's top
							// at start.Y + width3 + width2, so its band ends exactly at start.Y +
							// width.
							start.Y += width3 + width2;
							end.Y = start.Y;
							// With caps requested, the inner line is shortened at both ends by the
							// same distance it moved inward, keeping its ends on the corner's
							// diagonal; the direction of each shift follows whether the line runs
							// left-to-right or right-to-left. No triangles are filled for a double
							// border, only this shortening.
							if (draw45Cap)
							{
								if (start.X < end.X)
								{
									start.X += width3 + width2;
									end.X -= width3 + width2;
								}
								else
								{
									start.X -= width3 + width2;
									end.X += width3 + width2;
								}
							}

							DrawTopLine(pen, width1, start, end, canvas);
						}

						break;

					// Groove and the three styles after it draw two half-width bands in two
					// shades, leaving the pen's dash style as CreatePen set it. On the top side
					// Groove puts the darkest shade (75 percent removed) outside and the plain
					// color inside; the bottom and right sides reverse that order.
					case BorderStyle.Groove:
						var color1 = DarkenColor(0.75, color);
						pen.Color = color1;

						// Only an exact width of 1 takes this path: one 1-unit line in the first
						// shade, with no caps even if draw45Cap is set.
						if (width == 1)
						{
							DrawTopLine(pen, 1, start, end, canvas);
						}
						else
						{
							// The outer band gets half the width and its own caps; the inner band
							// gets the remainder, so the two always add up to width.
							var width1 = width / 2f;

							DrawTopLine(pen, width1, start, end, canvas, draw45Cap);
							var offsetY = width1;

							// The outer band's caps already cover width1 of length at each end, so
							// the inner band starts width1 further in and adds its own caps. For
							// width 4 from x 0 to 100, the outer band narrows from 0..100 at the
							// edge to 2..98 at y 2. The inner band continues from 2..98 to 4..96
							// at y 4, giving one unbroken diagonal.
							if (draw45Cap)
							{
								if (start.X < end.X)
								{
									start.X += width1;
									end.X -= width1;
								}
								else
								{
									start.X -= width1;
									end.X += width1;
								}
							}

							// The inner band moves down by the outer band's width and is drawn in
							// the original color.
							pen.Color = color;
							start.Y += offsetY;
							end.Y += offsetY;
							DrawTopLine(pen, width - width1, start, end, canvas, draw45Cap);
						}

						break;

					// Ridge on the top side: 25 percent darker outside, 50 percent darker inside.
					case BorderStyle.Ridge:
						pen.Color = DarkenColor(0.25, color);

						if (width == 1)
						{
							DrawTopLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawTopLine(pen, width1, start, end, canvas, draw45Cap);
							var offset = width1;
							if (draw45Cap)
							{
								if (start.X < end.X)
								{
									start.X += width1;
									end.X -= width1;
								}
								else
								{
									start.X -= width1;
									end.X += width1;
								}
							}

							pen.Color = DarkenColor(0.5, color);
							start.Y += offset;
							end.Y += offset;
							DrawTopLine(pen, width - width1, start, end, canvas, draw45Cap);
						}

						break;

					// Inset on the top side: 75 percent darker outside, 50 percent darker inside.
					case BorderStyle.Inset:
						pen.Color = DarkenColor(0.75, color);

						if (width == 1)
						{
							DrawTopLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawTopLine(pen, width1, start, end, canvas, draw45Cap);
							var offset = width1;

							if (draw45Cap)
							{
								if (start.X < end.X)
								{
									start.X += width1;
									end.X -= width1;
								}
								else
								{
									start.X -= width1;
									end.X += width1;
								}
							}

							pen.Color = DarkenColor(0.5, color);
							start.Y += offset;
							end.Y += offset;
							DrawTopLine(pen, width - width1, start, end, canvas, draw45Cap);
						}

						break;

					// Outset on the top side: 25 percent darker outside, the plain color inside.
					case BorderStyle.Outset:
						pen.Color = DarkenColor(0.25, color);

						if (width == 1)
						{
							DrawTopLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawTopLine(pen, width1, start, end, canvas, draw45Cap);
							var offset = width1;
							if (draw45Cap)
							{
								if (start.X < end.X)
								{
									start.X += width1;
									end.X -= width1;
								}
								else
								{
									start.X -= width1;
									end.X += width1;
								}
							}

							pen.Color = color;
							start.Y += offset;
							end.Y += offset;
							DrawTopLine(pen, width - width1, start, end, canvas, draw45Cap);
						}

						break;

					// Dashed and Dotted only change the dash pattern and draw one full-width line
					// without caps.
					case BorderStyle.Dashed:
						pen.DashStyle = PenStyleEx.Dash;
						DrawTopLine(pen, width, start, end, canvas);

						break;

					case BorderStyle.Dotted:
						pen.DashStyle = PenStyleEx.Dot;
						DrawTopLine(pen, width, start, end, canvas);

						break;

					// Solid and any style not listed above fall back to a single solid line
					// without caps.
					default:
						pen.DashStyle = PenStyleEx.Solid;
						DrawTopLine(pen, width, start, end, canvas);

						break;
				}
			}
		}

		/// <summary>
		/// Drawing top line.
		/// </summary>
		/// <param name="pen">Drawing pen.</param>
		/// <param name="width">Border width.</param>
		/// <param name="start">Start point.</param>
		/// <param name="end">End point.</param>
		/// <param name="canvas">Drawing device.</param>
		private static void DrawTopLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas)
		{
			// A top line with no 45-degree caps.
			DrawTopLine(pen, width, start, end, canvas, false);
		}

		/// <summary>
		/// Drawing top line.
		/// </summary>
		/// <param name="pen">Drawing pen.</param>
		/// <param name="width">Border width.</param>
		/// <param name="start">Start point.</param>
		/// <param name="end">End point.</param>
		/// <param name="canvas">Drawing device.</param>
		/// <param name="draw45cap">Draw 45 cap.</param>
		private static void DrawTopLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas, bool draw45cap)
		{
			// With caps, start moves right and end moves left by width, shortening the stroked
			// part; the triangles filled below restore that length along the outer edge.
			if (draw45cap)
			{
				start.X += width;
				end.X -= width;
			}

			// The stroke is centered on its line, so moving the line down by half the width makes
			// the band cover start.Y to start.Y + width: the given points are the outer edge and
			// the band lies below them.
			pen.Width = width;
			start.Y += width / 2;
			end.Y = start.Y;
			canvas.DrawLine(pen, start, end);

			if (draw45cap)
			{
				// Draw left 45 cap.
				start.Y -= width / 2;
				// start is back on the outer edge here, and end takes the same Y so both triangles
				// hang from the band's top.
				end.Y = start.Y;
				using (var brush = canvas.CreateSolidBrush(pen.Color))
				{
					// Each triangle has its right angle at the shortened line end and a 45-degree
					// hypotenuse; the fourth point repeats the first to close the polygon. For
					// start (0,0), end (100,0) and width 4, the line runs 4..96 at y 2 and the
					// triangles are (0,0),(4,0),(4,4) and (96,0),(100,0),(96,4).
					var points = new PointF[4];

					points[0].X = start.X - width;
					points[0].Y = start.Y;
					points[1].X = start.X;
					points[1].Y = start.Y;
					points[2].X = start.X;
					points[2].Y = start.Y + width;
					points[3] = points[0];
					canvas.FillPolygon(brush, points);

					// The end triangle mirrors the start one, reaching width past end.X.
					points[0].X = end.X;
					points[0].Y = end.Y;
					points[1].X = end.X + width;
					points[1].Y = end.Y;
					points[2].X = end.X;
					points[2].Y = end.Y + width;
					points[3] = points[0];
					canvas.FillPolygon(brush, points);
				}
			}
		}

		/// <summary>
		/// Drawing left border of box.
		/// </summary>
		/// <param name="start">Start point of border.</param>
		/// <param name="end">End point of border.</param>
		/// <param name="width">Border width.</param>
		/// <param name="color">Border color.</param>
		/// <param name="borderStyle">Border style.</param>
		/// <param name="canvas">Drawing device.</param>
		/// <param name="draw45Cap">Draw 45 cap.</param>
		internal static void DrawLeftBorder(
			PointF start,
			PointF end,
			float width,
			Color color,
			BorderStyle borderStyle,
			IDrawingCanvas canvas,
			bool draw45Cap)
		{
			// Mirrors DrawTopBorder for a vertical edge: bands grow to the right of start.X, caps
			// shorten along Y, and the two-tone shades run in the same order as on the top side.
			using (var pen = canvas.CreatePen(color))
			{
				switch (borderStyle)
				{
					case BorderStyle.Double:
						pen.DashStyle = PenStyleEx.Solid;
						if (width < 3)
						{
							DrawLeftLine(pen, width, start, end, canvas);
						}
						else
						{
							var width1 = (int)(width * 0.3 + 0.5);
							if (width1 < 1)
							{
								width1 = 1;
							}

							var width2 = (int)(width * 0.3 + 0.5);
							if (width2 < 1)
							{
								width2 = 1;
							}

							var width3 = width - width1 - width2;

							DrawLeftLine(pen, width3, start, end, canvas);

							// The inner line moves right by the outer line plus the gap; with caps
							// it is pulled in along Y instead of X.
							start.X += width3 + width2;
							end.X = start.X;
							if (draw45Cap)
							{
								if (start.Y < end.Y)
								{
									start.Y += width3 + width2;
									end.Y -= width3 + width2;
								}
								else
								{
									start.Y -= width3 + width2;
									end.Y += width3 + width2;
								}
							}

							DrawLeftLine(pen, width1, start, end, canvas);
						}

						break;

					// Groove on the left side: darkest shade outside, plain color inside.
					case BorderStyle.Groove:
						var color1 = DarkenColor(0.75, color);
						pen.Color = color1;

						if (width == 1)
						{
							DrawLeftLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;

							DrawLeftLine(pen, width1, start, end, canvas, draw45Cap);
							var offsetX = width1;

							if (draw45Cap)
							{
								if (start.Y < end.Y)
								{
									start.Y += width1;
									end.Y -= width1;
								}
								else
								{
									start.Y -= width1;
									end.Y += width1;
								}
							}

							pen.Color = color;
							start.X += offsetX;
							end.X += offsetX;
							DrawLeftLine(pen, width - width1, start, end, canvas, draw45Cap);
						}

						break;

					// Ridge on the left side: 25 percent darker outside, 50 percent darker inside.
					case BorderStyle.Ridge:
						pen.Color = DarkenColor(0.25, color);

						if (width == 1)
						{
							DrawLeftLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawLeftLine(pen, width1, start, end, canvas, draw45Cap);
							var offset = width1;

							if (draw45Cap)
							{
								if (start.Y < end.Y)
								{
									start.Y += width1;
									end.Y -= width1;
								}
								else
								{
									start.Y -= width1;
									end.Y += width1;
								}
							}

							pen.Color = DarkenColor(0.5, color);
							start.X += offset;
							end.X += offset;
							DrawLeftLine(pen, width - width1, start, end, canvas, draw45Cap);
						}

						break;

					// Inset on the left side: 75 percent darker outside, 50 percent darker inside.
					case BorderStyle.Inset:
						pen.Color = DarkenColor(0.75, color);

						if (width == 1)
						{
							DrawLeftLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawLeftLine(pen, width1, start, end, canvas, draw45Cap);
							var offset = width1;

							if (draw45Cap)
							{
								if (start.Y < end.Y)
								{
									start.Y += width1;
									end.Y -= width1;
								}
								else
								{
									start.Y -= width1;
									end.Y += width1;
								}
							}

							pen.Color = DarkenColor(0.5, color);
							start.X += offset;
							end.X += offset;
							DrawLeftLine(pen, width - width1, start, end, canvas, draw45Cap);
						}

						break;

					// Outset on the left side: 25 percent darker outside, plain color inside.
					case BorderStyle.Outset:
						pen.Color = DarkenColor(0.25, color);

						if (width == 1)
						{
							DrawLeftLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawLeftLine(pen, width1, start, end, canvas, draw45Cap);
							var offset = width1;

							if (draw45Cap)
							{
								if (start.Y < end.Y)
								{
									start.Y += width1;
									end.Y -= width1;
								}
								else
								{
									start.Y -= width1;
									end.Y += width1;
								}
							}

							pen.Color = color;
							start.X += offset;
							end.X += offset;
							DrawLeftLine(pen, width - width1, start, end, canvas, draw45Cap);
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

		/// <summary>
		/// Drawing left line.
		/// </summary>
		/// <param name="pen">Drawing pen.</param>
		/// <param name="width">Border width.</param>
		/// <param name="start">Start point.</param>
		/// <param name="end">End point.</param>
		/// <param name="canvas">Drawing device.</param>
		private static void DrawLeftLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas)
		{
			// A left line with no 45-degree caps.
			DrawLeftLine(pen, width, start, end, canvas, false);
		}

		/// <summary>
		/// Drawing left line.
		/// </summary>
		/// <param name="pen">Drawing pen.</param>
		/// <param name="width">Border width.</param>
		/// <param name="start">Start point.</param>
		/// <param name="end">End point.</param>
		/// <param name="canvas">Drawing device.</param>
		/// <param name="draw45cap">Draw 45 cap.</param>
		private static void DrawLeftLine(
			PenEx pen,
			float width,
			PointF start,
			PointF end,
			IDrawingCanvas canvas,
			bool draw45cap)
		{
			// With caps, start moves down and end moves up by width, shortening the vertical
			// stroke at both ends.
			if (draw45cap)
			{
				start.Y += width;
				end.Y -= width;
			}

			pen.Width = width;
			// Moving right by half the width makes the band cover start.X to start.X + width,
			// inside the left edge.
			start.X += width / 2;
			end.X = start.X;
			canvas.DrawLine(pen, start, end);

			if (draw45cap)
			{
				// Draw top 45 cap.
				start.X -= width / 2;
				end.X = start.X;
				// The top triangle is (x, y - width), (x, y), (x + width, y) at the shortened
				// start, and the bottom one mirrors it below end, so the band narrows along a
				// 45-degree line at both ends.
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
					canvas.FillPolygon(brush, points);

					points[0].X = end.X;
					points[0].Y = end.Y;
					points[1].X = end.X;
					points[1].Y = end.Y + width;
					points[2].X = end.X + width;
					points[2].Y = end.Y;
					points[3] = points[0];
					canvas.FillPolygon(brush, points);
				}
			}
		}

		/// <summary>
		/// Drawing right border of box.
		/// </summary>
		/// <param name="start">Start point of border.</param>
		/// <param name="end">End point of border.</param>
		/// <param name="width">Border width.</param>
		/// <param name="color">Border color.</param>
		/// <param name="borderStyle">Border style.</param>
		/// <param name="canvas">Drawing device.</param>
		/// <param name="draw45Cap">Draw 45 cap.</param>
		internal static void DrawRightBorder(
			PointF start,
			PointF end,
			float width,
			Color color,
			BorderStyle borderStyle,
			IDrawingCanvas canvas,
			bool draw45Cap)
		{
			// Mirrors DrawLeftBorder for the opposite edge: each band grows to the left of
			// start.X, the inner band is reached by subtracting from X, and the two-tone shades
			// run in the reverse order of the top and left sides.
			using (var pen = canvas.CreatePen(color))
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
							var width1 = (int)(width * 0.3 + 0.5);
							if (width1 < 1)
							{
								width1 = 1;
							}

							var width2 = (int)(width * 0.3 + 0.5);
							if (width2 < 1)
							{
								width2 = 1;
							}

							var width3 = width - width1 - width2;

							DrawRightLine(pen, width3, start, end, canvas);

							// The inner line moves left, further inside the right edge, by the
							// outer line plus the gap.
							start.X -= width3 + width2;
							end.X = start.X;
							if (draw45Cap)
							{
								if (start.Y < end.Y)
								{
									start.Y += width3 + width2;
									end.Y -= width3 + width2;
								}
								else
								{
									start.Y -= width3 + width2;
									end.Y += width3 + width2;
								}
							}

							DrawRightLine(pen, width1, start, end, canvas);
						}

						break;

					// Groove on the right side: plain color outside, 75 percent darker inside.
					case BorderStyle.Groove:
						pen.Color = color;

						if (width == 1)
						{
							DrawRightLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawRightLine(pen, width1, start, end, canvas, draw45Cap);
							var offset = width1;

							if (draw45Cap)
							{
								if (start.Y < end.Y)
								{
									start.Y += width1;
									end.Y -= width1;
								}
								else
								{
									start.Y -= width1;
									end.Y += width1;
								}
							}

							var color1 = DarkenColor(0.75, color);
							pen.Color = color1;
							start.X -= offset;
							end.X -= offset;
							DrawRightLine(pen, width - width1, start, end, canvas, draw45Cap);
						}

						break;

					// Ridge on the right side: 50 percent darker outside, 25 percent darker
					// inside.
					case BorderStyle.Ridge:
						pen.Color = DarkenColor(0.5, color);

						if (width == 1)
						{
							DrawRightLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawRightLine(pen, width1, start, end, canvas, draw45Cap);
							var offset = width1;

							if (draw45Cap)
							{
								if (start.Y < end.Y)
								{
									start.Y += width1;
									end.Y -= width1;
								}
								else
								{
									start.Y -= width1;
									end.Y += width1;
								}
							}

							pen.Color = DarkenColor(0.25, color);
							start.X -= offset;
							end.X -= offset;
							DrawRightLine(pen, width - width1, start, end, canvas, draw45Cap);
						}

						break;

					// Inset on the right side: plain color outside, 25 percent darker inside.
					case BorderStyle.Inset:
						pen.Color = color;

						if (width == 1)
						{
							DrawRightLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawRightLine(pen, width1, start, end, canvas, draw45Cap);
							var offset = width1;

							if (draw45Cap)
							{
								if (start.Y < end.Y)
								{
									start.Y += width1;
									end.Y -= width1;
								}
								else
								{
									start.Y -= width1;
									end.Y += width1;
								}
							}

							pen.Color = DarkenColor(0.25, color);
							start.X -= offset;
							end.X -= offset;
							DrawRightLine(pen, width - width1, start, end, canvas, draw45Cap);
						}

						break;

					// Outset on the right side: 50 percent darker outside, 75 percent darker
					// inside.
					case BorderStyle.Outset:
						pen.Color = DarkenColor(0.5, color);

						if (width == 1)
						{
							DrawRightLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawRightLine(pen, width1, start, end, canvas, draw45Cap);
							var offset = width1;

							if (draw45Cap)
							{
								if (start.Y < end.Y)
								{
									start.Y += width1;
									end.Y -= width1;
								}
								else
								{
									start.Y -= width1;
									end.Y += width1;
								}
							}

							pen.Color = DarkenColor(0.75, color);
							start.X -= offset;
							end.X -= offset;
							DrawRightLine(pen, width - width1, start, end, canvas, draw45Cap);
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

		/// <summary>
		/// Drawing right line.
		/// </summary>
		/// <param name="pen">Drawing pen.</param>
		/// <param name="width">Border width.</param>
		/// <param name="start">Start point.</param>
		/// <param name="end">End point.</param>
		/// <param name="canvas">Drawing device.</param>
		private static void DrawRightLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas)
		{
			// A right line with no 45-degree caps.
			DrawRightLine(pen, width, start, end, canvas, false);
		}

		/// <summary>
		/// Drawing right line.
		/// </summary>
		/// <param name="pen">Drawing pen.</param>
		/// <param name="width">Border width.</param>
		/// <param name="start">Start point.</param>
		/// <param name="end">End point.</param>
		/// <param name="canvas">Drawing device.</param>
		/// <param name="draw45cap">Draw 45 cap.</param>
		private static void DrawRightLine(
			PenEx pen,
			float width,
			PointF start,
			PointF end,
			IDrawingCanvas canvas,
			bool draw45cap)
		{
			// With caps, start moves down and end moves up by width, as for the left line.
			if (draw45cap)
			{
				start.Y += width;
				end.Y -= width;
			}

			pen.Width = width;
			// Moving left by half the width puts the band between start.X - width and start.X, so
			// the given points are the right edge.
			start.X -= width / 2;
			end.X = start.X;
			canvas.DrawLine(pen, start, end);

			if (draw45cap)
			{
				// Draw botton 45 cap.
				start.X += width / 2;
				end.X = start.X;
				// The cap triangles extend left of the edge: (x, y - width), (x, y), (x - width,
				// y) at the shortened start and its mirror below end.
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
					canvas.FillPolygon(brush, points);

					points[0].X = end.X;
					points[0].Y = end.Y;
					points[1].X = end.X;
					points[1].Y = end.Y + width;
					points[2].X = end.X - width;
					points[2].Y = end.Y;
					points[3] = points[0];
					canvas.FillPolygon(brush, points);
				}
			}
		}

		/// <summary>
		/// Drawing bottom border of box.
		/// </summary>
		/// <param name="start">Start point of border.</param>
		/// <param name="end">End point of border.</param>
		/// <param name="width">Border width.</param>
		/// <param name="color">Border color.</param>
		/// <param name="borderStyle">Border style.</param>
		/// <param name="canvas">Drawing device.</param>
		/// <param name="draw45Cap">Draw 45 cap.</param>
		internal static void DrawBottomBorder(
			PointF start,
			PointF end,
			float width,
			Color color,
			BorderStyle borderStyle,
			IDrawingCanvas canvas,
			bool draw45Cap)
		{
			// Mirrors DrawTopBorder for the lower edge: bands grow upward from start.Y, so the
			// inner band is reached by subtracting from Y, and the two-tone shades run in the same
			// order as on the right side.
			using (var pen = canvas.CreatePen(color))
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
							var width1 = (int)(width * 0.3 + 0.5);
							if (width1 < 1)
							{
								width1 = 1;
							}

							var width2 = (int)(width * 0.3 + 0.5);
							if (width2 < 1)
							{
								width2 = 1;
							}

							var width3 = width - width1 - width2;

							DrawBottomLine(pen, width3, start, end, canvas);

							// The inner line moves up by the outer line plus the gap.
							start.Y -= width3 + width2;
							end.Y = start.Y;
							if (draw45Cap)
							{
								if (start.X < end.X)
								{
									start.X += width3 + width2;
									end.X -= width3 + width2;
								}
								else
								{
									start.X -= width3 + width2;
									end.X += width3 + width2;
								}
							}

							DrawBottomLine(pen, width1, start, end, canvas);
						}

						break;

					// Groove on the bottom side: plain color outside, 75 percent darker inside.
					case BorderStyle.Groove:
						pen.Color = color;

						if (width == 1)
						{
							DrawBottomLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawBottomLine(pen, width1, start, end, canvas, draw45Cap);
							var offsetY = width1;

							if (draw45Cap)
							{
								if (start.X < end.X)
								{
									start.X += width1;
									end.X -= width1;
								}
								else
								{
									start.X -= width1;
									end.X += width1;
								}
							}

							var color1 = DarkenColor(0.75, color);
							pen.Color = color1;
							start.Y -= offsetY;
							end.Y -= offsetY;
							DrawBottomLine(pen, width - width1, start, end, canvas, draw45Cap);
						}

						break;

					// Ridge on the bottom side: 50 percent darker outside, 25 percent darker
					// inside.
					case BorderStyle.Ridge:
						pen.Color = DarkenColor(0.5, color);

						if (width == 1)
						{
							DrawBottomLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawBottomLine(pen, width1, start, end, canvas, draw45Cap);
							var offset = width1;

							if (draw45Cap)
							{
								if (start.X < end.X)
								{
									start.X += width1;
									end.X -= width1;
								}
								else
								{
									start.X -= width1;
									end.X += width1;
								}
							}

							pen.Color = DarkenColor(0.25, color);
							start.Y -= offset;
							end.Y -= offset;
							DrawBottomLine(pen, width - width1, start, end, canvas, draw45Cap);
						}

						break;

					// Inset on the bottom side: plain color outside, 25 percent darker inside.
					case BorderStyle.Inset:
						pen.Color = color;

						if (width == 1)
						{
							DrawBottomLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawBottomLine(pen, width1, start, end, canvas, draw45Cap);
							var offset = width1;

							if (draw45Cap)
							{
								if (start.X < end.X)
								{
									start.X += width1;
									end.X -= width1;
								}
								else
								{
									start.X -= width1;
									end.X += width1;
								}
							}

							pen.Color = DarkenColor(0.25, color);
							start.Y -= offset;
							end.Y -= offset;
							DrawBottomLine(pen, width - width1, start, end, canvas, draw45Cap);
						}

						break;

					// Outset on the bottom side: 50 percent darker outside, 75 percent darker
					// inside.
					case BorderStyle.Outset:
						pen.Color = DarkenColor(0.5, color);

						if (width == 1)
						{
							DrawBottomLine(pen, 1, start, end, canvas);
						}
						else
						{
							var width1 = width / 2f;
							DrawBottomLine(pen, width1, start, end, canvas, draw45Cap);
							var offset = width1;

							if (draw45Cap)
							{
								if (start.X < end.X)
								{
									start.X += width1;
									end.X -= width1;
								}
								else
								{
									start.X -= width1;
									end.X += width1;
								}
							}

							pen.Color = DarkenColor(0.75, color);
							start.Y -= offset;
							end.Y -= offset;
							DrawBottomLine(pen, width - width1, start, end, canvas, draw45Cap);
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

		/// <summary>
		/// Drawing bottom line.
		/// </summary>
		/// <param name="pen">Drawing pen.</param>
		/// <param name="width">Border width.</param>
		/// <param name="start">Start point.</param>
		/// <param name="end">End point.</param>
		/// <param name="canvas">Drawing device.</param>
		private static void DrawBottomLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas)
		{
			// A bottom line with no 45-degree caps.
			DrawBottomLine(pen, width, start, end, canvas, false);
		}

		/// <summary>
		/// Drawing bottom line.
		/// </summary>
		/// <param name="pen">Drawing pen.</param>
		/// <param name="width">Border width.</param>
		/// <param name="start">Start point.</param>
		/// <param name="end">End point.</param>
		/// <param name="canvas">Drawing device.</param>
		/// <param name="draw45cap">Draw 45 cap.</param>
		private static void DrawBottomLine(
			PenEx pen,
			float width,
			PointF start,
			PointF end,
			IDrawingCanvas canvas,
			bool draw45cap)
		{
			// With caps, start moves right and end moves left by width, as for the top line.
			if (draw45cap)
			{
				start.X += width;
				end.X -= width;
			}

			pen.Width = width;
			// Moving up by half the width places the band between start.Y - width and start.Y,
			// above the given edge.
			start.Y -= width / 2;
			end.Y = start.Y;
			canvas.DrawLine(pen, start, end);

			if (draw45cap)
			{
				// Draw left 45 cap.
				start.Y += width / 2;
				end.Y = start.Y;
				// Triangles rise from the edge: (x - width, y), (x, y), (x, y - width) at the
				// start and (x, y), (x + width, y), (x, y - width) at the end.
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
					canvas.FillPolygon(brush, points);

					points[0].X = end.X;
					points[0].Y = end.Y;
					points[1].X = end.X + width;
					points[1].Y = end.Y;
					points[2].X = end.X;
					points[2].Y = end.Y - width;
					points[3] = points[0];
					canvas.FillPolygon(brush, points);
				}
			}
		}

		#endregion

		#region Colors

		/// <summary>
		/// Make darken color with specified factor.
		/// </summary>
		/// <param name="factor">Darken factor 0-1, if = 0 then no darken.</param>
		/// <param name="color">Source color.</param>
		/// <returns>Darken color.</returns>
		internal static Color DarkenColor(double factor, Color color)
		{
			// Each channel loses (int)(channel * factor), truncated, and is clamped at 0; the
			// input's alpha is not carried over, since Color.FromArgb(r, g, b) returns an opaque
			// color. For factor 0.75 and (200, 100, 40), 150, 75 and 30 are removed, giving (50,
			// 25, 10); factor 0 keeps the RGB and any factor of 1 or more gives black.
			int r = color.R;
			int g = color.G;
			int b = color.B;

			// Calculate darken values.
			var rd = (int)(r * factor);
			var gd = (int)(g * factor);
			var bd = (int)(b * factor);

			// Distribute rRGB to GB if R = 0.
			if ((r == 0) && (rd > 0))
			{
				gd += rd;
				bd += rd;
			}

			// Distribute rRGB to RB if G = 0.
			if ((g == 0) && (gd > 0))
			{
				rd += gd;
				bd += gd;
			}

			// Distribute rRGB to RG if B = 0.
			if ((b == 0) && (bd > 0))
			{
				rd += bd;
				gd += bd;
			}

			// Darken color.
			r -= rd;
			if (r < 0)
				r = 0;

			g -= gd;
			if (g < 0)
				g = 0;

			b -= bd;
			if (b < 0)
				b = 0;

			return Color.FromArgb(r, g, b);
		}

		/// <summary>
		/// Make lighten color with specified factor.
		/// </summary>
		/// <param name="factor">Lighten factor 0-1, if = 0 then no lighten.</param>
		/// <param name="color">Source color.</param>
		/// <returns>Lighten color.</returns>
		private static Color LightenColor(double factor, Color color)
		{
			// Each channel gains (int)(channel * factor) and is clamped at 255; a channel already
			// at 255 passes its gain on to the other two. For factor 0.5 and (255, 0, 0), rd = 127
			// is added to green and blue, giving (255, 127, 127). The checks use the original
			// channel values but the gains as already raised, and the result is opaque.
			int r = color.R;
			int g = color.G;
			int b = color.B;

			// Calculate lighten values
			var rd = (int)(r * factor);
			var gd = (int)(g * factor);
			var bd = (int)(b * factor);

			// Distribute rRGB to GB if R = 255.
			if ((r == 255) && (rd > 0))
			{
				gd += rd;
				bd += rd;
			}

			// Distribute rRGB to RB if G = 255.
			if ((g == 255) && (gd > 0))
			{
				rd += gd;
				bd += gd;
			}

			// Distribute rRGB to RG if B = 255.
			if ((b == 255) && (bd > 0))
			{
				rd += bd;
				gd += bd;
			}

			// Lighten color.
			r += rd;
			if (r > 255)
				r = 255;

			g += gd;
			if (g > 255)
				g = 255;

			b += bd;
			if (b > 255)
				b = 255;

			return Color.FromArgb(r, g, b);
		}

		#endregion

		#region Layout Boxes Methods

		/// <summary>
		/// True only when LayoutStatus is All; no position or child state is consulted.
		/// </summary>
		internal static bool IsLastBoxInRange(BoxStatus boxStatus)
		{
			return boxStatus.LayoutStatus == BoxLayoutStatus.All;
		}

		/// <summary>
		/// Complete and None never count as first. For a paged box with sorted children, when the
		/// status has children, the answer comes recursively from the first child and
		/// ChildStates[0], which must then exist.
		/// </summary>
		internal static bool IsFirstBoxInRange(Box box, BoxStatus boxStatus)
		{
			if (boxStatus.LayoutStatus == BoxLayoutStatus.Complete || boxStatus.LayoutStatus == BoxLayoutStatus.None)
				return false;

			if (box is IPaged && ((IPaged)box).SortedChildren.Count > 0 && boxStatus.HasChildren)
				return IsFirstBoxInRange(((IPaged)box).SortedChildren[0], boxStatus.ChildStates[0]);

			// Otherwise the box counts as first when its range starts at position 0 or the status
			// is All.
			return boxStatus.StartPosition == 0 || boxStatus.LayoutStatus == BoxLayoutStatus.All;
		}

		/// <summary>
		/// Scans the sorted children from the first. i counts children and j counts child states,
		/// and j advances only past paged children that have children of their own, so states line
		/// up with those children alone. The first such child whose state is neither Complete nor
		/// None is searched recursively. If nothing matches, the block itself is returned, or null
		/// when it is not a Box.
		/// </summary>
		internal static Box FirstBoxHandled(IPaged block, BoxStatus boxStatus)
		{
			var j = 0;
			for (var i = 0; i < block.SortedChildren.Count; i++)
			{
				// A paged child with children is paired with a state only while states remain and
				// HasChildren is true; otherwise it is tested by position like any other child.
				if (block.SortedChildren[i] is IPaged child && child.SortedChildren.Count > 0 && boxStatus.HasChildren && boxStatus.ChildStates.Count > j)
				{
					var childState = boxStatus.ChildStates[j];
					// The continue also skips the position test, so a child passed over here is
					// never returned itself.
					if (childState.LayoutStatus == BoxLayoutStatus.Complete || childState.LayoutStatus == BoxLayoutStatus.None)
					{
						j += 1;
						continue;
					}

					return FirstBoxHandled(child, childState);
				}

				// With StartPosition 2 and EndPosition 4 over plain children, child 2 is returned;
				// with LayoutStatus All the end bound is ignored.
				if (i >= boxStatus.StartPosition && (i <= boxStatus.EndPosition || boxStatus.LayoutStatus == BoxLayoutStatus.All))
					return block.SortedChildren[i];
			}

			return block as Box;
		}

		/// <summary>
		/// Runs the FirstBoxHandled search backward, so the last paged child with children pairs
		/// with the last state. ChildStates.Count is read before the loop, so ChildStates must not
		/// be null even when HasChildren is false.
		/// </summary>
		internal static Box LastBoxHandled(IPaged block, BoxStatus boxStatus)
		{
			var j = boxStatus.ChildStates.Count - 1;
			for (var i = block.SortedChildren.Count - 1; i >= 0; i--)
			{
				// j >= 0 stops the state index once every state has been used; remaining paged
				// children then fall through to the position test.
				if (block.SortedChildren[i] is IPaged child && child.SortedChildren.Count > 0 && boxStatus.HasChildren && j >= 0 && boxStatus.ChildStates.Count > j)
				{
					var childState = boxStatus.ChildStates[j];
					if (childState.LayoutStatus == BoxLayoutStatus.Complete || childState.LayoutStatus == BoxLayoutStatus.None)
					{
						j -= 1;
						continue;
					}

					return LastBoxHandled(child, childState);
				}

				// Going backward, the match is the highest index in range: child 4 for
				// StartPosition 2 and EndPosition 4 among ten children, or child 9 when the status
				// is All.
				if (i >= boxStatus.StartPosition && (i <= boxStatus.EndPosition || boxStatus.LayoutStatus == BoxLayoutStatus.All))
					return block.SortedChildren[i];
			}

			// Reached when no child matched; as yields null if the block is not a Box.
			return block as Box;
		}

#endregion

		/// <summary>
		/// Loads an image from an embedded URI or an image service.
		/// </summary>
		public static ImageInfo GetImage(IImageLocatorService imageService, string src)
		{
			// Any exception from decoding or from the image service is swallowed and the method
			// returns null, so a failed load looks the same to callers as a missing image.
			try
			{
				// Only sources longer than 13 characters that begin with "data:" in any letter
				// case are decoded inline; every other source goes to the image service.
				if (src is not null &&
					src.Length > 13 &&
					src.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
				{
					// The payload is everything after the ";base64," marker, found
					// case-insensitively; invalid Base64 makes Convert.FromBase64String throw a
					// FormatException, which the catch turns into null.
					var data = src.Substring(src.IndexOf(";base64,", StringComparison.OrdinalIgnoreCase) + 8);
					var bytes = Convert.FromBase64String(data);
					// The MIME type is obtained from the decoded bytes, not from the media type
					// written in the URI. The new MemoryStream is handed to the returned ImageInfo
					// and not disposed here.
					return new ImageInfo(new MemoryStream(bytes), ImageHelper.GetMimeType(bytes));
				}

				// Without a service, a source that is not a data URI yields null.
				if (imageService is not null)
				{
					// The first attempt treats src as an external reference exactly as given; a
					// result counts only if it carries a stream.
					var imageData = imageService.GetImageData(new MemoryImage(){Value = src, Source = ImageSource.External}, false);
					if (imageData?.Stream is not null)
					{
						return imageData;
					}

					// The second attempt looks src up as an embedded image by its file name
					// without directory or extension, so "images/logo.png" becomes "logo".
					imageData = imageService.GetImageData(new MemoryImage(){Value = Path.GetFileNameWithoutExtension(src), Source = ImageSource.Embedded}, false);
					if (imageData?.Stream is not null)
					{
						return imageData;
					}
				}
			}
			catch (Exception)
			{
				// ignored.
			}

			// Reached when neither path produced an image with a stream or an exception was
			// caught.
			return null;
		}
	}
}
