/*
 * Wraps a required drawing device and forwards only MeasureString to it. The fill, polygon,
 * ellipse and string drawing methods have empty bodies and draw nothing.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class DrawingDeviceAdapter : IDrawingDevice, ITextMeasurer
    {
        private readonly IDrawingDevice _device;

        public DrawingDeviceAdapter(IDrawingDevice device)
        {
            // A null device is rejected here, so MeasureString can call the wrapped device without
            // further checks.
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
    }
}
