using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The balloon's size is a hidden number with no key; empty.
    /// </summary>
    public partial class _OverlayConstants
    {
        public static readonly ISize PathBalloonSize = new _Size(0, 0);
    }
}
