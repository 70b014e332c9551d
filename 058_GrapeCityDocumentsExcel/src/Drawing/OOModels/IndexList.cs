/*
 * Holds a list of unsigned indices that starts empty.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class IndexList
  {
    private System.Collections.Generic.List<uint> indices;

    public IndexList() => indices = new System.Collections.Generic.List<uint>();

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.IndexList Clone()
    {
      // The List constructor copies the elements into a new list, so a clone of [3, 7] holds its
      // own [3, 7] and a change to either list stays apart. A null list stays null.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.IndexList clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.IndexList) this.MemberwiseClone();
      if (this.indices != null)
        clone.indices = new System.Collections.Generic.List<uint>((System.Collections.Generic.IEnumerable<uint>) indices);
      return clone;
    }

    public System.Collections.Generic.List<uint> Indices
    {
      get => indices;
      set => indices = value;
    }
  }
}
