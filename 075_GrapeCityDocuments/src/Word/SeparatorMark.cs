/*
 * A mark object that may sit only inside a Run; FootnoteCollection.EnsureSeparator places one in
 * the separator note's body. Previous and Next walk the parent body's linked content from this
 * mark's Start or End. AppendText writes a single control character, so the mark takes one
 * position in extracted text.
 */
using GrapeCity.Documents.Core;
using System;
using System.Globalization;
using System.Text;

namespace GrapeCity.Documents.Word
{
  public class SeparatorMark : ContentObject, IBrowsable<SeparatorMark>
  {
    internal SeparatorMark(Body parentBody)
      : base(parentBody, true)
    {
    }

    private static readonly Type[] contentTypes = new Type[1]
    {
      typeof (Run)
    };

    [Navigation]
    public SeparatorMark Previous
    {
      get
      {
        return this.ParentBody.findPreviousContentByDoubleLinkedList<SeparatorMark>(this.Start, null, null);
      }
    }

    [Navigation]
    public SeparatorMark Next
    {
      get
      {
        return this.ParentBody.findNextContentByDoubleLinkedList<SeparatorMark>(this.End, null, null);
      }
    }

    [Navigation]
    public Run ParentRun
    {
      get
      {
        return this.ParentContent as Run;
      }
    }

    internal override Core.ContentKind ContentKind
    {
      get
      {
        return Core.ContentKind.y;
      }
    }

    internal override Type[] AllowedParentTypes
    {
      get
      {
        return SeparatorMark.contentTypes;
      }
    }

    /// <summary>
    /// The mark carries no state of its own, so a clone is a new mark bound to the target body.
    /// </summary>
    internal override ContentObject Clone(Body parentBody)
    {
      return new SeparatorMark(parentBody);
    }

    internal override void AppendText(StringBuilder sb)
    {
      sb.Append('\u001F'.ToString(CultureInfo.InvariantCulture));
    }
  }
}
