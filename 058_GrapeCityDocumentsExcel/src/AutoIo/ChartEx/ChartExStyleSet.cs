/*
 * Bundles three style parts for a chart: EffectStyles as DataPart, BorderStyles as ViewPart and a
 * ChartExPartSet as StylePart, each a plain get/set with no defaults.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ChartExStyleSet
  {
    private EffectStyles dataPart;
    private BorderStyles viewPart;
    private ChartExPartSet stylePart;

    public EffectStyles DataPart
    {
      get => this.dataPart;
      set => this.dataPart = value;
    }

    public BorderStyles ViewPart
    {
      get => this.viewPart;
      set => this.viewPart = value;
    }

    public ChartExPartSet StylePart
    {
      get => this.stylePart;
      set => this.stylePart = value;
    }
  }
}
