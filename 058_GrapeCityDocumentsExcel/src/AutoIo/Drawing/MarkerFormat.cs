namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Single nullable IntegerValue slot; DataLabelsFormat creates this type lazily through its Fill
/// property.
/// </summary>
internal class MarkerFormat
{
  private IntegerValue fill;

  public IntegerValue Fill
  {
    get => this.fill;
    set => this.fill = value;
  }
}
