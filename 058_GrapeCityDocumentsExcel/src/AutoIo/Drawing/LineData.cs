/*
 * A plain container for GradientStops, ColorRange and NameValuePair. EffectFormat allocates one on
 * the first write to Colors, Stops or Pattern and shares it among those three.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class LineData
  {
    private GradientStops colors;
    private ColorRange stops;
    private NameValuePair pattern;

    public GradientStops Colors
    {
      get => this.colors;
      set => this.colors = value;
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
