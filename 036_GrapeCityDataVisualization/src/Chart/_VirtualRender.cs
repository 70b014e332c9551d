using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Measures the legends once against the room they share (the visible size less the room of
    /// their margins along the stacking direction) before they are laid out.
    /// </summary>
    public class _VirtualRender
    {
        private readonly ISize _visibleSize;
        private readonly bool _isVertical;
        private readonly double _space;

        public _VirtualRender(ISize visibleSize, bool isVertical, double space)
        {
            _visibleSize = visibleSize;
            _isVertical = isVertical;
            _space = space;
        }

        public void measure(IRender render, List<ILegendView> legendViews)
        {
            var width = _isVertical ? _visibleSize.width : System.Math.Max(0, _visibleSize.width - _space);
            var height = _isVertical ? System.Math.Max(0, _visibleSize.height - _space) : _visibleSize.height;
            foreach (var legendView in legendViews)
            {
                legendView._measure(render, new _Size(width, height));
            }
        }
    }
}
