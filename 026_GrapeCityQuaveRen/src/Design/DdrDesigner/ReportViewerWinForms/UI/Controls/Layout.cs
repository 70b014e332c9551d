/*
 * Layout helpers for designer controls: a button alignment, a numeric up or down direction, and a
 * table of pixel counts given in inches at 96 DPI.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	public enum ButtonAlign
	{
		Left,
		Right
	}

	/// <summary>
	/// Each value is the pixel count divided by 96 and rounded. Two pixels is 2 / 96 ≈ 0.020833,
	/// and 45 pixels is 45 / 96 = 0.46875 exactly. The table lists only the counts named here, not
	/// every count in order.
	/// </summary>
	internal static class InchesForPixelsAt96Dpi
	{
		public const float ZeroPixels = 0f;
		public const float OnePixel = .010417f;
		public const float TwoPixels = .020833f;
		public const float ThreePixels = .031250f;
		public const float FourPixels = .041670f;
		public const float FivePixels = .052083f;
		public const float SixPixels = .062500f;
		public const float SevenPixels = .072917f;
		public const float EightPixels = .083333f;
		public const float NinePixels = .093750f;
		public const float TenPixels = .104170f;
		public const float ElevenPixels = .114583f;
		/// <summary>
		/// Exact: 12 / 96 = 0.125, and likewise 24 / 96 = 0.25 below.
		/// </summary>
		public const float TwelvePixels = .125f;
		public const float ThirteenPixels = .135417f;
		public const float FourteenPixels = .145833f;
		public const float FifteenPixels = .156250f;
		public const float SixteenPixels = .166670f;
		public const float NinteenPixels = .197917f;
		public const float TwentyPixels = .208330f;
		public const float TwentyOnePixels = .218750f;
		public const float TwentyTwoPixels = .229167f;
		public const float TwnetyThreePixels = .239583f;
		public const float TwentyFourPixels = .250f;
		public const float TwentyFivePixels = .260417f;
		public const float TwentySixPixels = .270833f;
		public const float ThirtyThreePixels = .343750f;
		public const float FortyFivePixels = .468750f;
		public const float FiftyPixels = .520830f;
		public const float SixtyPixels = .625f;
		public const float SeventyPixels = .729190f;
		/// <summary>
		/// 64 / 96 ≈ 0.666667; it comes after SeventyPixels and is not in ascending order.
		/// </summary>
		public const float SixtyFourPixels = .666667f;
		/// <summary>
		/// The only entry above one inch: 110 / 96 ≈ 1.14583.
		/// </summary>
		public const float OneHundredTenPixels = 1.145830f;
	}

	/// <summary>
	/// The direction of one step of a numeric up or down control.
	/// </summary>
	internal enum NumericDirection
	{
		Up,
		Down
	}
}
