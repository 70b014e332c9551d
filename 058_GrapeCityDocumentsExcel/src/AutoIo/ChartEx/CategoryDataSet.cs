/*
 * Forwards Name and Header to an inner CategoryData that the first setter of either one creates,
 * so both getters return null until one of them has been set.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class CategoryDataSet
  {
    private CategoryData data;
    private LevelList levelList;
    /// <summary>
    /// Levels lives in this object's own field, separate from the inner CategoryData's Levels list.
    /// </summary>
    private IReadOnlyList<DataLevel> levels;

    public string Name {
      get {
        return this.data?.Name;
      }
      set {
        if (this.data == null)
        {
          this.data = new CategoryData();
        }
        this.data.Name = value;
      }
    }

    public TextPair Header {
      get {
        return this.data?.Header;
      }
      set {
        if (this.data == null)
        {
          this.data = new CategoryData();
        }
        this.data.Header = value;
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
