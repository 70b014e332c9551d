/*
 * Lists text antialiasing quality levels; High comes first and so is the zero default.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public enum TextAntiAliasingQuality
    {
        High,
        Normal,
        SystemDefault
    }
}
