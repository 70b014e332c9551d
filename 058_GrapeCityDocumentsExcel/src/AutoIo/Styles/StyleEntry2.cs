/*
 * Carries an indent, a text value and nested alignment data, and supports deep copy and comparison
 * by value. Clone makes a shallow copy and then swaps in a copy of Alignment, which is the only
 * field holding a mutable nested object. Equals and GetHashCode both read Indent, Text and
 * Alignment.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class StyleEntry2 : IAlignmentData, ICopyable<StyleEntry2>
  {
    private int? _indent;
    private string _text;
    private CellStyleData2 _alignment;

    public int? Indent
    {
      get { return this._indent; }
      set { this._indent = value; }
    }

    public string Text
    {
      get { return this._text; }
      set { this._text = value; }
    }

    public CellStyleData2 Alignment
    {
      get { return this._alignment; }
      set { this._alignment = value; }
    }

    public StyleEntry2 Clone()
    {
      var result = (StyleEntry2)MemberwiseClone();
      // Without this step the clone and the original would share one Alignment object, and a
      // change through either would show in both.
      result.Alignment = this.Alignment?.Clone();
      return result;
    }

    public override bool Equals(object obj)
    {
      if (!(obj is StyleEntry2 another))
        return false;

      return this.Indent == another.Indent && this.Text == another.Text &&
             EqualityComparer<CellStyleData2>.Default.Equals(this.Alignment, another.Alignment);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = 418420499;
        hashCode = hashCode * -1521134295 + this.Indent.GetHashCode();
        hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Text);
        // The default comparer gives 0 for a null Alignment instead of throwing, so an entry
        // without alignment still hashes.
        hashCode = hashCode * -1521134295 + EqualityComparer<CellStyleData2>.Default.GetHashCode(this.Alignment);
        return hashCode;
      }
    }
  }
}
