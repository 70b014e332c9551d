/*
 * Kinds of designer element a context menu can open for.
 */
namespace GrapeCity.QuaveRen.Design
{
	public enum ContextMenuTypes
	{
		Section,
		Control,
		Report,
		RichText,
		Page,
		PageTab
	}
}
