namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Single nullable PercentValue slot with no defaults.
/// </summary>
internal class AxisFormat
{
  private PercentValue style;

  public PercentValue Style
  {
    get => this.style;
    set => this.style = value;
  }
}
