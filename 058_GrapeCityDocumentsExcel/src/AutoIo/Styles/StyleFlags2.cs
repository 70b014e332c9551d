/*
 * Stores five optional settings, each null when unset, and supports copy and comparison by value.
 * Every field is a nullable value type, so the memberwise copy in Clone already gives a fully
 * independent object. Equals compares each setting with lifted equality, and GetHashCode folds the
 * same five into one number so the two stay consistent.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class StyleFlags2 : ICopyable<StyleFlags2>
  {
    private bool? _isVisible;
    private DatePart? _orientation;
    private WeekStartDay? _alignment;
    private bool? _wrap;
    private bool? _shrink;

    public bool? IsVisible
    {
      get { return this._isVisible; }
      set { this._isVisible = value; }
    }

    public DatePart? Orientation
    {
      get { return this._orientation; }
      set { this._orientation = value; }
    }

    public WeekStartDay? Alignment
    {
      get { return this._alignment; }
      set { this._alignment = value; }
    }

    public bool? Wrap
    {
      get { return this._wrap; }
      set { this._wrap = value; }
    }

    public bool? Shrink
    {
      get { return this._shrink; }
      set { this._shrink = value; }
    }

    public StyleFlags2 Clone()
    {
      // Enough only because no field holds a mutable object; a field that does would need its own
      // copy step here.
      return (StyleFlags2)MemberwiseClone();
    }

    public override bool Equals(object obj)
    {
      if (!(obj is StyleFlags2 another))
        return false;

      return this.IsVisible == another.IsVisible && this.Orientation == another.Orientation &&
             this.Alignment == another.Alignment && this.Wrap == another.Wrap && this.Shrink == another.Shrink;
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = -1167737108;
        // A null bool? hashes to 0, as false does, so IsVisible null and false give the same hash
        // and only Equals tells them apart.
        hashCode = hashCode * -1521134295 + this.IsVisible.GetHashCode();
        hashCode = hashCode * -1521134295 + this.Orientation.GetHashCode();
        hashCode = hashCode * -1521134295 + this.Alignment.GetHashCode();
        hashCode = hashCode * -1521134295 + this.Wrap.GetHashCode();
        hashCode = hashCode * -1521134295 + this.Shrink.GetHashCode();
        return hashCode;
      }
    }
  }
}
