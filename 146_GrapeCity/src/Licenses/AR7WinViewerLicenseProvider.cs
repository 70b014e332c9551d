/*
 * Limits when the viewer provider may show a license dialog: without a component instance it never
 * does.
 */
namespace GrapeCity.Licenses
{
    internal class AR7WinViewerLicenseProvider : AR7WinStandardLicenseProvider
    {
        internal override bool AllowShowDialog(System.ComponentModel.LicenseUsageMode actualUsageMode, PowerToolsLicense license, object instance)
        {
            if (instance == null)
            {
                //QuaveRen 7の場合は、Viewerクラスのインスタンス生成以外はライセンスダイアログを表示しない
                return false;
            }
            // With an instance, the inherited rule decides, and WinFormLicenseProvider allows the
            // dialog outright in app-tools mode.
            return base.AllowShowDialog(actualUsageMode, license, instance);
        }
    }
}
