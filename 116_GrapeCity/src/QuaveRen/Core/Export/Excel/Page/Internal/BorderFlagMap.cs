/*
 * Collects each distinct combination of border sides found in a cell range and lets a caller
 * attach one border object to each combination. A lookup by a single side returns every
 * combination that contains that side.
 */
using GrapeCity.QuaveRen.Export.Excel.MELROLOR.Common;
using GrapeCity.QuaveRen.Export.Excel.MELROLOR.Core.ExcelWrappers.OpenXml;
using System.Collections.Generic;
using System.Linq;

#nullable enable

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal sealed class BorderFlagMap
  {
    private readonly Dictionary<BorderFlag, ICellBorders?> borders = new Dictionary<BorderFlag, ICellBorders?>();

    public BorderFlagMap(CellRange3 excelRange)
    {
      // Duplicate combinations are skipped, so each key appears once and holds null until a value
      // is assigned.
      foreach (CellRange3.CellBorderInfo rangeInfo in excelRange.BuildRangeInfo())
      {
        if (!this.borders.ContainsKey(rangeInfo.BorderFlags))
          this.borders.Add(rangeInfo.BorderFlags, null);
      }
    }

    public IEnumerable<BorderFlag> this[BorderIndex borderIndex]
    {
      get
      {
        return this.borders.Where(a => a.Key.HasFlag(borderIndex.ToBorderFlags())).Select(a => a.Key);
      }
    }

    public ICellBorders? this[BorderFlag borderFlags]
    {
      // Throws KeyNotFoundException for a combination that is not in the map, while the setter
      // adds it.
      get => this.borders[borderFlags];
      set => this.borders[borderFlags] = value;
    }

    public BorderFlag[] BorderFlags => this.borders.Keys.ToArray<BorderFlag>();
  }
}
