/*
 * Draws an annotation as a straight line between two points supplied by a line attachment agent.
 * _bind asks the agent manager for the line attachment agent. Before each layout, _beforeLayout
 * replaces the transform info with an empty _LineTransformInfo, and _layoutAnnotation then fills
 * in its start and end from that agent. _renderAnnotation and _getBoundingRectangle read those
 * points back, so the transform info is the state shared by layout, drawing and bounds. It may be
 * null, or hold null points, when layout found no usable line.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System;
    public class _LineAnnotation : _Annotation<ILineTransformInfo>, IBoxBounded, IQueryInterface
    {
        public ILineTransformInfo _getLineTransformInfo()
        {
            // Null when layout has cleared the transform info, so every caller checks the result
            // before reading points.
            return _transformInfo as ILineTransformInfo;
        }
        public override IAnnotation _clone()
        {
            var annotation = new _LineAnnotation();
            // Only the transform info is copied, through its own clone; when this annotation has
            // none, the copy has none either.
            if (_transformInfo != null)
            {
                annotation._transformInfo = _transformInfo.clone() as ILineTransformInfo;
            }
            return annotation;
        }
        public override IAttachmentAgent _bind(IAttachmentAgentManager attachmentAgentManager)
        {
            if (attachmentAgentManager != null)
            {
                // Returns null when the manager has no line attachment agent for this annotation;
                // nothing is bound in that case.
                var attachmentAgent = attachmentAgentManager._queryAttachmentAgent(LineAnnotationNames.LineAttachmentAgent, this);
                if (attachmentAgent != null)
                {
                    _bindAttachmentAgent(attachmentAgent);
                    return attachmentAgent;
                }
            }
            return null;
        }
        protected override void _beforeLayout(IRender render, IRenderContext context)
        {
            // Starts with null start and end, so an agent that is not a _LineAttachmentAgent
            // leaves nothing to draw or measure.
            _transformInfo = new _LineTransformInfo();
        }
        protected override void _layoutAnnotation(IRender render, IAttachmentAgent agent, IRenderContext context)
        {
            if (agent is _LineAttachmentAgent)
            {
                var lineAttachmentInfo = (agent as _LineAttachmentAgent).lineAttachmentInfo(this);
                // Missing attachment info, or a start equal to the end, falls through to clearing
                // the transform info, so rendering and bounds skip this annotation.
                if (lineAttachmentInfo != null && !lineAttachmentInfo.start.equalsWith(lineAttachmentInfo.end))
                {
                    var lineTransformInfo = _getLineTransformInfo();
                    var vector = new Vector(lineAttachmentInfo.end.x - lineAttachmentInfo.start.x, lineAttachmentInfo.end.y - lineAttachmentInfo.start.y);
                    // Both endpoints go through _calcPos with the line's direction vector and its
                    // reverse.
                    var ortho_vector = vector.reverse();
                    lineTransformInfo._updateLocation(this._calcPos(lineAttachmentInfo.start, vector, ortho_vector),
                       this._calcPos(lineAttachmentInfo.end, vector, ortho_vector));
                    return;
                }
                _transformInfo = null;
            }
        }
        protected override void _renderAnnotation(IRender render, IRenderContext context)
        {
            if (_getLineTransformInfo() is var lineTransformInfo && lineTransformInfo != null)
            {
                var start = lineTransformInfo._getStart();
                var end = lineTransformInfo._getEnd();
                if (start != null && end != null)
                {
                    render.drawLine(start.x, start.y, end.x, end.y, null, null);
                }
            }
        }
        public virtual IRectangle _getBoundingRectangle()
        {
            if (_getLineTransformInfo() is var lineTransformInfo && lineTransformInfo != null)
            {
                if (lineTransformInfo._getStart() != null && lineTransformInfo._getEnd() != null)
                {
                    // Axis-aligned box of the two endpoints; for start (5, 10) and end (2, 4) it
                    // gives x 2, y 4, width 3, height 6.
                    var x = Math.Min(lineTransformInfo._getStart().x, lineTransformInfo._getEnd().x);
                    var width = Math.Max(lineTransformInfo._getStart().x, lineTransformInfo._getEnd().x) - x;
                    var y = Math.Min(lineTransformInfo._getStart().y, lineTransformInfo._getEnd().y);
                    var height = Math.Max(lineTransformInfo._getStart().y, lineTransformInfo._getEnd().y) - y;
                    return new _Rectangle(x, y, width, height);
                }
            }
            return null;
        }
        public override IQueryInterface queryInterface(string name)
        {
            // Only the "IBoxBounded" name is answered here, by wrapping this annotation through
            // BoxBounded._pack; every other name goes to the base class.
            if (name == "IBoxBounded")
            {
                return BoxBounded._pack(this);
            }
            else
            {
                return base.queryInterface(name);
            }
        }
    }
}
