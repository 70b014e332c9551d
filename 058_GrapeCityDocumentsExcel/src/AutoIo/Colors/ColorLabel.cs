/*
 * Holds one text string; LabelColorFormatSet stores its Name here.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Colors
{
  internal class ColorLabel
  {
    private string text;

    public string Text {
      get {
        return this.text;
      }
      set {
        this.text = value;
      }
    }

  }
}
