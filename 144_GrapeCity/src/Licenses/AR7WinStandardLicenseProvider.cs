/*
 * Standard Win license provider that reports a non-professional component.
 */
using System.Windows.Forms;

namespace GrapeCity.Licenses
{
	internal class AR7WinStandardLicenseProvider : WinFormLicenseProvider
	{
		internal override bool ProfessionalComponent { get { return false; } }
	}
}
