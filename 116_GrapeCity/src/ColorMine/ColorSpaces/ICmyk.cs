namespace ColorMine.ColorSpaces
{
	/// <summary>
	/// Cyan, magenta, yellow, black
	/// </summary>
	internal interface ICmyk : IColorSpace
	{
		/// <summary>
		/// Cyan, magenta, yellow and key (black) components.
		/// </summary>
		double C { get; set; }
		double M { get; set; }
		double Y { get; set; }
		double K { get; set; }
	}
}
