using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The control that hosts a chart: its graphics, which give the render of its surface.
    /// </summary>
    public interface IControl
    {
        IGraphicsRender _graphicsRender();
    }
}
