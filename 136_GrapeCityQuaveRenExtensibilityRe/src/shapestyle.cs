/*
 * Lists shape outlines; Rectangle is zero and so the default.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public enum ShapeStyle
    {
        Rectangle,
        RoundRect,
        Ellipse
    }
}
