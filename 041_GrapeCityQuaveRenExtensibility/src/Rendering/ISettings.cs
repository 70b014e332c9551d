using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Represents a set of settings.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Gets the settings.
        /// </summary>
        NameValueCollection GetSettings();
        /// <summary>
        /// Applies the settings.
        /// </summary>
        void ApplySettings(NameValueCollection settings);
    }
}
