namespace ColorMine.ColorSpaces
{
	/// <summary>
	/// Hue, Saturation, Brightness
	/// </summary>
	internal interface IHsv : IColorSpace
	{
		/// <summary>
		/// Hue, saturation and value components.
		/// </summary>
		double H { get; set; }
		double S { get; set; }
		double V { get; set; }
	}
}
