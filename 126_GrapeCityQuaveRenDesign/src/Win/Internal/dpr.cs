/*
 * Provider for the WinDesigner feature. A license counts if it carries that feature or, in dpf
 * app-tools mode, if it is a dpa whose Info is non-empty, existing, valid and unexpired.
 */
using System.ComponentModel;
using GrapeCity.Licenses;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class dpr : dpu
	{
		internal override Features FeatureRequired => Features.WinDesigner;

		public static bool IsLicensed(License license)
		{
			var isLicensed = dox.IsLicensed(license, Features.WinDesigner);
			if (isLicensed)
				return true;
			return dpf.IsAppToolsLicensingMode && IsValid(license);
		}

		private static bool IsValid(License lic)
			=> lic is dpa info && !info.Info.IsEmpty && info.Info.Exist && info.Info.Valid && !info.Info.Expired;

		internal override bool ShouldShowDialog(LicenseUsageMode actualUsageMode, doz licenseInfo, object instance)
		{
			// Matches the simple type name only. A null instance takes the default branch, where
			// trial licenses always show the dialog.
			switch (instance?.GetType().Name)
			{
				case "EditorPane":
				case "ReportWizardService":
					return false;
				default:
					return licenseInfo.IsTrial || base.ShouldShowDialog(actualUsageMode, licenseInfo, instance);
			}
		}
	}
}
