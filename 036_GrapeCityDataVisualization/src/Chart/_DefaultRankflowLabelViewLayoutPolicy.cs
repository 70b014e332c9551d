/*
 * Positions a rankflow label's text view against a target rectangle. A Center or Middle position
 * centres the label. Any other position picks a side from the placement: Left puts the label
 * inside that edge, moved inward by the offset, and any other position puts it outside, moved away
 * by the offset. Placements other than Left, Right, Top and Bottom, Auto among them, put the label
 * below or above the rectangle.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _DefaultRankflowLabelViewLayoutPolicy : IRankflowLabelViewLayoutPolicy
	{
		public static readonly _DefaultRankflowLabelViewLayoutPolicy _defaultLayoutPolicy = new _DefaultRankflowLabelViewLayoutPolicy();

		public void _layoutRankflowLableView(IRender render, IRectangle rectangle, IRenderContext context,
			IRankflowLabelView labelView, ISize labelSize)
		{
			var textView = labelView._getTextView();
			var center = rectangle.center;
			var textOption = labelView._getTextOption();
			// With no option, the offset is 0, the position is Center and the placement is Auto.
			var offset = (textOption != null) ? textOption.offset : 0;
			var textPosition = (textOption == null || textOption.position == null) ? Options.TextPosition.Center : textOption.position.Value;
			var placement = (textOption == null) ? Options.Placement.Auto : textOption.placement;
			if (textPosition == Options.TextPosition.Center || textPosition == Options.TextPosition.Middle)
			{
				var labelRect = rectangle;
				// For example, a centre of (150, 65) and a 40×10 label give the rectangle (130,
				// 60, 40, 10). When the sizes already match, the target rectangle is used as is.
				if (labelSize.width != rectangle.width || labelSize.height != rectangle.height)
				{
					labelRect = new _Rectangle(center.x - labelSize.width / 2,
						center.y - labelSize.height / 2, labelSize.width, labelSize.height);
				}

				textView._layout(render, labelRect, context);
			}
			else
			{
				if (placement == Options.Placement.Left)
				{
					// Left and Right placements centre the label vertically. For a rectangle
					// spanning x 100–200 and y 50–80, a 40×10 label and an offset of 5, y is 60
					// and x here is 105, just inside the left edge.
					if (textPosition == Options.TextPosition.Left)
					{
						textView._layout(render, new _Rectangle(
							rectangle.left + offset,
							center.y - labelSize.height/2,
                            labelSize.width,
							labelSize.height), context);
					}
					else
					{
						// Outside the left edge: in the same example, x = 100 − 5 − 40 = 55.
						textView._layout(render, new _Rectangle(
							rectangle.left - offset - labelSize.width,
							center.y - labelSize.height/2,
							 labelSize.width,
							 labelSize.height), context);
					}
				}
				else if (placement == Options.Placement.Right)
				{
					// Inside the right edge: x = 200 − 5 − 40 = 155. The other branch gives x =
					// 205, just outside.
					if (textPosition == Options.TextPosition.Left)
					{
						textView._layout(render, new _Rectangle(
							rectangle.right - offset - labelSize.width,
							center.y - labelSize.height/2,
							 labelSize.width,
							 labelSize.height), context);
					}
					else
					{
						textView._layout(render, new _Rectangle(
							rectangle.right + offset,
							center.y - labelSize.height/2,
							 labelSize.width,
							 labelSize.height), context);
					}
				}
				else if (placement == Options.Placement.Top)
				{
					// Top and Bottom placements centre the label horizontally. Here Left sits
					// inside, below the top edge, and any other position sits above it.
					if (textPosition == Options.TextPosition.Left)
					{
						textView._layout(render, new _Rectangle(
							center.x - labelSize.width/2,
							rectangle.top + offset,
							 labelSize.width,
							 labelSize.height), context);
					}
					else
					{
						textView._layout(render, new _Rectangle(
							center.x - labelSize.width/2,
							rectangle.top - offset - labelSize.height,
							 labelSize.width,
							 labelSize.height), context);
					}
				}
				else if (placement == Options.Placement.Bottom)
				{
					// Left sits inside, ending the offset above the bottom edge; any other
					// position starts the offset below it.
					if (textPosition == Options.TextPosition.Left)
					{
						textView._layout(render, new _Rectangle(
							center.x - labelSize.width / 2,
							rectangle.bottom - offset - labelSize.height,
							 labelSize.width,
							 labelSize.height), context);
					}
					else
					{
						textView._layout(render, new _Rectangle(
							center.x - labelSize.width / 2,
							rectangle.bottom + offset,
							 labelSize.width,
							 labelSize.height), context);
					}
				}
				else
				{
					// Here Left puts the label outside, below the bottom edge, and any other
					// position puts it outside, above the top edge.
					if (textPosition == Options.TextPosition.Left)
					{
						textView._layout(render, new _Rectangle(
							center.x - labelSize.width / 2,
							rectangle.bottom + offset,
							 labelSize.width,
							 labelSize.height), context);
					}
					else
					{
						textView._layout(render, new _Rectangle(
							center.x - labelSize.width / 2,
							rectangle.top - offset - labelSize.height,
							 labelSize.width,
							 labelSize.height), context);
					}
				}
			}
		}
	}
}
