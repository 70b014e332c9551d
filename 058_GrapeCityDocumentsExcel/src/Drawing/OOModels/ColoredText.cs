/*
 * Pairs a text string with a color; Clone is a plain MemberwiseClone, so the text and the color
 * are copied as they stand, with no nested Clone call.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ColoredText
  {
    private string text;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel color;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ColoredText Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.ColoredText) this.MemberwiseClone();

    public string Text
    {
      get => text;
      set => text = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel Color
    {
      get => color;
      set => color = value;
    }
  }
}
