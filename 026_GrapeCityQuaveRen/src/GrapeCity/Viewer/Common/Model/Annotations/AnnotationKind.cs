/*
 * Enumerates the annotation shapes a viewer can place, with None as zero.
 */
namespace GrapeCity.Viewer.Common.Model.Annotations
{
	#region AnnotationKind
	public enum AnnotationKind
	{
		None	= 0,
		Text	= 1,
		Circle	= 2,
		Square	= 3,
		Arrow	= 4,
		Balloon	= 5,
		Line	= 6,
		Image	= 7,
	}
	#endregion
}
