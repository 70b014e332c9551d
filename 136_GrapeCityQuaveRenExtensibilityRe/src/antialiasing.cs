/*
 * Lists antialiasing choices; All comes first and so is the zero default.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public enum AntiAliasing
    {
        All, None, Text, Graphics
    }
}
