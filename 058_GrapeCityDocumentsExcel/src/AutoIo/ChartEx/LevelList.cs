/*
 * Wraps a read-only list of DataLevel entries; CategoryDataSet declares a field of this type.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class LevelList
  {
    private IReadOnlyList<DataLevel> levels;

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
