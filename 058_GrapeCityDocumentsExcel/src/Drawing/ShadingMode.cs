/*
 * none is 0 and the default, linear is 1, sigma is 2, and any is 3.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal enum ShadingMode
    {
        none,
        linear,
        sigma,
        any
    }
}
