using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.Licenses.Web
{
    /// <summary>
    /// Provides <see cref="License"/> for use QuaveRen.NET WebViewer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class QuaveRenWebViewerLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Returns <see cref="License"/> for use QuaveRen.NET WebViewer.
        /// </summary>
        /// <param name="context">The <see cref="LicenseContext"/> to get license for.</param>
        /// <param name="type">The <see cref="Type"/> that requires the license.</param>
        /// <param name="instance">The object being created.</param>
        /// <param name="allowExceptions"><b>true</b> if an exception is thrown when the license cannot be granted; otherwise, <b>false</b>.</param>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) =>
            new FeatureLicenseProvider(Features.WebViewer).GetLicense(context, type, instance, allowExceptions);

        /// <summary>
        /// Returns <b>true</b> if the specified license is QuaveRen.NET WebViewer, otherwise <b>false</b>.
        /// </summary>
        /// <param name="license">The <see cref="License"/> to check.</param>
        public static bool IsLicensed(License license) => FeatureLicensing.IsLicensed(license, Features.WebViewer);
    }
}
