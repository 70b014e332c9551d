/*
 * Lays the axes of a parallel-coordinates plot side by side across the plot rectangle, each at its
 * measured width, then lets the parallel base class lay out the series against them.
 */
using DataVisualization.models;
using DataVisualization.options;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DataVisualization
{
    internal class _LineParallelPlotView : _ParallelPlotView
    {
        public _LineParallelPlotView(_LayoutView layoutView, _PlotOption option) : base(layoutView, option) {
        }
        public override List<_ParallelAxisView> _axisViews()
        {
            return base._axisViews();
        }
        public List<_LineParallelAxisView> AxisViews()
        {
            return _axisViews().Select(i => i as _LineParallelAxisView).ToList();
        }
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            var axisviews = AxisViews();
            // With two or more axes, the width left after all measured widths is shared equally
            // between the gaps, so the first axis starts at the left edge and the last ends at the
            // right. Width 500 and axis widths 50, 60 and 40 leave 350 for two gaps of 175,
            // placing the axes at 0, 225 and 460. If the axes need more width than there is, the
            // gap is 0 and they are packed from the left.
            if (axisviews.Count > 1)
            {
                var sum = 0f;
                var axisSizeArr = new List<tAxisviewSize>();
                foreach(var view in axisviews)
                {
                    var w = view._measure(engine, new SizeF(rectangle.Width, rectangle.Height)).Width;
                    axisSizeArr.Add(new tAxisviewSize { axisView = view, size = w });
                    sum += w;
                }
                var space = 0f;
                if(rectangle.Width > sum)
                {
                    space = (rectangle.Width - sum) / (axisviews.Count - 1);
                }
                var left = rectangle.Left;
                foreach(var axisSize in axisSizeArr)
                {
                    axisSize.axisView._layout(engine, new RectangleF(left, rectangle.Top, (float)axisSize.size, rectangle.Height));
                    left += (float)axisSize.size + space;
                }
            }
            else
            {
                // A single axis is placed at the left edge at its measured width.
                foreach (var view in axisviews)
                {
                    var w = view._measure(engine, new SizeF(rectangle.Width, rectangle.Height)).Width;
                    view._layout(engine, new RectangleF(rectangle.Left, rectangle.Top, w, rectangle.Height));
                }
            }
            // Runs after the axes are placed, because point views take their locations from the
            // axes.
            base._layout(engine, rectangle);
        }
        protected override _ParallelAxisView _createAxisView(_ParallelDimension dimension, _AxisOption option)
        {
            return new _LineParallelAxisView(this, option, dimension);
        }
        protected _LineParallelAxisView CreateAxisView(_ParallelDimension dimension, _AxisOption option)
        {
            return _createAxisView(dimension, option) as _LineParallelAxisView;
        }
    }
}
