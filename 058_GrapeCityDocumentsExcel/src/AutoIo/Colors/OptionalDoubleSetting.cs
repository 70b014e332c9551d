/*
 * Holds a nullable double, a text string and a LineColor as independent settable fields; none is
 * derived from another, so any of them may be set or left null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Colors
{
  internal class OptionalDoubleSetting
  {
    private double? number;
    private string text;
    private LineColor line;

    public double? Number {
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

    public LineColor Line {
      get {
        return this.line;
      }
      set {
        this.line = value;
      }
    }

  }
}
