/*
 * Holds one hit-test area: its quick bounding box, exact region, mouse handler, draw parameters
 * and inverse transform.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
	using System.Drawing;
	using System.Drawing.Drawing2D;

	using GrapeCity.QuaveRen.Chart.Rendering;

	public sealed class ShapeArea
	{
		public RectangleF Bounds;
		public Region Region;
		public IMouseHandler Handler;
		public DrawParams DrawParams;
		public Matrix InvertedTransform;
	}
}
