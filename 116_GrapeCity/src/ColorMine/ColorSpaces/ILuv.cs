/*
 * Color space with L, U and V components, convertible through IColorSpace.
 */
namespace ColorMine.ColorSpaces
{
	internal interface ILuv : IColorSpace
	{
		double L { get; set; }
		double U { get; set; }
		double V { get; set; }
	}
}
