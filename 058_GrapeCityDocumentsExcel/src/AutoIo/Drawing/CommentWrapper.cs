/*
 * Holds one ShapeAppearance; ShapeContainer creates this wrapper on first assignment to Comment.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class CommentWrapper
{
  private ShapeAppearance comment;

  public ShapeAppearance Comment
  {
    get => this.comment;
    set => this.comment = value;
  }
}
