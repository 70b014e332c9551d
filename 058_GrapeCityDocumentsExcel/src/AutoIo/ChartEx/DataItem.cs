/*
 * Pairs an IntegerValue reference with a DoubleOrTextValue value; ValueData keeps a read-only list
 * of these items.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class DataItem
  {
    private IntegerValue reference;
    private DoubleOrTextValue value;

    public IntegerValue Reference {
      get {
        return this.reference;
      }
      set {
        this.reference = value;
      }
    }

    public DoubleOrTextValue Value {
      get {
        return this.value;
      }
      set {
        this.value = value;
      }
    }

  }
}
