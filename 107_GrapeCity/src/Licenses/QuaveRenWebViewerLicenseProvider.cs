using System;
using System.ComponentModel;

namespace GrapeCity.Licenses
{
    /// <summary>
    /// QuaveRen WebViewer license provider.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class QuaveRenWebViewerLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Gets a license for the instance of the component.
        /// </summary>
        /// <param name="context">The current LicenseContext used for validation.</param>
        /// <param name="type">The Type of the component to validate for a license.</param>
        /// <param name="instance">The current instance of the Component to validate for a license. This may be null to retrieve only type-level licenses.</param>
        /// <param name="allowExceptions">true to throw a LicenseException if the Component should not be granted a license; otherwise, false.(Throwing an exception does not indicate a user interface.)</param>
        /// <returns>A License granted to the component instance. Any modifications to the license may not be preserved depending on the implementation of LicenseProvider.</returns>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            // A new provider is built on every call and is tied to the WebViewer feature only, so
            // the grant depends on that feature alone.
            var provider = new QuaveRen.Internal.FeatureLicenseProvider(Features.WebViewer);
            // All four arguments pass through unchanged, so the feature provider decides whether a
            // refusal throws or returns null.
            return provider.GetLicense(context, type, instance, allowExceptions);
        }

        /// <summary>
        /// QuaveRen WebViewer license check method
        /// Check the applicable license for QuaveRen
        /// </summary>
        /// <param name="license">License to be checked</param>
        /// <returns>License check result</returns>
        public static bool IsLicensed(License license)
        {
            // This checks the same WebViewer feature that GetLicense grants, so both agree on what
            // counts as licensed.
            return QuaveRen.Internal.LicenseValidator.IsLicensed(license, Features.WebViewer);
        }
    }
}
