/*
 * Builds chart style 366 from the sixth default style, and supplies text body settings that wrap
 * text, centre the anchor and cut vertical overflow with an ellipsis.
 */
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        private static TextBodyProperties CreateTextBodyProperties()
        {
            return new TextBodyProperties
            {
                VerticalOverflowValue = TextOverflowType.Ellipsis,
                WrapText = true,
                AnchorAlignment = VerticalAlignment.Center,
                AnchorCentered = true,
                SpaceFirstLastParagraph = true
            };
        }

        private static ChartStyle CreateWithStyleIndex()
        {
            ChartStyle chartStyle = CreateDefaultStyle6();
            // Replaces any code the base builder set, so this style reports 366 and keeps the rest
            // of that base.
            chartStyle.defaultStyleCode = 366;
            return chartStyle;
        }
    }
}
