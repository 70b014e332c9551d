/*
 * Compatibility mode choice: GDI, which is the zero default, or CrossPlatform.
 */
namespace GrapeCity.QuaveRen.Document
{
    public enum CompatibilityModes
    {
        GDI,
        CrossPlatform
    }
}
