/*
 * Wraps a drawing device so layout code can measure text through it without drawing anything:
 * MeasureString is forwarded, and every fill, ellipse and string call does nothing.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class IsolateMeasurer : IDrawingDevice, ITextMeasurer
	{
		public IsolateMeasurer(IDrawingDevice device)
		{
			// Rejecting null here means MeasureString never dereferences a null device later.
			if (device == null)
			{
				throw new ArgumentNullException("device");
			}
			_device = device;
		}

		public SizeF MeasureString(string text)
		{
			return _device.MeasureString(text);
		}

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

		private readonly IDrawingDevice _device;
	}
}
