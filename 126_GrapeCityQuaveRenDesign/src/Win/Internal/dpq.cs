/*
 * License provider whose required feature is set by its constructor. Non-empty end-application and
 * error-code messages are wrapped in the web license format with dpj.MajorVersion. When the base
 * finds no run-time license, it falls back to the design-time license.
 */
using System;
using System.ComponentModel;
using GrapeCity.Licenses;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class dpq : dpo
	{
		internal override Features FeatureRequired { get; }

		public dpq(Features feature) => FeatureRequired = feature;

		internal override void ShowDesignTimeLicenseDialog(Type componentType, doz licenseInfoState, object instance)
			=> dpv.ShowDialog(ShowAboutBox, componentType, licenseInfoState, null, instance);

		internal override string GetEndApplicationMessage(doz licenseInfo, Type componentType)
		{
			var message = base.GetEndApplicationMessage(licenseInfo, componentType);
			return !string.IsNullOrEmpty(message)
				? string.Format(Licensing.Strings.Exception_WebLicenseMessage, message, dpj.MajorVersion)
				: message;
		}

		/// <summary>
		/// Always throws. The usage mode is ignored, and the message comes from the error-code
		/// text.
		/// </summary>
		internal override void OnError(LicenseUsageMode actualUsageMode, Type type)
		{
			var message = GetWebErrorCodeMessage();
			throw new LicenseException(type, null, message);
		}

		private static string GetWebErrorCodeMessage()
		{
			var errorMessage = Licensing.Strings.ErrorCodeMessage;
			// A null or empty message is returned unchanged instead of being formatted.
			return !string.IsNullOrEmpty(errorMessage)
				? string.Format(Licensing.Strings.Exception_WebLicenseMessage, errorMessage, dpj.MajorVersion)
				: errorMessage;
		}
		internal override doz GetRunTimeLicense(Type componentType)
			=> base.GetRunTimeLicense(componentType) ?? GetDesignTimeLicense(componentType);
	}
}
