/*
 * Paints a graphics backdrop over a chart item's bound rectangle. SetBoundRect stores the
 * rectangle and fits the backdrop to it. Draw then hands the drawing device a rectangle shape that
 * carries the same backdrop and covers BoundRect. Prepare measures nothing, since the size comes
 * entirely from the rectangle the item is given.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal class Backdrop : Drawable
	{
		private GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop backdrop;

		public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop GraphicsBackdrop
		{
			get{return backdrop;}
			set{backdrop=value;}
		}
		/// <summary>
		/// Hidden parameterless constructor; instances are built through the constructor that takes
		/// a graphics backdrop.
		/// </summary>
		private Backdrop(){}

		public Backdrop(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop backdrop)
		{
			this.GraphicsBackdrop = backdrop;
		}

		public override void Prepare(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.MeasuringDevice device)
		{
		}

		public override void Draw( GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.DrawingDevice device, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.IMeasurementsContext measurementsContext)
		{
			// Nothing is drawn when there is no backdrop, or when the picture style has no picture
			// to show.
			if (backdrop == null ||
				backdrop.Style == GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.BackdropStyle.Picture && backdrop.GraphicsPicture == null)
				return;
			
			RectangleF rc = BoundRect;
			device.Draw(new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle(null, backdrop, rc.X, rc.Y, rc.Width, rc.Height));
		}

		public override void SetBoundRect(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.MeasuringDevice device, RectangleF rc)
		{
			base.SetBoundRect(device, rc);
			// Runs after the base call so the backdrop fits the BoundRect just stored, not the
			// previous one.
			backdrop.FitToRectangle(BoundRect);
		}
	}
}
