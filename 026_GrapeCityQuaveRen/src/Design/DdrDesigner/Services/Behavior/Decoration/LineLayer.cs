/*
 * Draws a straight rubber-band line between two points and invalidates the line's bounding box. If
 * Shift is held when the item is built, the line is locked to horizontal or vertical, whichever is
 * closer to the drag direction.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration;
using Defaults = GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration.Defaults;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.Decoration
{
	internal sealed class LineLayer : IDecorationItem
	{
		private readonly Point _start, _end;

		public LineLayer(Point start, Point end)
		{
			if (BehaviorService.IsShiftPressed)
			{
				int horzDelta = Math.Abs(end.X - start.X);
				int vertDelta = Math.Abs(end.Y - start.Y);
				// Example: start (0,0) and end (10,4) give deltas 10 and 4, so end becomes (10,0).
				// When the deltas are equal, the line becomes vertical.
				if (horzDelta > vertDelta)
					end.Y = start.Y;
				else
					end.X = start.X;
			}
			this._start = start;
			this._end = end;
		}

		public void PaintImpl(Graphics graphics)
		{
			Pen pen = Defaults.RubberPen;
			graphics.DrawLine(pen, _start, _end);
		}

		public void UpdateScreenArea(IInvalidAreaContainer path)
		{
			Point location = new Point(
				Math.Min(_start.X, _end.X),
				Math.Min(_start.Y, _end.Y)
				);
			// The +1 counts both endpoints: a horizontal line from x=2 to x=5 needs width 4 and
			// height 1.
			Rectangle rectangle = new Rectangle(
				location,
				new Size(
						Math.Abs(_start.X - _end.X) + 1,
						Math.Abs(_start.Y - _end.Y) + 1
				)
			);
			path.AddRectangle(rectangle);
		}
	}
}
