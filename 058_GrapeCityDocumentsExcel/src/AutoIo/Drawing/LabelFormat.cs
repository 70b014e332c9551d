namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Single nullable FillFormat slot with no defaults.
/// </summary>
internal class LabelFormat
{
  private FillFormat font;

  public FillFormat Font
  {
    get => this.font;
    set => this.font = value;
  }
}
