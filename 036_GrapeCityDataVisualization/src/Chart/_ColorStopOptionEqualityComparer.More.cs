using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    internal partial class _ColorStopOptionEqualityComparer
    {
        public static readonly _ColorStopOptionEqualityComparer _colorStopOptionEqualityComparer = new _ColorStopOptionEqualityComparer();
    }
}
