/*
 * Places a rankflow label view inside a rectangle, given the render, the render context and the
 * size of the label.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRankflowLabelViewLayoutPolicy
    {
        void _layoutRankflowLableView(IRender render, IRectangle rectangle, IRenderContext context,
            IRankflowLabelView labelView, ISize labelSize);
    }
}
