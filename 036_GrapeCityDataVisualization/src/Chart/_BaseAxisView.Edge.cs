using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The scales of this version keep no edge state, so there is nothing to hide.
    /// </summary>
    public abstract partial class _BaseAxisView<TDefinition, TOwnerView>
    {
        protected virtual void _hideAxisEdge(IAxisScale scale, ValueScaleType scaleType, IAxisOption option)
        {
        }
    }
}
