/*
 * Annotation contract that carries transform info and x and y offsets. It can be cloned, styled
 * and hit-tested on its stroke. It binds to an attachment agent manager and gets an
 * IAttachmentAgent back, and it has layout and render calls that take the same render and context
 * types.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
    * @export
  */
    public interface IAnnotation : IQueryInterface
    {
        ITransformInfo _getTransformInfo();

        void _applyCustomStyle(IStyle style);

        IAnnotation _clone();

        bool _containStroke(IPoint p);

        IAttachmentAgent _bind(IAttachmentAgentManager attachmentAgentManager);

        void _layout(IRender render, IRenderContext context);

        void _render(IRender render, IRenderContext context);

        double xOffset { get; set; }

        double yOffset { get; set; }

        void _destruct();
    }
}
