/*
 * Gauge indicator that adds a list of states, plus its own data element name and output for the
 * state.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.GaugePanel
{
    /// <summary>
    /// Represents a StateIndicator for rendering.
    /// </summary>
    public interface IStateIndicator : IGaugeIndicator 
    {
        string StateDataElementName { get; }
        DataElementOutput StateDataElementOutput { get; }

        IList<IIndicatorState> IndicatorStates { get; }
    }
}
