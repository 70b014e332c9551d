/*
 * The kind of change an interaction causes: none, relayout, repaint or action.
 */
namespace GrapeCity.Viewer.Common.Model.Interactivity
{
	public enum ChangeType
	{
		None,
		Relayout,
		Repaint,
		Action
	}
}
