/*
 * Viewer licensing built on the edition logic: it chooses the dialog class for design time and run
 * time. At run time, EndApplication and OnError end the process. Dialogs are allowed whenever a
 * component instance exists in AppTools licensing mode; otherwise the base rules decide.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using GrapeCity.Licenses.WinForm;

namespace GrapeCity.Licenses
{
	///<summary>
	///Licensing service via PowerTools.
	///</summary>
	internal class QuaveRenViewerLicenseProvider : QuaveRenLicenseProviderBase
	{
		#region Internal
		internal override void ShowDesignTimeLicenseDialog(LicenseUsageMode actualUsageMode, Type componentType, ProductInfo product, PowerToolsLicense license, object instance)
		{
			LicenseDialog licenseDialog = new LicenseDialog(this, componentType, product, license, null);
			licenseDialog.ShowDialog();
		}

		internal override void ShowRunTimeLicenseDialog(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license, Assembly licenseLocation, object instance)
		{
			QuaveRenViewerLicenseDialog licenseDialog = new QuaveRenViewerLicenseDialog(this, componentType, null, license, licenseLocation);
			licenseDialog.ShowDialog();
		}

		internal override void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license)
		{
			if (actualUsageMode == LicenseUsageMode.Runtime)
			{
				// Exits with code 0, so the process reports success even though licensing ended
				// it.
				Environment.Exit(0);
			}
		}

		internal override void OnError(LicenseUsageMode actualUsageMode, int errorCode, Type type)
		{
			if (actualUsageMode == LicenseUsageMode.Runtime)
			{
				// Environment.Exit does not return, so the return is never reached; design-time
				// errors go to the base handler.
				Environment.Exit(0);
				return;
			}
			base.OnError(actualUsageMode, errorCode, type);
		}

		internal override bool AllowShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license, object instance)
		{
			// Without a component instance, no dialog is shown in any mode.
			if (instance == null)
			{
				return false;
			}

			//Show dialog on Runtime mode on AppTools
			if (IsAppToolsLicensingMode)
			{
				return true;
			}

			return base.AllowShowDialog(actualUsageMode, license, instance);
		}
		#endregion Internal
	}
}
