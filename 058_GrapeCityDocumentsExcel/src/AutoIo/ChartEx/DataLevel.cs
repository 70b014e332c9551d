/*
 * Holds an IntegerValue reference and a read-only list of DataPoint entries; CategoryData,
 * CategoryDataSet and LevelList each keep lists of these levels.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class DataLevel
  {
    private IntegerValue reference;
    private IReadOnlyList<DataPoint> points;

    public IntegerValue Reference {
      get {
        return this.reference;
      }
      set {
        this.reference = value;
      }
    }

    public IReadOnlyList<DataPoint> Points {
      get {
        return this.points;
      }
      set {
        this.points = value;
      }
    }
  }
}
