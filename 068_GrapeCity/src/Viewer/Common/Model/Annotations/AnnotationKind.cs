/*
 * Annotation kinds: text, shapes, arrow, balloon, line, image, plus None.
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
        Image
    }
}
