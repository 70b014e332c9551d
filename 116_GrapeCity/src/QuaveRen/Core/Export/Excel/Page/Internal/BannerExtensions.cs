/*
 * Extension methods that turn a chosen Excel cell range into one merged banner cell. The banner
 * shows either an evaluation message or a warning that content overflowed horizontally or
 * vertically. Each method merges the range first, then sets its value, font or fill, and
 * alignment.
 */
using GrapeCity.QuaveRen.Export.Excel.MELROLOR.Common;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal static class BannerExtensions
  {
    public static void ConvertToEvalBanner(this IExcelRange evalBanner, string evalMessage)
    {
      evalBanner.Merge();
      // Small red text makes the message stand out without a fill colour.
      evalBanner.SetFont(new FontInfo2()
      {
        Size = 9.0,
        Color = Color.Red
      });
      evalBanner.SetValue(evalMessage);
      evalBanner.SetVerticalAlignment(CellVerticalAlign.Center);
      evalBanner.SetHorizontalAlignment(CellHorizontalAlign.Justify);
    }

    public static void ConvertToHorOverflowBanner(this IExcelRange overflowBanner)
    {
      overflowBanner.Merge();
      // The text is rotated 90 degrees here, while the vertical-overflow banner keeps its text
      // horizontal and indents it one level instead.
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
      overflowBanner.SetIndentLevel(1);
      overflowBanner.SetVerticalAlignment(CellVerticalAlign.Center);
      overflowBanner.SetHorizontalAlignment(CellHorizontalAlign.Left);
    }
  }
}
