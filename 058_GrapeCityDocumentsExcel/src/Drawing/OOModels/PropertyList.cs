/*
 * Wraps a list of property entries that starts empty, with a Clone that copies each entry.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class PropertyList
  {
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry> entries;

    public PropertyList() => entries = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry>();

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyList Clone()
    {
      // The clone gets a new list holding a Clone of every entry, so changing an entry's key,
      // value or unit on one object leaves the other unchanged. A null list stays null, an empty
      // one gives a new empty list, and a null entry would make item.Clone() throw.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyList clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyList) this.MemberwiseClone();
      if (this.entries != null)
      {
        clone.entries = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry item in this.entries)
          clone.entries.Add(item.Clone());
      }
      return clone;
    }

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry> Entries
    {
      get => entries;
      set => entries = value;
    }
  }
}
