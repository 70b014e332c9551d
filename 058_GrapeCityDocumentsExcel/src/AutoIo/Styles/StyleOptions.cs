/*
 * Keeps optional horizontal, vertical and wrap settings and supports copy and comparison by value.
 * All three fields are nullable value types, so Clone's memberwise copy is already independent.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class StyleOptions : ICopyable<StyleOptions>
  {
    private TextOrientation? _horizontal;
    private ContainerDisplayMode? _vertical;
    private bool? _wrapped;

    public TextOrientation? Horizontal
    {
      get { return this._horizontal; }
      set { this._horizontal = value; }
    }

    public ContainerDisplayMode? Vertical
    {
      get { return this._vertical; }
      set { this._vertical = value; }
    }

    public bool? Wrapped
    {
      get { return this._wrapped; }
      set { this._wrapped = value; }
    }

    public StyleOptions Clone()
    {
      return (StyleOptions)MemberwiseClone();
    }

    public override bool Equals(object obj)
    {
      if (!(obj is StyleOptions another))
        return false;

      // Each comparison is lifted: an unset setting matches only another unset one, so a null
      // Wrapped differs from false.
      return this.Horizontal == another.Horizontal && this.Vertical == another.Vertical && this.Wrapped == another.Wrapped;
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = -1288454446;
        hashCode = hashCode * -1521134295 + this.Horizontal.GetHashCode();
        hashCode = hashCode * -1521134295 + this.Vertical.GetHashCode();
        // Wrapped null and false both hash to 0; Equals still separates them.
        hashCode = hashCode * -1521134295 + this.Wrapped.GetHashCode();
        return hashCode;
      }
    }
  }
}
