/*
 * The three toggleable font styles: bold, italic, and underline.
 */
namespace GrapeCity.QuaveRen.Design
{
	internal enum FontProperties
	{
		FontBold,
		FontItalic,
		FontUnderLine
	}
}
