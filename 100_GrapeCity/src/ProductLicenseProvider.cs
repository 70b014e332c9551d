/*
 * Product-level license provider that supplies this product's identity to the inherited licensing
 * logic and shows the about dialog on request.
 */
using GrapeCity.Licenses;

internal abstract class ProductLicenseProvider : PowerToolsLicenseProvider {
    internal override global::ProductInfo DefaultProductInfo {
        get {
            // Arguments map by position to vendorID, packageID and guid, followed by the FAQ,
            // activation and shop URLs. A new instance is built on every read.
            return new global::ProductInfo(5, 83, "564D329B-5C8F-47BB-9E96-B5BF964C3BB9", GrapeCity.Licenses.LicenseResource.GetQuaveRenFAQUrl(), GrapeCity.Licenses.LicenseResource.GetQuaveRenActivationUrl(), GrapeCity.Licenses.LicenseResource.GetQuaveRenShopUrl());
        }
    }
    internal override void ShowAboutBox(System.Type componentType) {
        AboutDialog dialog = new AboutDialog();
        try {
            dialog.ShowDialog();
            dialog.Dispose();
        } catch (System.Exception) {
        }
    }
    protected ProductLicenseProvider() {
    }
}
