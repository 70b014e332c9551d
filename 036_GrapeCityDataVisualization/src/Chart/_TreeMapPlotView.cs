/*
 * Treemap plot view: it holds a root point view built from the hierarchical data and drives its
 * layout, hit testing and drawing. The constructor takes a point-space policy and a
 * point-visibility policy from the plot's plugins, and falls back to a default visibility policy
 * when none is given; point views read both back through the getters. Layout applies the plot's
 * style and text options inside a saved transform before laying out the root in the plot
 * rectangle. Drawing renders the whole tree once, then renders selected, hovered and floated views
 * again in that order.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TreeMapPlotView<TOwnerView> : _BaseHierarchicalPlotView<TOwnerView, ITreeMapPointView>, ITreeMapPlotView
        where TOwnerView : IPlotListLayoutView
    {
        /// <summary>
        /// Stored as the builder returns it, so it may be null, unlike the visibility policy.
        /// </summary>
        private readonly IPointSpacePolicy _pointSpacePolicy;
        private readonly IPointVisibilityPolicy _pointVisibilityPolicy;
        
        public _TreeMapPlotView(TOwnerView layoutView, IHierarchicalPlotDefinition definition, IHierarchicalPlotDataModel plotData) : base(layoutView, definition, plotData)
        {
            _pointSpacePolicy = _BuildInPointSpacePolicyBuilderCollection._buildInPointSpacePolicyBuilders()
                ._pointSpacePolicy(this, definition._plotConfigOption.plugins, definition._pluginCollection);

            _pointVisibilityPolicy = _chooseDataLabelPolicy(definition);
        }

        protected override string _createIdentityContent()
        {
            string baseContent = base._createIdentityContent();

            // The base content is prefixed with "TreeMap" and hashed, so the identity depends on
            // both.
            return HashUtility.StringToHashString("TreeMap" + baseContent);
        }

        protected override ITreeMapPointView _createRootPointView(IBaseHierarchicalPointDataModel dataModel)
        {
            // The root is created with no parent; the last argument is null as well.
            return new _TreeMapPointView(this, null, dataModel, null);
        }

        private IStyle _style = null;

        /// <summary>
        /// Built once and cached: font size 12 and black text fill on an otherwise empty style.
        /// _draw applies it first, so the config options applied after it override it.
        /// </summary>
        protected IStyle _defaultStyle()
        {
            if (_style == null)
            {
                _style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
                _style.fontSize = "12";
                _style.textFill = "black";
            }

            return _style;
        }

        /// <summary>
        /// Determines whether to display text
        /// </summary>
        /// <param name="plotConfigOption">plotOption </param>
        private IPointVisibilityPolicy _chooseDataLabelPolicy(IPlotDefinition plotConfigOption)
        {

            IPointVisibilityPolicy policy = _BuildInPointVisibilityPolicyBuilderCollection._buildInPointVisibilityPolicyBuilders()
                  .pointVisibilityPolicy(this, plotConfigOption._plotConfigOption.plugins, plotConfigOption._pluginCollection);

            // This fallback means _getPointVisibilityPolicy never returns null.
            return policy != null ? policy : new _DefaultTreeMapPointVisibilityPolicy();
        }

        /// <summary>
        /// Gives results only for this plot's own z level. Inside the plot rectangle the root point
        /// view is asked first and any hit from it is returned; otherwise, or outside the
        /// rectangle, the base hit test decides.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (_zLevel != currentZLevel)
            {
                return null;
            }

            IRectangle rectangle = _rectangle();

            if (rectangle != null)
            {
                if (rectangle.contains(point))
                {
                    var rootPointView = this._rootPointView;
                    if (rootPointView != null)
                    {
                        var hitResult = rootPointView._hitTest(point, currentZLevel, prediction);
                        if (hitResult != null)
                        {
                            return hitResult;
                        }
                    }
                }
            }

            return base._hitTest(point, currentZLevel, prediction);
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            var rootPointView = this._rootPointView;
            if (rootPointView != null)
            {
                render.beginTransform();

                // Applied inside the transform so the point layout sees these options, and
                // restored before the base layout runs.
                _OptionUtility._applyDataPointStyleOption(render, _definition._plotConfigOption.style);
                _OptionUtility._applyTextStyleOption(render, _definition._plotConfigOption.textStyle);
                rootPointView._setLayoutRectangle(rectangle);
                rootPointView._layout(render, context);

                render.restoreTransform();

                // The base layout runs only when a root point view exists.
                base._layoutContent(render, rectangle, context);
            }
        }

        public ITreeMapPointView _getRootTreeMapPointView()
        {
            return _rootPointView;
        }

        public IPointSpacePolicy _getPointSpacePolicy()
        {
            return _pointSpacePolicy;
        }
        public IPointVisibilityPolicy _getPointVisibilityPolicy()
        {
            return _pointVisibilityPolicy;
        }
        public override void _draw(IRender render, IRenderContext context)
        {
            var rootPointView = this._rootPointView;
            if (rootPointView != null)
            {
                List<IHierarchicalPointView> hitPointViews = new List<IHierarchicalPointView>();
                List<IHierarchicalPointView> hoverPointViews = new List<IHierarchicalPointView>();
                List<IHierarchicalPointView> floatedPointViews = new List<IHierarchicalPointView>();

                render.beginTransform();

                _StyleUtility._applyAllStyle(render, this._defaultStyle());

                _OptionUtility._applyStyleOption(render, _definition._dvConfigOption.style);
                _OptionUtility._applyDataPointStyleOption(render, _definition._plotConfigOption.style);
                _OptionUtility._applyTextStyleOption(render, _definition._plotConfigOption.textStyle);

                rootPointView._render(render, context);

                // _ignored is false during the traversal and set to true after it, so the second
                // rendering pass runs with it set.
                context._ignored = false;
                
                rootPointView._traverseHierarchicalPointView<ITraverseContext>((v, c) =>
                {
                    // The else-if chain puts each view in at most one list: selected comes before
                    // hover, and hover comes before floated.
                    if (v._isSelected())
                    {
                        hitPointViews.push(v);
                    }
                    else if (v._isHover())
                    {
                        hoverPointViews.push(v);
                    }
                    else if (v._floated)
                    {
                        floatedPointViews.push(v);
                    }
                }, null);

                context._ignored = true;

                // The style is cleared and the options are applied again for the second pass. This
                // pass skips the default style and uses the dv-config text style, where the first
                // pass used the plot-config one.
                _StyleUtility._clearStyle(render);

                _OptionUtility._applyStyleOption(render, _definition._dvConfigOption.style);
                _OptionUtility._applyDataPointStyleOption(render, _definition._plotConfigOption.style);
                _OptionUtility._applyTextStyleOption(render, _definition._dvConfigOption.textStyle);

                // The lists are drawn after the full pass in the order selected, hovered, floated,
                // so each later list is drawn over the earlier ones.
                foreach (var view in hitPointViews)
                {
                    view._render(render, context);
                }

                foreach (var view in hoverPointViews)
                {
                    view._render(render, context);
                }

                foreach (var view in floatedPointViews)
                {
                    view._render(render, context);
                }

                render.restoreTransform();
            }
        }
    }
}
