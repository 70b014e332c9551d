using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Licensing;
using GrapeCity.Licenses.WinForm;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// アプリケーション上で QuaveRen Viewer をライセンスします。
	/// </summary>
	internal class QuaveRenViewerLicenseProvider : WinFormLicenseProvider
	{
		override internal Features FeatureRequired => Features.WinViewer;

		/// <summary>
		/// 有効なライセンスが見つからなかった場合にダイアログを表示するかどうかを判断します
		/// カスタムアトリビュートが付加されたプロパティが存在する場合にダイアログを表示します
		///	</summary>
		/// <param name="actualUsageMode">ライセンス モードが、designtime モードか runtime モードかを判断します。</param>
		/// <param name="instance">グラフィカルな表示を行うオブジェクト</param>
		/// <param name="licenseInfo"></param>
		internal override bool AllowShowDialog(LicenseUsageMode actualUsageMode, GcLicenseInfo licenseInfo, object instance)
		{
			// With no instance to show the dialog on, the dialog is never allowed, even in
			// app-tools licensing mode.
			if (instance == null)
			{
				return false;
			}
			else
			{
				// The base first allows the dialog whenever app-tools licensing mode is on.
				return base.AllowShowDialog(actualUsageMode, licenseInfo, instance);
			}
		}
	}
}
