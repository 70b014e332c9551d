/*
 * Lists nine fill kinds with no explicit values, so solid is 0 and the default, and background is
 * 8.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal enum FillKind
    {
        solid,
        gradientCenter,
        tile,
        frame,
        gradientUnscaled,
        gradientRadial,
        pattern,
        gradient,
        background
    }
}
