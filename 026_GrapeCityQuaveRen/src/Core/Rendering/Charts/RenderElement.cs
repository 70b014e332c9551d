using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Base class for primitives that represent pure vector graphics
	/// composed of the lines and/or curves with possibly user-defined shape.
	/// </summary>
	internal abstract class RenderElement : MouseHandledObject
	{
		/// <summary>
		/// Gets the primitive geometry.
		/// </summary>
		/// <param name="device">Renderer device. </param>
		public abstract void Prepare( ChartPlane device );
		/// <summary>
		/// Draws the primitive.
		/// </summary>
		/// <param name="device">Graphic device.</param>
		/// <param name="measurementsContext">Measurements context.</param>
		public abstract void Draw( ProjectedDeviceBase device, MeasurementContext measurementsContext );

		/// <summary>
		/// Sets bounding rectangle.
		/// </summary>
		/// <param name="rc">Bounding rectangle.</param>
		public virtual void SetBoundRect( ChartPlane device, RectangleF rc )
		{
			// Overrides may adjust the rectangle before it is stored here, as ChartHost does by
			// insetting it.
			boundRect = rc;
		}
		/// <summary>
		/// Specifies the area occupied by the primitive.
		/// </summary>
		public RectangleF BoundRect
		{
			get
			{
				return boundRect;
			}
		}
		/// <summary>
		/// The rectangle stays empty until SetBoundRect is called, so drawing before layout uses a
		/// zero-size rectangle.
		/// </summary>
		private RectangleF boundRect = new RectangleF( 0, 0, 0, 0 );
		
		/// <summary>
		/// Visibility of primitive.
		/// </summary>
		public bool Visible = true;
	}
}
