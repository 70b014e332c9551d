/*
 * Gauge input value: an untyped value and adjustment settings, with a data element name and output
 * mode.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.GaugePanel
{
    /// <summary>
    /// Represents a GaugeInputValue for rendering.
    /// </summary>
    public interface IGaugeInputValue
    {
        string DataElementName { get; }
        DataElementOutput DataElementOutput { get; }
        /// <summary>
        /// These getters return object, so callers convert the values themselves.
        /// </summary>
        object AddConstant { get; }
        object Formula { get; }
        object MaxPercent { get; }
        object MinPercent { get; }
        object Multiplier { get; }
        object Value { get; }
    }
}
