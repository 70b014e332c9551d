using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The spacing between two neighbouring gradient legend ticks, under the names the tick
    /// layouter calls.
    /// </summary>
    internal class _LayoutGradientLegendTick : GradientTickSpacing
    {
        public _LayoutGradientLegendTick(_GradientLegendTick previous, _GradientLegendTick next) : base(previous, next)
        {
        }

        public double _valueSpan()
        {
            return this.valueSpan();
        }

        public double _labelSpan()
        {
            return this.requiredSpan();
        }

        public double _density()
        {
            return this.density();
        }
    }
}
