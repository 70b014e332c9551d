/*
 * A named gauge pointer paired with a single gauge input value.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.GaugePanel
{
    public interface IGaugePointer
    {
        /// <summary>
        /// Name.
        /// </summary>
        string Name { get; }

        IGaugeInputValue GaugeInputValue { get; }
    }
}
