using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The plot's visibility policy decides; without one every point is shown.
    /// </summary>
    public partial class _TreeMapPointView
    {
        private bool _isVisibleByPolicy()
        {
            var policy = _ownerView._getPointVisibilityPolicy();
            return policy == null || policy._shouldVisible(this);
        }
    }
}
