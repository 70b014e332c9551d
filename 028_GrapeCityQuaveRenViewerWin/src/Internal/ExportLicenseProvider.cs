/*
 * Checks licensing for the Export feature, keeping the engine provider's app-tools overrides while
 * hiding its static helpers with Export variants.
 */
using System.ComponentModel;
using GrapeCity.Licenses;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal
{
	internal class ExportLicenseProvider : EngineLicenseProvider
	{
		internal override Features FeatureRequired => Features.Export;

		public static new bool IsLicensed(System.ComponentModel.License license) =>
			FeatureLicenseChecker.IsLicensed(license, Features.Export);

		public static new bool IsProLicensed(System.ComponentModel.License license) =>
			FeatureLicenseChecker.IsLicensed(license, Features.ExportPro);

		/// <summary>
		/// Anything other than a ProductLicense, null included, is treated as trial.
		/// </summary>
		public static new bool IsTrial(System.ComponentModel.License license) =>
			license is ProductLicense l ? l.Info.IsTrial : true;
	}
}
