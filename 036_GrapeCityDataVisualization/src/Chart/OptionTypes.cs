using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class OptionTypes
    {
        public const string _ExponentialTrendlineOverlay = "_ExponentialTrendlineOverlay";
        public const string _FourierTrendlineOverlay = "_FourierTrendlineOverlay";
        public const string _LinearTrendlineOverlay = "_LinearTrendlineOverlay";
        public const string _LogarithmicTrendlineOverlay = "_LogarithmicTrendlineOverlay";
        public const string _MovingAnnualTotalTrendlineOverlay = "_MovingAnnualTotalTrendlineOverlay";
    }
}
