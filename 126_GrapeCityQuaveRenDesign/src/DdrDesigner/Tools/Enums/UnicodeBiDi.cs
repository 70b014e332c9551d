/*
 * Bidirectional text handling: normal, embedding or override.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums
{
	internal enum UnicodeBiDi
	{
		Normal,
		Embed,
		BidiOverride
	}
}
