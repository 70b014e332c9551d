/*
 * Holds a key string and a value string; categories, series and drawing labels each use one as a
 * header or name.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class TextPair
  {
    private string key;
    private string value;

    public string Key {
      get {
        return this.key;
      }
      set {
        this.key = value;
      }
    }

    public string Value {
      get {
        return this.value;
      }
      set {
        this.value = value;
      }
    }
  }
}
