/*
 * Represents one snap line as a fixed segment between two points. PaintImpl draws the segment with
 * a pen chosen by the line type, and UpdateScreenArea reports the rectangle that covers the
 * segment so that area can be invalidated.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using Defaults = GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration.Defaults;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SnapLines
{
	internal sealed class SnapLine : IDecorationItem
	{
		private readonly Point _start;
		private readonly Point _end;
		private readonly SnapLineType _type;
		private readonly Color _bgColor;

		public SnapLine(SnapLineType type, Point start, Point end, Color bgColor)
		{
			_type = type;
			_start = start;
			_end = end;
			_bgColor = bgColor;
		}

		#region IDecorationItem Members

		public void PaintImpl(Graphics graphics)
		{
			using (var pen = CreateSnapLinePen(_type, _bgColor))
			{
				graphics.DrawLine(pen, _start, _end);
			}
		}

		public void UpdateScreenArea(IInvalidAreaContainer area)
		{
			var startPoint = _start;
			// x and y are start minus end. A positive value means the start lies right of or below
			// the end, so startPoint is moved back to become the top-left corner. For example,
			// start (10,5) and end (4,5) give x=6, startPoint (4,5), and rect (4,5,6,0).
			var x = _start.X - _end.X;
			var y = _start.Y - _end.Y;
			if (x > 0)
			{
				startPoint.X -= x;
			}
			if (y > 0)
			{
				startPoint.Y -= y;
			}
			var rect = new Rectangle(startPoint, new Size(Math.Abs(x), Math.Abs(y)));
			// Grows the rectangle by one pixel on each side, so a horizontal or vertical line
			// still gets a nonzero area. The earlier example becomes (3,4,8,2).
			rect.Inflate(1, 1);
			area.AddRectangle(rect);
		}

		#endregion

		private static Pen CreateSnapLinePen(SnapLineType type, Color bgColor)
		{
			// Control lines use the decoration color at width 2; any other type uses a color
			// derived from the background at the default width.
			return type == SnapLineType.Control ? new Pen(GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration.Defaults.DecorationColor, 2) : new Pen(Defaults.GetBoundsSnapLineColor(bgColor));
		}

		public override string ToString()
		{
			return string.Format("[start:{0} end:{1}]", _start, _end);
		}
	}
}
