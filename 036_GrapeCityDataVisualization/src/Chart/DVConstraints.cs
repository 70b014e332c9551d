using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class DVConstraints
    {
        public static class PlotConfig
        {
            public static class DataPoint
            {
                public static readonly StyleValues Style = new StyleValues();

                public sealed class StyleValues
                {
                    /// <summary>
                    /// A hidden number with no key; 0.
                    /// </summary>
                    public double FillOpacity => 0;
                }
            }
        }
    }
}
