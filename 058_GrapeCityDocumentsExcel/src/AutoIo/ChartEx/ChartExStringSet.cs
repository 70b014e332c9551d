/*
 * Holds twelve independent text members for a chart, such as heading, footnote, unit and series.
 * Each is a plain get/set over a private field with no validation, trimming or defaults, so any
 * member may be null or empty and consumers must handle both. In the Value setter, this.value
 * names the field while the bare value is the implicit setter parameter, which would otherwise
 * hide the field.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ChartExStringSet
  {
    private string heading;
    private string subheading;
    private string footnote;
    private string prefix;
    private string suffix;
    private string unit;
    private string source;
    private string category;
    private string series;
    private string value;
    private string note;
    private string tag;

    public string Heading
    {
      get => this.heading;
      set => this.heading = value;
    }

    public string Subheading
    {
      get => this.subheading;
      set => this.subheading = value;
    }

    public string Footnote
    {
      get => this.footnote;
      set => this.footnote = value;
    }

    public string Prefix
    {
      get => this.prefix;
      set => this.prefix = value;
    }

    public string Suffix
    {
      get => this.suffix;
      set => this.suffix = value;
    }

    public string Unit
    {
      get => this.unit;
      set => this.unit = value;
    }

    public string Source
    {
      get => this.source;
      set => this.source = value;
    }

    public string Category
    {
      get => this.category;
      set => this.category = value;
    }

    public string Series
    {
      get => this.series;
      set => this.series = value;
    }

    public string Value
    {
      get => this.value;
      set => this.value = value;
    }

    public string Note
    {
      get => this.note;
      set => this.note = value;
    }

    public string Tag
    {
      get => this.tag;
      set => this.tag = value;
    }
  }
}
