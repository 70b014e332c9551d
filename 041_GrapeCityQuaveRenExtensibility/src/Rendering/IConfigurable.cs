namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Represents an object that exposes its supported settings.
    /// </summary>
    public interface IConfigurable
    {
        /// <summary>
        /// Gets the supported settings.
        /// </summary>
        ISettings GetSupportedSettings();
        /// <summary>
        /// Gets the supported settings.
        /// </summary>
        /// <param name="fpl">Indicates a fixed page layout.</param>
        ISettings GetSupportedSettings(bool fpl);
    }
}
