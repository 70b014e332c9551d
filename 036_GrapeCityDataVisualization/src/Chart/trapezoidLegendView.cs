/*
 * Draws a legend symbol as a filled trapezoid. The symbol size comes from the height of one
 * measured text glyph: width is 1.69 times that height and height is 3 times it. For a 10-unit
 * glyph, the item is 16.9 by 30, and the two values swap when the legend is not horizontal. The
 * layout step must follow measuring, because it builds the shape from those stored sizes. Drawing
 * fills and strokes the shape in the axis color and is skipped until a shape exists.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _TrapezoidLegendAxisView : _BaseLegendAxisView {
		private double _itemWidth;
		private double _itemHeight;

		private _TrapezoidShape _shape;

		public _TrapezoidLegendAxisView(ILegendView ownerView) : base(ownerView) {
		}

		public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize) {
			// The text style is applied only between these calls, so the measurement does not
			// change styles for later drawing.
			render.beginTransform();

			_StyleUtility._applyAllStyle(render, this._getTextStyle());

			double textHeight = render.measureSingleLineString("测").height;

			render.restoreTransform();

			var orientation = this._getLegendView()._orientation();

			this._itemWidth = textHeight * 1.3 * 1.3;
			this._itemHeight = textHeight * 3;

			if (orientation != Orientation.horizontal) {
				return new _RectangleViewMetricsResult(new _Size(this._itemHeight, this._itemWidth));
			}

			return new _RectangleViewMetricsResult(new _Size(this._itemWidth, this._itemHeight));
		}

		public override void _layout(IRectangle rectangle) {
			// The second width passed is the item width divided by 1.3; with a 16.9 width that is
			// 13.
			this._shape = _TrapezoidShape._from(rectangle.center, this._itemWidth, this._itemWidth / 1.3, this._itemHeight, 60)._inverse();

			if (this._getLegendView()._orientation() != Orientation.horizontal) {
				// A rotation of -90 turns the shape to match the swapped width and height from
				// measuring.
				this._shape._rotate(-90);
			}
		}

		protected override void _drawView(IRender render, IRenderContext context) {
			if (this._shape != null) {
				render.beginTransform();

				IStyle style;
				IColor color;

				{
					style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
					color = this._getColor();

					style.stroke = color;
					style.fill = color;

					_StyleUtility._applyStyle(render, style);
				}

				// The polygon takes separate x and y arrays, so the shape's points are mapped
				// twice.
				render.drawPolygon(ArrayExtension.map<double, IPoint>(this._shape._points(), a => a.x), ArrayExtension.map<double, IPoint>(this._shape._points(), a => a.y), null, null);

				render.restoreTransform();
			}
		}
	}

	/// <summary>
	/// Builds a linear legend whose content view holds a trapezoid axis view, and renders the
	/// legend content through that view.
	/// </summary>
	public class _TrapezoidLegendView : _LegendView<ILinearSizeLegendDataModel>
	{
		public _TrapezoidLegendView(IPlotAreaView plotAreaView, ILinearSizeLegendDataModel data) : base(plotAreaView, data) {
		}

		protected override ILegendContentView _createContentView() {
			return new _LinearLegendContentView(this, new _TrapezoidLegendAxisView(this));
		}

		protected override void _renderLegendContent(IRender render, IRenderContext context) {
			this._contentView()._render(render, context);
		}
	}
}
