/*
 * Fits a set of geographic features into a layout rectangle and keeps one shape view per feature
 * for drawing. A plot first binds a _GeographicalSource. _layout then turns the projection's
 * bounds into two linear scales that keep the data's aspect ratio, shifts them by the configured
 * alignment and stretches them by the projection zoom. Finally it maps every area ring of every
 * feature to pixel coordinates. The shape view list is rebuilt on each layout; map plots read it
 * to match data points to features, and _renderContent reads it to draw them.
 */
using DataVisualization.Map.models;
using DataVisualization.Map.options;
using DataVisualization.options;
using DataVisualization.models;
using System;
using System.Collections.Generic;
using System.Drawing;
using DataVisualization;
using Newtonsoft.Json;

namespace DataVisualization.Map
{
    class _GeographyCoordinateSystemView : _CoordinateSystemView
    {
        public _GeographyCoordinateSystemView(_LayoutView layoutView) : base(layoutView)
        {
        }
        /// <summary>
        /// Set by _bindSource. While it is null, _layout builds no shapes and the shape list keeps
        /// its previous contents.
        /// </summary>
        private _GeographicalSource ___geographicalSource;
        private List<_GeographyShapeView> ___shapeViews = new List<_GeographyShapeView>();
        public override string type
        {
            get
            {
                return "Geography";
            }
        }
        public List<_GeographyShapeView> _shapeViews()
        {
            return this.___shapeViews;
        }
        public void _bindSource(_GeographicalSource source)
        {
            this.___geographicalSource = source;
        }
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            this._rectangle(rectangle);
            if (this.___geographicalSource != null)
            {
                BaseProjection projection = this.___geographicalSource.projection;
                IMapConfigOption option = this.___geographicalSource.option;

                double maxX = projection.maxX;
                double maxY = projection.maxY;
                double minX = projection.minX;
                double minY = projection.minY;
                double xScale = (maxX - minX);
                double yScale = (maxY - minY);
                // The aspect ratio of the projected bounds is compared with the rectangle's to
                // decide which side is fitted. For example, bounds of 200 by 100 give scale 2, and
                // a 300 by 100 rectangle gives scale2 3.
                double scale = xScale / yScale;
                double scale2 = rectangle.Width / rectangle.Height;
                _LinearScale xScale2 = new _LinearScale();
                _LinearScale yScale2 = new _LinearScale();
                // When the rectangle is relatively wider, the map is fitted to the height: x spans
                // Height*scale (100*2 = 200 px in the example) and y spans the full height.
                // Otherwise it is fitted to the width and y spans Width/scale. The y ranges run
                // from bottom to top, so larger y values land higher.
                if (scale2 > scale)
                {
                    xScale2._domain(new List<MultiType>() { new MultiType(minX), new MultiType(maxX) })._range(rectangle.Left, rectangle.Height * scale + rectangle.Left);
                    yScale2._domain(new List<MultiType>() { new MultiType(minY), new MultiType(maxY) })._range(rectangle.Top + rectangle.Height, rectangle.Top);
                }
                else
                {
                    xScale2._domain(new List<MultiType>() { new MultiType(minX), new MultiType(maxX) })._range(rectangle.Left, rectangle.Width + rectangle.Left);
                    yScale2._domain(new List<MultiType>() { new MultiType(minY), new MultiType(maxY) })._range(rectangle.Top + rectangle.Width / scale, rectangle.Top);
                }
                // These are the pixel extents of the fitted map before alignment. top is the pixel
                // of minY, which lies below the pixel of maxY, so top - bottom is the positive
                // drawn height.
                double left = xScale2._value(minX);
                double right = xScale2._value(maxX);
                double top = yScale2._value(minY);
                double bottom = yScale2._value(maxY);
                var hAlign = option.hAlign;
                var vAlign = option.vAlign;
                // A missing alignment option defaults to centring in that direction.
                if (hAlign == null) { hAlign = HAlign.Center; }
                if (vAlign == null) { vAlign = VAlign.Middle; }
                double ___x;
                double ___y;
                double ___width;
                double ___height;
                if (hAlign == HAlign.Center)
                {
                    // The slack is the unused width. Center moves the range by half of it (300 -
                    // 200 = 100, so 50 px right), Right moves it by all of it, and Left leaves it
                    // in place.
                    var width = rectangle.Width - (right - left);
                    xScale2._range(left + width / 2, right + width / 2);
                }
                else if (hAlign == HAlign.Left)
                {
                }
                else if (hAlign == HAlign.Right)
                {
                    var width = rectangle.Width - (right - left);
                    xScale2._range(left + width, right + width);
                }
                // The same scheme applies vertically: Middle shifts by half the unused height,
                // Bottom shifts by all of it, and Top does not shift.
                if (vAlign == VAlign.Middle)
                {
                    var height = rectangle.Height - (top - bottom);
                    yScale2._range(top + height / 2, bottom + height / 2);
                }
                else if (vAlign == VAlign.Top)
                {
                }
                else if (vAlign == VAlign.Bottom)
                {
                    var height = rectangle.Height - (top - bottom);
                    yScale2._range(top + height, bottom + height);
                }
                // ___width and ___height hold end coordinates, not sizes: they are the pixel
                // positions of each scale's maximum, paired with ___x and ___y for the minimum.
                ___x = xScale2._value(xScale2._minimum());
                ___width = xScale2._value(xScale2._maximum());
                ___y = yScale2._value(yScale2._minimum());
                ___height = yScale2._value(yScale2._maximum());
                // Zoom grows each range about its centre by (zoom - 1)/2 of its span on each side.
                // For example, a 200 px span at zoom 2 gains 100 px per side, which doubles it.
                // The y span is negative, so the same formula still widens outward. A zoom of 1 or
                // NaN leaves the ranges unchanged.
                if (projection.zoom != 1 && !Double.IsNaN(projection.zoom))
                {
                    double width1 = (___width - ___x) * (projection.zoom - 1) / 2;
                    xScale2._range(___x - width1, ___width + width1);
                    double height1 = (___height - ___y) * (projection.zoom - 1) / 2;
                    yScale2._range(___y - height1, ___height + height1);
                }
                // Shape views are recreated from scratch, so any data points and colours attached
                // during a previous layout are dropped with them.
                ___shapeViews.Clear();
                foreach (var feature in ___geographicalSource._features())
                {
                    List<List<double>> xss = new List<List<double>>();
                    List<List<double>> yys = new List<List<double>>();
                    foreach (var item in feature.points)
                    {
                        // Only area items contribute rings; other item kinds in a feature are
                        // ignored.
                        if (item is _AreaMapPointData)
                        {
                            List<double> xs = new List<double>();
                            List<double> ys = new List<double>();
                            foreach (var point in item.points)
                            {
                                // Each vertex is passed through the scales, and then the
                                // projection's translate offsets are added in pixels.
                                xs.Add(xScale2._value(point.X) + projection.translateX);
                                ys.Add(yScale2._value(point.Y) + projection.translateY);
                            }
                            xss.Add(xs);
                            yys.Add(ys);
                        }
                    }
                    _GeographyShapeView shapeView = new _GeographyShapeView(xss, yys, feature);
                    ___shapeViews.Add(shapeView);
                }
            }
            // The base layout runs last, and it also runs when no source is bound.
            base._layout(engine, rectangle);
        }
        protected override void _renderContent(_RenderContext context)
        {
            var engine = context._render();
            // All shapes are wrapped in one named group. The base content is drawn after the
            // group, on top of it.
            engine.startGroup(Utils.___Constant_Map_Geography_Coordinate_System_ClassName);
            foreach (var item in _shapeViews())
            {
                item._render(context);
            }
            engine.endGroup();
            base._renderContent(context);
        }
    }
}
