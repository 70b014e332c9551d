namespace ColorMine.ColorSpaces
{
	/// <summary>
	/// Hue, Saturation, Brightness
	/// </summary>
	internal interface IHsb : IColorSpace
	{
		/// <summary>
		/// Hue, saturation and brightness components.
		/// </summary>
		double H { get; set; }
		double S { get; set; }
		double B { get; set; }
	}
}
