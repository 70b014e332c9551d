using System;
using System.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
    /// <summary>
    /// Base class for creating concrete canvas renderers.
    /// </summary>
    /// <remarks>
    /// See comments for <see cref="ICanvasRenderer"/>.
    /// </remarks>
    /// <typeparam name="TCanvasItem">The type that is derived from <see cref="CanvasItem"/>. This renderer works 
    /// specifically with this type of a canvas item.</typeparam>
    internal abstract class CanvasRenderer<TCanvasItem> : ICanvasRenderer
        where TCanvasItem : CanvasItem
    {
        protected const float PrintingDeviceXAndY = 100F;

        protected abstract void RenderImpl(RenderContext context, TCanvasItem canvasItem);

        internal static RectangleF ToCanvas(RenderContext context, IBordered rci)
        {
            RectangleF ret = RectangleF.Empty;
            float dpix = context.Printing ? PrintingDeviceXAndY : context.Graphics.DpiX;
            float dpiy = context.Printing ? PrintingDeviceXAndY : context.Graphics.DpiY;
            RectangleF r = rci.Bounds;
            ret.X = dpix * (context.origin.X + r.X);
            ret.Y = dpiy * (context.origin.Y + r.Y);
            ret.Width = dpix * r.Width;
            ret.Height = dpiy * r.Height;
#if DEBUG
            Debug.Assert(!float.IsPositiveInfinity(ret.X), "Bounds out of range");
            Debug.Assert(!float.IsNegativeInfinity(ret.X), "Bounds out of range");
            Debug.Assert(!float.IsPositiveInfinity(ret.Y), "Bounds out of range");
            Debug.Assert(!float.IsNegativeInfinity(ret.Y), "Bounds out of range");
#endif
            return ret;
        }

        internal static PointF ToCanvas(RenderContext context, PointF point)
        {
            float dpix = context.Printing ? PrintingDeviceXAndY : context.Graphics.DpiX;
            float dpiy = context.Printing ? PrintingDeviceXAndY : context.Graphics.DpiY;
            float x = dpix * (context.origin.X + point.X);
            float y = dpiy * (context.origin.Y + point.Y);
            return new PointF(x, y);
        }

        internal static SizeF ToCanvas(RenderContext context, SizeF size)
        {
            float dpix = context.Printing ? PrintingDeviceXAndY : context.Graphics.DpiX;
            float dpiy = context.Printing ? PrintingDeviceXAndY : context.Graphics.DpiY;
            float width = dpix * size.Width;
            float height = dpiy * size.Height;
            return new SizeF(width, height);
        }

        public void Render(RenderContext context, CanvasItem canvasItem)
        {
            TCanvasItem item = canvasItem as TCanvasItem;
            if (item == null)
            {
                throw new ArgumentException(string.Format("Must be {0} type instead of {1}", canvasItem.Type, typeof(TCanvasItem).Name), "canvasItem");
            }
            try
            {
                RenderImpl(context, item);
            }
            catch (OverflowException)
            { }
        }
    }
}
