/*
 * Adapts the shared license provider to web hosting for whichever feature the constructor is
 * given. Design-time dialogs get no license location, and end-of-application and error messages
 * are wrapped in the web license message format. Errors always become a LicenseException, and a
 * missing runtime license falls back to the design-time one.
 */
#nullable disable
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Licensing;
using GrapeCity.Licenses.WinForm;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// Web アプリケーションで REPORT SERVICE サーバ、コンポーネント、またはデザイナをライセンスします
	/// </summary>
	internal class WebFormLicenseProvider : QuaveRenLicenseProvider
	{
		/// <summary>
		/// 要求される Feature を取得します
		/// </summary>
		internal override Features FeatureRequired { get; }

		/// <summary>
		/// プロパティを初期化します
		/// </summary>
		public WebFormLicenseProvider(Features feature)
		{
			FeatureRequired = feature;
		}

		/// <summary>
		/// デザイン時用ライセンスダイアログを表示します
		/// </summary>
		/// <param name="componentType">ライセンスが要求された型</param>
		/// <param name="licenseInfoState">ライセンスの状態</param>
		/// <param name="instance">グラフィカルな表示を行うオブジェクト</param>
		internal override void ShowDesignTimeLicenseDialog(Type componentType, GcLicenseInfo licenseInfoState, object instance)
		{
			// No license location assembly is passed here, because only a design-time dialog is
			// shown.
			LicenseDialog.ShowDialog(ShowAboutBox, componentType, licenseInfoState, null, instance);
		}

		/// <summary>
		/// アプリケーション終了時に表示するメッセージを作成します
		/// </summary>
		/// <param name="licenseInfo">対象となるカスタムアトリビュート</param>
		/// <param name="componentType">ライセンスが要求された型</param>
		internal override string GetEndApplicationMessage(GcLicenseInfo licenseInfo, Type componentType)
		{
			var baseMessage = base.GetEndApplicationMessage(licenseInfo, componentType);
			// A null or empty base message is returned unchanged, so no wrapper text is produced
			// around nothing.
			if (string.IsNullOrEmpty(baseMessage))
			{
				return baseMessage;
			}
			return string.Format(QuaveRen.Licensing.Strings.Exception_WebLicenseMessage, baseMessage);
		}

		internal override void OnError(LicenseUsageMode actualUsageMode, Type type)
		{
			var errorMessage = GetWebErrorCodeMessage();
			// Always throws, whatever the usage mode, carrying the wrapped error code message.
			throw new LicenseException(type, null, errorMessage);
		}

		private static string GetWebErrorCodeMessage()
		{
			string errorMessage = QuaveRen.Licensing.Strings.ErrorCodeMessage;
			if (string.IsNullOrEmpty(errorMessage))
			{
				return errorMessage;
			}

			return string.Format(QuaveRen.Licensing.Strings.Exception_WebLicenseMessage, errorMessage);
		}

		internal override GcLicenseInfo GetRunTimeLicense(Type componentType)
		{
			var licenseInfo = base.GetRunTimeLicense(componentType);
			if (licenseInfo != null)
				return licenseInfo;

			// Only reached when the base finds no runtime license.
			return GetDesignTimeLicense(componentType);
		}
	}
}
