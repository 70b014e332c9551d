/*
 * Measures a table caption by subtracting its left and right borders, margins and padding from the
 * available width, laying out its content inline, and returning the flow size for that reduced
 * width. Unlike other cells, a caption never gets the collapsed-border offset reset that the base
 * constructor applies.
 */
using GrapeCity.QuaveRen.FormattedText.Layout.Rendering;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	internal class TableCaptionBox : TableCellBox
	{
		#region public member function

		public TableCaptionBox(CssXmlElement element, IContainer container) : base(element, container)
		{
		}
		#endregion

		#region protected overriden member functions

		protected override SizeF OnMeasure(FormattedTextContext context, SizeF maxSize)
		{
			// width: border+ margin+padding are not taken into account
			// when maximum value of the width is calculated
			float width = maxSize.Width;
			width -= BoxInfo.BorderWidths[(int)BoxSide.Left] + +BoxInfo.BorderWidths[(int)BoxSide.Right];
			width -= BoxInfo.MarginWidths[(int)BoxSide.Left] + BoxInfo.MarginWidths[(int)BoxSide.Right];
			width -= BoxInfo.PaddingWidths[(int)BoxSide.Left] + BoxInfo.PaddingWidths[(int)BoxSide.Right];

			// The flow is given the full max size, while only the returned size uses the reduced
			// width.
			Flow.MaxSize = maxSize;
			// Layout inner elements
			LayoutManager.LayoutInline(this, context);

			return Flow.CalcSize(width, -1);
		}
		#endregion
	}
}
