using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Stands for a lookup of hidden strings by numbers; it returns its first key, as text.
    /// </summary>
    public static class _PalettesLegendConst
    {
        public static string a(int key, int salt) => key.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
