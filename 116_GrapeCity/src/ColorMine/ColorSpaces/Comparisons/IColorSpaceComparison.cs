namespace ColorMine.ColorSpaces.Comparisons
{
	/// <summary>
	/// Interface for colorspace comparison algorithms.
	/// </summary>
	internal interface IColorSpaceComparison
	{
		/// <summary>
		/// Returns a number between 0 and 1
		/// 0 when both colors are the same.
		/// 1 when colors completely different.
		/// </summary>
		double Compare(IColorSpace a, IColorSpace b);
	}
}
