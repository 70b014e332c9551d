/*
 * Stores a formula string beside a cached text string as two independent settable properties;
 * nothing here keeps the two in step.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class SeriesReference
  {
    private string formula;
    private string cachedText;

    public string Formula {
      get {
        return this.formula;
      }
      set {
        this.formula = value;
      }
    }

    public string CachedText {
      get {
        return this.cachedText;
      }
      set {
        this.cachedText = value;
      }
    }

  }
}
