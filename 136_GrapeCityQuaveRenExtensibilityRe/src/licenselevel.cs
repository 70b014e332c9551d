/*
 * Lists the license levels returned by IReport.LicenseLevel, with None as zero.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public enum LicenseLevel
    {
        None,
        StandardTrial,
        ProfessionalTrial,
        Standard,
        Professional
    }
}
