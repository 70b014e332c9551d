/*
 * Builds, measures, lays out and draws the plot view for a rankflow chart, whose builder returns
 * it only for the plot type "xyparallel-rankflow" with a rankflow definition and parallel data,
 * and returns null otherwise. The constructor creates an optional plot title label and one
 * category title label per category value, taking each from the text option whose scope matches.
 * _measure visits every flow view and keeps the largest size for each kind of label and for the
 * nodes, then packs them into a metrics result. _layoutContent runs the base layout and then the
 * default rankflow layout policy. _draw paints the base content inside a group and then paints
 * every label on top of it.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

#nullable disable warnings
#nullable disable annotations

namespace GrapeCity.DataVisualization.Chart
{
	using G = GrapeCity.DataVisualization.Chart;

	/// <summary>
	/// Each maximum is null when _measure found no label of that kind, so consumers must check for
	/// null before reading width or height.
	/// </summary>
	internal class _RankflowPlotViewMetricsResult : _RectangleViewMetricsResult, IRankflowPlotViewMetricsResult
	{
		/// <summary>
		/// Arguments are positional and titleSize comes sixth, between the right rank size and the
		/// category title size, matching the call at the end of _measure.
		/// </summary>
		public _RankflowPlotViewMetricsResult(ISize suggestedSize, ISize maxNodeSize, ISize maxHeadRankSize, ISize maxLeftRankSize, ISize maxRightRankSize, ISize titleSize, ISize maxCategoryTitleSize, ISize maxFlowTitleSize) : base(suggestedSize)
		{
			this._maxNodeSize = maxNodeSize;
			this._maxHeadRankSize = maxHeadRankSize;
			this._maxLeftRankSize = maxLeftRankSize;
			this._maxRightRankSize = maxRightRankSize;
			this._maxCategoryTitleSize = maxCategoryTitleSize;
			this._maxFlowTitleSize = maxFlowTitleSize;
			this._titleSize = titleSize;
		}

		public ISize _maxNodeSize { get; private set; }

		public ISize _maxHeadRankSize { get; private set; }

		public ISize _maxLeftRankSize { get; private set; }

		public ISize _maxRightRankSize { get; private set; }

		public ISize _maxCategoryTitleSize { get; private set; }

		public ISize _maxFlowTitleSize { get; private set; }

		public ISize _titleSize { get; private set; }
	}

	public class _RankflowPlotView<TOwnerView> : _XyParallelPlotView<TOwnerView, IRankflowFlowView, IRankflowPlotDefinition, IParallelPlotDataModel>, IRankflowPlotView where TOwnerView : IPlotListLayoutView
	{
		private readonly IStringFormatting _stringFormatting; // string formatting functions.
		/// <summary>
		/// Null when no text option has scope "title"; _draw and _measure skip it in that case.
		/// </summary>
		private readonly IRankflowLabelView _rankflowTitleView;
		/// <summary>
		/// Holds one label per category value, in the order _getCategoryValues returns them; it
		/// stays empty but is never null when no "categoryTitle" option exists.
		/// </summary>
		private readonly List<IRankflowLabelView> _rankflowCategoryTitleViews;

		public _RankflowPlotView(TOwnerView layoutView, IRankflowPlotDefinition definition, IParallelPlotDataModel plotData) : base(layoutView, definition, plotData)
		{
			// This must be set before the category titles are built below, because
			// _getCategoryLabelText hands it to every template proxy.
			this._stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(default, this._definition._pluginCollection);

			IParallelCategoryValueModel[] categoryValues = plotData._getCategoryValues();
			var titleOption = this._getConfigFieldTextOption("title");
			// The plot title uses the template text as it is, without running it through the
			// template engine; `as string` turns a template that is not a string into null text.
			this._rankflowTitleView = titleOption != null ? this._createRankflowLabelView(titleOption.template as string, titleOption) : null;

			this._rankflowCategoryTitleViews = new List<IRankflowLabelView>();
			var categoryTitleOption = this._getConfigFieldTextOption("categoryTitle");
			if (categoryTitleOption != null)
			{
				foreach (IParallelCategoryValueModel categoryValue in categoryValues)
				{
					string labelText = this._getCategoryLabelText(categoryValue, categoryTitleOption);
					this._rankflowCategoryTitleViews.push(this._createRankflowCategoryLabelView(labelText, categoryTitleOption));
				}
			}
		}

		private IRankflowLabelView _createRankflowLabelView(string text, Options.IRankflowPlotConfigTextOption option)
		{
			return new _RankflowTitleView(this, text, option);
		}

		private IRankflowLabelView _createRankflowCategoryLabelView(string text, Options.IRankflowPlotConfigTextOption option)
		{
			return new _RankflowCategoryTitleView(this, text, option);
		}

		/// <summary>
		/// Returns the first text option whose scope matches exactly, so later options with the
		/// same scope are ignored, and returns null when none match.
		/// </summary>
		private Options.IRankflowPlotConfigTextOption _getConfigFieldTextOption(string scope)
		{
			foreach (var o in this._definition._plotOption.config.text)
			{
				if (o.scope == scope)
					return (Options.IRankflowPlotConfigTextOption)o;
			}
			return null;
		}

		private string _getCategoryLabelText(IParallelCategoryValueModel category, Options.IRankflowPlotConfigTextOption option)
		{
			// With no option or no template the category's own label is used unchanged.
			string? formatString = option != null && option.template != null ? option.template : (string?)null;
			if (formatString == null)
			{
				return category._getLabel();
			}
			{
				_TemplateSyntaxEngine syntaxEngine = _TemplateSyntaxEngine._defaultSyntaxEngine();
				ITemplateSyntaxExpression expression = syntaxEngine.parse(formatString);
				Options.IFormatOption? formatOption = option != null ? option.format : (Options.IFormatOption?)null;
				ITemplateProxy element = new _RankflowCategoryValueTemplateProxy
				(
					this,
					category,
					formatOption,
					this._stringFormatting
				);
				List<Options.IConfigPluginOption> plugins = this._definition._plotConfigOption.plugins;
				PluginCollection plotData = this._definition._pluginCollection;
				string label = syntaxEngine.evaluate(expression, element, plugins, plotData);
				return label;
			}
		}

		protected override IRankflowFlowView _createSeriesView(IParallelSeriesDataModel series)
		{
			// The series' position in the plot's series list, plus one, numbers the flows from 1,
			// so the first series gets 1.
			int index = series._getParallelPlot()._getSeriesList().indexOf(series);
			return new _RankflowFlowView(this, series, index + 1);
		}

		protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
		{
			// Base layout runs first, and the layout policy then places the rankflow labels.
			base._layoutContent(render, rectangle, context);
			_DefaultRankflowPlotViewLayoutPolicy._defaultLayoutPolicy._layoutRankflowPlotView(render, rectangle, context, this);
		}

		public override void _draw(IRender render, IRenderContext context)
		{
			IRectangle rectangle = this._rectangle();
			IRegion region = RegionBuilder.defaultRegionBuilder.buildRectangleRegion(rectangle.left, rectangle.top, rectangle.width, rectangle.height);

			// Base content is drawn inside a group bounded by this view's rectangle and given
			// this._transform; the labels below are rendered after the group and outside it.
			render.drawGroup
			(
				default,
				region,
				this._transform,
				(G.IRender render) =>
				{
					base._draw(render, context);
				}
			);

			//series rank values.
			foreach (IRankflowFlowView seriesView in this._seriesViews)
			{
				// For each flow the labels are rendered in this order: head rank, flow title, left
				// rank, right rank.
				IRankflowLabelView? headRankView = seriesView._getFlowHeadRankView();
				if (headRankView != null)
					headRankView._render(render, context);

				IRankflowLabelView? titleView = seriesView._getFlowTitleView();
				if (titleView != null)
					titleView._render(render, context);

				IRankflowLabelView? leftRankView = seriesView._getFlowLeftRankView();
				if (leftRankView != null)
					leftRankView._render(render, context);

				IRankflowLabelView? rightRankView = seriesView._getFlowRightRankView();
				if (rightRankView != null)
					rightRankView._render(render, context);
			}

			// The plot title and the category titles are rendered last, so they paint over the
			// flows and their labels.
			IRankflowLabelView? rankflowTitleView = this._rankflowTitleView;
			if (rankflowTitleView != null)
				rankflowTitleView._render(render, context);

			foreach (IRankflowLabelView rankflowCategoryTitleView in this._rankflowCategoryTitleViews)
				rankflowCategoryTitleView._render(render, context);
		}

		/// <summary>
		/// Every label is measured against the same suggestedSize. Each maximum is created at 0x0
		/// only when the first label of its kind appears, so a kind that has no labels stays null.
		/// For example, head ranks of 30x12 and 24x16 give a maxRankSize of 30x16.
		/// </summary>
		public IRankflowPlotViewMetricsResult _measure(IRender render, ISize suggestedSize)
		{
			// The node size starts as NaN in both dimensions and is updated by the node callback
			// below.
			ISize specialSize = new _Size(double.NaN, double.NaN);
			ISize maxRankSize = null;
			ISize maxLeftRankSize = null;
			ISize maxRightRankSize = null;
			ISize maxCategoryTitleSize = null;
			ISize maxFlowTitleSize = null;
			ISize titleSize = null;
			ITraverseViewCallBack<IRankflowNodeView, ITraverseContext> traverseCallBack = null;

			foreach (IRankflowFlowView seriesView in this._seriesViews)
			{
				IRankflowLabelView? headRankView = seriesView._getFlowHeadRankView();
				if (headRankView != null)
				{
					ISize measureResult = headRankView._measure(render, suggestedSize)._size;

					if (maxRankSize == null)
					{
						maxRankSize = new _Size(0, 0);
					}
					maxRankSize.width = Math.max(maxRankSize.width, measureResult.width);
					maxRankSize.height = Math.max(maxRankSize.height, measureResult.height);
				}
				IRankflowLabelView? flowTitleView = seriesView._getFlowTitleView();
				if (flowTitleView != null)
				{
					ISize measureResult = flowTitleView._measure(render, suggestedSize)._size;

					if (maxFlowTitleSize == null)
					{
						maxFlowTitleSize = new _Size(0, 0);
					}
					maxFlowTitleSize.width = Math.max(maxFlowTitleSize.width, measureResult.width);
					maxFlowTitleSize.height = Math.max(maxFlowTitleSize.height, measureResult.height);
				}
				IRankflowLabelView? leftRankView = seriesView._getFlowLeftRankView();
				if (leftRankView != null)
				{
					ISize measureResult = leftRankView._measure(render, suggestedSize)._size;

					if (maxLeftRankSize == null)
					{
						maxLeftRankSize = new _Size(0, 0);
					}
					maxLeftRankSize.width = Math.max(maxLeftRankSize.width, measureResult.width);
					maxLeftRankSize.height = Math.max(maxLeftRankSize.height, measureResult.height);
				}
				IRankflowLabelView? rightRankView = seriesView._getFlowRightRankView();
				if (rightRankView != null)
				{
					ISize measureResult = rightRankView._measure(render, suggestedSize)._size;

					if (maxRightRankSize == null)
					{
						maxRightRankSize = new _Size(0, 0);
					}
					maxRightRankSize.width = Math.max(maxRightRankSize.width, measureResult.width);
					maxRightRankSize.height = Math.max(maxRightRankSize.height, measureResult.height);
				}
				// The node callback is built once, on the first flow, and reused for every later
				// flow; it captures render, suggestedSize and specialSize.
				var callback = traverseCallBack;
				if (callback == null)
				{
					traverseCallBack = callback =
					(IRankflowNodeView view, ITraverseContext _context) =>
					{
						IRectangleViewMetricsResult? measurements = view._measure(render, suggestedSize);
						// Nodes that return no measurements leave specialSize unchanged.
						if (measurements == null)
							return;
						ISize size = measurements._size;
						specialSize.width = Math.max(specialSize.width, size.width);
						specialSize.height = Math.max(specialSize.height, size.height);
					};
				}
				seriesView._traverseNodeView(callback, default);
			}
			{
				IRankflowLabelView? rankflowTitleView = this._rankflowTitleView;
				if (rankflowTitleView != null)
					titleSize = rankflowTitleView._measure(render, suggestedSize)._size;
			}
			foreach (IRankflowLabelView rankflowCategoryTitleView in this._rankflowCategoryTitleViews)
			{
				ISize measureResult = rankflowCategoryTitleView._measure(render, suggestedSize)._size;
				if (maxCategoryTitleSize == null)
				{
					maxCategoryTitleSize = new _Size(0, 0);
				}
				maxCategoryTitleSize.height = Math.max(maxCategoryTitleSize.height, measureResult.height);
				maxCategoryTitleSize.width = Math.max(maxCategoryTitleSize.width, measureResult.width);
			}
			return new _RankflowPlotViewMetricsResult
			(
				suggestedSize,
				specialSize.width >= 0 && specialSize.height >= 0 ? specialSize : null,
				maxRankSize,
				maxLeftRankSize,
				maxRightRankSize,
				titleSize,
				maxCategoryTitleSize,
				maxFlowTitleSize
			);
		}

		public void _traverseRankflowFlowView<TContext>(ITraverseViewCallBack<IRankflowFlowView, TContext> callback, TContext context) where TContext : ITraverseContext
		{
			// Passes the callback over every flow view in series order, with the given context.
			_TraverseViewUtility._traverseViewArray(callback, this._seriesViews, context);
		}

		public void _traverseRankflowCategoryTitleView<TContext>(ITraverseViewCallBack<IRankflowLabelView, TContext> callback, TContext context) where TContext : ITraverseContext
		{
			// Visits the category title labels in category order; nothing is visited when no
			// category title option exists.
			_TraverseViewUtility._traverseViewArray(callback, this._rankflowCategoryTitleViews, context);
		}

		public IRankflowLabelView _getRankflowTitleView()
		{
			return this._rankflowTitleView;
		}
	}

	public class _RankflowPlotViewBuilder : IPlotViewBuilder
	{
		public IPlotView _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition plotDefinition, IPlotDataModel plotData)
		{
			// A null layout view, another plot type, or a definition or data model of the wrong
			// type all make the method return null.
			if (layoutView != null && plotDefinition._plotOption.type == "xyparallel-rankflow")
			{
				if (plotDefinition is IRankflowPlotDefinition)
				{
					if (plotData is IParallelPlotDataModel)
					{
						return new _RankflowPlotView<IPlotListLayoutView>(layoutView, (IRankflowPlotDefinition)plotDefinition, (IParallelPlotDataModel)plotData);
					}
				}
			}
			return null;
		}
	}
}
