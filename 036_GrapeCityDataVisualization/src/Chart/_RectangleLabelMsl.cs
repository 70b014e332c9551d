using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A tree map label's text and the rectangle it is drawn in.
    /// </summary>
    public class _RectangleLabelMsl
    {
        public IRectangle rectangleChange;
        public string text;
    }
}
