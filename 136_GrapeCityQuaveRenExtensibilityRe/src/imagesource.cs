/*
 * Lists where image data comes from: External, Embedded or Database, with External as zero.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public enum ImageSource
    {
        External,
        Embedded,
        Database
    }
}
