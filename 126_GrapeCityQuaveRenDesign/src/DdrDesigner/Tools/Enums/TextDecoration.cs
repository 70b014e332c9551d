/*
 * Lists text decorations, from none through double underline.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums
{
	internal enum TextDecoration
	{
		None,
		Underline,
		Overline,
		LineThrough,
		DoubleUnderline,
	}
}
