/*
 * Storage formats for a single ICO frame: PNG, indexed, or RGB.
 */
namespace GrapeCity.Documents.Imaging
{
    public enum IcoFrameEncoding
    {
        Png,
        Indexed1,
        Indexed4,
        Indexed8,
        Rgb15,
        Rgb24,
        Argb32
    }
}
