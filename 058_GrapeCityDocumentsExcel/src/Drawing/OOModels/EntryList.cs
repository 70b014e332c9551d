/*
 * Pairs an optional ChartOptions3 setting with a list of ExtensionEntry objects, and can make a
 * deep copy of both.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class EntryList
{
  private ChartOptions3 settings;
  private System.Collections.Generic.List<ExtensionEntry> entries;

  public ChartOptions3 Settings
  {
    get => this.settings;
    set => this.settings = value;
  }

  public EntryList() => this.entries = new System.Collections.Generic.List<ExtensionEntry>();

  /// <summary>
  /// MemberwiseClone first shares both references. Settings is then cloned if present, and the
  /// entry list is rebuilt with every entry cloned, so the copy and the original never share
  /// entries.
  /// </summary>
  public EntryList Clone()
  {
    EntryList copy = (EntryList) this.MemberwiseClone();
    if (this.settings != null)
      copy.settings = this.settings.Clone();
    // A null entry inside the list would throw NullReferenceException at entry.Clone().
    if (this.entries != null)
    {
      copy.entries = new System.Collections.Generic.List<ExtensionEntry>();
      foreach (ExtensionEntry entry in this.entries)
        copy.entries.Add(entry.Clone());
    }
    return copy;
  }

  public System.Collections.Generic.List<ExtensionEntry> Entries
  {
    get => this.entries;
    set => this.entries = value;
  }
}
