/*
 * Holds one TitleOverlayMode value under the name Style; Clone is a plain MemberwiseClone, so that
 * value is copied as it stands.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class StyleContainer
  {
    private TitleOverlayMode style;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.TitleOverlayMode Style
    {
      get => style;
      set => style = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.StyleContainer Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.StyleContainer) this.MemberwiseClone();
  }
}
