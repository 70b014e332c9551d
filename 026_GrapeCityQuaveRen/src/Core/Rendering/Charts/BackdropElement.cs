using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Suggested display of the chart area, legend or data item,
	/// decorating them with background pictures, background color, gradients, etc.
	/// </summary>
	internal class BackdropElement : RenderElement
	{
		private Backdrop2 backdrop;

		/// <summary>
		/// Set of graphics parameters used to decorate background of the series, legend or plot area.
		/// </summary>
		public Backdrop2 GraphicsBackdrop
		{
			get
			{
				return backdrop;
			}

			set
			{
				backdrop = value;
			}
		}

		private BackdropElement()
		{
		}

		/// <summary>
		/// Creates instance of the BackdropElement class.
		/// </summary>
		/// <param name="backdrop">Graphics backdrop parameters.</param>
		public BackdropElement( Backdrop2 backdrop )
			: this()
		{
			GraphicsBackdrop = backdrop;
		}

		public override void Prepare( ChartPlane device )
		{
		}

		/// <summary>
		/// Implements drawing.
		/// </summary>
		/// <param name="device">Graphic device to draw the primitive on.</param>
		/// <param name="measurementsContext">An object containing additional context information that can be used by some devices.</param>
		public override void Draw( ProjectedDeviceBase device, MeasurementContext measurementsContext )
		{
			// The backdrop is optional, so an element that has none draws nothing.
			if (backdrop == null)
			{
				return;
			}
			// A picture-style backdrop that has no image yields nothing visible, so the shape is
			// not drawn.
			if (backdrop.Style == BackdropStyle.Picture && backdrop.Picture == null)
			{
				return; // nothing to draw
			}
			RectangleF rect = BoundRect;
			device.Draw( new RectangleShape2( null, backdrop, rect.X, rect.Y, rect.Width, rect.Height ) );
		}

		public override void SetBoundRect( ChartPlane device, RectangleF rc )
		{
			base.SetBoundRect( device, rc );
			// The backdrop is refitted to the stored rectangle each time the bounds change. A null
			// backdrop is skipped, as Draw tolerates it.
			if (backdrop != null)
				backdrop.FitToRectangle( BoundRect );
		}
	}
}
