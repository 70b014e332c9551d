/*
 * Groups a nullable int, a text string and a TextureFill as independent settable fields with no
 * defaults, so each reads null until it is assigned.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Colors
{
  internal class OptionalIntSetting
  {
    private int? number;
    private string text;
    private TextureFill fill;

    public int? Number {
      get {
        return this.number;
      }
      set {
        this.number = value;
      }
    }

    public string Text {
      get {
        return this.text;
      }
      set {
        this.text = value;
      }
    }

    public TextureFill Fill {
      get {
        return this.fill;
      }
      set {
        this.fill = value;
      }
    }

  }
}
