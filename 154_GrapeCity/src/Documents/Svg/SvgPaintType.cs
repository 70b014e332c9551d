/*
 * Kinds of SVG paint value: None is zero, then references, color and context paints.
 */
namespace GrapeCity.Documents.Svg
{
    public enum SvgPaintType
    {
        None = 0,
        Href = 1,
        HrefWithFallback = 2,
        Color = 3,
        ContextFill = 4,
        ContextStroke = 5,
    }
}
