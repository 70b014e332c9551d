namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Contains content width and height.
    /// </summary>
    public interface IContentItem
    {
        /// <summary>
        /// Gets or sets content width.
        /// </summary>
        float? ContentWidth { get; set; }
        /// <summary>
        /// Gets or sets content height.
        /// </summary>
        float? ContentHeight { get; set; }
    }
}
