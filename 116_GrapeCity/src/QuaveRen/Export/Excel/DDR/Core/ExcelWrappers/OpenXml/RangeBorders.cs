/*
 * Groups a range's cells by their combination of border sides, giving each distinct combination
 * one border slot that starts as null until it is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
  internal sealed class RangeBorders
  {
    private readonly Dictionary<BorderFlag, ICellBorders> _rangeBorders = new Dictionary<BorderFlag, ICellBorders>();

    public RangeBorders(ExcelRange excelRange)
    {
      foreach (var cellInfo in excelRange.BuildRangeInfo())
      {
        if (!_rangeBorders.ContainsKey(cellInfo.BorderFlags))
        {
          _rangeBorders.Add(cellInfo.BorderFlags, null);
        }
      }
    }

    /// <summary>
    /// Returns every combination that contains the given side: with keys Top|Left and Bottom, Top
    /// yields only Top|Left.
    /// </summary>
    public IEnumerable<BorderFlag> this[BorderIndex borderIndex] =>
      _rangeBorders.Where(pair => pair.Key.HasFlag(borderIndex.ToBorderFlags())).Select(pair => pair.Key);

    public ICellBorders this[BorderFlag borderFlags]
    {
      // Reading a combination that no cell in the range has throws KeyNotFoundException, while
      // setting one adds it.
      get { return _rangeBorders[borderFlags]; }
      set { _rangeBorders[borderFlags] = value; }
    }

    public BorderFlag[] BorderFlags => _rangeBorders.Keys.ToArray();
  }

  internal static class BorderExtension
  {
    public static BorderFlag ToBorderFlags(this BorderIndex borderIndex)
    {
      switch (borderIndex)
      {
        case BorderIndex.Bottom:
          return BorderFlag.Bottom;

        case BorderIndex.Top:
          return BorderFlag.Top;

        case BorderIndex.Left:
          return BorderFlag.Left;

        case BorderIndex.Right:
          return BorderFlag.Right;

        // Only the four sides map to a flag; any other index throws.
        default:
          throw new ArgumentOutOfRangeException(nameof(borderIndex), borderIndex, null);
      }
    }
  }
}
