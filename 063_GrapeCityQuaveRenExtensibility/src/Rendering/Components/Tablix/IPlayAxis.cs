namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents play axis options.
    /// </summary>
    public interface IPlayAxis
    {
        /// <summary>
        /// Gets the slider.
        /// </summary>
        ISlider Slider { get; }

        /// <summary>
        /// Gets the docking option.
        /// </summary>
        string DockingOption { get; }
    }
}
