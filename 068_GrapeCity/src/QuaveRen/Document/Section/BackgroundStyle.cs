/*
 * Section background style: transparent, which is the default, or opaque.
 */
namespace GrapeCity.QuaveRen.Document.Section
{
    public enum BackgroundStyle
    {
        Transparent,
        Opaque
    }
}
