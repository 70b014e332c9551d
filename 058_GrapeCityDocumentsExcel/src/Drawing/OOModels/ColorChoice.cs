/*
 * Pairs a color with a name; Clone is a plain MemberwiseClone, so both fields are copied as they
 * stand, with no nested Clone call.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ColorChoice
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel color;
    private string name;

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

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorChoice Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorChoice) this.MemberwiseClone();
  }
}
