/*
 * Wraps a list of colors that starts empty; the setter stores whatever list it is given, including
 * null or a list the caller keeps using.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ColorCollection
  {
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel> colors;

    public ColorCollection() => this.colors = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel>();

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel> Colors
    {
      get => this.colors;
      set => this.colors = value;
    }
  }
}
