namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Width and Height are separate FillFormat references, and Area is a IntegerValue; all start null.
/// </summary>
internal class LayoutFormat
{
  private IntegerValue area;
  private FillFormat width;
  private FillFormat height;

  public IntegerValue Area
  {
    get => this.area;
    set => this.area = value;
  }

  public FillFormat Width
  {
    get => this.width;
    set => this.width = value;
  }

  public FillFormat Height
  {
    get => this.height;
    set => this.height = value;
  }
}
