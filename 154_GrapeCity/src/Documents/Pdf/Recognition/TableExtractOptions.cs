/*
 * Table extraction options: minimum column width and row height thresholds (both default 1), plus
 * replaceable functions that derive the minimum row and column gaps. CopySettings copies these
 * only when the source is another TableExtractOptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Recognition
{
  public class TableExtractOptions : ContentMapOptions
  {
    private const float DefaultRowThreshold = 1.0f;
    private const float DefaultColThreshold = 1.0f;

    internal override void CopySettings(IAnalysisOptions from)
    {
      base.CopySettings(from);

      if (from is TableExtractOptions o)
      {
        MinimumColWidth = o.MinimumColWidth;
        MinimumRowHeight = o.MinimumRowHeight;
        GetMinimumDistanceBetweenCols = o.GetMinimumDistanceBetweenCols;
        GetMinimumDistanceBetweenRows = o.GetMinimumDistanceBetweenRows;
      }
    }

    public float MinimumColWidth { get; set; } = DefaultColThreshold;
    public float MinimumRowHeight { get; set; } = DefaultRowThreshold;

    public Func<IEnumerable<float>, float> GetMinimumDistanceBetweenRows { get; set; } =
      yh =>
      {
        // The median is used unless it is NaN or zero, in which case the average is used; gaps 2,
        // 3 and 10 give 3.
        var a = yh.GetMedian();
        
        if (float.IsNaN(a) || a == 0)
          a = yh.Average();

        return a;
      };

    public Func<IEnumerable<float>, float> GetMinimumDistanceBetweenCols { get; set; } =
      yh =>
      {
        // Twice the mean gap, so gaps 2 and 4 give 6.
        var a = yh.Average() * 2;
        return a;
      };


    internal static readonly TableExtractOptions Default = new TableExtractOptions();
  }
}
