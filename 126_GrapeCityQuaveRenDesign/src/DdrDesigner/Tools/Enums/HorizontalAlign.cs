/*
 * Sets horizontal alignment: left, center or right.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums
{
	internal enum HorizontalAlign
	{
		Left,
		Center,
		Right
	}
}
