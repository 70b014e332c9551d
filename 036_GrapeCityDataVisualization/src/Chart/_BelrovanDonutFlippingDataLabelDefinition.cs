/*
 * Builds data label views for donut-flipping labels on radial bar points. _getDataLabelView
 * returns null when the point has no label, is not an IBarRadialCartesianPointView, or the plot
 * swaps its axes. Otherwise it makes a frame from the option's angles, offset and connecting line
 * style, and a label shape chosen by option.shape. It then binds a manager holding the single
 * donut-flipping attachment agent. The definition also supplies the shared clone maker for its
 * options and the overlay view for the plot.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BelrovanDonutFlippingDataLabelDefinition : _BaseDataLabelDefinition<IGCESDonutFlippingDataLabelOption>
    {
        /// <summary>
        /// Labels are registered with the base as OverlayDisplay.NORMAL.
        /// </summary>
        public _BelrovanDonutFlippingDataLabelDefinition(IPlotDefinition plotDefinition, IGCESDonutFlippingDataLabelOption option)
            : base(plotDefinition, option, OverlayDisplay.NORMAL)
        {
        }

        public override ICloneMaker<IDataLabelOption> dataLabelCloneMarker
        {
            get
            {
                // The clone maker is one static instance, so every definition shares it.
                return _BELROVANDonutFlippingDataLabelOptionCloneMarker._belroVanDonutFlippingDataLabelOptionCloneMarker;
            }
        }

        public override IDataLabelView _getDataLabelView(IPointView pointView)
        {
            var dl = pointView._dataLabel();
            if (dl == null)
            {
                return null;
            }
            
            // Rejecting swapped axes here matches the attachment agent's filter, which also turns
            // swapped XY plots away.
            if (pointView is IBarRadialCartesianPointView && !pointView._getPlotView()._getDefinition()._plotConfigOption.swapAxes)
            {
                var barRadialCartesianPointView = pointView as IBarRadialCartesianPointView;
                GeneralPointDataLabelFrame dataLabelView = null;
                {
                    IGCESDonutFlippingDataLabelOption option = null;
                    if (barRadialCartesianPointView.text is IGCESDonutFlippingDataLabelOption)
                    {
                        option = (barRadialCartesianPointView.text as IGCESDonutFlippingDataLabelOption);
                    }

                    dataLabelView = this._generateDataLabelView(barRadialCartesianPointView, option);


                    if (dataLabelView != null)
                    {
                        // The agent gets the option's placement and position, which decide the
                        // attach angle and inside/outside flipping.
                        ILabelShapePrototype label = this._generateLabelShape(dl, option);
                        var attachmentAgentManager = new AttachmentAgentManager(
                            new AttachmentAgent[] { new _BELROVANDonutFlippingPointAttachmentAgent(barRadialCartesianPointView, option.placement, option.position) });

                        // A failure here returns null instead of a half-built frame.
                        if (label == null || attachmentAgentManager == null)
                            return null;

                        // The content is set before the attachment manager is bound.
                        dataLabelView._setContent(label);
                        dataLabelView._bind(attachmentAgentManager);
                    }
                    return dataLabelView;
                }
            }

            return null;
        }
        private GeneralPointDataLabelFrame _generateDataLabelView(IPointView point, IGCESDonutFlippingDataLabelOption option)
        {
            var dataLabelView = new GeneralPointDataLabelFrame(point, option.connectingLineStyle);
            dataLabelView.rotate = option.angle;
            dataLabelView.relativeRotate = option.relativeAngle;
            var offset = option.offset;
            // If the offset does not parse, the frame keeps its default offsets.
            ICoordinateValue coordinateValue = AnnotationLib._parseCoordinateValue(offset);
            if (coordinateValue != null)
            {
                dataLabelView.xOffset = coordinateValue.x;
                dataLabelView.yOffset = coordinateValue.y;
            }
            return dataLabelView;
        }
        private ILabelShapePrototype _generateLabelShape(IDataLabelContent dataLabel, IGCESDonutFlippingDataLabelOption option)
        {
            var shape = option.shape;
            // BUBBLE makes a bubble label with the bubble layouter, and any other shape makes a
            // plain label; each layouter is given the label it belongs to so it can read that
            // label's box.
            if (shape == DataLabelShapeType.BUBBLE)
            {
                var label = new GrapeCity.DataVisualization.Chart._BubbleLabel(dataLabel.text);
                label.junctionLayouter = new GrapeCity.DataVisualization.Chart._BELROVANDonutFlippingBubbleJunctionLayouter(option, label);
                label.textStyle = option.textStyle;
                label.backgroundStyle = option.style;
                return label;
            }
            else
            {
                var label = new GrapeCity.DataVisualization.Chart._LabelShape(dataLabel.text);
                label.junctionLayouter = new GrapeCity.DataVisualization.Chart._BELROVANDonutFlippingJunctionLayouter(option, label);
                label.textStyle = option.textStyle;
                label.backgroundStyle = option.style;
                return label;
            }
        }
        /// <summary>
        /// Each plot view gets a new overlay view tied to this definition.
        /// </summary>
        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            return new _BelrovanDonutFlippingDataLabelOverlayView(plotView, this);
        }
    }
}
