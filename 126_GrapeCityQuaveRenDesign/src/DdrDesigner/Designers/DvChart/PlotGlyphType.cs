/*
 * Names the kinds of plot glyph, from details through custom labels.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	internal enum PlotGlyphType
	{
		Details,
		Color,
		Shape,
		Size,
		Values,
		Category,
		Text,
		Pointer,
		CustomLabel
	}
}
