/*
 * Selects how map colors are assigned: by range, by palette or custom.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal enum ColorRuleType
	{
		ColorRange,
		ColorPalette,
		Custom
	}
}
