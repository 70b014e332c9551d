/*
 * Viewer license provider that declines the license dialog when no component instance is given,
 * and otherwise defers to the standard provider.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.Licenses;
using SmartAssembly.Attributes;

namespace GrapeCity.Licenses
{
	// ライセンスファイルチェック用
	internal class AR7WinViewerLicenseProvider : AR7WinStandardLicenseProvider
	{
		internal override bool AllowShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license, object instance)
		{
			// A null instance means only the type is being licensed, so no dialog is shown.
			if (instance == null)
			{
				return false; //Viewer.dllの参照のみの場合の対応
			}
			return base.AllowShowDialog(actualUsageMode, license, instance);
		}
	}
}
