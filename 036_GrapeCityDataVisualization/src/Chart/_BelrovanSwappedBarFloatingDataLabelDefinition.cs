/*
 * Defines floating data labels for bar charts with swapped axes. _getDataLabelView and the overlay
 * view built by _buildOverlayView filter point views the same way. Each then pairs a
 * GeneralPointDataLabelFrame, which carries the connecting line style, with a _LabelShape whose
 * junction is its left middle. The frame is then bound to an attachment agent for the point.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _BelrovanSwappedBarFloatingDataLabelDefinition : _BaseDataLabelDefinition<GrapeCity.DataVisualization.Options.IGCESSwappedBarFloatingDataLabelOption>, IBelrovanSwappedBarFloatingDataLabelDefinition
    {
        /// <summary>
        /// Hands the base definition OverlayDisplay.inside as its overlay display, along with the
        /// plot and option.
        /// </summary>
        public _BelrovanSwappedBarFloatingDataLabelDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IGCESSwappedBarFloatingDataLabelOption option)
            : base(
                  plotDefinition,
                  option,
                  global::GrapeCity.DataVisualization.Options.OverlayDisplay.inside
              )
        {

        }

        public override ICloneMaker<GrapeCity.DataVisualization.Options.IDataLabelOption> dataLabelCloneMarker
        {
            get
            {
                return _BELROVANSwappedBarFloatingDataLabelOptionCloneMarker._belroVanSwappedBarFloatingDataLabelOptionCloneMarker;
            }
        }

        /// <summary>
        /// Returns null for points without label content or of an unsupported kind; otherwise
        /// returns a frame, which gets its shape and binding only when the point view is an
        /// ICartesianPointView.
        /// </summary>
        public override IDataLabelView _getDataLabelView(IPointView pointView)
        {
            var option = null as GrapeCity.DataVisualization.Options.IGCESSwappedBarFloatingDataLabelOption;
            var labelFrame = null as GeneralPointDataLabelFrame;

            var dataLabelContent = pointView._dataLabel();

            if (dataLabelContent == null)
            {
                return null;
            }

            // Bar xy points always pass; funnel points pass only when their plot has swapped axes;
            // every other point view is rejected.
            if ((pointView is _BarXyCartesianPointView) == false)
            {
                if ((pointView is _FunnelCartesianPointView) == false)
                {
                    return null;
                }

                if ((pointView as _FunnelCartesianPointView)._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._isSwapedAxes() == false)
                {
                    return null;
                }
            }

            // The option is the point view's text cast to the floating label option type, and it
            // feeds both the connecting line style and the shape styles.
            option = pointView.text as GrapeCity.DataVisualization.Options.IGCESSwappedBarFloatingDataLabelOption;
            labelFrame = this._buildLabelFrame(pointView, option);

            if (labelFrame != null)
            {
                var labelShape = this._buildLabelShape(dataLabelContent, option);

                if ((pointView as ICartesianPointView) != null)
                {
                    var agents = new AttachmentAgent[] { new _BelrovanSwappedFloatingBarCartesianPointAttachmentAgent<ICartesianPointView>(pointView as ICartesianPointView) };

                    var agentManager = new AttachmentAgentManager(agents);

                    if ((labelShape == null) || (agentManager == null))
                    {
                        return null;
                    }

                    labelFrame._setContent(labelShape);

                    labelFrame._bind(agentManager);
                }
            }

            return labelFrame;
        }


        private GeneralPointDataLabelFrame _buildLabelFrame(IPointView pointView, GrapeCity.DataVisualization.Options.IGCESSwappedBarFloatingDataLabelOption option)
        {
            return new GeneralPointDataLabelFrame(pointView, option.connectingLineStyle);
        }

        private ILabelShapePrototype _buildLabelShape(IDataLabelContent dataLabelContent, GrapeCity.DataVisualization.Options.IGCESSwappedBarFloatingDataLabelOption option)
        {
            var labelShape = new _LabelShape(dataLabelContent.text);

            // The layouter holds this same shape, so it reads the shape's current box each time a
            // junction is requested.
            labelShape.junctionLayouter = new _BELROVANSwappedBarFloatingJunctionLayouter(option, labelShape);

            labelShape.textStyle = option.textStyle;
            labelShape.backgroundStyle = option.style;
            return labelShape;
        }

        /// <summary>
        /// The overlay view reads this definition's option for its padding and link placement.
        /// </summary>
        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            return new _SwappedBarFloatingAxialDataLabelOverlayView(plotView, this);
        }

    }
}
