/*
 * Holds two strings, a code and its display form, as plain settable properties; ChartDataSource
 * keeps one as its Format.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class FormatCode
  {
    private string code;
    private string display;

    public string Code {
      get {
        return this.code;
      }
      set {
        this.code = value;
      }
    }

    public string Display {
      get {
        return this.display;
      }
      set {
        this.display = value;
      }
    }
  }
}
