/*
 * Builds the default chart text settings: unrotated horizontal text that wraps and clips, centred
 * vertically within small fixed insets, with autofit taken from ChartDefaults.
 */
using System.Runtime.CompilerServices;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{

		/// <summary>
		/// Each call returns a new instance, so a caller can change it without touching other
		/// results.
		/// </summary>
		private static TextBodyProperties CreateDefaultTextProperties()
		{
			var textBodyProperties = new TextBodyProperties();
			textBodyProperties.Rotation = 0.0;
			textBodyProperties.SpaceFirstLastParagraph = true;
			textBodyProperties.VerticalOverflowValue = TextOverflowType.Clip;
			textBodyProperties.HorizontalOverflowValue = TextOverflowType.Clip;
			textBodyProperties.VerticalText = Spreadsheet.Drawing.TextOrientation.Horizontal;
			textBodyProperties.WrapText = true;
			// The chained assignment gives left and right the same inset; top and bottom get half
			// of that value.
			textBodyProperties.InsetLeft = (textBodyProperties.InsetRight = 3.84);
			textBodyProperties.InsetTop = (textBodyProperties.InsetBottom = 1.92);
			textBodyProperties.AnchorAlignment = VerticalAlignment.Center;
			textBodyProperties.AnchorCentered = true;
			textBodyProperties.AutoFit = global::ChartDefaults.Rect;
			return textBodyProperties;
		}
	}
}
