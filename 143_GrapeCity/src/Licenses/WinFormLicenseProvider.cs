/*
 * Handles licensing for Windows Forms components. It shows LicenseDialog for design-time and
 * run-time license problems, exits the process on license failure or error during real run-time
 * use, and widens run-time license lookup. In app-tools licensing mode, dialogs are always allowed
 * and run-time requests get the design-time license. Otherwise run-time lookup asks the base
 * provider first and falls back to a saved license.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace GrapeCity.Licenses
{
	internal abstract class WinFormLicenseProvider : AR7BaseLicenseProvider
	{
		internal override bool AllowShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license, object instance)
		{
			if (PowerToolsLicenseProvider.IsAppToolsLicensingMode)
			{
				return true;
			}
			return base.AllowShowDialog(actualUsageMode, license, instance);
		}

		internal override void ShowDesignTimeLicenseDialog(Type componentType, ProductInfo product, PowerToolsLicense license, object instance)
		{
			// The design-time dialog gets product info but no license assembly; the run-time
			// dialog below gets the assembly but no product info. Both swallow dialog exceptions.
			GrapeCity.Licenses.WinForm.LicenseDialog licenseDialog = new GrapeCity.Licenses.WinForm.LicenseDialog(this, componentType, product, license, null, instance);
			try
			{
				licenseDialog.ShowDialog();
			}
			catch (Exception)
			{
			}
		}

		internal override void ShowRunTimeLicenseDialog(Type componentType, PowerToolsLicense license, Assembly licenseLocation, object instance)
		{
			GrapeCity.Licenses.WinForm.LicenseDialog licenseDialog = new GrapeCity.Licenses.WinForm.LicenseDialog(this, componentType, null, license, licenseLocation, instance);
			try
			{
				licenseDialog.ShowDialog();
			}
			catch (Exception)
			{
			}
		}

		internal override void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license)
		{
			// Only real run-time use outside the license compiler exits the process, with code 0.
			// If Exit throws, for example a SecurityException without permission, or in any other
			// mode, the base handling runs instead.
			if (!PowerToolsLicenseProvider.IsLicenseCompiler && actualUsageMode == LicenseUsageMode.Runtime)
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
			if (!PowerToolsLicenseProvider.IsLicenseCompiler && actualUsageMode == LicenseUsageMode.Runtime)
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

		internal override int GetRunTimeLicense(LicenseContext context, System.Type componentType, out PowerToolsLicense license, out Assembly licenseLocation)
		{
			if (PowerToolsLicenseProvider.IsAppToolsLicensingMode)
			{
				licenseLocation = null;
				ProductInfo productInfo;
                // In this mode the out location stays null and the product info from the
                // design-time lookup is discarded.
                return base.GetDesignTimeLicense(context, componentType, out productInfo, out license);
			}
            // If the base lookup sets a license, its code is returned. If not, but a saved license
            // is found, the result is 0. If both are null, the base code is returned.
            int runTimeLicense = base.GetRunTimeLicense(context, componentType, out license, out licenseLocation);
			if (license != null)
			{
				return runTimeLicense;
			}
			this.GetSavedLicense(context, componentType, out license, out licenseLocation);
			if (license != null)
			{
				return 0;
			}
			return runTimeLicense;
		}
	}
}
