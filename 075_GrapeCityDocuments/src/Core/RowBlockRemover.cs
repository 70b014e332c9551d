/*
 * Deletes the content a row-based template block spans, together with its marks. Subclasses set
 * startMark, endMark and rangeToDelete. They decide through IsStartTextAllowed and
 * IsEndTextAllowed which texts may stand beside the end mark in its row, and IsLeadingClear and
 * IsTrailingClear apply those checks. Remove then deletes the placeholder text and the row range,
 * runs paragraph cleanup and strips the template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    using Text = GrapeCity.Documents.Word.Text;
  internal abstract class RowBlockRemover
  {
    private protected TemplateNode startMark;
    private protected TemplateNode endMark;
    private protected Range rangeToDelete;
    protected static HashSet<ContentKind> IgnoredContentKinds = new HashSet<ContentKind>()
    {
      ContentKind.am,
      ContentKind.ac,
      ContentKind.al,
      ContentKind.an,
      ContentKind.ap,
      ContentKind.p,
      ContentKind.ak,
      ContentKind.f,
      ContentKind.Section2,
      ContentKind.Table2
    };

    /// <summary>
    /// The order of the steps matters: the placeholder text found between the first two child marks
    /// goes first, then the row range, then paragraph cleanup. The cleanup happens wholly in
    /// ParagraphCleanup's construction and disposal, since the using block is empty. Returns true
    /// only when an end mark exists and exactly one child remains afterwards.
    /// </summary>
    public virtual bool Remove()
    {
      if (this.startMark.Children.Count > 1)
        this.FindDeletableText().Delete();
      if (this.rangeToDelete != null)
        this.DeleteRowRange(this.rangeToDelete);
      using (new ParagraphCleanup(this.startMark))
      {
      }
      this.startMark.RemoveTemplate();
      return this.endMark != null && this.startMark.Children.Count == 1;
    }

    protected RowBlockRemover()
    {
    }

    /// <summary>
    /// When both endpoints have kind c (cast to Row), the range is deleted whole. Within a single
    /// row only cell contents go. Across rows, the partial cells in the first and last rows are
    /// cleared, and then the row span, built before those edits, is deleted.
    /// </summary>
    protected void DeleteRowRange(Range range)
    {
      bool startIsRow = range.Start.Content.ContentKind == ContentKind.c;
      bool endIsRow = range.End.Content.ContentKind == ContentKind.c;
      Row startRow = startIsRow ? range.Start.Content as Row : range.Start.Content.FindAncestor<Row>();
      Row endRow = endIsRow ? range.End.Content as Row : range.End.Content.FindAncestor<Row>();
      bool sameRow = startRow == endRow;
      if (startIsRow && endIsRow)
      {
        range.Delete();
      }
      else
      {
        if (!sameRow)
        {
          Marker start = startIsRow ? range.Start : startRow.End;
          Marker end = endIsRow ? endRow.End : endRow.Start;
          Range rows = new Range(range.OwnerBody, start, end);
          if (!startIsRow)
            RowBlockRemover.DeleteCellRange(new Range(range.OwnerBody, range.Start, startRow.End));
          if (!endIsRow)
            RowBlockRemover.DeleteCellRange(new Range(range.OwnerBody, endRow.Start, range.End));
          rows.Delete();
        }
        else
          RowBlockRemover.DeleteCellRange(new Range(range.OwnerBody, range.Start, range.End));
      }
    }

    /// <summary>
    /// An endpoint on a row stands for that row's first or last cell. Across cells, the walk
    /// follows Next from the first cell to the last and clears each cell's contents between its
    /// start and end markers, clipped to range at both ends. The last cell must therefore be
    /// reachable through Next.
    /// </summary>
    protected static void DeleteCellRange(Range range)
    {
      Cell cell1 = range.Start.Content.ContentKind == ContentKind.c ? (range.Start.Content as Row).Children.First<ContentObject>() as Cell : range.Start.Content.FindAncestor<Cell>();
      Cell cell2 = range.End.Content.ContentKind == ContentKind.c ? (range.End.Content as Row).Children.Last<ContentObject>() as Cell : range.End.Content.FindAncestor<Cell>();
      if (cell1 == cell2)
      {
        range.Delete();
      }
      else
      {
        Cell cell3 = cell1;
        while (true)
        {
          if (cell3 == cell1)
            new Range(cell3.ParentBody, range.Start, cell3.End.Previous).Delete();
          else if (cell3 == cell2)
          {
            new Range(cell3.ParentBody, cell3.Start.Next, range.End).Delete();
            break;
          }
          else
            new Range(cell3.ParentBody, cell3.Start.Next, cell3.End.Previous).Delete();
          cell3 = cell3.Next;
        }
      }
    }

    protected bool IsLeadingClear()
    {
      Range range = new Range(this.startMark.Text.ParentBody, RowBlockRemover.GetCell(this.endMark.Text).Row.Start.Next, this.endMark.Text.Start);
      return this.AllTextsMatch(range, (Func<Text, bool>) (a => this.IsStartTextAllowed(a)));
    }

    protected abstract bool IsStartTextAllowed(Text text);

    protected bool IsTrailingClear()
    {
      Range range = new Range(this.startMark.Text.ParentBody, this.endMark.EndText.End.Next, RowBlockRemover.GetCell(this.endMark.EndText).Row.End);
      return this.AllTextsMatch(range, (Func<Text, bool>) (a => this.IsEndTextAllowed(a)));
    }

    protected abstract bool IsEndTextAllowed(Text text);

    /// <summary>
    /// Walks markers up to but excluding range.End, skipping markers without content. Any content
    /// kind listed in IgnoredContentKinds fails the check at once, and each text (kind i) must
    /// satisfy predicate.
    /// </summary>
    protected bool AllTextsMatch(Range range, Func<Text, bool> predicate)
    {
      for (Marker marker = range.Start; marker != range.End; marker = marker.Next)
      {
        ContentObject content = marker.Content;
        if (content != null)
        {
          if (RowBlockRemover.IgnoredContentKinds.Contains(content.ContentKind))
            return false;
          if (content.ContentKind == ContentKind.i && !predicate(content as Text))
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Needs at least two child marks. It checks the text right after the first child's end text,
    /// then the text right before the second child, and throws if neither is a placeholder.
    /// </summary>
    protected Text FindDeletableText()
    {
      TemplateNode first = this.startMark.Children[0];
      TemplateNode second = this.startMark.Children[1];
      Text text1 = first.EndText.Next;
      if (text1 != null && this.IsPlaceholderText(text1))
        return text1;
      Text text2 = second.Text.Previous;
      if (text2 != null && this.IsPlaceholderText(text2))
        return text2;
      throw new InvalidOperationException();
    }

    protected static Cell GetCell(Text text) => text.FindAncestor<Cell>();

    private bool IsPlaceholderText(Text text) => text.HasState && text.State.HasScope && text.State.Scope.Kind == MarkerKind.d;
  }
}
