/*
 * Extension methods that restyle a worksheet range as a message banner: each one merges the range
 * and writes red-marked text with its own alignment.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.Banners
{
  internal static class Banners
  {
    public static void ConvertToEvalBanner(this IExcelRange evalBanner, string evalMessage)
    {
      evalBanner.Merge();
      // Evaluation text uses 9-point red type, centred vertically and justified across the merged
      // width.
      evalBanner.SetFont(new ExcelFontInfo { Size = 9, Color = Color.Red });
      evalBanner.SetValue(evalMessage);
      evalBanner.SetVerticalAlignment(CellVerticalAlign.Center);
      evalBanner.SetHorizontalAlignment(CellHorizontalAlign.Justify);
    }

    public static void ConvertToHorOverflowBanner(this IExcelRange overflowBanner)
    {
      overflowBanner.Merge();
      // The horizontal overflow notice is rotated 90 degrees on a red fill and aligned to the top.
      overflowBanner.SetOrientation(90);
      overflowBanner.SetValue("Attention! Horizontal overflow occured.");
      overflowBanner.SetBackgroundColor(Color.Red);
      overflowBanner.SetVerticalAlignment(CellVerticalAlign.Top);
      overflowBanner.SetHorizontalAlignment(CellHorizontalAlign.Center);
    }
    
    public static void ConvertToVertOverflowBanner(this IExcelRange overflowBanner)
    {
      overflowBanner.Merge();
      overflowBanner.SetValue("Attention! Vertical overflow occured.");
      overflowBanner.SetBackgroundColor(Color.Red);
      // The vertical notice stays horizontal, indented one level from the left on a red fill.
      overflowBanner.SetIndentLevel(1);
      overflowBanner.SetVerticalAlignment(CellVerticalAlign.Center);
      overflowBanner.SetHorizontalAlignment(CellHorizontalAlign.Left);
    }
  }
}
