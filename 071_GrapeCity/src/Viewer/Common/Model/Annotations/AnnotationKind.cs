/*
 * Annotation kinds with explicit values, from None at 0 to Image at 7.
 */
namespace GrapeCity.Viewer.Common.Model.Annotations
{
	public enum AnnotationKind
	{
		None = 0,
		Text = 1,
		Circle = 2,
		Square = 3,
		Arrow = 4,
		Balloon = 5,
		Line = 6,
		Image = 7
	}
}
