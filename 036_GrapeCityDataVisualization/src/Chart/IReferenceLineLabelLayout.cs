/*
 * Lays out reference line labels, given a render and a render context.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IReferenceLineLabelLayout
    {
        void layout(IRender render, IRenderContext context);
    }
}
