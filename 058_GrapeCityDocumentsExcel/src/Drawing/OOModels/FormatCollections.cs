/*
 * Bundles five lists of formatting parts (link entries, fill geometries, gradient fills, color
 * scheme entries and rich text runs) and copies all of them deeply. The constructor gives each
 * list an empty instance, so a new object exposes no null list unless a setter assigns one. Clone
 * starts from MemberwiseClone, which would leave the copy pointing at the source's lists. It then
 * rebuilds each non-null list from per-item Clone calls, so the two objects share neither lists
 * nor any list entry.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class FormatCollections
  {
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkEntry> links;
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.FillGeometry> fills;
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientFill> gradientFills;
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorSchemeEntry> colorSchemes;
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.RichTextRun> richRuns;

    /// <summary>
    /// All five lists start empty. The setters below may later replace them with null or with a
    /// caller's list, which Clone then copies without sharing.
    /// </summary>
    public FormatCollections()
    {
      richRuns = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.RichTextRun>();
      this.colorSchemes = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorSchemeEntry>();
      this.gradientFills = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientFill>();
      this.fills = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.FillGeometry>();
      links = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkEntry>();
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.FormatCollections Clone()
    {
      // Without the rebuilding below, the clone would hold the same five list objects, and an Add
      // on either object would show up in both.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.FormatCollections clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.FormatCollections) this.MemberwiseClone();
      // Each of the five blocks follows the same rule: a null list stays null in the copy, and an
      // empty list becomes a new empty list. A null element would make item.Clone() throw, so the
      // lists must hold no nulls. For example, two links in the source give a new list holding two
      // new LinkEntry copies, each with its own connector and run style.
      if (this.links != null)
      {
        clone.links = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkEntry>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkEntry item in this.links)
          clone.links.Add(item.Clone());
      }
      if (this.fills != null)
      {
        clone.fills = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.FillGeometry>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.FillGeometry item in this.fills)
          clone.fills.Add(item.Clone());
      }
      if (this.gradientFills != null)
      {
        clone.gradientFills = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientFill>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientFill item in this.gradientFills)
          clone.gradientFills.Add(item.Clone());
      }
      if (this.colorSchemes != null)
      {
        clone.colorSchemes = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorSchemeEntry>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorSchemeEntry item in this.colorSchemes)
          clone.colorSchemes.Add(item.Clone());
      }
      if (this.richRuns != null)
      {
        clone.richRuns = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.RichTextRun>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.RichTextRun item in this.richRuns)
          clone.richRuns.Add(item.Clone());
      }
      return clone;
    }

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkEntry> Links
    {
      get => links;
      set => links = value;
    }

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.FillGeometry> Fills
    {
      get => fills;
      set => fills = value;
    }

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientFill> GradientFills
    {
      get => gradientFills;
      set => gradientFills = value;
    }

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorSchemeEntry> ColorSchemes
    {
      get => colorSchemes;
      set => colorSchemes = value;
    }

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.RichTextRun> RichRuns
    {
      get => richRuns;
      set => richRuns = value;
    }
  }
}
