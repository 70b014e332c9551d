/*
 * A record held by ShapeGeometry.Metadata: an IntegerValue Id, four strings, two NamedItem values
 * and an OptionGroup. Every field starts null, and each setter stores the reference as given, with
 * no validation or copying. A NamedItem that is shared and changed elsewhere is therefore seen
 * here too.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ShapeMetadata
  {
    private IntegerValue id;
    private string label;
    private string altText;
    private string tag;
    private string hint;
    private NamedItem offset;
    private NamedItem size;
    private OptionGroup arrow;

    public IntegerValue Id
    {
      get => this.id;
      set => this.id = value;
    }

    public string Label
    {
      get => this.label;
      set => this.label = value;
    }

    public string AltText
    {
      get => this.altText;
      set => this.altText = value;
    }

    public string Tag
    {
      get => this.tag;
      set => this.tag = value;
    }

    public string Hint
    {
      get => this.hint;
      set => this.hint = value;
    }

    public NamedItem Offset
    {
      get => this.offset;
      set => this.offset = value;
    }

    public NamedItem Size
    {
      get => this.size;
      set => this.size = value;
    }

    public OptionGroup Arrow
    {
      get => this.arrow;
      set => this.arrow = value;
    }
  }
}
