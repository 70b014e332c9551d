/*
 * Converts report Length values into the units Word markup uses: whole twips as an integer or
 * invariant string, EMU via ContentAlignment.TwipsEmu, whole points with a "pt" suffix, and
 * eighths of a point.
 */
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class LengthExtensions
	{
		public static int ToTwipsInt(this Length length)
		{
			return (int)length.ToTwips();
		}
		public static string ToDocxTwips(this Length length)
		{
			return ((int)length.ToTwips()).ToString(CultureInfo.InvariantCulture);
		}
		public static int ToDocxEmu(this Length length)
		{
			return (int)length.ToTwips() * ContentAlignment.TwipsEmu;
		}
		public static string ToPointsString(this Length length)
		{
			if (length == null)
				return null;
			return ((int)length.ToPoints()) + "pt";
		}
		public static uint ToEighthsOfPoint(this Length length)
		{
			// Points are truncated before multiplying, so 10.9pt gives 80, not 87.
			return (uint)length.ToPoints() * 8;
		}
		public static bool IsZeroOrEmpty(this Length length)
		{
			return length == null || !length.IsValid || length.IsZero || length == Length.Empty;
		}
	}
}
