/*
 * Handles dragging of a Line control stored as endpoints X1,Y1 and X2,Y2. Bounds is the box
 * enclosing the endpoints, found by calling AdjustNewBounds with HitNull and an empty delta.
 * UpdateBounds writes each coordinate separately through UpdateProperty, and GetMovingPoint picks
 * the endpoint the drag follows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

#nullable disable

namespace GrapeCity.QuaveRen.Design.ArDesigner.ControlItems
{
	internal class LineControlItem : ArControlItem, ILineControlItem
	{
		public LineControlItem(ISectionItem sectionItem, Line lineControl)
			: base(sectionItem, lineControl)
		{
		}

		/// <summary>
		/// Hides the base ReportItem with a Line-typed view of the same control.
		/// </summary>
		private new Line ReportItem => (Line)base.ReportItem;

		public PointF StartPoint => new PointF(this.ReportItem.X1, this.ReportItem.Y1);

		public PointF EndPoint => new PointF(this.ReportItem.X2, this.ReportItem.Y2);

		public override RectangleF Bounds => this.AdjustNewBounds(HitTestPoints.HitNull, SizeF.Empty);

		/// <summary>
		/// Shifts the affected endpoints, then encloses them, so a line drawn in any direction
		/// yields a positive size; e.g. start (30,10), end (10,40) with HitPointEnd and delta (5,5)
		/// give X 15, Y 10, width 15, height 35.
		/// </summary>
		public override RectangleF AdjustNewBounds(HitTestPoints hitTestPoints, SizeF delta)
		{
			var start = this.StartPoint;
			var end = this.EndPoint;

			switch (hitTestPoints)
			{
				case HitTestPoints.HitMove:
					start += delta;
					end += delta;
					break;
				case HitTestPoints.HitPointStart:
					start += delta;
					break;
				case HitTestPoints.HitPointEnd:
					end += delta;
					break;
			}

			return new RectangleF
			{
				X = Math.Min(start.X, end.X),
				Y = Math.Min(start.Y, end.Y),
				Width = Math.Abs(end.X - start.X),
				Height = Math.Abs(end.Y - start.Y)
			};
		}

		/// <summary>
		/// Each lambda adds the delta to the line's current coordinate; top and bottom handles are
		/// not handled here and change nothing.
		/// </summary>
		public override void UpdateBounds(HitTestPoints hitTestPoints, SizeF delta)
		{
			var line = this.ReportItem;
			switch (hitTestPoints)
			{
				case HitTestPoints.HitMove:
					this.UpdateProperty<float>(line, nameof(line.X1), b => line.X1 + delta.Width);
					this.UpdateProperty<float>(line, nameof(line.X2), b => line.X2 + delta.Width);
					this.UpdateProperty<float>(line, nameof(line.Y1), b => line.Y1 + delta.Height);
					this.UpdateProperty<float>(line, nameof(line.Y2), b => line.Y2 + delta.Height);
					break;
				case HitTestPoints.HitPointStart:
					this.UpdateProperty<float>(line, nameof(line.X1), b => line.X1 + delta.Width);
					this.UpdateProperty<float>(line, nameof(line.Y1), b => line.Y1 + delta.Height);
					break;
				case HitTestPoints.HitPointEnd:
					this.UpdateProperty<float>(line, nameof(line.X2), b => line.X2 + delta.Width);
					this.UpdateProperty<float>(line, nameof(line.Y2), b => line.Y2 + delta.Height);
					break;
			}
		}

		/// <summary>
		/// Top and move handles follow the start point, bottom and end handles the end point; any
		/// other value throws.
		/// </summary>
		public override PointF GetMovingPoint(HitTestPoints hitTestPoints)
		{
			switch (hitTestPoints)
			{
				case HitTestPoints.HitTop:
				case HitTestPoints.HitMove:
				case HitTestPoints.HitPointStart:
					return this.StartPoint;

				case HitTestPoints.HitBottom:
				case HitTestPoints.HitPointEnd:
					return this.EndPoint;

				default:
					throw new InvalidEnumArgumentException(nameof(hitTestPoints));
			}
		}
	}
}
