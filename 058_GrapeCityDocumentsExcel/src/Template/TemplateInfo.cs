/*
 * Carries a template's name, path, style node, index, label and tag as plain settable values. A
 * new instance holds null or zero in each of them until a caller fills it in.
 */
namespace GrapeCity.Documents.Excel.Template
{
  internal class TemplateInfo
  {
    public string Name;
    public string Path;
    private SyntaxNode2 style;
    private int index;
    private string label;
    private string tag;

    public SyntaxNode2 Style
    {
      get => this.style;
      set => this.style = value;
    }

    public int Index
    {
      get => this.index;
      set => this.index = value;
    }

    public string Label
    {
      get => label;
      set => label = value;
    }

    public string Tag
    {
      get => tag;
      set => tag = value;
    }

    public TemplateInfo()
    {
    }
  }
}
