/*
 * R, G and B components; IColorSpace conversions start from and return to this type.
 */
namespace ColorMine.ColorSpaces
{
    internal interface IRgb : IColorSpace
    {
        double R { get; set; }
        double G { get; set; }
        double B { get; set; }
    }
}
