/*
 * Ways to present a value: select one from many, multiple values, multiline, or a single value.
 */
namespace GrapeCity.Viewer.Common.ViewModel
{
	public enum VisualRepresentation
	{
		SelectOneFromMany,
		MultiValue,
		MultiLine,
		SingleValue,
	}
}
