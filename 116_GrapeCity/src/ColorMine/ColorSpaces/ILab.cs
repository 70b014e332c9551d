namespace ColorMine.ColorSpaces
{
	/// <summary>
	/// L: lightness, A+ = redness, A− = greenness, B+ = yellowness, B− = blueness
	/// </summary>
	internal interface ILab : IColorSpace
	{
		/// <summary>
		/// CIE L, a and b components.
		/// </summary>
		double L { get; set; }
		double A { get; set; }
		double B { get; set; }
	}
}
