/*
 * A calculation-engine proxy that applies an action to a target view of type TView.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITargetElementAction<TView>:ICalculationEngineProxy where TView:IView
    {
        void _apply(TView target);
    }
}
