using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	#region Backdrop
	/// <summary>
	/// Class that represnt backdrop element of the ChartControl
	/// </summary>
	internal class Backdrop : Drawable
	{
		Graphics.Backdrop backdrop = null;
		
		public Graphics.Backdrop GraphicsBackdrop 
		{
			get { return backdrop; }
			set{ backdrop = value; }
		}

		Backdrop() : base() {}

		/// <summary>
		/// Constructs new Backdrop
		/// </summary>
		public Backdrop(Graphics.Backdrop backdrop): this()
		{
			this.GraphicsBackdrop = backdrop;;
		}
		#region Drawable overridings
		public override void Prepare(MeasuringDevice device) {}
		public override void Draw(DrawingDevice device, Graphics.IMeasurementsContext measurementsContext)
		{
			// Nothing is drawn with no backdrop, or with a picture style that has no picture.
			if (backdrop == null || backdrop.Style == BackdropStyle.Picture && backdrop.Picture == null)
				return;
			RectangleF rc = BoundRect;
			device.Draw(new Graphics.Shapes.Rectangle(null, backdrop,
				rc.X,
				rc.Y,
				rc.Width, rc.Height));
		}
		/// <summary>
		/// The backdrop is refitted whenever the bounds change, so a backdrop built for one size
		/// still fills a later rectangle.
		/// </summary>
		public override void SetBoundRect(MeasuringDevice device, RectangleF rc)
		{
			base.SetBoundRect (device, rc);
			// A null backdrop is skipped, as Draw draws nothing for it.
			if (backdrop != null)
				backdrop.FitToRectangle(BoundRect);
		}

		#endregion
	}
	#endregion
}
