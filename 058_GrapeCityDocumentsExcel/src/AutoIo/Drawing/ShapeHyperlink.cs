/*
 * Adds a Target string and an OptionGroup to the ten string slots inherited from ShapeStrings; all
 * of them start null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ShapeHyperlink : ShapeStrings
  {
    private string target;
    private OptionGroup arrow;

    public string Target
    {
      get => this.target;
      set => this.target = value;
    }

    public OptionGroup Arrow
    {
      get => this.arrow;
      set => this.arrow = value;
    }
  }
}
