using System.Drawing;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Comparison of two images
	/// </summary>
	internal interface IImageComparisonService
	{
		/// <summary>
		/// Checks if images are equal
		/// </summary>
		/// <param name="image1">first image</param>
		/// <param name="image2">second image</param>
		/// <returns>true if images are equal</returns>
		bool ImageEquals(Image image1, Image image2);
	}
}
