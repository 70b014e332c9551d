using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    internal partial class _PathWithStyleOptionEqualityComparer
    {
        public static readonly _PathWithStyleOptionEqualityComparer _pathWithStyleOptionEqualityComparer = new _PathWithStyleOptionEqualityComparer();
    }
}
