namespace ColorMine.ColorSpaces
{
	/// <summary>
	/// A delegate that defines a color space comparison algorithm.
	/// </summary>
	/// <param name="a">One color</param>
	/// <param name="b">An other color</param>
	internal delegate double ComparisonAlgorithm(IColorSpace a, IColorSpace b);
}
