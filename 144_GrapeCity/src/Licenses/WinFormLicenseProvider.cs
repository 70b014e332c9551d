/*
 * Windows Forms layer of the license provider. It shows the license dialog at design time and at
 * run time, and it ends the host process on license failures at run time. In the app-tools
 * licensing mode it always allows the dialog and resolves run-time licenses through the
 * design-time lookup. Otherwise it tries the base run-time lookup first and then a saved license.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// Windows_FormsAssemblyライセンス提供機能をサポートするクラスです。
	/// </summary>
	internal abstract class WinFormLicenseProvider : AR7BaseLicenseProvider
	{
		internal override bool AllowShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license, object instance)
		{
			// In the app-tools licensing mode the dialog is always allowed, whatever the usage
			// mode or license.
			if (IsAppToolsLicensingMode)
			{
				return true;
			}
			return base.AllowShowDialog(actualUsageMode, license, instance);
		}

		/// <summary>
		/// デザインタイムのライセンス紹介ダイアログを表示します。
		/// </summary>
		/// <param name="product">プロダクト情報</param>
		/// <param name="license">ライセンス情報</param>
		/// <param name="componentType">レポートタイプ</param>
		/// <param name="instance">プロダクトのインスタンス</param>
		internal override void ShowDesignTimeLicenseDialog(Type componentType, ProductInfo product, PowerToolsLicense license, object instance)
		{
			// At design time the dialog gets the product record and no license location.
			WinForm.LicenseDialog dialog = new WinForm.LicenseDialog(this, componentType, product, license, null, instance);
			try
			{
				// Failures while showing the dialog are swallowed, so licensing continues without
				// it.
				dialog.ShowDialog();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// 実行時にライセンスが無効になった場合に表示するダイアログを表示します。
		/// </summary>
		/// <param name="license">ライセンス情報</param>
		/// <param name="componentType">レポートタイプ</param>
		/// <param name="licenseLocation">ライセンスキーを格納したアセンブリ</param>
		/// <param name="instance">プロダクトのインスタンス</param>
		internal override void ShowRunTimeLicenseDialog(Type componentType, PowerToolsLicense license, Assembly licenseLocation, object instance)
		{
			// At run time the dialog gets the assembly holding the license key instead of a
			// product record.
			WinForm.LicenseDialog dialog = new WinForm.LicenseDialog(this, componentType, null, license, licenseLocation, instance);
			try
			{
				dialog.ShowDialog();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// コンポーネントライブラリ内の無効なライセンスが使用された場合の処理をします。
		/// </summary>
		/// <param name="actualUsageMode">ライセンス使用方法</param>
		/// <param name="componentType">ライセンスの権限がないコンポーネント</param>
		/// <param name="license">プロダクトのライセンス</param>
		internal override void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license)
		{
			// The process is only exited at run time and outside the license compiler; in any
			// other case the base handling is used.
			if (!IsLicenseCompiler && actualUsageMode == LicenseUsageMode.Runtime)
			{
				try
				{
					// If exiting is refused and throws, the base handling runs instead.
					System.Environment.Exit(0); // Terminate the target application.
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

		/// <summary>
		/// Same exit policy as EndApplication, applied to error codes.
		/// </summary>
		internal override void OnError(LicenseUsageMode actualUsageMode, int errorCode, Type type)
		{
			if (!IsLicenseCompiler && actualUsageMode == LicenseUsageMode.Runtime)
			{
				try
				{
					System.Environment.Exit(0); // Terminate the target application.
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

		internal override int GetRunTimeLicense(LicenseContext context, Type componentType, out PowerToolsLicense license, out Assembly licenseLocation)
		{
			ProductInfo product;
			// The design-time lookup has no license location, so the location is reported as null.
			if (IsAppToolsLicensingMode)
			{
				licenseLocation = null;
				return base.GetDesignTimeLicense(context, componentType, out product, out license);
			}
			int ret = base.GetRunTimeLicense(context, componentType, out license, out licenseLocation);
			// A license from the base run-time lookup wins, and its code is returned unchanged.
			if (license != null)
			{
				return ret;
			}
			// As a fallback, a saved license is accepted with S_OK; if none is found, the code
			// from the base lookup is returned.
			GetSavedLicense(context, componentType, out license, out licenseLocation);
			if (license != null)
			{
				//Used provider license
				return Constants.S_OK;
			}
			return ret;
		}
	}
}
