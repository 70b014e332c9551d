/*
 * Data region that groups its gauges by kind: linear and radial gauges, state and numeric
 * indicators, and labels, each in its own list.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.GaugePanel
{
    /// <summary>
    /// Represents a GaugePanel for rendering.
    /// </summary>
    public interface IGaugePanel : IDataRegion
    {
        IList<IGauge> LinearGauges { get; }
        IList<IGauge> RadialGauges { get; }
        IList<IGaugeIndicator> StateIndicators { get; }
        IList<IGaugeIndicator> NumericIndicators { get; }
        IList<IGaugeLabel> GaugeLabels { get; }
    }
}
