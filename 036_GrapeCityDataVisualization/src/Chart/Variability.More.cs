using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Marks a value that could not be computed.
    /// </summary>
    public partial class Variability
    {
        public const double ILLEGAL_VALUE = double.NaN;
    }
}
