/*
 * Reports the standard Windows Forms provider as not professional and takes all other behavior
 * from WinFormLicenseProvider.
 */
namespace GrapeCity.Licenses
{
	internal class AR7WinStandardLicenseProvider : WinFormLicenseProvider
	{
		internal override bool ProfessionalComponent
		{
			get
			{
				return false;
			}
		}
	}
}
