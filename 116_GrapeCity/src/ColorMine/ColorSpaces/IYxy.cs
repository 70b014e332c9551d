namespace ColorMine.ColorSpaces
{
	/// <summary>
	/// Title: CIE xyY (chrometicity) units
	/// Y1: Y luminance
	/// X,Y2: x and y chromaticity
	/// </summary>
	internal interface IYxy : IColorSpace
	{
		/// <summary>
		/// Y1 is luminance; X and Y2 are chromaticity.
		/// </summary>
		double Y1 { get; set; }
		double X { get; set; }
		double Y2 { get; set; }
	}
}
