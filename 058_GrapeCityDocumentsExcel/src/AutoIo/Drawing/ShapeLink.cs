/*
 * Holds an Address string, a ShapeHyperlink and an OptionGroup. The hyperlink's own Arrow is a
 * separate OptionGroup field from this one.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ShapeLink
  {
    private string address;
    private ShapeHyperlink hyperlink;
    private OptionGroup arrow;

    public string Address
    {
      get => this.address;
      set => this.address = value;
    }

    public ShapeHyperlink Hyperlink
    {
      get => this.hyperlink;
      set => this.hyperlink = value;
    }

    public OptionGroup Arrow
    {
      get => this.arrow;
      set => this.arrow = value;
    }
  }
}
