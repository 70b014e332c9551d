namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents a slider.
    /// </summary>
    public interface ISlider
    {
        /// <summary>
        /// Gets a value indicating whether the slider is hidden.
        /// </summary>
        bool Hidden { get; }

        /// <summary>
        /// Gets the label data.
        /// </summary>
        ILabelData LabelData { get; }
    }
}
