/*
 * A coordinate system view that creates an axis view from an axis option and a plot definition,
 * and renders its cartesian system through a renderer and context.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextCategoriesCoordinateSystemView: ICoordinateSystemView
    {
        IAxisView _attachAxisView(GrapeCity.DataVisualization.Options.IAxisOption axisOption, IPlotDefinition plotDefinition);

        void _renderCartesianSystem(IRender render, IRenderContext context);
    }
}
