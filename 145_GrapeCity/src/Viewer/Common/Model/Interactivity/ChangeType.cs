/*
 * Classifies a change as needing nothing, a relayout, a repaint, or an action; None is the
 * default.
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
