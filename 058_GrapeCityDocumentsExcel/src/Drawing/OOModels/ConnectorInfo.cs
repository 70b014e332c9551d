/*
 * Holds four strings (name, title, label and caption) and a color.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ConnectorInfo
  {
    private string name;
    private string title;
    private string label;
    private string caption;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel color;

    /// <summary>
    /// MemberwiseClone is enough for the strings, which are immutable, so the copy can replace any
    /// of them without affecting the source. The color is copied as it stands, with no Clone of its
    /// own.
    /// </summary>
    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ConnectorInfo Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.ConnectorInfo) this.MemberwiseClone();

    public string Name
    {
      get => name;
      set => name = value;
    }

    public string Title
    {
      get => title;
      set => title = value;
    }

    public string Label
    {
      get => label;
      set => label = value;
    }

    public string Caption
    {
      get => caption;
      set => caption = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel Color
    {
      get => color;
      set => color = value;
    }
  }
}
