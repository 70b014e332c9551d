/*
 * Lists the kinds of annotation; None is zero, so an unset value means no annotation.
 */
namespace GrapeCity.Viewer.Common.Model.Annotations
{
	public enum AnnotationKind
	{
		None,
		Text,
		Circle,
		Square,
		Arrow,
		Balloon,
		Line,
		Image,
	}
}
