namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Single nullable PercentValue slot with no defaults.
/// </summary>
internal class BorderFormat
{
  private PercentValue stroke;

  public PercentValue Stroke
  {
    get => this.stroke;
    set => this.stroke = value;
  }
}
