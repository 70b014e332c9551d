/*
 * Holds one text string; TextItemList keeps a read-only list of these.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class TextItem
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
