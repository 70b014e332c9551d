namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.GaugePanel
{
    /// <summary>
    /// Represents a GaugeIndicator for rendering.
    /// </summary>
    public interface IGaugeIndicator : IGaugePanelItem
    {
        /// <summary>
        /// The current value plus the maximum and minimum values that bound the indicator.
        /// </summary>
        IGaugeInputValue GaugeInputValue { get; }
        IGaugeInputValue MaximumValue { get; }
        IGaugeInputValue MinimumValue { get; }
    }
}
