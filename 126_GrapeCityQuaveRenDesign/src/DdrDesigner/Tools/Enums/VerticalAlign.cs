/*
 * Sets vertical alignment: top, middle or bottom.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums
{
	internal enum VerticalAlign
	{
		Top,
		Middle,
		Bottom
	}
}
