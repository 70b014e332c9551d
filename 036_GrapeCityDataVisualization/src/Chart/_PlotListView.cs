/*
 * Lays out, renders and hit-tests the plot views of a coordinate system, together with the overlay
 * views each plot view owns, inside a scrollable region. Layout sizes every plot view to the logic
 * size when scrolling is possible and sorts the overlays whose display is beforeAll or afterAll
 * into two lists, which _draw and _hitTestContent then read. Drawing runs either a normal pass or
 * a label pass; the label pass can build retained render groups, which _redraw moves to the
 * current scroll offsets and which flush and queryInterface use for the reference group. Hit
 * testing walks the same layers in the reverse of drawing order, so the layer drawn last is tested
 * first.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotListView<TOwnerView> :
          _ScrollableView<TOwnerView>, IPlotListView
          where TOwnerView : ICoordinateSystemView
    {
        /// <summary>
        /// Class name returned by _getClassName; followed by two spaces, it also names the
        /// reference group created in _renderAfterOverlayViews.
        /// </summary>
        private readonly string ArcherClassName = "";
        /// <summary>
        /// Filled in _layoutInnerContent with the overlays whose display is afterAll; _draw renders
        /// this list last and _hitTestContent tests it first.
        /// </summary>
        private readonly List<IOverlayView> _beforeOverlayViews;
        /// <summary>
        /// Filled in _layoutInnerContent with the overlays whose display is beforeAll; _draw
        /// renders this list first and _hitTestContent tests it last.
        /// </summary>
        private readonly List<IOverlayView> _afterOverlayViews;
        private readonly List<IPlotView> _plotViews;
        /// <summary>
        /// Displayables flushed in the label pass, either inside the reference group or directly
        /// when no group was created; queryInterface exposes it under the name
        /// "displayablePipeline".
        /// </summary>
        protected readonly DisplayablePipeLine _displayablePipeLine;
        /// <summary>
        /// Retained group from the label pass of _renderBeforeOverlayViews; it stays null when the
        /// render could not create a group.
        /// </summary>
        private  IReferenceGroupRenderEngineElement _oldBeforeOverlayGroup;
        /// <summary>
        /// Retained group from _renderAfterOverlayViews; flush, queryInterface and the label branch
        /// of _draw all check it for null.
        /// </summary>
        private IReferenceGroupRenderEngineElement _referenceGroup;
        public _PlotListView(TOwnerView ownerView) : base(ownerView)
        {
            this._plotViews = new List<IPlotView>();
            this._beforeOverlayViews = new List<IOverlayView>();
            this._afterOverlayViews = new List<IOverlayView>();

            // The pipeline starts with no displayables.
            this._displayablePipeLine = new DisplayablePipeLine(new IDisplayable[0]);
        }
        public ICoordinateSystemView _getCoordinateSystemView()
        {
            return (ICoordinateSystemView)this._ownerView;
        }
        public IPlotView[] _getPlotViews()
        {
            return this._plotViews.ToArray();
        }
        public void _addPlotView(IPlotView plotView)
        {
            this._plotViews.push(plotView);
        }
        /// <summary>
        /// Scrolling is possible only when the base allows it and at least one view size differs
        /// from 1; for example, a horizontal size of 2 with a vertical size of 1 still allows
        /// scrolling.
        /// </summary>
        public override bool _canScroll()
        {
            if (!base._canScroll())
            {
                return false;
            }
            var ownerView = this._ownerView;
            if (ownerView._horizontalViewSize == 1 && ownerView._verticalViewSize == 1)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Divides the view rectangle by the owner's view sizes; a 400 by 300 rectangle with a
        /// horizontal size of 0.5 and a vertical size of 1 gives a logic size of 800 by 300.
        /// </summary>
        public override ISize _getLogicSize()
        {
            var ownerView = this._ownerView;
            double x = ownerView._horizontalViewSize, y = ownerView._verticalViewSize;
            return new _Size(this._getRectangle().width / x, this._getRectangle().height / y);
        }
        /// <summary>
        /// After the base redraw, shifts the retained label groups to the current scroll offsets
        /// and flushes them, so scrolling moves them without rendering their content again.
        /// </summary>
        protected override void _redraw()
        {
            base._redraw();
            if (this._oldBeforeOverlayGroup != null)
            {
                this._oldBeforeOverlayGroup.offsetX = this._getScrollX();
                this._oldBeforeOverlayGroup.offsetY = this._getScrollY();
                this._oldBeforeOverlayGroup.flush();
            }
            if (this._referenceGroup != null)
            {
                this._referenceGroup.offsetX = this._getScrollX();
                this._referenceGroup.offsetY = this._getScrollY();
                this._referenceGroup.flush();
            }
        }
        /// <summary>
        /// In the label pass the scrollable content is wrapped in a group clipped to the viewport
        /// and sized to the logic size, and the pipeline group is built after it; the normal pass
        /// only delegates to the base.
        /// </summary>
        protected override void _renderScrollableContent(IRender render, IRenderContext context)
        {
            if (context._renderLabel == true)
            {
                var logicSize = this._getLogicSize();
                var rectangle = this._getViewport();
                this._renderBeforeOverlayViews(render, context, rectangle, logicSize);
            }
            else
            {
                base._renderScrollableContent(render, context);
            }
            if (context._renderLabel == true)
            {
                var logicSize = this._getLogicSize();
                var viewport = this._getViewport();
                this._renderAfterOverlayViews(render, context, viewport, logicSize);
            }
        }
        /// <summary>
        /// In the label pass this builds the pipeline group again over the plot area rectangle,
        /// replacing any _referenceGroup set earlier in the same pass.
        /// </summary>
        protected override void _renderNonScrollableContent(IRender render, IRenderContext context)
        {

            base._renderNonScrollableContent(render, context);
            if (context._renderLabel == true)
            {
                var ownerView = this._ownerView;
                var plotAreaView = ownerView._getLayoutView()._getPlotAreaView();
                var plotAreaRectangle = plotAreaView._getRectangle();
                var plotSize = plotAreaRectangle.size;
                this._renderAfterOverlayViews(render, context, plotAreaRectangle, plotSize);
            }
        }
        private void _renderBeforeOverlayViews(IRender render, IRenderContext context, IRectangle rectangle, ISize logicSize)
        {
            // The context is kept in a local so the group callback draws with the context of this
            // call.
            IRenderContext drawContext = context;
            this._oldBeforeOverlayGroup = render.createGroup("", null, this._transform, rectangle, logicSize.width, logicSize.height, this._getScrollX(), this._getScrollY(),
            groupRender => {
                this._invokeBaseRenderContent(groupRender, drawContext);
            });
            // When createGroup returns no group, the base content is drawn at once with drawGroup,
            // and _redraw then has no group to move.
            if (this._oldBeforeOverlayGroup == null)
            {
                render.drawGroup("", null, this._transform, groupRender => {
                    this._invokeBaseRenderContent(groupRender, drawContext);
                });
            }
        }

        private void _renderAfterOverlayViews(IRender render, IRenderContext context, IRectangle rectangle, ISize logicSize)
        {
            IRenderContext drawContext = context;
            // The callback flushes the pipeline into the group; when createGroup returns null, the
            // label branch of _draw flushes the pipeline directly instead.
            this._referenceGroup = render.createGroup(this.ArcherClassName + "  ", null, this._transform, rectangle, logicSize.width, logicSize.height, this._getScrollX(), this._getScrollY(),
              groupRender => {
                  this._displayablePipeLine._flush(groupRender, drawContext);
              });
        }
        protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {

            // Works on a clone, so clamping negative sizes to zero does not change the caller's
            // rectangle.
            rectangle = rectangle.clone();
            if (rectangle.width < 0)
            {
                rectangle.width = 0;
            }
            if (rectangle.height < 0)
            {
                rectangle.height = 0;
            }

            var elementRectangle = rectangle;
            var ownerLayoutView = this._ownerView;
            // Radar charts always lay out plot views in the given rectangle; other charts use the
            // larger logic size only when scrolling is possible.
            if (ownerLayoutView._getDefinition()._getType() != "radar")
            {
                var canScroll = this._canScroll();
                if (canScroll == true)
                {
                    var logicSize = this._getLogicSize();
                    elementRectangle = rectangle.clone();
                    elementRectangle.width = logicSize.width;
                    elementRectangle.height = logicSize.height;
                }
            }
            // Both lists are emptied on every layout so that repeated layouts do not collect the
            // same overlay twice.
            this._beforeOverlayViews.setLength(0);
            this._afterOverlayViews.setLength(0);
            // Each plot view is laid out before its overlays; overlays with beforeSeries or
            // afterSeries display go into neither list and are handled per plot view by _draw and
            // _hitTestContent.
            foreach (var plotView in this._plotViews)
            {
                plotView._layout(render, elementRectangle, context);
                foreach (var overlayView in plotView._getOverlayViews())
                {
                    OverlayDisplay display = overlayView._getDefinition()._display;
                    if (display == OverlayDisplay.beforeAll)
                    {
                        this._afterOverlayViews.push(overlayView);
                    }
                    else if (display == OverlayDisplay.afterAll)
                    {
                        this._beforeOverlayViews.push(overlayView);
                    }
                    overlayView._layout(render, context);
                }
            }
        }
        protected override string _getClassName()
        {
            return this.ArcherClassName;
        }
        protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._renderInnerContent(render, rectangle, context);

            this._draw(render, context);
        }
        protected void _drawOverlayViews(List<IOverlayView> overlayViews, IRender render, IRenderContext context)
        {
            foreach (var overlayView in overlayViews)
            {
                overlayView._render(render, context);
            }
        }
        /// <summary>
        /// Both passes render the beforeAll overlays, then for each plot view its afterSeries
        /// overlays, the plot view itself, then its beforeSeries overlays, and finally the afterAll
        /// overlays. The label pass leaves out plot views and adorners.
        /// </summary>
        public void _draw(IRender render, IRenderContext context)
        {

            if (!context._renderLabel){
                this._drawOverlayViews(this._afterOverlayViews, render, context);
                foreach (var plotView in this._plotViews)
                {
                    // The beforeSeries overlays are collected here and drawn only after the plot
                    // view, while afterSeries overlays are drawn at once, before it.
                    var overlayViews = new List<IOverlayView>();
                    foreach (var overlayView in plotView._getOverlayViews())
                    {
                        var display = overlayView._getDefinition()._display;
                        if (display == OverlayDisplay.beforeSeries)
                        {
                            overlayViews.push(overlayView);
                        }
                        else if (display == OverlayDisplay.afterSeries)
                        {
                            overlayView._render(render, context);
                        }
                    }
                    plotView._render(render, context);
                    this._drawOverlayViews(overlayViews, render, context);
                }
                var ownerView = this._ownerView;

                // The adorner setting from the chart definition applies unless the render context
                // carries its own selected style, which then takes precedence.
                var adornersEnable = ownerView._getDefinition()._dvConfigOption.selectedStyle.adorners;
                if (context.apiSelectedStyle != null) {
                    adornersEnable = context.apiSelectedStyle.adorners;
                }
               
                if (adornersEnable){
                    var plugins = new List<IConfigPluginOption>();
                    var pluginCollection = this._getCoordinateSystemView()._getLayoutView()._getDefinition()._pluginCollection;
                    // Called with an empty plugin list; adorners are drawn only when a render is
                    // returned for the given plugin collection.
                    var adornerRender = _BuildInAdornerRenderBuilderCollection._defaultBuildInAdornerRenderBuilders()._adornerRender("", plugins, pluginCollection);
                    if (adornerRender != null){
                        foreach (var plotView in this._plotViews)
                        {
                            foreach (var selectingView in plotView._getAdornerSelectingViews())
                            {
                                // Each adorner draw is bracketed by beginTransform and
                                // restoreTransform so its transform does not affect later drawing.
                                render.beginTransform();
                                adornerRender.render(render, selectingView._getAdornerLocations());
                                render.restoreTransform();
                            }
                        }
                    }
                    
                }
            
                this._drawOverlayViews(this._beforeOverlayViews, render, context);

            }else{
                this._drawOverlayViews(this._afterOverlayViews, render, context);
                foreach (var plotView in this._plotViews)
                {
                    var overlayViews = new List<IOverlayView>();
                    foreach (var overlayView in plotView._getOverlayViews())
                    {
                        var display = overlayView._getDefinition()._display;
                        if (display == OverlayDisplay.beforeSeries)
                        {
                            overlayViews.push(overlayView);
                        }
                        else if (display == OverlayDisplay.afterSeries)
                        {
                            overlayView._render(render, context);
                        }
                    }
                    this._drawOverlayViews(overlayViews, render, context);
                }
                this._drawOverlayViews(this._beforeOverlayViews, render, context);

                // With no reference group created, the pipeline is flushed straight into the
                // current render.
                if (this._referenceGroup == null)
                {
                    this._displayablePipeLine._flush(render, context);
                }
            }

        }
        public bool _contains(IPoint point)
        {
            return false;
        }
        public bool _cutOff()
        {
            return false;
        }
        /// <summary>
        /// The "refrenceGroup" name, spelled as it stands, returns this view only when a reference
        /// group exists and the plot area has a render; otherwise it returns null without asking
        /// the base.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "displayablePipeline")
            {
                return this._displayablePipeLine;
            }
            if (name == "refrenceGroup")
            {
                if (this._referenceGroup != null)
                {
                    var ownerView = this._ownerView;
                    if (_DvViewUtility._render(ownerView._getLayoutView()._getPlotAreaView()._getDvView()) != null)
                    {
                        return this;
                    }
                }
                return null;
            }
            return base.queryInterface(name);
        }
        public IReferenceGroupRenderEngineElement referenceGroupElement{
            get{
                return this._referenceGroup;
            }
        }
        /// <summary>
        /// Rebuilds the reference group in place. Starting the group first sends the drawing into
        /// it, its children are cleared, its style is applied, and the pipeline is flushed with a
        /// new _RenderContext rather than the label pass context. The group is then closed, marked
        /// dirty and flushed. Nothing happens without a group or a render.
        /// </summary>
        public void flush()
        {
            if (this._referenceGroup != null)
            {
                var ownerView = this._ownerView;
                var reportRender = _DvViewUtility._render(ownerView._getLayoutView()._getPlotAreaView()._getDvView());
                if (reportRender != null)
                {
                    reportRender.startReferenceGroup(this._referenceGroup);
                    this._referenceGroup.children.splice(0, this._referenceGroup.children.Count);
                    reportRender.beginTransform();
                    _StyleUtility._applyAllStyle(reportRender, this._referenceGroup.styleContext);
                    _RenderContext context;
                    context = new _RenderContext();
                    this._displayablePipeLine._flush(reportRender, context);
                    reportRender.restoreTransform();
                    reportRender.endReferenceGroup();
                    this._referenceGroup.dirty();
                    this._referenceGroup.flush();
                }
            }
        }
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Content on another z level is never hit.
            if (this._zLevel != currentZLevel)
            {
                return null;
            }
            var rectangle = this._getRectangle();
            // When scrolling is possible and the point lies outside the rectangle, the base
            // handles the test; otherwise the point is moved into content coordinates.
            if (this._canScroll())
            {
                if (!(this._canScroll() && rectangle != null && rectangle.contains(point) == true))
                {
                    return base._hitTest(point, currentZLevel, prediction);
                }
            }
            // Adds the scroll offsets: with a scroll x of 100, a point at x 50 is tested at
            // content x 150.
            return this._hitTestContent(new _Point(this._getScrollX() + point.x, this._getScrollY() + point.y), currentZLevel, prediction);
        }
        /// <summary>
        /// Tests the layers from the last drawn to the first: afterAll overlays, beforeSeries
        /// overlays, plot views, afterSeries overlays, then beforeAll overlays. Inside each layer
        /// items go from last to first, and the first non-null result is returned.
        /// </summary>
        protected override HitTestResult _hitTestContent(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            foreach (var overlayView in this._beforeOverlayViews.slice().reverse())
            {
                HitTestResult result = overlayView._hitTest(point, currentZLevel, prediction);
                if (result != null)
                {
                    return result;
                }
            }
            foreach (var plotView in this._plotViews.slice().reverse())
            {
                foreach (var overlayView in plotView._getOverlayViews().slice().reverse())
                {
                    if (overlayView._getDefinition()._display != OverlayDisplay.beforeSeries)
                    {
                        continue;
                    }
                    var hitTestResult = overlayView._hitTest(point, currentZLevel, prediction);
                    if (hitTestResult != null)
                    {
                        return hitTestResult;
                    }
                }
            }
            foreach (var plotView in this._plotViews.slice().reverse())
            {
                var hitTestResult = plotView._hitTest(point, currentZLevel, prediction);
                if (hitTestResult != null)
                {
                    return hitTestResult;
                }
            }
            foreach (var plotView in this._plotViews.slice().reverse())
            {
                foreach (var overlayView in plotView._getOverlayViews().slice().reverse())
                {
                    if (overlayView._getDefinition()._display == OverlayDisplay.afterSeries)
                    {
                        var hitTestResult = overlayView._hitTest(point, currentZLevel, prediction);
                        if (hitTestResult != null)
                        {
                            return hitTestResult;
                        }
                    }
                }
            }
            foreach (var overlayView in this._afterOverlayViews.slice().reverse())
            {
                var hitTestResult = overlayView._hitTest(point, currentZLevel, prediction);
                if (hitTestResult != null)
                {
                    return hitTestResult;
                }
            }
            // Only when no overlay or plot view is hit does the base content get tested.
            return base._hitTestContent(point, currentZLevel, prediction);
        }
    }
}
