namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Single nullable Brush2 slot; DataLabelsFormat creates this type lazily through its Fill
/// property.
/// </summary>
internal class MarkerFormat
{
  private Brush2 fill;

  public Brush2 Fill
  {
    get => this.fill;
    set => this.fill = value;
  }
}
