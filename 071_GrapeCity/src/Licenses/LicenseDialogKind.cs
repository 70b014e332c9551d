/*
 * Three severity levels for a license dialog, with Info at 0.
 */
namespace GrapeCity.Licenses
{
    enum LicenseDialogKind
    {
        Info, Warning, Error
    }
}
