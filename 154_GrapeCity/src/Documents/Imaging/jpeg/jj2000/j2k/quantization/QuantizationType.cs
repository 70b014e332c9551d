/*
 * Holds the integer code 0 for scalar dead-zone quantization as a constant.
 */
namespace GrapeCity.Documents.Imaging.jpeg.jj2000.j2k.quantization
{
    internal static class QuantizationType
    {
        public const int Q_TYPE_SCALAR_DZ = 0;
    }
}
