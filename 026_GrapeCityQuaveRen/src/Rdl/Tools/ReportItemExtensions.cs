/*
 * Helpers for report items: one names an item's type, using the declared type of a custom report
 * item and the runtime class name otherwise, and one tests whether two items' rectangles overlap.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Tools
{
	public static class ReportItemExtensions
	{
		public static string GetReportItemTypeName(this ReportItem item)
		{
			var customReport = item as CustomReportItem;
            return customReport == null ? item.GetType().Name : customReport.Type;
        }

        internal static bool AreItemsOverlapped(ReportItem firstItem, ReportItem secondItem)
        { 
            // Lines and containers never count as overlapping anything.
            if (firstItem is Line || secondItem is Line || firstItem is Container || secondItem is Container) return false;
            
            var widthOne = firstItem.Width.ToTwips();
            var heightOne = firstItem.Height.ToTwips();
            var widthTwo = secondItem.Width.ToTwips();
            var heightTwo = secondItem.Height.ToTwips();

            // Each rectangle is normalized in twips so that left ≤ right and top ≤ bottom even for
            // a negative size: Left 100 with Width -40 gives the span 60 to 100.
            var leftOne = widthOne > 0 ? firstItem.Left.ToTwips() : firstItem.Left.ToTwips() + widthOne;
            var topOne = heightOne > 0 ? firstItem.Top.ToTwips() : firstItem.Top.ToTwips() + heightOne;
            var rightOne = (widthOne > 0) ? firstItem.Left.ToTwips() + widthOne : firstItem.Left.ToTwips();
            var bottomOne = heightOne > 0 ? firstItem.Top.ToTwips() + heightOne : firstItem.Top.ToTwips();

            var leftTwo = widthTwo > 0 ? secondItem.Left.ToTwips() : secondItem.Left.ToTwips() + widthTwo;
            var topTwo = heightTwo > 0 ? secondItem.Top.ToTwips() : secondItem.Top.ToTwips() + heightTwo;
            var rightTwo = widthTwo > 0 ? secondItem.Left.ToTwips() + widthTwo : secondItem.Left.ToTwips();
            var bottomTwo = heightTwo > 0 ? secondItem.Top.ToTwips() + heightTwo : secondItem.Top.ToTwips();

            // The edges must cross strictly, so items that only touch do not overlap: the spans
            // 0–100 and 100–200 fail here because 100 > 100 is false.
            if (rightOne > leftTwo)
            {
                if (leftOne < rightTwo)
                {
                    if (bottomOne > topTwo)
                        return topOne < bottomTwo;
                }
            }

            return false;
        }
      
    }
}
