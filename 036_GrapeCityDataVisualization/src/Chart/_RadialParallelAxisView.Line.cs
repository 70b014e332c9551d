using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The spoke from the centre out to the radius, in the axis line style.
    /// </summary>
    public partial class _RadialParallelAxisView
    {
        protected void _renderAxisLine(IRender render, ISize axisSlope)
        {
            render.beginTransform();
            _StyleUtility._applyStyle(render, _ViewUtility._defaultLineStyle());
            _OptionUtility._applyLineStyleFromStyleOption(render, _option().lineStyle);
            render.drawLine(_center.x, _center.y, _center.x + _radius * axisSlope.width, _center.y + _radius * axisSlope.height);
            render.restoreTransform();
        }
    }
}
