/*
 * Color space with X, Y and Z components, convertible through IColorSpace.
 */
namespace ColorMine.ColorSpaces
{
	internal interface IXyz: IColorSpace
	{
		double X { get; set; }
		double Y { get; set; }
		double Z { get; set; }
	}
}
