/*
 * Indexes the four Huffman tables, DC and AC, for luminance then chrominance.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Encoder
{
    internal enum HuffIndex
    {
        LuminanceDC,
        LuminanceAC,
        ChrominanceDC,
        ChrominanceAC,
    }
}
