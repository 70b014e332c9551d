using System;
using System.ComponentModel;
using GrapeCity.Licenses;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal
{
	/// <summary>
	/// Checks the basic (Engine) and professional (EnginePro) viewing features. In app-tools mode,
	/// EndApplication and OnError skip the base checks, and the run-time lookup returns the
	/// design-time license.
	/// </summary>
	internal class EngineLicenseProvider : ViewerLicenseProviderBase
	{
		internal override void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, ComponentLicense licenseInfo)
		{
			// in applicationtools mode, allow to run with no d2 licensed - no extra trial checks
			if (AppToolsLicensingState.IsAppToolsLicensingMode)
				return;

			base.EndApplication(actualUsageMode, componentType, licenseInfo);
		}

		internal override void OnError(LicenseUsageMode actualUsageMode, Type type)
		{
			// in applicationtools mode, allow to run with no d2 licensed - no extra trial checks
			if (AppToolsLicensingState.IsAppToolsLicensingMode)
				return;

			base.OnError(actualUsageMode, type);
		}

		internal override ComponentLicense GetRunTimeLicense(Type componentType)
		{
			// in applicationtools mode, allow to run with no d2 licensed - no extra trial checks
			if (AppToolsLicensingState.IsAppToolsLicensingMode)
				return GetDesignTimeLicense(componentType);

			return base.GetRunTimeLicense(componentType);
		}

		public static bool IsLicensed(System.ComponentModel.License license) =>
			FeatureLicenseChecker.IsLicensed(license, Features.Engine);

		public static bool IsProLicensed(System.ComponentModel.License license) =>
			FeatureLicenseChecker.IsLicensed(license, Features.EnginePro);

		/// <summary>
		/// A null license, or any license that is not a ProductLicense, counts as a trial.
		/// </summary>
		public static bool IsTrial(System.ComponentModel.License license) =>
			license is ProductLicense l ? l.Info.IsTrial : true;
	}
}
