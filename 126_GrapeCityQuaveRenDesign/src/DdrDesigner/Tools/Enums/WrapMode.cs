/*
 * Text wrapping: none, at word boundaries or at any character.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums
{
	internal enum WrapMode
	{
		NoWrap,
		WordWrap,
		CharWrap
	}
}
