/*
 * Holds seven string attributes of a font: name, family, style, weight, script, charset and
 * scheme. No field has a default, so all seven start null.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class FontInfo2
  {
    private string name;
    private string family;
    private string style;
    private string weight;
    private string script;
    private string charset;
    private string scheme;

    /// <summary>
    /// Every field is an immutable string, so MemberwiseClone gives a copy that can be changed
    /// without touching the source; unset fields stay null in the copy.
    /// </summary>
    public global::GrapeCity.Documents.Excel.Drawing.OOModels.FontInfo2 Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.FontInfo2) this.MemberwiseClone();

    public string Name
    {
      get => name;
      set => name = value;
    }

    public string Family
    {
      get => family;
      set => family = value;
    }

    public string Style
    {
      get => style;
      set => style = value;
    }

    public string Weight
    {
      get => weight;
      set => weight = value;
    }

    public string Script
    {
      get => script;
      set => script = value;
    }

    public string Charset
    {
      get => charset;
      set => charset = value;
    }

    public string Scheme
    {
      get => scheme;
      set => scheme = value;
    }
  }
}
