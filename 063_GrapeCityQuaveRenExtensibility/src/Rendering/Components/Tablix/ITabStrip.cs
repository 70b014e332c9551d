namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents tab strip options.
    /// </summary>
    public interface ITabStrip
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
