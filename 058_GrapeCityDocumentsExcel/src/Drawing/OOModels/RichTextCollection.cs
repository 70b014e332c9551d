/*
 * Wraps a list of rich text runs that starts empty; the setter stores the given reference, so the
 * list may become null or be shared with the caller.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class RichTextCollection
  {
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.RichTextRun> runs;

    public RichTextCollection() => this.runs = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.RichTextRun>();

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.RichTextRun> Runs
    {
      get => this.runs;
      set => this.runs = value;
    }
  }
}
