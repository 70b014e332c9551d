using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Widens the automatic bounds of the domain so that the origins where other axes cross this
    /// one fall inside it; bounds the option sets stay as they are.
    /// </summary>
    public partial class _AxisScaleModel
    {
        public void _adjustScaleDomain(IAxisOption option, List<double?> otherOrigins)
        {
            if (!this._hasScale() || otherOrigins == null)
            {
                return;
            }
            List<double?> domain = this._scale._getDomain();
            double? lower = domain != null && domain.Count > 0 ? domain[0] : null;
            double? upper = domain != null && domain.Count > 1 ? domain[1] : null;
            bool fixedLower = option != null && option.min != null && lower != null;
            bool fixedUpper = option != null && option.max != null && upper != null;
            double low = lower ?? this._scale.min();
            double high = upper ?? this._scale.max();
            bool changed = false;
            foreach (double? origin in otherOrigins)
            {
                if (origin == null || double.IsNaN(origin.Value))
                {
                    continue;
                }
                if (!fixedLower && origin.Value < low)
                {
                    low = origin.Value;
                    lower = low;
                    changed = true;
                }
                if (!fixedUpper && origin.Value > high)
                {
                    high = origin.Value;
                    upper = high;
                    changed = true;
                }
            }
            if (changed)
            {
                this._scale._setDomain(new List<double?>() { lower, upper });
            }
        }
    }
}
