/*
 * Image item for a layout area that holds an image or a chart; other item types are rejected by
 * the constructor. Bounds come from the area scaled by 1/1440. GetImage returns a copy of the
 * image's drawing, or renders the chart at the requested resolution into a new Image, and the
 * caller owns the returned object.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    internal sealed class LayoutAreaImageItem : IImageItem
    {
        private readonly int _index;
        private readonly IReportItem _item;

        private readonly Rect _bounds;

        public LayoutAreaImageItem(int index, ILayoutArea area, IReportItem item)
        {
            if(area == null)
            {
                throw new ArgumentNullException("area");
            }
            if(item == null)
            {
                throw new ArgumentNullException("item");
            }
            if(!Acceptable(item))
            {
                throw new ArgumentException("Unsupported item type:" + item.GetType());
            }
            // Example: Left 1440 and Width 2880 give a left of 1 and a width of 2.
            _bounds = new Rect(area.Left, area.Top, area.Width, area.Height).Scale(1.0 / 1440.0);
            _index = index;
            _item = item;
        }

        public int ItemIndex
        {
            get
            {
                return _index;
            }
        }

        public Rect Bounds
        {
            get
            {
                return _bounds;
            }
        }

        public IDisposable GetImage(float dpiX, float dpiY)
        {
            var drawingImage = _item as IImage;
            if(drawingImage != null)
            {
                return drawingImage.GetDrawImageCopy();
            }
            var rdlxImage = _item as IChart;
            if(rdlxImage != null)
            {
                // Resolution is truncated to whole numbers: 96.7 becomes 96.
                rdlxImage.SetDpi((int)dpiX, (int)dpiY);
                return Image.FromStream(rdlxImage.GetImage());
            }
            // Only reached if the item is neither type, which the constructor already prevents.
            return null;
        }

        public static bool Acceptable(IReportItem item)
        {
            return item is IImage || item is IChart;
        }
    }
}
