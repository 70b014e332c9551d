/*
 * Wraps a list of link entries that starts empty and copies it deeply in Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class LinkCollection
  {
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkEntry> links;

    public LinkCollection() => links = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkEntry>();

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkCollection Clone()
    {
      // The clone gets a new list with a Clone of each entry, so each LinkEntry copy also gets its
      // own connector and run style. A null list stays null. A null entry would make item.Clone()
      // throw, so the list must hold none.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkCollection clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkCollection) this.MemberwiseClone();
      if (this.links != null)
      {
        clone.links = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkEntry>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkEntry item in this.links)
          clone.links.Add(item.Clone());
      }
      return clone;
    }

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkEntry> Links
    {
      get => links;
      set => links = value;
    }
  }
}
