using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    internal partial class _GradientPositionOptionEqualityComparer
    {
        public static readonly _GradientPositionOptionEqualityComparer _gradientPositionOptionEqualityComparer = new _GradientPositionOptionEqualityComparer();
    }
}
