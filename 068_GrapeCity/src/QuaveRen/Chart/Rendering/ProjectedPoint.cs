/*
 * Pairs a source rectangle with a target rectangle, both fixed at construction and read-only
 * afterwards. Bounds and azen both return the source rectangle.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class ProjectedPoint
	{
		// The name the renderers use for the source bounds.
		internal RectangleF Bounds => azen;

		private RectangleF sourceBounds;
		private RectangleF targetBounds;

		private ProjectedPoint() {}

		internal ProjectedPoint(RectangleF sourceBounds, RectangleF targetBounds)
		{
			this.sourceBounds = sourceBounds;
			this.targetBounds = targetBounds;
		}

		public RectangleF azen
		{
			get
			{
				return sourceBounds;
			}
		}

		public RectangleF TargetBounds
		{
			get
			{
				return targetBounds;
			}
		}
	}
}
