/*
 * Wraps a list of color scheme entries that starts empty; the setter replaces the list reference,
 * so the list may become null or be shared with the caller.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ColorSetCollection
  {
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorSchemeEntry> colorSets;

    public ColorSetCollection() => this.colorSets = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorSchemeEntry>();

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorSchemeEntry> ColorSets
    {
      get => this.colorSets;
      set => this.colorSets = value;
    }
  }
}
