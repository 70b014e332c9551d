namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Base class for any primitive that supports calculating of the bounding rectangle.
	/// </summary>
	internal abstract class BoundRectAdjuster : RenderElement
	{
		/// <summary>
		/// Returns the drawing bounding rectangle adjusted for the primitive.
		/// </summary>
		/// <param name="rect">The bounding rectangle to adjust.</param>
		/// <param name="bDeflate">If this parameter is <b>true</b>,
		/// the bounding rectangle is deflated; if it is <b>false</b>, the bounding rectangle is inflated.</param>
		public abstract void RecalcBoundRect(ref System.Drawing.RectangleF rect, bool bDeflate);

		/// <summary>
		/// Adjusters only reshape a rectangle and cache no geometry, so preparing them is a no-op.
		/// </summary>
		public override void Prepare(ChartPlane device)
		{
		}
	}
}
