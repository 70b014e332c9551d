namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Address and Target are both FillFormat references and start null.
/// </summary>
internal class HyperlinkFormat
{
  private FillFormat address;
  private FillFormat target;

  public FillFormat Address
  {
    get => this.address;
    set => this.address = value;
  }

  public FillFormat Target
  {
    get => this.target;
    set => this.target = value;
  }
}
