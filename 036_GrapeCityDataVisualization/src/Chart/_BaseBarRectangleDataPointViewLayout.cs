/*
 * Base rectangle layout for bar data points: layout returns the rectangle unchanged and ignores
 * swap, and queryInterface returns itself for one name only. Both methods are virtual for
 * subclasses.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _BaseBarRectangleDataPointViewLayout : IBarRectangleDataPointViewLayout, IQueryInterface
    {
        public virtual IRectangle layout(IRectangle rectangle, bool swap)
        {
            return rectangle;
        }
        public virtual IQueryInterface queryInterface(string name)
        {
            if (name == cz.j("", 59260)) {
                return this;
            }
            return null;
        }
    }
}
