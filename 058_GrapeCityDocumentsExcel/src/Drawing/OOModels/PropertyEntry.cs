/*
 * Holds a key, a value and a unit as strings; Clone is a MemberwiseClone, and because strings are
 * immutable the copy can be changed without touching the source.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class PropertyEntry
  {
    private string key;
    private string entryValue;
    private string unit;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry) this.MemberwiseClone();

    public string Key
    {
      get => key;
      set => key = value;
    }

    public string Value
    {
      get => entryValue;
      set => entryValue = value;
    }

    public string Unit
    {
      get => unit;
      set => unit = value;
    }
  }
}
