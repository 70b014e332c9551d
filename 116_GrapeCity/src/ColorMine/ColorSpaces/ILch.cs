namespace ColorMine.ColorSpaces
{
	/// <summary>
	/// Luma, chroma, hue
	/// 
	/// CIE49: Standard 414ed197
	/// DIN6175
	/// </summary>
	internal interface ILch : IColorSpace
	{
		/// <summary>
		/// Lightness, chroma and hue components.
		/// </summary>
		double L { get; set; }
		double C { get; set; }
		double H { get; set; }
	}
}
