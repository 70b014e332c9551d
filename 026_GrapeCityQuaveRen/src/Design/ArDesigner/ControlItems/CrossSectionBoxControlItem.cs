/*
 * Handles dragging of a cross-section box, whose geometry is stored as Start and End points rather
 * than a rectangle. UpdateBounds moves the edges of the box spanned by those points and writes
 * them back as Start and End. EffectiveBoundsWithinSection and GetMovingPoint depend on which
 * section surface the item is viewed in, as the base class resolves it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

#nullable disable

namespace GrapeCity.QuaveRen.Design.ArDesigner.ControlItems
{
	internal sealed class CrossSectionBoxControlItem : CrossSectionControlItem
	{
		public CrossSectionBoxControlItem(DesignSurfaceView designSurfaceView, ISectionItem sectionItem, CrossSectionControl crossSectionControl)
			: base(designSurfaceView, sectionItem, crossSectionControl)
		{
		}

		/// <summary>
		/// X is put in min/max order so a box drawn right to left still moves its visible left edge
		/// on HitLeft, while Y comes straight from Start and End; e.g. Start (50,10), End (20,80)
		/// with HitLeft and delta (-5,0) store Start (15,10) and End (50,80), swapping the X values
		/// into order.
		/// </summary>
		public override void UpdateBounds(HitTestPoints hitTestPoints, SizeF delta)
		{
			var minX = Math.Min(this.Control.Start.X, this.Control.End.X);
			var maxX = Math.Max(this.Control.Start.X, this.Control.End.X);
			var minY = this.Control.Start.Y;
			var maxY = this.Control.End.Y;

			switch (hitTestPoints)
			{
				case HitTestPoints.HitMove:
					minX = minX + delta.Width;
					maxX = maxX + delta.Width;
					minY = minY + delta.Height;
					maxY = maxY + delta.Height;
					break;
				case HitTestPoints.HitBottom:
					maxY = maxY + delta.Height;
					break;
				case HitTestPoints.HitLeft:
					minX = minX + delta.Width;
					break;
				case HitTestPoints.HitLowerLeft:
					maxY = maxY + delta.Height;
					minX = minX + delta.Width;
					break;
				case HitTestPoints.HitLowerRight:
					maxY = maxY + delta.Height;
					maxX = maxX + delta.Width;
					break;
				case HitTestPoints.HitRight:
					maxX = maxX + delta.Width;
					break;
				case HitTestPoints.HitTop:
					minY = minY + delta.Height;
					break;
				case HitTestPoints.HitUpperLeft:
					minX = minX + delta.Width;
					minY = minY + delta.Height;
					break;
				case HitTestPoints.HitUpperRight:
					maxX = maxX + delta.Width;
					minY = minY + delta.Height;
					break;
			}

			// Each coordinate is clamped at zero so the box cannot be dragged past the surface
			// origin.
			var start = new PointF(Math.Max(minX, 0f), Math.Max(minY, 0f));
			var end = new PointF(Math.Max(maxX, 0f), Math.Max(maxY, 0f));

			this.UpdateProperty<PointF>(this.Control, "Start", b => start);
			this.UpdateProperty<PointF>(this.Control, "End", b => end);
		}

		public override RectangleF EffectiveBoundsWithinSection
		{
			get
			{
				// A zero-height rectangle from Start.X to End.X; in the starting surface it sits
				// at Start, in the ending surface at End.Y, and in any other surface it stays at Y
				// 0.
				var effectiveBounds = RectangleF.FromLTRB(this.Control.Start.X, 0, this.Control.End.X, 0);

				if (this.CurrentSurface == this.StartingSurface)
				{
					effectiveBounds.Location = this.Control.Start;
				}
				else if (this.CurrentSurface == this.EndingSurface)
				{
					effectiveBounds.Location = new PointF(effectiveBounds.Left, this.Control.End.Y);
				}

				return effectiveBounds;
			}
		}

		/// <summary>
		/// Begins at Start and takes End's X or Y for right or bottom handles, or all of End for
		/// HitLowerRight; unlisted values throw.
		/// </summary>
		public override PointF GetMovingPoint(HitTestPoints hitTestPoints)
		{
			var point = this.Start;
			switch (hitTestPoints)
			{
				case HitTestPoints.HitRight:
				case HitTestPoints.HitUpperRight:
					point.X = this.End.X;
					goto case HitTestPoints.HitLeft;
				case HitTestPoints.HitBottom:
				case HitTestPoints.HitLowerLeft:
					point.Y = this.End.Y;
					goto case HitTestPoints.HitLeft;
				case HitTestPoints.HitLowerRight:
					point = this.End;
					goto case HitTestPoints.HitLeft;
				default:
					throw new InvalidEnumArgumentException(nameof(hitTestPoints));
				case HitTestPoints.HitLeft:
				case HitTestPoints.HitTop:
				case HitTestPoints.HitUpperLeft:
				case HitTestPoints.HitMove:
					return point;
			}
		}
	}
}
