namespace ColorMine.ColorSpaces
{
	/// <summary>
	/// Cyan, magenta, yellow color space interface
	/// </summary>
	internal interface ICmy : IColorSpace
	{
		/// <summary>
		/// Cyan, magenta and yellow components.
		/// </summary>
		double C { get; set; }
		double M { get; set; }
		double Y { get; set; }
	}
}
