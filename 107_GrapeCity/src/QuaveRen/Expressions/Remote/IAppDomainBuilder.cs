using System.ComponentModel;

namespace GrapeCity.QuaveRen.Expressions.Remote
{
    /// <summary>
    /// Interface representing AppDomain builder settings.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IAppDomainBuilder
    {
        /// <summary>
        /// Creates or retrieves an appdomain.
        /// </summary>
        System.AppDomain GetAppDomain();
        /// <summary>
        /// Releases all appdomains if exist.
        /// </summary>
        void ReleaseAppDomain();
    }
}
