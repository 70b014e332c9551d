/*
 * Names the three map view kinds: custom, element and data bound.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal enum ViewType
	{
		Custom,
		Element,
		DataBound
	}
}
