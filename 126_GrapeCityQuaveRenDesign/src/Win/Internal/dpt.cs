/*
 * Provider for the WinViewer feature; it never allows its dialog for a null instance and otherwise
 * defers to the base rule.
 */
using System.ComponentModel;
using GrapeCity.Licenses;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	/// <summary>
	/// LicenseProvider for the Windows Forms viewer.
	/// </summary>
	internal class dpt : dpu
	{
		internal override Features FeatureRequired => Features.WinViewer;

		internal override bool AllowShowDialog(LicenseUsageMode actualUsageMode, doz licenseInfo, object instance)
			=> instance != null && base.AllowShowDialog(actualUsageMode, licenseInfo, instance);
	}
}
