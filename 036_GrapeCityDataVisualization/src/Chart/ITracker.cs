/*
 * Draws through an IRender and tests whether a point falls inside it.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITracker
    {
        void draw(IRender render);

        bool contains(IPoint pt);
    }
}
