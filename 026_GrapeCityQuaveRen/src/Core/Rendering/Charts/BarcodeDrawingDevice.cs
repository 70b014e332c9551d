/*
 * Adapts a drawing canvas into a device that barcode code draws bars, polygons, ellipses and text
 * on, all in one color. The constructor creates the solid brush and then pushes a canvas state
 * with the inherited Transform combined into the canvas transform. Every later call on the device
 * is drawn under that transform until Dispose pops the state. Text is measured and drawn on a
 * single line without clipping.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class BarcodeDrawingDevice : DrawingDeviceBase, IDrawingDevice, ITextMeasurer
    {
        private readonly IDrawingCanvas canvas;
        private readonly ITextMetricsProvider metricsProvider;
        private readonly FontInfo fontInfo;
        private readonly Color color;
        private BrushEx solidBrush;
        private TransformScope transformBlock;

        public BarcodeDrawingDevice(IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, FontInfo fontInfo, Color color, Direction direction, RectangleF bounds)
            : base(direction, bounds)
        {
            this.canvas = canvas;
            this.metricsProvider = metricsProvider;
            this.fontInfo = fontInfo;
            this.color = color;
            this.solidBrush = canvas.CreateSolidBrush(color);
            // Pushing state here means the device must be disposed, and disposed in stack order
            // with any other canvas pushes; otherwise the canvas keeps the transformed state.
            this.transformBlock = new TransformScope(this.canvas, this.Transform);
        }

        public SizeF MeasureString(string text)
        {
            // Without a font the size is empty (0 x 0), so no text takes room.
            if (fontInfo == null)
                return SizeF.Empty;

            TextMetrics tm = metricsProvider.MeasureString(
                fontInfo,
                text,
                new StringFormatEx()
                {
                    WrapMode = WrapMode.NoWrap,
                    FormatFlags = StringFormatFlagsEx.NoClip
                },
                float.MaxValue,
                float.MaxValue);

            // Both sides are rounded up, and height gets 10% extra first; e.g. width 40.2 and
            // height 15 give 41 x 17.
            return new SizeF((float)Math.Ceiling(tm.Width), (float)Math.Ceiling(tm.Height * 1.1f));
        }

        public void FillRectangle(RectangleF bounds)
        {
            canvas.FillRectangle(solidBrush, bounds);
        }

        public void FillPolygon(PointF[] bounds)
        {
            // The points go to the canvas in a new array rather than the caller's array.
            var copy = new PointF[bounds.Length];

            for (int i = 0; i < bounds.Length; i++)
            {
                PointF pt = bounds[i];
                copy[i] = new PointF(pt.X, pt.Y);
            }
         
            canvas.FillPolygon(solidBrush, copy);
         }

        public void DrawEllipse(PointF center, float rx, float ry, float width)
        {
            using (PenEx pen = canvas.CreatePen(color, width))
            {
                // The bounding rectangle comes from the center and radii, e.g. center (10,10), rx
                // 4, ry 2 gives (6,8,8,4). The width is the stroke width of a pen that is disposed
                // after the call.
                canvas.DrawEllipse(pen, new RectangleF(center.X - rx, center.Y - ry, rx * 2, ry * 2));
            }
        }

        public void DrawString(string text, RectangleF bounds)
        {
            // Null or empty text draws nothing.
            if (String.IsNullOrEmpty(text))
            {
                return;
            }

            RectangleF bnds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);

            var format = new StringFormatEx()
            {
                WrapMode = WrapMode.NoWrap,
                FormatFlags = StringFormatFlagsEx.NoClip
            };

            canvas.DrawString(text, fontInfo, solidBrush, bnds, format);
        }

        /// <summary>
        /// The transform state is popped before the brush is released; nulling the fields makes a
        /// repeated Dispose skip both.
        /// </summary>
        public override void Dispose()
        {
            if (transformBlock != null)
            {
                transformBlock.Dispose();
                transformBlock = null;
            }

            if (solidBrush != null)
            {
                solidBrush.Dispose();
                solidBrush = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// With Matrix3x2 row vectors, transform * canvas.Transform applies the device transform
        /// first and then the existing canvas transform.
        /// </summary>
        private sealed class TransformScope : IDisposable
        {
            private readonly IDrawingCanvas canvas;

            public TransformScope(IDrawingCanvas canvas, System.Numerics.Matrix3x2 transform)
            {
                this.canvas = canvas;

                canvas.PushState();
                canvas.Transform = (transform * canvas.Transform);
            }

            public void Dispose()
            {
                // Pops the single state pushed by the constructor.
                canvas.PopState();
            }
        }
    }
}
