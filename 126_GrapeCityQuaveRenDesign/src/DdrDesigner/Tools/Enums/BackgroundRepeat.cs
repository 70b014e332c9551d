/*
 * Says how a background image tiles: both ways, not at all, horizontally or vertically.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums
{
	internal enum BackgroundRepeat
	{
		Repeat,
		NoRepeat,
		RepeatX,
		RepeatY
	}
}
