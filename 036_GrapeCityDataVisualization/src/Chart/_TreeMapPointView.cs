/*
 * Lays out a tree-map data point's children as nested rectangles and draws them. During layout, a
 * view takes its assigned layout rectangle and reserves a header strip when it has a label. It
 * then keeps the visible, unfiltered children, sorts them by layout value with the largest first,
 * and passes them to a squarified row layout that gives each child its own layout rectangle and
 * lays it out in turn. At draw time, a non-hovered child rescales its layout rectangle into its
 * parent's current rectangle. A view with no kept children is painted as a cell, a parent paints
 * its header, and then the kept children render on top. Hit testing asks the children before the
 * view itself.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _TreeMapPointView : _BaseHierarchicalPointView<ITreeMapPlotView, ITreeMapPointView>, ITreeMapPointView, IHierarchicalPointView, IPointView, IView, IQueryInterface, IHoverView, IAdornerSelectingView, ISelectingView, IIdentityView, ISupportConditionalFormattingRuleView, ISupportLegendColorView, ISupportLegendShapeView, ISupportLegendSizeView, ISupportLegendLightnessView, ISupportLegendBackgroundColorView, IAnimationView, IViewModel, IModel, IRectangleView, IDisplayable
    {
        /// <summary>
        /// Wraps only this view; it is flushed in _drawView, used for containment in _hitTest and
        /// returned as the "identityView" interface.
        /// </summary>
        private readonly DisplayablePipeLine _displayablePipeLine;
        private readonly IRectangleViewAdornerLocationListBuilderCallback _adornerLocationListBuilderCallback = _RectangleViewAdornerLocationListBuilderCallback._getDefaultBuilderCallback();
        /// <summary>
        /// Reset to null at the start of every layout so the policy answer is worked out again.
        /// </summary>
        private bool? __IsVisibleByPolicy;
        /// <summary>
        /// Cached label text, filled on first use by _labelFormattedValue.
        /// </summary>
        private string _formattedValue;
        /// <summary>
        /// Created after conditional formatting rules apply; null when the label template yields no
        /// text.
        /// </summary>
        private ITreeMapLabelView _labelView;
        /// <summary>
        /// Drawn rectangle, used for painting, containment and shape; layout copies the layout
        /// rectangle here, and _scaleByParent may then replace it.
        /// </summary>
        private IRectangle _treeMapRectangle = new _Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Rectangle assigned by the parent's layout; children are laid out inside it, and it is
        /// the reference frame for rescaling.
        /// </summary>
        private IRectangle _treeMapLayoutRectangle = new _Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Children kept by the last layout, in descending layout value; only these are rendered.
        /// </summary>
        private List<ITreeMapPointView> _showInChildPointViews = new List<ITreeMapPointView>();
        /// <summary>
        /// Header height reserved by the last layout; zero when there is no label or no children.
        /// </summary>
        private double _headerHeight = 0;
        /// <summary>
        /// True only when the measured header fits within the layout height and at least one child
        /// was kept.
        /// </summary>
        private bool _layoutHeaderVisibility = false;

        public _TreeMapPointView(ITreeMapPlotView plotView, ITreeMapPointView parentPointView, IBaseHierarchicalPointDataModel data, IPointStyleBuilder pointStyleBuilder) : base(plotView, parentPointView, data, pointStyleBuilder)
        {
            _displayablePipeLine = new DisplayablePipeLine(new IDisplayable[] { this });
        }

        public override IShape _shape()
        {
            // Built from the drawn rectangle, so the shape follows any rescaling by the parent.
            return _ShapeBuilder._defaultShapeBuilder._BuildRectangleShapeFromRect(_treeMapRectangle);
        }

        public ITreeMapPointView _clone()
        {
            // The clone has no parent and no style builder; it copies only the data, a copy of the
            // drawn rectangle and the visible flag.
            var result = new _TreeMapPointView(_ownerView, null, _data, null);
            result._setRectangle(_treeMapRectangle.clone());
            result._visible = this._visible;
            return result;
        }

        public override List<IPoint> _getAdornerLocations()
        {
            return _createAdornerLocations();
        }

        public void _draw(IRender render, IRenderContext context)
        {
            // Context flags set here stay on while children render inside _drawInternal and are
            // cleared by _resetContextState afterwards.
            this._applyContextState(context);
            ITreeMapPlotView ownerView = _ownerView;
            // A hovered view keeps its current rectangle instead of being rescaled; the root has
            // no parent and is never rescaled.
            if (!_isHover())
            {
                if (ownerView._getRootTreeMapPointView() != null && _parentPointView != null)
                {
                    _scaleByParent();
                }
            }
            _drawInternal(render, context, _getRectangle(), true);
            this._resetContextState(context);
        }

        /// <summary>
        /// Visibility and empty-size checks use the drawn rectangle, while painting uses the rect
        /// argument.
        /// </summary>
        public void _drawInternal(IRender render, IRenderContext context, IRectangle rect, bool applyExternalStyle = true)
        {
            if (!this._isVisible())
            {
                return;
            }
            if (_treeMapRectangle.width <= 0 || _treeMapRectangle.height <= 0)
            {
                return;
            }
            // With no kept children and a parent, the view is painted as a filled cell with its
            // label inside; this also covers a parent whose children were all filtered out. The
            // root is never painted as a cell.
            if (_showInChildPointViews.Count <= 0 && _parentPointView != null)
            {
                var style = _calculatePointStyle(context, applyExternalStyle);
                _StyleUtility._applyAllStyle(render, style);
                render.drawRect(rect.left, rect.top, rect.width, rect.height);
                if (_labelView != null)
                {
                    _labelView.renderByPointRect(render, rect, style);
                }
            }
            else
            if (_labelView != null && _children.Count > 0)
            {
                if (_layoutHeaderVisibility)
                {
                    var style = _calculatePointStyle(context, applyExternalStyle);
                    _StyleUtility._applyAllStyle(render, style);
                    // The header is scaled from the layout header height to the current
                    // rectangle's height.
                    IRectangle header = _cutHeaderRectangle(rect);
                    // Each beginTransform/restoreTransform pair limits a stroke or fill change to
                    // a single drawRect call.
                    render.beginTransform();
                    render.stroke = new _CssColor("red");
                    render.drawRect(header.left, header.top, header.width, header.height);
                    render.restoreTransform();
                    render.beginTransform();
                    render.fill = new _CssColor("red");
                    render.drawRect(rect.left, rect.top, rect.width, rect.height);
                    render.restoreTransform();
                    _labelView.renderByHeaderRect(render, header, style);
                }
            }

            // Children render after the parent's own painting, so they appear above it.
            foreach (var item in _showInChildPointViews)
            {
                item._render(render, context);
            }

        }

        public bool _contains(IPoint point)
        {
            return _treeMapRectangle.contains(point);
        }

        public bool _cutOff()
        {
            return false;
        }

        /// <summary>
        /// Maps this view's layout rectangle from the parent's layout frame into the parent's
        /// current rectangle. For example, with a parent layout of (0,0,100,100), a parent current
        /// rectangle of (50,0,200,100) and a child layout of (10,20,30,40), the result is width 60,
        /// height 40, left 70, top 20. If a 0/0 division makes the width or height NaN, the old
        /// rectangle is kept.
        /// </summary>
        public void _scaleByParent()
        {
            IRectangle originParentRectangle = _parentPointView._getLayoutRectangle();

            IRectangle parentRectangle = _parentPointView._getRectangle();
            double height = this._treeMapLayoutRectangle.height * parentRectangle.height / originParentRectangle.height;
            double width = this._treeMapLayoutRectangle.width * parentRectangle.width / originParentRectangle.width;
            double left = (this._treeMapLayoutRectangle.left - originParentRectangle.left) * parentRectangle.width / originParentRectangle.width + parentRectangle.left;
            double top = (this._treeMapLayoutRectangle.top - originParentRectangle.top) * parentRectangle.height / originParentRectangle.height + parentRectangle.top;
            if (!Functions.isNaN(height) && !Functions.isNaN(width))
            {
                _treeMapRectangle = new _Rectangle(left, top, width, height);
            }
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            if (_data._root() == null || !_isVisible())
            {
                return;
            }
            // In an ignored pass, selected, hovered and floated points are skipped.
            if (context._ignored && (_isSelected() || _isHover() || _floated))
            {
                return;
            }

            render.beginTransform();
            _displayablePipeLine._flush(render, context);
            render.restoreTransform();
        }

        protected override IHierarchicalPointView _createChildView(IBaseHierarchicalPointDataModel dataModel)
        {
            // Below the first level, a data model with a null key gets no child view.
            if (dataModel._depth() > 1 && dataModel.key == null)
            {
                return null;
            }
            return new _TreeMapPointView(_ownerView, this, dataModel, null);
        }

        protected ITreeMapLabelView _createLabelView()
        {
            // A label view exists only when the template produces a non-empty string.
            var labelTemplate = _labelFormattedValue();
            if (labelTemplate != null && labelTemplate != "")
            {
                return new _TreeMapLabelView(this, labelTemplate);
            }

            return null;
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            // Per-layout state is reset first so nothing from an earlier layout survives.
            _treeMapRectangle = _treeMapLayoutRectangle.clone();
            _showInChildPointViews = new List<ITreeMapPointView>();
            _headerHeight = 0;
            _layoutHeaderVisibility = false;
            __IsVisibleByPolicy = null;
            // With a zero-size area or a hidden parent, every child gets a zero rectangle and is
            // still laid out, which collapses the whole subtree recursively.
            if (_treeMapLayoutRectangle.width <= 0 || _treeMapLayoutRectangle.height <= 0
                || (_parentPointView != null && !_parentPointView._isVisible()))
            {
                foreach (ITreeMapPointView item in _children)
                {
                    item._setLayoutRectangle(new _Rectangle(0, 0, 0, 0));
                    item._layout(render, context);
                }
                return;
            }

            if (_children.Count > 0)
            {
                IRectangle contentRectangle = _treeMapLayoutRectangle.clone();
                IRectangle headerRectangle = _treeMapLayoutRectangle;

                if (_labelView != null)
                {
                    ISize contentSize = _labelView._measureSize(render, headerRectangle.width);
                    // The header is 1.4 times the measured label height; for example, 20 becomes
                    // 28. The content area shrinks even when the header doesn't fit, and it can
                    // then reach zero or negative height.
                    _headerHeight = contentSize.height * 1.4;

                    if (_headerHeight <= headerRectangle.height)
                    {
                        _layoutHeaderVisibility = true;
                    }
                    contentRectangle = new _Rectangle(headerRectangle.left, headerRectangle.top + _headerHeight, headerRectangle.width, headerRectangle.height - _headerHeight);
                }

                if (contentRectangle.height > 0)
                {
                    double sumSize = 0;
                    var layoutPolicy = _ownerView._getPointViewLayoutPolicy();
                    // The slice keeps _children in its original order; the descending sort puts
                    // the largest item first, as the row layout expects.
                    List<IHierarchicalPointView> sortChildren = _children.slice().sort((a, b) => layoutPolicy._getLayoutVisualValue(b) - layoutPolicy._getLayoutVisualValue(a));
                    foreach (ITreeMapPointView item in sortChildren)
                    {
                        // Hidden or filtered children get a zero rectangle but are still laid out,
                        // so their descendants also collapse.
                        bool isVisible = _ownerView._getPointVisibilityPolicy()._shouldVisible(item);
                        if (isVisible && !layoutPolicy._shouldFilter(item))
                        {
                            _showInChildPointViews.push(item);
                            sumSize += layoutPolicy._getLayoutVisualValue(item);
                            continue;
                        }
                        item._setLayoutRectangle(new _Rectangle(0, 0, 0, 0));
                        item._layout(render, context);
                    }
                    // With nothing kept, the header is hidden, and the view is later drawn as a
                    // plain cell if it has a parent.
                    if (_showInChildPointViews.Count <= 0)
                    {
                        _layoutHeaderVisibility = false;
                        return;
                    }

                    // sumSize lets _squarify convert each layout value into an area.
                    this._squarify(render, context, contentRectangle, sumSize, _showInChildPointViews, layoutPolicy);

                    return;
                }

                // Reached when the header leaves no content height; all children collapse.
                foreach (ITreeMapPointView item in _children)
                {
                    item._setLayoutRectangle(new _Rectangle(0, 0, 0, 0));
                    item._layout(render, context);
                }

                return;
            }
        }

        protected override List<IPoint> _createAdornerLocations()
        {
            return _adornerLocationListBuilderCallback._buildAdornerLocations(this);
        }

        /// <summary>
        /// Builds one strip starting at startIndex. When the bounds are wider than tall, items
        /// stack in a left column of width sum*scale/height; otherwise they line up along the top
        /// in a row of height sum*scale/width. The strip grows while the first item's aspect ratio
        /// moves closer to 1. The rectangles are rebuilt for each trial, and the last accepted set
        /// is returned.
        /// </summary>
        private List<IRectangle> _layoutRow(IRectangle bounds, double scale, int startIndex, List<ITreeMapPointView> points, IHierarchicalPointViewLayoutPolicy layoutPolicy)
        {
            List<IRectangle> result = new List<IRectangle>();
            double sum = 0;
            double ratio = 0;

            for (int i = startIndex; i < points.Count; i++)
            {
                ITreeMapPointView pointView = points.get(i);

                double width = 0;
                double height = 0;
                if (bounds.height < bounds.width)
                {
                    sum += layoutPolicy._getLayoutVisualValue(pointView);
                    width = sum * scale / bounds.height;
                    height = layoutPolicy._getLayoutVisualValue(points.get(startIndex)) * scale / width;

                    // Zero marks the first trial; the ratio is always long side over short side,
                    // so it is at least 1.
                    if (ratio == 0)
                    {
                        ratio = height > width ? height / width : width / height;
                    }
                    else
                    {
                        var tempRatio = height > width ? height / width : width / height;
                        // When adding item i no longer helps, the loop stops and result still
                        // holds the rectangles without item i.
                        if (!(Math.abs(tempRatio - 1) < Math.abs(ratio - 1)))
                        {
                            break;
                        }
                        ratio = tempRatio;
                    }
                    result.setLength(0);

                    for (int j = startIndex; j <= i; j++)
                    {
                        var layoutVisualValue = layoutPolicy._getLayoutVisualValue(points.get(j));
                        double tempHeight = layoutVisualValue * scale / width;
                        IRectangle rect;
                        if (j == startIndex)
                        {
                            rect = new _Rectangle(bounds.left, bounds.top, width, height);
                        }
                        else
                        {
                            // Each later item goes directly below the previous one, with height
                            // value*scale/width.
                            rect = new _Rectangle(result.get(j - startIndex - 1).left, result.get(j - startIndex - 1).bottom, width, tempHeight);
                        }

                        result.push(rect);
                    }
                    continue;
                }
                else
                {
                    sum += layoutPolicy._getLayoutVisualValue(pointView);
                }

                // Bounds at least as tall as wide: the strip runs along the top and grows in
                // height as items join.
                height = sum * scale / bounds.width;
                width = layoutPolicy._getLayoutVisualValue(points.get(startIndex)) * scale / height;

                if (ratio == 0)
                {
                    ratio = height > width ? height / width : width / height;
                }
                else
                {
                    var tempRatio = height > width ? height / width : width / height;
                    if (!(Math.abs(tempRatio - 1) < Math.abs(ratio - 1)))
                    {
                        break;
                    }
                    ratio = tempRatio;
                }
                result.setLength(0);

                for (int j = startIndex; j <= i; j++)
                {
                    var layoutVisualValue = layoutPolicy._getLayoutVisualValue(points.get(j));
                    double tempWidth = layoutVisualValue * scale / height;
                    IRectangle rect;
                    if (j == startIndex)
                    {
                        rect = new _Rectangle(bounds.left, bounds.top, width, height);
                    }
                    else
                    {
                        // Each later item goes directly right of the previous one, with width
                        // value*scale/height.
                        rect = new _Rectangle(result.get(j - startIndex - 1).right, result.get(j - startIndex - 1).top, tempWidth, height);
                    }

                    result.push(rect);
                }

            }

            return result;
        }

        private IRectangle _cutHeaderRectangle(IRectangle source)
        {
            IRectangle rect = source.clone();
            // The header is scaled in proportion to the drawn height; for example, 28 on a layout
            // height of 200, drawn at 100, becomes 14. A zero layout height gives zero and avoids
            // dividing by zero.
            rect.height = this._treeMapLayoutRectangle.height == 0 ? 0 : _headerHeight * rect.height / this._treeMapLayoutRectangle.height;
            return rect;
        }

        /// <summary>
        /// v is the area per unit of value. For example, a 60x40 area with values 1200, 600 and 600
        /// gives v=1. The first strip is a 30x40 column, because adding the second item moves the
        /// ratio from 1.33 to 1.69. What remains is the 30x40 area at the right, which is split
        /// into two 30x20 rows. Rows are placed until every point is placed or the remaining area
        /// compares below 1x1.
        /// </summary>
        private void _squarify(IRender render, IRenderContext context, IRectangle rect, double sum, List<ITreeMapPointView> points, IHierarchicalPointViewLayoutPolicy layoutPolicy)
        {
            IRectangle tempRect = rect.clone();
            double v = tempRect.width * tempRect.height / sum;
            int i = 0;
            while (i < points.Count && _RectangleUtility._lt(tempRect, new _Size(1, 1)) == false)
            {
                var rectList = this._layoutRow(tempRect, v, i, points, layoutPolicy);
                foreach (IRectangle item in rectList)
                {
                    // Spacing is applied against the whole content rectangle, while the strips
                    // themselves are computed without it, so the remaining-area arithmetic is
                    // unaffected.
                    IRectangle q = this._applyPointSpace(item, rect);
                    // i advances once per returned rectangle, matching the order in which
                    // _layoutRow built them from index i.
                    points.get(i)._setLayoutRectangle(q);
                    points.get(i)._layout(render, context);
                    i++;
                }
                IRectangle unionRect = _RectangleUtility._unionOfRectangles(rectList.toArray());
                tempRect = this._calculateRemainingRectangle(unionRect, tempRect);
            }
        }

        private IRectangle _calculateRemainingRectangle(IRectangle usedRect, IRectangle availableRect)
        {
            IRectangle result = null;
            // A strip that spans the full width, within 1 unit, was laid along the top, so the
            // remainder is below it; otherwise it was a left column, and the remainder is to its
            // right.
            if (Math.abs(usedRect.width - availableRect.width) <= 1)
            {
                result = new _Rectangle(usedRect.left, usedRect.bottom, usedRect.width, availableRect.bottom - usedRect.bottom);
            }
            else
            {
                result = new _Rectangle(usedRect.right, usedRect.top, availableRect.right - usedRect.right, usedRect.height);
            }
            return result;
        }

        private IRectangle _applyPointSpace(IRectangle rect, IRectangle containerRect)
        {
            // Without a spacing policy, the rectangle is used unchanged.
            var pointSpacePolicy = (_getPlotView() as ITreeMapPlotView)._getPointSpacePolicy();
            if (pointSpacePolicy != null)
            {
                return pointSpacePolicy._calcTreeMapPointLayoutRectangleWithSpace(rect, containerRect);
            }

            return rect;
        }

        private string _labelFormattedValue()
        {
            if (_formattedValue == null)
            {
                // A custom template wins; otherwise a default template is built from the text
                // encodings. With no text encodings, the template stays null and is still parsed
                // and evaluated.
                List<IAggregateFieldEncodingDefinition> fieldDefinitions = _ownerView._getDefinition()._getEncodingsDefinition()._textEncodingDefinitions;
                string template = null;
                if (fieldDefinitions != null && fieldDefinitions.Count > 0)
                {
                    template = _customDataLabelTemplate();
                    if (template == null)
                    {
                        template = _defaultDataLabelTemplate(fieldDefinitions);
                    }
                }
                var syntaxEngine = _TemplateSyntaxEngine._defaultSyntaxEngine();
                ITemplateSyntaxExpression syntaxExpression = syntaxEngine.parse(template);
                List<IConfigPluginOption> plugins = this._getDefinition()._plotConfigOption.plugins;

                PluginCollection pluginCollection = this._getDefinition()._pluginCollection;

                var tokenProxy = new _HierarchicalPointViewTokenProxy(this, fieldDefinitions, _ownerView._stringFormatting(), this);
                var result = syntaxEngine.evaluate(syntaxExpression, new _TemplateProxyAgent(tokenProxy, this, this), plugins, pluginCollection);
                // Multi-line results are joined with commas and cached.
                _formattedValue = _toLines(result).join(",");
            }
            return _formattedValue;
        }

        private void _applyContextState(IRenderContext context)
        {
            // The hovered flag is set only for a hovered parent with a label, so its children
            // render with the context marked hovered.
            if (_isHover())
            {
                if (this._labelView != null && _children.Count > 0)
                {
                    context._hovered = true;
                }
            }

            // Once a selected view or ancestor sets selected, it stays set while the children
            // below it render.
            if (context.hasSelectionInPlotArea)
            {
                if (_isSelected() || context.selected)
                {
                    context.selected = true;
                }
            }

        }

        private void _resetContextState(IRenderContext context)
        {
            // Hovered is cleared for any labelled parent, whether or not it was hovered; selected
            // is cleared only by a view that is itself selected.
            if (_labelView != null && _children.Count > 0)
            {
                context._hovered = false;
            }

            if (_isSelected())
            {
                context.selected = false;
            }

        }

        private IStyle _calculatePointStyle(IRenderContext context, bool applyExternalStyle = true)
        {
            IStyle result = _calculateStyle(context);
            if (applyExternalStyle)
            {
                // External style is layered over the computed style when requested.
                _StyleUtility._applyAllStyle(result, this._externalStyle);
            }
            return result;
        }

        public ITreeMapPointView _getParentPointView()
        {
            return _parentPointView;
        }

        public IRectangle _getLayoutRectangle()
        {
            return _treeMapLayoutRectangle;
        }

        public void _setLayoutRectangle(IRectangle value)
        {
            _treeMapLayoutRectangle = value;
            _afterShapeChanged();
        }

        public bool _showHeader()
        {
            return this._layoutHeaderVisibility;
        }

        /// <summary>
        /// Content area below the header, using the header height from the last layout.
        /// </summary>
        public IRectangle _calculateContentRectangle()
        {
            IRectangle rect = _treeMapLayoutRectangle;
            double headerHeight = this._headerHeight;
            return new _Rectangle(rect.left, rect.top + headerHeight, rect.width, rect.height - headerHeight);
        }

        public IRectangle _getRectangle()
        {
            return _treeMapRectangle;
        }

        public void _setRectangle(IRectangle value)
        {
            _treeMapRectangle = value;
            _afterShapeChanged();
        }

        public override void _afterApplyConditionFormattingRules()
        {
            _labelView = _createLabelView();
        }

        public override bool _isVisible()
        {
            // Visibility needs every ancestor visible, through the recursive parent check, then
            // the policy, then the base rule.
            if (this._parentPointView != null && !this._parentPointView._isVisible())
            {
                return false;
            }
            if (!_isVisibleByPolicy())
            {
                return false;
            }


            return base._isVisible();
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Only answers hits at its own z level.
            if (_zLevel != currentZLevel)
            {
                return null;
            }
            if (!_displayablePipeLine.contains(point))
            {
                return null;
            }

            // A child's hit wins over this view's own hit.
            foreach (var item in _children)
            {
                var ret = item._hitTest(point, currentZLevel, prediction);
                if (ret != null)
                {
                    return ret;
                }
            }

            var result = new HitTestResult(point, this, this, ElementType.DataPoint);

            // A prediction that rejects the result turns the hit into null.
            if (prediction != null)
            {
                if (prediction == null || !prediction.predicate(result))
                {
                    return null;
                }
            }

            return result;
        }

        /// <summary>
        /// Null when there is no label view or it does not implement IDataLabelModel.
        /// </summary>
        public override IDataLabelModel dataLabel => _labelView as IDataLabelModel;

        public override IQueryInterface queryInterface(string name)
        {
            if (name == "identityView")
            {
                return _displayablePipeLine;
            }
            return base.queryInterface(name);
        }
    }
}
