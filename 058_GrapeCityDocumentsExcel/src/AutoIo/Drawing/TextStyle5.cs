/*
 * Exposes two values through two separate lazily created holders. Font is stored as Formatting in
 * a FormattingHolder, and Effects is stored as Geometry in a GeometryHolder. Each getter returns
 * null until its own setter runs.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TextStyle5
{
  private FormattingHolder formatting;
  private GeometryHolder geometry;

  public ChartFormat2 Font
  {
    get => this.formatting?.Formatting;
    set
    {
      if (this.formatting == null)
        this.formatting = new FormattingHolder();
      this.formatting.Formatting = value;
    }
  }

  public ShapeGroup Effects
  {
    get => this.geometry?.Geometry;
    set
    {
      if (this.geometry == null)
        this.geometry = new GeometryHolder();
      this.geometry.Geometry = value;
    }
  }
}
