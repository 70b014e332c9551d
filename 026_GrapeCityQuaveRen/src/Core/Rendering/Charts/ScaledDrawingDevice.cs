/*
 * Wraps another drawing device and converts between two coordinate scales. Sizes measured by the
 * inner device are multiplied by scaleX and scaleY, while every coordinate passed down for drawing
 * is divided by them. Both scale factors must be nonzero.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class ScaledDrawingDevice : IDrawingDevice, ITextMeasurer
    {
        private readonly IDrawingDevice dc;
        private readonly float scaleX, scaleY;

        public ScaledDrawingDevice(IDrawingDevice dc, float scaleX, float scaleY)
        {
            this.dc = dc;
            this.scaleX = scaleX;
            this.scaleY = scaleY;
        }

        public SizeF MeasureString(string text)
        {
            var size = dc.MeasureString(text);
            // For example, a scaleX of 2 turns a measured width of 5 into 10, and FillRectangle
            // turns an X of 10 back into 5.
            return new SizeF(size.Width * scaleX, size.Height * scaleY);
        }

        public void FillRectangle(RectangleF bounds)
        {
            dc.FillRectangle(new RectangleF(bounds.X / scaleX, bounds.Y / scaleY, bounds.Width / scaleX, bounds.Height / scaleY));
        }

        public void FillPolygon(PointF[] bounds)
        {
            PointF[] newBounds = new PointF[bounds.Length];
            for (int i = 0; i < bounds.Length; i++)
            {
                var point = bounds[i];
                newBounds[i] = new PointF(point.X / scaleX, point.Y / scaleY);
            }
            dc.FillPolygon(newBounds);
        }

        public void DrawEllipse(PointF center, float rx, float ry, float width)
        {
            // The pen width is a single value, so it is divided by the mean of the two scales.
            dc.DrawEllipse(new PointF(center.X / scaleX, center.Y / scaleY), rx / scaleX, ry / scaleY, width / ((scaleX + scaleY) / 2.0f));
        }

        public void DrawString(string text, RectangleF bounds)
        {
            dc.DrawString(text, new RectangleF(bounds.X / scaleX, bounds.Y / scaleY, bounds.Width / scaleX, bounds.Height / scaleY));
        }

        /// <summary>
        /// Does not dispose the wrapped device; whoever owns that device must dispose it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
