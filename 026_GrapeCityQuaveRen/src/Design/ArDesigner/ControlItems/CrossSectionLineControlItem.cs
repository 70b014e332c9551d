/*
 * Handles dragging of a cross-section line, which runs from Start in one section surface to End in
 * another. Only whole moves and the two end points are handled, with the top handle acting as the
 * start point and the bottom handle as the end point. UpdateBounds writes new Start and End
 * values, and AdjustNewBounds previews a zero-width rectangle at the current left edge.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

#nullable disable

namespace GrapeCity.QuaveRen.Design.ArDesigner.ControlItems
{
	internal class CrossSectionLineControlItem : CrossSectionControlItem
	{
		public CrossSectionLineControlItem(DesignSurfaceView designSurfaceView, ISectionItem sectionItem,
			CrossSectionControl crossSectionControl)
			: base(designSurfaceView, sectionItem, crossSectionControl)
		{
		}

		public override void UpdateBounds(HitTestPoints hitTestPoints, SizeF delta)
		{
			// Ensure start and end points never go below the Designer Surface boundary
			var newStart = new PointF(Math.Max(this.Control.Start.X + delta.Width, 0), Math.Max(this.Control.Start.Y + delta.Height, 0));
			// Both new points are computed whatever the handle, each coordinate clamped at zero,
			// e.g. Start (10,5) with delta (0,-8) becomes (10,0).
			var newEnd = new PointF(Math.Max(this.Control.End.X + delta.Width, 0), Math.Max(this.Control.End.Y + delta.Height, 0));

			// Point handles also move horizontally by delta.Width; handles not listed, such as
			// HitLeft, change nothing.
			switch (hitTestPoints)
			{
				case HitTestPoints.HitMove:
					this.UpdateProperty<PointF>(this.Control, "Start", b => newStart);
					this.UpdateProperty<PointF>(this.Control, "End", b => newEnd);
					break;
				case HitTestPoints.HitTop:
					goto case HitTestPoints.HitPointStart;
				case HitTestPoints.HitPointStart:
					this.UpdateProperty<PointF>(this.Control, "Start", b => newStart);
					break;
				case HitTestPoints.HitBottom:
					goto case HitTestPoints.HitPointEnd;
				case HitTestPoints.HitPointEnd:
					this.UpdateProperty<PointF>(this.Control, "End", b => newEnd);
					break;
			}
		}

		public override RectangleF EffectiveBoundsWithinSection
		{
			get
			{
				// A zero-width rectangle at Start.X, placed at Start in the starting surface, at
				// End in the ending surface, and at Y 0 elsewhere.
				var effectiveBounds = RectangleF.FromLTRB(this.Control.Start.X, 0, this.Control.Start.X, 0);

				if (this.CurrentSurface == this.StartingSurface)
				{
					effectiveBounds.Location = this.Control.Start;
				}
				else if (this.CurrentSurface == this.EndingSurface)
				{
					effectiveBounds.Location = this.Control.End;
				}

				return effectiveBounds;
			}
		}

		/// <summary>
		/// Only a move uses delta.Width; e.g. left 12, top 0, bottom 40 with HitPointEnd and delta
		/// (3,6) give a zero-width rectangle at X 12 from Y 0 to 46.
		/// </summary>
		public override RectangleF AdjustNewBounds(HitTestPoints hitTestPoints, SizeF delta)
		{
			var bounds = this.Bounds;
			var left = bounds.Left;
			var top = bounds.Top;
			var bottom = bounds.Bottom;

			switch (hitTestPoints)
			{
				case HitTestPoints.HitMove:
					left = left + delta.Width;
					top = top + delta.Height;
					bottom = bottom + delta.Height;
					break;
				case HitTestPoints.HitTop:
					goto case HitTestPoints.HitPointStart;
				case HitTestPoints.HitPointStart:
					top = top + delta.Height;
					break;
				case HitTestPoints.HitBottom:
					goto case HitTestPoints.HitPointEnd;
				case HitTestPoints.HitPointEnd:
					bottom = bottom + delta.Height;
					break;
			}

			return RectangleF.FromLTRB(left, top, left, bottom);
		}

		/// <summary>
		/// Top and move handles follow Start, bottom and end handles follow End, and any other
		/// value throws.
		/// </summary>
		public override PointF GetMovingPoint(HitTestPoints hitTestPoints)
		{
			switch (hitTestPoints)
			{
				case HitTestPoints.HitTop:
				case HitTestPoints.HitMove:
				case HitTestPoints.HitPointStart:
					return this.Start;

				case HitTestPoints.HitBottom:
				case HitTestPoints.HitPointEnd:
					return this.End;

				default:
					throw new InvalidEnumArgumentException(nameof(hitTestPoints));
			}
		}
	}
}
