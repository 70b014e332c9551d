/*
 * Adapts the licensing provider to Windows Forms: it shows the design-time and run-time license
 * dialogs as modal forms. When licensing fails at run time outside the license compiler, it exits
 * the process. A license saved elsewhere can fill in a failed run-time lookup. In app-tools
 * licensing mode, the dialog is always allowed, and run-time requests are answered by the
 * design-time lookup instead.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using CGD = GrapeCity.Licenses.WinForm;
namespace GrapeCity.Licenses
{
    internal abstract class WinFormLicenseProvider: AR7BaseLicenseProvider
    {
        internal override bool AllowShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license, object instance)
        {
            if (IsAppToolsLicensingMode)
            {
                return true;
            }
            else
            {
                return base.AllowShowDialog(actualUsageMode, license, instance);
            }
        }
        internal override void ShowDesignTimeLicenseDialog(Type componentType, ProductInfo product, PowerToolsLicense license, object instance)
        {
            // The design-time dialog gets product info and no license assembly, while the run-time
            // one below gets the assembly and no product info. Errors from either dialog are
            // swallowed.
            CGD.LicenseDialog f = new CGD.LicenseDialog(this, componentType, product, license, null, instance);
            try
            {
                f.ShowDialog();
            }
            catch(Exception)
            {
            }
        }
        internal override void ShowRunTimeLicenseDialog(Type componentType, PowerToolsLicense license, Assembly licenseLocation, object instance)
        {
            CGD.LicenseDialog f = new GrapeCity.Licenses.WinForm.LicenseDialog(this, componentType, null, license, licenseLocation, instance);
            try
            {
                f.ShowDialog();
            }
            catch (Exception)
            {
            }
        }
        internal override void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license)
        {
            // At run time outside the license compiler, the process exits at once with code 0. If
            // Exit throws, for example for lack of permission, the base handling runs instead.
            // Design time and license compilation always go to the base.
            if (!IsLicenseCompiler && actualUsageMode == LicenseUsageMode.Runtime)
            {
                try
                {
                    Environment.Exit(0);
                }
                catch (Exception)
                {
                    base.EndApplication(actualUsageMode, componentType, license);
                }
            }
            else
            {
                base.EndApplication(actualUsageMode, componentType, license);
            }
        }
        internal override void OnError(LicenseUsageMode actualUsageMode, int errorCode, Type type)
        {
            // Same exit rule as EndApplication; errorCode reaches only the base handler.
            if (!IsLicenseCompiler && actualUsageMode == LicenseUsageMode.Runtime)
            {
                try
                {
                    Environment.Exit(0);
                }
                catch (Exception)
                {
                    base.OnError(actualUsageMode, errorCode, type);
                }
            }
            else
            {
                base.OnError(actualUsageMode, errorCode, type);
            }
        }
        internal override int GetRunTimeLicense(LicenseContext context, Type componentType, out  PowerToolsLicense license, out Assembly licenseLocation)
        {
            if (IsAppToolsLicensingMode)
            {
                licenseLocation = null;
                ProductInfo product;
                // licenseLocation stays null, and the product info from the design-time lookup is
                // discarded.
                return base.GetDesignTimeLicense(context, componentType, out product, out license);
            }
            int result = base.GetRunTimeLicense(context, componentType, out license, out licenseLocation);
            // Only a null license triggers the saved-license lookup. A non-null license keeps the
            // base result unchanged.
            if (license == null)
            {
                GetSavedLicense(context, componentType, out license, out licenseLocation);
                if (license != null)
                {
                    // The result becomes 0 once a saved license is found, for example when the
                    // base returned an error code with no license. If the saved lookup also finds
                    // nothing, the base result stands.
                    result = 0;
                }
            }

            return result;
        }
    }
}
