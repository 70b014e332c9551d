namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Address and Target are both PercentValue references and start null.
/// </summary>
internal class HyperlinkFormat
{
  private PercentValue address;
  private PercentValue target;

  public PercentValue Address
  {
    get => this.address;
    set => this.address = value;
  }

  public PercentValue Target
  {
    get => this.target;
    set => this.target = value;
  }
}
