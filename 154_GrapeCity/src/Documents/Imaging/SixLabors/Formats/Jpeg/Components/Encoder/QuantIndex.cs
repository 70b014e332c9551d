/*
 * Indexes the two quantization tables: luminance at 0, chrominance at 1.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Encoder
{
    internal enum QuantIndex
    {
        Luminance,
        Chrominance,
    }
}
