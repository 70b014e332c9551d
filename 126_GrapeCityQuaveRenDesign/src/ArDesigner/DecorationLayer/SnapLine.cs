/*
 * Draws one snap-line segment between two fixed points as a decoration and reports the rectangle
 * it covers for invalidation. The pen depends on the line type. For types other than Control,
 * Baseline and SizeBorder, the color comes from the back color of the section surface around the
 * start point.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
	internal sealed class SnapLine : DecorationItem
	{
		private readonly Point _start;
		private readonly Point _end;
		private readonly SnapLineType _type;
		private readonly DesignSurfaceView _designSurfaceView;

		public SnapLine(SnapLineType type, Point start, Point end, DesignSurfaceView designSurfaceView)
		{
			_type = type;
			_start = start;
			_end = end;
			_designSurfaceView = designSurfaceView;
		}

		public override void PaintImpl(Graphics graphics)
		{
			// A new pen is made and disposed on every paint.
			using (var pen = CreateSnapLinePen(_type))
			{
				graphics.DrawLine(pen, _start, _end);
			}
		}

		/// <summary>
		/// The area spans start and end, with its corner at the smaller coordinate on each axis;
		/// start (10,5) and end (4,5) give location (4,5) and size 6x0.
		/// </summary>
		public override void UpdateScreenArea(IInvalidAreaContainer path)
		{
			var location = _start;
			int deltaX = _start.X - _end.X;
			int deltaY = _start.Y - _end.Y;
			if (deltaX > 0)
				location.X -= deltaX;
			if (deltaY > 0)
				location.Y -= deltaY;
			path.AddRectangle(new Rectangle(location, new Size(Math.Abs(deltaX), Math.Abs(deltaY))));
		}

		private Pen CreateSnapLinePen(SnapLineType type)
		{
			switch (type)
			{
				case SnapLineType.Control:
					return new Pen(Defaults.DecorationColor, 2.0f);
				case SnapLineType.Baseline:
					return new Pen(Defaults.BaseLineColor);
				case SnapLineType.SizeBorder:
					return new Pen(Defaults.SizeBorderColor);
				default:
					var section = LocateSection(_designSurfaceView);
					// With no section found, Color.Empty is passed on.
					return new Pen(Defaults.GetBoundsSnapLineColor(section?.Section.BackColor ?? Color.Empty));
			}
		}

		private SectionSurface LocateSection(DesignSurfaceView designSurfaceView)
		{
			if (designSurfaceView == null)
				return null;

			// Bounds are grown by 2 pixels on each side, and the first match in Items order wins.
			return designSurfaceView.Items.OfType<SectionSurface>().Select(surfaceItem => new {surfaceItem, bounds = Rectangle.Inflate(surfaceItem.Bounds, 2, 2)})
				.Where(a => a.bounds.Contains(_start)).Select(a => a.surfaceItem).FirstOrDefault();
		}
	}
}
