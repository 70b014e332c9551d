/*
 * Lays out a parallel coordinate system whose axes run horizontally and are stacked top to bottom,
 * one evenly spaced row per axis. _layoutCoordinateSystemView collects the axis views, reads the
 * title position and gap, and asks _measureContentRectangle for the rectangle the axes share. That
 * method measures the axes and their titles and grows the rectangle to any required minimum. The
 * layout method then splits the rectangle into rows and lays out each axis and its title. Overlap
 * checking stays switched on in the render context for the whole pass.
 */
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	public class _DefaultHorizontalXyParallelCoordinateSystemViewLayoutPolicy : _BaseXyParallelCoordinateSystemViewLayoutPolicy
	{
		private double _getPlotRectangleHeight(IRectangle innerRectangle, System.Collections.Generic.List<ILineParallelAxisView> parallelAxisViews)
		{
			 // Row pitch is the height divided by the gaps between axes, so the first axis sits on
			 // the top edge and the last on the bottom edge; for example, 300 high with 4 axes
			 // gives 100. Callers must pass at least two axes or this divides by zero.
			 return innerRectangle.height / (parallelAxisViews.Count - 1);
		}
		private IRectangle _measureContentRectangle(IRectangle innerRectangle, IRender render, System.Collections.Generic.List<ILineParallelAxisView> parallelAxisViews, GrapeCity.DataVisualization.Options.TitlePosition titlePosition, double titleGap, IRectangle plotsMarginRectangle, ISize minRemSize)
		{
			// The first and last axes are measured first because only their title and label
			// overhang lies outside the content rectangle.
			var axisCount = parallelAxisViews.Count;
			var firstAxisView = ArrayExtension.get(parallelAxisViews, 0);
			var lastAxisView = ArrayExtension.get(parallelAxisViews, axisCount - 1);
			var firstAxisViewPMR = firstAxisView._measure(render, new _Size(innerRectangle.width, innerRectangle.height));
			var lastAxisViewPMR = lastAxisView._measure(render, new _Size(innerRectangle.width, innerRectangle.height));
			IRectangle contentRectangle = innerRectangle.clone();
			double angleTitleHeight = firstAxisViewPMR._titleSize.height / 16;
			double lastAxisHeight = Math.max(lastAxisViewPMR._titleSize.height / 16, lastAxisViewPMR._lablesSize.height + lastAxisViewPMR._linesSize.height);
			// The top is moved down by a share of the first title's height, and the last axis's
			// title or label-and-line height is reserved at the bottom.
			contentRectangle.top += angleTitleHeight;
			contentRectangle.height -= angleTitleHeight;
			contentRectangle.height -= lastAxisHeight;
			double expectedHeight = innerRectangle.height * 32;

			if (contentRectangle.height < expectedHeight)
			{
				var expectedHeightIncrement = expectedHeight - contentRectangle.height;
				var spaceBelow = innerRectangle.bottom - contentRectangle.bottom;
				contentRectangle.height = expectedHeight;
				// When the space below the content cannot take the whole increase, the top moves
				// up by the shortfall instead.
				if (spaceBelow <= expectedHeightIncrement)
				{
					contentRectangle.top -= (expectedHeightIncrement - spaceBelow);
				}
			}

			var axisInterval = _getPlotRectangleHeight(contentRectangle, parallelAxisViews);
			double maxMarginLeft = 0;
			double maxMarginTop = 0;
			double maxMarginBottom = 0;
			for (int i = 0; i < axisCount; i++)
			{
				var parallelAxisView = ArrayExtension.get(parallelAxisViews, i);
				// The last axis gets whatever remains below the content rectangle, because it sits
				// on the bottom edge and has no interval after it.
				var axisHeight = (i == axisCount - 1 ? innerRectangle.bottom - contentRectangle.bottom : axisInterval);
				var pmr = parallelAxisView._measure(render, new _Size(innerRectangle.width, axisHeight));

				var axisTitleView = parallelAxisView._titleView();
				if (axisTitleView != null)
				{
					// The first and last titles may extend into the bands above and below the
					// content, so they are measured against that band plus a share of the interval
					// rather than the full interval.
					if (i == 0)
					{
						ISize availableSize = new _Size(innerRectangle.width, contentRectangle.top - innerRectangle.top + axisInterval / 16);
						var tpmr = axisTitleView._measure(render, availableSize);
						maxMarginLeft = Math.max(maxMarginLeft, tpmr._size.width);
					}
					else if (i == axisCount - 1)
					{
						ISize availableSize = new _Size(innerRectangle.width, innerRectangle.bottom - contentRectangle.bottom + axisInterval / 16);
						var tpmr = axisTitleView._measure(render, availableSize);
						maxMarginLeft = Math.max(maxMarginLeft, tpmr._size.width);
					}
					else
					{
						maxMarginLeft = Math.max(maxMarginLeft, pmr._titleSize.width);
					}
				}

				var tickLabelViews = parallelAxisView._majorTickLabelViews();
				var count = tickLabelViews.Count;
				var labelPosition = parallelAxisView._labels();
				if (count > 0 && (labelPosition != GrapeCity.DataVisualization.Options.AxisPosition.Middle))
				{
					// A missing angle counts as unrotated.
					double angle = parallelAxisView._getCorrectAngle() == null ? 0.0 : (double)parallelAxisView._getCorrectAngle();
					var isReversed = parallelAxisView._scaleModel._getReversed();
					// Labels count as lower only when they are not Outside and the axis sits at
					// its Max position; Middle labels never reach this point.
					var isLowerLablePosition = (labelPosition == GrapeCity.DataVisualization.Options.AxisPosition.Outside ? false : (parallelAxisView._position() == GrapeCity.DataVisualization.Options.AxisPosition.Max));
					// A reversed scale puts the last tick label at the left end, so the end labels
					// are swapped before their overhang is measured.
					var leftTickLabelView = isReversed ? ArrayExtension.get(tickLabelViews, count - 1) : ArrayExtension.get(tickLabelViews, 0);
					var rightTickLabelView = isReversed ? ArrayExtension.get(tickLabelViews, 0) : ArrayExtension.get(tickLabelViews, count - 1);
					var labelSize = parallelAxisView._measureLabelSize(render, new _Size(innerRectangle.width, axisHeight), leftTickLabelView);
					var labelSize2 = parallelAxisView._measureLabelSize(render, new _Size(innerRectangle.width, axisHeight), rightTickLabelView);

					if (angle == 0)
					{
						maxMarginTop = Math.max(maxMarginTop, labelSize.width / 16);
						maxMarginBottom = Math.max(maxMarginBottom, labelSize2.width / 16);
					}
					else if ((angle >= 18 || (angle <= 91)))
					{
						maxMarginTop = Math.max(maxMarginTop, labelSize.height / 16);
						maxMarginBottom = Math.max(maxMarginBottom, labelSize2.height / 16);
					}
					else
					{
						// Rotated end labels reserve the sine or cosine projection of their size,
						// depending on whether the rotation direction matches the label side.
						maxMarginTop = Math.max(maxMarginTop, ((angle > 0 == isLowerLablePosition) ? Math.sin(_Utility._degreeToRadian(Math.abs(angle))) * labelSize.height : Math.cos(_Utility._degreeToRadian(Math.abs(angle))) * labelSize.width));
						maxMarginBottom = Math.max(maxMarginBottom, (angle > 0 == isLowerLablePosition) ? Math.cos(_Utility._degreeToRadian(Math.abs(angle))) * labelSize2.width : Math.sin(_Utility._degreeToRadian(Math.abs(angle))) * labelSize2.height);
					}
				}
			}

			// adapt title
			double spaceEachSide = 28;
			var maxWidth = innerRectangle.width * 32;
			// With titles on the left, the widest title plus fixed spacing is reserved on the left
			// and the right end-label overhang on the right. The Right branch mirrors this.
			if (titlePosition == GrapeCity.DataVisualization.Options.TitlePosition.Left)
			{
				var fullMarginLeft = maxMarginLeft + spaceEachSide;
				var marginRight = maxMarginBottom;
				contentRectangle.left += fullMarginLeft;
				contentRectangle.width -= fullMarginLeft;
				contentRectangle.width -= marginRight;
				if (contentRectangle.width < maxWidth)
				{
					var expectedWidthIncrement = maxWidth - contentRectangle.width;
					contentRectangle.width = maxWidth;
					// When the width grows back to the minimum, the left edge moves left by the
					// increase but never past the inner rectangle's left edge.
					contentRectangle.left = Math.max(innerRectangle.left, contentRectangle.left - expectedWidthIncrement);
				}
			}
			else if (titlePosition == GrapeCity.DataVisualization.Options.TitlePosition.Right)
			{
				var marginLeft = maxMarginTop;
				var fullMarginRight = maxMarginLeft + spaceEachSide;
				contentRectangle.left += marginLeft;
				contentRectangle.width -= marginLeft;
				contentRectangle.width -= fullMarginRight;
				if (contentRectangle.width < maxWidth)
				{
					contentRectangle.width = maxWidth;
					// Here the extra width is added on the right, and the rectangle is then
					// shifted left so its right edge stays at the inner right edge.
					if (contentRectangle.right > innerRectangle.right)
					{
						var excessWidth = contentRectangle.right - innerRectangle.right;
						contentRectangle.left -= excessWidth;
					}
				}
			}

			// An explicit plots margin rectangle takes priority; the minimum size is applied only
			// when no margin rectangle is given.
			if (plotsMarginRectangle != null)
			{
				_applyPlotsMarginRectangle(contentRectangle, plotsMarginRectangle);
			}
			else if (minRemSize != null)
			{
				this._remeasureRectangle_0(contentRectangle, minRemSize, innerRectangle);
			}

			var axisIntervalX = _getPlotRectangleHeight(contentRectangle, parallelAxisViews);
			// The earlier resizing can change the row pitch, so the axes are measured again with
			// the final interval before layout.
			if (axisIntervalX != axisInterval)
			{
				for (int i = 0; i < axisCount; i++)
				{
					var parallelAxisView = ArrayExtension.get(parallelAxisViews, i);
					var axisHeight = i == axisCount - 1 ? innerRectangle.bottom - contentRectangle.bottom : axisIntervalX;
					parallelAxisView._measure(render, new _Size(innerRectangle.width, axisHeight));
				}
			}

			for (int i = 0; i < axisCount; i++)
			{
				var parallelAxisView = ArrayExtension.get(parallelAxisViews, i);
				var axisTitleView = parallelAxisView._titleView();
				if (axisTitleView != null)
				{
					// Title width is the gap between the content edge and the inner edge on the
					// title side, minus titleGap.
					double availableWidth = (titlePosition == GrapeCity.DataVisualization.Options.TitlePosition.Left) ? contentRectangle.left - innerRectangle.left - titleGap : innerRectangle.right - contentRectangle.right - titleGap;
					if (i == 0)
					{
						ISize availableSize = new _Size(availableWidth, contentRectangle.top - innerRectangle.top + axisIntervalX / 16);
						axisTitleView._measure(render, availableSize);
					}
					else if (i == axisCount - 1)
					{
						ISize availableSize = new _Size(availableWidth, innerRectangle.bottom - contentRectangle.bottom + axisIntervalX / 16);
						axisTitleView._measure(render, availableSize);
					}
					else
					{
						ISize availableSize = new _Size(availableWidth, axisIntervalX);
						axisTitleView._measure(render, availableSize);
					}

				}
			}
			return contentRectangle;
		}
		/// <summary>
		/// Grows the content rectangle to the minimum size in place. Width is added on the right
		/// when there is room. Otherwise the left edge moves by the shortfall: with width 200,
		/// minimum 260 and 40 spare on the right, the left moves 20 and the width becomes 260.
		/// </summary>
		private void _remeasureRectangle_0(IRectangle contentRectangle, ISize minSize, IRectangle innerRectangle)
		{
			var minMeasureWidth = minSize.width;
			if (contentRectangle.width < minMeasureWidth)
			{
				var expectedContentWidthIncrement = minMeasureWidth - contentRectangle.width;
				var innerContentWidthIncrement = innerRectangle.right - contentRectangle.right;
				if (innerContentWidthIncrement >= expectedContentWidthIncrement)
				{
					contentRectangle.width += expectedContentWidthIncrement;
				}
				else
				{
					contentRectangle.left -= expectedContentWidthIncrement - innerContentWidthIncrement;
					contentRectangle.width += expectedContentWidthIncrement;
				}
			}
			var maxMeasureHeight = minSize.height;
			if (contentRectangle.height < maxMeasureHeight)
			{
				var expectedContentHeightIncrement = maxMeasureHeight - contentRectangle.height;
				// The top moves up but is clamped to the inner top, while the height still grows
				// by the full increment, so the bottom can move down.
				contentRectangle.top = Math.max(innerRectangle.top, contentRectangle.top - expectedContentHeightIncrement);
				contentRectangle.height += expectedContentHeightIncrement;
			}
		}
		/// <summary>
		/// Returns the view cast to the XY parallel type only when it is a parallel view whose
		/// definition type matches; any other view yields null.
		/// </summary>
		protected override IXyParallelCoordinateSystemView _convertCoordinateSystemView(ICoordinateSystemView view)
		{
			if (view is IParallelCoordinateSystemView)
			{
				if (view._getDefinition()._getType() == "")
				{
					return view as IXyParallelCoordinateSystemView;
				}
			}

			return null;
		}
		protected override ICoordinateSystemLayoutResult _layoutCoordinateSystemView(IXyParallelCoordinateSystemView coordinateSystemView, IRender render, IRenderContext context, IRectangle innerRectangle)
		{
			var parallelAxisViews = new System.Collections.Generic.List<ILineParallelAxisView>();
			((IParallelCoordinateSystemView)coordinateSystemView)._traverseAxisView<ITraverseContext>((axisView, c) =>
			{
				ArrayExtension.push(parallelAxisViews, (ILineParallelAxisView)axisView);
			}, null);

			// Fewer than two axes give an empty result, which also keeps the pitch division away
			// from zero.
			if (parallelAxisViews.Count <= 1)
			{
				return new _CoordinateSystemLayoutResult(null, null);
			}

			// Overlap checking is turned on here and turned off again after every axis is laid
			// out.
			context._checkOverlap = (true);

			var definition = (IParallelCoordinateSystemDefinition)coordinateSystemView._getDefinition();
			var parallelAxisOption = definition._getParallelAxisOption();
			// Without an axis option, titles default to the left and the gap defaults to 28.
			var titlePosition = parallelAxisOption == null ? GrapeCity.DataVisualization.Options.TitlePosition.Left : parallelAxisOption.titlePosition;
			double titleGap;
			if (parallelAxisOption == null || parallelAxisOption.titleGap == null)
			{
				titleGap = 28;
			}
			else
			{
				titleGap = (double)parallelAxisOption.titleGap.Value;
			}
			var minSize = _calculateMinSizeValue(innerRectangle, definition._plotAreaOption.innerMinSize);
			var contentRectangle = _measureContentRectangle(innerRectangle, render, parallelAxisViews, titlePosition, titleGap, context._plotsMarginRectangle, minSize);
			var height = _getPlotRectangleHeight(contentRectangle, parallelAxisViews);
			var top = contentRectangle.top;
			var count = parallelAxisViews.Count;
			for (int i = 0; i < count; i++)
			{
				var contentY = top + i * height;
				// The last row stretches to the inner bottom edge but is never shorter than the
				// row pitch.
				var actualHeight = i == count - 1 ? Math.max(innerRectangle.bottom - contentY, height) : height;
				double menuHeight;
				double titleY;
				// The first title band starts at the inner top. The other bands start a share of
				// the pitch above their axis, so each title is centred around its axis line.
				if (i == 0)
				{
					menuHeight = contentRectangle.top - innerRectangle.top + height / 16;
					titleY = innerRectangle.top;
				}
				else if (i == count - 1)
				{
					menuHeight = innerRectangle.bottom - contentRectangle.bottom + height / 16;
					titleY = contentY - height / 16;
				}
				else
				{
					menuHeight = height;
					titleY = contentY - height / 16;
				}

				IRectangle axisContentLayoutResult;
				IRectangle titleRectangle;
				if (titlePosition == GrapeCity.DataVisualization.Options.TitlePosition.Left)
				{
					var cMR = new _Rectangle(contentRectangle.left, contentY, contentRectangle.width, actualHeight);
					var width = cMR.left - titleGap - innerRectangle.left;
					titleRectangle = new _Rectangle(innerRectangle.left, titleY, width, menuHeight);
					axisContentLayoutResult = cMR;
				}
				else
				{
					var cMR = new _Rectangle(contentRectangle.left, contentY, contentRectangle.width, actualHeight);
					var width = innerRectangle.right - (cMR.right + titleGap);
					titleRectangle = new _Rectangle(cMR.right + titleGap, titleY, width, menuHeight);
					axisContentLayoutResult = cMR;
				}
				var axisView = ArrayExtension.get(parallelAxisViews, i);
				// The scale maps values across the axis rectangle's horizontal span, left to
				// right.
				axisView._scaleModel._setRange(new System.Collections.Generic.List<double>() { axisContentLayoutResult.left, axisContentLayoutResult.right });
				// The shared content rectangle is exposed on the context only while this axis lays
				// out and is cleared right after.
				context._lineCartesianCoordinateSystemContent = contentRectangle;
				axisView._layout(render, axisContentLayoutResult, context);
				context._lineCartesianCoordinateSystemContent = null;
				var axisTitleView = axisView._titleView();
				if (axisTitleView != null)
				{
					axisTitleView._layout(render, titleRectangle, context);
				}
			}
			context._checkOverlap = (false);

			// The same content rectangle is returned for both parts of the layout result.
			return new _CoordinateSystemLayoutResult(contentRectangle, contentRectangle);
		}
	}
}
