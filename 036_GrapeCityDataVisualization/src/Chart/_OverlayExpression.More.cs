using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names read by key; their text is hidden, so each holds its key.
    /// </summary>
    public partial class _OverlayExpression
    {
        public const string _bind = "_bind";
        public const string _x = "_x";
        public const string _y = "_y";
    }
}
