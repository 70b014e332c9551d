using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public enum BubblePointerType
    {
        top,
        left,
        right,
        bottom,
        center,
        None,
        XNEGATIVE
    }
}
