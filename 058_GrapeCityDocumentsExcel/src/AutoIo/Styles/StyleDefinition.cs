/*
 * Groups text captions, a format value and an optional visibility flag into an object that can be
 * deep-copied and compared by content. Clone copies every field and then replaces Format with its
 * own copy, so editing the clone's Format leaves the original alone. The strings can stay shared
 * because strings are immutable. Equals and GetHashCode cover the same five properties.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class StyleDefinition : ICopyable<StyleDefinition>
  {
    private string _title;
    private string _subtitle;
    private string _footer;
    private DoubleOrTextValue _format;
    private bool? _visible;

    public string Title
    {
      get { return this._title; }
      set { this._title = value; }
    }

    public string Subtitle
    {
      get { return this._subtitle; }
      set { this._subtitle = value; }
    }

    public string Footer
    {
      get { return this._footer; }
      set { this._footer = value; }
    }

    public DoubleOrTextValue Format
    {
      get { return this._format; }
      set { this._format = value; }
    }

    public bool? Visible
    {
      get { return this._visible; }
      set { this._visible = value; }
    }

    public StyleDefinition Clone()
    {
      // MemberwiseClone copies the field references as they are, so without the next line both
      // objects would share one Format instance.
      var result = (StyleDefinition)MemberwiseClone();
      result.Format = this.Format?.Clone();
      return result;
    }

    public override bool Equals(object obj)
    {
      if (!(obj is StyleDefinition another))
        return false;

      // Format goes through the default comparer. It handles null on either side (two nulls are
      // equal, null and non-null are not) before it calls the type's own Equals.
      return this.Title == another.Title && this.Subtitle == another.Subtitle && this.Footer == another.Footer &&
             EqualityComparer<DoubleOrTextValue>.Default.Equals(this.Format, another.Format) &&
             this.Visible == another.Visible;
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = 845323262;
        hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Title);
        hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Subtitle);
        hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Footer);
        hashCode = hashCode * -1521134295 + EqualityComparer<DoubleOrTextValue>.Default.GetHashCode(this.Format);
        // A null bool? hashes to 0, as false does, so the hash can't tell those two Visible states
        // apart; Equals still can.
        hashCode = hashCode * -1521134295 + this.Visible.GetHashCode();
        return hashCode;
      }
    }
  }
}
