using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class TypeNames
    {
        public const string _ExponentialTrendlineOverlayPlugin = "_ExponentialTrendlineOverlayPlugin";
        public const string _FourierTrendlineOverlayPlugin = "_FourierTrendlineOverlayPlugin";
        public const string _LinearTrendlineOverlayPlugin = "_LinearTrendlineOverlayPlugin";
        public const string _LogarithmicTrendlineOverlayPlugin = "_LogarithmicTrendlineOverlayPlugin";
        public const string _MovingAnnualTotalTrendlineOverlayPlugin = "_MovingAnnualTotalTrendlineOverlayPlugin";
        public const string _OverlayDefinitionBuilderPlugin = "_OverlayDefinitionBuilderPlugin";
    }
}
