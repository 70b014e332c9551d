/*
 * Builds the pieces a multi-functional data label needs for one point view. The attachment-agent
 * builder tests the view against symbol-cartesian, bar-radial, plain cartesian and sunburst
 * interfaces in that order. It puts the agents for the first match into a manager, then wraps that
 * manager in a proxy that carries the label option. A view matching none of these gets null. The
 * junction-layouter builder picks a layouter from the shape's concrete type, and the frame builder
 * copies the option's rotation, offset and connecting-line style into a new frame.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// DataLabel协议组件 构造器
    /// </summary>
    public class _MultiFunctionalDataLabelAttachmentAgentBuilder
    {
        public static IAttachmentAgentManager _build(IPointView pointView, IMultiFunctionalDataLabelOption option)
        {
            AttachmentAgentManager attachmentAgentManager = null;
            // The symbol test comes first, so a view that also implements ICartesianPointView gets
            // both the radial-symbol and rectangle agents here, not only the rectangle agent from
            // the later branch.
            if (pointView is ISymbolCartesianPointView)
            {
                attachmentAgentManager = new AttachmentAgentManager(new _CartesianRadialSymbolPointViewPointAttachmentAgent(pointView as ISymbolCartesianPointView),
                new _RectangleCartesianViewPointAttachmentAgent<ISymbolCartesianPointView>(pointView as ISymbolCartesianPointView));
            }
            else if (pointView is IBarRadialCartesianPointView)
            {
                // Both agents are registered. The donut agent's _filter accepts only plots with
                // unswapped axes and the pie agent's only plots with swapped axes, so the two
                // filters never accept the same plot.
                attachmentAgentManager = new AttachmentAgentManager(new _DonutPointAttachmentAgent(pointView as IBarRadialCartesianPointView),
                    new _PiePointAttachmentAgent(pointView as IBarRadialCartesianPointView));
            }
            else if (pointView is ICartesianPointView)
            {
                attachmentAgentManager = new AttachmentAgentManager(new _RectangleCartesianViewPointAttachmentAgent<ICartesianPointView>(pointView as ICartesianPointView));
            }
            else if (pointView is ISunburstPointView)
            {
                attachmentAgentManager = new AttachmentAgentManager(new _SunburstPointAttachmentAgent(pointView as ISunburstPointView));
            }

            // attachmentAgentManager stays null when no branch matched, and callers then receive
            // null instead of a proxy.
            if (attachmentAgentManager!= null)
            {
                return new ProxyAttachmentAgentManager(attachmentAgentManager, new _DataLabelAttachmentAgentProxy(option));
            }
            return null;
        }
    }
    /// <summary>
    /// DataLabel捷连布局组件构造器
    /// </summary>
    public class _MultiFunctionalJunctionLayouterBuilder
    {
        public static IJunctionLayouter _build(IMultiFunctionalDataLabelOption option, IShapePrototype shape)
        {
            // Only _LabelShape and _BubbleLabel get a layouter; any other shape, including null,
            // falls through to the null return.
            if (shape is _LabelShape labelShape)
            {
                return new _MultiFunctionalJunctionLayouter(option, labelShape);
            }
            else if (shape is _BubbleLabel bubbleLabel)
            {
                return new _MultiFunctionalBubbleJunctionLayouter(option, bubbleLabel);
            }
            return null;
        }
    }
    /// <summary>
    /// DataLabel视图构造器
    /// </summary>
    public class _DeafultDataLabelFrameBuilder
    {
        public static IDataLabelFrameBuilder _getBuilder(IPointView point, IMultiFunctionalDataLabelOption option)
        {
            // A new builder is created on every call, holding the given point and option.
            return new _MultiFunctionalDataLabelFrameBuilder(point, option);
        }
    }

    /// <summary>
    /// DataLabel视图构造器
    /// </summary>
    public class _MultiFunctionalDataLabelFrameBuilder : IDataLabelFrameBuilder
    {
        private readonly IPointView _point;
        private readonly IMultiFunctionalDataLabelOption _option;

        public _MultiFunctionalDataLabelFrameBuilder(IPointView point, IMultiFunctionalDataLabelOption option)
        {
            _point = point;
            _option = option;
        }

        public GeneralPointDataLabelFrame _build()
        {
            // The connecting-line style is fixed when the frame is constructed; rotation and
            // offsets are set afterwards.
            var result = new GeneralPointDataLabelFrame(_point, _option.connectingLineStyle);
            result.rotate = _option.angle;
            result.relativeRotate = _option.relativeAngle;
            // If the offset cannot be parsed into a coordinate, the frame keeps whatever offsets
            // it was constructed with.
            var coord = AnnotationLib._parseCoordinateValue(_option.offset);
            if (coord != null)
            {
                result.xOffset = coord.x;
                result.yOffset = coord.y;
            }
            return result;
        }
    }
}
