/*
 * Web-specific license provider that reports errors as LicenseException and shows no run-time
 * dialog. For run-time checks it falls back through several license sources in turn.
 */
using GrapeCity.Licenses;

internal abstract class WebLicenseProvider : global::ProductLicenseProvider {
    /// <summary>
    /// The dialog is shown modally and any exception it throws is swallowed, so a display failure
    /// never stops the design-time caller.
    /// </summary>
    internal override void ShowDesignTimeLicenseDialog(System.Type componentType, global::ProductInfo product, GrapeCity.Licenses.PowerToolsLicense license, object instance) {
        LicenseDialog dialog = new LicenseDialog(this, componentType, product, license, null, instance);
        try {
            dialog.ShowDialog();
        } catch (System.Exception) {
        }
    }
    internal override void ShowRunTimeLicenseDialog(System.Type componentType, GrapeCity.Licenses.PowerToolsLicense license, System.Reflection.Assembly licenseLocation, object instance) {
    }
    internal override string GetEndApplicationMessage(GrapeCity.Licenses.PowerToolsLicense license, System.Type componentType) {
        return GrapeCity.Licenses.LicenseResource.GetWebEndApplicationMessage(license, componentType);
    }
    /// <summary>
    /// This method never returns normally: every error code becomes a LicenseException carrying the
    /// resource message for that code.
    /// </summary>
    internal override void OnError(System.ComponentModel.LicenseUsageMode actualUsageMode, int errorCode, System.Type type) {
        string message = GrapeCity.Licenses.LicenseResource.GetWebErrorCodeMessage(errorCode);
        throw new System.ComponentModel.LicenseException(type, null, message);
    }
    /// <summary>
    /// Lookup order is the base run-time lookup, then GetLicenseFromWebConfig, then the design-time
    /// license, and the first non-null license wins. Both fallbacks return 0, while a hit on the
    /// base path returns the base lookup's own code.
    /// </summary>
    internal override int GetRunTimeLicense(System.ComponentModel.LicenseContext context, System.Type componentType, out GrapeCity.Licenses.PowerToolsLicense license, out System.Reflection.Assembly licenseLocation) {
        int result = base.GetRunTimeLicense(context, componentType, out license, out licenseLocation);
        if (license != null) {
            return result;
        }
        license = PowerToolsLicenseProvider.GetLicenseFromWebConfig();
        if (license != null) {
            return 0;
        }
        global::ProductInfo product;
        base.GetDesignTimeLicense(context, componentType, out product, out license);
        if (license != null) {
            return 0;
        }
        // All three sources have failed, so license is null here and the base lookup's code is
        // returned.
        return result;
    }
    protected WebLicenseProvider() {
    }
}
