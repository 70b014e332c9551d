/*
 * Lists line styles from none and solid through the dash patterns to double.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums
{
	internal enum LineStyle
	{
		None,
		Solid,
		Dashed,
		Dotted,
		DashDot,
		DashDotDot,
		Double
	}
}
