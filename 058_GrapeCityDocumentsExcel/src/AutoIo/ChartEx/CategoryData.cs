/*
 * Holds one category's name, a key/value header pair and a read-only list of levels as plain
 * fields; CategoryDataSet creates one lazily to store its Name and Header.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class CategoryData
  {
    private string name;
    private TextPair header;
    private IReadOnlyList<DataLevel> levels;

    public string Name {
      get {
        return this.name;
      }
      set {
        this.name = value;
      }
    }

    public TextPair Header {
      get {
        return this.header;
      }
      set {
        this.header = value;
      }
    }

    public IReadOnlyList<DataLevel> Levels {
      get {
        return this.levels;
      }
      set {
        this.levels = value;
      }
    }
  }
}
