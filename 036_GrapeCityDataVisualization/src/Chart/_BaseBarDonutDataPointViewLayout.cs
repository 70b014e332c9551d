/*
 * Base donut layout for bar data points: layout returns the donut unchanged and ignores swap, and
 * queryInterface answers one name. Both methods are virtual for subclasses.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _BaseBarDonutDataPointViewLayout : IBarDonutDataPointViewLayout, IQueryInterface
    {
        public virtual IDonutShape layout(IDonutShape donut, bool swap)
        {
            return donut;
        }
        public virtual IQueryInterface queryInterface(string name)
        {
            if (name == cz.j("", 59204)) {
                return this;
            }
            return null;
        }
    }
}
