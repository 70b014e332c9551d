/*
 * Gives inch equivalents of common pixel counts at 96 pixels per inch, so inch-based layout code
 * can use pixel sizes directly. Each value is the pixel count divided by 96, rounded to about six
 * decimals.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	internal static class InchesForPixelsAt96Dpi
	{
		#region Pixels
		public const float ZeroPixels = 0.0f;
		/// <summary>
		/// One pixel is 1/96 inch, about 0.010417; every later entry uses the same division, for
		/// example 12 / 96 = 0.125 exactly.
		/// </summary>
		public const float OnePixel = 0.010417f;
		public const float TwoPixels = 0.020833f;
		public const float ThreePixels = 0.031250f;
		public const float FourPixels = 0.041670f;
		public const float FivePixels = 0.052083f;
		public const float SixPixels = 0.062500f;
		public const float SevenPixels = 0.072917f;
		public const float EightPixels = 0.083333f;
		public const float NinePixels = 0.093750f;
		public const float TenPixels = 0.104170f;
		public const float ElevenPixels = 0.114583f;
		public const float TwelvePixels = 0.125000f;
		public const float ThirteenPixels = 0.135417f;
		public const float FourteenPixels = 0.145833f;
		public const float FifteenPixels = 0.156250f;
		public const float SixteenPixels = 0.166670f;
		public const float NinteenPixels = 0.197917f;
		public const float TwentyPixels = 0.208330f;
		public const float TwentyOnePixels = 0.218750f;
		public const float TwentyTwoPixels = 0.229167f;
		public const float TwnetyThreePixels = 0.239583f;
		public const float TwentyFourPixels = 0.250000f;
		public const float TwentyFivePixels = 0.260417f;
		public const float TwentySixPixels = 0.270833f;
		/// <summary>
		/// The list skips counts. A size with no constant here has to be computed as pixels / 96,
		/// for example 33 / 96 = 0.34375.
		/// </summary>
		public const float ThirtyThreePixels = 0.343750f;
		public const float FortyFivePixels = 0.468750f;
		public const float FiftyPixels = 0.520830f;
		public const float SixtyPixels = 0.625000f;
		public const float SeventyPixels = 0.729190f;
		/// <summary>
		/// The entries are not in numeric order: 64 / 96 = 0.666667 comes after the seventy-pixel
		/// value.
		/// </summary>
		public const float SixtyFourPixels = 0.666667f;
		/// <summary>
		/// 110 / 96 = 1.14583, the only entry above one inch.
		/// </summary>
		public const float OneHundredTenPixels = 1.145830f;
		#endregion

	}
}
