/*
 * Builds, lays out, draws and hit-tests one text label per stack cluster of a cartesian plot. The
 * labels are drawn as an overlay above the plot. useData asks BELROVANClusterLabelUtil for the
 * clusters, evaluates the label template against each visible one, and stores the resulting frames
 * in _frames. Each frame gets a shape and an attachment agent. During layout, every frame is
 * positioned and then adjusted by the two trimming passes. Drawing and hit testing then use that
 * same list and skip frames that the overlap checker has flagged.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BelrovanBarCartesianClusterDataLabelOverlayView : _BaseOverlayView<ICartesianPlotView, IBelrovanDataLabelDefinition>, IBoxBounded
    {
        /// <summary>
        /// Starts as an empty list, so layout, drawing, hit testing and bounds see no labels until
        /// useData has run.
        /// </summary>
        private List<_BELROVANClusterLabelFrame> _frames = new List<_BELROVANClusterLabelFrame>();

        public _BelrovanBarCartesianClusterDataLabelOverlayView(ICartesianPlotView ownerView, IBelrovanDataLabelDefinition definition) : base(ownerView, definition)
        {
        }

        public IBelrovanDataLabelDefinition _belrovanClusterLabelOverlayDefinition()
        {
            return _definition;
        }


        public override void _buildOverlayItemViews()
        {
        }


        public override void useData()
        {
            // Replaces the whole list, so frames from earlier data are dropped rather than merged.
            _frames = __buildClusterLabelViews();
        }

        private List<_BELROVANClusterLabelFrame> __buildClusterLabelViews()
        {
            var result = new List<_BELROVANClusterLabelFrame>();
            var clusterViews = BELROVANClusterLabelUtil.extractStackClusterView(_ownerView);
            if (clusterViews != null)
            {
                foreach (var clusterView in clusterViews)
                {
                    var label = this.__buildClusterLabel(clusterView);
                    if (label != null)
                    {
                        result.push(label);
                    }
                }
            }

            return result;
        }

        private _BELROVANClusterLabelFrame __buildClusterLabel(IStackClusterView views)
        {
            // The formatting is built from the built-in format builders plus the definition's
            // plugins, and is created again for every cluster.
            var stringFormating = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, _definition._pluginCollection);
            return this.__buildClusterLabelInternal(views, stringFormating);
        }

        private _BELROVANClusterLabelFrame __buildClusterLabelInternal(IStackClusterView stackCluster, IStringFormatting stringFormatting)
        {
            // Hidden clusters get no label at all, so they take no part in overlap checks, hit
            // tests or bounds.
            if (!stackCluster._visible())
            {
                return null;
            }
            var option = this._belrovanClusterLabelOverlayDefinition()._option;
            var str = __getLabelContent(stackCluster, option, stringFormatting);
            // A null result means the template produced no text, and then no frame is built for
            // this cluster.
            if (str == null)
            {
                return null;
            }

            var shape = this.__shape(str, option);
            var frame = this._buildLabelFrame(stackCluster._plotView(), str, shape, option);
            if (frame != null)
            {
                // The manager combines a radial agent and a rectangular agent built from the same
                // cluster, option and shape, and the frame is bound to it.
                var attachmentAgent = new AttachmentAgentManager(new _BELROVANRadialClusterAttachmentAgent(stackCluster, option, shape),
                    new _BELROVANRectClusterAttachmentAgent(stackCluster, option, shape));
                if (shape == null || attachmentAgent == null)
                {
                    return null;
                }
                frame._bind(attachmentAgent);
            }
            return frame;
        }

        private string __getLabelContent(IStackClusterView stackCluster, IGCESDataLabelOption option, IStringFormatting stringFormatting)
        {
            // With no template set, "{{original}}" is used, and it is evaluated against a proxy
            // over the cluster.
            var template = option.template == null ? "{{original}}" : option.template;
            var syntaxEngine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var syntaxExpression = syntaxEngine.parse(template);
            var templateProxy = new _ClusterLabelTextProxy(stackCluster, stringFormatting);
            var plugins = _ownerView._getDefinition()._plotConfigOption.plugins;
            var pluginCollection = _ownerView._getDefinition()._pluginCollection;
            // Evaluation uses the owner plot's plugin options and plugin collection, not the ones
            // held by this overlay's definition.
            var value = syntaxEngine.evaluate(syntaxExpression, templateProxy, plugins, pluginCollection);
            List<string> labelContentList = null;
            if (value != null)
            {
                labelContentList = this.__splitLabelText(value);
            }

            // Each line is cleaned up separately and the lines are joined again with "\n". For
            // example, "a\nb" becomes two lines that are rejoined after cleaning.
            if (labelContentList != null && labelContentList.Count > 0)
            {
                return labelContentList.join("\n");
            }

            return null;
        }

        private List<string> __splitLabelText(string labelText)
        {
            List<string> splitStringList = new List<string>();
            if (labelText != null)
            {
                // Each line is parsed into string objects, and only their value parts are
                // concatenated back. The result replaces the line at the same index.
                splitStringList = labelText.split("\n");
                for (var i = 0; i < splitStringList.Count; i++)
                {
                    var splitString = splitStringList.get(i);
                    var list = StringObject._parse(splitString);
                    var newString = "";
                    foreach (var stringObject in list)
                    {
                        newString += stringObject.value;
                    }

                    splitStringList.set(i, newString);
                }
            }


            return splitStringList;
        }

        private _BELROVANClusterLabelFrame _buildLabelFrame(IPlotView owner, string text, IGCESLabelShapePrototype shape, IGCESDataLabelOption option)
        {
            var label = new _BELROVANClusterLabelFrame(owner, text, option);

            // The offset is applied only when it parses to a coordinate; otherwise the frame keeps
            // its default offsets.
            var coordinateValue = AnnotationLib._parseCoordinateValue(option.offset);
            if (coordinateValue != null)
            {
                label.xOffset = coordinateValue.x;
                label.yOffset = coordinateValue.y;
            }

            label._setContent(shape);


            // A shape content given in the option overrides the frame's shape property.
            if (option.shape.content != null)
            {
                label.shape = option.shape.content;
            }

            return label;
        }

        private IGCESLabelShapePrototype __shape(string content, IGCESDataLabelOption option)
        {
            var shape = new _BELROVANLabelShape(content);
            if (option.textStyle != null)
            {
                // Text style is copied only when set, but the background style is always taken
                // from option.style, even when that is null.
                shape.textStyle = option.textStyle;
            }

            shape.backgroundStyle = option.style;

            if (option.shape.labelCenter != null)
            {
                // The label center and the shape scale are each read as pairs, with index 0 first
                // and index 1 second.
                shape._setShapeLocation(option.shape.labelCenter.get(0), option.shape.labelCenter.get(1));
            }

            if (option.shape.shapeScale != null)
            {
                shape._setShapeScale(option.shape.shapeScale.get(0), option.shape.shapeScale.get(1));
            }

            shape._position(option.position);


            return shape;
        }

        /// <summary>
        /// Every frame is laid out first, because both trimming passes read the bounding rectangles
        /// that layout produces. The axis pass runs last, so its shift applies to the position the
        /// vertical pass settles on.
        /// </summary>
        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            foreach (var item in _frames)
            {
                item._layoutLabel(render, context);
            }

            this.__dealVerticalTrimming(render, _ownerView, _frames, context);
            this.__dealAxisTrimming(render, _ownerView, _frames, context);
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            if (context._renderLabel)
            {
                // The overlap checker flags frames using the plot's overlappingLabels setting.
                // Flagged frames are then neither drawn nor hit-tested.
                _LabelOverlapChecker._checkOverlap(context, _frames, _ownerView._dataPointDataLabelOption().overlappingLabels);
                foreach (var label in _frames)
                {
                    if (!label._getOverlap())
                    {
                        label._render(render, context);
                    }
                }
            }
        }

        /// <summary>
        /// Only a request for this overlay's own z level can hit its labels.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (this._zLevel != currentZLevel)
            {
                return null;
            }
            // Frames are tested in reverse list order, so the last frame drawn, which sits on top,
            // wins when labels share a point.
            foreach (var label in ArrayExtension.reverse<_BELROVANClusterLabelFrame>(ArrayExtension.concat<_BELROVANClusterLabelFrame>((_frames))))
            {
                if (label != null)
                {
                    if (!label._getOverlap())
                    {
                        var hitTestResult = label._hitTest(point, currentZLevel, prediction);
                        if (hitTestResult != null)
                        {
                            return hitTestResult;
                        }
                    }
                }
            }

            return null;
        }

        public IRectangle _getBoundingRectangle()
        {
            var rectangles = new List<IRectangle>();
            foreach (var label in _frames)
            {
                if (label._isVisible())
                {
                    var labelBox = label.queryInterface("IBoxBounded") as IBoxBounded;
                    if (labelBox != null) rectangles.push(labelBox._getBoundingRectangle());
                }
            }

            // Returns the union of the boxes of the visible frames, or null when there are none.
            return rectangles.Count > 0 ? _RectangleUtility._unionOfRectangles(rectangles.toArray<IRectangle>()) : null;
        }

        /// <summary>
        /// Only labels positioned at the bottom are checked. A label is checked against the inner
        /// plot area along the value direction: top and bottom edges normally, left and right edges
        /// when the axes are swapped.
        /// </summary>
        private void __dealVerticalTrimming(IRender render, ICartesianPlotView plotView, List<_BELROVANClusterLabelFrame> frames, IRenderContext context)
        {
            var viewRect = context._innerPlotAreaRect;
            if (viewRect == null)
            {
                return;
            }
            // These are per-side tolerances, read by index: 0 for top, 1 for right, 2 for left and
            // 3 for bottom.
            var epsilons = new List<double>
            {
                c.zero(), c.zero(), c.zero(), c.zero()
            };
            var swap = plotView._isSwapedAxes();
            foreach (var label in frames)
            {
                if (label.option.position != BELROVANPosition.bottom)
                {
                    continue;
                }

                IRectangle labelRect = label._getBoundingRectangle();
                if ((labelRect) == null)
                {
                    continue;
                }
                {
                    var trim = false;
                    if (swap)
                    {
                        if ((viewRect.left - labelRect.left > epsilons.get(2)) ||
                            (labelRect.right - viewRect.right > epsilons.get(1)))
                        {
                            trim = true;
                        }
                    }
                    else
                    {
                        if ((viewRect.top - labelRect.top > epsilons.get(0)) ||
                            (labelRect.bottom - viewRect.bottom > epsilons.get(3)))
                        {
                            trim = true;
                        }
                    }

                    if (trim)
                    {
                        ((IRotatableLabelShapePrototype)label._getContent())._position(BELROVANPosition.top);
                        label._layoutLabel(render, context);
                        ((IRotatableLabelShapePrototype)label._getContent())._position(BELROVANPosition.bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Shifts each label back inside the plot's outline rectangle. The top edge takes
        /// precedence over the bottom, and the left edge over the right. For example, a label top
        /// of 5 against a view top of 10 gives deltaY 5, moving the label down by 5. A label larger
        /// than the view therefore still overflows on the far side.
        /// </summary>
        private void __dealAxisTrimming(IRender render, ICartesianPlotView plotView, List<_BELROVANClusterLabelFrame> frames, IRenderContext context)
        {
            var viewRect = plotView._getOutlineRectangle();
            if (viewRect == null)
            {
                return;
            }
            foreach (var label in frames)
            {
                var labelRect = label._getBoundingRectangle();
                if (labelRect == null)
                    continue;

                var deltaY = 0D;
                var deltaX = 0D;
                //adjust label  pos y
                if ((labelRect.top) < viewRect.top)
                {
                    deltaY = (viewRect.top - labelRect.top);
                }
                else if ((labelRect.bottom) > viewRect.bottom)
                {
                    deltaY = (viewRect.bottom - labelRect.bottom);
                }

                //adjust label  pos x
                if ((labelRect.left) < viewRect.left)
                {
                    deltaX = (viewRect.left - labelRect.left);
                }
                else if ((labelRect.right) > viewRect.right)
                {
                    deltaX = (viewRect.right - labelRect.right);
                }

                label._translate(deltaX, deltaY);
            }
        }


        /// <summary>
        /// Answers only the two box-bounded names. It returns itself or a packed wrapper, and null
        /// for anything else, without asking the base class.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == QueryInterfaceName._IBoxBounded)
            {
                return this;
            }
            else if (name == QueryInterfaceName._BoxBounded)
            {
                return BoxBounded._pack(this);
            }

            return null;
        }
    }
}
