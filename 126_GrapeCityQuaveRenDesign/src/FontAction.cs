/*
 * Font commands: toggle bold, italic or underline, or set the name or size.
 */
namespace GrapeCity.QuaveRen.Design
{
	internal enum FontAction
	{
		ToggleBold,
		ToggleItalic,
		ToggleUnderline,
		SetFontName,
		SetFontSize
	}
}
