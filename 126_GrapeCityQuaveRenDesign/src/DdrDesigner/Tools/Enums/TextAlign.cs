/*
 * Text alignment values; General is value 0, so it is the default for an unset field.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums
{
	internal enum TextAlign
	{
		General,
		Left,
		Center,
		Right,
		Justify
	}
}
