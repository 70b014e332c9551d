/*
 * Wraps a ThreadedCommentShape core as a shape of type CommentThreaded; Duplicate copies the core
 * and wraps the copy in a new ThreadedCommentShape2.
 */
using System;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ThreadedCommentShape2 : ShapeBase2
  {
    internal ThreadedCommentShape Core
    {
      get => owner as ThreadedCommentShape;
      set => owner = value;
    }

    public override ShapeType Type => ShapeType.CommentThreaded;
    public override IShape Duplicate()
    {
      return GetOrCreateExtension<ThreadedCommentShape2>(Core.Duplicate());
    }
  }
}
