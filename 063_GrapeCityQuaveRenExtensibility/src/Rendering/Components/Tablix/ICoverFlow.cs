namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents cover flow options.
    /// </summary>
    public interface ICoverFlow
    {
        /// <summary>
        /// Gets the navigation item.
        /// </summary>
        INavigationItem NavigationItem { get; }

        /// <summary>
        /// Gets the slider.
        /// </summary>
        ISlider Slider { get; }
    }
}
