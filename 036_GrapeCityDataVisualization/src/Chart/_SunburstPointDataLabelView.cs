/*
 * Lays out the data label for one sunburst segment. It measures the text, aims it along the
 * segment's mid-angle and settles the position, resolving Auto into Inside or Outside. Inside and
 * Outside labels sit on a ray just within or beyond the outer radius. Outside labels are pushed
 * back into the data-labels rectangle. Center labels sit at the middle of the ring. It then stores
 * the start and end points of the connector line.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Overrides only the layout step; measuring, visibility, position and the text view come
	/// through inherited members.
	/// </summary>
	public class _SunburstPointDataLabelView : _BasePointDataLabelView<ISunburstPointView>
	{
		public _SunburstPointDataLabelView(
			ISunburstPointView pointView,
			IDataLabelContent content,
			IPlotConfigTextOption option) : base(pointView, content, option)
		{
		}

		/// <summary>
		/// Returns the segment view given to the constructor, already typed as a sunburst point.
		/// </summary>
		public ISunburstPointView _sunburstPointView()
		{
			return this._pointView;
		}

		/// <summary>
		/// Resolves Auto by testing whether an outside label would fit. Example: center (100,100),
		/// radius 80, offset 10, angle 0 gives x = 190; width 30 pushes it to 220, so a right edge
		/// of 200 yields Inside.
		/// </summary>
		private TextPosition _adjustAlign(TextPosition p, IPoint center, double angle, double radius, ISize size, double offset, IRectangle plotAreaRectangle)
		{
			if (p != TextPosition.Auto)
			{
				return p;
			}

			// adjust setting according to points' location
			var x = center.x + Math.cos(angle) * (offset + radius);
			var y = center.y + Math.sin(angle) * (offset + radius);

			// Extends the probe point outward by the label size on each axis, to its far corner; a
			// point exactly level with the center is not extended on that axis.
			if (x > center.x)
			{
				x += size.width;
			}
			else if (x < center.x)
			{
				x -= size.width;
			}
			if (y > center.y)
			{
				y += size.height;
			}
			else if (y < center.y)
			{
				y -= size.height;
			}

			// Inside is chosen when the far corner leaves the plot rectangle on any side;
			// otherwise the label goes outside.
			if (x < plotAreaRectangle.left || x > plotAreaRectangle.right || y < plotAreaRectangle.top || y > plotAreaRectangle.bottom)
			{
				return TextPosition.Inside;
			}

			return TextPosition.Outside;
		}

		protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
		{
			if (!this._isVisible())
			{
				return;
			}

			var pointView = this._sunburstPointView();

			// calculate label offset
			var offset = this.__option.offset;

			// label size
			var size = this._measure(render, new _Size(this.maxWidth, 56))._size;

			// calculate text tagengt angle
			var angle = pointView._getStartAngle() + pointView._getSweep() / 2;

			// linePoint
			IPoint endPoint = null, linePoint = null;

			// position
			var p = this._position();

			// center
			var center = pointView._getCenter();

			// calculate position
			var plotAreaRectangle = ((pointView._getPlotView() as ISunburstPlotView)._getLayoutView())._dataLabelsRectangle();

			// Every position except Center anchors the label on the ray at the segment's
			// mid-angle.
			if (p != TextPosition.Center)
			{
				var radius = pointView._getRadius();
				// adjust align
				if (p == TextPosition.Auto)
				{
					// After this call p is Inside or Outside, so the branches below never see
					// Auto.
					p = this._adjustAlign(p, center, angle, radius, size, offset, plotAreaRectangle);
				}

				// The line's outer end sits on the segment's outer edge.
				linePoint = new _Point(
					center.x + Math.cos(angle) * (radius),
					center.y + Math.sin(angle) * (radius));

				if (p == TextPosition.Inside)
				{
					// An inside anchor is pulled toward the center by the offset.
					radius -= offset;
					endPoint = new _Point(
						center.x + Math.cos(angle) * (radius),
						center.y + Math.sin(angle) * (radius));
					// Each inside branch places the rectangle so it reaches from the anchor toward
					// the center on both axes. On an axis where the anchor is level with the
					// center, the rectangle is centered instead. Example: an anchor right of and
					// below the center puts the rectangle's right-bottom corner on it.
					if (endPoint.x > center.x)
					{
						if (endPoint.y > center.y)
						{
							this._textView()._layout(render, new _Rectangle(endPoint.x - size.width, endPoint.y - size.height, size.width, size.height), context);
						}
						else if (endPoint.y < center.y)
						{
							this._textView()._layout(render, new _Rectangle(endPoint.x - size.width, endPoint.y, size.width, size.height), context);
						}
						else
						{
							this._textView()._layout(render, new _Rectangle(endPoint.x - size.width, endPoint.y - size.height / 2f, size.width, size.height), context);
						}
					}
					else if (endPoint.x < center.x)
					{
						if (endPoint.y > center.y)
						{
							this._textView()._layout(render, new _Rectangle(endPoint.x, endPoint.y - size.height, size.width, size.height), context);
						}
						else if (endPoint.y < center.y)
						{
							this._textView()._layout(render, new _Rectangle(endPoint.x, endPoint.y, size.width, size.height), context);
						}
						else
						{
							this._textView()._layout(render, new _Rectangle(endPoint.x, endPoint.y - size.height / 2f, size.width, size.height), context);
						}
					}
					else
					{
						if (endPoint.y > center.y)
						{
							this._textView()._layout(render, new _Rectangle(endPoint.x - size.width / 2f, endPoint.y - size.height, size.width, size.height), context);
						}
						else if (endPoint.y < center.y)
						{
							this._textView()._layout(render, new _Rectangle(endPoint.x - size.width / 2f, endPoint.y, size.width, size.height), context);
						}
						else
						{
							this._textView()._layout(render, new _Rectangle(endPoint.x - size.width / 2f, endPoint.y - size.height / 2f, size.width, size.height), context);
						}
					}
				}
				else
				{
					// An outside anchor is pushed away from the center, and the rectangle grows
					// away from the center.
					radius += offset;
					endPoint = new _Point(
						center.x + Math.cos(angle) * (radius),
						center.y + Math.sin(angle) * (radius));
					if (endPoint.x > center.x)
					{
						// Right-side labels are clamped so their right edge stays within the
						// data-labels rectangle. endPoint itself moves, so the line end follows
						// the clamp.
						if (endPoint.x + size.width > plotAreaRectangle.right)
						{
							endPoint.x = plotAreaRectangle.right - size.width;
						}

						if (endPoint.y > center.y)
						{
							if (endPoint.y + size.height > plotAreaRectangle.bottom)
							{
								endPoint.y = plotAreaRectangle.bottom - size.height;
							}

							this._textView()._layout(render, new _Rectangle(endPoint.x, endPoint.y, size.width, size.height), context);
						}
						else if (endPoint.y < center.y)
						{
							// Here the rectangle's top is endPoint.y minus height, so setting
							// endPoint.y to top plus height aligns the rectangle's top with the
							// boundary.
							if (endPoint.y - size.height < plotAreaRectangle.top)
							{
								endPoint.y = plotAreaRectangle.top + size.height;
							}

							this._textView()._layout(render, new _Rectangle(endPoint.x, endPoint.y - size.height, size.width, size.height), context);
						}
						else
						{
							this._textView()._layout(render, new _Rectangle(endPoint.x, endPoint.y - size.height / 2f, size.width, size.height), context);
						}
					}
					else if (endPoint.x < center.x)
					{
						// Left-side labels end at endPoint.x, so the clamp keeps their left edge
						// (endPoint.x minus width) inside.
						if (endPoint.x - size.width < plotAreaRectangle.left)
						{
							endPoint.x = plotAreaRectangle.left + size.width;
						}

						if (endPoint.y > center.y)
						{
							if (endPoint.y + size.height > plotAreaRectangle.bottom)
							{
								endPoint.y = plotAreaRectangle.bottom - size.height;
							}

							this._textView()._layout(render, new _Rectangle(endPoint.x - size.width, endPoint.y, size.width, size.height), context);
						}
						else if (endPoint.y < center.y)
						{
							if (endPoint.y - size.height < plotAreaRectangle.top)
							{
								endPoint.y = plotAreaRectangle.top + size.height;
							}

							this._textView()._layout(render, new _Rectangle(endPoint.x - size.width, endPoint.y - size.height, size.width, size.height), context);
						}
						else
						{
							this._textView()._layout(render, new _Rectangle(endPoint.x - size.width, endPoint.y - size.height / 2f, size.width, size.height), context);
						}
					}
					else
					{
						// An anchor exactly level with the center in x gets only the vertical
						// clamp.
						if (endPoint.y > center.y)
						{
							if (endPoint.y + size.height > plotAreaRectangle.bottom)
							{
								endPoint.y = plotAreaRectangle.bottom - size.height;
							}

							this._textView()._layout(render, new _Rectangle(endPoint.x - size.width / 2f, endPoint.y, size.width, size.height), context);
						}
						else if (endPoint.y < center.y)
						{
							if (endPoint.y - size.height < plotAreaRectangle.top)
							{
								endPoint.y = plotAreaRectangle.top + size.height;
							}

							this._textView()._layout(render, new _Rectangle(endPoint.x - size.width / 2f, endPoint.y - size.height, size.width, size.height), context);
						}
						else
						{
							this._textView()._layout(render, new _Rectangle(endPoint.x - size.width / 2f, endPoint.y - size.height / 2f, size.width, size.height), context);
						}
					}
				}
			}
			else
			{
				// Center places the label at the middle of the ring, halfway between the inner and
				// outer radius.
				var innerRadius = pointView._getInnerRadius();
				// adjust align
				var radius = innerRadius + (pointView._getRadius() - innerRadius) / 2f;
				linePoint = new _Point(
					center.x + Math.cos(angle) * radius,
					center.y + Math.sin(angle) * radius);

				// A copy is taken so the line point and the end point are separate objects.
				endPoint = linePoint.clone();

				this._textView()._layout(render, new _Rectangle(endPoint.x - size.width / 2f, endPoint.y - size.height / 2f, size.width, size.height), context);
				// Only the Center branch records a text location and rotation angle.
				this._setTextLocation(new _Point(endPoint.x, endPoint.y));
				this._setTextAngle(angle);
			}

			// Start begins the line mid-ring; otherwise it begins at the outer-edge point, which
			// for Center is itself mid-ring.
			if (this._linePosition() == LinePosition.Start)
			{
				// 线段与label平行
				var radius = pointView._getInnerRadius() + (pointView._getRadius() - pointView._getInnerRadius()) / 2f;
				this._startPoint = new _Point(
					center.x + Math.cos(angle) * (radius),
					center.y + Math.sin(angle) * (radius));
			}
			else
			{
				this._startPoint = linePoint;
			}

			// For outside labels the end point includes any clamping into the data-labels
			// rectangle.
			this._endPoint = endPoint;
		}
	}
}
