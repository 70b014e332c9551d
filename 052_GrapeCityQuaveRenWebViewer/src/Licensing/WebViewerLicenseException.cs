/*
 * Describes a licensing failure with a code; instances are created only through the factory
 * methods, which pair each code with a fixed message.
 */
using System;

namespace GrapeCity.QuaveRen.Web.Viewer.Licensing
{
	[System.Serializable]
	internal class WebViewerLicenseException : System.Exception
	{
		public readonly WebViewerLicenseException.Codes Code;
		public enum Codes
		{
			TrialExpired = 0,
			ProfessionalRequired = 1,
			NoLicense = 2,
		}
		private WebViewerLicenseException(WebViewerLicenseException.Codes code, string message) : base(message)
		{
			Code = code;
			// The code's name is also stored in Exception.Data under ErrorCode, so a handler
			// holding only the base Exception can still read it.
			this.Data["ErrorCode"] = Code.ToString();
		}
        public static System.Exception NoLicense()
		{
			return new WebViewerLicenseException(WebViewerLicenseException.Codes.NoLicense, "No license");
		}

		public static System.Exception TrialExpired()
		{
			return new WebViewerLicenseException(WebViewerLicenseException.Codes.TrialExpired, "Trial period has been expired.");
		}

		public static System.Exception NoFeature()
		{
			return new WebViewerLicenseException(WebViewerLicenseException.Codes.ProfessionalRequired, "Professional license required.");
		}
	}
}
