namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Single nullable FillFormat slot with no defaults.
/// </summary>
internal class BorderFormat
{
  private FillFormat stroke;

  public FillFormat Stroke
  {
    get => this.stroke;
    set => this.stroke = value;
  }
}
