/*
 * Holds the settings of one chart part set: IntegerValue members for the main and alternate
 * sections and for the legend, plot and axis parts, plus free text for title, subtitle, formula
 * and format code. Every member is a plain get/set over a private field with no validation or
 * defaults, so unset text members stay null and readers must allow for that. ChartExStyleSet
 * exposes an instance of it as StylePart.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ChartExPartSet
  {
    private IntegerValue mainSection;
    private IntegerValue altSection;
    private string titleText;
    private string subtitleText;
    private string formulaText;
    private string formatCode;
    private IntegerValue legendPart;
    private IntegerValue plotPart;
    private IntegerValue axisPart;

    public IntegerValue MainSection
    {
      get => this.mainSection;
      set => this.mainSection = value;
    }

    public IntegerValue AltSection
    {
      get => this.altSection;
      set => this.altSection = value;
    }

    public string TitleText
    {
      get => this.titleText;
      set => this.titleText = value;
    }

    public string SubtitleText
    {
      get => this.subtitleText;
      set => this.subtitleText = value;
    }

    public string FormulaText
    {
      get => this.formulaText;
      set => this.formulaText = value;
    }

    public string FormatCode
    {
      get => this.formatCode;
      set => this.formatCode = value;
    }

    public IntegerValue LegendPart
    {
      get => this.legendPart;
      set => this.legendPart = value;
    }

    public IntegerValue PlotPart
    {
      get => this.plotPart;
      set => this.plotPart = value;
    }

    public IntegerValue AxisPart
    {
      get => this.axisPart;
      set => this.axisPart = value;
    }
  }
}
