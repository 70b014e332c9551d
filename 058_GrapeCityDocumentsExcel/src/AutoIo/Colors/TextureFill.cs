/*
 * Holds one IntegerValue reference; the format sets store it as Texture, and OptionalIntSetting
 * stores it as Fill.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Colors
{
  internal class TextureFill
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
