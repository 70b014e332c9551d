/*
 * Holds a title, a summary and a set of formatting collections.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class TextContent
  {
    private string title;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.FormatCollections formatting;
    private string summary;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.TextContent Clone()
    {
      // Only formatting needs its own Clone, which rebuilds all five of its lists. The two strings
      // are copied by reference, which is enough because strings are immutable. A null formatting
      // stays null.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.TextContent clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.TextContent) this.MemberwiseClone();
      if (this.formatting != null)
        clone.formatting = this.formatting.Clone();
      return clone;
    }

    public string Title
    {
      get => title;
      set => title = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.FormatCollections Formatting
    {
      get => formatting;
      set => formatting = value;
    }

    public string Summary
    {
      get => summary;
      set => summary = value;
    }
  }
}
