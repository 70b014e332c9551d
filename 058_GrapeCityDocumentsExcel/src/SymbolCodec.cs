namespace GrapeCity.Documents.Excel
{
  internal class SymbolCodec
  {
    private readonly string text;
    private readonly string tag;
    public SymbolCodec(string text, string tag = "A0")
    {
      this.text = text;
      // Tag is always '#' followed by the given tag, so the default gives '#A0'.
      this.tag = "#" + tag;
    }
    protected string Text
    {
      get
      {
        return this.text;
      }
    }
    public string Tag
    {
      get
      {
        return this.tag;
      }
    }
    public string Encode(string value)
    {
      return ass.a(value);
    }
    public string Decode(string value)
    {
      return ass.b(value);
    }

  }
}
