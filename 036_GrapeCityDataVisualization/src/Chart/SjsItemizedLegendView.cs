/*
 * Measures and positions an itemized legend using the spreadsheet-style legend options. Content
 * and item views are built as the Sjs variants, and those item views call back here for item
 * spacing and options. Font size, padding and margin are resolved from the legend's own options,
 * the plot area's legend options and the global config. `_measure` stores a size in `_size`, which
 * `_layout` then reads. Because `_layout` does nothing while `_size` is null, `_measure` has to
 * run before it.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class SjsItemizedLegendView : _ItemizedLegendView
	{
		/// <summary>
		/// Size found by the last `_measure`. `_layout` uses it as the legend rectangle's width and
		/// height.
		/// </summary>
		private ISize _size;
		private readonly ISjsLegendViewManagerOption _sjsOpt;

		public SjsItemizedLegendView(IPlotAreaView plotAreaView, IItemizedLegendDataModel data, ISjsLegendViewManagerOption option)
			: base(plotAreaView, data)
		{
			this._sjsOpt = option;
		}
		public ISjsLegendViewManagerOption _sjsOption()
		{
			return this._sjsOpt;
		}

		/// <summary>
		/// The legend never scrolls, so all items are laid out in the space it gets.
		/// </summary>
		public override bool _scrollable()
		{
			return false;
		}

		protected override ILegendContentView _createContentView()
		{
			return new SjsItemizedLegendContendView(this, this._createItemViews());
		}

		protected override ILegendItemView _createItemView(IItemizedLegendItemDataModel data)
		{
			return new SjsLegendItemView(this, data);
		}
		protected override double _titleSpace()
		{
			// Fixed 34 units of space reserved for the title.
			return 10 + 24;
		}
		public double _itemSpace()
		{
			// Gap between items scales with the font. For example, font size 12 gives 18.
			return this._getFontSize() * 1.5;
		}
		public double _getFontSize()
		{
			IStyle style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
			// Text styles are applied in this order: global config, then plot-area legend, then
			// this legend's own options.
			_OptionUtility._applyTextStyleOption(style, this._getPlotAreaView()._getDefinition()._dvConfigOption.legend.textStyle);
			_OptionUtility._applyTextStyleOption(style, this._getPlotAreaView()._getDefinition()._plotAreaOption.legend.textStyle);
			_OptionUtility._applyTextStyleOption(style, this._option.textStyle);
			if (!(style.fontSize != null))
			{
				// Falls back to 12 when none of the three style layers sets a font size.
				return 12;
			}
			return Functions.parseFloat(style.fontSize);
		}
		public override IMarginOption _margin()
		{
			//图例与图表不重叠的情况下，legend的margin为0
			if (!this._sjsOpt.showLegendWithoutOverlappingChart)
			{
				//excel布局
				var position = this._sjsOpt.excelPosition;
				// The left-side positions get margin in the second and fourth slots, and all other
				// positions get it in the first and third. This only applies when the legend may
				// overlap the chart.
				if (position == SjsLegendPosition.Left || position == SjsLegendPosition.LeftBottom)
				{
					return _MarginUtility._buildMargin(0, 6, 0, 6);
				}
				else
				{
					return _MarginUtility._buildMargin(6, 0, 6, 0);
				}
			}
			else
			{
				return _MarginUtility._buildMargin(0, 0, 0, 0);
			}
		}
		protected override IPaddingOption _paddings()
		{
			var padding = this._option.padding;
			if (padding != null)
			{
				return padding;
			}
			// Padding is taken from the first of three levels that sets one: own option, plot-area
			// legend, global legend.
			padding = this._getPlotAreaView()._getDefinition()._plotAreaOption.legend.padding;
			if (padding != null)
			{
				return padding;
			}
			padding = this._getPlotAreaView()._getDefinition()._dvConfigOption.legend.padding;
			if (padding != null)
			{
				return padding;
			}
			return _PaddingUtility._buildPadding(null, null, null, null);
		}
		public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
		{
			// Starts from a 6 by 6 size and stretches the dimension along the content's
			// orientation to the plot area's extent.
			var itemizedSize = new _Size(6, 6);
			if (this._contentView()._orientation() == global::GrapeCity.DataVisualization.Chart.Orientation.Horizontal)
			{
				itemizedSize.width = this._getPlotAreaView()._getRectangle().width;
			}
			else
			{
				itemizedSize.height = this._getPlotAreaView()._getRectangle().height;
			}

			var ret = base._measure(render, itemizedSize);
			// The size is cloned, so later changes to `_size` do not alter the returned result.
			this._size = ret._size.clone();
			var s = this._getSize(this._getPlotAreaView()._getRectangle().size);
			if (s != null)
			{
				// Explicit width and height options re-measure at that size and replace `_size`,
				// but the first measure result is still returned.
				this._size = base._measure(render, s)._size;
			}
			return ret;
		}
		/*这个是外层图例的宽和高*/
		private ISize _getSize(ISize plotSize)
		{
			var legendOption = this._option;
			if (legendOption.width != null && legendOption.height != null)
			{
				var size = new _Size(0, 0);
				// A percentage is a fraction of the plot size. For example, 0.3 of a 400-wide plot
				// gives 120.
				if (legendOption.width.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage)
				{
					size.width = plotSize.width * legendOption.width.value;
				}
				else
				{
					size.width = legendOption.width.value;
				}

				if (legendOption.height.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage)
				{
					size.height = plotSize.height * legendOption.height.value;
				}
				else
				{
					size.height = legendOption.height.value;
				}
				return size;
			}
			return null;
		}
		public override void _layout(IRender render, IRectangle rectangle, IRenderContext context)
		{
			if (this._size != null)
			{
				var plotRect = this._getPlotAreaView()._getRectangle();
				var chartRect = this._getPlotAreaView()._getDvView()._getRectangle();
				var legendOption = this._legendsOption();
				var left = legendOption.left;
				IRectangle legendRect = new _Rectangle(rectangle.left, rectangle.top, this._size.width, this._size.height);
				if (left != null)
				{
					// `left` is a fraction of the whole chart's width, but the legend is kept no
					// further left than the plot area. For example, chart left 0, width 800 and
					// left 0.9 give 720.
					legendRect.left = Math.max(chartRect.left + left.Value * chartRect.width, plotRect.left);
				}
				var top = legendOption.top;
				if (top != null)
				{
					legendRect.top = Math.max(chartRect.top + top.Value * chartRect.height, plotRect.top);
				}
				// If the legend runs past the plot area's right edge, it is shifted back by the
				// overflow. For example, right 900 against plot right 780 moves it 120 left.
				if (legendRect.right > plotRect.right)
				{
					legendRect.left -= legendRect.right - plotRect.right;
				}
				if (legendRect.bottom > plotRect.bottom)
				{
					legendRect.top -= legendRect.bottom - plotRect.bottom;
				}
				// Records the final legend size in the render context before the base layout runs.
				context._originalLegendSize = new _Size(legendRect.width, legendRect.height);
				base._layout(render, legendRect, context);
			}
		}
	}
}
