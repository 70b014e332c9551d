/*
 * Adds nothing to CommentShapeBase beyond a parameterless constructor.
 */
namespace GrapeCity.Documents.Excel;

internal class DefaultCommentShape : CommentShapeBase
{
    public DefaultCommentShape()
    {
    }
}
