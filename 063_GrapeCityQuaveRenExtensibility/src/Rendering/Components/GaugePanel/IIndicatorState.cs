/*
 * One indicator state, described by start and end input values.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.GaugePanel
{
    public interface IIndicatorState
    {
        IGaugeInputValue StartValue { get; }
        IGaugeInputValue EndValue { get; }
    }
}
