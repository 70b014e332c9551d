/*
 * Abstract base for chart values: subclasses must supply `_toString`, and `queryInterface` returns
 * null unless it is overridden.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _ValueInfo : IValue
    {
        #region IValue

        public abstract string _toString(string? format, string? type);

        #endregion

        #region IQueryInterface

        public virtual IQueryInterface? queryInterface(string name)
        {
            return null;
        }

        #endregion
    }
}
