/*
 * Wraps a list of named colors that starts empty; the setter stores the given reference, so the
 * list may become null or be shared with the caller.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class NamedColorList
  {
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor2> namedColors;

    public NamedColorList() => this.namedColors = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor2>();

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor2> NamedColors
    {
      get => this.namedColors;
      set => this.namedColors = value;
    }
  }
}
