/*
 * Refuses the license dialog for viewer components that have no instance and otherwise defers to
 * the inherited decision.
 */
using System.ComponentModel;

namespace GrapeCity.Licenses
{
	internal class AR7WinViewerLicenseProvider : AR7WinStandardLicenseProvider
	{
		internal override bool AllowShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license, object instance)
		{
			// The null check runs before the base call, so it returns false even in app-tools
			// licensing mode, where WinFormLicenseProvider would allow the dialog.
			if (instance == null)
			{
				return false;
			}
			return base.AllowShowDialog(actualUsageMode, license, instance);
		}
	}
}
