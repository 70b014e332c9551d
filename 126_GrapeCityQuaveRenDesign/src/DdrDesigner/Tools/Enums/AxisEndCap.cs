/*
 * Chooses whether an axis line ends plainly or with an arrow.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums
{
	internal enum AxisEndCap
	{
		None,
		Arrow
	}
}
