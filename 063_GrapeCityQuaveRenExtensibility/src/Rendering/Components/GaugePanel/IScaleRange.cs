/*
 * A named span on a gauge scale, given by start and end input values.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.GaugePanel
{
    public interface IScaleRange
    {
        /// <summary>
        /// Name.
        /// </summary>
        string Name { get; }

        IGaugeInputValue StartValue { get; }

        IGaugeInputValue EndValue { get; }
    }
}
