/*
 * Font style choice for these tools: normal or italic.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums
{
	internal enum FontStyle
	{
		Normal,
		Italic
	}
}
