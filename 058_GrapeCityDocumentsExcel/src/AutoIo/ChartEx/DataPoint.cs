/*
 * Stores one point as an IntegerValue reference plus its text; DataLevel holds a read-only list of
 * these points.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class DataPoint
  {
    private IntegerValue reference;
    private string text;

    public IntegerValue Reference {
      get {
        return this.reference;
      }
      set {
        this.reference = value;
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

  }
}
