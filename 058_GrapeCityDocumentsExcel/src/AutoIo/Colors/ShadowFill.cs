/*
 * Holds one IntegerValue reference; the color format sets store it as Shadow.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Colors
{
  internal class ShadowFill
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
