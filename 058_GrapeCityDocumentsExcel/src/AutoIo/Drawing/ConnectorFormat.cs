namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Start and End have different types, IntegerValue and PercentValue, so they are not interchangeable.
/// </summary>
internal class ConnectorFormat
{
  private IntegerValue start;
  private PercentValue end;

  public IntegerValue Start
  {
    get => this.start;
    set => this.start = value;
  }

  public PercentValue End
  {
    get => this.end;
    set => this.end = value;
  }
}
