/*
 * Packed four single-byte fields, bias, hue, Saturation and var, forming one four-byte value.
 */
using System.Runtime.InteropServices;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct HueSaturationColor
    {
        public byte bias;
        public byte hue;
        public byte Saturation;
        public byte @var;
    }
}
