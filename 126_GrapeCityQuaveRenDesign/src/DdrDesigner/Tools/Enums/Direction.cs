/*
 * Sets the text direction: left-to-right or right-to-left.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums
{
	internal enum Direction
	{
		LTR,
		RTL
	}
}
