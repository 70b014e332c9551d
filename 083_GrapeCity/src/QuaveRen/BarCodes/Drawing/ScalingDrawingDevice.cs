/*
 * Wraps another drawing device and rescales its coordinates. Drawing calls divide positions and
 * sizes by the scale factors before forwarding them, while measured text sizes are multiplied by
 * those factors. Callers therefore work in a space that is scaled by those factors.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.BarCodes.Drawing
{
	internal sealed class ScalingDrawingDevice : IDrawingDevice, ITextMeasurer
	{
		private readonly IDrawingDevice _dc;
		private readonly float _scaleX;
		private readonly float _scaleY;

		public ScalingDrawingDevice(IDrawingDevice dc, float scaleX, float scaleY)
		{
			_dc = dc;
			_scaleX = scaleX;
			_scaleY = scaleY;
		}

		public SizeF MeasureString(string text)
		{
			// The wrapped device must also implement ITextMeasurer, or this cast throws.
			var result = ((ITextMeasurer) _dc).MeasureString(text);
			return new SizeF(result.Width * _scaleX, result.Height * _scaleY);
		}

		public void FillRectangle(RectangleF bounds)
		{
			_dc.FillRectangle(new RectangleF(bounds.X / _scaleX, bounds.Y / _scaleY, bounds.Width / _scaleX, bounds.Height / _scaleY));
		}

		public void FillPolygon(PointF[] bounds)
		{
			var result = new PointF[bounds.Length];
			for(var i = 0; i < bounds.Length; i++)
			{
				var point = bounds[i];
				result[i] = new PointF(point.X / _scaleX, point.Y / _scaleY);
			}
			_dc.FillPolygon(result);
		}

		public void DrawEllipse(PointF center, float rx, float ry, float width)
		{
			// The pen width is divided by the mean of both factors; with scales 2 and 4, a width
			// of 30 becomes 10.
			_dc.DrawEllipse(new PointF(center.X / _scaleX, center.Y / _scaleY), rx / _scaleX, ry / _scaleY, width / ((_scaleX + _scaleY) / 2));
		}

		public void DrawString(string text, RectangleF bounds)
		{
			_dc.DrawString(text, new RectangleF(bounds.X / _scaleX, bounds.Y / _scaleY, bounds.Width / _scaleX, bounds.Height / _scaleY));
		}

		/// <summary>
		/// The wrapped device is not disposed here.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
