/*
 * Supplies .NET component licenses for the web designer feature, passing both license requests and
 * license checks to shared helpers keyed on Features.WebDesigner.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Viewer.Win.Internal;

namespace GrapeCity.Licenses.Web
{
    /// <summary>
    /// License provider for QuaveRen Web Designer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class QuaveRenWebDesignerLicenseProvider : LicenseProvider
    {
        /// <inheritdoc />
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            // A new FeatureLicenseProvider is built on each call, and whatever it returns for
            // these arguments is passed back unchanged.
            return new FeatureLicenseProvider(Features.WebDesigner).GetLicense(context, type, instance, allowExceptions);
        }

        /// <summary>
        /// Tests an already obtained license against the same WebDesigner feature that GetLicense
        /// requests.
        /// </summary>
        public static bool IsLicensed(License license)
        {
            return Extensions.IsLicensed(license, Features.WebDesigner);
        }
    }
}
