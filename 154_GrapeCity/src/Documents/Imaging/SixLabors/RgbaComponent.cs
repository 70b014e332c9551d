/*
 * Names the four color channels in R, G, B, A order, values 0 to 3.
 */
namespace GrapeCity.Documents.Imaging.SixLabors
{
    internal enum RgbaComponent
    {
        R,
        G,
        B,
        A,
    }
}
