/*
 * Holds a name, a description and a color. Clone is a plain MemberwiseClone: the two strings are
 * immutable, and the color is copied as it stands, with no Clone of its own.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class NamedColor2
  {
    private string name;
    private string description;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel color;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor2 Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor2) this.MemberwiseClone();

    public string Name
    {
      get => name;
      set => name = value;
    }

    public string Description
    {
      get => description;
      set => description = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel Color
    {
      get => color;
      set => color = value;
    }
  }
}
