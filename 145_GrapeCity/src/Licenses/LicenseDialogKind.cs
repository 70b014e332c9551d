/*
 * Sets the severity of a license dialog: info, warning or error.
 */
namespace GrapeCity.Licenses
{
    internal enum LicenseDialogKind
    {
        Info,
        Warning,
        Error
    }
}
