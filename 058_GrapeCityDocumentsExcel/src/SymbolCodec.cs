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
    // The key body codec is the one 154's KeyTransform (the same class there) uses.
    public string Encode(string value)
    {
      return GrapeCity.Documents.OpenType.KeyCodec.Encode(value);
    }
    public string Decode(string value)
    {
      return GrapeCity.Documents.OpenType.KeyCodec.Decode(value);
    }

  }
}
