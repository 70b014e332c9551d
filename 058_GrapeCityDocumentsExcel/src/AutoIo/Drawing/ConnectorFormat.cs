namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Start and End have different types, Brush2 and FillFormat, so they are not interchangeable.
/// </summary>
internal class ConnectorFormat
{
  private Brush2 start;
  private FillFormat end;

  public Brush2 Start
  {
    get => this.start;
    set => this.start = value;
  }

  public FillFormat End
  {
    get => this.end;
    set => this.end = value;
  }
}
