/*
 * Pairs an IntegerValue reference with a TextItemList; ChartDataSet creates one lazily and routes
 * its Reference and Texts properties through it.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ReferenceData
  {
    private IntegerValue reference;
    private TextItemList textItems;

    public IntegerValue Reference {
      get {
        return this.reference;
      }
      set {
        this.reference = value;
      }
    }

    public TextItemList TextItems {
      get {
        return this.textItems;
      }
      set {
        this.textItems = value;
      }
    }

  }
}
