namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Single nullable PercentValue slot with no defaults.
/// </summary>
internal class LabelFormat
{
  private PercentValue font;

  public PercentValue Font
  {
    get => this.font;
    set => this.font = value;
  }
}
