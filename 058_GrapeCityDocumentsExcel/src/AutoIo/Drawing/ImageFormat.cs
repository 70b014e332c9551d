namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Single nullable Brush2 slot with no default.
/// </summary>
internal class ImageFormat
{
  private Brush2 source;

  public Brush2 Source
  {
    get => this.source;
    set => this.source = value;
  }
}
