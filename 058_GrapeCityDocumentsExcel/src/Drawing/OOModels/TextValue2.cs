/*
 * Wraps one text string; Clone is a MemberwiseClone, and because strings are immutable the copy
 * stands apart.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class TextValue2
  {
    private string text;

    public string Text
    {
      get => text;
      set => text = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.TextValue2 Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.TextValue2) this.MemberwiseClone();
  }
}
