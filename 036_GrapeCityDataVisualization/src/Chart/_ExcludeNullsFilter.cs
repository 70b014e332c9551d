namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// _one filter that ignores null value
    /// </summary>
    public class _ExcludeNullsFilter : IFilter, IQueryInterface, IFilterBuilder
    {
        /// <summary>
        /// query interface
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public IQueryInterface queryInterface(string name)
        {
            if (name == "IFilter" || name == "IFilterBuilder")
            {
                return this;
            }

            return null;
        }
        /// <summary>
        /// build object for building object
        /// </summary>
        /// <returns></returns>
        public IFilter build()
        {
            return this;
        }
        /// <summary>
        /// return true when value is not null, false otherwise
        /// </summary>
        /// <param name="value"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool filter(object value, string key)
        {
            return value.getPropertyValue(key) != null;
        }
    }
}
