/*
 * Base for WinForms license providers. It routes its design-time and runtime license dialogs
 * through LicenseDialog together with ShowAboutBox. In AppTools licensing mode the dialog is
 * always allowed and the design-time license is also used at run time. When an application must
 * end at run time outside the license compiler, the process exits directly.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Licensing;
using GrapeCity.QuaveRen.Licensing.Resources;
using GrapeCity.Licenses.WinForm;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// WinForms アプリケーションで、REPORT SERVICE クライアント、ビューア、プレゼンタ、プレビューア、またはデザイナをライセンスします
	/// </summary>
	internal abstract class WinFormLicenseProvider : QuaveRenLicenseProvider
	{
		/// <summary>
		/// ライセンスダイアログを表示するかどうかを判断します
		/// カスタムアトリビュートが付加されたプロパティが存在する場合にダイアログを表示します
		/// </summary>
		/// <param name="actualUsageMode">ライセンス モードが、designtime モードか runtime モードかを判断します。</param>
		/// <param name="licenseInfo"></param>
		/// <param name="instance">グラフィカルな表示を行うオブジェクト</param>
		internal override bool AllowShowDialog(LicenseUsageMode actualUsageMode, GcLicenseInfo licenseInfo, object instance)
		{
			// AppTools のライセンスモードでは常にライセンスダイアログを出すようにする
			if (Utils.IsAppToolsLicensingMode)
				return true;
			return base.AllowShowDialog(actualUsageMode, licenseInfo, instance);
		}

		/// <summary>
		/// ライセンスが無いことを表示するダイアログを表示します
		/// </summary>
		internal override void ShowDesignTimeLicenseDialog(Type componentType, GcLicenseInfo licenseInfo, object instance)
		{
			// Design-time dialogs pass null for the license location, which only the runtime
			// overload supplies.
			LicenseDialog.ShowDialog(ShowAboutBox, componentType, licenseInfo, null, instance);
		}

		/// <summary>
		/// ライセンスが無いことを表示するダイアログを表示します
		/// </summary>
		internal override void ShowRunTimeLicenseDialog(Type componentType, GcLicenseInfo licenseInfo, Assembly licenseLocation, object instance)
		{
			LicenseDialog.ShowDialog(ShowAboutBox, componentType, licenseInfo, licenseLocation, instance);
		}

		/// <summary>
		/// アプリケーションを終了する時の処理を行います
		/// </summary>
		internal override void EndApplication(LicenseUsageMode actualUsageMode,
			Type componentType, GcLicenseInfo licenseInfo)
		{
			if (!IsLicenseCompiler && actualUsageMode == LicenseUsageMode.Runtime)
			{
				try
				{
					// Environment.Exit can throw, for example a SecurityException when the caller
					// lacks permission; the base ending logic then runs instead.
					Environment.Exit(0);
				}
				catch (Exception)
				{
					base.EndApplication(actualUsageMode, componentType, licenseInfo);
				}
			}
			else
			{
				base.EndApplication(actualUsageMode, componentType, licenseInfo);
			}
		}

		internal override GcLicenseInfo GetRunTimeLicense(Type componentType)
		{
			// In AppTools mode the runtime lookup is replaced entirely by the design-time license.
			if (Utils.IsAppToolsLicensingMode)
				return GetDesignTimeLicense(componentType);
			return base.GetRunTimeLicense(componentType);
		}
	}
}
