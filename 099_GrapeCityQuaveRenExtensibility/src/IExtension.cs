using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Extensibility
{
    /// <summary>
    /// Base for every extension plugable into QuaveRen designer.
    /// </summary>
    public interface IExtension
    {
        /// <summary>
        /// Returns a name of an extension at a form, which can be used to present the extension to an end user.
        /// </summary>
        string LocalizedName { get; }

        /// <summary>
        /// This function is called to suply configuration parameters specified by an end user. 
        /// Typically, configurationSettings are get from the configuration file.
        /// </summary>
        void SetConfiguration(NameValueCollection configurationSettings);
    }

}
