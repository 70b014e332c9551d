/*
 * A plain container for a string Key, two AnchorQuad values and a NameValuePair. FillFormat2
 * creates it on the first write to any of those four properties and forwards its getters here.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class FillBase
  {
    private string key;
    private AnchorQuad primary;
    private AnchorQuad secondary;
    private NameValuePair pattern;

    public string Key
    {
      get => this.key;
      set => this.key = value;
    }

    public AnchorQuad Primary
    {
      get => this.primary;
      set => this.primary = value;
    }

    public AnchorQuad Secondary
    {
      get => this.secondary;
      set => this.secondary = value;
    }

    public NameValuePair Pattern
    {
      get => this.pattern;
      set => this.pattern = value;
    }
  }
}
