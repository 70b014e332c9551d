/*
 * Joins a color scheme with a list of named colors and copies both deeply in Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ColorSchemeEntry
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorScheme scheme;
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor2> colors;

    public ColorSchemeEntry() => this.colors = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor2>();

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorSchemeEntry Clone()
    {
      // Scheme is cloned through ColorScheme.Clone, which gives it a new palette list, and each
      // named color is cloned into a new list. Every entry in colors must be non-null, since Clone
      // is called on each one; an empty list yields an empty new list.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorSchemeEntry clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorSchemeEntry) this.MemberwiseClone();
      if (this.scheme != null)
        clone.scheme = this.scheme.Clone();
      if (this.colors != null)
      {
        clone.colors = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor2>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor2 item in this.colors)
          clone.colors.Add(item.Clone());
      }
      return clone;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorScheme Scheme
    {
      get => scheme;
      set => scheme = value;
    }

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor2> Colors
    {
      get => this.colors;
      set => this.colors = value;
    }
  }
}
