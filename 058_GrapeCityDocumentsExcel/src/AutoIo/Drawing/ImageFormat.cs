namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Single nullable IntegerValue slot with no default.
/// </summary>
internal class ImageFormat
{
  private IntegerValue source;

  public IntegerValue Source
  {
    get => this.source;
    set => this.source = value;
  }
}
