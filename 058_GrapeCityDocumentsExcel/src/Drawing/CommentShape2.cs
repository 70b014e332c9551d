/*
 * Wraps a CommentShape core as a shape of type Comment; Duplicate copies the core and wraps the
 * copy in another CommentShape2.
 */
using System;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class CommentShape2 : ShapeBase2
  {
    internal CommentShape Core
    {
      get => owner as CommentShape;
      set => owner = value;
    }

    public override ShapeType Type => ShapeType.Comment;
    public override IShape Duplicate()
    {
      return GetOrCreateExtension<CommentShape2>(Core.Duplicate());
    }
  }
}
