/*
 * Visual representation choices, from SelectOneFromMany at 0 to SingleValue at 3.
 */
namespace GrapeCity.Viewer.Common.ViewModel
{
	public enum VisualRepresentation
	{
		SelectOneFromMany = 0,
		MultiValue = 1,
		MultiLine = 2,
		SingleValue = 3
	}
}
