/*
 * Holds an optional width and a margin; Clone copies the Margin separately so the two objects
 * don't share it.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class StyleSize : ICopyable<StyleSize>
  {
    private double? _width;
    private Triplet _margin;

    public double? Width
    {
      get { return this._width; }
      set { this._width = value; }
    }

    public Triplet Margin
    {
      get { return this._margin; }
      set { this._margin = value; }
    }

    public StyleSize Clone()
    {
      var result = (StyleSize)MemberwiseClone();
      result.Margin = this.Margin?.Clone();
      return result;
    }
  }
}
