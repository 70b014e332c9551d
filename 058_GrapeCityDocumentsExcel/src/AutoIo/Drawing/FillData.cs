/*
 * A plain container for an AnchorQuad, a ColorRange and a NameValuePair. LineFormat allocates one
 * on the first write to Primary, Stops or Pattern.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class FillData
  {
    private AnchorQuad primary;
    private ColorRange stops;
    private NameValuePair pattern;

    public AnchorQuad Primary
    {
      get => this.primary;
      set => this.primary = value;
    }

    public ColorRange Stops
    {
      get => this.stops;
      set => this.stops = value;
    }

    public NameValuePair Pattern
    {
      get => this.pattern;
      set => this.pattern = value;
    }
  }
}
