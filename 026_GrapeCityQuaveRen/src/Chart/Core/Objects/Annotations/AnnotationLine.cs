/*
 * Draws a straight-line annotation between StartPoint and EndPoint. getStickyPoint exposes these
 * as indices 0 and 1 so that AnnotationLink can recalculate them, or a figure can move them once
 * they are attached.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Chart.Core.Objects.Annotations
{
	/// <summary>
	/// Summary description for AnnotationLine.
	/// </summary>
	internal class AnnotationLine : AnnotationLink
	{
		private StickyPoint startPoint;
		private StickyPoint endPoint;

		public AnnotationLine()
		{
			startPoint = new StickyPoint(0, 0);
			endPoint = new StickyPoint(0, 0);
		}

		public StickyPoint StartPoint
		{
			get
			{
				return startPoint;
			}
			set
			{
				startPoint = value;
			}
		}

		public StickyPoint EndPoint
		{
			get
			{
				return endPoint;
			}
			set
			{
				endPoint = value;
			}
		}

		/// <summary>
		/// Any index other than 0 or 1 throws.
		/// </summary>
		internal override StickyPoint getStickyPoint(int pointIndex)
		{
			switch (pointIndex)
			{
				case 0: return startPoint;
				case 1: return endPoint;
				default: throw new System.ArgumentOutOfRangeException("pointIndex");
			}
		}

		internal override int stickyPointsCount
		{
			get
			{
				return 2;
			}
		}

		/// <summary>
		/// Uses the world points set during recalculation. When a mouse handler is attached, the
		/// drawing is bracketed by RegisteredDrawStart and RegisteredDrawEnd with that handler.
		/// </summary>
		public override void Draw(Device d)
		{
			if (ControlMouseHandler != null)
				d.RegisteredDrawStart();
			Polyline shape = new Polyline(BorderLine, StartPoint.WorldPoint, EndPoint.WorldPoint);
			d.Draw(shape);
			if (ControlMouseHandler != null)
				d.RegisteredDrawEnd(ControlMouseHandler);
		}
	}
}
