namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Width and Height are separate PercentValue references, and Area is a IntegerValue; all start null.
/// </summary>
internal class LayoutFormat
{
  private IntegerValue area;
  private PercentValue width;
  private PercentValue height;

  public IntegerValue Area
  {
    get => this.area;
    set => this.area = value;
  }

  public PercentValue Width
  {
    get => this.width;
    set => this.width = value;
  }

  public PercentValue Height
  {
    get => this.height;
    set => this.height = value;
  }
}
