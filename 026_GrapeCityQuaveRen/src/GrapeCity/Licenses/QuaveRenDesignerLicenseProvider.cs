/*
 * Licenses the designer feature for WinForms use. IsLicensed accepts a license that carries the
 * designer feature, or, in AppTools licensing mode, any GcLicense whose info is non-empty,
 * existing, valid and unexpired. The license dialog is suppressed for non-trial EditorPane
 * instances.
 */
using GrapeCity.QuaveRen.Licensing;
using System.ComponentModel;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// アプリケーション上でQuaveRen デザイナをライセンスします。
	/// </summary>
	internal class QuaveRenDesignerLicenseProvider : WinFormLicenseProvider
	{
		/// <summary>
		/// 要求される Feature を取得します
		/// </summary>
		override internal Features FeatureRequired => Features.WinDesigner;

		/// <summary>
		/// ライセンスが利用可能かどうかをチェックします。
		/// </summary>
		public static bool IsLicensed(License license)
		{
			return license.IsLicensed(Features.WinDesigner) || (Utils.IsAppToolsLicensingMode && IsValid(license));
		}

		private static bool IsValid(License lic)
		{
			var lic2 = lic as GcLicense;
			return lic2 != null && !lic2.Info.IsEmpty && lic2.Info.Exist && lic2.Info.Valid && !lic2.Info.Expired;
		}

		internal override bool ShouldShowDialog(LicenseUsageMode actualUsageMode, GcLicenseInfo licenseInfo, object instance)
		{
			// Only the simple type name is compared, so any type called EditorPane matches; a null
			// instance falls through to the base check.
			if (instance?.GetType().Name == "EditorPane" && !licenseInfo.IsTrial)
			{
				return false;
			}

			return base.ShouldShowDialog(actualUsageMode, licenseInfo, instance);
		}
	}
}
