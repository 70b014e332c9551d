/*
 * Wraps another IDrawingDevice and converts between coordinate spaces: drawing calls divide
 * positions and sizes by scaleX and scaleY before forwarding, while MeasureString multiplies the
 * inner result by them.
 */
using System.Drawing;
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
    internal sealed class ScaledDrawingDevice : IDrawingDevice
    {
        private readonly IDrawingDevice inner;

        private readonly float scaleX;

        private readonly float scaleY;

        public ScaledDrawingDevice(IDrawingDevice device, float scaleX, float scaleY)
        {
            inner = device;
            this.scaleX = scaleX;
            this.scaleY = scaleY;
        }

        /// <summary>
        /// With scaleX 2 and scaleY 0.5, an inner size of 10x4 becomes 20x2; DrawString undoes
        /// this, mapping (20, 2) back to (10, 4).
        /// </summary>
        public SizeF MeasureString(string text)
        {
            SizeF size = inner.MeasureString(text);
            return new SizeF(size.Width * this.scaleX, size.Height * this.scaleY);
        }

        public void FillRectangle(RectangleF rect)
        {
            // A zero scaleX is treated as 1 for X and width; Y and height are divided by scaleY
            // directly.
            inner.FillRectangle(new RectangleF(rect.X / ((this.scaleX == 0f) ? 1f : this.scaleX), rect.Y / this.scaleY, rect.Width / ((this.scaleX == 0f) ? 1f : this.scaleX), rect.Height / this.scaleY));
        }

        public void DrawString(string text, PointF location)
        {
            inner.DrawString(text, new PointF(location.X / this.scaleX, location.Y / this.scaleY));
        }

        public void FillPolygon(PointF[] points)
        {
            PointF[] scaled = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                PointF point = points[i];
                scaled[i] = new PointF(point.X / this.scaleX, point.Y / this.scaleY);
            }
            inner.FillPolygon(scaled);
        }

        public void DrawEllipse(PointF center, float radiusX, float radiusY, float penWidth)
        {
            // Radii scale per axis, and the pen width by the mean of both scales: with 2 and 0.5
            // the mean is 1.25, so a pen of 5 becomes 4.
            inner.DrawEllipse(new PointF(center.X / this.scaleX, center.Y / this.scaleY), radiusX / this.scaleX, radiusY / this.scaleY, penWidth / ((this.scaleX + this.scaleY) / 2f));
        }

        public void DrawRectangle(RectangleF rect, int width, Color color)
        {
            // Only the rectangle is converted; the line width and color pass through as given.
            inner.DrawRectangle(new RectangleF(rect.X / this.scaleX, rect.Y / this.scaleY, rect.Width / this.scaleX, rect.Height / this.scaleY), width, color);
        }

        public void Flush()
        {
        }
    }
}
