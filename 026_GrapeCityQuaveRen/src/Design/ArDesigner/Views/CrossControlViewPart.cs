/*
 * Names the parts of a cross control view: none, top, middle and bottom.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.Views
{
	internal enum CrossControlViewPart
	{
		None,
		Top,
		Middle,
		Bottom,
	}
}
