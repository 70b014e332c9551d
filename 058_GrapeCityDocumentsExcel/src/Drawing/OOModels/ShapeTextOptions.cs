/*
 * Holds text settings for a shape: content, an anchor, an overflow mode, wrap and auto-fit
 * switches, and three strings (caption, hint and placeholder). Wrap and AutoFit start false, since
 * no constructor sets them.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ShapeTextOptions
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.TextContent content;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.MapProjection anchor;
    private bool wrap;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.MapRegionScope overflow;
    private bool autoFit;
    private string caption;
    private string hint;
    private string placeholder;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTextOptions Clone()
    {
      // Only content is cloned, and its Clone in turn clones its formatting collections. Anchor
      // and overflow are copied as MemberwiseClone leaves them, and the bools and immutable
      // strings need nothing more. A null content stays null.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTextOptions clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTextOptions) this.MemberwiseClone();
      if (this.content != null)
        clone.content = this.content.Clone();
      return clone;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.TextContent Content
    {
      get => content;
      set => content = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.MapProjection Anchor
    {
      get => anchor;
      set => anchor = value;
    }

    public bool Wrap
    {
      get => wrap;
      set => wrap = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.MapRegionScope Overflow
    {
      get => overflow;
      set => overflow = value;
    }

    public bool AutoFit
    {
      get => autoFit;
      set => autoFit = value;
    }

    public string Caption
    {
      get => caption;
      set => caption = value;
    }

    public string Hint
    {
      get => hint;
      set => hint = value;
    }

    public string Placeholder
    {
      get => placeholder;
      set => placeholder = value;
    }
  }
}
