/*
 * Keeps a Name string and two separate PartFormats, Start and End. Nothing links Start to End, and
 * the same instance may be assigned to both.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TrendlineFormat
{
  private string name;
  private PartFormats start;
  private PartFormats end;

  public string Name
  {
    get => this.name;
    set => this.name = value;
  }

  public PartFormats Start
  {
    get => this.start;
    set => this.start = value;
  }

  public PartFormats End
  {
    get => this.end;
    set => this.end = value;
  }
}
