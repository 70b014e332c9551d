/*
 * Draws one data point of a bar-based cartesian plot as a funnel. During layout it turns the
 * point's x and y data domains into six screen corners: top, neck and bottom on each side. It
 * stores those corners as a polygon and copies the polygon's coordinates into the view's xs, ys
 * and rectangle. Drawing, hit testing, adorner locations and the shape all read from that polygon
 * or those lists, so _layoutContent must run before them. If any domain bound is null or NaN, the
 * view is marked invisible and no polygon is built. When the stroke widths differ per side, the
 * fill is drawn without a stroke and each edge is drawn as its own line.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _FunnelCartesianPointView : _BaseBarCartesianPointView<ICartesianPointDataModel>, IFunnelCartesianPointView
	{

		public _FunnelCartesianPointView(ICartesianSeriesView ownreView, ICartesianPointDataModel data, int index, IPointStyleBuilder pointStyleBuilder):base(ownreView,data,index,pointStyleBuilder )
		{


		}
        /// <summary>
        /// Uses the funnel corners once layout has produced them; until then it falls back to the
        /// base bar shape.
        /// </summary>
        public override IShape _shape()
        {
			if (_funnelPolygon != null)
			{
				return new _PolygonShape(_funnelPolygon.points);
			}
			return base._shape(); 
		}
		/// <summary>
		/// Null until _layoutContent finds valid domains; _shape, _draw and _refresh all test it
		/// before use.
		/// </summary>
		private _FunnelPolygon _funnelPolygon;
		public _FunnelPolygon _getFunnelPolygon()
		{
			return this._funnelPolygon;
		}
		public void _setFunnelPolygon(_FunnelPolygon value)
		{
			this._funnelPolygon = value;
		}
		/// <summary>
		/// Per-point override used by _getXOffset ahead of the group view's offset; it is a
		/// fraction of the funnel width, not pixels.
		/// </summary>
		private System.Nullable<double> _xOffset;
		public System.Nullable<double> xOffset
		{
			get
			{
				return this._xOffset;
			}
			set
			{
				this._xOffset = value;
			}
		}
		/// <summary>
		/// Per-point override used by _getYOffset ahead of the group view's offset; it is added to
		/// the screen y unscaled.
		/// </summary>
		private System.Nullable<double> _yOffset;
		public System.Nullable<double> yOffset
		{
			get
			{
				return this._yOffset;
			}
			set
			{
				this._yOffset = value;
			}
		}
		/// <summary>
		/// Tests against the xs and ys copied in _refresh, so a point is only hit after layout has
		/// filled those lists.
		/// </summary>
		public override bool _contains(IPoint point)
		{
			return _Shared.IsInPolygon(point, this._getXs(), this._getYs());
		}
		public override void _draw(IRender render, IRenderContext context)
		{
			// The base draw runs first, and the funnel outline is drawn on top only when a polygon
			// exists.
			base._draw(render, context);
			_FunnelPolygon funnelPolygon = this._getFunnelPolygon();
			if (funnelPolygon != null)
			{
				GrapeCity.DataVisualization.Options.IStrokeWidthOption strokeWidth = this._getStrokeWidth(context);
				// With no width option, or the same width on all four sides, one polygon call uses
				// the render's current stroke.
				if (strokeWidth == null || strokeWidth.top == strokeWidth.right && strokeWidth.top == strokeWidth.bottom && strokeWidth.top == strokeWidth.left)
				{
					render.drawPolygon(this._getXs(), this._getYs(), null, null);
				}
				else
				{
					// The transform bracket limits the zero stroke width to this fill, so the
					// per-side lines drawn next start from the restored state.
					render.beginTransform();
					render.strokeWidth = 0;
					render.drawPolygon(this._getXs(), this._getYs(), null, null);
					render.restoreTransform();
					this._drawFunnel(render, funnelPolygon, strokeWidth);
				}
			}
		}
		/// <summary>
		/// Precedence, lowest to highest: the style width, then the selected or unselected width
		/// (only while something in the plot area is selected), then the API selected style for a
		/// selected point, then the hover style. Each later non-null value replaces the earlier
		/// one.
		/// </summary>
		public GrapeCity.DataVisualization.Options.IStrokeWidthOption _getStrokeWidth(IRenderContext context)
		{
			GrapeCity.DataVisualization.Options.IStrokeWidthOption strokeWidth = this._getStyleStrokeWidth();
			if (context.hasSelectionInPlotArea)
			{
				if (this._isSelected())
				{
					GrapeCity.DataVisualization.Options.IStrokeWidthOption selectedStyleStrokeWidth = this._getSelectedStyleStrokeWidth();
					if (selectedStyleStrokeWidth != null)
					{
						strokeWidth = selectedStyleStrokeWidth;
					}
					GrapeCity.DataVisualization.Options.IDataPointStyleOption apiSelectedStyle = context.apiSelectedStyle;
					if (apiSelectedStyle != null && (apiSelectedStyle.strokeWidth != null))
					{
						strokeWidth = apiSelectedStyle.strokeWidth;
					}
				}
				else
				{
					GrapeCity.DataVisualization.Options.IStrokeWidthOption unselectedStyleStrokeWidth = this._getUnselectedStyleStrokeWidth();
					if (unselectedStyleStrokeWidth != null)
					{
						strokeWidth = unselectedStyleStrokeWidth;
					}
				}
			}
			if (this._isHover())
			{
				if (this._getDefinition()._plotConfigOption.hoverStyle.strokeWidth != null)
				{
					strokeWidth = this._getDefinition()._plotConfigOption.hoverStyle.strokeWidth;
				}
			}
			return strokeWidth;
		}
		protected override System.Collections.Generic.List<IPoint> _createAdornerLocations()
		{
			List<double> xs = this._getXs();
			List<double> ys = this._getYs();
			// Taking the shorter count keeps the loop in range if the two lists differ in length.
			int count = (int)Math.min(xs.Count, ys.Count);
			List<IPoint> list = new System.Collections.Generic.List<IPoint>();
			for (int num = 0; num < count; num++)
			{
				IPoint point = new _Point(xs.get(num), ys.get(num));

				// Exact duplicate coordinate pairs are dropped, so a corner repeated in the
				// polygon yields a single adorner.
				if (!list.some(p => p.x == point.x && p.y == point.y))
				{
					list.push(point);
				}
			}
			return list;
		}
		/// <summary>
		/// The top and bottom edges are straight lines between the corners, and each side edge is
		/// two segments through its neck point. Which physical side a width applies to depends on
		/// swapped axes and on whether reversed equals positive. For example, with unswapped axes
		/// and reversed equal to positive, the left width is drawn on the right-hand corners. A
		/// width of zero or less skips that edge.
		/// </summary>
		private void _drawFunnel(IRender render, _FunnelPolygon funnel, GrapeCity.DataVisualization.Options.IStrokeWidthOption strokeWidth)
		{
			bool reversed = this._reversed();
			bool flag = this._isPositive();
			if (funnel != null)
			{
				if (strokeWidth != null)
				{
					if (strokeWidth.top > 0)
					{
						render.strokeWidth = strokeWidth.top;
						render.drawLine(funnel.leftTop.x, funnel.leftTop.y, funnel.rightTop.x, funnel.rightTop.y, null, null);
					}
					if (strokeWidth.bottom > 0)
					{
						render.strokeWidth = strokeWidth.bottom;
						render.drawLine(funnel.leftBottom.x, funnel.leftBottom.y, funnel.rightBottom.x, funnel.rightBottom.y, null, null);
					}
					if (strokeWidth.left > 0)
					{
						render.strokeWidth = strokeWidth.left;
						if (this._isSwapedAxes())
						{
							if (reversed == flag)
							{
								render.drawLine(funnel.leftTop.x, funnel.leftTop.y, funnel.leftNeck.x, funnel.leftNeck.y, null, null);
								render.drawLine(funnel.leftNeck.x, funnel.leftNeck.y, funnel.leftBottom.x, funnel.leftBottom.y, null, null);
							}
							else
							{
								render.drawLine(funnel.rightTop.x, funnel.rightTop.y, funnel.rightNeck.x, funnel.rightNeck.y, null, null);
								render.drawLine(funnel.rightNeck.x, funnel.rightNeck.y, funnel.rightBottom.x, funnel.rightBottom.y, null, null);
							}
						}
						else
						{
							if (reversed == flag)
							{
								render.drawLine(funnel.rightTop.x, funnel.rightTop.y, funnel.rightNeck.x, funnel.rightNeck.y, null, null);
								render.drawLine(funnel.rightNeck.x, funnel.rightNeck.y, funnel.rightBottom.x, funnel.rightBottom.y, null, null);
							}
							else
							{
								render.drawLine(funnel.leftTop.x, funnel.leftTop.y, funnel.leftNeck.x, funnel.leftNeck.y, null, null);
								render.drawLine(funnel.leftNeck.x, funnel.leftNeck.y, funnel.leftBottom.x, funnel.leftBottom.y, null, null);
							}
						}
					}
					if (strokeWidth.right > 0)
					{
						render.strokeWidth = strokeWidth.right;
						if (this._isSwapedAxes())
						{
							if (reversed == flag)
							{
								render.drawLine(funnel.rightTop.x, funnel.rightTop.y, funnel.rightNeck.x, funnel.rightNeck.y, null, null);
								render.drawLine(funnel.rightNeck.x, funnel.rightNeck.y, funnel.rightBottom.x, funnel.rightBottom.y, null, null);
							}
							else
							{
								render.drawLine(funnel.leftTop.x, funnel.leftTop.y, funnel.leftNeck.x, funnel.leftNeck.y, null, null);
								render.drawLine(funnel.leftNeck.x, funnel.leftNeck.y, funnel.leftBottom.x, funnel.leftBottom.y, null, null);
							}
						}
						else
						{
							if (reversed == flag)
							{
								render.drawLine(funnel.leftTop.x, funnel.leftTop.y, funnel.leftNeck.x, funnel.leftNeck.y, null, null);
								render.drawLine(funnel.leftNeck.x, funnel.leftNeck.y, funnel.leftBottom.x, funnel.leftBottom.y, null, null);
							}
							else
							{
								render.drawLine(funnel.rightTop.x, funnel.rightTop.y, funnel.rightNeck.x, funnel.rightNeck.y, null, null);
								render.drawLine(funnel.rightNeck.x, funnel.rightNeck.y, funnel.rightBottom.x, funnel.rightBottom.y, null, null);
							}
						}
					}
				}
			}
		}
        /// <summary>
        /// Does nothing when no polygon exists, leaving the xs, ys and rectangle from the base
        /// layout.
        /// </summary>
        public void _refresh()
        {
			if (this._getFunnelPolygon() != null)
			{
				this._setYs(this._getFunnelPolygon().ys);
				this._setXs(this._getFunnelPolygon().xs);
				this._setRectangle(this._getFunnelPolygon()._rectangle());
			}
		}

		/// <summary>
		/// Serves as the fallback cluster width in _layoutContent when the plot view gives none.
		/// </summary>
		protected override double _getBarWidth()
		{
			IBarCartesianPlotView barCartesianPlotView = this._getPlotView() as IBarCartesianPlotView;
			return System.Math.Abs(barCartesianPlotView._barBottom() - barCartesianPlotView._barTop());
		}

		protected override void _layoutContent(IRender render, IRenderContext context)
		{
			base._layoutContent(render, context);

			_FunnelCartesianPointView cartesianPointView = this;
			IDataDomain XDomainValues = cartesianPointView._getXDomainValues(null);
			IDataDomain YDomainValues = this._getYDomainValues();

			// All four bounds must be non-null and non-NaN; otherwise control falls through and
			// the view is hidden.
			if (XDomainValues._min != null && XDomainValues._max != null && YDomainValues._min != null && YDomainValues._max != null)
			{
				if (!Functions.isNaN(XDomainValues._min) && !Functions.isNaN(XDomainValues._max) && !Functions.isNaN(YDomainValues._min) && !Functions.isNaN(YDomainValues._max))
				{
					double min = _NativeExtension._toNonNullNumber(XDomainValues._min, 0);
					double max = _NativeExtension._toNonNullNumber(XDomainValues._max, 0);
					// The x position is the midpoint of the x domain, e.g. min 2 and max 6 give 4.
					this._setXPos(min + (max - min) / 2);
					ICartesianGroupView cartesianGroupView = this._getCartesianGroupView();
					IBarCartesianPlotView barCartesianPlotView = this._getPlotView() as IBarCartesianPlotView;
					IAxisView xAxisView = cartesianGroupView._xAxisView();
					IAxisView yAxisView = cartesianGroupView._yAxisView();
					System.Nullable<double> clusterWidth = barCartesianPlotView.__getClusterWidth(this._getCartesianSeriesView()._getCartesianSeriesDataModel());
					if (Functions.isNaN(clusterWidth) || !clusterWidth.HasValue)
					{
						clusterWidth = this._getBarWidth();
					}
					// The neck sits at a fraction of the y range, e.g. min 0, max 100 and neck
					// height 0.6 give 60.
					double neckValue = ((YDomainValues._max - YDomainValues._min) * barCartesianPlotView._neckHeight() + YDomainValues._min).Value;
					// The bar top and bottom, divided by the cluster width, give the ratios passed
					// to _getXDomainValues for the top and bottom edges.
					double topRatio = (barCartesianPlotView._barTop() / clusterWidth).Value;
					double bottomRatio = (barCartesianPlotView._barBottom() / clusterWidth).Value;
					IDataDomain topDomain = this._getXDomainValues(topRatio);
					IDataDomain bottomDomain = this._getXDomainValues(bottomRatio);
					// In a stack, each segment is a slice of one shared funnel. The neck is
					// measured from the base line to the stack's end, and edge widths are
					// interpolated along the slope.
					if (cartesianGroupView._isStack())
					{
						double baseLineValue = barCartesianPlotView._getBaseLineValue();
						List<System.Nullable<double>> stackedValues = barCartesianPlotView._getStackedValueByPoint(this);
						// The stack's end is the largest stacked value when the y domain ascends,
						// otherwise the smallest.
						double stackedEnd = YDomainValues._max >= YDomainValues._min ? Math.max(stackedValues.toArray()) : Math.min(stackedValues.toArray());
						neckValue = (stackedEnd - baseLineValue) * barCartesianPlotView._neckHeight() + baseLineValue;
						double topWidth = (topDomain._max != null ? topDomain._max.Value : 0) - (topDomain._min != null ? topDomain._min.Value : 0);
						double bottomWidth = (bottomDomain._max != null ? bottomDomain._max.Value : 0) - (bottomDomain._min != null ? bottomDomain._min.Value : 0);
						// Half the width change per unit of value between the neck and the end,
						// e.g. widths 4 and 2 with end 100 and neck 60 give 2*0.5/40 = 0.025.
						double slope = (topWidth - bottomWidth) * 0.5 / (stackedEnd - neckValue);

						System.Nullable<double> maxValue = YDomainValues._max;
						// A segment top between the neck and the end gets an interpolated width,
						// e.g. max 80 gives (20*0.025*2+2)/4 = 0.75 of the top width.
						if (Math.abs(maxValue) > Math.abs(neckValue) && Math.abs(maxValue) < Math.abs(stackedEnd))
						{
							System.Nullable<double> ratio;
							if (topWidth > bottomWidth)
							{
								ratio = ((maxValue - neckValue) * slope * 2 + bottomWidth) / topWidth;
							}
							else
							{
								ratio = ((maxValue - neckValue) * slope * 2 + bottomWidth) / bottomWidth;
							}
							topDomain = this._getXDomainValues(ratio);
						}
						else if (Math.abs(maxValue) <= Math.abs(neckValue))
						{
							topDomain = this._getXDomainValues(bottomRatio);
						}

						// The same interpolation is applied to the segment's lower bound for the
						// bottom edge.
						System.Nullable<double> minValue = YDomainValues._min;
						if (Math.abs(minValue) > Math.abs(neckValue) && Math.abs(minValue) < Math.abs(stackedEnd))
						{
							System.Nullable<double> ratio;
							if (topWidth > bottomWidth)
							{
								ratio = ((minValue - neckValue) * slope * 2 + bottomWidth) / topWidth;
							}
							else
							{
								ratio = ((minValue - neckValue) * slope * 2 + bottomWidth) / bottomWidth;
							}
							bottomDomain = this._getXDomainValues(ratio);
						}
					}
					// Min and max are ordered before scaling, so left and right follow data order
					// whatever the domain's sign.
					double topLeft = xAxisView._scaleModel._value(Math.min(topDomain._max, topDomain._min)).Value;
					double topRight = xAxisView._scaleModel._value(Math.max(topDomain._max, topDomain._min)).Value;
					double bottomLeft = xAxisView._scaleModel._value(Math.min(bottomDomain._max, bottomDomain._min)).Value;
					double bottomRight = xAxisView._scaleModel._value(Math.max(bottomDomain._max, bottomDomain._min)).Value;
					// The neck shares the bottom edge's x positions, so the part below the neck
					// has straight sides.
					double neckLeft = bottomLeft;
					double neckRight = bottomRight;
					double topY = yAxisView._scaleModel._value(YDomainValues._max).Value;
					double bottomY = yAxisView._scaleModel._value(YDomainValues._min).Value;
					double neckY = yAxisView._scaleModel._value(neckValue).Value;
					// The neck counts only when it lies strictly inside the y range; at or beyond
					// either end there is none.
					bool hasNeck = neckValue > Math.min(YDomainValues._min, YDomainValues._max) && neckValue < Math.max(YDomainValues._min, YDomainValues._max);
					// The x offset is scaled by the edge given by the plot's bar geometry: the
					// bottom edge when bar bottom exceeds bar top, otherwise the top edge.
					double width = barCartesianPlotView._barBottom() > barCartesianPlotView._barTop() ? bottomRight - bottomLeft : topRight - topLeft;
					double offsetX = this._getXOffset(cartesianGroupView, width);
					double offsetY = this._getYOffset(cartesianGroupView);
					// With swapped axes each coordinate pair is flipped, so value positions run
					// horizontally.
					IPoint leftTop = this._isSwapedAxes() ? new _Point(topY + offsetY, topLeft + offsetX) : new _Point(topLeft + offsetX, topY + offsetY);
					IPoint rightTop = this._isSwapedAxes() ? new _Point(topY + offsetY, topRight + offsetX) : new _Point(topRight + offsetX, topY + offsetY);
					IPoint leftNeck = this._isSwapedAxes() ? new _Point(neckY + offsetY, neckLeft + offsetX) : new _Point(neckLeft + offsetX, neckY + offsetY);
					IPoint rightNeck = this._isSwapedAxes() ? new _Point(neckY + offsetY, neckRight + offsetX) : new _Point(neckRight + offsetX, neckY + offsetY);
					IPoint leftBottom = this._isSwapedAxes() ? new _Point(bottomY + offsetY, bottomLeft + offsetX) : new _Point(bottomLeft + offsetX, bottomY + offsetY);
					IPoint rightBottom = this._isSwapedAxes() ? new _Point(bottomY + offsetY, bottomRight + offsetX) : new _Point(bottomRight + offsetX, bottomY + offsetY);
					// Without a neck, the neck corners repeat the top corners, so the polygon
					// still has six points but draws as a four-sided shape.
					_FunnelPolygon funnelPolygon = hasNeck ? new _FunnelPolygon(leftTop, rightTop, rightNeck, rightBottom, leftBottom, leftNeck) : new _FunnelPolygon(leftTop, rightTop, rightTop, rightBottom, leftBottom, leftTop);
					this._setFunnelPolygon(funnelPolygon);
					// _refresh must follow the set so that hit testing and drawing see the new
					// coordinates.
					this._refresh();
					// Registering with the plot view's visual views happens only on success;
					// hidden points are not added.
					cartesianGroupView._getCartesianPlotView()._visualViews.push(this);
					this._visible = true;
					return;
				}
			}
			this._visible = false;
		}

		protected double _getXOffset(ICartesianGroupView groupView, double width)
		{
			// A null or NaN offset becomes 0, and the result is a fraction of the width, e.g. 0.1
			// × 200 = 20 pixels.
			System.Nullable<double> offset = (this._xOffset != null) ? this._xOffset : groupView._getXOffset();
			if (offset == null || Functions.isNaN(offset))
			{
				offset = 0;
			}
			return (double)offset * width;
		}
		protected double _getYOffset(ICartesianGroupView groupView)
		{
			// Unlike the x offset, this value is returned as is, with null or NaN treated as 0.
			var offset = this._yOffset != null ? this._yOffset : groupView._getYOffset();
			if (offset == null || Functions.isNaN(offset))
			{
				offset = 0;
			}
			return (double)offset;
		}
		public override AttachmentAgentManager _getAttachmentAgentManager()
		{
            // A single rectangle attachment agent handles attachments for this point.
            AttachmentAgent[] agents = new AttachmentAgent[]
			{
				new _FunnelPointViewRectangleAttachmentAgent(this)
			};
			return new AttachmentAgentManager(agents);
		}
		public override IDataLabelView _createDataLabelView(GrapeCity.DataVisualization.Options.IPlotConfigTextOption option)
		{
			IDataLabelContent dataLabel = this._dataLabel();
			// Returns no label view when the point has no data label content.
			if (dataLabel != null)
			{
				return new _FunnelPointDataLabelView(this, dataLabel, option);
			}
			return null;
		}
		public override IShape _backgroundShape()
		{
			// Built on the first call and cached in the field; later calls return the same shape
			// until the field is cleared.
			if (___backgroundShape == null)
			{
				___backgroundShape = _buildCartesianBackgroundShape();
			}
			return this.___backgroundShape;
		}
	}
}
