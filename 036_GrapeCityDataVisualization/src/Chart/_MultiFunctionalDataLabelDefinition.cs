/*
 * Defines the data label for the multi-functional plugin. It assembles each point's label from a
 * frame, a shape built from the option and an attachment agent, and uses an inside overlay display
 * with its own overlay view type.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MultiFunctionalDataLabelDefinition : _BaseDataLabelDefinition<IMultiFunctionalDataLabelOption>
    {
        public _MultiFunctionalDataLabelDefinition(IPlotDefinition plotDefinition, IMultiFunctionalDataLabelOption option)
            : base(plotDefinition, option, OverlayDisplay.inside)
        {

        }

        /// <summary>
        /// One shared clone maker instance serves all definitions.
        /// </summary>
        public override ICloneMaker<IDataLabelOption> dataLabelCloneMarker => _MultiFunctionalDataLabelOptionCloneMarker._multiFunctionalDataLabelOptionCloneMarker;

        /// <summary>
        /// Null comes back when the point has no label text, no frame can be built, or either the
        /// shape or the agent is missing. The shape is set as the frame's content before the agent
        /// is bound.
        /// </summary>
        public override IDataLabelView _getDataLabelView(IPointView pointView)
        {
            var text = pointView._dataLabel();
            if (text == null)
                return null;

            // The `as` cast gives null when the point's text option is of another type, and that
            // null is passed on to the builders.
            var option = pointView.text as IMultiFunctionalDataLabelOption;
            var frame = _DeafultDataLabelFrameBuilder._getBuilder(pointView, option)._build();
            if (frame == null)
                return null;

            ILabelShapePrototype shape = _MultiFunctionalLabelShapeBuilder._build(text, option);
            IAttachmentAgentManager agent = _MultiFunctionalDataLabelAttachmentAgentBuilder._build(pointView, option);

            if (shape == null || agent == null)
                return null;

            frame._setContent(shape);
            frame._bind(agent);
            return frame;
        }

        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            return new _MultiFunctionalDataLabelOverlayView(plotView, this);
        }
    }
}
