/*
 * Floating legends are laid out here: legend views that share one legends option are placed in one
 * group box, positioned inside the container either by fractional left/top offsets or by
 * horizontal and vertical alignment. _layoutRectangle runs first. It sums the views' sizes along
 * the stacking axis and takes the widest cross size, which gives the content rectangle at the
 * origin. It then calls _applyLayout, which calls _layoutForWrapping to position the padded outer
 * box (outterRect) and the inner content rectangle. Last, it stretches both to the container's
 * bottom or right edge when the content does not fit the visible area. LegendViewGroup is the
 * pairing of one option with its views that the layer uses to build each list.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Holds one legends option together with the legend views grouped under it; both are set only
	/// in the constructor.
	/// </summary>
	internal class LegendViewGroup
	{
		private List<ILegendView> _legendViews;

		private ILegendsOption _legendsOption;

		public LegendViewGroup(ILegendsOption legendsOption, List<ILegendView> legendViews)
		{
			LegendsOption = legendsOption;
			LegendViews = legendViews;
		}

		public List<ILegendView> LegendViews
		{
			get
			{
				return _legendViews;
			}
			private set
			{
				_legendViews = value;
			}
		}
		public ILegendsOption LegendsOption
		{
			get
			{
				return _legendsOption;
			}
			private set
			{
				_legendsOption = value;
			}
		}
	}

	/** @internal @~chinese
	 * <summary>浮动图例列表视图</summary>
	 */
	public class _FloatLegendListView : _BaseLegendListView
	{
		#region Internal Fields

		/// <summary>
		/// Source of the left/top fractions, alignments and group padding used in every layout
		/// step.
		/// </summary>
		private readonly ILegendsOption _legendsOption;
		/// <summary>
		/// Copy of the container rectangle from the last _layoutRectangle call, read back through
		/// _containerRect.
		/// </summary>
		private IRectangle _containerRectangle;
		/// <summary>
		/// Padded outer box of the group, set by _layoutForWrapping and then adjusted by
		/// _applyLayout.
		/// </summary>
		private IRectangle _outterRect;

		#endregion

		/** @internal @~chinese
		 * <summary>初始化_FloatLegendListView的新实例</summary>
		 * <param name="legendLayerView">图例图层</param>
		 * <param name="legendViews">图例视图列表</param>
		 * <param name="legendsOption">图例选项</param>
		 * <returns>nothing</returns>
		 */
		/** @internal */
		public _FloatLegendListView(ILegendLayerView legendLayerView, List<ILegendView> legendViews, ILegendsOption legendsOption)
			: base(legendLayerView, legendViews)
		{
			_legendsOption = legendsOption;
		}

		/** @internal */
		public IRectangle outterRect
		{
			get
			{
				return _outterRect;
			}
			set
			{
				_outterRect = value;
			}
		}
		
		/** @internal @~chinese
		 * <summary>图例外部矩形</summary>
		 * <returns>外部矩形</returns>
		 */
		/** @internal */
		public IRectangle _containerRect()
		{
			return _containerRectangle;
		}

		/** @internal @~chinese
		 * <summary>是否纵向</summary>
		 * <returns>是否</returns>
		 */
		/** @internal */
		protected override bool _isVertical()
		{
			// The orientation of the first view decides it for the whole group; an empty group
			// counts as vertical.
			if (_legendViews().Count > 0)
			{
				return _legendViews().@get(0)._isVertical();
			}
			return true;
		}

		/** @internal @~chinese
		 * <summary>获取可见大小</summary>
		 * <param name="container">矩形大小</param>
		 * <returns>矩形大小</returns>
		 */
		/** @internal */
		protected override ISize _getVisibleSize(ISize container)
		{
			// left and top are fractions of the container, so a container 400 wide with left 0.25
			// leaves 300 of width, before padding is taken off.
			var legendPositionOption = _legendsOption;
			var size = container.clone();
			if (legendPositionOption.left != null)
			{
				size.width = container.width * (1 - legendPositionOption.left.Value);
			}
			if (legendPositionOption.top != null)
			{
				size.height = container.height * (1 - legendPositionOption.top.Value);
			}

			if (legendPositionOption.groupPadding != null)
			{
				size.width -= legendPositionOption.groupPadding.right.value + legendPositionOption.groupPadding.left.value;
				size.height -= legendPositionOption.groupPadding.top.value + legendPositionOption.groupPadding.bottom.value;
			}

			return size;
		}

		/** @internal @~chinese
		 * <summary>布局矩形区域</summary>
		 * <param name="originalSizes">原始大小</param>
		 * <param name="sizes">修改后的大小</param>
		 * <param name="views">图例视图列表</param>
		 * <param name="containerRect">外围矩形区域</param>
		 * <param name="allSpace">总空间大小</param>
		 * <returns>nothing</returns>
		 */
		/** @internal */
		protected override void _layoutRectangle(List<ISize> originalSizes, List<ISize> sizes, List<ILegendView> views, IRectangle containerRect, double allSpace)
		{
			// Kept so that the layer view can clip its rendering to this container.
			_containerRectangle = containerRect.clone();

			// Stacking length starts from allSpace and adds each view's main-axis size. Margins
			// count only toward thickness, which is the largest cross size. Example (vertical):
			// allSpace 5, heights 20 and 30 give length 55; widths 40 with margins 2+2, and 60
			// with no margin, give thickness 60.
			double length = allSpace;
			double thickness = 0;

			var amount = views.Count;
			for (var i = 0; i < amount; i++)
			{
				var view = views.@get(i);
				var size = sizes.@get(i);

				var margin = view._margin();
				if (_isVertical())
				{
					length += size.height;
					thickness = Math.max(size.width + margin.left + margin.right, thickness);
				}
				else
				{
					length += size.width;
					thickness = Math.max(size.height + margin.top + margin.bottom, thickness);
				}
			}

			ISize rectangleSize;
			if (_isVertical())
			{
				// Without scrolling, a maximum width caps the thickness (60 capped at 50 gives
				// 50). A fixed width is used only when no maximum is set, and it replaces the
				// measured value even if larger.
				if (!_scrollable())
				{
					var groupMaxWidth = _groupMaxWidth();
					var groupWidth = _groupWidth();
					if (groupMaxWidth != null)
					{
						thickness = Math.min(groupMaxWidth, thickness);
					}
					else if (groupWidth != null)
					{
						thickness = groupWidth.Value;
					}
				}

				rectangleSize = new _Size(thickness, length);
			}
			else
			{
				// The horizontal case mirrors the vertical one, with maximum or fixed height
				// limiting the thickness.
				if (!_scrollable())
				{
					var groupMaxHeight = _groupMaxHeight();
					var groupHeight = _groupHeight();
					if (groupMaxHeight != null)
					{
						thickness = Math.min(groupMaxHeight, thickness);
					}
					else if (groupHeight != null)
					{
						thickness = groupHeight.Value;
					}
				}

				rectangleSize = new _Size(length, thickness);
			}

			// The size is recorded at the origin first; _applyLayout then moves it into place
			// within containerRect.
			_setRectangle(new _Rectangle(0, 0, rectangleSize.width, rectangleSize.height));

			_applyLayout(containerRect);
		}

		/** @internal @~chinese
		 * <summary>包装布局</summary>
		 * <param name="containerRect">容器矩形</param>
		 * <returns>nothing</returns>
		 */
		/** @internal */
		protected void _layoutForWrapping(IRectangle containerRect)
		{
			// The outer box is the content size plus group padding, while the content rectangle
			// keeps its size and is shifted by the left and top padding.
			var rectangle = _getRectangle();
			var legendPositionOption = _legendsOption;
			var newRectangle = rectangle.clone();

			double paddingLeft = 0;
			double paddingTop = 0;

			if (legendPositionOption.groupPadding != null)
			{
				newRectangle.width += legendPositionOption.groupPadding.left.value + legendPositionOption.groupPadding.right.value;
				paddingLeft = legendPositionOption.groupPadding.left.value;

				newRectangle.height += legendPositionOption.groupPadding.top.value + legendPositionOption.groupPadding.bottom.value;
				paddingTop = legendPositionOption.groupPadding.top.value;
			}

			// A fractional left takes priority over groupHAlign. If neither is set, the left edge
			// stays where the rectangle already was.
			if (legendPositionOption.left != null)
			{
				newRectangle.left = containerRect.left + containerRect.width * legendPositionOption.left.Value;
			}
			else if (legendPositionOption.groupHAlign != null)
			{
				switch (legendPositionOption.groupHAlign.Value)
				{
					case HAlign.Left:
						newRectangle.left = containerRect.left;
						break;

					case HAlign.Center:
						// Example: container left 0 and width 400, outer width 100 gives left 150.
						newRectangle.left = containerRect.left + containerRect.width / 2 - newRectangle.width / 2;
						break;

					case HAlign.Right:
						newRectangle.left = containerRect.right - newRectangle.width;
						break;
				}
			}

			// A fractional top likewise overrides groupVAlign.
			if (legendPositionOption.top != null)
			{
				newRectangle.top = containerRect.top + containerRect.height * legendPositionOption.top.Value;
			}
			else if (legendPositionOption.groupVAlign != null)
			{
				switch (legendPositionOption.groupVAlign.Value)
				{
					case VAlign.Top:
						newRectangle.top = containerRect.top;
						break;

					case VAlign.Middle:
						newRectangle.top = containerRect.top + containerRect.height / 2 - newRectangle.height / 2;
						break;

					case VAlign.Bottom:
						newRectangle.top = containerRect.bottom - newRectangle.height;
						break;
				}
			}

			// Writes the padded position back onto the rectangle returned by _getRectangle, so the
			// content sits inside the outer box.
			rectangle.left = newRectangle.left + paddingLeft;
			rectangle.top = newRectangle.top + paddingTop;
			outterRect = newRectangle;
		}

		/** @internal @~chinese
		 * <summary>应用布局</summary>
		 * <param name="containerRect">容器矩形</param>
		 * <returns>nothing</returns>
		 */
		/** @internal */
		private void _applyLayout(IRectangle containerRect)
		{
			_layoutForWrapping(containerRect);

			var rectangle = _getRectangle();
			var legendPositionOption = _legendsOption;
			var newRectangle = rectangle.clone();

			// The visible size already excludes the top/left offset and padding. It is compared
			// with the content size to detect content that does not fit.
			var size = _getVisibleSize(containerRect.size);

			// When content is at least as tall as the visible height, the group is stretched from
			// its top offset to the container bottom. Example: container top 0 and height 300 with
			// top 0.5 gives groupTop 150 and height 150; padding then insets the content
			// rectangle.
			if (size.height <= rectangle.height)
			{
				var groupTop = containerRect.top;
				var groupBottom = containerRect.bottom;

				if (legendPositionOption.top != null)
				{
					groupTop = containerRect.top + containerRect.height * legendPositionOption.top.Value;
				}
				outterRect.top = groupTop;
				outterRect.height = groupBottom - groupTop;

				rectangle.top = groupTop;
				newRectangle.top = groupTop;
				rectangle.height = groupBottom - rectangle.top;

				if (legendPositionOption.groupPadding != null)
				{
					newRectangle.top += legendPositionOption.groupPadding.top.value;
					rectangle.top += legendPositionOption.groupPadding.top.value;

					rectangle.height = rectangle.height - legendPositionOption.groupPadding.bottom.value - legendPositionOption.groupPadding.top.value;
				}
			}

			// Same stretch horizontally: from the left offset to the container's right edge, with
			// the content rectangle inset by left and right padding.
			if (size.width <= rectangle.width)
			{
				double groupLeft = containerRect.left;
				if (legendPositionOption.left != null)
				{
					groupLeft = containerRect.left + containerRect.width * legendPositionOption.left.Value;
				}

				outterRect.left = groupLeft;

				double groupRight = containerRect.right;

				outterRect.width = groupRight - groupLeft;
				rectangle.left = groupLeft;
				newRectangle.left = groupLeft;

				rectangle.width = groupRight - rectangle.left;

				if (legendPositionOption.groupPadding != null)
				{
					newRectangle.left += legendPositionOption.groupPadding.left.value;
					rectangle.left += legendPositionOption.groupPadding.left.value;
					rectangle.width = rectangle.width - legendPositionOption.groupPadding.right.value - legendPositionOption.groupPadding.left.value;
				}
			}
		}
	}
}
