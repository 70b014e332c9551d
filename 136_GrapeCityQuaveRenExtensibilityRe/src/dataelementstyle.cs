/*
 * Lists the two data element styles, with AttributeNormal as the zero default.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public enum DataElementStyle
    {
        AttributeNormal,
        ElementNormal
    }
}
