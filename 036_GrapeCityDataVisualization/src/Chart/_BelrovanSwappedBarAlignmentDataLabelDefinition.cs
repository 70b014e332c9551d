/*
 * Defines aligned data labels for bar points in swapped-axes plots. For each bar point,
 * _getDataLabelView reads the point's own text option and builds a frame with the option's
 * rotation and offset. It adds a bubble or plain label shape that has its matching junction
 * layouter, plus a single attachment agent that uses the option's horizontal and vertical
 * alignment. Points with no label content, points that are not bar points, and points in plots
 * without swapped axes get no view. Cloning goes through the alignment clone maker, and each plot
 * gets the alignment overlay view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BelrovanSwappedBarAlignmentDataLabelDefinition : _BaseDataLabelDefinition<IGCESSwappedBarAlignmentDataLabelOption>
    {
        public _BelrovanSwappedBarAlignmentDataLabelDefinition(IPlotDefinition plotDefinition, IGCESSwappedBarAlignmentDataLabelOption option)
            : base( plotDefinition, option, OverlayDisplay.ShowInNoEmphasisLevel )
        {
        }

        public override ICloneMaker<IDataLabelOption> dataLabelCloneMarker => _BELROVANSwappedBarAlignmentDataLabelOptionCloneMarker._belroVanSwappedBarAlignmentDataLabelOptionCloneMarker;

        public override IDataLabelView _getDataLabelView( IPointView pointView )
        {
            var content = pointView._dataLabel();
            if( content == null )
                return null;

            if( pointView is _BarXyCartesianPointView barPointView )
            {
                if( barPointView._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._isSwapedAxes() )
                {
                    // The option comes from the point's own text rather than the definition's
                    // stored option.
                    var option = barPointView.text as IGCESSwappedBarAlignmentDataLabelOption;

                    var dataLabelFrame = this._createDataLabelFrame( barPointView, option );
                    var label = _createLabelShape( content, option );
                    var attachmentAgent = new[]
                    {
                        new _BELROVANSwappedBarAlignmentPointAttachmentAgent( barPointView, option.hAlign, option.vAlign ),
                    };
                    var attachmentAgents = new AttachmentAgentManager( attachmentAgent );
                    if( label == null || attachmentAgents == null )
                        return null;

                    dataLabelFrame._setContent( label );
                    dataLabelFrame._bind( attachmentAgents );

                    return dataLabelFrame;
                }
            }

            return null;
        }

        private GeneralPointDataLabelFrame _createDataLabelFrame( IPointView pointView,IGCESSwappedBarAlignmentDataLabelOption option )
        {
            var dataLabelFrame = new GeneralPointDataLabelFrame( pointView, option.connectingLineStyle );
            // Rotation is set only when an angle is given; otherwise the frame keeps its default.
            if( option.angle != null )
            {
                dataLabelFrame.rotate = option.angle;
            }

            // When the offset does not parse to a coordinate, the frame keeps its default x and y
            // offsets.
            ICoordinateValue coordinate = AnnotationLib._parseCoordinateValue( option.offset );
            if( coordinate != null )
            {
                dataLabelFrame.xOffset = coordinate.x;
                dataLabelFrame.yOffset = coordinate.y;
            }

            return dataLabelFrame;
        }

        /// <summary>
        /// Bubble shape gets a bubble label with the bubble junction layouter, and every other
        /// shape type falls back to a plain label. Each layouter is given the very label it serves
        /// because it reads that shape's box.
        /// </summary>
        private ILabelShapePrototype _createLabelShape(IDataLabelContent content,IGCESSwappedBarAlignmentDataLabelOption option )
        {
            if( option.shape == DataLabelShapeType.Bubble )
            {
                var bubbleLabel = new _BubbleLabel( content.text );
                bubbleLabel.junctionLayouter = new _BELROVANSwappedBarAlignmentBubbleJunctionLayouter( option, bubbleLabel );
                bubbleLabel.backgroundStyle = option.style;
                bubbleLabel.textStyle = option.textStyle;
                return bubbleLabel;
            }

            var label = new _LabelShape( content.text );
            label.backgroundStyle = option.style;
            label.junctionLayouter = new _BELROVANSwappedBarAlignmentJunctionLayouter( option, label );
            label.textStyle = option.textStyle;
            return label;
        }

        /// <summary>
        /// Each call creates a new overlay view bound to this definition.
        /// </summary>
        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            return new _BelrovanSwappedBarAlignmentOverlayView(plotView, this);
        }
    }
}
