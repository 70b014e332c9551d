using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// A drawing device where FillRectangle and FillPolygon functions are just empty stubs. Used to get correct values for ITextMeasurer interface.
	/// </summary>
	internal class IsolateMeasurer : IDrawingDevice, ITextMeasurer
	{
		private readonly IDrawingDevice _device;

		public IsolateMeasurer(IDrawingDevice device)
		{
			if (device == null)
				throw new ArgumentNullException("device");

			this._device = device;
		}

		#region IDrawingDevice Members

		public SizeF MeasureString(string text)
		{
			// The wrapped device must also implement ITextMeasurer, or this cast throws
			// InvalidCastException; the constructor checks only for null.
			return ((ITextMeasurer)this._device).MeasureString(text);
		}

		/// <summary>
		/// Drawing calls are ignored so a barcode layout pass can measure text without marking the
		/// wrapped device.
		/// </summary>
		public void FillRectangle(RectangleF bounds)
		{
		}

		public void FillPolygon(PointF[] bounds)
		{
		}

		public void DrawEllipse(PointF center, float rx, float ry, float width)
		{
		}

		public void DrawString(string text, RectangleF bounds)
		{
		}

		#endregion IDrawingDevice Members
	}
}
