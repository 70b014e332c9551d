/*
 * A gauge panel item that holds its list of gauge scales.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.GaugePanel
{
    public interface IGauge : IGaugePanelItem
    {
        IList<IGaugeScale> GaugeScales { get; }
    }
}
