/*
 * Base for annotations defined by sticky points; on recalc it positions each point that is not
 * attached to a figure.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Core.Objects.Annotations
{
	/// <summary>
	/// Summary description for AnnotationLink.
	/// </summary>
	internal abstract class AnnotationLink : Annotation
	{
		internal abstract StickyPoint getStickyPoint(int pointIndex);
		internal abstract int stickyPointsCount { get; }

		internal override void recalcOnRedraw(Axis axisX, Axis axisY)
		{
			for (int i = 0; i < stickyPointsCount; ++i)
			{
				StickyPoint p = getStickyPoint(i);
				if (!p.IsSticked)
				{
					// A NaN result from the axis falls back to the raw value. Sticked points are
					// skipped because their figure sets them.
					float i1 = axisX.ToWorldFromValue(p.X);
					if (float.IsNaN(i1)) i1 = p.X;

					float i2 = axisY.ToWorldFromValue(p.Y);
					if (float.IsNaN(i2)) i2 = p.Y;

					p.WorldPoint = new PointF(i1, i2);
				}
			}
		}
	}
}
