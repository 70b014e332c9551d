/*
 * Marks the standard Windows Forms provider as non-professional; everything else is inherited.
 */
using System.Windows.Forms;

namespace GrapeCity.Licenses
{
    internal class AR7WinStandardLicenseProvider: WinFormLicenseProvider
    {
        internal override bool ProfessionalComponent
        {
            get { return false; }
        }
    }
}
