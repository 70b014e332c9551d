using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A percentage; its value is the fraction (2 percent is 0.02).
    /// </summary>
    public class _PercentageValue
    {
        public _PercentageValue(double percent)
        {
            value = percent / 100;
        }

        public double value { get; }
    }
}
