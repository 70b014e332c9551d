/*
 * Holds a labelled palette of colors that starts as an empty list, with a Clone that gives the
 * copy its own list.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ColorScheme
  {
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel> palette;
    private string label;

    public ColorScheme() => palette = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel>();

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorScheme Clone()
    {
      // The clone gets a new list filled with the same items, without calling Clone on them, so
      // adding or removing entries on one palette leaves the other unchanged. If the palette was
      // set to null, the clone's palette stays null.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorScheme clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorScheme) this.MemberwiseClone();
      if (this.palette != null)
      {
        clone.palette = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel item in this.palette)
          clone.palette.Add(item);
      }
      return clone;
    }

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel> Palette
    {
      get => palette;
      set => palette = value;
    }

    public string Label
    {
      get => label;
      set => label = value;
    }
  }
}
