/*
 * View with an animation visibility flag that can be read and written.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAnimationView : IView, IQueryInterface
    {
        bool _animationVisible { get; set; }
    }
}
