using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A view size policy given to this view; null uses the built-in one.
    /// </summary>
    public partial class _XyCartesianCoordinateSystemView
    {
        private IViewSizePolicy _viewSizePolicy;
    }
}
