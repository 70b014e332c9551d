/*
 * Pairs a color with a name; Clone is a plain MemberwiseClone, so the string and the color are
 * copied as they stand, with no nested Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ColorStyle
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel color;
    private string name;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorStyle Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorStyle) this.MemberwiseClone();

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel Color
    {
      get => color;
      set => color = value;
    }

    public string Name
    {
      get => name;
      set => name = value;
    }
  }
}
