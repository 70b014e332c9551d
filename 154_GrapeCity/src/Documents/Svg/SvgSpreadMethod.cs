/*
 * How a gradient fills beyond its ends: pad, reflect or repeat.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgSpreadMethod
    {
        Pad = 0,
        Reflect = 1,
        Repeat = 2,
    }
}
