/*
 * Holds a single IntegerValue reference as a settable property with no further logic.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class CellReference
  {
    private IntegerValue reference;

    public IntegerValue Reference {
      get {
        return this.reference;
      }
      set {
        this.reference = value;
      }
    }

  }
}
