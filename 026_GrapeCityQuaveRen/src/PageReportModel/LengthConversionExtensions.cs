namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Unit factors for converting report lengths.
	/// </summary>
	internal static class LengthConversionExtensions
	{
		/// <summary>
		/// Twips in a hundredth of an inch (1440 twips an inch), the unit of printer paper sizes.
		/// </summary>
		internal const double TWIPS_PER_HUNDREDTHS_OF_INCH = 14.4;
	}
}
