/*
 * Reports whether the run-time license allows the web designer, reducing the license provider's
 * verification result to one of four states. CheckLicense reads the run-time license of the nested
 * QuaveRenProduct, maps the verification state, and for any other state requires the
 * comma-separated Features list to contain "all" or "web-designer". QuaveRenProduct's static
 * constructor fixes the product name, GUID and major.minor version, taking them from a ".ja"
 * resource set when the assembly has one and from LicenseResources otherwise.
 */
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
    internal static class LicenseChecker
    {
        /// <summary>
        /// Result type of CheckLicense, separate from the namespace-level Licensing.LicenseState
        /// filled in by VerifyLicense, which is why that one is always written with its qualifier.
        /// </summary>
        public enum LicenseState
        {
            Ok,

            Expired,

            /// <summary>
            /// Returned when verification did not fail but the features list names neither "all"
            /// nor "web-designer".
            /// </summary>
            InAppropriate,

            NoLicense
        }

        /// <summary>
        ///     Checks whether the run-time license allows the web designer.
        /// </summary>
        /// <returns>State</returns>
        public static LicenseState CheckLicense()
        {
            var quaveRenProduct =
                LicenseProvider<QuaveRenProduct>.RunTimeLicense;
            // Without a run-time license, verification is skipped entirely.
            if (quaveRenProduct == null)
                return LicenseState
                    .NoLicense;

            quaveRenProduct
                .VerifyLicense(out var
                        verifyLicense,
                    out var _);
            switch (verifyLicense)
            {
                case Licensing.LicenseState
                    .NoLicense:
                    return LicenseState
                        .NoLicense;
                // Product expiry and trial expiry both collapse into the single Expired state.
                case Licensing.LicenseState
                    .ProductExpired:
                case Licensing.LicenseState
                    .TrialExpired:
                    return LicenseState
                        .Expired;
                // Any other verification state goes on to the feature check. Example: Features
                // "reports, web-designer ," splits into "reports" and "web-designer" after
                // dropping the empty entry and trimming, so the result is Ok; matching is exact
                // and case-sensitive, so "Web-Designer" gives InAppropriate.
                default:
                    var array = quaveRenProduct
                        .Features.Split(
                            new[] { ',' },
                            StringSplitOptions.
                                RemoveEmptyEntries)
                        .Select(x => x.
                            Trim())
                        .ToArray();
                    if (!array.Contains(
                        "all") && !array
                        .Contains(
                            "web-designer"))
                        return LicenseState
                            .InAppropriate;
                    return LicenseState.Ok;
            }
        }

        private class
                QuaveRenProduct :
                LicensedProduct
        {
            private static readonly
                string productName;

            private static
                Guid productGuid;

            private static readonly
                Version productVersion;

            static QuaveRenProduct()
            {
                productVersion
                    = new
                        Version(
                            typeof(QuaveRenProduct)
                                .Assembly.
                                GetName().
                                Version.
                                Major,
                            typeof(QuaveRenProduct)
                                .Assembly.
                                GetName().
                                Version.
                                Minor
                        );
                string
                    licenseResourceName
                        =
                        typeof(
                                LicenseResources
                            )
                        .FullName
                        +
                        ".ja";
                // Any manifest resource in LicenseResources' assembly whose name starts with the
                // ".ja" base name switches the source to that resource set; otherwise the
                // LicenseResources properties are used.
                if (typeof(
                        LicenseResources
                    )
                    .Assembly.GetManifestResourceNames()
                    .Any(x => x.
                        StartsWith(
                            licenseResourceName
                        )
                    )
                )
                {
                    var
                        resourceManager
                            = new
                                System.Resources.
                                ResourceManager(
                                    licenseResourceName
                                    ,
                                    typeof(QuaveRenProduct)
                                        .Assembly
                                );
                    productName
                        = resourceManager
                            .GetString(
                                "License_ProductName"
                            );
                    productGuid
                        = new
                            Guid(
                                resourceManager
                                    .GetString(
                                        "License_GUID"
                                    )
                                ??
                                string.
                                Empty
                            );
                    // Returning here keeps the assignments below from overwriting the name and
                    // GUID read from the resource set.
                    return;
                }

                // The product name is the LicenseProductName format string filled with the
                // assembly's major version as its first argument.
                productName
                    = string.Format(
                        LicenseResources
                            .LicenseProductName,
                        typeof(QuaveRenProduct)
                            .Assembly.
                            GetName().
                            Version.
                            Major
                    );
                productGuid
                    = new
                        Guid(
                            LicenseResources
                                .LicenseGuid
                        );
            }

            public override
                Guid
                Guid
                =>
                    productGuid;

            public override
                string
                Name
                =>
                    productName;

            public override
                Version
                Version
                =>
                    productVersion;
        }
    }
}
