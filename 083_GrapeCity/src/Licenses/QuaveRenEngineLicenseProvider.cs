/*
 * Adapts the edition-based license provider for the engine. At design time it opens a modal
 * license dialog. At run time it never shows a dialog. In app-tools licensing mode, ending the
 * application and error handling stop here instead of reaching the base provider. License lookup
 * goes to the base class, and the end-of-application text comes from QuaveRenLicenseResource.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Resources;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security.Policy;
using DataDynamics.QuaveRen.GrapeCity.Licenses;
using GrapeCity.Licenses.WinForm;
using SmartAssembly.Attributes;

namespace GrapeCity.Licenses
{
	internal class QuaveRenEngineLicenseProvider : QuaveRenLicenseProviderBase
	{
		#region Methods (7)

		/// <summary>
		/// The dialog gets this provider and the product found by the design-time check, so it can
		/// act on that edition's license; ShowDialog blocks until the user closes it.
		/// </summary>
		internal override void ShowDesignTimeLicenseDialog(LicenseUsageMode actualUsageMode, Type componentType, ProductInfo product, PowerToolsLicense license, object instance)
		{
			LicenseDialog dialog = new LicenseDialog(this, null, product, license, null);
			dialog.ShowDialog();
		}
		/// <summary>
		/// Left empty so that no license dialog appears at run time.
		/// </summary>
		internal override void ShowRunTimeLicenseDialog(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license, Assembly licenseLocation, object instance)
		{
		}
		internal override string GetEndApplicationMessage(PowerToolsLicense license, Type componentType)
		{
			return QuaveRenLicenseResource.GetEndApplicationMessage(license, componentType);
		}
		/// <summary>
		/// Runtime is refused before the base rules are consulted, so the base can never allow a
		/// dialog while the application runs.
		/// </summary>
		internal override bool AllowShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license, object instance)
		{
			if (actualUsageMode == LicenseUsageMode.Runtime)
				return false;
			return base.AllowShowDialog(actualUsageMode, license, instance);
		}
		internal override int GetRunTimeLicense(LicenseContext context, Type componentType, out PowerToolsLicense license, out Assembly licenseLocation)
		{
			// The base result is returned as is, whether or not a license was found.
			int errorCode = base.GetRunTimeLicense(context, componentType, out license, out licenseLocation);
			if (license != null)
				return errorCode;
            return errorCode;
        }
        /// <summary>
        /// In app-tools licensing mode the call returns without reaching the base, so that mode
        /// never ends the application from here.
        /// </summary>
        internal override void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license)
		{
			if (IsAppToolsLicensingMode)
				return;
			base.EndApplication(actualUsageMode, componentType, license);
		}
		/// <summary>
		/// In app-tools licensing mode errors are dropped here instead of being handled by the
		/// base.
		/// </summary>
		internal override void OnError(LicenseUsageMode actualUsageMode, int errorCode, Type type)
		{
			if (IsAppToolsLicensingMode)
				return;
			base.OnError(actualUsageMode, errorCode, type);
		}
		#endregion Methods
	}
}
