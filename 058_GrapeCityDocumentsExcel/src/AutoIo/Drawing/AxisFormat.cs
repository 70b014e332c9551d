namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Single nullable FillFormat slot with no defaults.
/// </summary>
internal class AxisFormat
{
  private FillFormat style;

  public FillFormat Style
  {
    get => this.style;
    set => this.style = value;
  }
}
