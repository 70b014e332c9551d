/*
 * Lets the designer treat a report line as a control item whose rectangle is derived from its two
 * endpoints rather than stored. AdjustNewBounds previews the rectangle a drag would produce
 * without touching the model, while UpdateBounds writes the same deltas into X1, Y1, X2 and Y2. A
 * move shifts both ends and a point drag shifts one end.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ControlItems
{
	internal class LineControlItem : ArControlItem, ILineControlItem
	{
		public LineControlItem(ISectionItem sectionItem, SectionReportModel.Line lineControl)
			: base(sectionItem, lineControl)
		{
		}

		private SectionReportModel.Line ReportItem
		{
			get { return (SectionReportModel.Line)base.ReportItem; }
		}

		#region ILineControlItem Members

		public PointF StartPoint
		{
			get
			{
				return new PointF(ReportItem.X1, ReportItem.Y1);
			}
		}

		public PointF EndPoint
		{
			get
			{
				return new PointF(ReportItem.X2, ReportItem.Y2);
			}
		}

		#endregion

		public override RectangleF Bounds
		{
			get
			{
				// HitNull matches no case, so the endpoints stay as they are and only their
				// bounding box is built.
				return AdjustNewBounds(HitTestPoints.HitNull, SizeF.Empty);
			}
		}


		public override RectangleF AdjustNewBounds(HitTestPoints hitTestPoints, SizeF delta)
		{
			PointF ptStart = StartPoint;
			PointF ptEnd = EndPoint;
			switch (hitTestPoints)
			{
				case HitTestPoints.HitMove:
					ptStart += delta;
					ptEnd += delta;
					break;
				case HitTestPoints.HitPointStart:
					ptStart += delta;
					break;
				case HitTestPoints.HitPointEnd:
					ptEnd += delta;
					break;
			}
			// The rectangle is normalized so either end may lie left or above the other, e.g.
			// start (3,1) and end (1,2) give X=1, Y=1, Width=2, Height=1.
			RectangleF rc = new RectangleF();
			rc.X = Math.Min(ptStart.X, ptEnd.X);
			rc.Y = Math.Min(ptStart.Y, ptEnd.Y);
			rc.Width = Math.Abs(ptEnd.X - ptStart.X);
			rc.Height = Math.Abs(ptEnd.Y - ptStart.Y);
			return rc;
		}

		public override void UpdateBounds(HitTestPoints hitTestPoints, SizeF delta)
		{
			var line = ReportItem;
			switch (hitTestPoints)
			{
				case HitTestPoints.HitMove:
					// The lambdas ignore their argument and add the delta to the line's current
					// coordinate, writing each coordinate as its own property update.
					UpdateProperty(line, "X1", x => line.X1 + delta.Width);
					UpdateProperty(line, "X2", x => line.X2 + delta.Width);
					UpdateProperty(line, "Y1", x => line.Y1 + delta.Height);
					UpdateProperty(line, "Y2", x => line.Y2 + delta.Height);
					break;
				case HitTestPoints.HitPointStart:
					UpdateProperty(line, "X1", x => line.X1 + delta.Width);
					UpdateProperty(line, "Y1", x => line.Y1 + delta.Height);
					break;
				case HitTestPoints.HitPointEnd:
					UpdateProperty(line, "X2", x => line.X2 + delta.Width);
					UpdateProperty(line, "Y2", x => line.Y2 + delta.Height);
					break;
			}
		}

		public override PointF GetMovingPoint(HitTestPoints hitTestPoints)
		{
			switch (hitTestPoints)
			{
				// HitTop shares the start point and HitBottom the end point; any other hit value
				// throws.
				case HitTestPoints.HitTop:
				case HitTestPoints.HitMove:
				case HitTestPoints.HitPointStart:
					return StartPoint;
				case HitTestPoints.HitBottom:
				case HitTestPoints.HitPointEnd:
					return EndPoint;
				default:
					throw new InvalidEnumArgumentException("hitTestPoints");
			}
		}
	}
}
